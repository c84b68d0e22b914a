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
}
