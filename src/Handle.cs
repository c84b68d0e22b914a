/*
 * Runs a small test screen over EasyLan. A coroutine polls hotspot, wifi and mobile-data state
 * every 0.7 seconds, and the cached values decide what turnApOff, StartScan and ToggleData do. The
 * scan text is drawn with OnGUI on every frame.
 */
using UnityEngine;
using System.Collections;

public class Handle : MonoBehaviour
{
    private string[] AvailableNetworks;
    string scanResult = "no network is available";
    bool HotSpotState, WifiState,DataState;
    int OSVersion;
    EasyLan mynet;
    void Start()
    {
        mynet = new EasyLan();
        // The coroutine is started by its name, so renaming StateChecker would break this call
        // without a compile error.
        StartCoroutine("StateChecker");
        OSVersion=mynet.EL_GetAndroidOSVersion();
    }

    public void turnWifiOff()
    {
        mynet.EL_TurnOffWifi();
    }

    public void turnWifiOn()
    {
        mynet.EL_TurnOnWifi();
    }
    public void turnApOff()
    {
        // The hotspot is only turned off if the last poll saw it on, and that reading can be up to
        // 0.7 seconds old.
        if(HotSpotState==true)
        mynet.EL_turnOffHotSpot();
    }

    public void TurnOnHotSpot()
    {
        mynet.EL_TurnOnHotSpot("proteos_kingdom","proteoskingdom");
    }
    public void Scan()
    {
        scanResult = "scaning ...";
        StartCoroutine("StartScan");
    }
    
    /// <summary>
    /// After requesting a scan it waits 3 seconds before reading results; for ["a", "b"] the label
    /// becomes "AvailableNetworks:\na\nb\n", and a null or empty result gives "nothing found".
    /// </summary>
    IEnumerator StartScan()
    {
        if (WifiState == true)
        {
            mynet.EL_Scan();
            yield return new WaitForSeconds(3);
            AvailableNetworks = mynet.EL_GetAvailableNetworks();
            if (AvailableNetworks != null)
            {
                if (AvailableNetworks.Length > 0)
                {
                    scanResult = string.Empty;
                    scanResult = scanResult + "AvailableNetworks:\n";
                    for (int i = 0; i < AvailableNetworks.Length; i++)
                    {
                        scanResult = scanResult + AvailableNetworks[i] + "\n";
                    }
                }
                else
                    scanResult = "nothing found";

            }
            else
                scanResult = "nothing found";
        }
        else
        {
            scanResult = "wifi is off. please turn on wifi first";
        }
    }
    
    public void CheckAP()
    {
        HotSpotState = mynet.EL_CheckHotSpotState();
    }
    public void Checkwifi()
    {
        WifiState = mynet.EL_CheckwifiState();

    }

    void OnGUI()
    {
        GUI.Label(new Rect(10, 10, 400, 300), scanResult);
    }
    IEnumerator StateChecker()
    {
        // The first poll waits 2 seconds; after that, each round reads all three states and then
        // waits 0.7 seconds, for as long as the object lives.
        yield return new WaitForSeconds(2);
        while (true)
        {
            HotSpotState = mynet.EL_CheckHotSpotState();
            WifiState = mynet.EL_CheckwifiState();
            DataState = mynet.EL_IsDataOn();
            yield return new WaitForSeconds(.7f);
        }
    }

    /// <summary>
    /// Toggles mobile data based on the last polled state, so pressing twice within one poll
    /// interval sends the same request twice.
    /// </summary>
    public void ToggleData()
    {
        if (DataState == true)
            mynet.EL_TurnOffData();
        else
            mynet.EL_TurnOnData();
    }
}
