using UnityEngine;

public class Distributer : MonoBehaviour {

    private NetworkManagerEL networkManager;

	// Use this for initialization
	void Start () {

        
        networkManager = GameObject.FindGameObjectWithTag("GameController").GetComponent<NetworkManagerEL>();
	
	}
    /// <summary>
    /// This is the remote RPC entry point. It passes received chat text to NetworkManagerEL.
    /// </summary>
    [RPC]
	void DistributeMessage(string message)
    {
        networkManager.GetMessageOfDistributer(message);

    }
}
