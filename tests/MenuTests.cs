using System;
using System.Collections.Generic;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

/// <summary>Issue 4: the main menu (Offline) and the GetEnergy scene.</summary>
public class MenuTests
{
    /// <summary>
    /// Hierarchy path prefixes; each ends in a slash so tests append a child path such as
    /// "InfoPanel/Battles/val", except List, which is joined with an explicit "/".
    /// </summary>
    const string Right = "Canvas/right_Panel/UserInfoSmallPanel/", Enemies = "Canvas/left_Panel/TopEnemies/",
        Strongest = "Canvas/left_Panel/StrongestInTheUniversePanel/", Card = "Canvas_2/ShowPlayerInfo/Panel/",
        Energy = "Canvas_2/WatchVideoToGetEnergyPanel/Panel/", List = "Canvas/root_center_Panel/center_Panel/AvailablePlanets/ScrollerPanel/Planets",
        Inputs = "Canvas/root_center_Panel/bottom_Panel/";
    /// <summary>
    /// Looked up again through Game.Get on every read, so after a Relaunch it resolves whatever
    /// component is present at that moment.
    /// </summary>
    static StoreDataForLocalPlayer Store { get { return Game.Get<StoreDataForLocalPlayer>("data_provider"); } }
    static net_ma_custom Net { get { return Game.Get<net_ma_custom>("networkmanager"); } }
    static string Cover { get { return Game.Text("Canvas/PlanetsCoverPanel/Text"); } }
    /// <summary>
    /// The method is named as "Type.Method", and Program.Call runs it on the object at the given
    /// path.
    /// </summary>
    static void Press(string path, string method) { Program.Call(path, method); }

    /// <summary>A first launch that reaches the menu; the settings of the web stand-in may be changed first.</summary>
    static Game Menu(Action<WebServer.Server> before = null)
    {
        // Constructing the Game starts the launch, but the scene is only reached inside RunUntil
        // below.
        var game = new Game();
        // Runs before any game time passes, so server settings such as NewAccountEnergy already
        // hold when the launch creates this device's account.
        if (before != null) before(game.Web);
        Assert.True(game.RunUntil(() => game.Scene == "Offline"));
        // Half a second more of game time before the test reads or changes the menu.
        game.Run(0.5f);
        return game;
    }

    /// <summary>
    /// Parses the local player's global_id and returns the server's account record; changes to it
    /// are seen by the game's next requests.
    /// </summary>
    static WebServer.Account Me(Game game) { return game.Web.GetAccount(int.Parse(Store.global_id)); }

    static WebServer.Account Other(Game game, string nick, string country = "")
    {
        // Creates a separate account with the given country and an "Android" platform, so it can
        // act as an enemy, a killer or a top player.
        WebServer.Account a = game.Web.CreateAccount(country, "Android");
        a.NickName = nick;
        return a;
    }

    static WebServer.Planet Planet(Game game, int port)
    {
        // Id is Count + 1, so planets added in order get ids 1, 2, 3; that is why the first planet
        // later shows "id:1" and is asked for as "PlanetId=1".
        var p = new WebServer.Planet { Id = game.Web.Planets.Count + 1, Ip = "127.0.0.1", Port = port, StartedAt = DateTime.Now, LastHeartbeat = DateTime.Now };
        // The write is made under game.Web.Sync, the lock object of the server's state.
        lock (game.Web.Sync) game.Web.Planets[p.Id] = p;
        return p;
    }

    static void Relaunch(Game game)
    {
        // Launches again and waits for Offline, so account data changed on the server since the
        // first launch is fetched anew.
        game.Launch();
        Assert.True(game.RunUntil(() => game.Scene == "Offline"));
        game.Run(0.5f);
    }

