/*
 * Keeps the player's profile and the current opponent's lineup in static fields that any scene can
 * read, and stores the player's part as JSON in FBData.dat under Application.persistentDataPath.
 * Awake keeps the first instance across scene loads and destroys any later copy, and Start loads
 * the saved values into the statics. saveData copies the statics into a PlayerDatas object and
 * overwrites the file, and loadHero reads them back field by field. gamescore and the opponent
 * fields are never written, so they last only for the session.
 */
using UnityEngine;
using System.IO;

public class FBData : MonoBehaviour {
	public static int idUser;
	public static string username;
	public static int level;
	public static int exp;
	public static int poin;
	public static float gamescore;
	public static string idFB;
	public static string nama;
	public static string pic;
	public static int char1;
	public static int char2;
	public static int char3;
	public static int spesialAttack;
	public static bool isLoggedIn;
	public static bool isConnect;

	[Header ("Teman")]
	public static int lawanCounter;
	public static string usernameLawan;
	public static string picLawan;
	public static int levelLawan;
	public static int char1Lawan;
	public static int char2Lawan;
	public static int char3Lawan;
	public static int saLawan;
	public static int towerLawan;
	/// <summary>
	/// Starts at 1 so a run with no save file still has a tower level; a loaded save replaces it.
	/// </summary>
	public static int levelTower = 1;

	static FBData playerInstance;
	void Awake(){
		DontDestroyOnLoad (this);
		if (playerInstance == null) {
			playerInstance = this;
		} else {
			DestroyObject (this.gameObject);
		}
	}
	// Use this for initialization
	void Start () {
		loadHero ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void saveData(){
		print ("ini sih masuk");

		PlayerDatas data = new PlayerDatas ();
		data.idUser = FBData.idUser;
		data.username = FBData.username;
		data.idFB = FBData.idFB;
		data.nama = FBData.nama;
		data.pic = FBData.pic;
		data.level = FBData.level;
		data.exp = FBData.exp;
		data.spesialAttack = FBData.spesialAttack;
		data.poin = FBData.poin;
		data.char1 = FBData.char1;
		data.char2 = FBData.char2;
		data.char3 = FBData.char3;
		data.levelTower = FBData.levelTower;
		data.isLoggedIn = FBData.isLoggedIn;
		data.isConnect = FBData.isConnect;

		File.WriteAllText (Application.persistentDataPath + "/FBData.dat", JsonUtility.ToJson (data));
	}

	public void loadHero(){
		// With no save file, every static keeps its current value.
		if (File.Exists (Application.persistentDataPath + "/FBData.dat")) {
			PlayerDatas data;
			try {
				data = JsonUtility.FromJson<PlayerDatas> (File.ReadAllText (Application.persistentDataPath + "/FBData.dat"));
			} catch (System.ArgumentException) {
				return;
			}
			if (data == null) {
				return;
			}

			FBData.idUser = data.idUser;
			FBData.username = data.username;
			FBData.idFB = data.idFB;
			FBData.nama = data.nama;
			FBData.pic = data.pic;
			FBData.level = data.level;
			FBData.exp = data.exp;
			FBData.spesialAttack = data.spesialAttack;
			FBData.poin = data.poin;
			FBData.char1 = data.char1;
			FBData.char2 = data.char2;
			FBData.char3 = data.char3;
			FBData.levelTower = data.levelTower;
			FBData.isLoggedIn = data.isLoggedIn;
			FBData.isConnect = data.isConnect;
		}
	}
}
