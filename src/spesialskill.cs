/*
 * Runs one area skill, chosen by nama_skill, when the object starts: heal, meteor damage, freeze,
 * side conversion or slow. The object's tag, allySA or enemySA, picks which of GM's Allies and
 * Enemies lists the skill reads. The distance field sets the area radius around the object.
 * Freeze, conversion and slow run as coroutines that hold their change for 8 s and then undo it.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Networking;

[NetworkSettings(channel=0, sendInterval=0.003f)]
public class spesialskill : MonoBehaviour {
    public GameObject[] allies;
    public GameObject[] enemies;
    /// <summary>
    /// Area radius in units: slowtrap includes the boundary, while the other skills need a strictly
    /// smaller distance.
    /// </summary>
    public int distance;
    /// <summary>
    /// Effect object: copied onto healed units, switched on by darkpoison and off by slowtrap.
    /// </summary>
    public GameObject hpeffect;
     public GameObject GameManager;
     public GameObject poisonGO;
    public string nama_skill;
    public bool slowdown;
    /// <summary>
    /// Static: shared by every skill instance; slowtrap empties it once its targets are restored.
    /// </summary>
    public static List<GameObject> targetenemy = new List<GameObject>();
    /// <summary>
    /// Markers added by slowtrap, each destroyed after 8 s on its own timer.
    /// </summary>
    public static List<GameObject> effectenemy= new List<GameObject>();
    /// <summary>
    /// Each recognised name runs its skill once; any other name only finds the GameManager.
    /// </summary>
    void Start () {
        GameManager = GameObject.Find("GameManager");
        if (nama_skill == "healthpotion")
        {
            healthpotion();
        }
        if (nama_skill == "meteorraid")
        {
            StartCoroutine(meteorraid());
        }
        if (nama_skill == "darkpoison")
        {
            StartCoroutine(darkpoison());
        }
        if (nama_skill == "slowtrap")
        {
            StartCoroutine(slowtrap());
        }
        
        if (nama_skill == "frozentorn")
        {
            StartCoroutine(frozentorn());
        }
    }
    /// <summary>
    /// Heals every unit of the caster's side within distance by 20% of its max hp, capped at max.
    /// Example: hp 150 and currenthp 100 give 130, while currenthp 140 would reach 170 and is held
    /// at 150. The bar is redrawn through the unit's OnChangeHealth.
    /// </summary>
    void healthpotion()
    {
        if (this.gameObject.tag == "allySA")
        {
            allies = GameManager.GetComponent<GM>().Allies;
        }
        if (this.gameObject.tag == "enemySA")
        {
            allies = GameManager.GetComponent<GM>().Enemies;
        }
        foreach (GameObject ally in allies)
        {
            if (ally != null)
            {
                print(ally);
                if (Vector3.Distance(transform.position, ally.transform.position) < distance && ally != null)
                {
                    // One effect copy is parented to the unit and stays; a second, unparented copy
                    // is removed after 3 s.
                    var instant = Instantiate(hpeffect, ally.transform.position, ally.transform.rotation);
                    instant.transform.SetParent(ally.transform);
                    instant.SetActive(true);
                    // Player-controlled units keep health in movechar, AI ones in AIScript.
                    if (ally.GetComponent<movechar>().enabled == true)
                    {
                        ally.GetComponent<movechar >().currenthp = ally.GetComponent<movechar>().currenthp + (ally.GetComponent<movechar>().hp * 20) / 100;
                        if (ally.GetComponent<movechar>().currenthp > ally.GetComponent<movechar>().hp)
                        {
                            ally.GetComponent<movechar>().currenthp = ally.GetComponent<movechar>().hp;
                        }
                        ally.GetComponent<movechar>().OnChangeHealth(ally.GetComponent<movechar>().currenthp);
                    }
                    else
                    {
                        ally.GetComponent<AIScript>().currenthp = ally.GetComponent<AIScript>().currenthp + (ally.GetComponent<AIScript>().hp * 20) / 100;
                        if (ally.GetComponent<AIScript>().currenthp > ally.GetComponent<AIScript>().hp)
                        {
                            ally.GetComponent<AIScript>().currenthp = ally.GetComponent<AIScript>().hp;
                        }
                        ally.GetComponent<AIScript>().OnChangeHealth(ally.GetComponent<AIScript>().currenthp);
                    }
                        var instan = Instantiate(hpeffect, ally.transform.position, transform.rotation);
                    print("area" + ally);
                    Destroy(instan, 3f);
                }
                
            }
        }
    }
    /// <summary>
    /// After 1 s, hits each foe still alive within distance for five times the allied leader's
    /// attacks, through AIScript. It uses the foe list read before the wait.
    /// </summary>
    IEnumerator meteorraid()
    {
        print("meteoraid");
        if (this.gameObject.tag == "allySA")
        {
            enemies = GameManager.GetComponent<GM>().Enemies;
        }
       if (this.gameObject.tag == "enemySA")
        {
            enemies = GameManager.GetComponent<GM>().Allies;
        }
        yield return new WaitForSeconds(1f);
        foreach (GameObject enemy in enemies)
        {
            
            if (enemy != null && Vector3.Distance(transform.position, enemy.transform.position) < distance)
            {
                enemy.GetComponent<AIScript>().hpslider(GameManager.GetComponent<GM>().allyleader.GetComponent<movechar>().attacks * 5);
            }
        }
    }
    /// <summary>
    /// Sets frozen on foes in range and waits 8 s, the same span as the scheduled destroy. It then
    /// clears frozen on foes that are in range at that moment.
    /// </summary>
    IEnumerator frozentorn()
    {
        print("frozentorn");
        Destroy(this.gameObject, 8f);
        if (this.gameObject.tag == "allySA")
        {
            enemies = GameManager.GetComponent<GM>().Enemies;
        }
        if (this.gameObject.tag == "enemySA")
        {
            enemies = GameManager.GetComponent<GM>().Allies;
        }
        foreach (GameObject enemy in enemies)
        {
            
            if (enemy != null)
            {
                if (Vector3.Distance(transform.position, enemy.transform.position) < distance && enemy != null)
                {
                    enemy.GetComponent<AIScript>().frozen = true;
                }
            }
        }
        yield return new WaitForSeconds(8f);
        foreach (GameObject enemy in enemies)
        {

            if (enemy != null)
            {
                if (Vector3.Distance(transform.position, enemy.transform.position) < distance && enemy != null)
                {
                    enemy.GetComponent<AIScript>().frozen = false;
                }
            }
        }
    }

    /// <summary>
    /// Only logs the entering collider's name.
    /// </summary>
    void  OnTriggerEnter(Collider other)
    {
        print(other.name);
        if (other.tag == "ally")
        {
            print(other.name);
        }
    }
    /// <summary>
    /// Converts the first foe within 10 units, not distance, to the caster's side for 8 s. The
    /// object follows it. GM lists are rebuilt after each tag change. With no foe in range the
    /// object goes after 2 s.
    /// </summary>
    IEnumerator darkpoison()
    {
        if (this.gameObject.tag == "allySA")
        {
            enemies = GameManager.GetComponent<GM>().Enemies;
        }
        if (this.gameObject.tag == "enemySA")
        {
            enemies = GameManager.GetComponent<GM>().Allies;
        }
        
            foreach (GameObject enemy  in enemies)
            {
            print(enemy);
                if (enemy != null && Vector3.Distance(transform.position, enemy.transform.position) < 10)
                {
                    hpeffect.SetActive(true);
                    // Parenting keeps the skill object and its effect on the converted unit.
                    gameObject.transform.SetParent(enemy.transform);
                    gameObject.transform.position = enemy.transform.position;
                    string side = enemy.tag;
                    // Setting tag through a component changes the unit's GameObject tag, which GM
                    // and movechar compare to sort sides; side keeps the old tag for the restore.
                    enemy.GetComponent<AIScript>().tag = side == "enemy" ? "ally" : "enemy";
                    GameManager.GetComponent<GM>().findplayers();
                    yield return new WaitForSeconds(8f);
                    enemy.GetComponent<AIScript>().tag = side;
                    GameManager.GetComponent<GM>().findplayers();
                    Destroy(this.gameObject);
                    yield break;
                }
            }
        Destroy(this.gameObject,2f);

    }
    /// <summary>
    /// Halves the navigation speed, turn speed and acceleration of foes within distance and slows
    /// their animation to a tenth. After 8 s it doubles the values back: speed 3.5 goes to 1.75 and
    /// returns to 3.5.
    /// </summary>
    IEnumerator slowtrap()
    {
        if (this.gameObject.tag == "allySA")
        {
            enemies = GameManager.GetComponent<GM>().Enemies;
        }
        if (this.gameObject.tag == "enemySA")
        {
            enemies = GameManager.GetComponent<GM>().Allies;
        }
        foreach (GameObject enemy in enemies)
        {
            if (enemy != null && Vector3.Distance(transform.position, enemy.transform.position) <= distance)
            {
                print(enemy);
                enemy.GetComponent<NavMeshAgent>().speed /= 2;
                enemy.GetComponent<NavMeshAgent>().angularSpeed /= 2;
                enemy.GetComponent<NavMeshAgent>().acceleration /= 2;
                targetenemy.Add(enemy);
                // Each marker is a copy of this skill object, parented to the foe so it follows
                // the foe.
                GameObject marker = Instantiate(this.gameObject, enemy.transform.position, transform.rotation);
                marker.transform.SetParent(enemy.transform);

                // Disabled right after Instantiate, before Start runs, so the copy does not start
                // another slowtrap.
                marker.GetComponent<spesialskill>().enabled = false;
                effectenemy.Add(marker);
                enemy.GetComponent<Animator>().speed = 0.1f;
                Destroy(marker, 8f);


                hpeffect.SetActive(false);
            }
        }
        yield return new WaitForSeconds(8f);
        // Restores every unit in the shared list, skipping destroyed ones; animation speed is set
        // to 1 rather than multiplied back.
        for (int i = 0; i < targetenemy.Count; i++)
        {
            if (targetenemy[i] != null)
            {
                targetenemy[i].GetComponent<NavMeshAgent>().speed *= 2;
                targetenemy[i].GetComponent<NavMeshAgent>().angularSpeed *= 2;
                targetenemy[i].GetComponent<NavMeshAgent>().acceleration *= 2;
                targetenemy[i].GetComponent<Animator>().speed = 1f;
            }
        }
        targetenemy.Clear();
        
        Destroy(this.gameObject);


    }
    
}
