/*
 * Main-menu buttons that record whether this device acts as server or client, switch on
 * multiplayer mode and load the ScanCharacter scene, plus a quit button.
 */
using UnityEngine;

public class startnetwork : MonoBehaviour {
	/// <summary>
	/// Holds "server" or "client" once a button is pressed, and stays null before that.
	/// </summary>
	public static string serveratauclient;
	public GameObject eventSystem;

	public void server()
	{
		serveratauclient = "server";
		ChangeScenes.multiplayer = true;
		StartCoroutine(eventSystem.GetComponent<loadingbar>().LoadLevelWithLoadingScreen("ScanCharacter"));
	}

	public void client()
	{
		serveratauclient = "client";
		ChangeScenes.multiplayer = true;
		StartCoroutine(eventSystem.GetComponent<loadingbar>().LoadLevelWithLoadingScreen("ScanCharacter"));
	}

	public void exitgame()
	{
		Application.Quit();
	}
}