    [Fact]
    public void Profile_panel_shows_the_account_and_waits_while_the_server_processes_a_match()
    {
        using (var game = Menu())
        {
            WebServer.Account me = Me(game), killer = Other(game, "bravo");
            // PlayingTime 3725 s is 1 h 2 min 5 s, shown as "01:02:05"; Balls 1500 is shown as
            // "1.5K".
            me.Battles = 7; me.Energy = 900; me.PlayingTime = 3725; me.Balls = 1500; me.CollectToday = 20; me.CollectDay = DateTime.Now.Date;
            // With the killer at 3000 balls, the all-time bar reads "1.5K/3K" and its front scales
            // to 1500 / 3000 = 0.5.
            killer.Balls = 3000;
            game.Web.Defeats.Add(new WebServer.Defeat { Id = 1, VictimId = me.Id, KillerId = killer.Id, At = DateTime.Now });
            // A PlanetId on the account makes the server treat the user as still being processed,
            // which blocks the menu after the relaunch.
            me.PlanetId = Planet(game, 7801).Id;
            Relaunch(game);
            Assert.Equal(1, Game.Scale("Canvas_3/ServerStillprocessingClientDataPanel"));
            Assert.StartsWith("Please Wait...", Game.Text("Canvas_3/LoadingPanel/Text"));
            var polls = new List<string>();
            // Keeps only the reload polls; each is expected to end with the UserProcessing answer
            // while PlanetId is set.
            game.Web.Log = l => { if (l.Contains("Reload=true")) polls.Add(l); };
            game.Run(1.1f);
            // At least two polls within 1.1 s show that the menu keeps retrying rather than giving
            // up after one answer.
            Assert.True(polls.Count >= 2 && polls.All(l => l.EndsWith("UserProcessing")));
            // Clearing PlanetId lets the next poll succeed, so within a second the panel hides and
            // the profile fills.
            me.PlanetId = 0;
            game.Run(1);
            Assert.Equal(0, Game.Scale("Canvas_3/ServerStillprocessingClientDataPanel"));
            Assert.Equal(me.Id.ToString(), Game.Text(Right + "InfoPanel/Global_id/val"));
            Assert.Equal("7", Game.Text(Right + "InfoPanel/Battles/val"));
            Assert.Equal("900", Game.Text(Right + "InfoPanel/Energy/val"));
            Assert.Equal("01:02:05", Game.Text(Right + "InfoPanel/PlayingTime/val"));
            Assert.Equal("1.5K", Game.Text(Right + "BallsPanel/val/Total"));
            Assert.Equal("20", Game.Text(Right + "BallsPanel/val/Today"));
            Assert.Equal("AllTime 1.5K/3K", Game.Text(Right + "Rating/body/GlobaleRatingbar/RatingOutof"));
            Assert.Equal(0.5f, Game.Scale(Right + "Rating/body/GlobaleRatingbar/globalratingbarfront"), 2);
            // "20/20" shows this user's 20 balls collected today against the best value the menu
            // received.
            Assert.Equal("today 20/20", Game.Text(Right + "Rating/body/todayRatingbar/RatingOutof"));
            // One defeat by the killer counts in "others"; no revenge has been taken, so "you"
            // stays 0.
            Assert.Equal("1", Game.Text("Canvas/right_Panel/DefeatedVsRevengePanel/DefeatedPanel/others"));
            Assert.Equal("0", Game.Text("Canvas/right_Panel/DefeatedVsRevengePanel/RevengePanel/you"));
        }
    }

