/*
 * Holds one player's data on a list bar and shows its name, points, rank and level. loadteman also
 * puts the bar's toggle into the ToggleGroup on the Teman object, so only one bar can be selected
 * at a time. When that toggle is on, clicked copies the player into the FBData opponent fields and
 * shows their picture on Teman.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PilihTeman : MonoBehaviour {
	
	public GameObject teman1;
	public string picteman;
	public int char1teman;
	public int char2teman;
	public int char3teman;
	public int SA;
	public int towerLevel;
	public int lvl;
	public int poin;
	public string username;
	public int rank;
	public GameObject PP;
	public Text usernametext;
	public Text pointext;
	public Text level;
	public Text ranktext;
	public Toggle pilih;
	public ToggleGroup togglegroup;
    // Use this for initialization
    void Start()
    {
		
	}
	// Update is called once per frame
	void Update () {
	}
	/// <summary>
	/// Arguments map one-to-one onto the fields. For example, Poin 120 and Rank 3 display as "120
	/// POIN" and "RANK 3".
	/// </summary>
	public void loadteman(int Char1teman, int Char2teman, int Char3teman, string Picteman, string Username, int sa, int tower, int Level, int Poin, int Rank)
	{

		teman1 = GameObject.Find ("Teman");
		char1teman = Char1teman;
		char2teman = Char2teman;
		char3teman = Char3teman;
		SA = sa;
		towerLevel = tower;
		lvl = Level;
		poin = Poin;
		picteman = Picteman;
		username = Username;
		rank = Rank;

		togglegroup = teman1.GetComponent<ToggleGroup> ();
		pilih.group = togglegroup;

		usernametext.text = username;
		pointext.text = poin.ToString()+" POIN";
		ranktext.text = "RANK "+rank.ToString();
		level.text = "LEVEL "+lvl.ToString();

		
    }
	/// <summary>
	/// Same as loadteman, except that the toggle is not grouped. Bars filled this way do not
	/// deselect each other.
	/// </summary>
	public void loadtemanlist(int Char1teman, int Char2teman, int Char3teman, string Picteman, string Username, int sa, int tower, int Level, int Poin, int Rank)
	{
		
		teman1 = GameObject.Find ("Teman");
		char1teman = Char1teman;
		char2teman = Char2teman;
		char3teman = Char3teman;
		SA = sa;
		towerLevel = tower;
		lvl = Level;
		poin = Poin;
		picteman = Picteman;
		username = Username;
		rank = Rank;
		

		
		usernametext.text = username;
		pointext.text = poin.ToString()+" POIN";
		ranktext.text = "RANK "+rank.ToString();
		level.text = "LEVEL "+lvl.ToString();
		
		
    }
	public void clicked(){
		// Acts only when the toggle has just turned on, so turning a bar off leaves the previously
		// chosen opponent in FBData.
		if (pilih.isOn) {
			// The coroutine runs up to its first yield straight away, so the placeholder case
			// finishes before the FBData fields are set.
			StartCoroutine (getPic ());
			FBData.usernameLawan = username;
			FBData.picLawan = picteman;
			FBData.char1Lawan = char1teman;
			FBData.char2Lawan = char2teman;
			FBData.char3Lawan = char3teman;
			FBData.saLawan = SA;
			FBData.towerLawan = towerLevel;
			FBData.levelLawan = lvl;
		}
	}

	IEnumerator getPic() {
		// An empty URL loads the Imageplaceholder resource instead of downloading. Otherwise the
		// downloaded texture becomes a full-size sprite with its pivot at the bottom-left.
		if (picteman == string.Empty) {
			teman1.GetComponent<Image> ().sprite = Resources.Load ("Imageplaceholder") as Sprite;
		} else {	
			WWW pic = new WWW(picteman);
			yield return pic;

			Texture2D picTexture = pic.texture;
			Sprite sprite =Sprite.Create(picTexture, new Rect(0,0, picTexture.width, picTexture.height), new Vector2(0,0));
			teman1.GetComponent<Image>().sprite = sprite;
		}
	}
}
