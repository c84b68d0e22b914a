/*
 * Drives the menu scene through login against the game server, the panel switches handled by
 * ChangeScenes, scene loads from the UI scenes, the two loading-bar coroutines, the deck, the
 * volume settings and the card scans. Players reads the server's global list to check what login
 * and scans stored, and Open tells a panel apart from a button of the same name. Tests call
 * Restart and then StartAtMenu again to check what a second start reads back from FBData.dat,
 * username.dat, deck.dat and PlayerPrefs.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Login, the menu's panels, loading screens, deck, sound settings and the card scans.</summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// This is the raw reply from retrieve_global.php, an empty string when no player exists.
    /// </summary>
    static string Players() { return Send("retrieve_global.php"); }

    static bool Open(string panel)
    {
        // Buttons often share the name of the panel they open, so objects that have a Button
        // component are skipped. activeInHierarchy requires the panel's parents to be active as
        // well.
        return EngineHost.SceneObjects().Any(o => o.name == panel && o.activeInHierarchy && o.GetComponent<Button>() == null);
    }

    [Fact]
    public void Login()
    {
        StartAtMenu();
        // Right after the start the button does not exist yet, because loading comes first.
        Assert.False(Find("StartGameButton") != null);
        Assert.True(EngineHost.RunUntil(() => Find("StartGameButton") != null, 5));
        Assert.Equal("100%", TextOf("LoadingProgress1"));
        Click("StartGameButton");
        Assert.True(Open("Username"));

        // Clicking OK with an empty field only shows the notice; no player is created on the
        // server.
        Click("OK");
        EngineHost.Run(2);
        Assert.Equal("Username harus diisi", TextOf("UsernameNotif"));
        Assert.Equal("", Players());

        Find("InputUsername").GetComponent<InputField>().text = "Sari";
        Click("OK");
        Assert.True(EngineHost.RunUntil(() => Open("MainMenu"), 5));
        Assert.False(Open("Username"));
        Assert.Equal("Login Berhasil", TextOf("UsernameNotif"));
        // The first player inserted on an empty server gets id 1.
        Assert.Equal(1, FBData.idUser);
        // The stored record is a single string that ends with the name followed by an asterisk.
        Assert.Equal("1|0|0||0|0|0|0|0|Sari*", Players());
        Assert.True(File.Exists(Path.Combine(dataPath, "username.dat")));
        Assert.Contains("\"username\":\"Sari\"", File.ReadAllText(Path.Combine(dataPath, "FBData.dat")));

        // After a restart, the saved username is loaded within a frame, and the start button goes
        // straight to MainMenu without the Username panel.
        Restart();
        StartAtMenu();
        EngineHost.Frame();
        Assert.Equal("Sari", FBData.username);
        Assert.True(EngineHost.RunUntil(() => Find("StartGameButton") != null, 5));
        Click("StartGameButton");
        Assert.True(Open("MainMenu"));
        Assert.False(Open("Username"));

        Click("ScanTower");
        Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentScene == "ScanTower", 5));
        Click("Back");
        Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentScene == "Menu", 5));
        EngineHost.Frame();
        // The round trip to ScanTower and back must leave exactly one FBManager in the scene, not
        // a second copy.
        Assert.Single(EngineHost.SceneObjects(), o => o.name == "FBManager");
        Assert.Empty(Errors);
    }

    [Fact]
    public void LoginWhileTheServerAnswersAnError()
    {
        // The first pass enters a username. The second pass, after a restart, relies on the saved
        // name and never sees the Username panel.
        for (int start = 0; start < 2; start++)
        {
            if (start == 1) Restart();
            StartAtMenu();
            // Every request from here on is answered with an error text; the menu must still open
            // and log no errors.
            EngineHost.Serve("game-server.example", (path, fields) => "Connection failed");
            Assert.True(EngineHost.RunUntil(() => Find("StartGameButton") != null, 5));
            Click("StartGameButton");
            if (start == 0)
            {
                Find("InputUsername").GetComponent<InputField>().text = "Sari";
                Click("OK");
            }
            Assert.True(EngineHost.RunUntil(() => Open("MainMenu"), 5));
            EngineHost.Run(2);
            Assert.True(FBData.isLoggedIn && FBData.idUser == 0); // the id is asked for again at the next start
            Assert.Empty(Errors);
        }
    }

    [Fact]
    public void MenuPanels()
    {
        StartAtMenu();
        // ChangeScenes on the EventSystem holds the panel references and the back handlers called
        // below.
        var cs = Find("EventSystem").GetComponent<ChangeScenes>();
        // MainMenu is switched on directly, so this test skips the login.
        cs.MainMenu.SetActive(true);
        (string button, string opens)[] visits =
        {
            ("Deck", "Deck"), ("Setting", "Setting"), ("HallOfFame", "Hof"), ("Tutorial", "Tutorial"),
            ("Play", "ChooseMode"), ("Friends", "connectFBfriendList"),
        };
        // A button and the panel it opens can differ: HallOfFame opens Hof, and Friends opens the
        // connect prompt because no account is connected. Each assertion names the panel, so a
        // failure shows which one broke.
        foreach (var (button, opens) in visits)
        {
            Click(button);
            Assert.True(Open(opens), opens);
            Assert.False(Open("MainMenu"), opens);
            cs.BackToMainMenu();
            Assert.False(Open(opens), opens);
            Assert.True(Open("MainMenu"), opens);
        }

        Click("Setting");
        Click("Credits");
        Assert.True(Open("Credits") && !Open("Setting"));
        cs.BackToMainMenu();
        Click("Setting");
        cs.BackFromSetting();
        Assert.True(Open("MainMenu") && !Open("Setting"));
        Click("Play");
        Click("PlayFriend");
        // Without a connection, PlayFriend opens the ConnectFB prompt in place of ChooseMode.
        Assert.True(Open("ConnectFB") && !Open("ChooseMode"));
        // ChangeToChooseEnemy opens the opponent list directly, skipping the connect step.
        cs.ChangeToChooseEnemy();
        Assert.True(Open("GlobalAndFriend"));
        cs.BackFromEnemy();
        Assert.True(Open("ChooseMode") && !Open("GlobalAndFriend"));
        Click("LAN");
        Assert.True(Open("SearchingNetwork") && !Open("ChooseMode"));
        cs.BackFromSearching();
        Assert.True(Open("ChooseMode") && !Open("SearchingNetwork"));
        cs.DeckPopUp.SetActive(true);
        cs.BackFromDeckPopUp();
        Assert.False(cs.DeckPopUp.activeSelf);

        cs.BackToMainMenu();
        // Only the Exit click asks the engine to quit.
        Assert.False(EngineHost.QuitRequested);
        Click("Exit");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void UiAndToTheGameLoadTheirScenes()
    {
        // Each button in the menu scene loads its scene, and each Back returns to menu.
        Scenes.RegisterAll();
        EngineHost.LoadScene("menu");
        foreach (var (button, scene) in new[] { ("Handle", "handle"), ("Back", "menu"), ("Chatroom", "chatroom"), ("Back", "menu"), ("NetUsers", "netUsers") })
        {
            Click(button);
            EngineHost.Frame();
            Assert.Equal(scene, EngineHost.CurrentScene);
        }
        // netUsers stays for at least half a second and then switches to chatroom by itself within
        // one more second.
        EngineHost.Run(0.5f);
        Assert.Equal("netUsers", EngineHost.CurrentScene);
        Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentScene == "chatroom", 1));
        Click("Back");
        EngineHost.Frame();
        Click("Exit");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void LoadingScreens()
    {
        StartAtMenu();
        var bar = Find("EventSystem").GetComponent<loadingbar>();
        // The real-progress loader stays on Menu while the bar shows progress, and shows 30%
        // before the switch.
        bar.StartCoroutine(bar.LoadLevelWithRealProgress("ScanTower"));
        Assert.True(EngineHost.RunUntil(() => bar.progBar.value > 0, 2));
        Assert.Equal("Menu", EngineHost.CurrentScene);
        Assert.Equal("Loading 30%", bar.loadingText1.text);
        Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentScene == "ScanTower", 1));

        var next = Find("EventSystem").GetComponent<loadingbar>();
        // The loading-screen variant shows its background at once; after two frames it shows 30%
        // and a fill of 0.3, compared to three decimals.
        next.StartCoroutine(next.LoadLevelWithLoadingScreen("Menu"));
        Assert.True(next.loadingscreenbg.activeSelf);
        EngineHost.Frame();
        EngineHost.Frame();
        Assert.Equal("30%", next.loadingText2.text);
        Assert.Equal(0.3f, next.progressBar.fillAmount, 3);
        Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentScene == "Menu", 1));
    }

    [Fact]
    public void DeckShowsTheScannedCards()
    {
        // The given cards are scanned in order, in the single-player scan.
        ScanForSinglePlayer("2_rare", "4_common", "3_spesial");
        Click("Back");
        Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentScene == "Menu", 5));
        EngineHost.Frame();
        Find("EventSystem").GetComponent<ChangeScenes>().ChangeToDeck();
        // Only card images with no material count as owned; images that have a material set are
        // left out.
        string[] owned = Find("Canvas").GetComponentsInChildren<Image>(true)
            .Where(i => Scenes.CardNames.Contains(i.name) && i.material == null).Select(i => i.name).ToArray();
        // The order follows the Canvas hierarchy, not the scan order, so 4_common comes before
        // 2_rare.
        Assert.Equal(new[] { "4_common", "2_rare", "3_spesial" }, owned);

        Find("SAttackTab").GetComponent<Toggle>().isOn = true;
        Assert.True(Open("DeckSAttack"));
        Assert.False(Open("DeckChar") || Open("DeckTower"));
        Find("TowerTab").GetComponent<Toggle>().isOn = true;
        Assert.True(Open("DeckTower") && !Open("DeckSAttack"));
    }

    [Fact]
    public void SoundSettingsAreKept()
    {
        StartAtMenu();
        var menuSounds = Find("Audio").GetComponent<VolumeSave>();
        EngineHost.Frame();
        // Before anything is saved, the menu music plays at full volume.
        Assert.Equal(1f, menuSounds.BGM.volume);

        Find("EventSystem").GetComponent<ChangeScenes>().ChangeToSetting();
        EngineHost.Frame();
        var music = Find("BGMSlider").GetComponent<Slider>();
        var sound = Find("SoundSlider").GetComponent<Slider>();
        Assert.True(Find("BGMToggle").GetComponent<Toggle>().isOn);
        Assert.Equal(1f, music.value);
        music.value = 0.4f;
        sound.value = 0.7f;
        Find("BGMToggle").GetComponent<Toggle>().isOn = false;
        // Turning BGM off sets its slider to 0 and saves bgmIsOn as 0; turning it on again
        // restores the 0.4 set earlier.
        Assert.Equal(0f, music.value);
        Assert.Equal(0, PlayerPrefs.GetInt("bgmIsOn"));
        Find("BGMToggle").GetComponent<Toggle>().isOn = true;
        Assert.Equal(0.4f, music.value, 3);
        // BGM is left off so that the restart below has to read the off state back.
        Find("BGMToggle").GetComponent<Toggle>().isOn = false;

        Restart();
        StartAtMenu();
        EngineHost.Frame();
        menuSounds = Find("Audio").GetComponent<VolumeSave>();
        // After the restart the music stays muted, and the sound volume of 0.7 applies to menu
        // effects such as scanFail.
        Assert.Equal(0f, menuSounds.BGM.volume);
        Assert.Equal(0.7f, menuSounds.scanFail.volume, 3);
        // The game scene keeps its VolumeSave on the EventSystem; a tenth of a second lets it
        // apply the saved values.
        EngineHost.LoadScene("game");
        EngineHost.Run(0.1f);
        var inGame = Find("EventSystem").GetComponent<VolumeSave>();
        Assert.Equal(0f, inGame.BGM.volume);
        Assert.Equal(0.7f, inGame.cancel.volume, 3);
        EngineHost.LoadScene("Menu");
        EngineHost.Frame();
        Find("EventSystem").GetComponent<ChangeScenes>().ChangeToSetting();
        EngineHost.Frame();
        // The settings panel reads the saved state back, and turning BGM on still restores 0.4, so
        // the volume from before BGM was turned off survives a restart.
        Assert.False(Find("BGMToggle").GetComponent<Toggle>().isOn);
        Assert.Equal(0f, Find("BGMSlider").GetComponent<Slider>().value);
        Assert.Equal(0.7f, Find("SoundSlider").GetComponent<Slider>().value, 3);
        Assert.Equal(0.7f, PlayerPrefs.GetFloat("SoundVolume"), 3);
        Find("BGMToggle").GetComponent<Toggle>().isOn = true;
        Assert.Equal(0.4f, Find("BGMSlider").GetComponent<Slider>().value, 3);
    }

    [Fact]
    public void ScanningCharacterCards()
    {
        StartAtMenu();
        // The player record is created directly and its id set, so scans can be saved without
        // going through the login.
        FBData.idUser = int.Parse(Send("insert_ID.php", "nama", "Sari"));
        Find("EventSystem").GetComponent<ChangeScenes>().playalone();
        Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentScene == "ScanCharacter", 5));
        EngineHost.Frame();
        Assert.Equal("Scan karakter utamamu", TextOf("TextGuide"));

        (string card, string popup)[] scans =
        {
            ("5_spesial", ""),
            ("3_rare", "KARAKTER UTAMA TELAH AKTIF"),
            ("3_common", "KARAKTER INI TELAH DIGUNAKAN, SCAN KARTU LAIN"),
            ("8_common", "SCAN KARTU PROTEOS"),
            ("1_common", "GUARDIAN 1 TELAH AKTIF"),
            ("1_unique", ""),
            ("9_rare", "SCAN KARTU PROTEOS"),
            ("6_unique", "GUARDIAN 2 TELAH AKTIF"),
            ("2_spesial", " SPECIAL ATTACK TELAH AKTIF"),
        };
        // An empty expected popup means the scan set no text. The special attack is scanned before
        // any leader and gives no popup. 3_rare becomes the leader, and a second card of character
        // 3 is refused. 8_common and 9_rare ask for a Proteos card. 1_common and 6_unique become
        // the guardians; 1_unique gives no popup. 2_spesial sets the special attack.
        foreach (var (card, popup) in scans)
        {
            // The popup text is cleared first, so a scan that sets no text reads back as empty.
            Find("ScanScript").GetComponent<ScanScript>().popuptext.text = "";
            Scenes.Scan(card);
            Assert.Equal(popup, TextOf("PopUpText"));
            // OK is clicked only when a popup was shown, which dismisses it before the next scan.
            if (popup != "") Click("OK");
        }
        Assert.Equal((3, "rare", 1, 6, "unique", 2), (ScanScript.leader, ScanScript.leadertype, ScanScript.guardian1, ScanScript.guardian2, ScanScript.guardian2type, ScanScript.spesial));
        // The slot sprite name puts the type before the number, the reverse of the card name.
        Assert.Equal("rare_3", Find("CardSlot0").GetComponent<Image>().sprite.name);
        Assert.Equal("Tekan tombol continue \nuntuk mulai permainan", TextOf("TextGuide"));
        Assert.True(File.Exists(Path.Combine(dataPath, "deck.dat")));
        // Cards are kept in the order leader, guardian 1, guardian 2, special.
        Assert.Equal(new[] { "3_rare", "1_common", "6_unique", "2_spesial" }, ChangeScenes.cardname);

        Click("Continue");
        Assert.True(Open("Loading"));
        Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentScene == "game", 5));
        // Continue stores the chosen deck in the player's server record before the game scene
        // loads.
        Assert.Equal("1|1|2||3|1|6|2|1|Sari*", Players());

        Restart();
        // Rescan sets the leader and the special back to 0 and restores the empty carddef slot.
        ScanForSinglePlayer("4_common", "4_spesial");
        Assert.Equal(4, ScanScript.spesial);
        Click("Rescan");
        Assert.Equal((0, 0), (ScanScript.leader, ScanScript.spesial));
        Assert.Equal("carddef", Find("CardSlot0").GetComponent<Image>().sprite.name);
        // After 10_common, scanning 4_rare asks for a Viruzon card.
        Scenes.Scan("10_common");
        Scenes.Scan("4_rare");
        Assert.Equal("SCAN KARTU VIRUZON", TextOf("PopUpText"));
        Click("Back");
        Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentScene == "Menu", 5));
    }

    [Fact]
    public void ScanningTowerCards()
    {
        StartAtMenu();
        FBData.idUser = int.Parse(Send("insert_ID.php", "nama", "Sari"));
        Find("EventSystem").GetComponent<ChangeScenes>().ChangeToScanTower();
        Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentScene == "ScanTower", 5));
        EngineHost.Frame();
        // The prompt names the next level, one above the current tower level of 1.
        Assert.Equal("SCAN TOWER CARD LEVEL 2", TextOf("ScanText"));

        // A level 3 tower scanned out of order shows PopUp1 and leaves the level at 1.
        Scenes.Scan("3_tower");
        Assert.True(Open("PopUp1"));
        Assert.Equal(1, FBData.levelTower);
        Click("Close");

        Scenes.Scan("2_tower");
        Assert.True(Open("PopUp0"));
        Assert.Equal("TOWER LV. 2", TextOf("PopUpText"));
        Assert.Equal(2, FBData.levelTower);
        // While the popup is open, a further scan is ignored.
        Scenes.Scan("3_tower");
        Assert.Equal(2, FBData.levelTower);
        Click("Close");
        // Once the popup is closed, 3_tower raises the level to 3, and the new level is saved to
        // FBData.dat, deck.dat and the server.
        Scenes.Scan("3_tower");
        Assert.Equal(3, FBData.levelTower);
        Assert.Contains("\"levelTower\":3", File.ReadAllText(Path.Combine(dataPath, "FBData.dat")));
        Assert.True(File.Exists(Path.Combine(dataPath, "deck.dat")));
        Assert.Equal("1|1|0||0|0|0|0|3|Sari*", Players());
        Click("Close");
        EngineHost.Frame();
        Assert.Equal("SCAN TOWER CARD LEVEL 4", TextOf("ScanText"));

        // A card of the wrong kind shows a red popup naming its kind. While that popup is open,
        // even a valid 4_tower does not change the level.
        Scenes.Scan("1_spesial");
        Assert.Equal("KARTU YANG DISCAN SALAH!\nINI ADALAH KARTU SPECIAL ATTACK", TextOf("PopUpRedText"));
        Scenes.Scan("4_tower");
        Assert.Equal(3, FBData.levelTower);
        Click("Close");
        Scenes.Scan("7_common");
        Assert.Equal("KARTU YANG DISCAN SALAH!\nINI ADALAH KARTU KARAKTER", TextOf("PopUpRedText"));
        Assert.Equal(3, FBData.levelTower);
    }
}
