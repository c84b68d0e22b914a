/*
 * Wraps a Java class on Android so that each public method makes one static call for wifi,
 * hotspot, scan or mobile-data control. Every call is looked up by its Java method name, so those
 * strings must match the Java side exactly. Scan results come back as a string array after
 * StartScan has been called and some time has passed.
 */
using UnityEngine;
using System.Collections;


public class EasyLan : MonoBehaviour
{
    private AndroidJavaClass pluginActivityJavaClass;
    private string[] AvailableNetworks;
    private bool APState,WifiState;

    /// <summary>
    /// The current thread is attached to the JVM before the Java class is created, because JNI
    /// calls need an attached thread.
    /// </summary>
    public EasyLan()
    {

        AndroidJNI.AttachCurrentThread();
        pluginActivityJavaClass = new AndroidJavaClass("com.pgbrain.easylan.HotSpotSection");
        Debug.Log("initialized");

    }
    public void EL_TurnOnWifi()
    {
        pluginActivityJavaClass.CallStatic("TurnOn");
    }

    IEnumerator initializescan()
    {
        yield return new WaitForSeconds(1);
        pluginActivityJavaClass.CallStatic("StartScan");

    }


    public void EL_TurnOffWifi()
    {
        pluginActivityJavaClass.CallStatic("TurnOFF");
    }
    public void EL_turnOffHotSpot()
    {

        pluginActivityJavaClass.CallStatic("TurnApOFF");
    }

    /// <summary>
    /// The boolean that configApState returns is kept in APState; EL_CheckHotSpotState overwrites
    /// it with a fresh query.
    /// </summary>
    public void EL_TurnOnHotSpot(string NetworkName, string SecurityKey)
    {
        APState = pluginActivityJavaClass.CallStatic<bool>("configApState", NetworkName, SecurityKey);
    }

    /// <summary>
    /// The boolean result of StartScan is discarded; only a later EL_GetAvailableNetworks call
    /// returns the found networks.
    /// </summary>
    public void EL_Scan()
    {
        pluginActivityJavaClass.CallStatic<bool>("StartScan");
    }

    public string[] EL_GetAvailableNetworks()
    {

        AvailableNetworks = pluginActivityJavaClass.CallStatic<string[]>("GetScanResult");
        return AvailableNetworks;
    }
    public bool EL_CheckHotSpotState()
    {
        APState = pluginActivityJavaClass.CallStatic<bool>("isApOn");
        return APState;
    }
    public bool EL_CheckwifiState()
    {
        WifiState = pluginActivityJavaClass.CallStatic<bool>("checkWifiState");
        return WifiState;
    }
    public bool EL_Connect(string networkname,string SecurityKey)
    {
        return pluginActivityJavaClass.CallStatic<bool>("connect",networkname,SecurityKey);
    }
    public bool EL_TurnOnData()
    {
        return pluginActivityJavaClass.CallStatic<bool>("EnableDisableMobileData", true);
    }
    public bool EL_TurnOffData()
    {
        return pluginActivityJavaClass.CallStatic<bool>("EnableDisableMobileData", false);
    }
    public int EL_GetAndroidOSVersion()
    {
        return pluginActivityJavaClass.CallStatic<int>("GetAndroidOSVersion");
    }
    public bool EL_IsDataOn()
    {
        return pluginActivityJavaClass.CallStatic<bool>("GetMobileDataState");
    }
    
}
