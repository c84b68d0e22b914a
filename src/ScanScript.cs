/*
 * Builds a team from scanned cards: a leader, two guardians and one special attack. Progress is
 * kept in static fields, so it survives scene changes until rescan clears it. Each accepted card
 * updates FBData, the slot sprite and the shared ChangeScenes.cardname list. tombolok saves that
 * list to deck.dat. The continue button posts the team to the server and then loads the
 * single-player or multiplayer game scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.UI;

public class ScanScript : MonoBehaviour {
	/// <summary>
	/// Is 0 before a leader is chosen and 1 afterwards. It never goes higher, so the guardian and
	/// special branches below are told apart by which static values are still 0.
	/// </summary>
	public int counter;
	//Save data character saat ini
	public static int leader;
	/// <summary>
	/// Static, so the chosen team is shared by every instance and kept across scenes.
	/// </summary>
	public static string leadertype;
	public static int guardian1;
	public static string guardian1type;
	public static int guardian2;
	public static string guardian2type;
	public static int spesial;
	private bool guardian;
	//GameObject buat nge show slot kartu
	public GameObject tombol;
	public GameObject popupaktif;
	public GameObject[] cardsot;
	public GameObject eventSystem;
	public GameObject loading;


	//Sprite card buat nge show slot kartu
	public Sprite[] cardcommon;
	public Sprite[] cardrare;
	public Sprite[] cardunique;
	public Sprite[] specialattack;

	//UI Text guide buat bantuan alur pencentan karakter
	public Text text_guide;
	public Text popuptext;
	public Sprite carddef;
	//Sound bantuan
	public AudioSource scanSuccess;
	public AudioSource scanFail;


	// Use this for initialization
	void Start () {
		rescan ();
	}
	
	// Update is called once per frame
	void Update () {

	}
	/// <summary>
	/// Called once for each recognised card. Number, type and marker name come from the caller.
	/// Scans that match no branch, such as a special card before any leader or a character card
	/// after both guardians, are silently ignored.
	/// </summary>
	public void cardscanned(int cardnumber, string cardtype, string markername){
		print (markername);
		bool owned=false;
		//Untuk Scan kartu Pertama kali, harus commmon atau rare
		if (counter == 0 && leader == 0 && cardtype != "spesial") {
			scanSuccess.Play ();
			FBData.char1 = cardnumber;
			leader = cardnumber;
			leadertype = cardtype;
			text_guide.text = "scan kartu guardian \natau kartu special attack";

			popuptext.text = "KARAKTER UTAMA TELAH AKTIF";
			// The marker name is added only if the list does not already hold it, so rescanning a
			// card never duplicates it in the saved deck.
			if(ChangeScenes.cardname.Count==0){
				ChangeScenes.cardname.Add(markername);
			}else{

				foreach(string a in ChangeScenes.cardname){
					if(a==markername){
						owned=true;
						break;
					}
				}
				if(!owned){
					ChangeScenes.cardname.Add(markername);
				}
			}
			if (cardtype == "common") {
				// The card number indexes straight into the sprite array for its rarity. For
				// example, common card 4 shows cardcommon[4], so each array must cover every card
				// number used.
				cardsot [0].GetComponent<Image> ().sprite = cardcommon [cardnumber];
			} else if (cardtype == "rare") {
				cardsot [0].GetComponent<Image> ().sprite = cardrare [cardnumber];
			} else if (cardtype == "unique") {
				cardsot [0].GetComponent<Image> ().sprite = cardunique [cardnumber];
			}
			counter++;
			popupaktif.SetActive(true);
		} else if (counter == 1 && guardian1 == 0 && cardnumber != leader && cardtype != "spesial") {
			//Suatu karakter guardian 1 tidak boleh sama dengan karakter leader
			if (leader <= 6 && cardnumber <= 6) {
				scanSuccess.Play ();
				FBData.char2 = cardnumber;
				guardian1 = cardnumber;
				guardian1type = cardtype;
				popuptext.text = "GUARDIAN 1 TELAH AKTIF";
				popupaktif.SetActive(true);

				foreach(string a in ChangeScenes.cardname){
					print(a);
					if(a==markername){
						owned=true;
						break;
					}
				}
				if(!owned){
					ChangeScenes.cardname.Add(markername);
				}

				if (cardtype == "common") {
					cardsot [1].GetComponent<Image> ().sprite = cardcommon [cardnumber];
				} else if (cardtype == "rare") {
					cardsot [1].GetComponent<Image> ().sprite = cardrare [cardnumber];
				} else if (cardtype == "unique") {
					cardsot [1].GetComponent<Image> ().sprite = cardunique [cardnumber];
				}
			}
			//kebalikan dari karakter satu
			if (counter == 1 && leader >=7 && cardnumber >= 7) {
				scanSuccess.Play ();
				FBData.char2 = cardnumber;
				guardian1 = cardnumber;
				guardian1type = cardtype;
				popuptext.text = "GUARDIAN 1 TELAH AKTIF";
				popupaktif.SetActive(true);
				foreach(string a in ChangeScenes.cardname){
					print(a);
					if(a==markername){
						owned=true;
						break;
					}
				}
				if(!owned){
					ChangeScenes.cardname.Add(markername);
				}
				if (cardtype == "common") {
					cardsot [1].GetComponent<Image> ().sprite = cardcommon [cardnumber];
				} else if (cardtype == "rare") {
					cardsot [1].GetComponent<Image> ().sprite = cardrare [cardnumber];
				} else if (cardtype == "unique") {
					cardsot [1].GetComponent<Image> ().sprite = cardunique [cardnumber];
				}
			}
			// Cards from the opposite side leave the team unchanged and only show a popup naming
			// the side to scan.
			if(leader>=7 && cardnumber <7){
				popuptext.text = "SCAN KARTU VIRUZON";
				popupaktif.SetActive(true);
			}else if(leader<7 && cardnumber >=7){
				popuptext.text = "SCAN KARTU PROTEOS";
				popupaktif.SetActive(true);
			}
		}else if (counter == 1 && guardian1==0 && cardnumber==leader && cardtype != "spesial"){
			popuptext.text = "KARAKTER INI TELAH DIGUNAKAN, SCAN KARTU LAIN";
			popupaktif.SetActive(true);
		}
		else if (counter == 1 && guardian1!=0 && guardian2==0 && cardnumber != leader && cardnumber != guardian1 && cardtype != "spesial") {
			if(leader<=6 && cardnumber <=6){
				scanSuccess.Play ();
				FBData.char3 = cardnumber;
				guardian2 = cardnumber;
				guardian2type = cardtype;
				text_guide.text = "TEKAN TOMBOL CONTINUE";
				popuptext.text = "GUARDIAN 2 TELAH AKTIF";
				popupaktif.SetActive(true);
				foreach(string a in ChangeScenes.cardname){
					if(a==markername){
						owned=true;
						break;
					}
				}
				if(!owned){
					ChangeScenes.cardname.Add(markername);
				}
				if (cardtype == "common") {
					cardsot [2].GetComponent<Image> ().sprite = cardcommon [cardnumber];
				} else if (cardtype == "rare") {
					cardsot [2].GetComponent<Image> ().sprite = cardrare [cardnumber];
				} else if (cardtype == "unique") {
					cardsot [2].GetComponent<Image> ().sprite = cardunique [cardnumber];
				}
			}
			if(leader>=7 && cardnumber >=7){
				scanSuccess.Play ();
				FBData.char3 = cardnumber;
				guardian2 = cardnumber;
				guardian2type = cardtype;
				popuptext.text = "GUARDIAN KEDUA TELAH AKTIF";
				popupaktif.SetActive(true);
				foreach(string a in ChangeScenes.cardname){
					if(a==markername){
						owned=true;
						break;
					}
				}
				if(!owned){
					ChangeScenes.cardname.Add(markername);
				}
				if (cardtype == "common") {
					cardsot [2].GetComponent<Image> ().sprite = cardcommon [cardnumber];
				} else if (cardtype == "rare") {
					cardsot [2].GetComponent<Image> ().sprite = cardrare [cardnumber];
				} else if (cardtype == "unique") {
					cardsot [2].GetComponent<Image> ().sprite = cardunique [cardnumber];
				}
			}
			if(leader>=7 && cardnumber <7){
				popuptext.text = "SCAN KARTU VIRUZON";
				popupaktif.SetActive(true);
			}else if(leader<7 && cardnumber >=7){
				popuptext.text = "SCAN KARTU PROTEOS";
				popupaktif.SetActive(true);
			}
		}else if (counter == 1 && cardtype == "spesial") {
			scanSuccess.Play ();
			spesial = cardnumber;
			FBData.spesialAttack = cardnumber;
			popuptext.text = " SPECIAL ATTACK TELAH AKTIF";
			popupaktif.SetActive(true);
			foreach(string a in ChangeScenes.cardname){
				if(a==markername){
					owned=true;
					break;
				}
			}
			if(!owned){
				ChangeScenes.cardname.Add(markername);
			}
			cardsot [3].GetComponent<Image> ().sprite = specialattack [cardnumber];
		}
	}
	/// <summary>
	/// Shows the loading screen at once, while the upload and the scene change happen in the
	/// coroutine.
	/// </summary>
	public void continuebutton(){
		StartCoroutine (updatechar ());
		loading.SetActive (true);
	}
	public void tombolback(){
		rescan ();
		StartCoroutine(eventSystem.GetComponent<loadingbar>().LoadLevelWithLoadingScreen("Menu"));
	}
	/// <summary>
	/// Resets every static team value and all four slots to the default sprite. The cardname list
	/// is not cleared, so previously saved marker names stay.
	/// </summary>
	public void rescan(){
		tombol.SetActive (false);
		counter = 0;
		text_guide.text = "Scan karakter utamamu";
		leader = 0;
		leadertype = string.Empty;
		guardian1 = 0;
		guardian1type = string.Empty;
		guardian2 = 0;
		guardian2type = string.Empty;
		spesial = 0;
		cardsot [0].GetComponent<Image> ().sprite = carddef;
		cardsot [1].GetComponent<Image> ().sprite = carddef;
		cardsot [2].GetComponent<Image> ().sprite = carddef;
		cardsot [3].GetComponent<Image> ().sprite = carddef;
	}
	/// <summary>
	/// The continue button appears after any popup is dismissed. The guide text changes only once
	/// guardian 2 and the special attack are both set.
	/// </summary>
	public void tombolok(){
		if (guardian2 != 0 && spesial!=0) {
			text_guide.text = "Tekan tombol continue \nuntuk mulai permainan";
		}
		popupaktif.SetActive (false);
		tombol.SetActive (true);
		save ();
	}

	/// <summary>
	/// Posts the team, tower level, level and experience with a fixed poin value of 2. Both reply
	/// branches load the same scene, "game 1" in multiplayer and "game" otherwise, and a reply
	/// other than "Empty" is only logged.
	/// </summary>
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
		form.AddField ("poin", 2);

		WWW download = new WWW("http://game-server.example/unity_project/proteos_kingdom/update_poin.php",form);
		yield return download;
		string data = download.text;

		if(data != "Empty"){
			Debug.Log(data);
			if(!ChangeScenes.multiplayer){
				StartCoroutine(eventSystem.GetComponent<loadingbar>().LoadLevelWithLoadingScreen("game"));
			}else if(ChangeScenes.multiplayer){
				StartCoroutine(eventSystem.GetComponent<loadingbar>().LoadLevelWithLoadingScreen("game 1"));
			}
		}else{
			if(!ChangeScenes.multiplayer){
				StartCoroutine(eventSystem.GetComponent<loadingbar>().LoadLevelWithLoadingScreen("game"));
			}else if(ChangeScenes.multiplayer){
				StartCoroutine(eventSystem.GetComponent<loadingbar>().LoadLevelWithLoadingScreen("game 1"));
			}
		}
	}
	/// <summary>
	/// Posts a single card's number, type, level and experience for the current user, without
	/// reading the reply.
	/// </summary>
	IEnumerator uploadCard(int chara, string type, int level, int exp){
		WWWForm form = new WWWForm ();
		form.AddField ("id", FBData.idUser);
		form.AddField ("char", chara);
		form.AddField ("type", type);
		form.AddField ("level", level);
		form.AddField ("exp", exp);


		WWW download = new WWW("http://game-server.example/unity_project/proteos_kingdom/update_char.php",form);
		yield return download;
	}
	public void save()
	{
		// Indexing the first entry throws if the list is empty, so save expects at least one
		// stored card name.
		print (ChangeScenes.cardname [0]);
		BinaryFormatter bf = new BinaryFormatter ();
		// File.Create replaces any existing deck.dat, so the whole list is written on every save.
		FileStream file = File.Create (Application.persistentDataPath + "/deck.dat");
		PlayerData2 data = new PlayerData2 ();
		data.cardname = ChangeScenes.cardname;

		bf.Serialize (file, data);
		file.Close ();
	}
}	

/// <summary>
/// The Serializable attribute is needed for BinaryFormatter to write this type. TowerScanScript
/// writes the same type to the same file.
/// </summary>
[Serializable]
class PlayerData2
{
	public List<string> cardname=new List<string>();
}
