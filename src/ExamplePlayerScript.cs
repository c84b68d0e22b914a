using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

/// <summary>
/// The local player object of a multiplayer battle ("game 1"). The host plays "ally" from
/// spawnpoint1, the client "enemy" from spawnpoint2. Units are made on both phones through a
/// Command and a ClientRpc, with the same names, so damage passed on finds them by name.
/// </summary>
public class ExamplePlayerScript : NetworkBehaviour
{
	public GameObject leader;
	public GameObject spesial;

	string side {
		get { return isServer ? "ally" : "enemy"; }
	}

	GM gm {
		get { return GameObject.Find ("GameManager").GetComponent<GM> (); }
	}

	public override void OnStartLocalPlayer()
	{
		StartCoroutine (joinbattle ());
	}

	// The player object comes with every scene; only the battle has a GameManager, shown with the board.
	IEnumerator joinbattle()
	{
		while (GameObject.Find ("GameManager") == null) {
			yield return null;
		}
		GM manager = gm;
		manager.player = gameObject;
		foreach (GameObject tower in manager.proteostower) {
			tower.tag = "allyTower";
		}
		foreach (GameObject tower in manager.viruzontower) {
			tower.tag = "enemyTower";
		}
		spawnleader ();
	}

	void spawnleader()
	{
		int level = ChangeScenes.charcommonlvl [ScanScript.leader];
		if (ScanScript.leadertype == "rare") {
			level = ChangeScenes.charrarelvl [ScanScript.leader];
		} else if (ScanScript.leadertype == "unique") {
			level = ChangeScenes.charuniquelvl [ScanScript.leader];
		}
		CmdSpawnleader (ScanScript.leadertype, ScanScript.leader, level, side);
	}

	public void spawnchar(int cardnum)
	{
		CmdSpawnchar (cardnum == 1 ? ScanScript.guardian1 : ScanScript.guardian2, side);
	}

	/// <summary>
	/// Makes this phone's special, not yet set off; the card drags it to where it is dropped.
	/// </summary>
	public GameObject spawnspesialattack()
	{
		GM manager = gm;
		GameObject item = manager.spesialitem [ScanScript.spesial];
		spesial = Instantiate (item, item.transform.position, item.transform.rotation);
		spesial.SetActive (false);
		spesial.tag = side + "SA";
		spesial.transform.SetParent (manager.transform);
		return spesial;
	}

	public void activatespesialattack()
	{
		spesial.SetActive (true);
		spesial.GetComponent<spesialskill> ().enabled = true;
		CmdSpesialattack (ScanScript.spesial, spesial.transform.position, spesial.tag);
	}

	// The host has applied its hit already and passes it on to the client; a client's hit goes to
	// the server. There the unit or tower of that name takes it.
	public void changehealth(string name, int damage)
	{
		if (isServer) {
			RpcDamage (name, damage);
		} else {
			CmdDamage (name, damage);
		}
	}

	public void changehealthtower(string name, int damage)
	{
		changehealth (name, damage);
	}

	/// <summary>
	/// Every unit calls this when it goes (guardians too), so only a side without its leader gets
	/// one back, and only on the phone that plays that side.
	/// </summary>
	public void callspawnleader(string tag)
	{
		if (tag == side) {
			StartCoroutine (respawnleader ());
		}
	}

	IEnumerator respawnleader()
	{
		yield return new WaitForSeconds (10);
		if (leader == null) {
			spawnleader ();
		}
	}

	GameObject spawn(GameObject prefab, string tag)
	{
		GM manager = gm;
		GameObject point = tag == "ally" ? manager.spawnpoint1 : manager.spawnpoint2;
		GameObject unit = Instantiate (prefab, point.transform.position, point.transform.rotation);
		unit.tag = tag;
		unit.transform.SetParent (manager.transform);
		unit.GetComponent<movechar> ().player = gameObject;
		unit.GetComponent<AIScript> ().player = gameObject;
		manager.findplayers ();
		return unit;
	}

	[Command]
	void CmdSpawnleader(string type, int index, int level, string tag)
	{
		RpcSpawnleader (type, index, level, tag);
	}

	[ClientRpc]
	void RpcSpawnleader(string type, int index, int level, string tag)
	{
		GM manager = gm;
		GameObject[] set = type == "rare" ? manager.charsrare : type == "unique" ? manager.charsunique : manager.chars;
		leader = spawn (set [index], tag);
		movechar m = leader.GetComponent<movechar> ();
		m.attacks = m.attacks + (level - 1) * 20 * m.attacks / 100;
		m.enabled = true;
		GameObject aura = Instantiate (manager.prefabaura, leader.transform.position, leader.transform.rotation);
		aura.transform.SetParent (leader.transform);
		// meteorraid reads this phone's leader.
		if (isLocalPlayer) {
			manager.allyleader = leader;
		}
	}

	[Command]
	void CmdSpawnchar(int index, string tag)
	{
		RpcSpawnchar (index, tag);
	}

	[ClientRpc]
	void RpcSpawnchar(int index, string tag)
	{
		spawn (gm.chars [index], tag).GetComponent<AIScript> ().enabled = true;
	}

	[Command]
	void CmdSpesialattack(int index, Vector3 position, string tag)
	{
		RpcSpesialattack (index, position, tag);
	}

	[ClientRpc]
	void RpcSpesialattack(int index, Vector3 position, string tag)
	{
		// The phone that cast it has set it off already.
		if (isLocalPlayer) {
			return;
		}
		GM manager = gm;
		GameObject item = Instantiate (manager.spesialitem [index], position, manager.spesialitem [index].transform.rotation);
		item.tag = tag;
		item.transform.SetParent (manager.transform);
		item.GetComponent<spesialskill> ().enabled = true;
	}

	[Command]
	void CmdDamage(string name, int damage)
	{
		hurt (name, damage);
	}

	[ClientRpc]
	void RpcDamage(string name, int damage)
	{
		if (!isServer) {
			hurt (name, damage);
		}
	}

	void hurt(string name, int damage)
	{
		GameObject target = GameObject.Find (name);
		if (target.GetComponent<TowerScript> () != null) {
			target.GetComponent<TowerScript> ().changehealthbyserver (damage);
		} else if (target.GetComponent<movechar> ().enabled) {
			target.GetComponent<movechar> ().changehealthbyserver (damage);
		} else {
			target.GetComponent<AIScript> ().changehealthbyserver (damage);
		}
	}
}
