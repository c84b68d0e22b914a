/*
 * Raises the tower level by one for each correctly scanned tower card. The scanable flag blocks
 * further scans while a result popup is open, and tutupPopUp lifts that block. After a level-up,
 * the new marker name is stored, FBData saves its data, deck.dat is rewritten and the team is
 * posted to the server.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class TowerScanScript : MonoBehaviour {
	public bool scanable;

	//GameObject buat nge show slot kartu
	public GameObject tombol;
	/// <summary>
	/// Popup index 0 is success, 1 is wrong tower level and 2 is a non-tower card.
	/// </summary>
	public GameObject[] popupaktif;
	public GameObject eventSystem;

	//Sprite card buat nge show slot kartu
	[Header("Pop Up Biru")]
	public Sprite[] gambarKartu;
	public Text popuptext;
	public GameObject kartu;
	public Text textpopupmerah;
	public Text scan;

	//Sound bantuan
	public AudioSource scanSuccess;
	public AudioSource scanFail;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		// The prompt is refreshed every frame. At level 2 it asks for level 3, and from level 5
		// upward it is blank.
		if (FBData.levelTower < 5)
		{
			scan.text = "SCAN TOWER CARD LEVEL " + (FBData.levelTower+1);
		}
		else
		{
			scan.text = "";
		}
	}
	public void cardscanned(int cardnumber, string cardtype, string markername){
		if (scanable) {
			if (cardtype == "tower") {
				// Only the next level is accepted. At levelTower 2, card 3 succeeds and cards 2 or
				// 4 fail.
				if (FBData.levelTower == cardnumber - 1)
				{
					scanSuccess.Play ();
					print ("level up");
					popupaktif [0].SetActive(true);
					scanable = false;
					popuptext.text = "TOWER LV. " + cardnumber;
					// The card array starts at the level 2 card, so card 3 shows gambarKartu[1]
					// and card 1 could never reach here with a valid index.
					kartu.GetComponent<Image>().sprite = gambarKartu[cardnumber - 2];
					FBData.levelTower = FBData.levelTower + 1;			
					// Unlike ScanScript, the name is added without a duplicate check.
					ChangeScenes.cardname.Add(markername);
					GameObject tempFBManager = GameObject.Find("FBManager");
					tempFBManager.GetComponent<FBData>().saveData();
					save();
					StartCoroutine(updatechar());


				}else{
					scanFail.Play ();
					print ("salah level");
					// A wrong level leaves scanable true, so another card can be scanned while
					// this popup is still shown.
					popupaktif [1].SetActive(true);
				}
			} else if (cardtype == "spesial") {
				scanFail.Play ();
				popupaktif [2].SetActive(true);
				scanable = false;
				print ("spesial");
				textpopupmerah.text = "KARTU YANG DISCAN SALAH!\nINI ADALAH KARTU SPECIAL ATTACK";
			} else {
				scanFail.Play ();
				popupaktif [2].SetActive(true);
				scanable = false;
				print ("karakter");
				textpopupmerah.text = "KARTU YANG DISCAN SALAH!\nINI ADALAH KARTU KARAKTER";
			}
		}
		print (FBData.levelTower);
	}
	public void tutupPopUp(int i)
	{
		popupaktif [i].SetActive(false);
		// Re-enables scanning whichever popup is closed.
		scanable = true;
	}
	public void tombolback(){
		StartCoroutine(eventSystem.GetComponent<loadingbar>().LoadLevelWithLoadingScreen("Menu"));
	}
	IEnumerator updatechar(){
		WWWForm form = new WWWForm ();
		form.AddField ("id", FBData.idUser);
		form.AddField ("char1", FBData.char1);
		form.AddField ("char2", FBData.char2);
		form.AddField ("char3", FBData.char3);
		form.AddField ("sa", FBData.spesialAttack);
		form.AddField ("tower", FBData.levelTower);
		form.AddField ("level", ChangeScenes.level);
		form.AddField ("exp", ChangeScenes.experience);
		// Sends the stored FBData.poin rather than a fixed value, and the reply is not read.
		form.AddField ("poin", FBData.poin);
		
		WWW download = new WWW("http://game-server.example/unity_project/proteos_kingdom/update_poin.php",form);
		yield return download;
	}
	public void save()
	{
		BinaryFormatter bf = new BinaryFormatter ();
		FileStream file = File.Create (Application.persistentDataPath + "/deck.dat");
		PlayerData2 data = new PlayerData2 ();
		data.cardname = ChangeScenes.cardname;
		bf.Serialize (file, data);
		file.Close ();
	}
}
