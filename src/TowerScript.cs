/*
 * Runs one tower in single-player or networked play. Every half second it picks the nearest entry
 * of its enemies array within range; while it has a target, Update deals damage on a cooldown and
 * fires two bullets. Damage taken goes through hpslider, which in multiplayer only the server
 * applies, so the synced currenthp and its hook keep each health bar in step. At zero health the
 * tower plays its destroy animation, awards score for enemy towers and removes itself and its red
 * zone. OnDestroy then clears a matching GM entry and, for a main tower, reports the match result
 * to GameScript.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using System.Collections;
using SimpleJSON;
using System;
using SnazzlebotTools.ENPCHealthBars;



[NetworkSettings(channel = 0, sendInterval = 0.003f)]
public class TowerScript : NetworkBehaviour {

    public float hp;
    /// <summary>
    /// Range used twice in GetClosestEnemy: a target must be strictly closer than this to be picked
    /// and attacked.
    /// </summary>
    private float radius = 40f;

    /// <summary>
    /// On clients the hook pushes each new value to the health bar; single-player has no sync, so
    /// hpslider calls OnChangeHealth itself.
    /// </summary>
    [SyncVar (hook = "OnChangeHealth")]
    public float currenthp;
    public int attack;
    public float aspd = 2f;
    public GameObject[] enemies;
    public GameObject canon;
    private Quaternion rotationdef;
    public GameObject enemy;
    public bool attacking;
    /// <summary>
    /// Counts down only while attacking and goes back to aspd after each shot, so aspd is the
    /// seconds between shots.
    /// </summary>
    private float cooldown;
    public GameObject GameManager;
    public GameObject redzone;
    public bool towerutama;
    public GameObject Gamescript;
    /// <summary>
    /// Set when score is awarded so a dead tower hit again does not score a second time.
    /// </summary>
    private bool death;

    public GameObject bulletprefab;
    public Transform[] bulletSpawn;
    public GameObject effect;
    public GameObject attack_effect;
    [SyncVar]
    private float syncRot;

    public GameObject effectht;


    // Use this for initialization
    void Start() {
        GameManager = GameObject.Find("GameManager");
        Gamescript = GameObject.Find("EventSystem");
        // Targeting runs on a 0.5 second timer rather than every frame; attacking and enemy change
        // only there.
        InvokeRepeating("GetClosestEnemy", 0.5f, 0.5f);
        if (canon != null) {
            // Kept so the canon can be turned back when no target is in range.
            rotationdef = canon.transform.rotation;
        }
        currenthp = hp;
        cooldown = aspd;
        if (ChangeScenes.multiplayer) {
            gameObject.GetComponent<NetworkAnimator>().SetParameterAutoSend(0, true);
        }
    }

    // Update is called once per frame
    void Update() {
        if (attacking) {
            cooldown -= Time.deltaTime;
            if (cooldown <= 0) {
                if (enemy != null) {
                    // Damage goes to movechar when that component is enabled and otherwise to
                    // AIScript, so each target needs one of the two.
                    if (enemy.GetComponent<movechar>().enabled == true) {
                        enemy.GetComponent<movechar>().hpslider(attack);
                    } else {
                        enemy.GetComponent<AIScript>().hpslider(attack);
                    }
                    if (!ChangeScenes.multiplayer) {
                        // For attack 100: 0.075^1.135 is about 0.053, times 100 over 20 is about
                        // 0.26, which rounds up to 1 point.
                        FBData.gamescore += Mathf.CeilToInt(attack * Mathf.Pow(0.075f, 1.135f) / 20);
                    }

                }
                // The timer resets and Fire runs even when enemy has become null, so the tower
                // keeps shooting until the next scan clears attacking.
                cooldown = aspd;
                Fire();

            }
        }

    }
    public void hpslider(int damage) {
        // A client's hit is dropped here; the server changes currenthp and the SyncVar carries it
        // to clients.
        if (ChangeScenes.multiplayer && !isServer) {
            return;
        } else {
            currenthp = currenthp - damage;
            if (!ChangeScenes.multiplayer) {
                OnChangeHealth(currenthp);
            }
            GetComponent<Animator>().Play("hit");
            if (currenthp <= 0 && death == false) {
                // Only enemy towers score: the main one sets score_ally to 300 outright, any other
                // adds 100.
                if (towerutama && gameObject.tag == "enemyTower") {
                    GM.score_ally = 300;
                    death = true;
                } else if (!towerutama && gameObject.tag == "enemyTower") {
                    GM.score_ally += 100;
                    death = true;
                }
                GetComponent<Animator>().Play("hancur");
                effect.SetActive(true);
                if (ChangeScenes.multiplayer) {

                    Destroy(redzone);
                    // Called on the server, which runs the command there: it plays the destroy
                    // animation and removes the object after 1.5 seconds.
                    Cmddestroy();

                } else {
                    Destroy(redzone);
                    Destroy(gameObject, 2f);
                }
            }
        }
    }

    public void OnChangeHealth(float health) {
        // Converts health to a whole percent of hp; with hp 500 and health 125 the bar shows 25.
        gameObject.GetComponent<ENPCHealthBar>().Value = (int)(health / hp * 100f);
    }

    public void changehealthbyserver(float health) {
        // Subtracts here and sets the bar directly instead of going through hpslider or the hook.
        currenthp = currenthp - health;
        gameObject.GetComponent<ENPCHealthBar>().Value = (int)(currenthp / hp * 100f);
        if (currenthp <= 0) {
            GetComponent<Animator>().Play("hancur");

            Destroy(gameObject, 1.5f);
        }
    }

    [Command]
    void Cmddestroy() {
        GetComponent<Animator>().Play("hancur");
        Destroy(gameObject, 1.5f);
    }

    public void OnDestroy() {
        if (ChangeScenes.multiplayer) {
            // The object's name must hold an integer after its first '_', e.g. "tower_2" gives 2;
            // int.Parse throws otherwise.
            print(int.Parse((gameObject.name.Substring(gameObject.name.IndexOf('_') + 1))));
        }

        if (ChangeScenes.multiplayer) {
            if (gameObject.tag == "enemyTower") {
                // That index selects which entry of the GM array is destroyed along with this
                // tower.
                Destroy(GameManager.GetComponent<GM>().viruzontower[int.Parse(gameObject.name.Substring(gameObject.name.IndexOf('_') + 1))]);
            }
        }
        if (ChangeScenes.multiplayer) {
            if (gameObject.tag == "allyTower") {
                Destroy(GameManager.GetComponent<GM>().proteostower[int.Parse(gameObject.name.Substring(gameObject.name.IndexOf('_') + 1))]);
            }
        }
        if (towerutama) {
            if (ChangeScenes.multiplayer) {
                // The host wins when an enemy main tower falls and a client wins when an ally main
                // tower falls; every other case reports a loss.
                if (isServer == true && gameObject.tag == "enemyTower") {
                    print(isServer);
                    Gamescript.GetComponent<GameScript>().getresult("menang");
                } else if (isServer == false && gameObject.tag == "allyTower") {
                    print(isServer);
                    Gamescript.GetComponent<GameScript>().getresult("menang");
                } else {
                    print(isServer);
                    Gamescript.GetComponent<GameScript>().getresult("lose");
                }
                if (isServer == true && gameObject.tag == "enemy" || isServer == false && gameObject.tag == "ally") {
                    return;
                }
            } else {
                // Offline, losing the enemy main tower is a win and losing the ally main tower a
                // loss.
                if (gameObject.tag == "enemyTower") {
                    Gamescript.GetComponent<GameScript>().getresult("menang");

                }
                if (gameObject.tag == "allyTower") {
                    Gamescript.GetComponent<GameScript>().getresult("lose");
                }
            }
        }
    }

    /// <summary>
    /// Picks the closest enemy within radius and attacks it; with none, stops and turns the canon back.
    /// </summary>

    GameObject GetClosestEnemy() {
        GameObject tMin = null;
        float minDist = Mathf.Infinity;
        Vector3 currentPos = transform.position;
        foreach (GameObject t in enemies) {
            if (t != null) {
                float dist = Vector3.Distance(t.transform.position, currentPos);
                // Strict comparisons, so an enemy exactly at radius is ignored and on equal
                // distances the earlier array entry wins.
                if (dist < radius && dist < minDist) {
                    tMin = t;
                    minDist = dist;
                }
            }
        }

        // A tower with no health left stops attacking even if a target is in range.
        if (tMin != null && currenthp > 0) {
            if (Vector3.Distance(tMin.transform.position, transform.position) < radius) {
                enemy = tMin;
                attacking = true;
                if (towerutama) {
                    attack_effect.SetActive(true);
                }
                if (canon != null) {
                    // A new turn coroutine starts on each scan; each runs about a second, so two
                    // can overlap while a target stays.
                    StartCoroutine(Transition());
                }
            }
        } else {
            attacking = false;
            if (towerutama) {
                attack_effect.SetActive(false);
            }
            if (canon != null) {
                // Snaps straight back to the starting rotation, without easing.
                canon.gameObject.transform.rotation = rotationdef;
            }

        }
        return tMin;
    }

    void Fire() {

        // bulletSpawn needs at least two entries; each shot spawns one bullet at each.
        var bullet = Instantiate(
            bulletprefab,
            bulletSpawn[0].position,
            bulletSpawn[0].rotation);
        var bullet1 = Instantiate(
            bulletprefab,
            bulletSpawn[1].position,
            bulletSpawn[1].rotation);
        // Add velocity to the bullet
        if (towerutama == false) {
            // Only non-main towers give their bullets a velocity, 100 along each bullet's negative
            // up axis.
            bullet.GetComponent<Rigidbody>().velocity = bullet.transform.up * -100;
            bullet1.GetComponent<Rigidbody>().velocity = bullet1.transform.up * -100;
        }

        // Destroy the bullets after half a second
        Destroy(bullet, 0.5f);
        Destroy(bullet1, 0.5f);


    }

    IEnumerator Transition() {
        var t = 0f;
        while (t < 1f) {
            // Ends after about one second of scaled time.
            t += Time.deltaTime * (Time.timeScale / 1f);
            if (canon != null && enemy != null) {
                // Re-aimed every frame so the canon follows a moving target.
                canon.transform.LookAt(enemy.transform);

            }
            yield return 0;
        }
    }

}
