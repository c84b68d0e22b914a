using UnityEngine;

public class Distributer : MonoBehaviour {

    private GameObject networkManager;

	// Use this for initialization
	void Start () {

        
        networkManager = GameObject.FindGameObjectWithTag("GameController");
	
	}
    /// <summary>
    /// This is the remote RPC entry point. It passes received text to the manager on the GameController object.
    /// </summary>
    [RPC]
	void DistributeMessage(string message)
    {
        networkManager.SendMessage("GetMessageOfDistributer", message);

    }
}