    [Fact]
    public void Top_enemies_and_strongest_lists_fill_periodically_and_from_their_options()
    {
        using (var game = Menu())
        {
            WebServer.Account me = Me(game), alpha = Other(game, "alpha", "FR"), charlie = Other(game, "charlie", "DE");
            // Same country as alpha but not charlie, so the country option of the strongest list
            // keeps only alpha.
            me.Country = "FR";
            alpha.CollectToday = 50; charlie.CollectToday = 80; alpha.CollectDay = charlie.CollectDay = DateTime.Now.Date;
            // Charlie's defeat is two days old, so the default "today" enemies list holds only
            // alpha, and only the "All" option adds charlie.
            game.Web.Defeats.Add(new WebServer.Defeat { Id = 1, VictimId = me.Id, KillerId = charlie.Id, At = DateTime.Now.AddDays(-2) });
            game.Web.Defeats.Add(new WebServer.Defeat { Id = 2, VictimId = me.Id, KillerId = alpha.Id, At = DateTime.Now });
            Relaunch(game);
            Assert.Equal("alpha", Game.Text(Enemies + "InfoPanel/Pos_1/Name"));
            Assert.Equal("", Game.Text(Enemies + "InfoPanel/Pos_2/Name"));
            Assert.Equal(0.5f, Game.Scale(Enemies + "InfoPanel/Pos_1/enemiebar/enemiebarfront"));
            // By default the strongest list ranks everyone by today's balls: charlie 80 above
            // alpha 50.
            Assert.Equal("charlie", Game.Text(Strongest + "InfoPanel/Pos_1/Name"));
            Assert.Equal("80", Game.Text(Strongest + "InfoPanel/Pos_1/Balls"));
            Assert.Equal("alpha", Game.Text(Strongest + "InfoPanel/Pos_2/Name"));
            Assert.Equal("FR", Game.Text(Strongest + "Option/CountryOnly/Text"));
            // Switches both lists to their other options; the replies arrive within the 0.1 s that
            // follows.
            Press("Main Camera", "OfflineScene.Call_LoadTopEnemies_All");
            Press("Main Camera", "OfflineScene.Call_LoadStrongestInTheUniverse_Country");
            game.Run(0.1f);
            Assert.Equal("charlie", Game.Text(Enemies + "InfoPanel/Pos_2/Name"));
            Assert.Equal("alpha", Game.Text(Strongest + "InfoPanel/Pos_1/Name"));
            Assert.Equal("", Game.Text(Strongest + "InfoPanel/Pos_2/Name"));
            // Pos_2 of the strongest list is now empty, so asking for its user info must leave the
            // player card hidden.
            Press(Strongest + "InfoPanel/Pos_2", "AboutUser_.LoadThisUserInfo");
            Assert.Equal(0, Game.Scale("Canvas_2/ShowPlayerInfo"));
            // After 30 s the periodic reload has refilled the enemies list with today's view, so
            // charlie's row at Pos_2 is cleared again.
            game.Run(30);
            Assert.Equal("alpha", Game.Text(Enemies + "InfoPanel/Pos_1/Name"));
            Assert.Equal("", Game.Text(Enemies + "InfoPanel/Pos_2/Name"));
            // the emptied row opens no player card
            Press(Enemies + "InfoPanel/Pos_2", "AboutUser_.LoadThisUserInfo");
            Assert.Equal(0, Game.Scale("Canvas_2/ShowPlayerInfo"));
        }
    }

    [Fact]
    public void Feed_rotates_entries_one_by_one_and_wraps_around()
    {
        using (var game = Menu())
        {
            // Clears the captured screen output so only feed changes from this point on are
            // counted.
            game.Screen.Clear();
            game.Run(75);
            // The prefix "[text] Canvas/FeedPanel/Text = " is 31 characters, so Substring(31, 5)
            // takes the first five characters of each shown entry.
            var shown = game.Screen.Where(l => l.StartsWith("[text] Canvas/FeedPanel/Text = ")).Select(l => l.Substring(31, 5)).ToList();
            // Over 75 s the feed shows the first entry, then the second, then the first again, so
            // it cycles through its entries and starts over.
            Assert.Equal(new[] { "Welco", "Watch", "Welco" }, shown);
            Assert.DoesNotContain(game.Screen, l => l.StartsWith("[error]"));
        }
    }

    [Fact]
    public void Feed_goes_on_past_an_empty_first_entry()
    {
        // Menu is not used: the feed array is changed as soon as Offline appears, before the
        // half-second settle.
        using (var game = new Game())
        {
            Assert.True(game.RunUntil(() => game.Scene == "Offline"));
            // Prepends a blank entry to the feed loaded from the server, so the rotation begins on
            // an empty string.
            Store.FeedsJsonDataArrays = new[] { "" }.Concat(Store.FeedsJsonDataArrays).ToArray();
            game.Screen.Clear();
            // Runs 30 s longer than the previous test to make room for the blank entry's slot.
            game.Run(105);
            var shown = game.Screen.Where(l => l.StartsWith("[text] Canvas/FeedPanel/Text = ")).Select(l => l.Substring(31, 5)).ToList();
            // The same three entries as before, so the blank entry leads to no shown feed text and
            // the rotation moves on.
            Assert.Equal(new[] { "Welco", "Watch", "Welco" }, shown);
        }
    }

