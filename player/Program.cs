using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the engine's part. It loads the main scene, then runs frames, taking one typed
/// command a frame; the end of input ends the program.
/// </summary>
public static class Program
{
    public static void Main()
    {
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        SceneManager.Register(MainScene.BUILD_INDEX, MainScene.Build);
        SceneManager.LoadScene(MainScene.BUILD_INDEX);
        // The engine runs the scene's first frame before any input reaches it.
        EngineLoop.Frame();
        var commands = new Commands();
        while (true)
        {
            if (commands.framesToWait > 0)
                commands.framesToWait--;
            else if (lines.TryTake(out string line))
                commands.Execute(line);
            else if (lines.IsCompleted)
                break;
            EngineLoop.Frame();
        }
    }
}
