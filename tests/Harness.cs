/*
 * Runs one launch of the game in this process with a web server on a free loopback port, a fresh
 * data folder and an engine loop stepped by game time rather than real time. Tests get short
 * helpers to find objects, read their text and scale, and search printed output. The constructor
 * builds the command-line arguments once and Launch reuses them, so a second Launch comes back
 * with the same folder and server. Dispose resets the engine, stops the server and removes the
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One game run: the web stand-in in-process, a PlayerPrefs folder, the host's world, the loop stepped fast.</summary>
public sealed class Game : IDisposable
{
    public const string Secret = "test-secret";
    public readonly WebServer.Server Web;
    /// <summary>
    /// A new GUID per Game keeps each run's saved data apart.
    /// </summary>
    public readonly string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    public readonly List<string> Screen = new List<string>();
    readonly string[] args;

    public Game(string mode = "client", bool withSecret = false)
    {
        // Binding port 0 lets the system pick a free port, which is read and released so the web
        // server can bind it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Web = WebServer.Server.Start(port, Secret);
        var a = new List<string> { mode, "--web", Web.Url, "--data", Data };
        // The game gets the secret only when asked for, or always in server mode.
        if (withSecret || mode == "server") a.AddRange(new[] { "--secret", Secret });
        args = a.ToArray();
        Launch();
    }

    /// <summary>Starts the game again from scene 0, as a new launch on the same device.</summary>
    public void Launch()
    {
        Engine.Reset();
        Engine.RealTime = false;
        Engine.Printer = Screen.Add;
        Application.isEditor = true;
        Program.Configure(args);
        Program.Start();
    }

    public bool RunUntil(Func<bool> condition, float seconds = 30) { return Engine.RunUntil(condition, seconds); }
    public void Run(float seconds) { Engine.Run(seconds); }
    public static GameObject Find(string path) { return Program.Find(path); }
    public static T Get<T>(string path) { return Find(path).GetComponent<T>(); }
    public static string Text(string path) { return Get<UnityEngine.UI.Text>(path).text; }
    public static float Scale(string path) { return Find(path).transform.localScale.x; }
    /// <summary>
    /// Any substring of any printed line counts, so part of a path or label is enough.
    /// </summary>
    public bool Printed(string part) { return Screen.Any(l => l.Contains(part)); }
    public string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

    public void Dispose()
    {
        Engine.Reset();
        Web.Stop();
        // A folder still held open can't be removed; the IOException is ignored so Dispose
        // finishes.
        try { Directory.Delete(Data, true); } catch (IOException) { }
    }
}