    [Fact]
    public void Player_card_opens_short_then_full_and_its_left_button_joins_the_players_planet()
    {
        using (var game = Menu())
        {
            WebServer.Account me = Me(game), bravo = Other(game, "bravo");
            // bravo is on planet 1 at port 7801, which the card reports and the left button later
            // connects to.
            bravo.PlanetId = Planet(game, 7801).Id;
            // 90061 s is 25 h 1 min 1 s; the card shows hours past 24 as "25:01:01" instead of
            // rolling over to days.
            bravo.PlayingTime = 90061;
            for (int i = 1; i <= 2; i++) game.Web.Defeats.Add(new WebServer.Defeat { Id = i, VictimId = me.Id, KillerId = bravo.Id, At = DateTime.Now });
            Press("Main Camera", "OfflineScene.Call_LoadTopEnemies_today");
            game.Run(0.1f);
            // Loads the short card first and the full info afterwards; the short part is asserted
            // after 0.1 s, the full part after another 0.6 s.
            Press(Enemies + "InfoPanel/Pos_1", "AboutUser_.LoadThisUserInfoMinAndFull");
            game.Run(0.1f);
            Assert.Equal(1, Game.Scale("Canvas_2/ShowPlayerInfo"));
            Assert.Equal("bravo", Game.Text(Card + "TopPanel/Enemy/name"));
            Assert.Equal("2", Game.Text(Card + "TopPanel/Enemy/DCount/Text"));
            Assert.Equal("Playing on planet ( 1 )", Game.Text(Card + "bodyPanel/StatusPanel/Text"));
            Assert.Equal(1, Game.Scale(Card + "bodyPanel/btnPanel/LeftButton"));
            // The label is "Revenge" for this killer, who is on a planet.
            Assert.Equal("Revenge", Game.Text(Card + "bodyPanel/btnPanel/LeftButton/Text"));
            game.Run(0.6f);
            Assert.Equal(bravo.Id.ToString(), Game.Text(Card + "bodyPanel/InfoPanel/Info/Global_id/val"));
            Assert.Equal("2", Game.Text(Card + "bodyPanel/InfoPanel/Info/TotalDefeaeted/val/Out"));
            Assert.Equal("25:01:01", Game.Text(Card + "bodyPanel/InfoPanel/Info_2/TotalPlaying/val"));
            var requests = new List<string>();
            // Records every web request from here on, to check the order of calls made by the
            // revenge join.
            game.Web.Log = requests.Add;
            Press(Enemies + "InfoPanel/Pos_1", "AboutUser_.AboutUserLeftBtnClicked");
            Assert.True(game.RunUntil(() => Net.networkPort == 7801, 1));
            Assert.Equal("127.0.0.1", Net.networkAddress);
            // The revenge target is stored before connecting, so the next battle knows whom the
            // revenge is against.
            Assert.Equal(bravo.Id, Store.NextBattleRevengeFromGlobalId);
            Assert.Equal("connecting to planet..", Cover);
            // The join first checks the planet and the revenge target on the server, then asks
            // JoinBattle, whose reply ends in "Allow".
            Assert.Contains(requests, r => r.Contains("CheckUserAndPlanetForRevenge.php?PlanetId=1&RevengeFromUserId=" + bravo.Id));
            Assert.Contains(requests, r => r.Contains("JoinBattle.php?Ip=127.0.0.1&Port=7801") && r.EndsWith("Allow"));
        }
    }

