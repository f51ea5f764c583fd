using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game as example/ builds it, in this process: each start is a fresh app on its data folder.
/// </summary>
static class Play {
    public static string DataFolder { get; private set; }

    /// <summary>
    /// Starts the game on a new data folder, or on the given one to continue a game.
    /// </summary>
    public static void Start(string dataFolder = null) {
        if (dataFolder == null && DataFolder != null && Directory.Exists(DataFolder)) Directory.Delete(DataFolder, true);
        UseDataFolder(dataFolder ?? Directory.CreateTempSubdirectory("game").FullName);
        Player.BeginScene();
        ResetStatics();
        UnityEngine.Purchasing.UnityPurchasing.ApprovePurchases = false;
        GameScene.Load();
        Player.Run(0.5f);
    }

    public static void UseDataFolder(string dataFolder) {
        DataFolder = dataFolder;
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataFolder);
    }

    /// <summary>
    /// A new start of the same game: the last one quits first, as the player closes the app.
    /// </summary>
    public static void Restart() {
        Player.Quit();
        Start(DataFolder);
    }

    static Dictionary<FieldInfo, object> initialStatics;

    /// <summary>
    /// A new start later the same day, its daily reward already taken.
    /// </summary>
    public static void RestartSameDay() {
        PlayerPrefs.SetString("lastRewardDate", DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));
        Restart();
    }

    // A new process would start every static of the game afresh: each goes back to the value it had first,
    // collections to a new empty one.
    static void ResetStatics() {
        if (initialStatics == null) {
            initialStatics = new Dictionary<FieldInfo, object>();
            var types = typeof(Inventory).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition).ToList();
            var generics = types.SelectMany(t => Enumerable.Range(0, 4).Select(i => Base(t, i))).Where(t => t != null && t.IsGenericType);
            foreach (var type in types.Concat(generics).Distinct()) {
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (!field.IsLiteral && !field.IsInitOnly) initialStatics[field] = field.GetValue(null);
                }
            }
        }
        foreach (var pair in initialStatics) {
            pair.Key.SetValue(null, pair.Value is ICollection ? Activator.CreateInstance(pair.Value.GetType()) : pair.Value);
        }
    }

    static Type Base(Type type, int depth) {
        for (int i = 0; i <= depth && type != null; i++) type = type.BaseType;
        return type;
    }

    public static string Screen { get { return Player.Screen(); } }

    /// <summary>
    /// Taps where a touch could reach, then lets the frames of an animation run.
    /// </summary>
    public static void Click(string path) {
        Assert.True(Player.Click(path), "cannot tap " + path + "\n" + Screen);
        Player.Run(0.5f);
    }

    public static void Wait(float seconds) {
        Player.Run(seconds);
    }

    /// <summary>
    /// The path of the first clickable button whose label or path contains the text.
    /// </summary>
    public static string Button(string text) {
        var line = Screen.Split('\n').FirstOrDefault(l => l.TrimStart().StartsWith(">") && l.Contains(text));
        Assert.True(line != null, "no button " + text + "\n" + Screen);
        var start = line.IndexOf('>') + 2;
        var end = line.IndexOf("  \"", start);
        return end < 0 ? line.Substring(start).Trim() : line.Substring(start, end - start);
    }

    /// <summary>
    /// What the game writes to standard error, or to standard output, while it plays.
    /// </summary>
    public static string Log(Action play, bool standardOutput = false) {
        var log = new StringWriter();
        var previous = standardOutput ? Console.Out : Console.Error;
        if (standardOutput) Console.SetOut(log);
        else Console.SetError(log);
        try {
            play();
        }
        finally {
            if (standardOutput) Console.SetOut(previous);
            else Console.SetError(previous);
        }
        return log.ToString();
    }

    public static string[] Records(string folder) {
        var path = Path.Combine(DataFolder, "LocalInventory", folder);
        return Directory.Exists(path) ? Directory.GetFiles(path) : new string[0];
    }

    /// <summary>
    /// Taps the first button a touch can reach with that label.
    /// </summary>
    public static void Press(string label) {
        Click(Button("\"" + label + "\""));
    }

    /// <summary>
    /// Starts a game and accepts the welcome gift of its first run.
    /// </summary>
    public static void StartPlaying() {
        Start();
        Press("Accept");
    }
}
