/*
 * Drives a player-controlled unit. A click on the ground moves it by NavMeshAgent, and a click on
 * a foe unit or tower makes that the target. When the unit is idle, it auto-attacks the nearest
 * foe from the GameManager's lists. Both attack paths use one swing keyed to the Animator's
 * normalized time: damage lands once between 0.4 and 0.5 of each loop, and the combo step advances
 * at 0.8. Damage goes through the target's hpslider. In multiplayer only the server applies it,
 * and the SyncVar hook redraws the health bar; offline, each hit also adds to the score.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Networking;
using UnityEngine.EventSystems;
using SnazzlebotTools.ENPCHealthBars;


/// <summary>
/// Sends this behaviour's synced state on channel 0 with a 0.003 s send interval.
/// </summary>
[NetworkSettings(channel=0, sendInterval=0.003f)]
public class movechar : NetworkBehaviour {
   bool attacktower;
    
   NavMeshAgent agent;
   /// <summary>
   /// Maximum health; currenthp starts from it, and health bar percentages divide by it.
   /// </summary>
   public float hp;
   /// <summary>
   /// Current health, synced from server to clients; each change calls OnChangeHealth to redraw the
   /// bar.
   /// </summary>
   [SyncVar (hook ="OnChangeHealth")] public float currenthp;
   /// <summary>
   /// Damage dealt per landed hit, and the base of the offline score gain.
   /// </summary>
   public int attacks;
   bool walking;
   /// <summary>
   /// Filled in Start only in multiplayer, with the other side's units.
   /// </summary>
   public GameObject[] enemies;
   /// <summary>
   /// Foe unit or tower chosen by a click; null while auto-attacking.
   /// </summary>
   public GameObject targetenemies;
   /// <summary>
   /// True while a clicked target is being chased or hit; it keeps GetClosestEnemy from starting an
   /// auto-attack.
   /// </summary>
   public bool attack;
   /// <summary>
   /// Range both for hitting a clicked target and for picking an auto-attack target.
   /// </summary>
   public float radius;
   public GameObject GameManager;
   /// <summary>
   /// Combo step sent to the Animator's "attack" integer: 0 stops attacking, and 1 to 4 are the
   /// swing steps.
   /// </summary>
   public int attackcount;
   /// <summary>
   /// Static, so setting it false halts input and movement for every instance at once.
   /// </summary>
   public static bool moving = true;
   /// <summary>
   /// Hit effects; indexes 0 and 1 are switched on at each hit and off at the end of the swing.
   /// </summary>
   public GameObject[] effect;
    
   /// <summary>
   /// Separate one-hit-per-swing latches: attackenemy for auto-attack, attacktapped for tapped
   /// targets, so one path cannot re-arm the other.
   /// </summary>
   bool attacktapped = true;
   bool attackenemy = true;
   /// <summary>
   /// Tags counted as foe unit and foe tower when a hit lands. Start sets them only in multiplayer,
   /// so offline they keep their inspector values.
   /// </summary>
   public string tagenemy;
    public string tagenemytower;
   /// <summary>
   /// Set once health reaches zero, so a later hit can't replay the death.
   /// </summary>
   bool dead;
   /// <summary>
   /// Object holding ExamplePlayerScript, through which multiplayer damage and respawns are
   /// relayed.
   /// </summary>
   public GameObject player;

   void Start()
   {
       // Found by name; its GM component holds the Allies and Enemies lists used for
       // auto-targeting and for leader spawning.
       GameManager = GameObject.Find("GameManager");
       agent = GetComponent<NavMeshAgent>();
       currenthp = hp;
       // The health bar faces the object named "Camera".
       GetComponent<ENPCHealthBar>().FaceCamera = GameObject.Find("Camera").GetComponent<Camera>();
       if (ChangeScenes.multiplayer)
       {
          
            // Each side's foes carry the opposite tag: ally units fight enemy units and
            // enemyTower, and the reverse.
            if (this.gameObject.tag=="ally")
            {
             
                enemies = GameObject.FindGameObjectsWithTag("enemy");
                tagenemy = "enemy";
                tagenemytower = "enemyTower";
            }
            if (this.gameObject.tag == "enemy")
            {
                enemies = GameObject.FindGameObjectsWithTag("ally");
                tagenemy = "ally";
                tagenemytower = "allyTower";
            }
            // Turns on automatic network sending for Animator parameter 0.
            GetComponent<NetworkAnimator>().SetParameterAutoSend(0, true);
        }
   }
   void Update()
   {
        if (ChangeScenes.multiplayer)
        {
            // The server instance takes input only for ally units and a client only for enemy
            // units, so each player drives one side; the other side's copy just mirrors it.
            if ((isServer==true && this.gameObject.tag == "enemy" )|| (isServer==false && this.gameObject.tag == "ally"))
            {
                return;
            }
        }
        
        
        if (!moving)
        {
            return;
        }
       if (Input.GetMouseButtonDown(0))
       {        
           // A click over a UI element is dropped before any raycast.
           Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (EventSystem.current.IsPointerOverGameObject())
                { return; }
                RaycastHit hit;

                // Casts up to 500 units; a click that hits nothing changes nothing.
                if (Physics.Raycast(ray, out hit, 500))
                {
                    
                    // Every accepted click first cancels the current target and combo. Only a foe
                    // or the object named "land" then gives a new destination, so a click on
                    // anything else just drops the target.
                    agent.Resume();
                    targetenemies = null;
                    attackcount = 0;
                    GetComponent<Animator>().SetInteger("attack", attackcount);                  
                    GetComponent<Animator>().SetBool("walk",true);
                    attack = false;
                    if (this.gameObject.tag == "ally")
                    {                        
                        if (hit.collider.gameObject.tag == "enemy" || hit.collider.gameObject.tag=="enemyTower")
                        {
                            targetenemies = hit.transform.gameObject;
                            attack = true;
                            agent.SetDestination(hit.point);
                        }
                    }
                    if (this.gameObject.tag == "enemy")
                    {                        
                        if (hit.collider.gameObject.tag == "ally" || hit.collider.gameObject.tag == "allyTower")
                        {
                            targetenemies = hit.transform.gameObject;
                            attack = true;
                            agent.SetDestination(hit.point);
                        }
                    }
                    // Ground clicks move the unit without attacking.
                    if (hit.collider.gameObject.name == "land" && !EventSystem.current.IsPointerOverGameObject())
                    {
                    attack = false;
                    agent.SetDestination(hit.point);
                    }
                }    
       
       }        
      
       // Within radius of a clicked target, attacked() runs the swing each frame and keeps the
       // agent stopped.
       if (attack == true && targetenemies != null && Vector3.Distance(targetenemies.transform.position, transform.position) < radius)
       {
                 attacked();
        
        
       }
       else if (agent.remainingDistance <= agent.stoppingDistance && targetenemies == null)
       {
        
           walking = false;
           if (!agent.hasPath || Mathf.Abs(agent.velocity.sqrMagnitude) < float.Epsilon)
           {
                GetComponent<Animator>().SetBool("walk", false);
                GetClosestEnemy();
           }
       }
       else
       {

                // Still travelling, including toward a clicked target outside radius, so any combo
                // is reset.
                agent.Resume();
                attackcount = 0;
                GetComponent<Animator>().SetInteger("attack", attackcount);
                walking = true;
       }
        // Final walk flag for the frame, overriding any set above.
        GetComponent<Animator>().SetBool("walk", walking);
   }
   
   
   /// <summary>
   /// Subtracts damage from currenthp. Example: hp 120, currenthp 120 and damage 30 give 90 and a
   /// bar of 75. In multiplayer only the server changes the value, and the SyncVar carries it to
   /// clients.
   /// </summary>
   public void hpslider(int damage)
   {
        if (ChangeScenes.multiplayer && isServer == false)
        {
            return;
        }
        currenthp = currenthp - damage;
        // Offline, no network update runs the SyncVar hook, so it is called here directly.
        if (!ChangeScenes.multiplayer)
        {
            OnChangeHealth(currenthp);
        }
        if (currenthp <= 0 && !dead)
        {
            GetComponent<Animator>().Play("lose");
            // In multiplayer, destruction goes through the Command. Offline, GM is asked to spawn
            // a leader, and the object is removed after 1.5 s so the lose animation can play.
            if (ChangeScenes.multiplayer)
            {
                Cmddestroy();
            }
            else
            {
                GameManager.GetComponent<GM>().spawnleader("ally");
                Destroy(this.gameObject, 1.5f);
            }
            dead = true;
        }
   }

    /// <summary>
    /// Bar value is a truncated whole percentage of hp: 30 of 120 gives 25.
    /// </summary>
    public void OnChangeHealth(float health)
    {
        GetComponent<ENPCHealthBar>().Value = (int)((health / hp) * 100);
    }
    /// <summary>
    /// Applies damage and redraws the bar directly, without hpslider's server check, SyncVar path
    /// or dead latch.
    /// </summary>
    public void changehealthbyserver(float health)
    {
        currenthp = currenthp - health;
        GetComponent<ENPCHealthBar>().Value = (int)((currenthp / hp) * 100);
        if (currenthp <= 0 )
        {
            GetComponent<Animator>().Play("lose");
            Destroy(this.gameObject, 1.5f);
        }
    }

    /// <summary>
    /// Runs on the server when called from a client; the 1.5 s delay leaves time for the lose
    /// animation.
    /// </summary>
    [Command]
    void Cmddestroy()
    {
        print("destroy");
        GetComponent<Animator>().Play("lose");
        Destroy(this.gameObject, 1.5f);
    }

    /// <summary>
    /// In multiplayer, each destruction of the unit reports its tag to the player script, which is
    /// asked to spawn a leader for that side.
    /// </summary>
    public void OnDestroy()
    {
        if (ChangeScenes.multiplayer)
        {
            player.GetComponent<ExamplePlayerScript>().callspawnleader(this.gameObject.tag);   
        }
    }
    /// <summary>
    /// Finds the nearest foe in radius from GM's list for the other side, skipping destroyed
    /// entries. If the unit stands idle with no clicked target, it runs one frame of the
    /// auto-attack swing against that foe. Example: foes at 3 and 5 with radius 4 pick the one at
    /// 3; with radius 2 none is found, the combo resets and the agent resumes.
    /// </summary>
    GameObject GetClosestEnemy()
   {
       GameObject closest = null;
       float currentdistance = Mathf.Infinity;
       Vector3 position = transform.position;
        if (this.gameObject.tag == "enemy")
        {
            foreach (GameObject target in GameManager.GetComponent<GM>().Allies)
            {
                
                if (target != null)
                {
                    float distance = Vector3.Distance(target.transform.position, position);
                    if (distance < radius && distance < currentdistance )
                    {
                       
                        closest = target;
                        currentdistance = distance;
                        
                    }
                }
            }
        }
        else if (this.gameObject.tag == "ally")
        {
            foreach (GameObject target in GameManager.GetComponent<GM>().Enemies)
            {
                if (target != null)
                {
                    float distance = Vector3.Distance(target.transform.position, position);
                    if (distance < radius && distance < currentdistance)
                    {
                        closest = target;
                        currentdistance = distance;
                        
                    }
                }
            }
        }
        if (closest != null)
        {
            // Auto-attack runs only while standing still with no clicked target.
            if (Vector3.Distance(closest.transform.position, transform.position) < radius && walking == false && attack == false)
            {
                transform.LookAt(closest.transform.position);
                if (attackcount < 1)
                {
                    attackcount = 1;
                }
                GetComponent<Animator>().SetInteger("attack", attackcount);
                // normalizedTime % 1 is the position within the current loop of the clip. The 0.4
                // to 0.5 window plus the attackenemy latch lets at most one hit land per loop.
                if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime % 1 >= 0.4f) {
                    if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime % 1 <= 0.5 && attackenemy == true)
                    {
                        if (closest.tag == tagenemy)
                        {
                            // Player-controlled units take damage through movechar; when that
                            // component is disabled, the unit is AI-driven and AIScript takes it.
                            if (closest.GetComponent<movechar>().enabled == true)
                            {
                                closest.GetComponent<movechar>().hpslider(attacks);
                            }
                            else
                            {
                                closest.GetComponent<AIScript>().hpslider(attacks);
                            }
                            if (ChangeScenes.multiplayer)
                            {
                                // In multiplayer the hit is also sent by object name through the
                                // player script.
                                player.GetComponent<ExamplePlayerScript>().changehealth(closest.name, attacks);
                            }
                            else if (!ChangeScenes.multiplayer)
                            {
                                // Mathf.Pow(0.075, 1.135) is about 0.053, so 100 attacks give 5.3
                                // / 20 = 0.26, rounded up to 1 point, and 400 give 2. Tower hits
                                // divide by 10, so they score twice as much before rounding.
                                FBData.gamescore += Mathf.CeilToInt((attacks * Mathf.Pow(0.075f, 1.135f)) / 20);
                            }
                        }
                        if (closest.tag == tagenemytower)
                        {
                            closest.GetComponent<TowerScript>().hpslider(attacks);
                            if (ChangeScenes.multiplayer)
                            {
                                player.GetComponent<ExamplePlayerScript>().changehealthtower(closest.name, attacks);
                            }
                            else if (!ChangeScenes.multiplayer)
                                FBData.gamescore += Mathf.CeilToInt((attacks * Mathf.Pow(0.075f, 1.135f)) / 10.0f);
                        }

                        effect[0].SetActive(true);
                        effect[1].SetActive(true);
                        attackenemy = false;
                    }
                }
                // At 0.8, once a hit landed this loop, the swing ends: effects go off and the combo
                // steps 1→2→3→4→1.
                if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime % 1 >= 0.8f && attackenemy == false) {
                    effect[0].SetActive(false);
                    effect[1].SetActive(false);
                    // The combo advances and the hit latch reopens only for targets with movechar
                    // or TowerScript.
                    if (closest.GetComponent<movechar>() != null || closest.GetComponent<TowerScript>() != null)
                    {
                        if (attackcount > 3)
                        {
                            attackcount = 0;
                        }
                        attackcount++;
                        attackenemy = true;
                    }
                }
            }
                GetComponent<Animator>().SetBool("walk", walking);
          }
       else
       {
            // No foe in range, so the combo resets and the agent resumes.
            attackcount = 0;
            GetComponent<Animator>().SetInteger("attack", attackcount);
            agent.Resume();
       }
        return closest;
   }

    /// <summary>
    /// Called each frame while a clicked target is within radius. It stops the agent, faces the
    /// target and runs the same swing as auto-attack, with the attacktapped latch. It relies on
    /// targetenemies being non-null, which Update checks before calling.
    /// </summary>
    public void attacked()
    {
                agent.Stop();
                walking = false;
                transform.LookAt(targetenemies.transform);
                if (attackcount < 1)
                {
                    attackcount = 1;
                }
                GetComponent<Animator>().SetInteger("attack", attackcount);
                if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime % 1 >= 0.4f)
                {
                    if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime % 1 <= 0.5f && attacktapped == true)
                    {

                        if (targetenemies.tag == tagenemy)
                        {
                            // Same damage routing as auto-attack: movechar if enabled, otherwise
                            // AIScript.
                            if (targetenemies.GetComponent<movechar>().enabled == true)
                            {
                                targetenemies.GetComponent<movechar>().hpslider(attacks);
                            }
                            else
                            {
                                targetenemies.GetComponent<AIScript>().hpslider(attacks);
                            }
                            if (ChangeScenes.multiplayer)
                            {
                                player.GetComponent<ExamplePlayerScript>().changehealth(targetenemies.name, attacks);
                            }
                            if (!ChangeScenes.multiplayer)
                            {
                                FBData.gamescore += Mathf.CeilToInt((attacks * Mathf.Pow(0.075f, 1.135f)) / 20);
                            }
                        }
                        if (targetenemies.tag == tagenemytower)
                        {
                            targetenemies.GetComponent<TowerScript>().hpslider(attacks);
                            if (ChangeScenes.multiplayer)
                            {
                                player.GetComponent<ExamplePlayerScript>().changehealthtower(targetenemies.name, attacks);
                            }
                            if (!ChangeScenes.multiplayer)
                            {
                                // Same score formula as auto-attack; the product is a float, so
                                // the integer divisor still gives float division.
                                FBData.gamescore += Mathf.CeilToInt((attacks * Mathf.Pow(0.075f, 1.135f)) / 10);
                            }
                        }
                        
                        attacktapped = false;
                    }
                }
                // Requires attacktapped false, so the combo only advances after a hit landed this
                // loop.
                if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime % 1 >= 0.8f && attacktapped == false)
                {
                    
                    if (targetenemies.GetComponent<movechar>() != null || targetenemies.GetComponent<TowerScript>() != null)
                    {
                        if (attackcount > 3)
                        {
                            attackcount = 0;
                        }
                        attackcount++;
                        attacktapped = true;
                    }
                    else
                    {
                        // A target with neither movechar nor TowerScript resets the combo and
                        // clears the walk flag instead.
                        attackcount = 0;
                        GetComponent<Animator>().SetInteger("attack", attackcount);
                        GetComponent<Animator>().SetBool("walk", false);
                    }

                }
    }
}
