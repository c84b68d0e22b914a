/*
 * Makes a UI card that summons a unit when dragged onto the battlefield, with a 10-second cooldown
 * run in Update. Offline, beginning a drag instantiates the unit with its AIScript off as a
 * preview, and OnDrag moves it to the raycast point on "land". OnEndDrag then either destroys it
 * when released over UI or tags it "ally" and turns its AI on. In multiplayer the unit is spawned
 * through the network player when the drag begins, and no preview follows the pointer.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Networking;

public class DragHandler : NetworkBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{

    /// <summary>
    /// Static, so it holds the card being dragged across all instances; it is cleared on drop.
    /// </summary>
    public static GameObject itemBeingDragged;

    public GameObject prefabchar;

    Vector3 startPosition;

    public GameObject ally;
    public GameObject land;

    public GameObject GM;
    public GameObject redzone;
    public bool aktif;
    public GameObject cooldownUI;
    /// <summary>
    /// Starts at 10, so every card is locked for its first ten seconds.
    /// </summary>
    public float cooldown = 10;
    public Material gray;

    public int cardnum;
    // Use this for initialization
    public void Start()
    {
        land = GameObject.Find("land");
        GM = GameObject.Find("GameManager");
		
    }

    void Update()
    {
        if (cooldown > 0)
        {
            cooldown -= Time.deltaTime;
            // The fill shows the remaining time over 10: 7.5 s left gives 0.75.
            cooldownUI.GetComponent<Image>().fillAmount = cooldown / 10;
            aktif = false;
            GetComponent<Image>().material = gray;
        }
        if (cooldown <= 0)
        {
            cooldownUI.SetActive(false);
            aktif = true;
            GetComponent<Image>().material = null;
        }
    }


    public void OnBeginDrag(PointerEventData eventData)
    {
        // While the card is cooling down, the drag callbacks return early.
        if (aktif == false)
        {
            return;
        }
        itemBeingDragged = gameObject;
        startPosition = transform.position;
        if (ChangeScenes.multiplayer == false)
        {
            print(ChangeScenes.multiplayer);
            // The unit faces opposite the redzone's rotation, and its AI is disabled so the
            // preview does not move or fight while held.
            ally = Instantiate(prefabchar, prefabchar.transform.position, Quaternion.Inverse(redzone.transform.rotation));
            ally.transform.SetParent(GM.transform);

            if (ally.GetComponent<AIScript>() != null)
            {
                ally.GetComponent<AIScript>().enabled = false;
            }
        }else
        {
            ally = null;
            // In multiplayer only card numbers 1 and 2 spawn a unit; other values start the drag
            // without one.
            if (cardnum == 1)
            {
                GM.GetComponent<GM>().player.GetComponent<ExamplePlayerScript>().spawnchar(cardnum);
                
            }
            else if (cardnum == 2)
            {
                GM.GetComponent<GM>().player.GetComponent<ExamplePlayerScript>().spawnchar(cardnum);
            }
        }
        redzone.SetActive(true);
        // movechar.moving stays false for the whole drag and is set true again on drop.
        movechar.moving = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // In multiplayer ally is null, so the card image does not follow the pointer.
        if(aktif == false || ally == null)
        {
            return;
        }
        
        transform.position = Input.mousePosition;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // The ray reaches 500 units. A hit on "land" places the preview at the hit's x and z but
        // at the land's own height.
        if (Physics.Raycast(ray, out hit, 500))
        {
            if (hit.collider.gameObject.name == "land")
            {

                GetComponent<Image>().enabled = false;
                ally.SetActive(true);
                ally.transform.position = new Vector3(hit.point.x, land.transform.position.y, hit.point.z);
                
            }
            else if (hit.collider.gameObject.name == "redzone")
            {
                // Over the redzone the preview stays at its last position on land.
                GetComponent<Image>().enabled = false;
            }
            else if (EventSystem.current.IsPointerOverGameObject())
            {
                ally.SetActive(false);
                GetComponent<Image>().enabled = true;
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (aktif == false)
        {
            return;
        }
        movechar.moving = true;
        // Offline, releasing over UI cancels: the preview is destroyed and no cooldown starts. In
        // multiplayer the unit was spawned at drag start, so the cooldown starts all the same.
        if (EventSystem.current.IsPointerOverGameObject() && ChangeScenes.multiplayer == false)
        {
            Destroy(ally);
            redzone.SetActive(false);
        }
        else
        {
            if (ChangeScenes.multiplayer == false)
            {
                ally.tag = "ally";
            }
            if (ally != null)
            {
                ally.GetComponent<AIScript>().enabled = true;
            }
            // GM is asked to rescan after the drop, as AIScript does after spawns and deaths.
            GM.GetComponent<GM>().findplayers();

            
            redzone.SetActive(false);
            cooldownUI.SetActive(true);
            GetComponent<Image>().material = gray;
            cooldown = 10;
        }

        itemBeingDragged = null;

        GetComponent<Image>().enabled = true;
        // The card snaps back to where the drag began, whether the drop was kept or cancelled.
        transform.position = startPosition;
	}
}
