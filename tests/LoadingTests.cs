/*
 * Checks the boot sequence in the loading scene: a first launch creating an account, a later
 * launch signing in with the saved one, and settings parsed whatever the device's number format.
 * It also checks server answers that keep the game in Load_Scene behind a panel or alert. Most
 * tests boot once to Offline, then change the server or the saved PlayerPrefs and call Launch
 * again, so only the second boot meets the changed state.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Issue 2: boot, loading screen, sign-in (Load_Scene).</summary>
public class LoadingTests
{
    const string Bar = "Canvas/LoadingPanel/progressBarePanel/bare", Status = "Canvas/LoadingPanel/LoadingStatus";
    static StoreDataForLocalPlayer Store { get { return Game.Get<StoreDataForLocalPlayer>("data_provider"); } }
    /// <summary>
    /// Loading-screen buttons are reached by calling Load_game handlers on the Loading object.
    /// </summary>
    static void Press(string method) { Program.Call("Loading", "Load_game." + method); }
    /// <summary>
    /// A panel counts as shown only at scale 1; hidden ones exist at scale 0.
    /// </summary>
    static bool Shown(string path) { GameObject go = Game.Find(path); return go != null && go.transform.localScale.x == 1; }

    /// <summary>
    /// One normal boot in client mode, without the secret, so later launches sign in with the
    /// account it created.
    /// </summary>
    static Game Started()
    {
        var game = new Game();
        Assert.True(game.RunUntil(() => game.Scene == "Offline"));
        return game;
    }

    [Fact]
    public void First_launch_creates_an_account_and_opens_Offline()
    {
        using (var game = new Game())
        {
            var bar = new List<float>();
            Assert.True(game.RunUntil(() =>
            {
                // The condition runs on each step, so it records every bar scale seen while
                // Load_Scene is active.
                if (game.Scene == "Load_Scene") bar.Add(Game.Scale(Bar));
                return game.Scene == "Offline";
            }));
            GameSettings s = Game.Get<GameSettings>("data_provider");
            Assert.Equal(400, s.S4_RequiredPower);
            Assert.Equal(400, s.InitLoadedPower);
            Assert.Equal(700f, s.PlayerRunSpeed);
            Assert.Equal(1000f, s.BigPankSpeed);
            Assert.Equal(1500f, s.plasmaSpeed);
            Assert.Equal(1, PlayerPrefs.GetInt("LOGIN"));
            string id = PlayerPrefs.GetString("AccountID");
            WebServer.Account account = game.Web.GetAccount(int.Parse(id));
            Assert.Equal(account.Serial, PlayerPrefs.GetString("DeviceSerial"));
            Assert.Equal(50, account.Serial.Length);
            Assert.Equal(id, Store.global_id);
            Assert.Equal(account.Serial, Store.DeviceIdSerial);
            Assert.Equal("400", Store.Energy);
            Assert.Equal(2, Store.FeedsJsonDataArrays.Length);
            Assert.Equal("Welcome", JsonUtility.FromJson<FeedData>(Store.FeedsJsonDataArrays[0]).type);
            // the bar moves up stage by stage (each answer comes within a frame here), then Offline opens
            Assert.Equal(new[] { 0f, 0.2f, 0.3f }, bar.Distinct());
        }
    }

    [Theory]
    [InlineData("de-DE")]
    [InlineData("fr-FR")]
    public void Settings_with_point_decimals_load_on_a_comma_decimal_device(string culture)
    {
        // The culture belongs to the thread that later tests share, so it is restored in finally
        // even when the assert fails.
        CultureInfo before = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo(culture);
        try
        {
            using (var game = Started())
                Assert.Equal(0.025f, Game.Get<GameSettings>("data_provider").HideAttackPowerChargeHalfAddVal);
        }
        finally { CultureInfo.CurrentCulture = before; }
    }

    [Fact]
    public void Returning_launch_signs_in_as_the_same_account()
    {
        using (var game = Started())
        {
            string id = Store.global_id;
            int accounts = game.Web.Accounts.Count;
            var requests = new List<string>();
            // Every request from here on is collected, so only the second launch's requests are
            // checked.
            game.Web.Log = requests.Add;
            // Launch keeps the data folder, so the saved account id and serial are used.
            game.Launch();
            Assert.True(game.RunUntil(() => game.Scene == "Offline"));
            Assert.Equal(id, Store.global_id);
            Assert.Equal(accounts, game.Web.Accounts.Count);
            Assert.Contains(requests, r => r.Contains("GetUseInfo.php?&RequestBy=client&CurrentClientVersion=5&UserId=" + id
                + "&UserSerial=" + PlayerPrefs.GetString("DeviceSerial") + "&LoadGame=true"));
            Assert.DoesNotContain(requests, r => r.Contains("CreateNewAccount.php"));
        }
    }

    [Theory]
    [InlineData("maintenance")]
    [InlineData("upgrade")]
    [InlineData("invalid account")]
    [InlineData("settings without id")]
    [InlineData("no web server")]
    public void Answers_that_stop_loading(string answer)
    {
        using (var game = Started())
        {
            // Each case changes the server or the saved serial after the first boot, so only the
            // relaunch meets it.
            if (answer == "maintenance") game.Web.Settings.Maintenance = true;
            // Server version 6 is above the client's 5, the CurrentClientVersion sent in the
            // sign-in request.
            if (answer == "upgrade") game.Web.Settings.CurrentVersion = 6;
            // A 50-character serial has the right length but matches no account.
            if (answer == "invalid account") { PlayerPrefs.SetString("DeviceSerial", new string('x', 50)); PlayerPrefs.Save(); }
            if (answer == "settings without id") game.Web.Settings.Row.Clear();
            if (answer == "no web server") game.Web.Stop();
            game.Launch();
            game.Run(3);
            Assert.Equal("Load_Scene", game.Scene);
            // alert stays null unless the alert panel is at scale 1, so a missing alert fails the
            // title checks below.
            string alert = Game.Scale("Canvas_3/ShowAlert/Panel") == 1 ? Game.Text("Canvas_3/ShowAlert/Panel/Title") : null;
            switch (answer)
            {
                case "maintenance":
                    Assert.Equal(1, Game.Scale("Canvas_2/ServerMaintenancePanel"));
                    Assert.Equal(0, Game.Scale("Canvas_2/UpgradeRequirePanel"));
                    break;
                case "upgrade":
                    Assert.Equal(1, Game.Scale("Canvas_2/UpgradeRequirePanel"));
                    Press("GetNewVersion");
                    Assert.True(game.Printed("[open url] http://127.0.0.1/store"));
                    break;
                case "invalid account":
                case "settings without id":
                    Assert.Equal(answer == "invalid account" ? "Incorrect Account info !" : "Incorrect GameSettings !", Game.Text(Status));
                    Assert.Equal("Invalid Account", alert);
                    Assert.Equal(1, Game.Scale("Canvas/LoadingPanel/CreateNewAccount"));
                    break;
                default:
                    Assert.Equal("Connection fail !", Game.Text(Status));
                    Assert.StartsWith("Fail connect to server", alert);
                    break;
            }
            // Account and connection failures offer Try again; maintenance and upgrade don't.
            if (answer != "maintenance" && answer != "upgrade") Assert.Equal(1, Game.Scale("Canvas/LoadingPanel/TryAgain"));
        }
    }

    [Fact]
    public void Try_again_reloads_Load_Scene_and_starts_over()
    {
        using (var game = Started())
        {
            game.Web.Settings.Maintenance = true;
            game.Launch();
            Assert.True(game.RunUntil(() => Shown("Canvas_2/ServerMaintenancePanel"), 5));
            game.Web.Settings.Maintenance = false;
            // Maintenance is off again before Try again, so the restarted boot gets through.
            Press("TryAgainBtn");
            game.Run(0.1f);
            // After 0.1 seconds the scene is Load_Scene afresh with the panel hidden, and it then
            // goes on to Offline.
            Assert.Equal("Load_Scene", game.Scene);
            Assert.Equal(0, Game.Scale("Canvas_2/ServerMaintenancePanel"));
            Assert.True(game.RunUntil(() => game.Scene == "Offline", 5));
        }
    }

    [Fact]
    public void Create_new_account_clears_the_saved_identity_and_makes_a_new_one()
    {
        using (var game = Started())
        {
            string old = Store.global_id;
            // The wrong serial makes the relaunch fail sign-in and offer a new account; NickName
            // is saved so the clearing can be seen.
            PlayerPrefs.SetString("DeviceSerial", "wrong");
            PlayerPrefs.SetString("NickName", "Old");
            PlayerPrefs.Save();
            game.Launch();
            Assert.True(game.RunUntil(() => Shown("Canvas/LoadingPanel/CreateNewAccount"), 5));
            Press("ForceCreateNewAccount");
            // The saved nickname is gone as soon as the handler returns, before any server answer.
            Assert.False(PlayerPrefs.HasKey("NickName"));
            Assert.True(game.RunUntil(() => game.Scene == "Offline", 5));
            string id = PlayerPrefs.GetString("AccountID");
            Assert.NotEqual(old, id);
            Assert.Equal(id, Store.global_id);
            Assert.Equal(game.Web.GetAccount(int.Parse(id)).Serial, PlayerPrefs.GetString("DeviceSerial"));
        }
    }
}
