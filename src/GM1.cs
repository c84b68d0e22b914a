/*
 * Sets up one match and keeps its unit lists current. Start runs summon_player, which reads the
 * player's picks from ScanScript and the opponent's from FBData, then places both leaders, builds
 * the player's card hand, gives the computer leader two friends and tags each side's towers. The
 * leader index picks the side: 6 or less plays from spawnpoint1 with the proteostower towers, 7 or
 * more from spawnpoint2 with the viruzontower towers, and the computer takes the other side.
 * findplayers then searches the tags again and gives each unit and tower its targets. spawnleader
 * brings a leader back 10 seconds later, using the prefab and spawn point that summon_player
 * saved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GM1 : MonoBehaviour {


    //all array prefab
    public GameObject[] proteostower;
    /// <summary>
    /// Gets the tag opposite to proteostower: allyTower when the player's leader index is 7 or
    /// more, enemyTower otherwise.
    /// </summary>
    public GameObject[] viruzontower;
    /// <summary>
    /// Indexed by character id. Also the source for every guardian card prefab, every computer
    /// friend and the default computer leaders (slots 11 and 4).
    /// </summary>
    public GameObject[] chars;
    public GameObject[] charsrare;
    public GameObject[] charsunique;
    /// <summary>
    /// These four arrays are copies taken by findplayers. They do not follow later spawns or deaths
    /// until findplayers runs again.
    /// </summary>
    public GameObject[] Allies;
    public GameObject[] AlliesTower;
    public GameObject[] Enemies;
    public GameObject[] enemiesTower;
    /// <summary>
    /// Holds the computer leader's friends for enemyspawn. It must have at least as many slots as
    /// AIScript.friends, or the CopyTo at the end of summon_player throws.
    /// </summary>
    public GameObject[] enemyfriend;
    /// <summary>
    /// Slot 1 goes to the guardian cards when the player starts at spawnpoint1, slot 0 when the
    /// player starts at spawnpoint2.
    /// </summary>
    public GameObject[] redzone;
    /// <summary>
    /// Refilled in Start after summon_player, so it includes the cards created there.
    /// </summary>
    public GameObject[] cards;

    public GameObject allyleader;
    /// <summary>
    /// Saved by summon_player so that allyspawn can recreate the leader from it.
    /// </summary>
    public GameObject allyleaderprefab;
    public GameObject enemyleader;
    /// <summary>
    /// Saved by summon_player so that enemyspawn can recreate the computer leader from it.
    /// </summary>
    public GameObject enemyleaderprefab;

    //spawnpoint button
    public GameObject spawnpoint1;
    public GameObject spawnpoint2;
    /// <summary>
    /// Set to spawnpoint1 or spawnpoint2 by summon_player and reused by the respawn coroutines.
    /// </summary>
    public GameObject spawnpointally;
    public GameObject spawnpointenemy;
    
    //prefabkartu
    public GameObject[] cardspots;
    /// <summary>
    /// Template for every card. summon_player clones it into cardspots: slots 0 and 1 hold the
    /// guardians and slot 2 holds the special card.
    /// </summary>
    public GameObject card;
    public GameObject startposition;
    public GameObject result;
    //assets kartu
    public Sprite[] cardsprite;
    /// <summary>
    /// The card sprite arrays are indexed by the same character id as chars, so each needs a slot
    /// for the highest id in use.
    /// </summary>
    public Sprite[] cardraresprite;
    public Sprite[] cardsuniqueprite;
    /// <summary>
    /// Read together with spesialitem at index ScanScript.spesial. Index 0 is never read, since the
    /// special card is made only when spesial is above 0.
    /// </summary>
    public Sprite[] spesialcard;
    public GameObject[] spesialitem;

    public GameObject prefabaura;

    //global
    public static int score_ally;
    public static int score_enemy;

    float spawntimer;
    
     
    // Use this for initialization
    void Start () {
        // The cards must exist before the tag search below, so summon_player has to run first.
        summon_player();
        cards = GameObject.FindGameObjectsWithTag("cards");
    }
	
	void Update () {
                   
	}

    /// <summary>
    /// Both branches follow the same order: ally leader, card hand, computer leader, its friends,
    /// then tower tags. Only the spawn points, the redzone slot, the default computer leader and
    /// the friend range differ. Every leader index reaches one of the two branches.
    /// </summary>
    public void summon_player()
    {
        //spawn ally
        if(ScanScript.leader <= 6)
        {
            spawnpointally = spawnpoint1;
            allyleaderprefab = chars[ScanScript.leader];
            // The leadertype string chooses the prefab array. The level array read for the bonus
            // matches that rarity.
            if (ScanScript.leadertype == "common")
            {
                allyleader = Instantiate(chars[ScanScript.leader], spawnpointally.transform.position,spawnpointally.transform.rotation);
                // Adds 20% of the prefab's attacks for each level above 1. For example, level 3
                // with attacks 50 adds (2*20*50)/100 = 20, giving 70. Level 1 adds nothing.
                allyleader.GetComponent<movechar>().attacks += ((ChangeScenes.charcommonlvl[ScanScript.leader]-1) * 20 * allyleader.GetComponent<movechar>().attacks) / 100;
            }
            else if(ScanScript.leadertype == "rare")
            {
                allyleader = Instantiate(charsrare[ScanScript.leader], spawnpointally.transform.position, spawnpointally.transform.rotation);
                allyleader.GetComponent<movechar>().attacks += ((ChangeScenes.charrarelvl[ScanScript.leader]-1) * 20 * allyleader.GetComponent<movechar>().attacks) / 100;
            }
            else if (ScanScript.leadertype == "unique")
            {
                allyleader = Instantiate(charsunique[ScanScript.leader], spawnpointally.transform.position, spawnpointally.transform.rotation);
                allyleader.GetComponent<movechar>().attacks += ((ChangeScenes.charuniquelvl[ScanScript.leader]-1) * 20 * allyleader.GetComponent<movechar>().attacks) / 100;
            }

            // Parenting the leader to this object makes it follow this object's transform.
            allyleader.transform.SetParent(this.gameObject.transform);
            // The aura is a child of the leader, so it moves with the leader and is destroyed
            // along with it.
            GameObject fx = Instantiate(prefabaura, allyleader.transform.position, allyleader.transform.rotation);
            fx.transform.SetParent(allyleader.transform);


            // The ally tag is what findplayers searches for. Player units run movechar, while the
            // computer's units run AIScript.
            allyleader.tag = "ally";
            allyleader.GetComponent<movechar>().enabled = true;

            // This side's towers become allyTower, and the other side's towers get enemyTower
            // further down, so findplayers sees two opposing sets.
            foreach (GameObject tower in proteostower)
            {
                tower.tag = "allyTower";
            }

            //summon card
            if (ScanScript.guardian1 > 0)
            {
                // A guardian id of 0 means no card. The clone takes the slot's local scale so it
                // fits that slot.
                GameObject kartu1 = Instantiate(card, cardspots[0].transform.position,card.transform.rotation);
                kartu1.transform.SetParent(cardspots[0].transform);
                kartu1.transform.localScale = cardspots[0].transform.localScale;

                kartu1.tag = "cards";
                // The common sprite is set first, and the rare and unique cases overwrite it. A
                // type string that matches none of the three keeps this sprite and leaves
                // prefabchar as the template had it.
                kartu1.GetComponent<Image>().sprite = cardsprite[ScanScript.guardian1];
                if (ScanScript.guardian1type == "common")
                {
                    kartu1.GetComponent<DragHandler>().prefabchar = chars[ScanScript.guardian1];
                }
                else if (ScanScript.guardian1type == "rare")
                {
                    kartu1.GetComponent<Image>().sprite = cardraresprite[ScanScript.guardian1];
                    kartu1.GetComponent<DragHandler>().prefabchar = chars[ScanScript.guardian1];
                }
                else if (ScanScript.guardian1type == "unique")
                {
                    kartu1.GetComponent<Image>().sprite = cardsuniqueprite[ScanScript.guardian1];
                    kartu1.GetComponent<DragHandler>().prefabchar = chars[ScanScript.guardian1];
                }
                
                // This card's drop area is redzone[1] on this side; the other branch uses
                // redzone[0].
                kartu1.GetComponent<DragHandler>().redzone = redzone[1];
            }
            if (ScanScript.guardian2 > 0)
            {
                GameObject kartu2 = Instantiate(card, cardspots[1].transform.position, card.transform.rotation);
                kartu2.transform.SetParent(cardspots[1].transform);
                kartu2.transform.localScale = cardspots[1].transform.localScale;
                kartu2.tag = "cards";
                kartu2.GetComponent<Image>().sprite = cardsprite[ScanScript.guardian2];
                if (ScanScript.guardian2type == "common")
                {
                    kartu2.GetComponent<Image>().sprite = cardsprite[ScanScript.guardian2];
                    kartu2.GetComponent<DragHandler>().prefabchar = chars[ScanScript.guardian2];
                }
                else if(ScanScript.guardian2type == "rare")
                {
                    kartu2.GetComponent<Image>().sprite = cardraresprite[ScanScript.guardian2];
                    kartu2.GetComponent<DragHandler>().prefabchar = chars[ScanScript.guardian2];
                }
                else if(ScanScript.guardian2type == "unique")
                {
                    kartu2.GetComponent<Image>().sprite = cardsuniqueprite[ScanScript.guardian2];
                    kartu2.GetComponent<DragHandler>().prefabchar = chars[ScanScript.guardian2];
                }
                kartu2.GetComponent<DragHandler>().redzone = redzone[1];
            }
            if(ScanScript.spesial > 0)
            {
                // The special card uses the same template but turns off DragHandler and turns on
                // healpotion, which receives the matching spesialitem object.
                GameObject kartu3 = Instantiate(card, cardspots[2].transform.position, card.transform.rotation);
                kartu3.GetComponent<DragHandler>().enabled = false;
                kartu3.GetComponent<healpotion>().enabled = true;
                kartu3.transform.SetParent(cardspots[2].transform);
                kartu3.transform.localScale = cardspots[2].transform.localScale;
                kartu3.tag = "cards";
                kartu3.GetComponent<DragHandler>().enabled = false;
                kartu3.GetComponent<healpotion>().enabled = true;
                kartu3.GetComponent<Image>().sprite = spesialcard[ScanScript.spesial];
                kartu3.GetComponent<healpotion>().spesial_skill_GO = spesialitem[ScanScript.spesial];
            }
          

            // spawn AI
            spawnpointenemy = spawnpoint2;
            // A char1Lawan above 0 picks the computer leader. Otherwise chars[11] is used, the
            // value getfriend(false, ...) never draws.
            if (FBData.char1Lawan > 0)
            {
                enemyleaderprefab = chars[FBData.char1Lawan];
            }
            else
            {
                enemyleaderprefab = chars[11];
            }
            enemyleader = Instantiate(enemyleaderprefab, spawnpointenemy.transform.position, spawnpointenemy.transform.rotation);
            enemyleader.transform.SetParent(this.gameObject.transform);
 
            // AIScript.leader is set only on this unit. enemyspawn sets it again on a respawned
            // leader.
            enemyleader.GetComponent<AIScript>().enabled = true;
            enemyleader.GetComponent<AIScript>().leader = true;
            enemyleader.tag = "enemy";

            GameObject enemyfx = Instantiate(prefabaura, enemyleader.transform.position, enemyleader.transform.rotation);
            enemyfx.transform.SetParent(enemyleader.transform);

            //summon ai friends
            if (FBData.char2Lawan > 0)
            {
                // friends[1] is filled only when char3Lawan is also above 0; otherwise it keeps
                // the prefab's value. With no char2Lawan, both slots are drawn at random.
                enemyleader.GetComponent<AIScript>().friends[0] = chars[FBData.char2Lawan];
                if (FBData.char3Lawan > 0)
                {
                    enemyleader.GetComponent<AIScript>().friends[1] = chars[FBData.char3Lawan];
                }

            }
            else
            {
                getfriend(false,0);
                getfriend(false,1);
            }

            foreach( GameObject tower in viruzontower)
            {
                tower.tag = "enemyTower";
            }
        }
        else if(ScanScript.leader >= 7)
        {
            //spawn ally
            spawnpointally = spawnpoint2;
            allyleaderprefab = chars[ScanScript.leader];
            if (ScanScript.leadertype == "common")
            {
                allyleader = Instantiate(chars[ScanScript.leader], spawnpointally.transform.position, spawnpointally.transform.rotation);
                allyleader.GetComponent<movechar>().attacks += ((ChangeScenes.charcommonlvl[ScanScript.leader]-1) * 20 * allyleader.GetComponent<movechar>().attacks) / 100;
            }
            else if (ScanScript.leadertype == "rare")
            {
                allyleader = Instantiate(charsrare[ScanScript.leader], spawnpointally.transform.position, spawnpointally.transform.rotation);
                allyleader.GetComponent<movechar>().attacks += ((ChangeScenes.charrarelvl[ScanScript.leader]-1) * 20 * allyleader.GetComponent<movechar>().attacks) / 100;
            }
            else if (ScanScript.leadertype == "unique")
            {
                allyleader = Instantiate(charsunique[ScanScript.leader], spawnpointally.transform.position, spawnpointally.transform.rotation);
                allyleader.GetComponent<movechar>().attacks += ((ChangeScenes.charuniquelvl[ScanScript.leader]-1)* 20 * allyleader.GetComponent<movechar>().attacks) / 100;
            }

            allyleader.transform.SetParent(this.gameObject.transform);
            allyleader.tag = "ally";
            allyleader.GetComponent<movechar>().enabled = true;

            GameObject fx = Instantiate(prefabaura, allyleader.transform.position, allyleader.transform.rotation);
            fx.transform.SetParent(allyleader.transform);
            // On this side the viruzontower towers belong to the player.
            foreach (GameObject tower in viruzontower)
            {
                tower.tag = "allyTower";
            }
            //summon card
            if (ScanScript.guardian1 > 0)
            {
                GameObject kartu1 = Instantiate(card, cardspots[0].transform.position, card.transform.rotation);
                kartu1.transform.SetParent(cardspots[0].transform);
                kartu1.transform.localScale = cardspots[0].transform.localScale;
                kartu1.tag = "cards";
                if (ScanScript.guardian1type == "common")
                {
                    kartu1.GetComponent<DragHandler>().prefabchar = chars[ScanScript.guardian1];
                    kartu1.GetComponent<Image>().sprite = cardsprite[ScanScript.guardian1];

                }
                else if (ScanScript.guardian1type == "rare")
                {
                    kartu1.GetComponent<Image>().sprite = cardraresprite[ScanScript.guardian1];
                    kartu1.GetComponent<DragHandler>().prefabchar = chars[ScanScript.guardian1];
                }
                else if (ScanScript.guardian1type == "unique")
                {
                    kartu1.GetComponent<Image>().sprite = cardsuniqueprite[ScanScript.guardian1];
                    kartu1.GetComponent<DragHandler>().prefabchar = chars[ScanScript.guardian1];
                }
               

                // The player starts at spawnpoint2 here, so the cards use redzone[0].
                kartu1.GetComponent<DragHandler>().redzone = redzone[0];
            }
            if (ScanScript.guardian2 > 0)
            {
                GameObject kartu2 = Instantiate(card, cardspots[1].transform.position, card.transform.rotation);
                kartu2.transform.SetParent(cardspots[1].transform);
                kartu2.transform.localScale = cardspots[1].transform.localScale;
                kartu2.tag = "cards";
                kartu2.GetComponent<Image>().sprite = cardsprite[ScanScript.guardian2];
                if (ScanScript.guardian2type == "common")
                {
                    kartu2.GetComponent<Image>().sprite = cardsprite[ScanScript.guardian2];
                    kartu2.GetComponent<DragHandler>().prefabchar = chars[ScanScript.guardian2];
                }
                else if (ScanScript.guardian2type == "rare")
                {
                    kartu2.GetComponent<Image>().sprite = cardraresprite[ScanScript.guardian2];
                    kartu2.GetComponent<DragHandler>().prefabchar = chars[ScanScript.guardian2];
                }
                else if (ScanScript.guardian2type == "unique")
                {
                    kartu2.GetComponent<Image>().sprite = cardsuniqueprite[ScanScript.guardian2];
                    kartu2.GetComponent<DragHandler>().prefabchar = chars[ScanScript.guardian2];
                }

                kartu2.GetComponent<DragHandler>().redzone = redzone[0];
            }
            if(ScanScript.spesial > 0)
            {
                GameObject kartu3 = Instantiate(card, cardspots[2].transform.position, card.transform.rotation);
                kartu3.transform.SetParent(cardspots[2].transform);
                kartu3.transform.localScale = cardspots[2].transform.localScale;
                kartu3.tag = "cards";
                kartu3.GetComponent<DragHandler>().enabled = false;
                kartu3.GetComponent<healpotion>().enabled = true;
                kartu3.GetComponent<Image>().sprite = spesialcard[ScanScript.spesial];
                kartu3.GetComponent<healpotion>().spesial_skill_GO = spesialitem[ScanScript.spesial];
            }

            // spawn AI
            spawnpointenemy = spawnpoint1;
            if (FBData.char1Lawan > 0)
            {
                enemyleaderprefab = chars[FBData.char1Lawan];
            }
            else
            {
                // The default computer leader for this side is chars[4], which getfriend(true,
                // ...) never draws.
                enemyleaderprefab = chars[4];
            }
                enemyleader = Instantiate(enemyleaderprefab, spawnpointenemy.transform.position, spawnpointenemy.transform.rotation);
            enemyleader.transform.SetParent(this.gameObject.transform);
            enemyleader.tag = "enemy";
            enemyleader.GetComponent<AIScript>().enabled = true;
            enemyleader.GetComponent<AIScript>().leader = true;
            //summon ai particle
            GameObject enemyfx = Instantiate(prefabaura, enemyleader.transform.position, enemyleader.transform.rotation);
            enemyfx.transform.SetParent(enemyleader.transform);

            //summon ai friends
            if(FBData.char2Lawan > 0)
            {
                enemyleader.GetComponent<AIScript>().friends[0] = chars[FBData.char2Lawan];
                if(FBData.char3Lawan > 0)
                {
                    enemyleader.GetComponent<AIScript>().friends[1] = chars[FBData.char3Lawan];
                }

            }
            else
            {
                getfriend(true,0);
                getfriend(true,1);
            }

            foreach (GameObject tower in proteostower)
            {
                tower.tag = "enemyTower";
            }
        }

        // A respawned computer leader gets the same friends (enemyspawn).
        enemyleader.GetComponent<AIScript>().friends.CopyTo(enemyfriend, 0);
        // Runs only after every unit and tower tag above is set, so each list is complete.
        findplayers();

    }


    /// <summary>
    /// Picks a random friend for the AI leader. Proteos draws 1..6 and skips 4; the other side
    /// draws 7..12 and skips 11. Those skipped values are the default enemy leaders. A skipped draw
    /// retries by recursion. The pick is also stored in enemyfriend, in its own slot, for respawns.
    /// </summary>
    public void getfriend(bool proteos,int index)
    {
        //random friend untuk ai
        if (proteos == true)
        {
            // Range(int, int) excludes its upper bound, so this draws 1 through 6. Each retry has
            // a 1 in 6 chance of landing on 4 again.
            int randomfriend = UnityEngine.Random.Range(1, 7);
            if (randomfriend == 4)
            {
                getfriend(true, index);
            }
            else
            {
                print(index);
                enemyleader.GetComponent<AIScript>().friends[index] = chars[randomfriend];
                enemyfriend[index] = chars[randomfriend];

            }
        }
        if (proteos == false)
        {
            // Draws 7 through 12. The two if blocks are separate checks on the same flag, so
            // exactly one of them runs.
            int randomfriend = UnityEngine.Random.Range(7, 13);
            if (randomfriend == 11)
            {
                getfriend(false, index);
            }
            else
            {
                enemyleader.GetComponent<AIScript>().friends[index] = chars[randomfriend];
                enemyfriend[index] = chars[randomfriend];

            }
        }
    }

    /// <summary>
    /// Each call replaces the arrays with a fresh search, so it must follow any spawn.
    /// FindGameObjectsWithTag skips inactive objects. Every ally or enemy unit needs an AIScript
    /// and every tower a TowerScript, or GetComponent returns null and the assignment throws.
    /// </summary>
    public void findplayers()
    {
        Allies = GameObject.FindGameObjectsWithTag("ally");
        AlliesTower = GameObject.FindGameObjectsWithTag("allyTower");
        Enemies = GameObject.FindGameObjectsWithTag("enemy");
        enemiesTower = GameObject.FindGameObjectsWithTag("enemyTower");
        //set enable player
        foreach (GameObject enemy in Enemies)
        {
                // Computer units aim at the player's units and towers. Player units below take
                // their targets through AIScript as well.
                enemy.GetComponent<AIScript>().enemies = Allies;
                enemy.GetComponent<AIScript>().enemiesTower = AlliesTower;

        }
        foreach (GameObject ally in Allies)
        {
                ally.GetComponent<AIScript>().enemies = Enemies;
                ally.GetComponent<AIScript>().enemiesTower = enemiesTower;
           
        }

        // Each tower only gets the opposing units, not the opposing towers.
        foreach (GameObject tower in enemiesTower)
        {
            tower.GetComponent<TowerScript>().enemies = Allies;
  
        }

        foreach (GameObject tower in AlliesTower)
        {
            tower.GetComponent<TowerScript>().enemies = Enemies;
          
        }
    }
    
    /// <summary>
    /// Only "ally" or "enemy" starts a respawn; any other string does nothing. Each call starts its
    /// own coroutine, so two calls for one team bring back two leaders.
    /// </summary>
    public void spawnleader(string team)
    {
        if(team == "ally")
        {
            StartCoroutine(allyspawn());
        }
        else if (team == "enemy")
        {
            StartCoroutine(enemyspawn());
        }
    }

    public IEnumerator allyspawn()
    {
        // WaitForSeconds follows Time.timeScale, so the 10 seconds stop counting while the game is
        // paused.
        yield return new WaitForSeconds(10f);
        // Relies on allyleaderprefab and spawnpointally, which summon_player set.
        GameObject leader = Instantiate(allyleaderprefab, spawnpointally.transform.position, spawnpointally.transform.rotation);

        leader.tag = "ally";
        leader.transform.SetParent(this.gameObject.transform);

            leader.GetComponent<movechar>().enabled = true;
      

        GameObject fx = Instantiate(prefabaura, leader.transform.position, leader.transform.rotation);
        fx.transform.SetParent(leader.transform);
        // Adds the new leader to the target lists of every unit and tower.
        findplayers();
    }

    IEnumerator enemyspawn()
    {
        yield return new WaitForSeconds(10f);
        GameObject leader = Instantiate(enemyleaderprefab, spawnpointenemy.transform.position, spawnpointenemy.transform.rotation);
 
        leader.tag = "enemy";
        leader.transform.SetParent(this.gameObject.transform);
        
            leader.GetComponent<AIScript>().enabled = true;
            leader.GetComponent<AIScript>().leader = true;
        

        GameObject fx = Instantiate(prefabaura, leader.transform.position, leader.transform.rotation);
        fx.transform.SetParent(leader.transform);

        // Copies from enemyfriend the friends that summon_player or getfriend chose.
        leader.GetComponent<AIScript>().friends[0] = enemyfriend[0];
        leader.GetComponent<AIScript>().friends[1] = enemyfriend[1];
        findplayers();
    }
}
