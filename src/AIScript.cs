/*
 * Drives one computer-controlled unit on a NavMeshAgent. Each frame it looks for the nearest unit
 * in enemies within findradius, walks toward it until inside radius, then stops and deals damage
 * timed by the attack animation; with no unit in reach it does the same against the nearest entry
 * of enemiesTower. Damage arriving through hpslider lowers the synced currenthp and updates the
 * health bar, and at zero it plays the lose animation and destroys the object. A leader that falls
 * below 80% health spawns a random friend, then waits before it can do so again.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using UnityEngine.Networking;
using UnityEngine.UI;
using SnazzlebotTools.ENPCHealthBars;


/// <summary>
/// sendInterval is the number of seconds between SyncVar updates for this behaviour, so currenthp
/// changes go out about every 0.003 s on channel 0.
/// </summary>
[NetworkSettings(channel = 0, sendInterval = 0.003f)]
public class AIScript : NetworkBehaviour
{
    private NavMeshAgent agent;
    /// <summary>
    /// Maximum health; currenthp starts at this value and the bar shows currenthp as a percentage
    /// of it, so hp should be above zero.
    /// </summary>
    public float hp;
    [SyncVar(hook = "OnChangeHealth")]
    public float currenthp;
    public int attack;
    private bool walking;
    /// <summary>
    /// Candidate targets, scanned every frame; null entries left by destroyed units are skipped.
    /// </summary>
    public GameObject[] enemies;
    public GameObject[] enemiesTower;
    /// <summary>
    /// Attack reach: inside it the unit stops and swings, outside it the unit walks.
    /// </summary>
    public float radius;
    /// <summary>
    /// Detection range for units only; towers are chased at any distance.
    /// </summary>
    public float findradius;
    public bool leader;
    public GameObject[] friends;

    public GameObject GM;

    public GameObject target;

    /// <summary>
    /// Value sent to the animator's "attack" integer. It cycles 1 to 4 while fighting, and 0 means
    /// not attacking.
    /// </summary>
    public int attackcount;
    /// <summary>
    /// Saved in Start; friends called by a leader appear near this point, not near the leader's
    /// current position.
    /// </summary>
    Vector3 startposition;
    public bool frozen;

    /// <summary>
    /// Hit gates: each is cleared when a hit lands in the 50–60% window of the clip and set again
    /// late in the clip, so that window deals damage once.
    /// </summary>
    bool attackenemy = true;
    bool attacktower = true;
    /// <summary>
    /// Keeps the death branch of hpslider from running again when more hits arrive during the 1.5 s
    /// before destruction.
    /// </summary>
    bool dead;
    /// <summary>
    /// Gate for callfriend; it stays false from a call until that call's random wait ends.
    /// </summary>
    bool call = true;

    /// <summary>
    /// Two hit effect objects; indexes 0 and 1 are both used, shown at a hit and hidden when the
    /// clip rearms.
    /// </summary>
    public GameObject[] effect;

    /// <summary>
    /// Network player whose ExamplePlayerScript relays damage to targets this unit cannot hit
    /// directly.
    /// </summary>
    public GameObject player;

    void Start()
    {
        GM = GameObject.Find("GameManager");
        agent = GetComponent<NavMeshAgent>();
        currenthp = hp;
        
        startposition = transform.position;
        GetComponent<ENPCHealthBar>().FaceCamera = GameObject.Find("Camera").GetComponent<Camera>();
        // Animator parameter index 0 is sent over the network automatically, so clients see the
        // same animation state.
        GetComponent<NetworkAnimator>().SetParameterAutoSend(0, true);
    }

    // Update is called once per frame
    void Update()
    {
        
        // A frozen unit halts path following and its animator every frame; GetClosestEnemy sets
        // the animator speed back to 1 once it is unfrozen.
        if (frozen)
        {
            agent.Stop();
            GetComponent<Animator>().speed = 0;
            return;
        }
        // After game over the unit stops choosing targets, so the agent and animator keep their
        // last state.
        if (GameScript.gameoverbool == false)
        {
            GetClosestEnemy();
        }
    }
    //method intk kejadian untk mengurangi damage yg dilakukan char enemy
    public void hpslider(int damage)
    {
        // In multiplayer a client ignores damage; only the server changes currenthp, and the
        // SyncVar carries the change to clients.
        if (ChangeScenes.multiplayer && isServer == false)
        {
            return;
        }
        currenthp = currenthp - damage;
        // Offline there is no sync to fire the hook, so it is called directly to refresh the bar.
        if (ChangeScenes.multiplayer == false)
        {
            OnChangeHealth(currenthp);
        }
        // Example: hp 100, currenthp 12 and damage 15 give -3, so the unit dies; later hits skip
        // this branch because dead is set.
        if (currenthp <= 0 && !dead)
        {
            if (leader)
            {
                GM.GetComponent<GM>().spawnleader("enemy");
            }
            GM.GetComponent<GM>().findplayers();
            GetComponent<Animator>().Play("lose");
            if (ChangeScenes.multiplayer == true)
            {
                // In multiplayer destruction goes through the command; offline the object is
                // destroyed locally after the 1.5 s lose animation.
                Cmddestroy();
            }
            else
            {
                Destroy(gameObject, 1.5f);
            }
            
            dead = true;
        }
        else if ((int)((currenthp / hp) * 100) < 80 && call && leader)
        {
            StartCoroutine(callfriend());
        }
    }

    public void changehealthbyserver(float health)
    {
        currenthp = currenthp - health;
        GetComponent<ENPCHealthBar>().Value = (int)((currenthp / hp) * 100);
        if (currenthp <= 0)
        {
            GetComponent<Animator>().Play("lose");
            Destroy(gameObject, 1.5f);
        }
    }

    public void OnChangeHealth(float health)
    {
        print(health);
        // The bar takes an int percentage: hp 80 and health 20 give 25.
        GetComponent<ENPCHealthBar>().Value = (int)((health / hp) * 100);
    }

    [Command]
    void Cmddestroy()
    {
        Destroy(gameObject, 1.5f);
    }

    IEnumerator callfriend()
    {
        // Cleared first, so further damage during the wait cannot spawn more friends.
        call = false;
        // Random.Range with ints excludes its maximum, so the index can reach every prefab and the
        // z offset runs from -20 to 19 around startposition.
        GameObject friend = Instantiate(friends[Random.Range(0, friends.Length)], new Vector3(startposition.x, startposition.y, startposition.z + Random.Range(-20, 20)), transform.rotation);
        friend.tag = "enemy";
        friend.transform.SetParent(GM.transform);
        // Enabled explicitly so the copy starts acting even if the prefab has the script turned
        // off.
        friend.GetComponent<AIScript>().enabled = true;
        GM.GetComponent<GM>().findplayers();
        
        // Integer range again: the wait lasts 10 to 17 seconds before call is set back to true.
        yield return new WaitForSeconds(Random.Range(10, 18));
        call = true;
    }

    GameObject GetClosestEnemy()
    {
        GetComponent<Animator>().speed = 1;
        GameObject closest = null;
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;
        foreach (GameObject o in enemies)
        {
            if (o != null)
            {
                float d = Vector3.Distance(o.transform.position, position);
                // Only units closer than findradius count; on a tie the first one found is kept.
                if (d < findradius && d < distance)
                {
                    closest = o;
                    distance = d;
                }
            }
        }

        // At exactly radius this first branch wins, so the unit keeps walking until it is strictly
        // inside.
        if (closest != null && Vector3.Distance(closest.transform.position, transform.position) >= radius )
        {
            agent.Resume();
            agent.SetDestination(closest.transform.position);
            walking = true;
            GetComponent<Animator>().SetInteger("attack", 0);
            GetComponent<Animator>().SetBool("walk", walking);
        }
        else if(closest != null && Vector3.Distance(closest.transform.position, transform.position) <=radius)
        {
            agent.Stop();
            walking = false;
            transform.LookAt(closest.transform);

            // A fresh fight starts at attack 1, because 0 means idle to the animator.
            if (attackcount < 1)
                attackcount = 1;
            GetComponent<Animator>().SetInteger("attack", attackcount);
            GetComponent<Animator>().SetBool("walk", walking);
            // normalizedTime counts completed loops, so % 1 keeps the fraction of the current
            // loop; 2.55 gives 0.55, which is inside the hit window.
            if(GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime % 1 >= 0.5f)
            {
                if(GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime % 1 <= 0.6f && attackenemy )
                {
                    // Damage goes to whichever script is enabled on the target; if neither is, it
                    // is relayed through the network player by the target's name.
                    if (closest.GetComponent<movechar>().enabled)
                    {
                        closest.GetComponent<movechar>().hpslider(attack);
                    }
                    else if (closest.GetComponent<AIScript>().enabled)
                    {
                        closest.GetComponent<AIScript>().hpslider(attack);
                    }
                    else
                    {
                        player.GetComponent<ExamplePlayerScript>().changehealth(closest.name, attack);
                    }
                    if (!ChangeScenes.multiplayer)
                    {
                        // Offline score bonus: 0.075^1.135 is about 0.053, so attack 100 gives 100
                        // × 0.053 / 20 ≈ 0.26, which rounds up to 1.
                        FBData.gamescore += Mathf.CeilToInt(attack * Mathf.Pow(0.075F, 1.135F)/ 20);
                    }

                    effect[0].SetActive(true);
                    effect[1].SetActive(true);

                    attackenemy = false;
                }
            }
            // Past 80% of the loop the hit gate reopens and attackcount advances; 4 wraps to 0 and
            // is then raised to 1, so the animator sees 1, 2, 3, 4 in turn.
            if(GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime % 1 >= 0.8f)
            {
                if(closest.GetComponent<movechar>() != null || closest.GetComponent<AIScript>() != null )
                {
                    effect[0].SetActive(false);
                    effect[1].SetActive(false);
                    attackenemy = true;
                    target = closest;
                    if (attackcount > 3)
                        attackcount = 0;
                    attackcount++;
                }
                
            }
        }
        else
        {
            agent.Resume();
            GetClosestTower();
        }
        return closest;
    }

    GameObject GetClosestTower()
    {
        
        GameObject closest = null;
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;
        foreach (GameObject o in enemiesTower)
        {
            if (o != null)
            {
                float d = Vector3.Distance(o.transform.position, position);
                // There is no detection limit here, so the nearest non-null tower is chosen at any
                // distance.
                if (d < distance)
                {
                    closest = o;
                    distance = d;
                }
            }
        }

        if (closest != null && Vector3.Distance(closest.transform.position, transform.position) >= radius)
        {
            agent.Resume();
            agent.SetDestination(closest.transform.position);
            walking = true;
            GetComponent<Animator>().SetInteger("attack", 0);
            GetComponent<Animator>().SetBool("walk", walking);
        }
        else if (closest != null && Vector3.Distance(closest.transform.position, transform.position) <= radius)
        {
            agent.Stop();
            walking = false;
            transform.LookAt(closest.transform);

            if (attackcount < 1)
                attackcount = 1;
            GetComponent<Animator>().SetInteger("attack", attackcount);
            if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime % 1 >= 0.5f)
            {
                if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime % 1 <= 0.6f && attacktower)
                {
                    effect[0].SetActive(true);
                    effect[1].SetActive(true);
                    closest.GetComponent<TowerScript>().hpslider(attack);
                    if (!ChangeScenes.multiplayer)
                    {
                        // Towers score at twice the unit rate: attack 100 gives about 0.53, which
                        // rounds up to 1, and attack 200 gives about 1.06, which rounds up to 2.
                        FBData.gamescore += Mathf.CeilToInt(attack * Mathf.Pow(0.075F, 1.135F) / 10);
                    }
                    else if (ChangeScenes.multiplayer)
                    {
                        player.GetComponent<ExamplePlayerScript>().changehealthtower(closest.name, attack);
                    }
                    attacktower = false;
                }
            }
            // Tower attacks rearm earlier, from 70% of the loop.
            if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime % 1 >= 0.7f)
            {
                effect[0].SetActive(false);
                effect[1].SetActive(false);
                attacktower = true;
                target = closest;
                if (attackcount > 3)
                    attackcount = 0;
                attackcount++;
            }
            GetComponent<Animator>().SetBool("walk", walking);
        }
        else
        {
            // With no unit or tower in reach, the walk animation stays on and the agent resumes
            // toward its last destination.
            GetComponent<Animator>().SetInteger("attack", 0);
            GetComponent<Animator>().SetBool("walk", true);
            agent.Resume();
        }

        return closest;
    }
}
