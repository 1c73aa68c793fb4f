// The start: plays the engine's part. It registers the scenes, sets the version, runs the frame loop from scene
// "Loader", and reads typed commands from stdin, one a line (see README).
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static int Main()
    {
        Scenes.Register();
        EngineHost.Version = Environment.GetEnvironmentVariable("GAME_VERSION") ?? "1.0";
        EngineHost.Start("Loader");
        var lines = new BlockingCollection<string>();
        new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
        while (!EngineHost.QuitRequested)
        {
            if (lines.TryTake(out var line)) { if (!Commands.Run(line, Console.Out)) break; }
            else EngineHost.RunFor(0.05f);
        }
        return 0;
    }
}
