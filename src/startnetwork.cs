using UnityEngine;

public class startnetwork : MonoBehaviour {
	public static string serveratauclient;
	public GameObject eventSystem;

	public void server()
	{
		serveratauclient = "server";
		StartCoroutine(eventSystem.GetComponent<loadingbar>().LoadLevelWithRealProgress1("ScanCharacter"));
	}

	public void client()
	{
		serveratauclient = "client";
		StartCoroutine(eventSystem.GetComponent<loadingbar>().LoadLevelWithRealProgress1("ScanCharacter"));
	}

	public void exitgame()
	{
		Application.Quit();
	}
}
