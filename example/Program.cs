/*
 * Plays one whole game from the command line: it builds the scenes, logs in, picks single-player
 * or a LAN match, scans four cards, plays the battle, reads the result and returns to the menu.
 * Every step goes through the same few helpers. Click presses a shown button by name, Text reads a
 * label by name, and Show prints the scene and its open panels. Between steps, EngineHost.Frame
 * and EngineHost.RunUntil advance the engine, so each wait must finish before the next lookup, or
 * that lookup finds nothing or throws. The scanned cards stay in ScanScript's static fields, and
 * the result screen reads them back at the end.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// The start: plays the engine's part for one game, from the start panel to the result and back
/// home, printing what the screens show at each step. By default a single-player game; with
/// "lan host" or "lan client" first, a LAN match against the other phone, which acts through the
/// stand-ins' hooks.
/// Arguments: [lan host|client] [name] [leader] [guardian 1] [guardian 2] [special], as "&lt;number&gt;_&lt;type&gt;" card names.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        bool lan = args.Length > 0 && args[0] == "lan";
        // LAN mode needs "host" or "client" right after "lan". Anything else, or nothing, prints
        // the usage line and exits with code 2 before any scene exists.
        if (lan && (args.Length < 2 || (args[1] != "host" && args[1] != "client")))
        {
            Console.Error.WriteLine("usage: lan host|client [name] [cards...]");
            return 2;
        }
        bool host = lan && args[1] == "host";
        // first is the index of the name argument. For example, with "lan client N 2_rare", first
        // is 2, so the name is N and the leader card is 2_rare.
        int first = lan ? 2 : 0;
        string name = Arg(args, first, "Raka");
        // The order is leader, guardian 1, guardian 2, special. Any missing argument falls back to
        // its default, so a bare run plays with 3_common, 1_rare, 5_common and 4_spesial.
        string[] cards = { Arg(args, first + 1, "3_common"), Arg(args, first + 2, "1_rare"), Arg(args, first + 3, "5_common"), Arg(args, first + 4, "4_spesial") };

        // The scenes must be registered before LoadScene, because EngineHost finds the Menu
        // builder by the name that RegisterAll gave it.
        EngineHost.Quiet = true;
        GameServer.Plug();
        Scenes.RegisterAll();
        EngineHost.LoadScene("Menu");

        LogIn(name);
        Click("Play");
        if (lan)
        {
            Console.WriteLine("> LAN, then " + (host ? "StartServer; the other phone joins and says ready" : "StartClient; the other phone's hotspot is in range, and ConnectNetwork"));
            Scenes.OpenLobby(host);
            EngineHost.Frame();
            Show(host ? "Hotspot " + Text("ServerName") + " raised, " + Text("Count") + " phone connected; lobby open, hosting"
                : "Joined " + Text("Caption") + " and its match; lobby open");
            Click("PlayLAN");
        }
        else Click("PlayAlone");
        // Both the LAN and single-player branches end in the card scan scene. The result of
        // RunUntil is ignored here, so a timeout only shows up when the next lookup fails.
        EngineHost.RunUntil(() => EngineHost.CurrentScene == "ScanCharacter", 10);
        EngineHost.Frame();
        Show("Card scan: " + Text("TextGuide"));

        // A card the trackers do not know is reported and skipped, so the remaining cards are
        // still scanned. OK closes the scan pop-up before the next card.
        foreach (string card in cards)
        {
            if (!Scenes.Scan(card))
            {
                Console.WriteLine("  the tracker knows no card " + card);
                continue;
            }
            Show("Scanned " + card + ": " + Text("PopUpText"));
            Click("OK");
        }
        // The scan scene stores its picks in ScanScript's static fields, so they are still
        // readable after the battle scene replaces it.
        Console.WriteLine("  leader " + ScanScript.leader + " " + ScanScript.leadertype + ", guardians " + ScanScript.guardian1 + " and " + ScanScript.guardian2 + ", special " + ScanScript.spesial);
        Click("Continue");
        // A LAN match opens "game 1" and a single game opens "game". Scenes.RegisterAll maps both
        // names to the same builder.
        string battle = lan ? "game 1" : "game";
        EngineHost.RunUntil(() => EngineHost.CurrentScene == battle, 10);
        EngineHost.Frame();
        Show("Battle, guide shown");

        // This runs past the 3-unit guide_timer that the Game scene sets, so the guide is over
        // before NonAR is pressed.
        EngineHost.Run(3.5f);
        Click("NonAR");
        string count = "";
        // The countdown text is printed only when it changes: count keeps the last printed text
        // and is updated inside the print. The wait ends when GameScript.startgame turns true.
        EngineHost.RunUntil(() =>
        {
            string shown = Text("CountToStart");
            if (shown != count) Console.WriteLine("  countdown: " + (count = shown));
            return GameScript.startgame;
        }, 10);
        // The GM is read only after the match has started; before that, its GameManager object is
        // inactive and GameObject.Find would not return it.
        var gm = Find("GameManager").GetComponent<GM>();
        EngineHost.Frame();
        Console.Write("  your leader " + gm.allyleader.name + " (" + gm.allyleader.tag + ") at " + gm.allyleader.transform.position + ", attack " + gm.allyleader.GetComponent<movechar>().attacks);
        if (lan)
        {
            // The other phone's guardian comes in through its player's call, as the network delivers it.
            var player = gm.player.GetComponent<ExamplePlayerScript>();
            // The units brought in by the other phone carry the opposite tag to this phone's side:
            // enemy when hosting, ally when joined.
            string theirs = host ? "enemy" : "ally";
            // When this phone hosts, the other phone is a client, so its spawn arrives as a
            // Command run on this server. When this phone joined, the spawn arrives as a ClientRpc
            // from the host.
            OtherPlayer.Calls(player, host ? "CmdSpawnchar" : "RpcSpawnchar", 8, theirs);
            Console.WriteLine("; the other phone brought in " + string.Join(", ", GameObject.FindGameObjectsWithTag(theirs).Select(u => u.name)));
        }
        else Console.WriteLine("; computer leader " + gm.enemyleader.name + " with " + string.Join(" and ", gm.enemyleader.GetComponent<AIScript>().friends.Select(f => f.name)));
        Show("Match started, clock " + Text("Time"));

        EngineHost.Run(10f);
        GameObject[] hand = GameObject.FindGameObjectsWithTag("cards");
        // Every hand card carries both a DragHandler and a healpotion, with only one of them
        // enabled. The first enabled DragHandler is therefore a guardian card and the first
        // enabled healpotion is the special card. Either is null when no card of that kind is in
        // the hand.
        var guardian = hand.Select(c => c.GetComponent<DragHandler>()).FirstOrDefault(d => d.enabled);
        var special = hand.Select(c => c.GetComponent<healpotion>()).FirstOrDefault(h => h.enabled);
        string side = gm.allyleader.tag;
        // half is the sign of the leader's z, so cards land on the leader's own half. For example,
        // a leader at spawnpoint1 (z -80) gives half -1, so the guardian is dropped at (10, -60)
        // and the special at (0, -60).
        float half = gm.allyleader.transform.position.z > 0 ? 1 : -1;
        if (guardian != null)
        {
            Drag(guardian, 10, 60 * half);
            Console.WriteLine("  guardian dragged onto the land: " + GameObject.FindGameObjectsWithTag(side).Length + " units on your side");
        }
        if (special != null)
        {
            Drag(special, 0, 60 * half);
            Console.WriteLine("  special card dropped: " + special.spesial_skill_GO.name);
        }
        // This picks the main tower of the opposing side: the enemy towers when the leader is
        // tagged ally, and the allied towers otherwise. First throws if that side has no main
        // tower.
        GameObject tower = (side == "ally" ? gm.enemiesTower : gm.AlliesTower).First(t => t.GetComponent<TowerScript>().towerutama);
        // The tap is on the tower's ground position, with x and z taken from its world position.
        EngineHost.Tap(tower.transform.position.x, tower.transform.position.z);
        EngineHost.Frame();
        Show("Leader sent at " + tower.name + ", clock " + Text("Time"));

        // GameObject.Find returns only active objects, so this waits, for up to 200, until the
        // result panel is actually shown.
        EngineHost.RunUntil(() => Find("ResultPanel") != null, 200);
        Show("Result: score " + Text("GameScore") + ", experience " + Text("Experience") + ", total " + Text("TotalScore")
            + ", leader level " + LeaderLevel() + ", exp " + Find("ExpBar").GetComponent<Slider>().value + "/" + Find("ExpBar").GetComponent<Slider>().maxValue);

        Click("Home");
        EngineHost.RunUntil(() => EngineHost.CurrentScene == "Menu", 10);
        EngineHost.Frame();
        Show("Home");
        return 0;
    }

    /// <summary>The start panel, then the login of a new player, or the menu of one already logged in.</summary>
    static void LogIn(string name)
    {
        // The start panel is built with its button hidden, so LogIn shows the panel first and then
        // waits for the button to appear.
        EngineHost.Frame();
        Show("Start panel");
        EngineHost.RunUntil(() => Find("StartGameButton") != null, 10);
        Show("Loading done: " + Text("LoadingProgress1"));
        Click("StartGameButton");
        EngineHost.Frame();
        Show("Start pressed");

        // Find returns only active objects. A non-null Username panel therefore means the
        // new-player login form is open. Otherwise the menu of a player who is already logged in
        // is showing.
        if (Find("Username") != null)
        {
            // InputUsername can be found only while its Username panel is active, which the check
            // above guarantees.
            Find("InputUsername").GetComponent<InputField>().text = name;
            Click("OK");
            EngineHost.RunUntil(() => Find("MainMenu") != null, 5);
            Show("Logged in as " + name + " (id " + FBData.idUser + "): " + Text("UsernameNotif"));
        }
        else Show("Already logged in as " + FBData.username + " (data in " + Application.persistentDataPath + ")");
    }

    /// <summary>
    /// Arguments missing from the end of args fall back to their defaults; an index past the end
    /// never throws.
    /// </summary>
    static string Arg(string[] args, int i, string fallback) { return args.Length > i ? args[i] : fallback; }

    static GameObject Find(string name) { return GameObject.Find(name); }

    /// <summary>
    /// Unlike Find, Scenes.TextOf also reads labels inside hidden panels.
    /// </summary>
    static string Text(string name) { return Scenes.TextOf(name); }

    /// <summary>
    /// The button name is printed before the press, so the printed log follows the order of the
    /// presses.
    /// </summary>
    static void Click(string name)
    {
        Console.WriteLine("> " + name);
        Scenes.Click(name);
    }

    /// <summary>Drags a hand card from its slot onto the land at world x, z, lets go, and runs a frame.</summary>
    static void Drag(MonoBehaviour card, float x, float z)
    {
        Scenes.Drag(card, x, z);
        EngineHost.Frame();
    }

    /// <summary>
    /// The level comes from the ChangeScenes static array for the leader's rarity, indexed by the
    /// leader's number. Any type other than rare or unique reads the common array.
    /// </summary>
    static int LeaderLevel()
    {
        switch (ScanScript.leadertype)
        {
            case "rare": return ChangeScenes.charrarelvl[ScanScript.leader];
            case "unique": return ChangeScenes.charuniquelvl[ScanScript.leader];
            default: return ChangeScenes.charcommonlvl[ScanScript.leader];
        }
    }

    /// <summary>Prints the step and the panels open on the screen.</summary>
    static void Show(string step)
    {
        // The canvas may be missing, for example during a scene change; the open list is then
        // empty.
        GameObject canvas = Find("Canvas");
        // GetComponentsInChildren skips inactive objects by default, and the parent filter keeps
        // only the canvas's direct children. The list therefore names just the top-level panels
        // that are shown.
        string open = canvas == null ? "" : string.Join(", ", canvas.GetComponentsInChildren<Transform>()
            .Where(t => t.parent == canvas.transform).Select(t => t.name));
        Console.WriteLine("[" + EngineHost.CurrentScene + "] " + step);
        Console.WriteLine("  open: " + open);
    }
}
