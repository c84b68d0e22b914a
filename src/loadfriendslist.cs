/*
 * Opens the friends list by asking FBManager for friend data and telling FBData to save.
 */
using UnityEngine;
using GS;
using UnityEngine.UI;


public class loadfriendslist : MonoBehaviour {
	private GameObject FBTemp;
	public GameObject friendBar;
	public GameObject dummyFriendBar;
	public GameObject tempFriendBar;
	public GameObject friendsParent;
    public string[] accountinfos;

    // Use this for initialization
    void Start (){
		FBTemp = GameObject.Find ("FBManager");
		FBTemp.GetComponent<FBManager> ().GetFriendsInfoARFriendsList ();
        FBTemp.GetComponent<FBData>().saveData();
    }

	// Update is called once per frame
	void Update () {
		
	}
}
