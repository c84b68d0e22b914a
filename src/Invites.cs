/*
 * Builds the global ranking list. On start it asks the FBManager object for friend info, then
 * downloads '*'-separated player records whose fields are separated by '|'. It spawns one
 * friendBar clone per record under the ContentInviteGlobal container. Each clone gets its values
 * through PilihTeman.loadteman and, when a picture URL is given, a downloaded sprite. ToggleDeck
 * switches between the global and friends panels.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class Invites : MonoBehaviour {
	private GameObject FBTemp;

	public GameObject globalHof;
	public GameObject friendsHof;
	public Toggle globalToggle;
	public Toggle friendsToggle;
	public GameObject friendBar;
	public GameObject dummyFriendBar;
	public GameObject tempFriendBar;
	public GameObject friendsParent;

	public string[] accountinfos;

	// Use this for initialization
	void Start () {
		FBTemp = GameObject.Find ("FBManager");
		FBTemp.GetComponent<GS.FBManager> ().GetFriendsInfoAR ();
		StartCoroutine (halloffame());
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	IEnumerator halloffame(){
		string url = "http://game-server.example/unity_project/proteos_kingdom/retrieve_global.php";
		WWW download = new WWW (url);
		yield return download;
		
		accountinfos = download.text.Split (new char[] { '*' });
		// The loop stops one short of the end, so the piece after the final '*' never becomes a
		// bar.
		for (int i=0; i<accountinfos.Length-1; i++) {
			StartCoroutine (AddRankBar(accountinfos[i],i));
		}
		// Sorting runs after every bar has been started, so it changes only the stored array and
		// the printed order, not the order of the bars.
		Array.Sort(accountinfos);
		for (int i=1; i<accountinfos.Length; i++) {
			print(accountinfos[i]);
		}

	}
	/// <summary>
	/// Searches the Canvas, inactive children included, and keeps the last object named
	/// ContentInviteGlobal. If none is found, friendsParent keeps its previous value.
	/// </summary>
	public void FindGameObjects(){
		var canvas = GameObject.Find ("Canvas");
		var canvasChildren = canvas.GetComponentsInChildren<RectTransform> (true);
		foreach (var rect in canvasChildren) {
			if(rect.name == "ContentInviteGlobal"){
				friendsParent = rect.gameObject;
			}
		}

	}
	/// <summary>
	/// Record fields by index are 0 rank, 1 level, 2 points, 3 picture URL, 4-6 characters, 7
	/// special attack, 8 tower and 9 username. A non-numeric value in a numeric field makes
	/// int.Parse throw.
	/// </summary>
	IEnumerator AddRankBar(string rank, int i){
		string[] cells = rank.Split ('|');
		tempFriendBar = Instantiate (friendBar, friendBar.transform.position, friendBar.transform.rotation);
		FindGameObjects ();
		tempFriendBar.transform.SetParent (friendsParent.transform, false);
		tempFriendBar.GetComponent<PilihTeman> ().loadteman (int.Parse (cells [4]), int.Parse (cells [5]), int.Parse (cells [6]), cells [3], cells [9], int.Parse (cells [7]), int.Parse (cells [8]), int.Parse (cells [1]), int.Parse (cells [2]), int.Parse (cells [0]));

		// Children are captured in a local array before the first yield, so a later bar
		// overwriting tempFriendBar does not redirect this bar's picture.
		Transform[] all = tempFriendBar.GetComponentsInChildren<Transform> ();
		foreach (Transform child in all) {
			if(child.gameObject.name=="PP"){
				if(cells[3]==string.Empty){
					continue;
				}

				WWW pic = new WWW(cells[3]);
				yield return pic;

				Texture2D picTexture = pic.texture;
				Sprite sprite =Sprite.Create(picTexture, new Rect(0,0, picTexture.width, picTexture.height), new Vector2(0,0));
				child.gameObject.GetComponent<Image>().sprite = sprite;
			}
		}
	}




	public void ToggleDeck(){
		globalHof.SetActive (globalToggle.isOn);
		friendsHof.SetActive (friendsToggle.isOn);
	}


}
