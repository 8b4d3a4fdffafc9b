/*
 * Xunit tests of the network roles: a dedicated server started by a "server" launch or F1, host
 * mode started by F2, extra devices joined from the console, and a client joining a port with no
 * server. Game time advances with RunUntil under time limits, web requests are collected through
 * WebLog, and ExternalConnection objects give each device's received messages. RpcHash reads the
 * RPC id out of a received UNET message, and Hash reads the expected id through reflection, so
 * tests can check that a given RPC reached a given device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

/// <summary>Issue 3: the dedicated server, host mode, a second device, and a client's join with no server.</summary>
public class NetworkTests
{
    /// <summary>
    /// Path of the host's own player object; its 9999 matches the LocalPlayerId checked when a
    /// second device is present.
    /// </summary>
    public const string Host = "SaiyanList_cvs/S_9999";

    /// <summary>Host mode as a user starts it: Offline, F2, until the local player is ready. Answers this device's account.</summary>
    public static WebServer.Account StartHost(Game game, string nickName = "Alpha")
    {
        Assert.True(game.RunUntil(() => game.Scene == "Offline", 20));
        // The account this device created is found through the AccountID stored in PlayerPrefs.
        WebServer.Account me = game.Web.GetAccount(int.Parse(PlayerPrefs.GetString("AccountID")));
        // Set before F2, so the nickname the server loads for the host player is this one.
        me.NickName = nickName;
        Input.QueueKey(KeyCode.F2);
        // The host is ready once its player object exists and spawning reports PlayerIsReady.
        Assert.True(game.RunUntil(() => Game.Find(Host) != null && Game.Get<spawning>(Host).PlayerIsReady, 20));
        return me;
    }

    /// <summary>A second device joins from the host's console with a new account, until its player is ready.</summary>
    public static ExternalConnection JoinDevice(Game game, WebServer.Account account)
    {
        // The console command takes the account id and serial, so the server can check the
        // device's login.
        Program.Command("join " + account.Id + " " + account.Serial);
        // The device added by the command is the last one in Program.Devices.
        ExternalConnection dev = Program.Devices.Last();
        Assert.True(game.RunUntil(() => dev.player != null && dev.player.GetComponent<spawning>().PlayerIsReady, 10));
        return dev;
    }

    static List<string> WebLog(Game game)
    {
        var log = new List<string>();
        // The log callback runs under a lock on the list, which Count and Lines take as well
        // before reading it.
        game.Web.Log = l => { lock (log) log.Add(l); };
        return log;
    }

    static int Count(List<string> log, string part) { lock (log) return log.Count(l => l.Contains(part)); }
    static List<string> Lines(List<string> log) { lock (log) return log.ToList(); }

    [Fact]
    public void Dedicated_server_registers_its_planet_polls_and_closes_on_command()
    {
        // A launch with the "server" argument, which runs as a dedicated server.
        using (var game = new Game("server"))
        {
            List<string> log = WebLog(game);
            Assert.True(game.RunUntil(() => game.Scene == "Offline", 20));
            // The server logs in as the host account with client version 5.
            Assert.Contains(Lines(log), l => l.Contains("RequestBy=client&CurrentClientVersion=5&UserId=" + WebServer.Server.HostAccountId + "&UserSerial=" + WebServer.Server.HostAccountSerial));
            var manager = Game.Get<net_ma_custom>("networkmanager");
            Assert.True(game.RunUntil(() => game.Scene == "Planet" && manager.PlanetID > 0, 10));
            Assert.True(NetworkServer.active);
            Assert.False(NetworkClient.active);
            WebServer.Planet planet = game.Web.Planets[manager.PlanetID];
            Assert.Equal(NetworkServer.listenPort, planet.Port);
            // The first planet takes the lowest port in the server's range.
            Assert.Equal(game.Web.Settings.PortMin, planet.Port);

            WebServer.Account account = game.Web.CreateAccount("", "");
            ExternalConnection dev = JoinDevice(game, account);
            Assert.True(game.RunUntil(() => account.PlanetId == manager.PlanetID, 1));
            int polls = Count(log, "GetCommands.php");
            game.Run(10);
            // Two GetCommands polls in 10 s.
            Assert.Equal(2, Count(log, "GetCommands.php") - polls);

            int rpcs = dev.received.Count;
            // A close command for this planet makes the server remove it and end the battle of
            // each player on it.
            game.Web.SetCloseCommand(planet.Id, 0);
            Assert.True(game.RunUntil(() => planet.Removed && account.Battles == 1, 6));
            Assert.Equal(0, account.PlanetId);
            // Only messages received after the close command are searched, for the reboot-alert
            // RPC.
            Assert.Contains(dev.received.Skip(rpcs), b => RpcHash(b) == Hash("Player_", "Rpc_StopPlayerAndSHowRebootAlert"));
            // The device is still connected right after the alert and is dropped within the next 6
            // s.
            Assert.True(dev.isConnected);
            Assert.True(game.RunUntil(() => !dev.isConnected, 6));
        }
    }

    static int RpcHash(byte[] bytes)
    {
        var reader = new NetworkReader(bytes);
        // Skips the leading UInt16 of the UNET message.
        reader.ReadUInt16();
        // Message type 2 is UNET's RPC message, whose body starts with the packed RPC hash; any
        // other type returns 0, which matches no RPC.
        return reader.ReadInt16() == 2 ? (int)reader.ReadPackedUInt32() : 0;
    }

    static int Hash(string type, string rpc)
    {
        // Reads the private static kRpc field named after the RPC in the given type of the game
        // assembly; its value is the id RpcHash returns for that RPC.
        var field = typeof(playerInit).Assembly.GetType(type).GetField("kRpc" + rpc, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        return (int)field.GetValue(null);
    }

    [Fact]
    public void F1_in_Offline_starts_a_dedicated_server()
    {
        using (var game = new Game(withSecret: true))
        {
            Assert.True(game.RunUntil(() => game.Scene == "Offline", 20));
            Input.QueueKey(KeyCode.F1);
            var manager = Game.Get<net_ma_custom>("networkmanager");
            // A positive PlanetID means the server registered its planet.
            Assert.True(game.RunUntil(() => manager.PlanetID > 0, 10));
            Assert.True(game.Printed("LoadingPlanetsText = starting server.."));
            Assert.True(NetworkServer.active);
            Assert.False(NetworkClient.active);
        }
    }

    [Fact]
    public void Host_mode_brings_the_local_player_onto_its_planet()
    {
        using (var game = new Game(withSecret: true))
        {
            List<string> log = WebLog(game);
            Assert.True(game.RunUntil(() => game.Scene == "Offline", 20));
            WebServer.Account me = game.Web.GetAccount(int.Parse(PlayerPrefs.GetString("AccountID")));
            // 550 energy is split as 400 loaded power and 150 remaining energy, as the assertions
            // below show.
            me.Energy = 550;
            StartHost(game);
            Assert.True(game.Printed("LoadingPlanetsText = starting host.."));
            var manager = Game.Get<net_ma_custom>("networkmanager");
            Assert.True(NetworkServer.active && NetworkClient.active);
            Assert.Equal(game.Web.Planets[manager.PlanetID].Port, manager.networkPort);
            // The server loads the host user's info exactly once.
            Assert.True(game.RunUntil(() => Count(log, "GetUseInfo.php?RequestBy=server&UserId=" + me.Id) == 1, 1));
            Assert.True(game.RunUntil(() => me.PlanetId == manager.PlanetID, 1));
            var power = Game.Get<spawning>(Host);
            Assert.Equal(400, power.LoadedPower);
            Assert.Equal(150, power.Energy);
            Assert.Equal("Alpha", Game.Text(Host + "/Canvas/Ui/name"));
            game.Run(1.5f);
            // After 1.5 s the loading panel is hidden and the host player is shown at scale 100.
            Assert.Equal(0, Game.Scale("Canvas_3/LoadingPanel"));
            Assert.Equal(100, Game.Scale(Host));
            Assert.True(game.RunUntil(() => Game.Text("Canvas/rank_panel/top_players_Panel/rnk_1/rnk_pname") == "Alpha", 4));
            Assert.Equal("1", Game.Text("Canvas/rank_panel/top_players_Panel/rnk_all_players_back"));
        }
    }

    [Fact]
    public void A_second_device_joins_with_its_account_and_leaves()
    {
        using (var game = new Game(withSecret: true))
        {
            StartHost(game);
            WebServer.Account account = game.Web.CreateAccount("", "");
            account.NickName = "Bravo";
            // No balls, so the second device's player ranks below the host.
            account.Balls = 0;
            ExternalConnection dev = JoinDevice(game, account);
            string path = "SaiyanList_cvs/" + dev.player.name;
            Assert.Equal("Bravo", Game.Text(path + "/Canvas/Ui/name"));
            Assert.True(game.RunUntil(() => account.PlanetId == Game.Get<net_ma_custom>("networkmanager").PlanetID, 1));
            // The data provider still holds the host's own player id 9999 while another player is
            // on the planet.
            Assert.Equal(9999, Game.Get<StoreDataForLocalPlayer>("data_provider").LocalPlayerId);
            Assert.True(game.RunUntil(() => Game.Text("Canvas/rank_panel/top_players_Panel/rnk_all_players_back") == "2", 4));

            Program.Command("leave");
            // Leaving ends the device's battle, counted as one, removes its player object and
            // clears its PlanetId.
            Assert.True(game.RunUntil(() => account.Battles == 1, 1));
            Assert.Null(Game.Find(path));
            Assert.Equal(0, account.PlanetId);
            game.Run(3);
            // Three seconds later the rank panel counts only the host again.
            Assert.Equal("1", Game.Text("Canvas/rank_panel/top_players_Panel/rnk_all_players_back"));
            Assert.Equal("Alpha", Game.Text("Canvas/rank_panel/top_players_Panel/rnk_1/rnk_pname"));

            // a device leaves before its player is added, another after its login failed
            var bare = new ExternalConnection("192.168.1.150") { connectionId = 20 };
            Assert.True(NetworkServer.AddExternalConnection(bare));
            bare.Leave();
            // A wrong serial makes the login fail, and the device receives the login-fail RPC.
            ExternalConnection failed = Program.Join(account.Id.ToString(), "wrong");
            Assert.True(game.RunUntil(() => failed.received.Any(b => RpcHash(b) == Hash("playerInit", "Rpc_SendClientThatHisLoginFail")), 2));
            GameObject ghost = failed.player;
            Program.Command("leave");
            game.Run(0.1f);
            // Unity's == reports a destroyed object as null, so the player of the failed login was
            // removed when its device left.
            Assert.True(ghost == null);
            Assert.DoesNotContain(game.Screen, l => l.StartsWith("[error]"));
        }
    }

    static MessageBase Reply(string type, int id)
    {
        // Creates a message of the named type from the game assembly with its parameterless
        // constructor.
        var msg = (MessageBase)Activator.CreateInstance(typeof(playerInit).Assembly.GetType(type));
        // MyId is set only for a positive id; the disconnect request passes 0 and keeps the
        // default.
        if (id > 0) msg.GetType().GetField("MyId").SetValue(msg, id);
        return msg;
    }

    static float PingField(ExternalConnection dev, string name, float? set = null)
    {
        // A private instance field of playerInit, read and optionally written on the given
        // device's player.
        var field = typeof(playerInit).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var init = dev.player.GetComponent<playerInit>();
        if (set.HasValue) field.SetValue(init, set.Value);
        return (float)field.GetValue(init);
    }

    [Fact]
    public void Each_player_gets_its_own_ping_and_disconnect_request()
    {
        using (var game = new Game(withSecret: true))
        {
            StartHost(game);
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            // a locale that writes a decimal comma
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                WebServer.Account first = game.Web.CreateAccount("", ""), second = game.Web.CreateAccount("", "");
                ExternalConnection one = JoinDevice(game, first), two = JoinDevice(game, second);
                // the first device's ping is dated 100 s back, so its reply's delay is 100 s and less than a minute more
                Assert.True(game.RunUntil(() => one.receivedTypes.Count(t => t == 48) > 0 && two.receivedTypes.Count(t => t == 48) > 0, 6));
                int count = one.receivedTypes.Count(t => t == 48);
                PingField(one, "LastPingSentAt", -100f);
                // A forged ping reply from the first device, carrying its own player id.
                one.SendToServer(playerInit.ResponseServertestPingMsg, Reply("ResponseServertestPing", one.player.GetComponent<playerInit>().MyPlayerId));
                game.Run(0.1f);
                Assert.InRange(PingField(one, "PingVal"), 100f, 160f);
                // The second device's PingVal stays 0, so the first device's reply changed only
                // its own player.
                Assert.Equal(0f, PingField(two, "PingVal"));
                Assert.True(game.RunUntil(() => one.receivedTypes.Count(t => t == 48) > count, 6));
                // The next ping result sent to the first device carries the PingVal the server
                // computed for it.
                Assert.Equal(PingField(one, "PingVal"), one.LastReceived<MsgPingClientWithItsPingSpeed>(48).PingVal);

                // Asks the server to disconnect the first device only.
                one.SendToServer(playerInit.AskServerDisconMeMsg, Reply("AskServerDisconnectMe", 0));
                Assert.True(game.RunUntil(() => first.Battles == 1, 1));
                Assert.Equal(0, second.Battles);
                // Under a decimal-comma locale the network speed value is still shown as digits
                // only.
                Assert.Matches("^[0-9]+$", Game.Text("Canvas/NetSpeeedChrono/val"));
                Assert.DoesNotContain(game.Screen, l => l.StartsWith("[error]"));
            }
            finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        }
    }

    [Fact]
    public void Joining_a_planet_with_no_server_fails_through_the_timeout()
    {
        using (var game = new Game())
        {
            Assert.True(game.RunUntil(() => game.Scene == "Offline", 20));
            const string planet = "Canvas/root_center_Panel/center_Panel/AvailablePlanets/ScrollerPanel/Planets/PlanetRandom";
            // Sets the address and port a planet row would send; port 7790 has no server in this
            // test.
            Program.Call(planet, "Planet.SendipAddress", "127.0.0.1");
            Program.Call(planet, "Planet.Sendnet_port", "7790");
            Program.Call(planet, "Planet.JoinPlayerToPlanet");
            var manager = Game.Get<net_ma_custom>("networkmanager");
            Assert.True(game.RunUntil(() => NetworkClient.active, 1));
            Assert.Equal("127.0.0.1", manager.client.serverIp);
            Assert.Equal(7790, manager.client.serverPort);
            // The client waits, reports a slow connection and then gives up through its timeout.
            Assert.True(game.RunUntil(() => game.Printed("LoadingPanel/Text = Slow Connection.."), 3));
            Assert.True(game.RunUntil(() => Game.Scale("Canvas_3/ShowAlert/Panel") == 1, 1));
            // The failed join leaves the game in Offline with the client stopped and the
            // disconnect alert shown.
            Assert.Equal("Offline", game.Scene);
            Assert.False(NetworkClient.active);
            Assert.Equal("You are disconnected !", Game.Text("Canvas_3/ShowAlert/Panel/Title"));
        }
    }
}
