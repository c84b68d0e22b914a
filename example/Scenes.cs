/*
 * Builds each scene of the game in code and registers the builders by scene name with EngineHost.
 * Each builder creates GameObjects, adds the game's components and fills in their fields, so that
 * the scripts find everything by name, tag or reference. The small helpers Panel, Label, Img, Btn,
 * Tab and Effect make the named objects and wire button and toggle callbacks. Program drives the
 * built scenes through the public entry points Click, TextOf, Scan, Drag and OpenLobby, which
 * search EngineHost.SceneObjects or GameObject.Find by name. Objects must therefore keep the names
 * used here, or those lookups throw or miss.
 */
using System;
using System.Linq;
using EasyAR;
using GS;
using SnazzlebotTools.ENPCHealthBars;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// The scenes the example plays, built in code with the objects, components, prefabs and inspector
/// values that the scripts look up, reference or wire. Objects carry the names the scripts find
/// them by; panels are named after ChangeScenes' fields. Art is a blank placeholder.
/// </summary>
public static class Scenes
{
    /// <summary>The cards the trackers know: characters 1-12 of each rarity, specials 1-5, towers 2-5.</summary>
    public static readonly string[] CardNames = MakeCardNames();
    /// <summary>The special items, by ScanScript.spesial.</summary>
    public static readonly string[] Specials = { "", "healthpotion", "meteorraid", "darkpoison", "slowtrap", "frozentorn" };

    public static void RegisterAll()
    {
        // Each name maps to a builder that EngineHost calls when that scene loads. LoadScene can
        // only open names registered here.
        EngineHost.RegisterScene("Menu", Menu);
        EngineHost.RegisterScene("ScanCharacter", ScanCharacter);
        EngineHost.RegisterScene("game", Game);
        // The single-player and LAN battle scenes share one builder, so both get an identical
        // board.
        EngineHost.RegisterScene("game 1", Game);
        EngineHost.RegisterScene("ScanTower", ScanTower);
        EngineHost.RegisterScene("menu", LanMenu);
        EngineHost.RegisterScene("handle", HandleScene);
        EngineHost.RegisterScene("chatroom", Chatroom);
        // The netUsers scene holds only a ToTheGame object with its tothegame component.
        EngineHost.RegisterScene("netUsers", () => new GameObject("ToTheGame").AddComponent<tothegame>());
        // The Distributer prefab gets its tag here and is registered at Prefabs/distributer.
        // OpenLobby passes that path to the other phone's host, and OtherPhoneSays finds the
        // object by this tag.
        GameObject distributer = EngineHost.Prefab("distributer", typeof(Distributer), typeof(NetworkView));
        distributer.tag = "Distributer";
        EngineHost.RegisterResource("Prefabs/distributer", distributer);
        // The Imageplaceholder resource is a blank 1x1 sprite from Art.
        EngineHost.RegisterResource("Imageplaceholder", Art("Imageplaceholder"));
    }

    /// <summary>NetworkManagerCustom's own build: its connect scene is build index 0, its room 1.</summary>
    public static void RegisterDirect()
    {
        // These two scenes are registered only by RegisterDirect, apart from the main set.
        EngineHost.RegisterScene("Connect", Connect);
        // The Room scene is just a canvas with a DisconnectButton that has no listener attached
        // here.
        EngineHost.RegisterScene("Room", () => Panel("DisconnectButton", Panel("Canvas", null, true).transform, true).AddComponent<Button>());
    }

    /// <summary>
    /// MakeCardNames lists 36 characters, then 5 specials, then 4 towers, 45 names in all. Their
    /// order fixes the Target.Id values that Targets assigns. For example, "1_rare" is index 12 and
    /// gets Id 13.
    /// </summary>
    static string[] MakeCardNames()
    {
        var names = new System.Collections.Generic.List<string>();
        foreach (string type in new[] { "common", "rare", "unique" })
            for (int i = 1; i <= 12; i++) names.Add(i + "_" + type);
        for (int i = 1; i <= 5; i++) names.Add(i + "_spesial");
        for (int i = 2; i <= 5; i++) names.Add(i + "_tower");
        return names.ToArray();
    }

    // ---- Menu ------------------------------------------------------------------------------------

