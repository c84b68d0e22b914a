/*
 * Button handlers that each load one named scene with Application.LoadLevel, or quit the
 * application.
 */
using UnityEngine;

public class ui : MonoBehaviour {
	public void LoadSamplescene()
	{
		Application.LoadLevel("netUsers");
	}
	public void LoadHandlescene()
	{
		Application.LoadLevel("handle");
	}
	public void LoadMainMenue()
	{
		Application.LoadLevel("menu");
	}
	public void LoadChatroom()
	{
		Application.LoadLevel("chatroom");
	}
	public void exit()
	{
		Application.Quit();
	}
}