    [Fact]
    public void Player_card_full_info_waits_for_a_slow_short_reply()
    {
        using (var game = Menu())
        {
            WebServer.Account me = Me(game), bravo = Other(game, "bravo"), charlie = Other(game, "charlie");
            // bravo has two of the three defeats and charlie one, so their enmity is 2/3 shown as
            // "66%" and 1/3 shown as "33%".
            for (int i = 1; i <= 3; i++) game.Web.Defeats.Add(new WebServer.Defeat { Id = i, VictimId = me.Id, KillerId = i < 3 ? bravo.Id : charlie.Id, At = DateTime.Now });
            Relaunch(game);
            // Delays only the short AboutUser reply by one second, so the full reply would arrive
            // first without an ordering guard.
            WWW.Latency = url => url.Contains("AboutUser.php") && !url.Contains("Full") ? 1 : 0;
            try
            {
                Press(Enemies + "InfoPanel/Pos_1", "AboutUser_.LoadThisUserInfoMinAndFull");
                game.Run(2);
                Assert.Equal("66%", Game.Text(Card + "bodyPanel/InfoPanel/TPanel/Enmity/val"));
                Press(Enemies + "InfoPanel/Pos_2", "AboutUser_.LoadThisUserInfoMinAndFull");
                game.Run(2);
                // The second card must show charlie's 33% and not keep bravo's value from the
                // slower reply of the first card.
                Assert.Equal("33%", Game.Text(Card + "bodyPanel/InfoPanel/TPanel/Enmity/val"));
            }
            finally { WWW.Latency = null; }
        }
    }

    [Fact]
    public void Energy_panel_opens_below_S4_and_a_rewarded_video_adds_energy()
    {
        // A new account starting at 150 energy is below the 200 needed to be ready, so the energy
        // panel opens and its close button is hidden.
        using (var game = Menu(web => web.Settings.NewAccountEnergy = 150))
        {
            Assert.Equal("150", Game.Text(Energy + "EnergyValAndLogoPanel/Val"));
            Assert.Equal(1, Game.Scale(Energy + "S_characters/SaiyanMsg_2"));
            Assert.Equal("Watch video i need 200 to be ready !", Game.Text(Energy + "S_characters/SaiyanMsg_2/Text"));
            Assert.Equal(1, Game.Scale("Canvas/right_Panel/SaiyanNeedEnergy"));
            Assert.Equal(0, Game.Scale(Energy + "BtnsPanel/Close"));
            Press("Main Camera", "AdmobRewardVideo.ShowRewardBasedVideo");
            // One rewarded video adds 100: 150 becomes 250, and the next message asks for 300.
            Assert.True(game.RunUntil(() => Game.Text(Energy + "EnergyValAndLogoPanel/Val") == "250", 2));
            Assert.Equal(250, Me(game).Energy);
            Assert.Equal("Watch video i need 300 to be ready !", Game.Text(Energy + "S_characters/SaiyanMsg_3/Text"));
            Assert.True(game.Printed("GoogleMobileAds: rewarded video shown"));

            // At 2000 energy the server refuses the reward and the menu shows the limit alert
            // instead.
            Me(game).Energy = 2000;
            Press("Main Camera", "AdmobRewardVideo.ShowRewardBasedVideo");
            Assert.True(game.RunUntil(() => Game.Scale("Canvas_3/ShowAlert/Panel") == 1, 2));
            Assert.Equal("Reward limit reached ! ", Game.Text("Canvas_3/ShowAlert/Panel/Title"));

            Me(game).Energy = 300;
            // Makes the ad take 30 s to load, longer than the 12 s run below.
            MobileAds.LoadSeconds = 30;
            try
            {
                game.Screen.Clear();
                Press("Main Camera", "AdmobRewardVideo.ShowRewardBasedVideo");
                // 12 s pass without the ad loading.
                game.Run(12);
            }
            finally { MobileAds.LoadSeconds = 0; }
            Assert.False(game.Printed("GoogleMobileAds: rewarded video shown"));
            // The reward is still credited without a video, 300 becoming 400, and the close button
            // appears.
            Assert.Equal(400, Me(game).Energy);
            Assert.Equal(1, Game.Scale(Energy + "BtnsPanel/Close"));
        }
    }