    public static void Menu()
    {
        // FBData and FBManager live on one object. Program's LogIn later reads FBData.idUser and
        // FBData.username as static fields.
        var fb = new GameObject("FBManager");
        fb.AddComponent<FBData>();
        fb.AddComponent<FBManager>();

        var es = new GameObject("EventSystem");
        // The ChangeScenes and InitFB components sit on the EventSystem object. Every panel field
        // of ChangeScenes is assigned below, before the scene's first frame runs.
        var cs = es.AddComponent<ChangeScenes>();
        var initFB = es.AddComponent<InitFB>();
        Loading(es);
        cs.eventSystem = es;
        // lvlexp holds the experience thresholds, doubling from 100 up to 3200.
        cs.lvlexp = new[] { 0, 100, 200, 400, 800, 1600, 3200 };
        // The per-character arrays have 13 entries so that character numbers 1 to 12 index them
        // directly. Every level starts at 1 and every experience value at 0.
        cs.charcommonexp2 = new int[13]; cs.charcommonlvl2 = Filled(13, 1);
        cs.charrareexp2 = new int[13]; cs.charrarelvl2 = Filled(13, 1);
        cs.charuniqueexp2 = new int[13]; cs.charuniquelvl2 = Filled(13, 1);

        var audio = new GameObject("Audio");
        // The Audio object's VolumeSave owns the BGM source that the Setting panel later shares.
        VolumeSave sounds = Sounds(audio, "LoadVolume");

        Transform canvas = Panel("Canvas", null, true).transform;

        GameObject start = Panel("LoadingAndStart", canvas, true);
        var dummy = start.AddComponent<DummyLoading>();
        dummy.LoadingBar = Panel("LoadingBar", start.transform, true);
        dummy.LoadingFill = Img("LoadingFill", dummy.LoadingBar.transform);
        // The loading bar starts empty.
        dummy.LoadingFill.fillAmount = 0f;
        dummy.LoadingProgress1 = Label("LoadingProgress1", dummy.LoadingBar.transform);
        dummy.LoadingProgress2 = Label("LoadingProgress2", dummy.LoadingBar.transform);
        dummy.StartGameButton = Btn("StartGameButton", start.transform, cs.ChangeToUsername);
        // The start button starts hidden. Program's LogIn waits until GameObject.Find can see it,
        // which happens only once it is active.
        dummy.StartGameButton.gameObject.SetActive(false);
        // DummyLoadingTime is the length of the dummy load that runs before the start button can
        // show.
        dummy.DummyLoadingTime = 3f;
        cs.LoadingAndStart = start;

        // Every menu panel below starts inactive, and only LoadingAndStart is shown at first.
        // ChangeScenes switches panels through these fields.
        cs.Username = Panel("Username", canvas, false);
        cs.inputusername = Panel("InputUsername", cs.Username.transform, true).AddComponent<InputField>();
        cs.usernamenotif = Label("UsernameNotif", cs.Username.transform);
        // Several scenes and panels have an OK or Back button. Click picks among them by name,
        // considering only the shown ones.
        Btn("OK", cs.Username.transform, cs.ChangeToMainMenu);

        cs.MainMenu = Panel("MainMenu", canvas, false);
        // The main menu buttons are wired to ChangeScenes methods, and each of those changes which
        // panel is shown.
        Btn("Play", cs.MainMenu.transform, cs.ChangeToChooseMode);
        Btn("Deck", cs.MainMenu.transform, cs.ChangeToDeck);
        Btn("Setting", cs.MainMenu.transform, cs.ChangeToSetting);
        Btn("HallOfFame", cs.MainMenu.transform, cs.ChangeToHof);
        Btn("Friends", cs.MainMenu.transform, cs.ChangeToConnectFBfriendList);
        Btn("Tutorial", cs.MainMenu.transform, cs.ChangeToTutorial);
        Btn("ScanTower", cs.MainMenu.transform, cs.ChangeToScanTower);
        Btn("Exit", cs.MainMenu.transform, cs.Exit);

        cs.Setting = Panel("Setting", canvas, false);
        // The Setting panel has its own VolumeSave, with a different invoked value from the Audio
        // object's.
        VolumeSave settings = cs.Setting.AddComponent<VolumeSave>();
        settings.invoked = "LoadVolumeStart";
        settings.BGMSlider = Panel("BGMSlider", cs.Setting.transform, true).AddComponent<Slider>();
        settings.buttoncancelSlider = Panel("SoundSlider", cs.Setting.transform, true).AddComponent<Slider>();
        settings.BGMToggle = Panel("BGMToggle", cs.Setting.transform, true).AddComponent<Toggle>();
        settings.buttoncancelToggle = Panel("SoundToggle", cs.Setting.transform, true).AddComponent<Toggle>();
        // The starting values are set before the listeners below are added, so setting them does
        // not fire VolumeChanged or the toggle handlers.
        settings.BGMSlider.value = settings.buttoncancelSlider.value = 1f;
        settings.BGMToggle.isOn = settings.buttoncancelToggle.isOn = true;
        settings.BGMSlider.onValueChanged.AddListener(v => settings.VolumeChanged());
        settings.buttoncancelSlider.onValueChanged.AddListener(v => settings.VolumeChanged());
        settings.BGMToggle.onValueChanged.AddListener(on => settings.VolumeToggledBGM());
        settings.buttoncancelToggle.onValueChanged.AddListener(on => settings.VolumeToggledSound());
        // The settings VolumeSave shares the Audio object's BGM source, so the Setting sliders act
        // on the same music source.
        settings.BGM = sounds.BGM;
        Btn("Credits", cs.Setting.transform, cs.ChangeToCredits);
        Btn("Back", cs.Setting.transform, cs.BackFromSetting);

        cs.Credits = Panel("Credits", canvas, false);
        Btn("Back", cs.Credits.transform, cs.BackToMainMenu);
        cs.Tutorial = Panel("Tutorial", canvas, false);
        Btn("Back", cs.Tutorial.transform, cs.BackToMainMenu);

        // The three deck tabs form one ToggleGroup. DeckChar starts shown, matching CharTab, the
        // only tab that starts on.
        cs.Deck = Panel("Deck", canvas, false);
        var gray = new Material("gray");
        var group = cs.Deck.AddComponent<ToggleGroup>();
        cs.DeckChar = Panel("DeckChar", cs.Deck.transform, true);
        cs.DeckSAttack = Panel("DeckSAttack", cs.Deck.transform, false);
        cs.DeckTower = Panel("DeckTower", cs.Deck.transform, false);
        cs.DeckCharActive = Tab("CharTab", cs.Deck.transform, group, true, cs.ToggleDeck);
        cs.DeckSAttackActive = Tab("SAttackTab", cs.Deck.transform, group, false, cs.ToggleDeck);
        cs.DeckTowerActive = Tab("TowerTab", cs.Deck.transform, group, false, cs.ToggleDeck);
        // carddeck holds one gray-material image per card, in CardNames order. Each image is
        // placed under the tab for its kind, chosen by the name's suffix.
        cs.carddeck = Array.ConvertAll(CardNames, name =>
        {
            Transform tab = name.EndsWith("_spesial") ? cs.DeckSAttack.transform : name.EndsWith("_tower") ? cs.DeckTower.transform : cs.DeckChar.transform;
            Image card = Img(name, tab);
            card.material = gray;
            return card.gameObject;
        });
        cs.DeckPopUp = Panel("DeckPopUp", cs.Deck.transform, false);
        Btn("Back", cs.Deck.transform, cs.BackToMainMenu);

        cs.ChooseMode = Panel("ChooseMode", canvas, false);
        Btn("PlayAlone", cs.ChooseMode.transform, cs.playalone);
        Btn("PlayFriend", cs.ChooseMode.transform, cs.ChangeToConnectFB);
        // The LAN button has no ChangeScenes method; it switches from ChooseMode straight to
        // SearchingNetwork.
        Btn("LAN", cs.ChooseMode.transform, () => { cs.ChooseMode.SetActive(false); cs.SearchingNetwork.SetActive(true); });
        Btn("Back", cs.ChooseMode.transform, cs.BackToMainMenu);

        cs.ConnectFB = Panel("ConnectFB", canvas, false);
        // The Connect button runs two listeners in the order they were added: FindGameObjects
        // first, then changeAndInitFB.
        Button connect = Btn("Connect", cs.ConnectFB.transform, initFB.FindGameObjects);
        connect.onClick.AddListener(initFB.changeAndInitFB);
        Btn("Back", cs.ConnectFB.transform, cs.BackToMainMenu);
        cs.connectFBfriendList = Panel("connectFBfriendList", canvas, false);
        Btn("Connect", cs.connectFBfriendList.transform, initFB.changeAndInitFBFriendsList);
        Btn("Back", cs.connectFBfriendList.transform, cs.BackToMainMenu);
        Panel("loading", canvas, false);

        cs.SearchingNetwork = Panel("SearchingNetwork", canvas, false);
        SearchingNetwork(cs);
        cs.Result = Panel("Result", canvas, false);

        // One FriendBar prefab is shared by the invite list, the hall of fame and the friends
        // list.
        GameObject bar = FriendBar();

        cs.GlobalAndFriend = Panel("GlobalAndFriend", canvas, false);
        var invites = cs.GlobalAndFriend.AddComponent<Invites>();
        // Teman gets a ToggleGroup and an Image, and is fetched back by name to add the Image.
        Panel("Teman", cs.GlobalAndFriend.transform, true).AddComponent<ToggleGroup>();
        cs.GlobalAndFriend.transform.Find("Teman").gameObject.AddComponent<Image>();
        // The global invite list starts shown and the friends list hidden, matching GlobalTab
        // starting on.
        invites.globalHof = Panel("GlobalInvite", cs.GlobalAndFriend.transform, true);
        Panel("ContentInviteGlobal", invites.globalHof.transform, true);
        invites.friendsHof = Panel("FriendsInvite", cs.GlobalAndFriend.transform, false);
        invites.friendsParent = Panel("ContentInviteFriends", invites.friendsHof.transform, true);
        var inviteTabs = cs.GlobalAndFriend.AddComponent<ToggleGroup>();
        invites.globalToggle = Tab("GlobalTab", cs.GlobalAndFriend.transform, inviteTabs, true, invites.ToggleDeck);
        invites.friendsToggle = Tab("FriendsTab", cs.GlobalAndFriend.transform, inviteTabs, false, invites.ToggleDeck);
        invites.friendBar = bar;
        // Play in this panel starts the same single-player game as PlayAlone.
        Btn("Play", cs.GlobalAndFriend.transform, cs.playalone);
        Btn("Back", cs.GlobalAndFriend.transform, cs.BackFromEnemy);

        cs.Hof = Panel("Hof", canvas, false);
        // The leaderboard panel mirrors the invite panel: a global list shown, a friends list
        // hidden, and two tabs in one group.
        var hof = cs.Hof.AddComponent<leaderboard>();
        hof.globalHof = Panel("GlobalHoF", cs.Hof.transform, true);
        Panel("ContentHoFGlobal", hof.globalHof.transform, true);
        hof.friendsHof = Panel("FriendsHoF", cs.Hof.transform, false);
        hof.friendsParent = Panel("ContentHoFFriends", hof.friendsHof.transform, true);
        var hofTabs = cs.Hof.AddComponent<ToggleGroup>();
        hof.globalToggle = Tab("GlobalTab", cs.Hof.transform, hofTabs, true, hof.ToggleDeck);
        hof.friendsToggle = Tab("FriendsTab", cs.Hof.transform, hofTabs, false, hof.ToggleDeck);
        hof.friendBar = bar;
        Btn("Back", cs.Hof.transform, cs.BackToMainMenu);

        cs.Friends = Panel("Friends", canvas, false);
        // The friends list fills ContentFriendsList with copies of the shared FriendBar.
        var friends = cs.Friends.AddComponent<loadfriendslist>();
        friends.friendsParent = Panel("ContentFriendsList", cs.Friends.transform, true);
        friends.friendBar = bar;
        Btn("Back", cs.Friends.transform, cs.BackToMainMenu);
    }

