/*
 * Shows the global hall of fame: downloads the list as text, splits it into records on '*' and
 * fields on '|', and adds one bar per record under ContentHoFGlobal, filled through PilihTeman.
 * Each bar loads its profile picture from the URL in field 3. It also asks FBManager for friend
 * data, and the toggles switch between the global and friends panels.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using GS;



public class leaderboard : MonoBehaviour {
    private GameObject FBTemp;
    public GameObject globalHof;
    public GameObject friendsHof;
    public Toggle globalToggle;
    public Toggle friendsToggle;


    // Use this for initialization
    void Start () {
        StartCoroutine(halloffame());
        FBTemp = GameObject.Find("FBManager");
        FBTemp.GetComponent<FBManager>().GetFriendsInfoARHoFFriends();
    }

    // Update is called once per frame
    void Update () {

    }


    public GameObject friendBar;
    public GameObject dummyFriendBar;
    public GameObject tempFriendBar;
    public GameObject friendsParent;


    public string [] accountinfos;
     IEnumerator halloffame () {
        string url = "http://leaderboard.example/unity_project/proteos_kingdom/leaderboard_global.php";
        WWW download = new WWW(url);
        yield return download;
        accountinfos = download.text.Split("*"[0]);
        // Length - 1 skips the piece after the last '*': "a*b*" splits into "a", "b" and "",
        // giving two records.
        for(int i = 0; i < accountinfos.Length - 1; i++) {
            print(accountinfos[i]);
            // One coroutine per record, so pictures download in parallel and can finish out of
            // order.
            StartCoroutine(AddRankBar(accountinfos[i], i));
        }

    }



 IEnumerator AddRankBar (string rank, int i) {

        string[] cells = rank.Split("|"[0]);


        // create new leaderboard bar
        tempFriendBar = Instantiate(friendBar, friendBar.transform.position, friendBar.transform.rotation);

        
            friendsParent = GameObject.Find("ContentHoFGlobal");
            tempFriendBar.transform.SetParent(friendsParent.transform, false);
        
        // Needs at least ten fields; fields 0-2 and 4-8 must parse as integers, and field 3
        // doubles as the picture URL.
        tempFriendBar.GetComponent<PilihTeman>().loadtemanlist(int.Parse(cells[4]), int.Parse(cells[5]), int.Parse(cells[6]), cells[3], cells[9], int.Parse(cells[7]), int.Parse(cells[8]), int.Parse(cells[1]), int.Parse(cells[2]), int.Parse(cells[0]));


        //change icon
        Transform[] children = tempFriendBar.GetComponentsInChildren<Transform>(true);
        foreach (Transform child in children) {
            // Only the child named "PP" gets the picture, and only when field 3 is not empty.
            if (child.gameObject.name == "PP") {
                if (cells[3] != string.Empty) {
                    WWW pic = new WWW(cells[3]);
                    yield return pic;
                    // Each read of texture makes a new one, so it is read once.
                    Texture2D picTexture = pic.texture;
                    Sprite sprite = Sprite.Create(picTexture, new Rect(0, 0, picTexture.width, picTexture.height), new Vector2(0, 0));
                    child.gameObject.GetComponent<Image>().sprite = sprite;
                }
        }


        }



    }



   public void ToggleDeck () {
        // toggle send/accept page
        globalHof.SetActive(globalToggle.isOn);
        friendsHof.SetActive(friendsToggle.isOn);
    }
}
