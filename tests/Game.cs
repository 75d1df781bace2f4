using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The player's scene, built as the player builds it and driven with its commands, over empty
/// PlayerPrefs and an empty Parse store in temporary files (or the ones a test gives).
/// </summary>
sealed class Game : IDisposable
{
    public readonly List<string> Log = new List<string>();
    public readonly string Folder = Directory.CreateTempSubdirectory("qm-test").FullName;
    readonly Commands commands = new Commands();

    public Game(string prefs = "{}", string store = "{}", string facebookUser = "", string competitionUrl = "http://127.0.0.1:9/")
    {
        File.WriteAllText(PrefsFile, prefs);
        File.WriteAllText(StoreFile, store);
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", PrefsFile);
        Environment.SetEnvironmentVariable("PARSE_STORE", StoreFile);
        Environment.SetEnvironmentVariable("FB_USER_ID", facebookUser);
        Environment.SetEnvironmentVariable("COMPETITION_URL", competitionUrl);
        Environment.SetEnvironmentVariable("COMPETITION_API_KEY", "test-key");
        Application.logMessageReceived += OnLog;
        // A new process would start with these statics unset.
        LevelManager.currentLevel = null;
        MainMenuBehaviour.previousScreen = null;
        ScienceScreenController.previousScreen = null;
        SceneManager.Register(MainScene.BUILD_INDEX, MainScene.Build);
        SceneManager.LoadScene(MainScene.BUILD_INDEX);
        Run("wait 0.1");
    }

    public string PrefsFile { get { return Path.Combine(Folder, "prefs.json"); } }
    public string StoreFile { get { return Path.Combine(Folder, "parse.json"); } }

    void OnLog(string text, string stack, LogType type) { lock (Log) Log.Add(text); }

    public bool Logged(string part) { lock (Log) return Log.Any(l => l.Contains(part)); }

    /// <summary>Each command, then its frame (or the frames it waits).</summary>
    public void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            commands.Execute(line);
            do EngineLoop.Frame(); while (commands.framesToWait-- > 0);
        }
    }

    /// <summary>Runs frames until a background answer has shown, ten seconds at most.</summary>
    public void WaitFor(Func<bool> condition)
    {
        for (int i = 0; i < 600 && !condition(); i++) EngineLoop.Frame();
        Run("wait 0.1");
    }

    public static GameObject Object(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
    }

    public static bool Active(string name) { return Object(name) != null; }
    public static string Text(string name) { return Object(name).GetComponent<Text>().text; }

    public static Vector2 DraggerScreen
    {
        get { return Camera.main.WorldToScreenPoint(QuantumMoves.Frame.dragger.dragger.position); }
    }

    /// <summary>Presses the dragger and drags it to screen x (and y) in steps of step pixels a frame.</summary>
    public void Drag(float toX, float step = 6, float? toY = null)
    {
        Vector2 from = DraggerScreen;
        float y = toY ?? from.y;
        Run($"press {from.x} {from.y}");
        int steps = (int)Math.Ceiling(Math.Abs(toX - from.x) / step);
        for (int i = 1; i <= steps; i++)
            Run($"drag {from.x + (toX - from.x) * i / steps} {from.y + (y - from.y) * i / steps}");
    }

    /// <summary>Drags, releases, and waits for the delivery to be resolved.</summary>
    public void Deliver(float toX, float step = 6)
    {
        Drag(toX, step);
        Run("wait 0.2", "release", "wait 4");
    }

    /// <summary>The screen x of Move This's target centre.</summary>
    public const float TARGET_X = 899;

    public void StartLevel(int entry = 1)
    {
        Run("click PlayButton", "click LevelEntry#" + entry, "wait 0.2");
    }

    public JsonArray Stored(string className)
    {
        var root = JsonNode.Parse(File.ReadAllText(StoreFile));
        return root["classes"]?[className]?.AsArray() ?? new JsonArray();
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        try { Directory.Delete(Folder, true); } catch (IOException) { }
    }

    /// <summary>Runs the player as its own process, with the commands on its standard input.</summary>
    public static (int exitCode, string output) RunPlayer(string input, params (string, string)[] settings)
    {
        string folder = Directory.CreateTempSubdirectory("qm-player").FullName;
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            WorkingDirectory = folder,
        };
        start.Environment["PLAYERPREFS_FILE"] = Path.Combine(folder, "prefs.json");
        start.Environment["PARSE_STORE"] = Path.Combine(folder, "parse.json");
        start.Environment["COMPETITION_URL"] = "http://127.0.0.1:9/";
        foreach (var (key, value) in settings) start.Environment[key] = value;
        using var process = Process.Start(start);
        process.StandardInput.Write(input);
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return (process.ExitCode, output);
    }
}
