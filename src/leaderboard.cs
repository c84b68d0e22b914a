using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using GS;



/// <summary>
/// Hall of fame: loads the global ranking from a web service and asks FBManager for the friends
/// list.
/// </summary>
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
        string url1 = "http://leaderboard.example/unity_project/proteos_kingdom/leaderboard_global.php";
        WWW www1 = new WWW(url1);
        yield return www1;
        string temp1 = www1.text;
        // Records are split on '*'. The final piece is skipped, so the reply is assumed to end
        // with '*'.
        accountinfos = temp1.Split("*"[0]);
        for(int i = 0; i < accountinfos.Length - 1; i++) {
            print(accountinfos[i]);
            StartCoroutine(GetFriendsInfoFromDatabase2(accountinfos[i], i));
        }

    }



 IEnumerator GetFriendsInfoFromDatabase2 (string rank, int i) {

        // Fields are split on '|'. At least ten are needed; fields 0, 1, 2 and 4 to 8 must be
        // integers, and field 3 is the picture URL.
        string[] UserInfo = rank.Split("|"[0]);


        // create new leaderboard bar
        tempFriendBar = Instantiate(friendBar, friendBar.transform.position, friendBar.transform.rotation);

        
            // Bars go under the object named ContentHoFGlobal, which must exist in the scene.
            friendsParent = GameObject.Find("ContentHoFGlobal");
            tempFriendBar.transform.SetParent(friendsParent.transform, false);
        
        tempFriendBar.GetComponent<PilihTeman>().loadtemanlist(int.Parse(UserInfo[4]), int.Parse(UserInfo[5]), int.Parse(UserInfo[6]), UserInfo[3], (UserInfo[9]), int.Parse(UserInfo[7]), int.Parse(UserInfo[8]), int.Parse(UserInfo[1]), int.Parse(UserInfo[2]), int.Parse(UserInfo[0]));


        //change icon
        Transform[] passiveList = tempFriendBar.GetComponentsInChildren<Transform>(true);
        foreach (Transform pp in passiveList) {
            if (pp.gameObject.name == "PP") {
                if (UserInfo[3] != string.Empty) {
                    WWW ppWWW = new WWW(UserInfo[3]);
                    // Waits for each picture to download, so bars with an empty URL keep their
                    // default icon.
                    yield return ppWWW;
                    // Each read of texture makes a new one, so it is read once.
                    Texture2D ppTexture = ppWWW.texture;
                    Sprite pp0 = Sprite.Create(ppTexture, new Rect(0, 0, ppTexture.width, ppTexture.height), new Vector2(0, 0));
                    pp.gameObject.GetComponent<Image>().sprite = pp0;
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
