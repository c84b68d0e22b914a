/*
 * Builds a match when the scene starts. Outside multiplayer, summon_player reads the scanned picks
 * in ScanScript, spawns the player's leader, hand cards and a computer leader on opposite spawn
 * points, and tags one tower set per side; in multiplayer, spawn_card builds only the hand.
 * findplayers then collects objects by tag and gives each AIScript and TowerScript the opposing
 * lists, so it has to run again after any spawn. spawnleader respawns a leader after 10 seconds
 * from the prefab and spawn point that summon_player stored.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GM : MonoBehaviour
{
	/// <summary>
	/// These towers belong to the player when ScanScript.leader is 6 or less and to the computer
	/// when it is 7 or more; viruzontower takes the other role.
	/// </summary>
	public GameObject[] proteostower;
	public GameObject[] viruzontower;
	/// <summary>
	/// Indexed by the character ids from ScanScript and FBData. The ranges 1–6 and 7–12 are the two
	/// teams, and 4 and 11 are the default computer leaders.
	/// </summary>
	public GameObject[] chars;
	/// <summary>
	/// charsrare and charsunique are used only for the player's first leader and share its id; hand
	/// cards and respawns take their prefab from chars.
	/// </summary>
	public GameObject[] charsrare;
	public GameObject[] charsunique;
	/// <summary>
	/// These four arrays are snapshots rebuilt by findplayers, so objects spawned or destroyed
	/// since the last call are not reflected.
	/// </summary>
	public GameObject[] Allies;
	public GameObject[] AlliesTower;
	public GameObject[] Enemies;
	public GameObject[] enemiesTower;
	/// <summary>
	/// Holds the computer leader's friend prefabs for enemyspawn. CopyTo fills it from index 0, so
	/// it needs at least as many slots as the friends array.
	/// </summary>
	public GameObject[] enemyfriend;
	/// <summary>
	/// One entry is handed to each guardian card. In summon_player both cards get index 1 for
	/// leaders up to 6 and index 0 from 7 on.
	/// </summary>
	public GameObject[] redzone;
	public GameObject[] redzoneally;
	public GameObject[] redzoneenemy;
	public GameObject[] cards;
	public GameObject allyleader;
	public GameObject allyleaderprefab;
	public GameObject enemyleader;
	public GameObject enemyleaderprefab;
	public GameObject spawnpoint1;
	public GameObject spawnpoint2;
	/// <summary>
	/// Set by summon_player to spawnpoint1 or spawnpoint2, depending on the side, and read again by
	/// allyspawn and enemyspawn.
	/// </summary>
	public GameObject spawnpointally;
	public GameObject spawnpointenemy;
	public GameObject[] cardspots;
	public GameObject card;
	public GameObject startposition;
	public GameObject result;
	public Sprite[] cardsprite;
	public Sprite[] cardraresprite;
	public Sprite[] cardsuniqueprite;
	public Sprite[] spesialcard;
	public GameObject[] spesialitem;
	public GameObject prefabaura;

	/// <summary>
	/// Assigned only by spawn_card. summon_player builds its cards in locals of the same names, so
	/// these keep their inspector values in single-player.
	/// </summary>
	public GameObject card1;
	public GameObject card2;
	public GameObject card3;
	private float spawntimer;

	public GameObject player;
	public static bool start;
	public static int score_enemy;
	public static int score_ally = 0;
	public static int playerready;

	public GameObject[] towers;
	public GameObject[] spawnspottower;


	public GameObject playernetwork;

	// Use this for initialization
	void Start()
	{
		start = true;

		if (!ChangeScenes.multiplayer) {
			summon_player();
		} else {

			spawn_card ();
		}

		// Runs after spawning, so the cards just tagged "cards" are included.
		cards = GameObject.FindGameObjectsWithTag ("cards");
	}
	// Update is called once per frame
	void Update()
	{
	}

	/// <summary>
	/// Multiplayer hand setup. Each guardian id above 0 gets a card in its spot, parented to it and
	/// scaled to match, with cardnum 1 or 2; an id of 0 leaves that slot empty.
	/// </summary>
	public void spawn_card(){
		if (ScanScript.guardian1 > 0) {
			card1 = Instantiate (card, cardspots [0].transform.position, card.transform.rotation);
			card1.transform.SetParent (cardspots [0].transform);
			card1.transform.localScale = cardspots [0].transform.localScale;
			card1.tag = "cards";
			card1.GetComponent<DragHandler>().cardnum = 1;
			// The type only picks the sprite array, and in all three cases the prefab comes from
			// chars. An unknown type leaves the card's sprite and prefabchar as they were.
			if (ScanScript.guardian1type == "common") {
				card1.GetComponent<Image> ().sprite = cardsprite [ScanScript.guardian1];
				card1.GetComponent<DragHandler> ().prefabchar = chars [ScanScript.guardian1];
			}
			else if (ScanScript.guardian1type == "rare") {
				card1.GetComponent<Image> ().sprite = cardraresprite [ScanScript.guardian1];
				card1.GetComponent<DragHandler> ().prefabchar = chars [ScanScript.guardian1];
			}
			else if (ScanScript.guardian1type == "unique") {
				card1.GetComponent<Image> ().sprite = cardsuniqueprite [ScanScript.guardian1];
				card1.GetComponent<DragHandler> ().prefabchar = chars [ScanScript.guardian1];
			}
			// Here card1 uses redzone 0 and card2 redzone 1, unlike summon_player, where both
			// cards share one zone.
			card1.GetComponent<DragHandler> ().redzone = redzone [0];
		}
		if (ScanScript.guardian2 > 0) {
			card2 = Instantiate (card, cardspots [1].transform.position, card.transform.rotation);
			card2.transform.SetParent (cardspots [1].transform);
			card2.transform.localScale = cardspots [1].transform.localScale;
			card2.tag = "cards";
			card2.GetComponent<DragHandler>().cardnum = 2;
			if (ScanScript.guardian2type == "common") {
				card2.GetComponent<Image> ().sprite = cardsprite [ScanScript.guardian2];
				card2.GetComponent<DragHandler> ().prefabchar = chars [ScanScript.guardian2];
			}
			else if (ScanScript.guardian2type == "rare") {
				card2.GetComponent<Image> ().sprite = cardraresprite [ScanScript.guardian2];
				card2.GetComponent<DragHandler> ().prefabchar = chars [ScanScript.guardian2];
			}
			else if (ScanScript.guardian2type == "unique") {
				card2.GetComponent<Image> ().sprite = cardsuniqueprite [ScanScript.guardian2];
				card2.GetComponent<DragHandler> ().prefabchar = chars [ScanScript.guardian2];
			}
			card2.GetComponent<DragHandler> ().redzone = redzone [1];
		}

		// The special card turns DragHandler off and healpotion on. The spesialitem at the same
		// index as the sprite becomes its skill object.
		if (ScanScript.spesial > 0) {
			card3 = Instantiate (card, cardspots [2].transform.position, card.transform.rotation);
			card3.GetComponent<DragHandler> ().enabled = false;
			card3.GetComponent<healpotion> ().enabled = true;
			card3.transform.SetParent (cardspots [2].transform);
			card3.transform.localScale = cardspots [2].transform.localScale;
			card3.tag = "cards";
			card3.GetComponent<DragHandler> ().enabled = false;
			card3.GetComponent<healpotion> ().enabled = true;

			card3.GetComponent<Image> ().sprite = spesialcard[ScanScript.spesial];
			card3.GetComponent<healpotion> ().spesial_skill_GO = spesialitem[ScanScript.spesial];
		}



	}

	/// <summary>
	/// Single-player setup. A leader id of 6 or less spawns at spawnpoint1 and owns proteostower,
	/// with a computer from 7–12 at spawnpoint2; an id of 7 or more swaps both. Each branch ends
	/// with the enemy leader and its friends set, and findplayers runs after both leaders exist.
	/// </summary>
	public void summon_player(){
		if (ScanScript.leader <= 6) {
			spawnpointally = spawnpoint1;
			// Respawns read this prefab. It comes from chars whatever leadertype is, so a
			// respawned leader also skips the level bonus below.
			allyleaderprefab = chars [ScanScript.leader];
			if (ScanScript.leadertype == "common") {
				allyleader = Instantiate (chars [ScanScript.leader], spawnpointally.transform.position, spawnpointally.transform.rotation);
				// Adds 20% of the base attack per level above 1. Base 50 at level 3 gives 50 + (3
				// - 1) * 20 * 50 / 100 = 70, and level 1 leaves it unchanged.
				allyleader.GetComponent<movechar> ().attacks = allyleader.GetComponent<movechar> ().attacks + (ChangeScenes.charcommonlvl [ScanScript.leader] - 1) * 20 * allyleader.GetComponent<movechar> ().attacks / 100;
			} else if (ScanScript.leadertype == "rare") {
				allyleader = Instantiate (charsrare [ScanScript.leader], spawnpointally.transform.position, spawnpointally.transform.rotation);
				allyleader.GetComponent<movechar> ().attacks = allyleader.GetComponent<movechar> ().attacks + (ChangeScenes.charrarelvl [ScanScript.leader] - 1) * 20 * allyleader.GetComponent<movechar> ().attacks / 100;
			} else if (ScanScript.leadertype == "unique") {
				allyleader = Instantiate (charsunique [ScanScript.leader], spawnpointally.transform.position, spawnpointally.transform.rotation);
				allyleader.GetComponent<movechar> ().attacks = allyleader.GetComponent<movechar> ().attacks + (ChangeScenes.charuniquelvl [ScanScript.leader] - 1) * 20 * allyleader.GetComponent<movechar> ().attacks / 100;
			}
			allyleader.transform.SetParent (gameObject.transform);
			GameObject aura = Instantiate (prefabaura, allyleader.transform.position, allyleader.transform.rotation);
			aura.transform.SetParent (allyleader.transform);
			// findplayers searches for the "ally" tag, so it must be set before the call at the
			// end.
			allyleader.tag = "ally";
			allyleader.GetComponent<movechar> ().enabled = true;

			foreach (GameObject tower in proteostower) {
				tower.tag = "allyTower";
			}

			// Unlike spawn_card, these cards get no cardnum.
			if (ScanScript.guardian1 > 0) {
				GameObject card1 = Instantiate (card, cardspots [0].transform.position, card.transform.rotation);
				card1.transform.SetParent (cardspots [0].transform);
				card1.transform.localScale = cardspots [0].transform.localScale;
				card1.tag = "cards";
				if (ScanScript.guardian1type == "common") {
					card1.GetComponent<Image> ().sprite = cardsprite [ScanScript.guardian1];
					card1.GetComponent<DragHandler> ().prefabchar = chars [ScanScript.guardian1];
				} else if (ScanScript.guardian1type == "rare") {
					card1.GetComponent<Image> ().sprite = cardraresprite [ScanScript.guardian1];
					card1.GetComponent<DragHandler> ().prefabchar = chars [ScanScript.guardian1];
				} else if (ScanScript.guardian1type == "unique") {
					card1.GetComponent<Image> ().sprite = cardsuniqueprite [ScanScript.guardian1];
					card1.GetComponent<DragHandler> ().prefabchar = chars [ScanScript.guardian1];
				}
				card1.GetComponent<DragHandler> ().redzone = redzone [1];
			}
			if (ScanScript.guardian2 > 0) {
				GameObject card2 = Instantiate (card, cardspots [1].transform.position, card.transform.rotation);
				card2.transform.SetParent (cardspots [1].transform);
				card2.transform.localScale = cardspots [1].transform.localScale;
				card2.tag = "cards";
				card2.GetComponent<Image> ().sprite = cardsprite [ScanScript.guardian2];
				if (ScanScript.guardian2type == "common") {
					card2.GetComponent<Image> ().sprite = cardsprite [ScanScript.guardian2];
					card2.GetComponent<DragHandler> ().prefabchar = chars [ScanScript.guardian2];
				} else if (ScanScript.guardian2type == "rare") {
					card2.GetComponent<Image> ().sprite = cardraresprite [ScanScript.guardian2];
					card2.GetComponent<DragHandler> ().prefabchar = chars [ScanScript.guardian2];
				} else if (ScanScript.guardian2type == "unique") {
					card2.GetComponent<Image> ().sprite = cardsuniqueprite [ScanScript.guardian2];
					card2.GetComponent<DragHandler> ().prefabchar = chars [ScanScript.guardian2];
				}
				card2.GetComponent<DragHandler> ().redzone = redzone [1];
			}
			if (ScanScript.spesial > 0) {
				GameObject spesial = Instantiate (card, cardspots [2].transform.position, card.transform.rotation);
				spesial.GetComponent<DragHandler> ().enabled = false;
				spesial.GetComponent<healpotion> ().enabled = true;
				spesial.transform.SetParent (cardspots [2].transform);
				spesial.transform.localScale = cardspots [2].transform.localScale;
				spesial.tag = "cards";
				spesial.GetComponent<DragHandler> ().enabled = false;
				spesial.GetComponent<healpotion> ().enabled = true;

				spesial.GetComponent<Image> ().sprite = spesialcard[ScanScript.spesial];
				spesial.GetComponent<healpotion> ().spesial_skill_GO = spesialitem[ScanScript.spesial];
			}
			spawnpointenemy = spawnpoint2;
			// A non-zero char1Lawan from FBData spawns the opponent's own leader from chars.
			// Otherwise chars[11] is the default.
			if (FBData.char1Lawan > 0) {
				enemyleaderprefab = chars [FBData.char1Lawan];
			}
			else {
				enemyleaderprefab = chars [11];
			}
			enemyleader = Instantiate (enemyleaderprefab, spawnpointenemy.transform.position, spawnpointenemy.transform.rotation);
			enemyleader.transform.SetParent (gameObject.transform);
			enemyleader.GetComponent<AIScript> ().enabled = true;
			enemyleader.GetComponent<AIScript> ().leader = true;
			enemyleader.tag = "enemy";
			GameObject enemyaura = Instantiate (prefabaura, enemyleader.transform.position, enemyleader.transform.rotation);
			enemyaura.transform.SetParent (enemyleader.transform);

			// friends[1] is set only when both char2Lawan and char3Lawan are above 0; with just
			// char2Lawan set, it keeps the prefab's value. With char2Lawan at 0, getfriend rolls
			// both slots from 7–12.
			if (FBData.char2Lawan > 0) {
				enemyleader.GetComponent<AIScript> ().friends [0] = chars [FBData.char2Lawan];
				if (FBData.char3Lawan > 0) {
					enemyleader.GetComponent<AIScript> ().friends [1] = chars [FBData.char3Lawan];
				}
			}
			else {
				getfriend (false, 0);
				getfriend (false, 1);
			}
			foreach (GameObject tower in viruzontower) {
				tower.tag = "enemyTower";
			}	
		}
		// Mirrors the branch above for leaders 7 and up: spawnpoint2, viruzontower as allied
		// towers, cards on redzone 0, and a computer from 1–6 that defaults to chars[4].
		if (ScanScript.leader >= 7) {
			spawnpointally = spawnpoint2;
			allyleaderprefab = chars [ScanScript.leader];
			if (ScanScript.leadertype == "common") {
				allyleader = Instantiate (chars [ScanScript.leader], spawnpointally.transform.position, spawnpointally.transform.rotation);
				print (ChangeScenes.charcommonlvl.Length);
				allyleader.GetComponent<movechar> ().attacks = allyleader.GetComponent<movechar> ().attacks + (ChangeScenes.charcommonlvl [ ScanScript.leader] - 1) * 20 * allyleader.GetComponent<movechar> ().attacks / 100;
			} else if (ScanScript.leadertype == "rare") {
				allyleader = Instantiate (charsrare [ScanScript.leader], spawnpointally.transform.position, spawnpointally.transform.rotation);
				allyleader.GetComponent<movechar> ().attacks = allyleader.GetComponent<movechar> ().attacks + (ChangeScenes.charrarelvl [ScanScript.leader] - 1) * 20 * allyleader.GetComponent<movechar> ().attacks / 100;
			} else if (ScanScript.leadertype == "unique") {
				allyleader = Instantiate (charsunique [ScanScript.leader], spawnpointally.transform.position, spawnpointally.transform.rotation);
				allyleader.GetComponent<movechar> ().attacks = allyleader.GetComponent<movechar> ().attacks + (ChangeScenes.charuniquelvl [ScanScript.leader] - 1) * 20 * allyleader.GetComponent<movechar> ().attacks / 100;
			}
			allyleader.transform.SetParent (gameObject.transform);
			allyleader.tag = "ally";
			allyleader.GetComponent<movechar> ().enabled = true;
			GameObject aura = Instantiate (prefabaura, allyleader.transform.position, allyleader.transform.rotation);
			aura.transform.SetParent (allyleader.transform);

			foreach (GameObject tower in viruzontower) {
				tower.tag = "allyTower";
			}

			if (ScanScript.guardian1 > 0) {
				GameObject card1 = Instantiate (card, cardspots [0].transform.position, card.transform.rotation);
				card1.transform.SetParent (cardspots [0].transform);
				card1.transform.localScale = cardspots [0].transform.localScale;
				card1.tag = "cards";
				if (ScanScript.guardian1type == "common") {
					card1.GetComponent<DragHandler> ().prefabchar = chars [ScanScript.guardian1];
					card1.GetComponent<Image> ().sprite = cardsprite [ScanScript.guardian1];
				} else if (ScanScript.guardian1type == "rare") {
					card1.GetComponent<Image> ().sprite = cardraresprite [ScanScript.guardian1];
					card1.GetComponent<DragHandler> ().prefabchar = chars [ScanScript.guardian1];
				} else if (ScanScript.guardian1type == "unique") {
					card1.GetComponent<Image> ().sprite = cardsuniqueprite [ScanScript.guardian1];
					card1.GetComponent<DragHandler> ().prefabchar = chars [ScanScript.guardian1];
				}
				card1.GetComponent<DragHandler> ().redzone = redzone [0];
			}

			if (ScanScript.guardian2 > 0) {
				GameObject card2 = Instantiate (card, cardspots [1].transform.position, card.transform.rotation);
				card2.transform.SetParent (cardspots [1].transform);
				card2.transform.localScale = cardspots [1].transform.localScale;
				card2.tag = "cards";
				card2.GetComponent<Image> ().sprite = cardsprite [ScanScript.guardian2];
				if (ScanScript.guardian2type == "common") {
					card2.GetComponent<Image> ().sprite = cardsprite [ScanScript.guardian2];
					card2.GetComponent<DragHandler> ().prefabchar = chars [ScanScript.guardian2];
				} else if (ScanScript.guardian2type == "rare") {
					card2.GetComponent<Image> ().sprite = cardraresprite [ScanScript.guardian2];
					card2.GetComponent<DragHandler> ().prefabchar = chars [ScanScript.guardian2];
				} else if (ScanScript.guardian2type == "unique") {
					card2.GetComponent<Image> ().sprite = cardsuniqueprite [ScanScript.guardian2];
					card2.GetComponent<DragHandler> ().prefabchar = chars [ScanScript.guardian2];
				}
				card2.GetComponent<DragHandler> ().redzone = redzone [0];
			}

			if (ScanScript.spesial > 0) {
				GameObject spesial = Instantiate (card, cardspots [2].transform.position, card.transform.rotation);
				spesial.transform.SetParent (cardspots [2].transform);
				spesial.transform.localScale = cardspots [2].transform.localScale;
				spesial.tag = "cards";
				spesial.GetComponent<DragHandler> ().enabled = false;
				spesial.GetComponent<healpotion> ().enabled = true;
				spesial.GetComponent<Image> ().sprite = spesialcard[ScanScript.spesial];
				spesial.GetComponent<healpotion> ().spesial_skill_GO = spesialitem[ScanScript.spesial];
			}
			spawnpointenemy = spawnpoint1;
			if (FBData.char1Lawan > 0) {
				enemyleaderprefab = chars [FBData.char1Lawan];
			}
			else {
				enemyleaderprefab = chars [4];
			}
			enemyleader = Instantiate (enemyleaderprefab, spawnpointenemy.transform.position, spawnpointenemy.transform.rotation);
			enemyleader.transform.SetParent (gameObject.transform);
			enemyleader.tag = "enemy";
			enemyleader.GetComponent<AIScript> ().enabled = true;
			enemyleader.GetComponent<AIScript> ().leader = true;
			GameObject enemyaura = Instantiate (prefabaura, enemyleader.transform.position, enemyleader.transform.rotation);
			enemyaura.transform.SetParent (enemyleader.transform);
			if (FBData.char2Lawan > 0) {
				enemyleader.GetComponent<AIScript> ().friends [0] = chars [FBData.char2Lawan];
				if (FBData.char3Lawan > 0) {
					enemyleader.GetComponent<AIScript> ().friends [1] = chars [FBData.char3Lawan];
				}
			}
			else {
				getfriend (true, 0);
				getfriend (true, 1);
			}
			foreach (GameObject tower in proteostower) {
				tower.tag = "enemyTower";
			}	
		}
		// A respawned computer leader gets the same friends (enemyspawn).
		enemyleader.GetComponent<AIScript> ().friends.CopyTo (enemyfriend, 0);
		// Wires both new leaders to their opponents and the towers to their targets.
		findplayers ();
	}

	/// <summary>
	/// Picks a random friend from the team's range, 1–6 or 7–12, skipping that team's default
	/// leader index, 4 or 11, by rerolling.
	/// </summary>
	public void getfriend(bool proteos, int index){
		// Integer Random.Range excludes its upper bound, so (1, 7) gives 1–6. A reroll has a 1 in
		// 6 chance per call, and the deeper call fills the slot itself.
		if (proteos == true) {
			int friend = Random.Range (1, 7);
			if (friend == 4) {
				getfriend (true, index);
			} else {
				print (index);
				enemyleader.GetComponent<AIScript> ().friends [index] = chars [friend];
				enemyfriend [index] = chars [friend];
			}
		}
		if (proteos == false) {
			int friend = Random.Range (7, 13);
			if (friend == 11) {
				getfriend (false, index);
			} else {
				enemyleader.GetComponent<AIScript> ().friends [index] = chars [friend];
				enemyfriend [index] = chars [friend];
			}
		}
	}

	/// <summary>
	/// Every object tagged "ally" or "enemy" needs an AIScript, and every tower-tagged one a
	/// TowerScript, because GetComponent results are used unchecked. Units get the other side's
	/// units and towers; towers get only units.
	/// </summary>
	public void findplayers(){
		Allies = GameObject.FindGameObjectsWithTag("ally");
		AlliesTower = GameObject.FindGameObjectsWithTag ("allyTower");
		Enemies = GameObject.FindGameObjectsWithTag("enemy");
		enemiesTower = GameObject.FindGameObjectsWithTag ("enemyTower");

		foreach (GameObject enemy in Enemies) {
			enemy.GetComponent<AIScript> ().enemies = Allies;
			enemy.GetComponent<AIScript> ().enemiesTower = AlliesTower;
		}
		foreach (GameObject ally in Allies) {
			ally.GetComponent<AIScript> ().enemies = Enemies;
			ally.GetComponent<AIScript> ().enemiesTower = enemiesTower;
		}

		foreach (GameObject etower in enemiesTower) {
			etower.GetComponent<TowerScript> ().enemies = Allies;
		}

		foreach (GameObject atower in AlliesTower) {
			atower.GetComponent<TowerScript> ().enemies = Enemies;
		}
		
	}

	/// <summary>
	/// Only "ally" and "enemy" start a respawn; any other string is just printed.
	/// </summary>
	public void spawnleader(string team){
		print(team);
		if (team == "ally") {
			StartCoroutine(allyspawn());
		}
		else if (team == "enemy") {
			StartCoroutine(enemyspawn());
		}
	}

	public IEnumerator allyspawn(){
		// WaitForSeconds uses scaled time, so the 10-second delay follows Time.timeScale.
		yield return new WaitForSeconds(10);
		// Needs allyleaderprefab and spawnpointally from summon_player, and no level bonus is
		// applied to this leader's attacks.
		GameObject leader = Instantiate (allyleaderprefab, spawnpointally.transform.position, spawnpointally.transform.rotation);
		leader.tag = "ally";
		leader.transform.SetParent (gameObject.transform);
		leader.GetComponent<movechar> ().enabled = true;
		GameObject aura = Instantiate (prefabaura, leader.transform.position, leader.transform.rotation);
		aura.transform.SetParent (leader.transform);

		// Reruns findplayers so the new leader joins the ally list and every opponent and tower
		// can target it.
		findplayers ();
	}
	/// <summary>
	/// The computer leader's respawn also waits 10 seconds, then enables AIScript as leader instead
	/// of movechar.
	/// </summary>
	IEnumerator enemyspawn(){
		yield return new WaitForSeconds(10);
		GameObject leader = Instantiate (enemyleaderprefab, spawnpointenemy.transform.position, spawnpointenemy.transform.rotation);
		leader.tag = "enemy";
		leader.transform.SetParent (gameObject.transform);
		leader.GetComponent<AIScript> ().enabled = true;
		leader.GetComponent<AIScript> ().leader = true;
		GameObject aura = Instantiate (prefabaura, leader.transform.position, leader.transform.rotation);
		aura.transform.SetParent (leader.transform);
		// Restores the friends the first leader had, kept in enemyfriend.
		leader.GetComponent<AIScript> ().friends [0] = enemyfriend [0];
		leader.GetComponent<AIScript> ().friends [1] = enemyfriend [1];

		findplayers ();
	}

}