    /// <summary>The LAN search: NetworkManagerEL hosts or joins, then opens the lobby, whose buttons start the card scan.</summary>
    static void SearchingNetwork(ChangeScenes cs)
    {
        // NetworkPanel returns the manager and its parts in a fixed order. The deconstruction
        // order here must match that return order, or texts and buttons would land in the wrong
        // fields.
        var (lan, message, count, list, client, server, connect) = NetworkPanel<NetworkManagerEL>(cs.SearchingNetwork.transform);
        lan.NetworkPanel_Message = message; lan.ClientCountShow = count; lan.ScanShowList = list;
        lan.StartClientBTN = client; lan.StartServerBTN = server; lan.ConnectToNetworkBTN = connect;
        client.onClick.AddListener(lan.StartClient); server.onClick.AddListener(lan.StartServer); connect.onClick.AddListener(lan.connect);
        // The dropdown of networks found starts hidden.
        lan.dropdownGO = list.gameObject;
        lan.dropdownGO.SetActive(false);
        // The CreateServer panel starts hidden. OpenLobby's host path waits for it to become
        // active after StartServer.
        lan.createserver = Panel("CreateServer", lan.transform, false);
        // ServerName is the label that Program reads for the hotspot name once the lobby opens.
        lan.namaserver = Label("ServerName", lan.createserver.transform);

        // The lobby's network manager, kept across scenes, with this phone's player for the battle.
        lan.rede = new GameObject("rede");
        // The network manager gets the player prefab, whose ExamplePlayerScript Program calls on
        // during the battle.
        lan.rede.AddComponent<NetworkManager>().playerPrefab = PlayerPrefab();
        lan.rede.AddComponent<CaptainsMess>();
        // The lobby starts hidden. OpenLobby reports success only once it is active.
        lan.lobby = Panel("Lobby", cs.SearchingNetwork.transform, false);
        // PlayLAN in the lobby is what Program presses to go on to the card scan.
        Btn("PlayLAN", lan.lobby.transform, cs.ChangeToSearching);
        var start = lan.lobby.AddComponent<startnetwork>();
        // startnetwork shares the scene's event system object with ChangeScenes.
        start.eventSystem = cs.eventSystem;
        Btn("Server", lan.lobby.transform, start.server);
        Btn("Client", lan.lobby.transform, start.client);
        Btn("Back", cs.SearchingNetwork.transform, cs.BackFromSearching);
    }

