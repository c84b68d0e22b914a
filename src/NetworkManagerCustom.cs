/*
 * Wires the menu and game scene buttons to a NetworkManager subclass on fixed port 7777. Hosting
 * only sets the port, while joining first reads the address typed into InputFieldIPAddress. After
 * each scene load, a coroutine waits briefly, then rebinds the scene's buttons.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Networking;

public class NetworkManagerCustom : NetworkManager {
	public void StartupHost()
	{
		SetPort ();
		NetworkManager.singleton.StartHost ();
	}

	public void JoinGame()
	{	
		SetIPAddress ();
		SetPort ();
		NetworkManager.singleton.StartClient ();
	}

	void SetIPAddress()
	{
		// Reads the Text child of the input field, which is the displayed text rather than the
		// InputField component's value.
		string ipAddress = GameObject.Find ("InputFieldIPAddress").transform.Find ("Text").GetComponent<Text> ().text;
		NetworkManager.singleton.networkAddress = ipAddress;
	}

	void SetPort()
	{
		NetworkManager.singleton.networkPort = 7777;
	}

	void OnLevelWasLoaded(int level)
	{
        if (level == 0)
		{
            // The returned enumerator is never started, so this line adds no delay. The wait that
            // takes effect is inside each setup coroutine.
            WaitSeconds(0.5f);
            StartCoroutine(SetupMenuSceneButton());
		}
		else
		{
			WaitSeconds(0.5f);
            StartCoroutine(SetupOtherSceneButton());
		}
	}

    IEnumerator SetupMenuSceneButton()
    {
        yield return new WaitForSeconds(0.5f);
        // Listeners are cleared before being added, so reloading the scene does not stack
        // duplicate handlers on one button.
        GameObject.Find("ButtonStartHost").GetComponent<Button>().onClick.RemoveAllListeners();
		GameObject.Find ("ButtonStartHost").GetComponent<Button> ().onClick.AddListener (StartupHost);
        GameObject.Find("ButtonJoinGame").GetComponent<Button>().onClick.RemoveAllListeners();
		GameObject.Find ("ButtonJoinGame").GetComponent<Button> ().onClick.AddListener (JoinGame);
    }
	IEnumerator SetupOtherSceneButton()
	{
		yield return new WaitForSeconds (1);
		GameObject.Find ("DisconnectButton").GetComponent<Button> ().onClick.RemoveAllListeners();
		GameObject.Find ("DisconnectButton").GetComponent<Button> ().onClick.AddListener (NetworkManager.singleton.StopHost);
	}
	public IEnumerator WaitSeconds(float time)
	{
		yield return new WaitForSeconds(time);
	}

}
