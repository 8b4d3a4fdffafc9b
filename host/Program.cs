// The host: what the Unity player would do for this game, headless. It reads its settings, builds the world,
// runs the player loop in real time and takes console commands between frames; the screen is printed as text.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        Configure(args);
        Application.isEditor = false;
        Engine.RealTime = true;
        Start();
        var lines = new BlockingCollection<string>();
        new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); }) { IsBackground = true }.Start();
        float resumeAt = 0;
        while (!Engine.QuitRequested)
        {
            string line;
            while (Time.time >= resumeAt && lines.TryTake(out line))
            {
                float wait = Command(line);
                if (wait > 0) { resumeAt = Time.time + wait; break; }
            }
            Engine.Frame();
        }
        return 0;
    }

    /// <summary>Reads the settings: client|server, --web URL, --data DIR, --secret S.</summary>
    public static void Configure(string[] args)
    {
        World.ServerMode = args.Contains("server");
        ServerOnlyCs.ServerSecurePassword = "";
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--web")
            {
                ConnectionInfo.RootServerDir = args[i + 1].TrimEnd('/') + "/";
                ConnectionInfo.RootServerIp = ConnectionInfo.CurrentServerIp = new Uri(args[i + 1]).Host;
            }
            if (args[i] == "--data") Application.persistentDataPath = args[i + 1];
            if (args[i] == "--secret") ServerOnlyCs.ServerSecurePassword = args[i + 1];
        }
        ConnectionInfo.AutoSetupHost = World.ServerMode;
    }

    /// <summary>Builds the world and opens the first scene of the build list.</summary>
    public static void Start()
    {
        Devices.Clear();
        World.Build();
        Engine.LoadSceneNow("Boot");
    }

    /// <summary>One console command; answers the seconds to wait before the next one.</summary>
    public static float Command(string line)
    {
        string[] words = Split(line);
        if (words.Length == 0) return 0;
        try
        {
            switch (words[0])
            {
                case "key": Input.QueueKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); break;
                case "wait": return float.Parse(words[1], CultureInfo.InvariantCulture);
                case "call": Call(words[1], words[2], words.Skip(3).ToArray()); break;
                case "show": Show(words[1]); break;
                case "pause": Engine.SendToAll("OnApplicationPause", true); break;
                case "join": Join(words[1], words[2]); break;
                case "leave": Leave(); break;
                case "quit": Application.Quit(); break;
                default: Engine.Print("[console] commands: key F1 | call PATH Component.Method [args] | wait SECONDS | show PATH | pause | join ACCOUNTID SERIAL | leave | quit"); break;
            }
        }
        catch (Exception e) { Engine.Print("[console] " + line + ": " + e.Message); }
        return 0;
    }

    /// <summary>The devices that joined from the console, newest last.</summary>
    public static readonly List<ExternalConnection> Devices = new List<ExternalConnection>();

    /// <summary>
    /// Another device joins this process's server with its account: once its player is named S_id, the device's
    /// client asks for ping testing and sends its authentication (what playerInit's FixedUpdate sends there).
    /// </summary>
    public static ExternalConnection Join(string accountId, string serial)
    {
        ExternalConnection dev = NetworkServer.ConnectDevice();
        if (dev == null) return null;
        Devices.Add(dev);
        Action send = null;
        send = () =>
        {
            playerInit init = dev.player == null ? null : dev.player.GetComponent<playerInit>();
            if (!NetworkServer.connections.Contains(dev)) Engine.FrameStarting -= send;
            else if (init != null && init.MyPlayerId > 0 && init.name == "S_" + init.MyPlayerId && GameObject.Find("networkmanager").GetComponent<net_ma_custom>().PlanetID > 0)
            {
                Engine.FrameStarting -= send;
                dev.SendCommand(init, "Cmd_AskServerStartPingTesting", init.MyPlayerId);
                dev.SendCommand(init, "Cmd_TakeAuthenticationAndLoadMyInfo", init.MyPlayerId, accountId, serial, 0, 0);
            }
        };
        Engine.FrameStarting += send;
        return dev;
    }

    /// <summary>The last device that joined from the console leaves (closes the game).</summary>
    public static void Leave()
    {
        ExternalConnection dev = Devices.LastOrDefault(d => d.isConnected);
        if (dev == null) { Engine.Print("[console] no device to leave"); return; }
        Devices.Remove(dev);
        dev.Leave();
    }

    static string[] Split(string line)
    {
        var words = new List<string>();
        foreach (string part in line.Trim().Split('"').Select((p, i) => i % 2 == 1 ? "\u0001" + p : p))
            if (part.StartsWith('\u0001')) words.Add(part.Substring(1));
            else words.AddRange(part.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        return words.ToArray();
    }

    /// <summary>Finds an object by its path, active or not.</summary>
    public static GameObject Find(string path)
    {
        return GameObject.Find(path) ?? Engine.Objects.FirstOrDefault(o => o.path == path);
    }

    /// <summary>What a button bound in the scene calls: Component.Method with arguments, or Component.field = value.</summary>
    public static void Call(string path, string target, params string[] args)
    {
        GameObject go = Find(path);
        if (go == null) throw new Exception("no object " + path);
        string[] parts = target.Split('.');
        Component c = go.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == parts[0]);
        if (c == null) throw new Exception("no " + parts[0] + " on " + path);
        Type type = c.GetType();
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        MethodInfo m = type.GetMethods(flags).FirstOrDefault(x => x.Name == parts[1] && x.GetParameters().Length == args.Length);
        if (m != null)
        {
            object[] values = m.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            try { m.Invoke(c, values); }
            catch (TargetInvocationException e) { Engine.Report(type.Name + "." + parts[1], e.InnerException); }
            return;
        }
        PropertyInfo p = type.GetProperty(parts[1], flags);
        if (p != null) { p.SetValue(c, Convert.ChangeType(args[0], p.PropertyType, CultureInfo.InvariantCulture)); return; }
        FieldInfo f = type.GetField(parts[1], flags);
        if (f != null) { f.SetValue(c, Convert.ChangeType(args[0], f.FieldType, CultureInfo.InvariantCulture)); return; }
        throw new Exception("no " + target);
    }

    public static void Show(string path)
    {
        GameObject go = Find(path);
        if (go == null) { Engine.Print("[show] " + path + ": none"); return; }
        Vector3 s = go.transform.localScale;
        Engine.Print("[show] " + go.path + (go.activeInHierarchy ? "" : " (inactive)") + " scale " + s.x + " position " + go.transform.position
            + " components " + string.Join(", ", go.GetComponents<Component>().Skip(1).Select(c => c.GetType().Name)));
        foreach (Text t in Texts(go)) Engine.Print("[show]   " + t.gameObject.path + " = " + t.text);
    }

    static IEnumerable<Text> Texts(GameObject go)
    {
        foreach (Text t in go.GetComponents<Text>()) yield return t;
        foreach (Transform child in go.transform) foreach (Text t in Texts(child.gameObject)) yield return t;
    }
}
