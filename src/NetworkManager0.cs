/*
 * Sets up a two-phone match over a local hotspot and then runs a chat room on top of it. The host
 * turns wifi off, brings up a hotspot with a fixed name and starts a server; the client turns wifi
 * on, scans, lists only that network name, joins it and then connects to the server. Each step is
 * a coroutine that starts the next one, and the start buttons are hidden while a step runs and
 * shown again when it fails. Chat text travels through an RPC on the Distributer object, which the
 * host creates with Network.Instantiate and the client finds by tag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class NetworkManager0 : MonoBehaviour {

    public Text NetworkPanel_Message;
    public Text ClientCountShow;
    public Dropdown ScanShowList;
    public Button StartClientBTN, StartServerBTN, ConnectToNetworkBTN;
    


    private AndroidJavaClass pluginActivityJavaClass;
    private int number;
    private int count;

    private bool IsHotSpotON;
    private string[] scanResult;

    private bool connectResult;
    private Animator NetPanelAnimatior;
    private bool APState, WifiState;

    private Distributer Distributer;

    public Text ChatBox;
    public InputField InputBox;
    public GameObject ChatPanel;

    private EasyLan mylan;
    /// <summary>
    /// All 24 addresses are given to Network.Connect together; the server must listen on the same
    /// port.
    /// </summary>
    private string[] ip = new string[24] { "192.168.43.1", "192.168.43.2", "192.168.43.3", "192.168.43.4", "192.168.43.5", "192.168.43.6", "192.168.43.7", "192.168.43.8", "192.168.43.9", "192.168.43.10", "192.168.43.11", "192.168.43.12", "192.168.43.13", "192.168.43.14", "192.168.43.15", "192.168.43.16", "192.168.43.17", "192.168.43.18", "192.168.43.19", "192.168.43.20", "192.168.43.21", "192.168.43.22", "192.168.43.23", "192.168.43.24" };
    private int port = 25000;
	// Use this for initialization
	void Start () {
        // The button handlers use mylan and NetPanelAnimatior, so Start must run before any button
        // is pressed.
        mylan = new EasyLan();
        NetPanelAnimatior = GetComponent<Animator>();
	}


    public void StartClient()
    {
        NetworkPanel_Message.text = "searching ...";
        

        StartCoroutine("CheckIsClientReady");
    }

    /// <summary>
    /// Up to four checks one second apart; wifi is requested again on each check that reads off. If
    /// it reads on at the second check, the loop breaks after one wait and the scan starts.
    /// </summary>
    IEnumerator CheckIsClientReady()
    {
        StartServerBTN.gameObject.SetActive(false);
        StartClientBTN.gameObject.SetActive(false);

        mylan.EL_TurnOnWifi();

        for (int i = 0; i < 4; i++)
        {
            WifiState = mylan.EL_CheckwifiState();
            if (WifiState == false)
            {
                mylan.EL_TurnOnWifi();
            }
            else
            {
                Debug.Log("wifi turned on successfully");
                break;
            }

            yield return new WaitForSeconds(1);
        }
        if(WifiState==true)
        StartCoroutine("ScanNetwork");
        else 
        {
            NetworkPanel_Message.text="failed, please try again";
            StartServerBTN.gameObject.SetActive(true);
            StartClientBTN.gameObject.SetActive(true);
        }


    }

    IEnumerator ScanNetwork()
    {

        mylan.EL_Scan();
         Debug.Log("network scanning");
        StartServerBTN.gameObject.SetActive(false);
        StartClientBTN.gameObject.SetActive(false);
        // These three one-second waits give the scan time to finish before the results are read.
        for (int i = 0; i < 3; i++)
        {
            yield return new WaitForSeconds(1);
        }

        // The list is cleared so that scanning again does not repeat old entries.
        ScanShowList.options.Clear();      

        scanResult = mylan.EL_GetAvailableNetworks();
        Debug.Log("scanresult=   "+scanResult.Length);
        int tempcount =0;string resultString=string.Empty;
        for (int i = 0; i < scanResult.Length; i++)
       {
            if (scanResult[i]!=null)
            {
                // tempcount counts only the entries with the fixed game network name, the ones
                // added to the dropdown.
                resultString=scanResult[i];
                if (resultString == "proteos_kingdom")
                {
                    tempcount++;
                    ScanShowList.options.Add(new Dropdown.OptionData(resultString));
                }
            }
        }
        if (tempcount > 0)
        {
            NetworkPanel_Message.text = "scan has finished successfully,please select on of networks andpress connect button ";
            // This pre-selects option index 1, which the caption text that connect() reads then
            // shows.
            ScanShowList.value = 1;
            ConnectToNetworkBTN.gameObject.SetActive(true);
        }
        else
        {
            NetworkPanel_Message.text = "nothing has found, please scan again";
            StartClientBTN.gameObject.SetActive(true);
            StartServerBTN.gameObject.SetActive(true);
        }

        Debug.Log("tempcount =  "+tempcount.ToString());

    }
    /// <summary>
    /// The joined network and the wifi result are chosen by the plugin; ConnectToRoom starts
    /// whatever connectResult is, and the result is only appended to the message.
    /// </summary>
    public void connect()
    {
        connectResult = false;
        if (ScanShowList.captionText.text != string.Empty)
            connectResult = mylan.EL_Connect(ScanShowList.captionText.text, "proteoskingdom");
        else
            connectResult = mylan.EL_Connect(ScanShowList.captionText.text, "proteoskingdom");

        NetworkPanel_Message.text += connectResult.ToString();
        StartCoroutine("ConnectToRoom");
        ConnectToNetworkBTN.gameObject.SetActive(false);
    }
    /// <summary>
    /// Up to 10 attempts one second apart; each one first checks peerType, so a connection made by
    /// the last attempt is found before Connect is called again.
    /// </summary>
    IEnumerator ConnectToRoom()
    {
        int i = 0;
        for (; i < 10; i++)
        {
            if (Network.peerType.ToString() == NetworkPeerType.Client.ToString())
            {
                tothegame();
                break;
            }
            else
            {
                Network.Connect(ip, port);
            }
            yield return new WaitForSeconds(1);

            
        }
        // A connection made during the last wait is taken up here; any other state after 10 tries
        // is a failure.
        if (i == 10 && Network.peerType == NetworkPeerType.Client)
            tothegame();
        else if (Network.peerType != NetworkPeerType.Client)
        {
            NetworkPanel_Message.text = "failed to connect, please try again";
            ConnectToNetworkBTN.gameObject.SetActive(true);
        }

    }

    #region
    /// <summary>
    /// The chat UI is only opened when the loaded scene is "chatroom"; the client does not create a
    /// Distributer and looks up the one tagged Distributer instead.
    /// </summary>
    public void tothegame()
    {
        NetworkPanel_Message.text = "connected to the server successfully";
        StartCoroutine("Networkchecker");
        if (Application.loadedLevelName == "chatroom")
        {
            ChatPanel.SetActive(true);
            NetPanelAnimatior.enabled = true;
            NetPanelAnimatior.SetBool("GoIn", false);
            Distributer = GameObject.FindGameObjectWithTag("Distributer").GetComponent<Distributer>();
        }

    }

    #endregion


    public void StartServer()
    {
        StartServerBTN.gameObject.SetActive(false);
        StartClientBTN.gameObject.SetActive(false);
        ConnectToNetworkBTN.gameObject.SetActive(false);
        NetworkPanel_Message.text = "please wait ...";
        
        
        StartCoroutine("CheckIsServerReady");
    }

    /// <summary>
    /// Up to five rounds: if wifi reads on, it is turned off; the hotspot is only requested in a
    /// round where wifi reads off and a 0.3 s recheck finds the AP off. For example, round 1 turns
    /// wifi off, round 2 requests the hotspot and round 3 sees it on and breaks.
    /// </summary>
    IEnumerator CheckIsServerReady()
    {

        for (int i = 0; i < 5; i++)
        {
            
                WifiState = mylan.EL_CheckwifiState();
                if (WifiState == true)
                {
                    turnWifiOff();
                }
                else
                {
                   
                    yield return new WaitForSeconds(0.3f);
                    APState = mylan.EL_CheckHotSpotState();
                    if (APState == true)
                        break;
                    else
                    {
                        TurnOnHotSpot("proteos_kingdom");
                    }
                }

                yield return new WaitForSeconds(1);
        }

        if (APState == true)
        {
            // Allows up to 10 connections on the shared port, with NAT punchthrough off.
            Network.InitializeServer(10, port, false);
            NetworkPanel_Message.text = "your networks successfully has created";
            StartCoroutine("Networkchecker");
            if (Application.loadedLevelName == "chatroom")
            {
                NetPanelAnimatior.enabled = true;
                NetPanelAnimatior.SetBool("GoIn", false);
                ChatPanel.SetActive(true);
                InstanciateDistributer();
            }
        }
        else
        {
            NetworkPanel_Message.text = "failed, please try again";
            StartServerBTN.gameObject.SetActive(true);
            StartClientBTN.gameObject.SetActive(true);
            ConnectToNetworkBTN.gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// The do-while updates the connection count at least once and then every second until the peer
    /// is disconnected.
    /// </summary>
    IEnumerator Networkchecker()
    {
        yield return new WaitForSeconds(1);
        do
        {
            ClientCountShow.text = Network.connections.Length.ToString();
            yield return new WaitForSeconds(1);
        } while (Network.peerType != NetworkPeerType.Disconnected);
    }

    void InstanciateDistributer()
    {
        // It is created in network group 0 from the Resources path, and the reference is kept for
        // SendMessageToDistributer.
        GameObject go = Network.Instantiate(Resources.Load("Prefabs/distributer"), this.transform.position, this.transform.rotation, 0) as GameObject;
        Distributer = go.GetComponent<Distributer>();
    }

    /// <summary>
    /// Distributer calls this through SendMessage, and each message is put in front of the older
    /// text, so the newest line is shown first.
    /// </summary>
    public void GetMessageOfDistributer(string message)
    {
        ChatBox.text = "he:  " + message + "\n" + ChatBox.text;
    }

    /// <summary>
    /// Distributer must already be set by tothegame or InstanciateDistributer; the input box is
    /// cleared even when nothing was sent.
    /// </summary>
    public void SendMessageToDistributer()
    {
        string text = InputBox.text;
        if (text != string.Empty)
        {
            ChatBox.text = "you:  " + text + "\n" + ChatBox.text;
            Distributer.GetComponent<NetworkView>().RPC("DistributeMessage", RPCMode.Others, text);
        }

        InputBox.text = string.Empty;

    }

    public void turnWifiOff()
    {
        mylan.EL_TurnOffWifi();
    }

    public void turnWifiOn()
    {
        mylan.EL_TurnOnWifi();
    }
    public void turnApOff()
    {
        mylan.EL_turnOffHotSpot();
    }

    /// <summary>
    /// The argument is used as the whole network name, which ScanNetwork and ConnectToRoom depend
    /// on.
    /// </summary>
    public void TurnOnHotSpot(string PostFixName)
    {
        mylan.EL_TurnOnHotSpot(PostFixName, "proteoskingdom");
    }
}
