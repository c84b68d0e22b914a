/*
 * Runs the main menu. Each public method is a button handler that swaps which panel GameObject is
 * active, and a few start work outside the menu. Static fields such as username, multiplayer, the
 * level and experience arrays and cardname carry player state into other scenes, where AIScript
 * and DragHandler read multiplayer. Start loads saved files into the instance arrays and then
 * copies them into the statics, so that order matters. Login posts the typed or stored name to a
 * web server; once it replies, the username is saved locally and the FBManager object is asked to
 * save its data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.SceneManagement;
using EasyAR;
using Facebook.Unity;
using UnityEngine.UI;

/// <summary>
/// Binary-serialized record; save fills only username, and load reads only username from
/// username.dat.
/// </summary>
[System.Serializable]
class PlayerData
{
    public string username;
    public List<string> cardname = new List<string>();
}

public class ChangeScenes : MonoBehaviour
{
    [Header("Scenes")]
    public GameObject LoadingAndStart;
    public GameObject Username;
    public GameObject MainMenu;
    public GameObject Setting;
    public GameObject Credits;
    public GameObject Deck;
    public GameObject ChooseMode;
    public GameObject ConnectFB;
    public GameObject SearchingNetwork;
    public GameObject Result;
    public GameObject GlobalAndFriend;
    public GameObject Hof;
    public GameObject Friends;
    public GameObject connectFBfriendList;
    public GameObject Tutorial;
    public GameObject FBTemp;
    public GameObject eventSystem;
    /// <summary>
    /// Static, so it survives scene loads; it is set by login and by load.
    /// </summary>
    public static string username;
    public Text usernamenotif;

    public InputField inputusername;
    public GameObject[] carddeck;
    [Header("level char")]
    public static int experience;
    public int[] lvlexp;

    /// <summary>
    /// Static views of lvlexp and the per-rarity arrays, assigned in Start so other scenes can read
    /// them without this object.
    /// </summary>
    public static int[] levelexperince;
    public static int level = 1;
    /// <summary>
    /// Stays true across scene loads after the first start press, so returning to this scene skips
    /// the username panel.
    /// </summary>
    public static bool isPlaying;
    public static int[] charcommonexp;
    public static int[] charcommonlvl;
    public static int[] charrareexp;
    public static int[] charrarelvl;
    public static int[] charuniqueexp;
    public static int[] charuniquelvl;

    /// <summary>
    /// Inspector defaults, replaced in load by saved values when experience.dat holds non-null
    /// arrays.
    /// </summary>
    public int[] charcommonexp2;
    public int[] charcommonlvl2;
    public int[] charrareexp2;
    public int[] charrarelvl2;
    public int[] charuniqueexp2;
    public int[] charuniquelvl2;

    /// <summary>
    /// Set by playalone or ChangeToSearching before the battle scene loads.
    /// </summary>
    public static bool multiplayer;
    /// <summary>
    /// Names of owned cards, replaced as a whole list from deck.dat.
    /// </summary>
    public static List<string> cardname = new List<string>();

    [Header("Decks")]
    public GameObject DeckChar;
    public GameObject DeckSAttack;
    public GameObject DeckTower;

    public Toggle DeckCharActive;
    public Toggle DeckSAttackActive;
    public Toggle DeckTowerActive;

    public GameObject DeckPopUp;

    void Start()
    {
        // Level thresholds come only from the inspector and are never saved.
        levelexperince = lvlexp;
        // load must run before the array copies below, or the statics would point at the inspector
        // defaults instead of the saved values.
        load();
        if (isPlaying)
        {
            Username.SetActive(false);
            MainMenu.SetActive(true);
        }
        charcommonexp = charcommonexp2;
        charcommonlvl = charcommonlvl2;

        charrareexp = charrareexp2;
        charrarelvl = charrarelvl2;

        charuniqueexp = charuniqueexp2;
        charuniquelvl = charuniquelvl2;

        
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ChangeToUsername()
    {
        isPlaying = true;
        LoadingAndStart.SetActive(false);
        // Logged in with a known id goes straight to the menu. Logged in without an id registers
        // the name in the background while the menu opens. Otherwise the player types a name.
        if (FBData.isLoggedIn && FBData.idUser != 0)
        {
            MainMenu.SetActive(true);
        }
        else if (FBData.isLoggedIn && FBData.idUser == 0)
        {
            StartCoroutine(inserttodatabase(FBData.username));
            MainMenu.SetActive(true);
        }
        else if (!FBData.isLoggedIn)
        {
            Username.SetActive(true);
        }
    }

    public void ChangeToMainMenu()
    {
        StartCoroutine(isertusername());
    }

    IEnumerator isertusername()
    {
        // An empty name only shows the notice; no request is sent and the panel stays open.
        if (inputusername.text == string.Empty)
        {
            usernamenotif.text = "Username harus diisi";
        }
        else
        {
            WWWForm form = new WWWForm();
            form.AddField("nama", inputusername.text);
            // The name is posted in the field "nama"; the yield waits until the reply or an error
            // has finished.
            WWW download = new WWW("http://game-server.example/unity_project/proteos_kingdom/insert_ID.php", form);
            yield return download;
            string data = download.text;
            // A numeric reply is the user id. Any other reply, empty or an error text, still logs
            // the player in locally, with no id.
            int id;
            if (int.TryParse(data, out id))
            {
                username = inputusername.text;
                FBData.username = inputusername.text;
                print(data);
                FBData.idUser = id;
                FBData.isLoggedIn = true;
                yield return new WaitForSeconds(1);
                // save writes only the username; the id received above is set on FBData and is not
                // part of username.dat.
                save();
                GameObject FBTemp = GameObject.Find("FBManager");
                FBTemp.GetComponent<FBData>().saveData();
                usernamenotif.text = "Login Berhasil";
                // The half-second pause keeps the success notice visible before the panel changes.
                yield return new WaitForSeconds(0.5f);
                Username.SetActive(false);
                MainMenu.SetActive(true);
            }
            else
            {
                username = inputusername.text;
                FBData.username = inputusername.text;
                print(data);
                FBData.isLoggedIn = true;
                yield return new WaitForSeconds(1);
                save();
                GameObject FBTemp = GameObject.Find("FBManager");
                FBTemp.GetComponent<FBData>().saveData();
                usernamenotif.text = "Login Berhasil";
                yield return new WaitForSeconds(0.5f);
                Username.SetActive(false);
                MainMenu.SetActive(true);
            }
        }
    }

    IEnumerator inserttodatabase(string name)
    {
        // Started from ChangeToUsername without waiting, so the menu is already shown when the
        // reply arrives.
        print(name);
        WWWForm form = new WWWForm();
        form.AddField("nama", name);
        WWW download = new WWW("http://game-server.example/unity_project/proteos_kingdom/insert_ID.php", form);
        yield return download;
        string data = download.text;
        // A reply that is no number leaves idUser at 0, so the next ChangeToUsername asks again.
        int id;
        if (int.TryParse(data, out id))
        {
            print(data);
            FBData.idUser = id;
            FBData.isLoggedIn = true;
            yield return new WaitForSeconds(1);
            save();
            GameObject FBTemp = GameObject.Find("FBManager");
            FBTemp.GetComponent<FBData>().saveData();
        }
    }

    public void playalone()
    {
        multiplayer = false;
        // multiplayer is set before loading starts, so the next scene runs in single-player mode.
        StartCoroutine(eventSystem.GetComponent<loadingbar>().LoadLevelWithLoadingScreen("ScanCharacter"));
    }

    public void ChangeToDeck()
    {
        MainMenu.SetActive(false);
        Deck.SetActive(true);
        // Refreshes the card visuals each time the deck panel opens, picking up changes to
        // cardname.
        deck();
    }

    public void ChangeToSetting()
    {
        MainMenu.SetActive(false);
        Setting.SetActive(true);
    }

    public void ChangeToCredits()
    {
        Setting.SetActive(false);
        Credits.SetActive(true);
    }

    public void ChangeToChooseMode()
    {
        MainMenu.SetActive(false);
        ChooseMode.SetActive(true);
    }

    public void ChangeToConnectFBfriendList()
    {
        // Without a connection the connect panel is shown; once connected, the button goes
        // straight to FBManager's friend list setup.
        if (!FBData.isConnect)
        {
            MainMenu.SetActive(false);
            connectFBfriendList.SetActive(true);
        }
        else if (FBData.isConnect)
        {
            GameObject FBTemp = GameObject.Find("FBManager");
            FBTemp.GetComponent<GS.FBManager>().InitFBARFriendsList();
        }
    }

    public void ChangeToConnectFB()
    {
        if (!FBData.isConnect)
        {
            ChooseMode.SetActive(false);
            ConnectFB.SetActive(true);
        }
        else if (FBData.isConnect)
        {
            GameObject FBTemp = GameObject.Find("FBManager");
            // Same pattern as the friend list button, but it starts InitFBAR.
            FBTemp.GetComponent<GS.FBManager>().InitFBAR();
        }
    }

    public void ChangeToHof()
    {
        MainMenu.SetActive(false);
        Hof.SetActive(true);
    }

    public void ChangeToTutorial()
    {
        MainMenu.SetActive(false);
        Tutorial.SetActive(true);
    }

    public void ChangeToSearching()
    {
        multiplayer = true;
        StartCoroutine(eventSystem.GetComponent<loadingbar>().LoadLevelWithLoadingScreen("ScanCharacter"));
    }

    public void ChangeToScanTower()
    {
        StartCoroutine(eventSystem.GetComponent<loadingbar>().LoadLevelWithLoadingScreen("ScanTower"));
    }

    public void BackToMainMenu()
    {
        // Returns to the menu from any of these panels by hiding all of them, whichever one is
        // open.
        MainMenu.SetActive(true);
        Username.SetActive(false);
        Setting.SetActive(false);
        Tutorial.SetActive(false);
        ChooseMode.SetActive(false);
        Credits.SetActive(false);
        Deck.SetActive(false);
        ConnectFB.SetActive(false);
        SearchingNetwork.SetActive(false);
        GlobalAndFriend.SetActive(false);
        Hof.SetActive(false);
        Friends.SetActive(false);
        connectFBfriendList.SetActive(false);
    }

    public void BackFromSetting()
    {
        Setting.SetActive(false);
        MainMenu.SetActive(true);
    }

    public void deck()
    {
        // Each card whose object name matches an owned name has its Image material cleared. Cards
        // with no match keep their scene material, and a duplicate name just clears it again.
        foreach (GameObject o in carddeck)
        {
            foreach (string a in cardname)
            {
                if (o.name == a)
                {
                    o.GetComponent<Image>().material = null;
                }
            }
        }
    }

    public void BackFromDeckPopUp()
    {
        DeckPopUp.SetActive(false);
    }

    public void BackFromSearching()
    {
        SearchingNetwork.SetActive(false);
        ChooseMode.SetActive(true);
    }

    public void BackFromEnemy()
    {
        GlobalAndFriend.SetActive(false);
        ChooseMode.SetActive(true);
    }

    public void ChangeToChooseEnemy()
    {
        ChooseMode.SetActive(false);
        GlobalAndFriend.SetActive(true);
    }

    public void Exit()
    {
        Application.Quit();
    }

    public void ToggleDeck()
    {
        // Each deck group is shown exactly when its toggle is on, so several can be visible
        // together.
        DeckChar.gameObject.SetActive(DeckCharActive.isOn);
        DeckSAttack.gameObject.SetActive(DeckSAttackActive.isOn);
        DeckTower.gameObject.SetActive(DeckTowerActive.isOn);
    }

    public void save()
    {
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create replaces any earlier username.dat.
        FileStream file = File.Create(Application.persistentDataPath +
            "/username.dat");
        // cardname stays empty here; owned cards are read from deck.dat instead.
        PlayerData data = new PlayerData();
        data.username = username;
        print(username);
        bf.Serialize(file, data);
        file.Close();
    }

    /// <summary>
    /// Each of the three files is optional, and a missing one leaves the current values. A file
    /// that cannot be deserialized as the expected type throws out of load.
    /// </summary>
    public void load()
    {
        if (File.Exists(Application.persistentDataPath +
                "/username.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath +
                "/username.dat", FileMode.Open);
            PlayerData data = (PlayerData)bf.Deserialize(file);
            file.Close();
            username = data.username;
        }
        if (File.Exists(Application.persistentDataPath + "/experience.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath +
                "/experience.dat", FileMode.Open);
            // Each null array in the file keeps its inspector default, while experience and level
            // are always taken from the file.
            PlayerData3 data = (PlayerData3)bf.Deserialize(file);
            file.Close();
            if (data.charcommonexp != null)
            {
                charcommonexp2 = data.charcommonexp;
            }
            if (data.charcommonlvl != null)
            {
                charcommonlvl2 = data.charcommonlvl;
            }
            if (data.charrareexp != null)
            {
                charrareexp2 = data.charrareexp;
            }
            if (data.charrarelvl != null)
            {
                charrarelvl2 = data.charrarelvl;
            }
            if (data.charuniqueexp != null)
            {
                charuniqueexp2 = data.charuniqueexp;
            }
            if (data.charuniquelvl != null)
            {
                charuniquelvl2 = data.charuniquelvl;
            }
            experience = data.experience;
            level = data.level;
        }
        if (File.Exists(Application.persistentDataPath +
                "/deck.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath +
                "/deck.dat", FileMode.Open);
            PlayerData2 data = (PlayerData2)bf.Deserialize(file);
            file.Close();
            // Replaces the static list, so names from an earlier load are dropped.
            cardname = data.cardname;
        }
    }
}