    /// <summary>A LAN manager's panel, tagged GameController for the Distributer: its animator, texts, the networks found and its buttons.</summary>
    static (T, Text, Text, Dropdown, Button, Button, Button) NetworkPanel<T>(Transform parent) where T : MonoBehaviour
    {
        // The tag is set on the panel itself, the object that the Distributer looks for.
        GameObject go = Panel("NetworkManager", parent, true);
        go.tag = "GameController";
        go.AddComponent<Animator>();
        var list = Panel("Networks", go.transform, true).AddComponent<Dropdown>();
        // Caption is the dropdown's caption text, which Program reads as the joined network's
        // name.
        list.captionText = Label("Caption", list.transform);
        // ConnectNetwork starts hidden. OpenLobby's client path waits for it to become active
        // before pressing it.
        Button connect = Panel("ConnectNetwork", go.transform, false).AddComponent<Button>();
        // Tuple elements are evaluated left to right, so T is added to the panel before the
        // Message and Count labels are created.
        return (go.AddComponent<T>(), Label("Message", go.transform), Label("Count", go.transform), list,
            Panel("StartClient", go.transform, true).AddComponent<Button>(), Panel("StartServer", go.transform, true).AddComponent<Button>(), connect);
    }

    /// <summary>
    /// From the mode panel, the LAN search: hosts, the other phone joining and saying ready, or joins
    /// the other phone's hotspot and match; true when the lobby opened.
    /// </summary>
    public static bool OpenLobby(bool host)
    {
        // Click finds only shown buttons, so the mode panel with its LAN button must already be
        // open.
        Click("LAN");
        EngineHost.Frame();
        // GameObject.Find returns only active objects, so the NetworkManager panel must be shown,
        // which the frame after the LAN click makes sure of.
        var lan = GameObject.Find("NetworkManager").GetComponent<NetworkManagerEL>();
        if (host)
        {
            // Host path: start the server, then wait for the CreateServer panel before the other
            // phone joins. The 1.5-unit run gives the join time to settle before the ready message
            // is sent.
            Click("StartServer");
            // Each wait returns false as soon as it times out, so a stalled step stops OpenLobby
            // without pressing further buttons.
            if (!EngineHost.RunUntil(() => lan.createserver.activeSelf, 10)) return false;
            OtherPhone.Joins();
            EngineHost.Run(1.5f);
            OtherPhoneSays("ready");
        }
        else
        {
            // The other phone's hotspot comes in range, and it hosts the match behind it, with its Distributer.
            com.pgbrain.easylan.HotSpotSection.InRange("proteos_kingdom42", "proteoskingdom");
            // The other phone hosts with the same Prefabs/distributer resource that RegisterAll
            // registers.
            OtherPhone.Hosts("proteos_kingdom42", 25000, "Prefabs/distributer");
            Click("StartClient");
            if (!EngineHost.RunUntil(() => lan.ConnectToNetworkBTN.gameObject.activeSelf, 10)) return false;
            Click("ConnectNetwork");
        }
        // The lobby gets up to 15 to open after either path.
        return EngineHost.RunUntil(() => lan.lobby.activeSelf, 15);
    }

    /// <summary>The other phone passes a message through the networked Distributer.</summary>
    public static void OtherPhoneSays(string text)
    {
        // The message goes out as an RPC to DistributeMessage on the Distributer's NetworkView. A
        // Distributer-tagged object must already be in the scene, or FindGameObjectWithTag finds
        // nothing.
        OtherPhone.SendsRPC(GameObject.FindGameObjectWithTag("Distributer").GetComponent<NetworkView>().viewID, "DistributeMessage", text);
    }

    /// <summary>The player object of a network match.</summary>
    static GameObject PlayerPrefab() { return EngineHost.Prefab("Player", typeof(ExamplePlayerScript)); }

    // ---- the LAN tools' scenes -------------------------------------------------------------------

    /// <summary>"menu": ui's buttons to the phone's network controls, the chat and the network users.</summary>
    public static void LanMenu()
    {
        Transform canvas = Panel("Canvas", null, true).transform;
        // The ui component lives on the canvas, and its methods load the other LAN scenes.
        var screen = canvas.gameObject.AddComponent<ui>();
        Btn("Handle", canvas, screen.LoadHandlescene);
        Btn("Chatroom", canvas, screen.LoadChatroom);
        Btn("NetUsers", canvas, screen.LoadSamplescene);
        Btn("Exit", canvas, screen.exit);
    }

    public static void HandleScene()
    {
        Transform canvas = Panel("Canvas", null, true).transform;
        var handle = canvas.gameObject.AddComponent<Handle>();
        // Each button calls a Handle method directly; no panel switching happens in this scene.
        Btn("WifiOn", canvas, handle.turnWifiOn);
        Btn("WifiOff", canvas, handle.turnWifiOff);
        Btn("HotSpotOn", canvas, handle.TurnOnHotSpot);
        Btn("HotSpotOff", canvas, handle.turnApOff);
        Btn("Data", canvas, handle.ToggleData);
        Btn("Scan", canvas, handle.Scan);
        // The Back button adds its own ui component just to reach LoadMainMenue.
        Btn("Back", canvas, canvas.gameObject.AddComponent<ui>().LoadMainMenue);
    }

