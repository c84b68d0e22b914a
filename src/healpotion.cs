/*
 * Drag-and-drop skill card. Starting a drag spawns a preview character and a hidden skill object.
 * While dragging, a raycast places them on the ground named "land". Dropping over UI cancels both;
 * dropping in the world removes the preview, switches the skill on and starts a ten second
 * cooldown that greys the card and blocks new drags.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class healpotion : MonoBehaviour , IBeginDragHandler, IDragHandler, IEndDragHandler {
    // The object that we're dragging
    public static GameObject itemBeingDragged;
    public GameObject prefabchar;
    public GameObject prefabchar2;
    Vector3 startPosition;
    public GameObject ally;
    public GameObject spesial_skill_GO;
    public GameObject spesial_skill;
    public GameObject land;
    public GameObject GM;
    public GameObject cooldownUI;
    public Material gray;
    public float cooldown = 10f;
    public bool aktif = true;
    // Use this for initialization




    public void Start () {
        land =GameObject.Find("land");
        GM = GameObject.Find("GameManager");
    }

    void Update () {
        // Since cooldown starts at 10, a card is also locked for its first ten seconds. The fill
        // is the remaining fraction: 7.5 seconds left gives 0.75.
        if (cooldown > 0) {
            cooldown -= Time.deltaTime;
            cooldownUI.GetComponent<Image>().fillAmount = cooldown / 10f;
            aktif = false;
            GetComponent<Image>().material = gray;

        }
        if (cooldown <= 0) {

            cooldownUI.SetActive(false);
            aktif = true;
            GetComponent<Image>().material = null;
        }
    }
    public void OnBeginDrag (PointerEventData eventData) {
        if (aktif == false) {
            return;
        }
        
        itemBeingDragged = gameObject;
        // Remember our starting position
        startPosition = transform.position;
        // Only a skill named "darkpoison" uses the second prefab; either way the copy is placed
        // where prefabchar stands.
        if (spesial_skill_GO.name == "darkpoison" ) {
            ally = Instantiate(prefabchar2, prefabchar.transform.position, prefabchar.transform.rotation);

        } else {
            ally = Instantiate(prefabchar, prefabchar.transform.position, prefabchar.transform.rotation);
        }

        ally.transform.SetParent(GM.transform);
        if (ChangeScenes.multiplayer == false) {

            spesial_skill = Instantiate(spesial_skill_GO, spesial_skill_GO.transform.position, spesial_skill_GO.transform.rotation);
            spesial_skill.SetActive(false);
            spesial_skill.transform.SetParent(GM.transform);

            if (ally.GetComponent<AIScript>()) {
                // Disabling the AI keeps the preview from acting while it follows the pointer.
                ally.GetComponent<AIScript>().enabled = false;
            }
        } else {
            // In multiplayer the skill object is made through the player script.
            spesial_skill = GM.GetComponent<GM>().player.GetComponent<ExamplePlayerScript>().spawnspesialattack();


        }
        // Static flag cleared for the drag and set back in OnEndDrag.
        movechar.moving = false;
    }

    public void OnDrag (PointerEventData eventData) {
        // Also stops when no skill object exists, as the multiplayer spawn call may return none.
        if (aktif == false || spesial_skill == null) {
            return;
        }

        // Have the item follow the cursor
        transform.position = Input.mousePosition;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // Rays reach 500 units; over "land" the card hides and the preview sits at the hit's x and
        // z, at the land's height.
        if(Physics.Raycast(ray , out hit, 500)) {
            if (hit.collider.gameObject.name=="land") {

                GetComponent<Image>().enabled=false;
                ally.SetActive(true);
                ally.transform.position = new Vector3(hit.point.x, land.transform.position.y, hit.point.z);
                spesial_skill.transform.position = ally.transform.position ;
            } else  if (EventSystem.current.IsPointerOverGameObject()) {
                ally.SetActive(false);
                GetComponent<Image>().enabled = true;

            }
        }

    }

    public void OnEndDrag (PointerEventData eventData) {
        if (aktif == false) {
            return;
        }
        print(spesial_skill);

        movechar.moving = true;
        // Released over UI: both objects are destroyed and no cooldown starts.
        if (EventSystem.current.IsPointerOverGameObject()) {
            Destroy(ally);
            Destroy(spesial_skill);
        } else {
            if (ChangeScenes.multiplayer) {
                GM.GetComponent<GM>().player.GetComponent<ExamplePlayerScript>().activatespesialattack();
            }
            // Only the skill object survives the drop.
            Destroy(ally);
            spesial_skill.SetActive(true);
            spesial_skill.GetComponent<spesialskill>().enabled = true;
            cooldownUI.SetActive(true);
            GetComponent<Image>().material = gray;
            // Matches the divisor 10 in Update, so the fill starts full.
            cooldown = 10f;
        }
        itemBeingDragged = null;
       GetComponent<Image>().enabled = true;


        // Reset position
        transform.position = startPosition;
    }
}
