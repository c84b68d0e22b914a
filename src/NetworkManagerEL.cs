/*
 * Turns a device into either the host or a client of a local link through the EasyLan wrapper. The
 * host turns Wi-Fi off, raises a hotspot, starts a legacy Unity server and spawns a networked
 * distributer. The client turns Wi-Fi on, scans, lists hotspots whose name holds the shared
 * prefix, joins one and connects to the candidate addresses. Coroutines poll device state once a
 * second and show or hide the start and connect buttons as they go. A "ready" message then hands
 * both sides to the lobby and CaptainsMess.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using EasyAR;
using Object = UnityEngine.Object;
using Facebook.Unity;

public class NetworkManagerEL: MonoBehaviour{
//	This is a script for activating your tablet or phone to be a
//	server.Afther you does and open another phone for searching (scan)
//	servers you and so one... 
//	that server will show in your dropdown menu so you can connect to it
//	and get to the server you just activated before as a server
	
    public Text NetworkPanel_Message;
	public Text ClientCountShow;
	public Dropdown ScanShowList;
	public Button StartClientBTN,StartServerBTN,ConnectToNetworkBTN;
	public GameObject lobby;
	public GameObject rede;
	/// <summary>
	/// Built in StartServer as the scan prefix plus a number from 0 to 99, e.g. proteos_kingdom42,
	/// which the client's scan filter still matches.
	/// </summary>
	public string hotspotname;
	private AndroidJavaClass pluginActivityJavaClass;
	/// <summary>
	/// True on the hosting device; GetMessageOfDistributer reads it to choose between hosting and
	/// auto-connecting in CaptainsMess.
	/// </summary>
	public bool server;
	private int number, count;
	private bool IsHotSpotON;
	private string[] scanResult;
	private bool connectResult;
	public Text namaserver;
	public GameObject createserver;
	public GameObject menuutama;
	private Animator NetPanelAnimatior;
	public GameObject dropdownGO;
	/// <summary>
	/// Last states read from EasyLan; the coroutines check them after their polling loops to decide
	/// success.
	/// </summary>
	private bool APState, WifiState;
	/// <summary>
	/// Candidate host addresses, .1 through .24 in one subnet, all passed together to
	/// Network.Connect.
	/// </summary>
	string[] ip = new string[24]{"192.168.43.1","192.168.43.2","192.168.43.3","192.168.43.4",
	"192.168.43.5","192.168.43.6","192.168.43.7","192.168.43.8",
		"192.168.43.9","192.168.43.10","192.168.43.11","192.168.43.12",
		"192.168.43.13","192.168.43.14","192.168.43.15","192.168.43.16",
		"192.168.43.17","192.168.43.18","192.168.43.19","192.168.43.20",
		"192.168.43.21","192.168.43.22","192.168.43.23","192.168.43.24"};
	/// <summary>
	/// Used by both Network.InitializeServer and Network.Connect, so both sides must agree on it.
	/// </summary>
	int port = 25000;
	private Distributer Distributer;
    EasyLan mylan;


	/// <summary>
	/// Every coroutine and button handler calls through mylan, so it must exist before any of them
	/// runs.
	/// </summary>
	void Start(){
		mylan = new EasyLan ();
		NetPanelAnimatior = GetComponent<Animator>();
	}

	public void StartClient(){
		NetworkPanel_Message.text =  "searching ...";
		StartCoroutine("CheckIsClientReady");
	}

	/// <summary>
	/// Polls Wi-Fi up to four times, one second apart, retrying the turn-on after each off reading;
	/// the scan starts only if the last reading was on, otherwise the buttons come back.
	/// </summary>
	private IEnumerator CheckIsClientReady(){
		StartServerBTN.gameObject.SetActive(false);
		StartClientBTN.gameObject.SetActive(false);
		mylan.EL_TurnOnWifi ();
		for(int x=0; x<4;x++){
		WifiState = mylan.EL_CheckwifiState();
			if(!WifiState){
				mylan.EL_TurnOnWifi ();
			}else{
				Debug.Log("wifi turned on successfully");
				break;
			}
			yield return new WaitForSeconds(1);
		}
		if (WifiState == true) {
			StartCoroutine ("ScanNetwork");
		} 
		else {
			NetworkPanel_Message.text = "failed, please try again";
			StartServerBTN.gameObject.SetActive (true);
			StartClientBTN.gameObject.SetActive (true);
		}
	}

	private IEnumerator ScanNetwork()
	{
		mylan.EL_Scan ();
		Debug.Log ("network scanning");
		StartServerBTN.gameObject.SetActive(false);
		StartClientBTN.gameObject.SetActive(false);
		// Gives the scan three seconds before results are read; nothing is rechecked if it takes
		// longer.
		for(int i=0; i<3; i++)
		{
			yield return new WaitForSeconds(1);
		}
		ScanShowList.options.Clear();
		scanResult = mylan.EL_GetAvailableNetworks ();
		Debug.Log ("scanresult=   "+scanResult.Length.ToString());
		int tempcount=0;
		string resultString = string.Empty;
		int catchResult = 0;
		// tempcount counts every non-null network, catchResult only those containing the prefix;
		// networks with no match bring the buttons back with a blank message, and no networks at
		// all asks for a rescan.
		for (int a = 0; a < scanResult.Length; a++) {
			if (scanResult [a] != null) {
				tempcount++;
				resultString = scanResult[a];
				if(resultString.Contains("proteos_kingdom")){
					ScanShowList.options.Add(new Dropdown.OptionData(resultString));
					catchResult++;
				}
			}
		}
		if (tempcount > 0) {
			if(catchResult!=0){
				NetworkPanel_Message.text = "Scan berhasil,pilih server dan tekan tombol connect";
				ScanShowList.value=1;
				dropdownGO.SetActive (true);
				ConnectToNetworkBTN.gameObject.SetActive (true);
			}
			else{
				NetworkPanel_Message.text = " ";
				StartServerBTN.gameObject.SetActive (true);
				StartClientBTN.gameObject.SetActive (true);
			}
		} else {
			NetworkPanel_Message.text = "nothing has found, please scan again";
			StartClientBTN.gameObject.SetActive (true);
			StartServerBTN.gameObject.SetActive (true);
		}
		Debug.Log ("tempcount =  "+ tempcount.ToString());
	}

	public void connect(){
		connectResult = false;
		if(ScanShowList.captionText.text!=string.Empty){
			connectResult = mylan.EL_Connect (ScanShowList.captionText.text, "proteoskingdom");
		}
		else{
			connectResult = mylan.EL_Connect (ScanShowList.captionText.text, "proteoskingdom");
		}
		NetworkPanel_Message.text += connectResult.ToString();
		// The connect result is only appended to the panel text; the room attempt starts whatever
		// it was.
		StartCoroutine ("ConnectToRoom");
		ConnectToNetworkBTN.gameObject.SetActive (false);
	}

	/// <summary>
	/// Up to ten tries one second apart: each checks whether this peer is already a client, and if
	/// not calls Network.Connect again with all candidate addresses.
	/// </summary>
	private IEnumerator ConnectToRoom(){
		int i=0;
		for (;i<10;i++)
		{
			if(Network.peerType.ToString()==NetworkPeerType.Client.ToString())
			{
				tothegame();break;
			}
			else{
				Network.Connect (ip, port);
				yield return new WaitForSeconds(1);
			}
		}
		// A connection made during the last wait is taken up here; any other state after ten
		// tries is a failure.
		if (i == 10 && Network.peerType == NetworkPeerType.Client) {
			tothegame();
		}
		else if (Network.peerType != NetworkPeerType.Client) {
			NetworkPanel_Message.text = "failed to connect, please try again";
			ConnectToNetworkBTN.gameObject.SetActive(true);
		}
	}
	/// <summary>
	/// Finds the distributer by its tag, so it must already exist in the scene, then sends it the
	/// ready message.
	/// </summary>
	public void tothegame(){
		NetworkPanel_Message.text = "connected to the server successfully";
		StartCoroutine("Networkchecker");
		server =false;
		NetPanelAnimatior.SetBool("GoIn",false);
		Distributer = GameObject.FindGameObjectWithTag("Distributer").GetComponent<Distributer>();
		SendMessageToDistributer();
	}
	public void StartServer(){
		StartServerBTN.gameObject.SetActive(false);
		StartClientBTN.gameObject.SetActive(false);
		ConnectToNetworkBTN.gameObject.SetActive (false);
		hotspotname = "proteos_kingdom" + UnityEngine.Random.Range (0, 100);
		NetworkPanel_Message.text = "please wait ...";
		StartCoroutine("CheckIsServerReady");

	}

	private IEnumerator CheckIsServerReady(){
		// Up to five rounds: a round that finds Wi-Fi on only turns it off; a later round checks
		// the hotspot after a short wait and, if it is still down, names and starts it. The loop
		// ends once the hotspot reports on.
		for(int x=0; x<5;x++){
			WifiState = mylan.EL_CheckwifiState();
			if(WifiState){
				turnWifiOff();
			}else{
				yield return new WaitForSeconds(0.3f);
				APState = mylan.EL_CheckHotSpotState();
				if (APState) {
					break ;
				}else{
					print (hotspotname);
					namaserver.text = hotspotname;
					TurnOnHotSpot (hotspotname);
				}

			}
			yield return new WaitForSeconds(1);
		}
		// Only with the hotspot up does this start a server for at most ten connections and spawn
		// the distributer.
		if (APState == true) {
			Network.InitializeServer (10, port, false);
			NetworkPanel_Message.text = "your networks successfully has created";
			createserver.SetActive(true);
			StartCoroutine ("Networkchecker");
			ScanShowList.captionText.text = "Server: " + hotspotname;
			server = true;
			NetPanelAnimatior.SetBool ("GoIn", false);
			InstanciateDistributer ();
		} 
		else {
			NetworkPanel_Message.text = "failed, please try again";
			StartServerBTN.gameObject.SetActive (true);
			StartClientBTN.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Refreshes the shown connection count every second until the peer type reads disconnected.
	/// </summary>
	private IEnumerator Networkchecker(){
		yield return new WaitForSeconds(1);
		do {
            ClientCountShow.text = Network.connections.Length.ToString();
			yield return new WaitForSeconds (1);
		} while(Network.peerType!=NetworkPeerType.Disconnected);
	}

	private void InstanciateDistributer(){
		// Network.Instantiate also creates the object on connected peers.
		GameObject go = Network.Instantiate (Resources.Load ("Prefabs/distributer"), transform.position, transform.rotation, 0) as GameObject;
		Distributer = go.GetComponent<Distributer> ();
	}
	
	/// <summary>
	/// Any incoming text is shown; only "ready" opens the lobby, hosts or auto-connects by the
	/// server flag, then hides this panel.
	/// </summary>
	public void GetMessageOfDistributer(string message){
		NetworkPanel_Message.text = message;
		if (message == "ready") {
			lobby.SetActive(true);
			if (server) {
				rede.GetComponent<CaptainsMess>().StartHosting();
			}
			if(!server) {
				rede.GetComponent<CaptainsMess>().AutoConnect();
			}
			this.gameObject.SetActive(false);
		}
	}
	
	public void SendMessageToDistributer(){
		NetworkPanel_Message.text = "chat";
		// RPCMode.Others sends "ready" to every peer except this one.
		Distributer.GetComponent<NetworkView>().RPC("DistributeMessage",RPCMode.Others,"ready");
		lobby.SetActive(true);
		this.gameObject.SetActive(false);
		rede.GetComponent<CaptainsMess>().AutoConnect();
	}
	
	public void turnWifiOff(){
		mylan.EL_TurnOffWifi ();
	}
	
	public void turnWifiOn(){
		mylan.EL_TurnOnWifi ();
	}

	public void turnApOff(){
		mylan.EL_turnOffHotSpot ();
	}

	/// <summary>
	/// The hotspot gets the same fixed second argument that connect passes to EL_Connect.
	/// </summary>
	public void TurnOnHotSpot(string PostFixName){
		mylan.EL_TurnOnHotSpot (PostFixName, "proteoskingdom");
	}
}