    public static void Chatroom()
    {
        Transform canvas = Panel("Canvas", null, true).transform;
        // The chatroom reuses NetworkPanel with NetworkManager0, wired the same way as the LAN
        // search.
        var (chat, message, count, list, client, server, connect) = NetworkPanel<NetworkManager0>(canvas);
        chat.NetworkPanel_Message = message; chat.ClientCountShow = count; chat.ScanShowList = list;
        chat.StartClientBTN = client; chat.StartServerBTN = server; chat.ConnectToNetworkBTN = connect;
        client.onClick.AddListener(chat.StartClient); server.onClick.AddListener(chat.StartServer); connect.onClick.AddListener(chat.connect);
        // The chat panel starts hidden. Send passes the input to the Distributer through
        // SendMessageToDistributer.
        chat.ChatPanel = Panel("ChatPanel", canvas, false);
        chat.ChatBox = Label("ChatBox", chat.ChatPanel.transform);
        chat.InputBox = Panel("Input", chat.ChatPanel.transform, true).AddComponent<InputField>();
        Btn("Send", chat.ChatPanel.transform, chat.SendMessageToDistributer);
        Btn("Back", canvas, canvas.gameObject.AddComponent<ui>().LoadMainMenue);
    }

    /// <summary>NetworkManagerCustom's connect scene; the manager, kept across scenes, is made with the first.</summary>
    public static void Connect()
    {
        // The NetworkManagerCustom is created only when no NetworkManager singleton exists. A
        // later visit to Connect reuses the kept manager instead of adding a second one.
        if (NetworkManager.singleton == null) new GameObject("NetworkManager").AddComponent<NetworkManagerCustom>().playerPrefab = PlayerPrefab();
        Transform canvas = Panel("Canvas", null, true).transform;
        Panel("ButtonStartHost", canvas, true).AddComponent<Button>();
        Panel("ButtonJoinGame", canvas, true).AddComponent<Button>();
        // The IP address field gets a child label named Text.
        Label("Text", Panel("InputFieldIPAddress", canvas, true).AddComponent<InputField>().transform);
    }

    /// <summary>A player's bar in the lists: PilihTeman with its texts, picture and pick toggle.</summary>
    static GameObject FriendBar()
    {
        // The bar is a prefab that the lists copy, with a RectTransform for UI layout.
        GameObject bar = EngineHost.Prefab("FriendBar", typeof(RectTransform));
        var pick = bar.AddComponent<PilihTeman>();
        Img("PP", bar.transform);
        pick.usernametext = Label("Username", bar.transform);
        pick.pointext = Label("Poin", bar.transform);
        pick.level = Label("Level", bar.transform);
        pick.ranktext = Label("Rank", bar.transform);
        pick.pilih = Panel("Pilih", bar.transform, true).AddComponent<Toggle>();
        // The toggle callback is added as a persistent listener, which Unity serializes, so copies
        // made from the prefab keep it. A listener added with AddListener would not carry over to
        // the copies.
        UnityEventTools.AddVoidPersistentListener(pick.pilih.onValueChanged, pick.clicked);
        return bar;
    }

    /// <summary>The loading screen and its loadingbar on the scene's event system.</summary>
    static loadingbar Loading(GameObject eventSystem)
    {
        var lb = eventSystem.AddComponent<loadingbar>();
        // The loading screen is a root object outside the canvas and starts hidden. Its bar, texts
        // and slider are children of it.
        lb.loadingscreenbg = Panel("LoadingScreen", null, false);
        lb.progressBar = Img("ProgressBar", lb.loadingscreenbg.transform);
        lb.loadingText1 = Label("LoadingText1", lb.loadingscreenbg.transform);
        lb.loadingText2 = Label("LoadingText2", lb.loadingscreenbg.transform);
        lb.progBar = Panel("ProgressSlider", lb.loadingscreenbg.transform, true).AddComponent<Slider>();
        return lb;
    }

    static VolumeSave Sounds(GameObject holder, string invoked)
    {
        // One holder carries all five audio sources. The invoked value differs by scene:
        // LoadVolume here and in the scan scenes, LoadVolumeInGame in the battle.
        var vs = holder.AddComponent<VolumeSave>();
        vs.invoked = invoked;
        vs.BGM = holder.AddComponent<AudioSource>();
        vs.buton = holder.AddComponent<AudioSource>();
        vs.cancel = holder.AddComponent<AudioSource>();
        vs.scanSuccess = holder.AddComponent<AudioSource>();
        vs.scanFail = holder.AddComponent<AudioSource>();
        return vs;
    }

    // ---- card scans --------------------------------------------------------------------------------

    public static void ScanCharacter()
    {
        var es = new GameObject("EventSystem");
        Loading(es);
        VolumeSave sounds = Sounds(new GameObject("Audio"), "LoadVolume");
        Transform canvas = Panel("Canvas", null, true).transform;

        var go = new GameObject("ScanScript");
        var scan = go.AddComponent<ScanScript>();
        // ScanScript gets the scene's event system and the success and fail sounds from this
        // scene's own Audio holder.
        scan.eventSystem = es;
        scan.scanSuccess = sounds.scanSuccess;
        scan.scanFail = sounds.scanFail;
        scan.text_guide = Label("TextGuide", canvas);
        // The pop-up starts hidden. Its OK button calls tombolok, which Program presses after each
        // scan.
        scan.popupaktif = Panel("PopUp", canvas, false);
        scan.popuptext = Label("PopUpText", scan.popupaktif.transform);
        Btn("OK", scan.popupaktif.transform, scan.tombolok);
        // Continue, the button Program presses after the last scan, is kept as scan.tombol.
        scan.tombol = Btn("Continue", canvas, scan.continuebutton).gameObject;
        Btn("Rescan", canvas, scan.rescan);
        Btn("Back", canvas, scan.tombolback);
        scan.loading = Panel("Loading", canvas, false);
        // There are four card slots, one for each card Program scans: leader, two guardians and
        // the special.
        scan.cardsot = new GameObject[4];
        for (int i = 0; i < 4; i++) scan.cardsot[i] = Img("CardSlot" + i, canvas).gameObject;
        scan.carddef = Art("carddef");
        // The character art arrays have 13 entries and the special arts 6, so card numbers index
        // them directly and index 0 stays unused.
        scan.cardcommon = Arts("common", 13);
        scan.cardrare = Arts("rare", 13);
        scan.cardunique = Arts("unique", 13);
        scan.specialattack = Arts("spesial", 6);
        // Every card target in the tracker points back at the ScanScript object.
        Targets(t => t.scanscript = go);
    }

