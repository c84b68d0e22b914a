using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the player afresh: an empty data folder, no objects, the game's statics as at
/// launch, the example's scenes registered.
/// </summary>
public abstract class GameTest : IDisposable
{
    static Dictionary<FieldInfo, object> launchStatics;
    protected readonly string dataPath;

    protected GameTest()
    {
        EngineHost.Reset();
        EngineHost.Quiet = true;
        dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        EngineHost.DataPath = dataPath;
        RestoreStatics();
    }

    /// <summary>Quits and starts the player again on the same device: the data folder stays.</summary>
    protected static void Restart()
    {
        EngineHost.Reset();
        EngineHost.Quiet = true;
        RestoreStatics();
    }

    public void Dispose()
    {
        EngineHost.Reset();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }

    /// <summary>The static fields of the game's own scripts go back to their values at launch.</summary>
    static void RestoreStatics()
    {
        IEnumerable<FieldInfo> fields = typeof(ChangeScenes).Assembly.GetTypes()
            .Where(t => t.Namespace == null || t.Namespace == "GS" || t.Namespace == "EasyAR")
            .Where(t => !t.IsGenericTypeDefinition)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(f => !f.IsLiteral && !f.IsInitOnly);
        if (launchStatics == null) launchStatics = fields.ToDictionary(f => f, f => Copy(f.GetValue(null)));
        foreach (var pair in launchStatics) pair.Key.SetValue(null, Copy(pair.Value));
    }

    static object Copy(object value)
    {
        if (value is Array a) return a.Clone();
        if (value is IList list && value.GetType().IsGenericType) return Activator.CreateInstance(value.GetType(), list);
        return value;
    }

    /// <summary>The errors the scripts logged, for a test to assert none.</summary>
    protected static List<string> Errors { get { return EngineHost.Errors; } }

    protected static GameObject Find(string name) { return GameObject.Find(name); }

    /// <summary>Posts the field, value pairs to the game server's endpoint; its reply.</summary>
    protected static string Send(string php, params object[] fields)
    {
        var form = new WWWForm();
        for (int i = 0; i < fields.Length; i += 2) form.AddField((string)fields[i], fields[i + 1].ToString());
        return new WWW("http://game-server.example/unity_project/proteos_kingdom/" + php, form).text;
    }

    protected static string TextOf(string name) { return Scenes.TextOf(name); }

    /// <summary>The enabled hand card of that kind: a guardian (DragHandler) or the special card (healpotion).</summary>
    protected static T Hand<T>() where T : MonoBehaviour
    {
        return GameObject.FindGameObjectsWithTag("cards").Select(c => c.GetComponent<T>()).First(h => h.enabled);
    }

    /// <summary>Readies the special card and drops it on the land beside the unit.</summary>
    protected static void Cast(Component unit)
    {
        healpotion card = Hand<healpotion>();
        card.cooldown = 0;
        EngineHost.Frame();
        Scenes.Drag(card, unit.transform.position.x + 3, unit.transform.position.z);
        EngineHost.Frame();
    }

    protected static void Click(string name) { Scenes.Click(name); }

    /// <summary>Starts the game at the menu, with the game server plugged in.</summary>
    protected static void StartAtMenu()
    {
        GameServer.Plug();
        Scenes.RegisterAll();
        EngineHost.LoadScene("Menu");
        EngineHost.Frame();
    }

    /// <summary>At the menu of a player already logged in, with the mode panel open.</summary>
    protected static void AtChooseMode()
    {
        ChangeScenes.isPlaying = true;
        StartAtMenu();
        Click("Play");
    }

    /// <summary>From the menu, the card scan of a single-player game, each card scanned and confirmed with OK.</summary>
    protected static void ScanForSinglePlayer(params string[] cards)
    {
        StartAtMenu();
        Find("EventSystem").GetComponent<ChangeScenes>().playalone();
        Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentScene == "ScanCharacter", 5));
        EngineHost.Frame();
        ScanAndConfirm(cards);
    }

    /// <summary>Each card scanned and its popup confirmed with OK.</summary>
    protected static void ScanAndConfirm(params string[] cards)
    {
        foreach (string card in cards)
        {
            Assert.True(Scenes.Scan(card));
            Click("OK");
        }
    }

    /// <summary>Scans the cards, continues into "game", plays non-AR through the countdown until GM has set up; returns GM.</summary>
    protected static GM StartBattle(params string[] cards)
    {
        ScanForSinglePlayer(cards);
        return EnterBattle("game");
    }

    /// <summary>From the card scan, continues into the battle scene and plays non-AR through the countdown until GM has set up; returns GM.</summary>
    protected static GM EnterBattle(string scene)
    {
        Click("Continue");
        Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentScene == scene, 5));
        EngineHost.Frame();
        Click("NonAR");
        Assert.True(EngineHost.RunUntil(() => GameScript.startgame, 10));
        EngineHost.Frame();
        return Find("GameManager").GetComponent<GM>();
    }
}
