/*
 * Runs one match's clock and end screens. Start resets the static flags and scores. countdownstart
 * shows 3-2-1-GO while time is frozen, then turns on GameManager and sets startgame. Update then
 * counts down the 180 second clock, showing the last seconds, and calls resultgame("habis") when
 * it reaches zero; getresult starts the other outcomes. gameover freezes time, fills the result
 * screen and levels up the leader in ChangeScenes. home and replay save that data to
 * experience.dat before loading the next scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameScript : MonoBehaviour {

    public GameObject result;
    public Text time;
    public Text counttostart;
    public GameObject countdownUI;
    public GameObject GameManager;
    public GameObject eventSystem;
    /// <summary>
    /// Static fields keep their values across scene loads, which is why Start sets this and the
    /// flags below again.
    /// </summary>
    public static float countdown = 180f;
    public static bool guide = true;
    /// <summary>
    /// Set by countdownstart and cleared when time runs out. Update only counts down the clock
    /// while it is true.
    /// </summary>
    public static bool startgame;
    public float menit;
    float detik;

    public GameObject winUI;
    public GameObject loseUI;
    public GameObject timesupUI;

    public GameObject pauseUI;

    public Text multiplayerpointtext;
    public Text experiencetext;
    public Text gamescoreUI;
    public Text totalscoreUI;

    public Slider expbar;
    public Text levelUI;
   

    public GameObject guideUI;
    /// <summary>
    /// Seconds the guide stays on screen, counted down in scaled time.
    /// </summary>
    public float guide_timer;

    /// <summary>
    /// countdownstart turns on GameManager only when this is true or ar is false.
    /// </summary>
    public static bool marker;
    /// <summary>
    /// Set by resultgame. It stops the clock even while a result banner is still showing.
    /// </summary>
    public static bool gameoverbool;

    public static bool multiplayerstart;
    public GameObject cardleader;

    // multiplayer
    public Text IPAddressText;

    public GameObject holder;
    public GameObject kamera;
    public GameObject arahkan;
    public bool ar = true;

    // Use this for initialization
    void Start()
    {
        // gameover and pause leave Time.timeScale at 0, and that value stays set after a scene
        // load.
        Time.timeScale = 1;
        guide = true;
        startgame = false;
        countdown = 180;
        gameoverbool = false;
        FBData.gamescore = 0;
        GM.score_ally = 0;
        GM.score_enemy = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if(guide == true)
        {
            guide_timer -= Time.deltaTime;
            if(guide_timer <= 0)
            {
                guideUI.SetActive(false);
                guide = false;
            }
        }

        if (startgame == true && gameoverbool != true)
        {
            guideUI.SetActive(false);
            guide = false;
            if (countdown > 0)
            {
                countdown -= Time.deltaTime;

                if (countdown <= 4)
                {
                    print(countdown);
                    countdownUI.SetActive(true);
                    // A cast to int drops the fraction, so 3.7 shows "3" and the final second
                    // shows "0".
                    counttostart.text = "" + (int)countdown;
                }

                // Example: 125.4 s gives menit 2 and detik 5.4, shown as "02:05". The last frame can
                // take countdown just below 0, which shows as 0.
                menit = Mathf.Floor(Mathf.Max(countdown, 0f) / 60);
                detik = countdown % 60;
                time.text = ((int)menit).ToString("D2") + ":" + ((int)detik).ToString("D2");
            }

            else if (countdown <= 0)
            {
                countdownUI.SetActive(false);
                startgame = false;
                StartCoroutine(resultgame("habis"));
            }
        }
    }

    
    /// <summary>
    /// With Time.timeScale at 0, scaled time stands still, so the steps wait in real time: 2+1+1+1
    /// = 5 seconds. The final 0.7 second wait runs after the scale is restored, so a pause during
    /// it delays startgame.
    /// </summary>
    public IEnumerator countdownstart()
    {
        if (ChangeScenes.multiplayer == true)
        {
            multiplayerstart = true;
        }
        Time.timeScale = 0;
        counttostart.text = "3";
        yield return new WaitForSecondsRealtime(2f);
        counttostart.text = "2";
        yield return new WaitForSecondsRealtime(1f);
        counttostart.text = "1";
        yield return new WaitForSecondsRealtime(1f);
        counttostart.text = "GO";
        yield return new WaitForSecondsRealtime(1f);
        Time.timeScale = 1;
        countdownUI.SetActive(false);
        // nonar sets ar to false before starting this coroutine, so the non-AR path always turns
        // GameManager on.
        if(marker == true || ar == false)
        {
            GameManager.SetActive(true);
        }
        yield return new WaitForSeconds(.7f);
        startgame = true;
        // The GM component is enabled even when GameManager was not turned on above.
        GameManager.GetComponent<GM>().enabled = true;
    }
    public void getresult(string hasil)
    {
        StartCoroutine(resultgame(hasil));
    }

    /// <summary>
    /// hasil must be "menang", "lose" or "habis"; any other value only sets gameoverbool.
    /// </summary>
    public IEnumerator resultgame(string hasil)
    {
        gameoverbool = true;
        if (hasil == "menang")
        {
            winUI.SetActive(true);
            FBData.gamescore += 1000;
            // The win bonus is 1000 plus about 3.58 points per remaining second, since 2.085^1.735
            // is about 3.58. For example, 100 seconds left gives roughly 1358.
            FBData.gamescore += countdown * Mathf.Pow(2.085f, 1.735f);
            // Time.timeScale is normally 1 here, so the banner stays up for 2 seconds before
            // gameover freezes time.
            yield return new WaitForSeconds(2f);
            print("selesai");
            winUI.SetActive(false);
            gameover();
            
        }
        else if(hasil == "lose")
        {
            loseUI.SetActive(true);
            yield return new WaitForSeconds(2f);
            print("selesai");
            loseUI.SetActive(false);
            gameover();
        }
        else if(hasil == "habis")
        {
            timesupUI.SetActive(true);
            yield return new WaitForSeconds(2f);
            timesupUI.SetActive(false);
            gameover();
        }
    }

    /// <summary>
    /// Updates only the static ChangeScenes data. Nothing is written to disk until home or replay
    /// calls save.
    /// </summary>
    public void gameover()
    {
        Time.timeScale = 0;
        result.SetActive(true);
        if (ScanScript.leadertype == "common")
        {
            cardleader.GetComponent<Image>().sprite = GameManager.GetComponent<GM>().cardsprite[ScanScript.leader];
        }
        else if (ScanScript.leadertype == "rare")
        {
            cardleader.GetComponent<Image>().sprite = GameManager.GetComponent<GM>().cardraresprite[ScanScript.leader];
        }
        else if(ScanScript.leadertype == "unique")
        {
            cardleader.GetComponent<Image>().sprite = GameManager.GetComponent<GM>().cardsuniqueprite[ScanScript.leader];
        }
        // The player's score counts both as account experience and as experience for the leader
        // card.
        ChangeScenes.experience += GM.score_ally;
        if (ChangeScenes.multiplayer == true)
        {
            multiplayerpointtext.text = "" + 100;

        }
        experiencetext.text = "" + GM.score_ally;
        gamescoreUI.text = "" + FBData.gamescore;
        totalscoreUI.text = "" + (GM.score_ally + FBData.gamescore);
       
        
        if (ScanScript.leadertype == "common")
        {
            ChangeScenes.charcommonexp[ScanScript.leader] += GM.score_ally;
            // A level of 0 is raised to 1 before levelexperince is indexed, so a leader's first
            // game reads levelexperince[1].
            if(ChangeScenes.charcommonlvl[ScanScript.leader] == 0)
            {
                ChangeScenes.charcommonlvl[ScanScript.leader] = 1;
            }
            expbar.maxValue = ChangeScenes.levelexperince[ChangeScenes.charcommonlvl[ScanScript.leader]];
            expbar.value = ChangeScenes.charcommonexp[ScanScript.leader];

            // Levels up at most once per game. For example, with levelexperince[1] = 100, exp 80
            // plus a score of 50 gives 130, which becomes exp 30 at level 2. Any surplus stays as
            // exp for the next game's check.
            if(ChangeScenes.charcommonexp[ScanScript.leader] >= ChangeScenes.levelexperince[ChangeScenes.charcommonlvl[ScanScript.leader]])
            {
                ChangeScenes.charcommonexp[ScanScript.leader] = 
                    // sisa
                    ChangeScenes.charcommonexp[ScanScript.leader]
                    // minus butuh
                    - ChangeScenes.levelexperince[ChangeScenes.charcommonlvl[ScanScript.leader]];
                ChangeScenes.charcommonlvl[ScanScript.leader] += 1;
                // levelexperince needs a slot for the new level as well.
                expbar.maxValue = ChangeScenes.levelexperince[ChangeScenes.charcommonlvl[ScanScript.leader]];
                expbar.value = ChangeScenes.charcommonexp[ScanScript.leader];
            }

        }
        else if (ScanScript.leadertype == "rare")
        {
            if (ChangeScenes.charrarelvl[ScanScript.leader] == 0)
            {
                ChangeScenes.charrarelvl[ScanScript.leader] = 1;
            }
            ChangeScenes.charrareexp[ScanScript.leader] += GM.score_ally;
            expbar.maxValue = ChangeScenes.levelexperince[ChangeScenes.charrarelvl[ScanScript.leader]];
            expbar.value = ChangeScenes.charrareexp[ScanScript.leader];

            if (ChangeScenes.charrareexp[ScanScript.leader] >= ChangeScenes.levelexperince[ChangeScenes.charrarelvl[ScanScript.leader]])
            {
                ChangeScenes.charrareexp[ScanScript.leader] =
                    // sisa
                    ChangeScenes.charrareexp[ScanScript.leader]
                    // minus butuh
                    - ChangeScenes.levelexperince[ChangeScenes.charrarelvl[ScanScript.leader]];
                ChangeScenes.charrarelvl[ScanScript.leader] += 1;
                expbar.maxValue = ChangeScenes.levelexperince[ChangeScenes.charrarelvl[ScanScript.leader]];
                expbar.value = ChangeScenes.charrareexp[ScanScript.leader];
            }
        }
        else if (ScanScript.leadertype == "unique")
        {
            if (ChangeScenes.charuniquelvl[ScanScript.leader] == 0)
            {
                ChangeScenes.charuniquelvl[ScanScript.leader] = 1;
            }
            ChangeScenes.charuniqueexp[ScanScript.leader] += GM.score_ally;
            expbar.maxValue = ChangeScenes.levelexperince[ChangeScenes.charuniquelvl[ScanScript.leader]];
            expbar.value = ChangeScenes.charuniqueexp[ScanScript.leader];

            if (ChangeScenes.charuniqueexp[ScanScript.leader] >= ChangeScenes.levelexperince[ChangeScenes.charuniquelvl[ScanScript.leader]])
            {
                ChangeScenes.charuniqueexp[ScanScript.leader] =
                    // sisa
                    ChangeScenes.charuniqueexp[ScanScript.leader]
                    // minus butuh
                    - ChangeScenes.levelexperince[ChangeScenes.charuniquelvl[ScanScript.leader]];
                ChangeScenes.charuniquelvl[ScanScript.leader] += 1;
                expbar.maxValue = ChangeScenes.levelexperince[ChangeScenes.charuniquelvl[ScanScript.leader]];
                expbar.value = ChangeScenes.charuniqueexp[ScanScript.leader];
            }
        }
    
    }
    /// <summary>
    /// Saves before loading so the levels from gameover are kept. In multiplayer, Handle.turnApOff
    /// runs first.
    /// </summary>
    public void home()
    {
      
        save();
        if (ChangeScenes.multiplayer == true)
        {
            GetComponent<Handle>().turnApOff();
        }
        StartCoroutine(eventSystem.GetComponent<loadingbar>().LoadLevelWithLoadingScreen("Menu"));
    }
    public void replay()
    {
        save();
        if (ChangeScenes.multiplayer == true)
        {
            GetComponent<Handle>().turnApOff();
        }
        StartCoroutine(eventSystem.GetComponent<loadingbar>().LoadLevelWithLoadingScreen("ScanCharacter"));
    }

    /// <summary>
    /// Places GameManager at holder's position and rotation and starts the countdown. ar is cleared
    /// first so that countdownstart turns GameManager on.
    /// </summary>
    public void nonar()
    {
        ar = false;
        arahkan.SetActive(false);
        GameManager.transform.SetParent(holder.transform);
        GameManager.transform.position = holder.transform.position;
        GameManager.transform.rotation = holder.transform.rotation;

        StartCoroutine(countdownstart());
    }

    public void pause()
    {
        // Freezes scaled time, which stops the clock and any WaitForSeconds in running coroutines.
        Time.timeScale = 0;
        pauseUI.SetActive(true);
    }
    public void resume()
    {
        Time.timeScale = 1;
        pauseUI.SetActive(false);
    }

    /// <summary>
    /// File.Create replaces any earlier experience.dat. BinaryFormatter needs PlayerData3 to be
    /// marked Serializable.
    /// </summary>
    public void save()
    {
        print(ChangeScenes.experience);
        // save with binary formatter
        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        System.IO.FileStream file = System.IO.File.Create(Application.persistentDataPath + "/experience.dat");
        PlayerData3 data = new PlayerData3();
        data.charcommonexp = ChangeScenes.charcommonexp;
        data.charcommonlvl = ChangeScenes.charcommonlvl;
        data.charrareexp = ChangeScenes.charrareexp;
        data.charrarelvl = ChangeScenes.charrarelvl;
        data.charuniqueexp = ChangeScenes.charuniqueexp;
        data.charuniquelvl = ChangeScenes.charuniquelvl;
        data.experience = ChangeScenes.experience;
        data.level = ChangeScenes.level;
        bf.Serialize(file, data);
        file.Close();
    }
}