    [Fact]
    public void GetEnergy_scene_shows_the_rewards_marks_the_video_done_and_closes_back()
    {
        using (var game = Menu())
        {
            Press("Canvas/right_Panel/GetEnergyBtn", "GetEnergyBtn.LoadGetEnergyScene");
            game.Run(0.1f);
            Assert.Equal("GetEnergy", game.Scene);
            // The scene's reward labels are read from its text objects right after it loads.
            Assert.Equal("+100K", Game.Text("Canvas/RewadedVideoEnergyVal"));
            Assert.Equal("+500K", Game.Text("Canvas/RewadedFbLinkEnergyVal"));
            Press("Main Camera", "AdmobRewardVideo.ShowRewardBasedVideo");
            Assert.True(game.RunUntil(() => Game.Text("Canvas/WatchShortVideoRewardedBtn/Text") == "Done", 2));
            // The account's energy after the video watched in this scene.
            Assert.Equal(500, Me(game).Energy);
            Press("Store", "GetEnergyStore.CloseGetEnergyScene");
            game.Run(0.1f);
            Assert.Equal("Offline", game.Scene);
            // the ad's handlers are this scene's component's alone, added once (the second show loads the ad again)
            foreach (int energy in new[] { 600, 700 })
            {
                game.Screen.Clear();
                Press("Main Camera", "AdmobRewardVideo.ShowRewardBasedVideo");
                Assert.True(game.RunUntil(() => Me(game).Energy == energy, 2));
                // Exactly one closed-handler line per show: a second subscription would log it
                // twice.
                Assert.Single(game.Screen, l => l.EndsWith("HandleRewardBasedVideoClosed..."));
            }
        }
    }

    static List<GameObject> Rows()
    {
        // The direct children of the planets list, without the PlanetRandom row, which is always
        // present and only joins a random planet.
        return Game.Find(List).transform.Cast<Transform>().Select(t => t.gameObject).Where(g => g.name != "PlanetRandom").ToList();
    }

    [Fact]
    public void Planets_list_fills_refreshes_and_joins_or_shows_why_not()
    {
        using (var game = Menu())
        {
            WebServer.Planet one = Planet(game, 7801), two = Planet(game, 7778);
            two.Balls = 12;
            WebServer.Account player = Other(game, "raditz");
            // raditz being on planet 1 with 1500 session energy gives that row 1 player and "1.5K"
            // power.
            player.PlanetId = one.Id; player.SessionEnergy = 1500;
            Press("PlanetsLoader", "loadPlanets.LoadAvailablePlanets");
            game.Run(0.1f);
            Assert.Equal(2, Rows().Count);
            Transform panel = Rows()[0].transform.Find("PlanetPanel");
            Assert.Equal(new[] { "id:1", "1", "1.5K", "0" }, new[] { "PlanetId", "PlayersText", "PowerText", "BallsText" }.Select(n => panel.Find(n).GetComponent<UnityEngine.UI.Text>().text));
            Assert.Equal("12", Rows()[1].transform.Find("PlanetPanel/BallsText").GetComponent<UnityEngine.UI.Text>().text);
            // A third planet appears on the server; within 10 s the list refreshes by itself and
            // shows three rows.
            Planet(game, 7779);
            game.Run(10);
            Assert.Equal(3, Rows().Count);

            // Row 1 is the planet at port 7778, so joining it sets the manager's port to 7778.
            Rows()[1].GetComponent<Planet>().JoinThisPlanet();
            Assert.True(game.RunUntil(() => Net.networkPort == 7778, 1));
            Assert.Equal("connecting to planet..", Cover);
            Assert.True(NetworkClient.active);
            // Stopping the connection ends the client, turns off IsCanStart and hides the cover
            // panel.
            Press("Pause", "pause.StopConnecting");
            game.Run(0.1f);
            Assert.False(NetworkClient.active);
            Assert.False(Net.IsCanStart.isOn);
            Assert.Equal(0, Game.Scale("Canvas/PlanetsCoverPanel"));

            // With a limit of one player, planet 1, already holding raditz, is full and the join
            // shows the limit message.
            game.Web.Settings.MaxPlayersPerPlanet = 1;
            Rows()[0].GetComponent<Planet>().JoinThisPlanet();
            game.Run(0.1f);
            Assert.Equal("Players limit reached,please select another planet.", Cover);
            // With every planet removed, the random join finds none.
            foreach (WebServer.Planet p in game.Web.Planets.Values) p.Removed = true;
            Press(List + "/PlanetRandom", "Planet.JoinRandomPlanet");
            game.Run(0.1f);
            Assert.Equal("No Planet ! Please try again ", Cover);
            // Only planet 2 remains, so the random join has to connect to port 7778.
            two.Removed = false;
            Press(List + "/PlanetRandom", "Planet.JoinRandomPlanet");
            Assert.True(game.RunUntil(() => Net.networkPort == 7778 && NetworkClient.active, 1));
            Assert.Equal("connecting to random planet..", Cover);
        }
    }

