using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the example's player as a new program would start: the game's statics at their first values, a data
// folder of its own, and the push API pointed at a free local port where nothing listens unless a test starts it.
static class Game
{
    /// <summary>
    /// Snapshot of every settable static of the two game classes, taken once before any test starts
    /// a game. Constants and readonly fields are left out.
    /// </summary>
    static readonly Dictionary<FieldInfo, object> First = new[] { typeof(StartMenuGui), typeof(MainScript) }
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .ToDictionary(f => f, f => f.GetValue(null));

    public static string Data;

    public static void Start(params string[] options) { StartIn(NewFolder(), options); }

    public static void StartIn(string data, params string[] options)
    {
        // Put the statics back to their first values so each test starts as a fresh process would.
        foreach (var pair in First) pair.Key.SetValue(null, pair.Value);
        Data = data;
        Player.Output = TextWriter.Null;
        var args = new List<string>(options) { "--data", data };
        // Only when the caller gave no --api of its own.
        if (!args.Contains("--api")) args.AddRange(new[] { "--api", "http://127.0.0.1:" + FreePort() + "/api/v1/" });
        Program.Start(args.ToArray());
        // MainScript copies these from StartMenuGui when a program first uses it.
        MainScript.SCREEN_WIDTH = StartMenuGui.SCREEN_WIDTH;
        MainScript.SCREEN_HEIGHT = StartMenuGui.SCREEN_HEIGHT;
        MainScript.bLandscape = StartMenuGui.bLandscape;
        MainScript.bSTB = StartMenuGui.bSTB;
        MainScript.bGrabMode = StartMenuGui.bGrabMode;
        MainScript.bValviliaSTB = StartMenuGui.bValviliaSTB;
    }

    public static string NewFolder() { return Path.Combine(Path.GetTempPath(), "kinoko-tests", Guid.NewGuid().ToString("N")); }

    public static int FreePort()
    {
        // Port 0 lets the system pick a free port. It is released again at once, so the address
        // stays unanswered.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // The menu with the notification question answered.
    public static void Menu(params string[] options)
    {
        Start(options);
        // Answers the notification question that the title screen asks first.
        Player.Click("いいえ");
    }

    // The menu, then a game of that mode.
    public static void Play(string players, string mode = null, params string[] options)
    {
        Menu(options);
        Player.Click(players);
        if (mode != null) Player.Click(mode);
        // The 1.2 seconds cover the load into TheGame, as MenuTests waits the same time before
        // checking the scene.
        Player.Wait(1.2f);
    }

    public static string Screen { get { return Player.ScreenText(); } }

    /// <summary>
    /// Matches a whole trimmed line, not a part of one, so "Label stars1" doesn't match "Label
    /// stars10".
    /// </summary>
    public static bool Shows(string line) { return Screen.Split('\n').Any(l => l.Trim() == line); }

    public static GameObject[] Pieces { get { return GameObject.FindGameObjectsWithTag("Player"); } }

    // The waiting piece's point on the screen, as the screen shows it.
    public static float[] PiecePoint()
    {
        // The last "  Player " line is the waiting piece. Its coordinates start 8 characters after
        // the index of " screen ", the length of that text.
        var line = Screen.Split('\n').Last(l => l.StartsWith("  Player "));
        return line.Substring(line.IndexOf(" screen ") + 8).Split(' ').Select(float.Parse).ToArray();
    }

    // Drags the waiting piece from its point on the screen by (dx, dy) pixels and lets it go.
    public static GameObject Drop(float dx = 0, float dy = 0)
    {
        var xy = PiecePoint();
        // Taken before the drop, while the waiting piece is still the last one tagged Player.
        var piece = Pieces.Last();
        Player.Mouse("down", xy[0], xy[1]);
        Player.Mouse("move", xy[0] + dx, xy[1] + dy);
        Player.Mouse("up", xy[0] + dx, xy[1] + dy);
        return piece;
    }

    public static void Saw(string e) { Assert.Contains(e, Player.Events); }
}