    public static void ScanTower()
    {
        var es = new GameObject("EventSystem");
        Loading(es);
        VolumeSave sounds = Sounds(new GameObject("Audio"), "LoadVolume");
        Transform canvas = Panel("Canvas", null, true).transform;

        var go = new GameObject("TowerScanScript");
        var scan = go.AddComponent<TowerScanScript>();
        // scanable starts true, so towers can be scanned as soon as the scene loads.
        scan.scanable = true;
        scan.eventSystem = es;
        scan.scanSuccess = sounds.scanSuccess;
        scan.scanFail = sounds.scanFail;
        scan.scan = Label("ScanText", canvas);
        scan.popupaktif = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // popup copies the loop variable for the lambda. Capturing i directly would give every
            // Close button the final value 3, out of range for three pop-ups.
            int popup = i;
            scan.popupaktif[i] = Panel("PopUp" + i, canvas, false);
            Btn("Close", scan.popupaktif[i].transform, () => scan.tutupPopUp(popup));
        }
        // The normal pop-up text and card image belong to pop-up 0, and the red text to pop-up 2.
        scan.popuptext = Label("PopUpText", scan.popupaktif[0].transform);
        scan.kartu = Img("Kartu", scan.popupaktif[0].transform).gameObject;
        scan.textpopupmerah = Label("PopUpRedText", scan.popupaktif[2].transform);
        // There are four tower arts, one each for towers 2 to 5.
        scan.gambarKartu = Arts("tower", 4);
        scan.tombol = Panel("Tombol", canvas, false);
        Btn("Back", canvas, scan.tombolback);
        // The tower scan uses the same full set of targets, wired to the TowerScanScript object
        // instead.
        Targets(t => t.towerscanscript = go);
    }

    /// <summary>One image target for every card the tracker knows, named as its marker.</summary>
    static void Targets(Action<EasyImageTargetBehaviour> wire)
    {
        // All targets sit under one ImageTracker object, each named after its card, so Scan can
        // find them with GameObject.Find.
        Transform tracker = new GameObject("ImageTracker").transform;
        foreach (string name in CardNames)
        {
            var target = new GameObject(name);
            target.transform.SetParent(tracker);
            var behaviour = target.AddComponent<EasyImageTargetBehaviour>();
            behaviour.Target.Name = name;
            // Id is the card's position in CardNames plus one, so Ids run from 1 to 45 with no
            // zero. This matches the order set by MakeCardNames.
            behaviour.Target.Id = Array.IndexOf(CardNames, name) + 1;
            wire(behaviour);
        }
    }

    /// <summary>Makes the camera see the card with that marker name, then lose it; false when the tracker knows no such card.</summary>
    public static bool Scan(string cardName)
    {
        // GameObject.Find sees only active objects. The target must be in the loaded scan scene,
        // and not be a same-named object from another scene.
        GameObject target = GameObject.Find(cardName);
        var behaviour = target != null ? target.GetComponent<EasyImageTargetBehaviour>() : null;
        if (behaviour == null) return false;
        // Found followed by Lost makes one complete sighting. The scan script reacts to the
        // sighting, and its pop-up then waits for OK.
        behaviour.Found();
        behaviour.Lost();
        return true;
    }

    // ---- the battle --------------------------------------------------------------------------------

    public static void Game()
    {
        // The camera is tagged MainCamera and placed 100 above the board.
        var camera = new GameObject("Camera", typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 100, 0);

        var es = new GameObject("EventSystem");
        var gs = es.AddComponent<GameScript>();
        Loading(es);
        es.AddComponent<Handle>();
        Sounds(es, "LoadVolumeInGame");
        gs.eventSystem = es;
        // The 3-unit guide time is why Program runs 3.5 before pressing NonAR.
        gs.guide_timer = 3f;

        Transform canvas = Panel("Canvas", null, true).transform;
        gs.guideUI = Panel("Guide", canvas, true);
        gs.time = Label("Time", canvas);
        gs.countdownUI = Panel("Countdown", canvas, true);
        gs.counttostart = Label("CountToStart", gs.countdownUI.transform);
        gs.arahkan = Panel("ArahkanKamera", canvas, true);
        // NonAR is kept as a variable because the image target's artombol field needs its
        // GameObject below.
        Button nonAR = Btn("NonAR", canvas, gs.nonar);
        Btn("Pause", canvas, gs.pause);
        gs.pauseUI = Panel("PauseMenu", canvas, false);
        Btn("Resume", gs.pauseUI.transform, gs.resume);
        gs.winUI = Panel("Win", canvas, false);
        gs.loseUI = Panel("Lose", canvas, false);
        gs.timesupUI = Panel("TimesUp", canvas, false);
        // The result panel starts hidden, and Program waits for it to be shown. Its labels are
        // read by name through TextOf.
        gs.result = Panel("ResultPanel", canvas, false);
        Transform result = gs.result.transform;
        gs.multiplayerpointtext = Label("MultiplayerPoint", result);
        gs.experiencetext = Label("Experience", result);
        gs.gamescoreUI = Label("GameScore", result);
        gs.totalscoreUI = Label("TotalScore", result);
        gs.levelUI = Label("Level", result);
        gs.expbar = Panel("ExpBar", result, true).AddComponent<Slider>();
        gs.cardleader = Img("CardLeader", result).gameObject;
        Btn("Home", result, gs.home);
        Btn("Replay", result, gs.replay);

        var land = new GameObject("land", typeof(Collider));
        land.transform.position = new Vector3(0, -0.1f, 0);
        // The land box is 0.2 thick and centred at y -0.1, so its top face is at y 0. It spans x
        // from -50 to 50 and z from -100 to 100, which covers every spot and tower placed below.
        land.GetComponent<Collider>().size = new Vector3(100, 0.2f, 200);
        gs.holder = new GameObject("Holder");

        // The board image target carries references to the game script, the aim-the-camera panel
        // and the NonAR button.
        var target = new GameObject("ImageTarget");
        var ar = target.AddComponent<EasyImageTargetBehaviour>();
        ar.Target.Name = "board";
        ar.gamescript = es;
        ar.popup_arahkan_kamera = gs.arahkan;
        ar.artombol = nonAR.gameObject;

        var board = new GameObject("GameManager");
        // The GameManager starts inactive and its GM disabled. It sits under the image target,
        // which holds it as GM.
        board.SetActive(false);
        board.transform.SetParent(target.transform);
        ar.GM = board;
        gs.GameManager = board;
        var gm = board.AddComponent<GM>();
        gm.enabled = false;
        // The spawn points are at z -80 and 80, at the two ends of the land.
        gm.spawnpoint1 = Spot("spawnpoint1", board.transform, -80);
        gm.spawnpoint2 = Spot("spawnpoint2", board.transform, 80);
        // The Proteos towers are on the negative z half and the Viruzon towers on the positive
        // half.
        gm.proteostower = Towers("ProteosTower", board.transform, -1);
        gm.viruzontower = Towers("ViruzonTower", board.transform, 1);
        // The two red zones, at z 40 and -40, start hidden.
        gm.redzone = new[] { Spot("redzone", board.transform, 40), Spot("redzone", board.transform, -40) };
        foreach (GameObject zone in gm.redzone) zone.SetActive(false);
        gm.enemyfriend = new GameObject[2];
        gm.prefabaura = EngineHost.Prefab("Aura");
        // The character and card-art arrays have 13 entries each, so character numbers 1 to 12
        // index them directly.
        gm.chars = Characters("common");
        gm.charsrare = Characters("rare");
        gm.charsunique = Characters("unique");
        gm.cardsprite = Arts("common", 13);
        gm.cardraresprite = Arts("rare", 13);
        gm.cardsuniqueprite = Arts("unique", 13);
        gm.spesialcard = Arts("spesial", 6);
        gm.spesialitem = new GameObject[6];
        // Special items fill entries 1 to 5, by Specials index, and entry 0 stays empty.
        for (int i = 1; i < 6; i++) gm.spesialitem[i] = SpecialItem(Specials[i]);
        gm.cardspots = new GameObject[3];
        // The three card spots are canvas panels, where hand cards from the card prefab are
        // placed.
        for (int i = 0; i < 3; i++) gm.cardspots[i] = Panel("CardSpot" + i, canvas, true);
        gm.card = Card();
    }

    static GameObject Spot(string name, Transform parent, float z)
    {
        var spot = new GameObject(name);
        spot.transform.SetParent(parent);
        // The position is set after parenting and is a world position, at x 0 and y 0.
        spot.transform.position = new Vector3(0, 0, z);
        return spot;
    }

    /// <summary>A side's two towers and its main tower (the last), named with their index.</summary>
    static GameObject[] Towers(string name, Transform parent, int side)
    {
        var towers = new GameObject[3];
        // One bullet prefab, with a Rigidbody, is shared by all three towers of the side.
        GameObject bullet = EngineHost.Prefab("Bullet");
        bullet.AddComponent<Rigidbody>();
        for (int i = 0; i < 3; i++)
        {
            bool main = i == 2;
            var tower = new GameObject(name + "_" + i, typeof(Collider), typeof(Animator), typeof(ENPCHealthBar), typeof(NetworkAnimator));
            tower.transform.SetParent(parent);
            // For side -1, for example, tower 0 stands at (-25, 0, -50), tower 1 at (25, 0, -50)
            // and the main tower 2 at (0, 0, -75).
            tower.transform.position = main ? new Vector3(0, 0, 75 * side) : new Vector3(i == 0 ? -25 : 25, 0, 50 * side);
            tower.GetComponent<Collider>().size = new Vector3(6, 10, 6);
            var ts = tower.AddComponent<TowerScript>();
            ts.towerutama = main;
            // The main tower has 600 hp and the other two 500. All three hit for 15.
            ts.hp = main ? 600 : 500;
            ts.attack = 15;
            ts.bulletprefab = bullet;
            ts.bulletSpawn = new[] { Spot("BulletSpawn1", tower.transform, tower.transform.position.z).transform, Spot("BulletSpawn2", tower.transform, tower.transform.position.z).transform };
            ts.canon = Spot("Canon", tower.transform, tower.transform.position.z);
            ts.redzone = Spot("TowerZone", tower.transform, tower.transform.position.z);
            // The destroyed effect and the attack effect are hidden children of the tower.
            ts.effect = Effect("Hancur", tower.transform);
            ts.attack_effect = Effect("AttackEffect", tower.transform);
            towers[i] = tower;
        }
        return towers;
    }

    /// <summary>Character prefabs 1-12 (index 0 unused): each can be led (movechar) or run by the computer (AIScript).</summary>
    static GameObject[] Characters(string rarity)
    {
        var chars = new GameObject[13];
        // bonus adds nothing for common, 10 for rare and 20 for unique.
        int bonus = rarity == "common" ? 0 : rarity == "rare" ? 10 : 20;
        for (int i = 1; i <= 12; i++)
        {
            GameObject c = EngineHost.Prefab("char" + i + "_" + rarity, typeof(Collider), typeof(NavMeshAgent), typeof(Animator), typeof(ENPCHealthBar), typeof(NetworkAnimator));
            c.GetComponent<Collider>().size = new Vector3(2, 4, 2);
            c.GetComponent<NavMeshAgent>().speed = 10f;
            c.GetComponent<NavMeshAgent>().stoppingDistance = 1f;
            GameObject[] effect = { Effect("Effect1", c.transform), Effect("Effect2", c.transform) };
            var mc = c.AddComponent<movechar>();
            // movechar and AIScript both start disabled.
            mc.enabled = false;
            // For example, rare character 3 gets movechar hp 900 + 60 + 100 = 1060 and attacks 60
            // + 15 + 10 = 85. Its AIScript gets hp 400 + 60 + 100 = 560 and attack 30 + 9 + 10 =
            // 49.
            mc.hp = 900 + 20 * i + 10 * bonus;
            mc.attacks = 60 + 5 * i + bonus;
            mc.radius = 8f;
            // movechar targets objects tagged enemy and enemyTower.
            mc.tagenemy = "enemy";
            mc.tagenemytower = "enemyTower";
            mc.effect = effect;
            var ai = c.AddComponent<AIScript>();
            ai.enabled = false;
            ai.hp = 400 + 20 * i + 10 * bonus;
            ai.attack = 30 + 3 * i + bonus;
            ai.radius = 6f;
            ai.findradius = 30f;
            ai.friends = new GameObject[2];
            // movechar and AIScript share the same two effect objects.
            ai.effect = effect;
            chars[i] = c;
        }
        return chars;
    }

    static GameObject SpecialItem(string name)
    {
        GameObject item = EngineHost.Prefab(name);
        // Every special item is tagged allySA and starts with its spesialskill disabled. The
        // skill's name is the Specials entry.
        item.tag = "allySA";
        var skill = item.AddComponent<spesialskill>();
        skill.enabled = false;
        skill.nama_skill = name;
        skill.distance = 25;
        skill.hpeffect = Effect("Effect", item.transform);
        return item;
    }

    /// <summary>The hand card: a guardian (DragHandler) or, switched over by GM, the special card (healpotion).</summary>
    static GameObject Card()
    {
        GameObject card = EngineHost.Prefab("Card", typeof(RectTransform));
        card.AddComponent<Image>();
        var gray = new Material("gray");
        var cooldown = Img("Cooldown", card.transform).gameObject;
        // The DragHandler starts enabled and the healpotion disabled. Program relies on this when
        // it picks hand cards by their enabled component.
        var drag = card.AddComponent<DragHandler>();
        drag.cooldownUI = cooldown;
        drag.gray = gray;
        var potion = card.AddComponent<healpotion>();
        potion.enabled = false;
        // Both card behaviours share one cooldown image and one gray material.
        potion.cooldownUI = cooldown;
        potion.gray = gray;
        potion.prefabchar = EngineHost.Prefab("SkillArea");
        potion.prefabchar2 = EngineHost.Prefab("PoisonArea");
        return card;
    }

    /// <summary>The text of the scene's Text object of that name, shown or not.</summary>
    public static string TextOf(string name)
    {
        // First throws when no object of that name with a Text exists in the scene.
        return EngineHost.SceneObjects().First(o => o.name == name && o.GetComponent<Text>() != null).GetComponent<Text>().text;
    }

    /// <summary>Presses the shown button of that name (the last one, when panels share a name).</summary>
    public static void Click(string name)
    {
        // Last picks the last match in SceneObjects order. For example, the Menu scene has several
        // Back buttons, but only the shown one can match. The call throws when none is shown.
        EngineHost.SceneObjects().Last(o => o.name == name && o.activeInHierarchy && o.GetComponent<Button>() != null)
            .GetComponent<Button>().onClick.Invoke();
    }

    /// <summary>Drags a hand card from its slot to world x, z and lets go there, over the UI or not.</summary>
    public static void Drag(MonoBehaviour card, float x, float z, bool releaseOverUI = false)
    {
        // One PointerEventData is passed through begin, drag and end, in the same order Unity's
        // event system uses.
        var data = new PointerEventData(EventSystem.current);
        // The drag starts at 0, 0 with the third argument true, the pointer over the UI at the
        // card slot.
        EngineHost.Pointer(0, 0, true);
        ((IBeginDragHandler)card).OnBeginDrag(data);
        EngineHost.Pointer(x, z);
        ((IDragHandler)card).OnDrag(data);
        // The release point is the drop point. releaseOverUI sets whether the pointer is over the
        // UI when the card is let go.
        EngineHost.Pointer(x, z, releaseOverUI);
        ((IEndDragHandler)card).OnEndDrag(data);
    }

    // ---- building blocks ---------------------------------------------------------------------------

    static GameObject Panel(string name, Transform parent, bool active)
    {
        var go = new GameObject(name, typeof(RectTransform));
        // A null parent makes a root object. A child of an inactive parent stays hidden even when
        // its own active flag is true.
        if (parent != null) go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, Transform parent)
    {
        // Labels, images and buttons are always active themselves; their parent decides whether
        // they are shown.
        return Panel(name, parent, true).AddComponent<Text>();
    }

    static Image Img(string name, Transform parent)
    {
        return Panel(name, parent, true).AddComponent<Image>();
    }

    static Button Btn(string name, Transform parent, UnityAction onClick)
    {
        var button = Panel(name, parent, true).AddComponent<Button>();
        // This listener is added at runtime, unlike the persistent listeners in Tab and FriendBar.
        button.onClick.AddListener(onClick);
        return button;
    }

    static Toggle Tab(string name, Transform parent, ToggleGroup group, bool on, UnityAction onChange)
    {
        var toggle = Panel(name, parent, true).AddComponent<Toggle>();
        // isOn is set before the group and listener are attached, so the starting state does not
        // call onChange.
        toggle.isOn = on;
        toggle.group = group;
        UnityEventTools.AddVoidPersistentListener(toggle.onValueChanged, onChange);
        return toggle;
    }

    static GameObject Effect(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        // Effects start hidden until the scripts turn them on.
        go.SetActive(false);
        return go;
    }

    static Sprite Art(string name)
    {
        // Each art is a blank 1x1 sprite that carries only a name.
        var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0, 0));
        sprite.name = name;
        return sprite;
    }

    static Sprite[] Arts(string kind, int count)
    {
        var arts = new Sprite[count];
        // The names run kind_0 to kind_(count-1). For example, Arts("tower", 4) gives tower_0 to
        // tower_3.
        for (int i = 0; i < count; i++) arts[i] = Art(kind + "_" + i);
        return arts;
    }

    static int[] Filled(int count, int value)
    {
        var a = new int[count];
        // Filled(13, 1) gives thirteen 1s, the starting levels for the character level arrays.
        for (int i = 0; i < count; i++) a[i] = value;
        return a;
    }
}