    [Fact]
    public void Nickname_and_messages_switch_tabs_are_sent_with_the_join_and_kept()
    {
        using (var game = Menu())
        {
            Planet(game, 7801);
            // Each tab button shows its own input and hides the other two, as the scale triples
            // show.
            Press(Inputs + "WinImobtn", "ImoBtns.ImoBtnClicked");
            Assert.Equal(new[] { 0f, 1f, 0f }, new[] { "NickName", "WinMsg", "LoseMsg" }.Select(n => Game.Scale(Inputs + n)));
            Press(Inputs + "LoseImobtn", "ImoBtns.ImoBtnClicked");
            Assert.Equal(new[] { 0f, 0f, 1f }, new[] { "NickName", "WinMsg", "LoseMsg" }.Select(n => Game.Scale(Inputs + n)));
            Press(Inputs + "Nicknamebtn", "ImoBtns.ImoBtnClicked");
            Assert.Equal(new[] { 1f, 0f, 0f }, new[] { "NickName", "WinMsg", "LoseMsg" }.Select(n => Game.Scale(Inputs + n)));
            // The texts are set directly on the input fields; the lose message is kept whole even
            // though it is longer than the field.
            Program.Call(Inputs + "NickName", "InputField.text", "Alpha of the northern planets");
            Program.Call(Inputs + "WinMsg", "InputField.text", "I win");
            Program.Call(Inputs + "LoseMsg", "InputField.text", "Next time, longer than the field");
            Press(List + "/PlanetRandom", "Planet.JoinRandomPlanet");
            Assert.True(game.RunUntil(() => Net.networkPort == 7801, 1));
            WebServer.Account me = Me(game);
            // The join sends all three texts to the server account.
            Assert.Equal(new[] { "Alpha of the northern planets", "I win", "Next time, longer than the field" }, new[] { me.NickName, me.WinMsg, me.LoseMsg });
            Assert.Equal("Alpha of the northern planets", PlayerPrefs.GetString("NickName"));
            // The nickname is also stored under a key prefixed with the game-play user id.
            Assert.Equal("Alpha of the northern planets", PlayerPrefs.GetString(Net.UserGamePlay_Id + "_NickName"));
            Assert.Equal("Next time, longer than the field", PlayerPrefs.GetString("LoseMsg"));
            Application.Quit();
            // After quitting and relaunching, the inputs are refilled from the stored values.
            Relaunch(game);
            Assert.Equal("Alpha of the northern planets", Game.Get<UnityEngine.UI.InputField>(Inputs + "NickName").text);
            Assert.Equal("I win", Game.Get<UnityEngine.UI.InputField>(Inputs + "WinMsg").text);
        }
    }

    [Fact]
    public void Log_out_clears_the_identity_and_a_new_account_is_made()
    {
        using (var game = Menu())
        {
            string old = Store.global_id;
            PlayerPrefs.SetString("NickName", "Alpha");
            // The logout removes AccountID and NickName from PlayerPrefs at once, before any game
            // time passes.
            Press("networkmanager", "net_ma_custom.LogOutAndDeleteCookies");
            Assert.False(PlayerPrefs.HasKey("AccountID"));
            Assert.False(PlayerPrefs.HasKey("NickName"));
            game.Run(0.1f);
            Assert.Equal("Load_Scene", game.Scene);
            Assert.True(game.RunUntil(() => game.Scene == "Offline"));
            // The new launch creates a different account and stores its id as AccountID.
            Assert.NotEqual(old, Store.global_id);
            Assert.Equal(Store.global_id, PlayerPrefs.GetString("AccountID"));
        }
    }
}
