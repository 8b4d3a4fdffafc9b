using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

/// <summary>Issue 5: playing on a planet in host mode: moving, slow connection, gauge, camera, map, rank list, pause, leaving.</summary>
public class PlayingTests
{
    const string Host = NetworkTests.Host, Camera = "Main Camera";

    static void Button(string method) { Program.Call(Camera, "buttonevents." + method); }
    static void Press(string direction) { Button(direction + "_BTN_L_hold"); }
    static void Release(string direction) { Button(direction + "_BTN_L_clicked"); }
    /// <summary>
    /// Leaves the button held, so callers must Release. The frame keeps the two presses apart.
    /// </summary>
    static void DoubleTap(string direction) { Press(direction); Release(direction); Engine.Frame(); Press(direction); }
    static Vector2 Velocity(string path) { return Game.Get<Rigidbody2D>(path).velocity; }
    static bool Exists(string path) { return Engine.Objects.Any(o => o.path == path); }
    static bool Near(Vector3 a, Vector3 b) { return System.Math.Abs(a.x - b.x) < 5 && System.Math.Abs(a.y - b.y) < 5; }

    [Fact]
    public void Direction_buttons_move_the_player_and_its_copies()
    {
        using (var game = new Game(withSecret: true))
        {
            Assert.True(game.RunUntil(() => game.Scene == "Offline", 20));
            Input.QueueKey(KeyCode.F2);
            Assert.True(game.RunUntil(() => Game.Find(Host) != null, 10));
            var ctl = Game.Get<Player_Contoller>(Host);
            Press("RIGHT");
            // RunUntil stops on whichever comes first. The following asserts require readiness to
            // come first and a press made before it to cause no movement.
            Assert.True(game.RunUntil(() => Game.Get<spawning>(Host).PlayerIsReady || ctl.SyncPlayerDirection != 0 || Velocity(Host) != Vector2.zero, 10));
            Assert.True(Game.Get<spawning>(Host).PlayerIsReady);
            Assert.Equal(0, ctl.SyncPlayerDirection);
            Assert.Equal(Vector2.zero, Velocity(Host));
            Release("RIGHT");
            game.Run(1.5f);

            // walk right, then stop: the server's copy (this object in host mode) keeps the position
            Press("RIGHT");
            game.Run(0.5f);
            // Walking right is velocity 600 with direction 7. Releasing gives 1, the stop.
            Assert.Equal(new Vector2(600, 0), Velocity(Host));
            Assert.Equal(7, ctl.SyncPlayerDirection);
            Assert.Equal(100, Game.Scale(Host));
            Release("RIGHT");
            game.Run(0.2f);
            Assert.Equal(Vector2.zero, Velocity(Host));
            Assert.Equal(1, ctl.SyncPlayerDirection);

            // an empty direction from the buttons sends the stop, not the last direction again
            Press("RIGHT");
            game.Run(0.1f);
            // The button stays held while direction_click is emptied. The player must stop rather
            // than resend the last direction.
            Game.Get<buttonevents>(Camera).direction_click = "";
            game.Run(0.1f);
            Vector3 stopped = Game.Find(Host).transform.position;
            game.Run(0.3f);
            Assert.Equal(stopped, Game.Find(Host).transform.position);
            Assert.Equal(1, ctl.SyncPlayerDirection);
            Release("RIGHT");
            game.Run(0.2f);

            // double tap: run left; facing flips and the name is turned back readable
            DoubleTap("LEFT");
            game.Run(0.1f);
            // Running left is velocity -700 with direction 14. The player's x scale flips to -100
            // and the name's to -1.
            Assert.Equal(new Vector2(-700, 0), Velocity(Host));
            Assert.Equal(14, ctl.SyncPlayerDirection);
            Assert.Equal(-100, Game.Scale(Host));
            Assert.Equal(-1, Game.Scale(Host + "/Canvas/Ui/name"));
            Release("LEFT");
            game.Run(0.2f);

            foreach (var (dir, v) in new[] { ("UP", new Vector2(0, 200)), ("BOTTOM", new Vector2(0, -200)), ("UPLEFT", new Vector2(-600, 200)),
                ("UPRIGHT", new Vector2(600, 200)), ("BOTTOMLEFT", new Vector2(-600, -200)), ("BOTTOMRIGHT", new Vector2(600, -200)) })
            {
                Press(dir);
                game.Run(0.1f);
                Assert.Equal(v, Velocity(Host));
                // A public field "click_" + dir + "_holding" must exist for every direction, or
                // GetField answers null and the cast throws.
                Assert.True((bool)typeof(buttonevents).GetField("click_" + dir + "_holding").GetValue(Game.Get<buttonevents>(Camera)), dir);
                Release(dir);
                game.Run(0.2f);
                Assert.Equal(Vector2.zero, Velocity(Host));
            }

            // the other device's player moves on this screen from its synced direction
            WebServer.Account other = game.Web.CreateAccount("", "");
            ExternalConnection dev = NetworkTests.JoinDevice(game, other);
            var remote = dev.player.GetComponent<Player_Contoller>();
            Vector3 at = dev.player.transform.position;
            // Arguments are the direction, the player id and the current x and y.
            dev.SendCommand(remote, "Cmdsenddirectiontoserver", 15, remote.player_id, at.x, at.y);
            game.Run(0.5f);
            Assert.Equal(15, remote.SyncPlayerDirection);
            // More than 300 units in 0.5 s means more than 600 units per second to the left.
            Assert.True(dev.player.transform.position.x < at.x - 300);
            Assert.Equal(-1, dev.player.transform.Find("Canvas/Ui/name").localScale.x);
            at = dev.player.transform.position;
            dev.SendCommand(remote, "Cmdsenddirectiontoserver", 1, remote.player_id, at.x, at.y);
            game.Run(0.1f);
            Assert.Equal(Vector2.zero, Velocity("SaiyanList_cvs/" + dev.player.name));
            Assert.Equal(1, remote.SyncPlayerDirection);
        }
    }

    [Fact]
    public void A_direction_not_acknowledged_in_time_blocks_the_buttons()
    {
        using (var game = new Game(withSecret: true))
        {
            NetworkTests.StartHost(game);
            var ctl = Game.Get<Player_Contoller>(Host);
            var panel = Game.Get<Animator>("Canvas/BlokedWhileSlowConPanel");
            float delay = Game.Get<GameSettings>("data_provider").ShowSlowConAnimLayerAfterDelay;
            // In one world the server answers within the same call; here the answer is held back:
            // the player is left waiting as FixedUpdate leaves it after sending a direction.
            ctl.Invoke("ShowSlowConAnimLayer", delay);
            // The panel must stay hidden 0.1 s before the delay and show 0.1 s after it.
            game.Run(delay - 0.1f);
            Assert.False(panel.GetBool("Play"));
            game.Run(0.2f);
            Assert.True(panel.GetBool("Play"));
            Assert.Equal(1, Game.Scale("Canvas/Controllers/controle_left/DirectionBlocked"));
            Vector3 at = Game.Find(Host).transform.position;
            Press("RIGHT");
            game.Run(0.5f);
            // While the panel blocks, a held direction does not move the player.
            Assert.Equal(at, Game.Find(Host).transform.position);

            // In host mode the confirmation goes over the server's local connection. It clears the
            // block, and movement resumes.
            ctl.Target_MsgReceiveConfirmation(NetworkServer.localConnection);
            game.Run(0.1f);
            Assert.False(panel.GetBool("Play"));
            Assert.Equal(0, Game.Scale("Canvas/Controllers/controle_left/DirectionBlocked"));
            Release("RIGHT");
            game.Run(0.2f);
            at = Game.Find(Host).transform.position;
            Press("LEFT");
            game.Run(0.2f);
            Assert.True(Game.Find(Host).transform.position.x < at.x - 50);
        }
    }

    [Fact]
    public void Moving_sideways_fills_the_hidden_attack_gauge()
    {
        using (var game = new Game(withSecret: true))
        {
            NetworkTests.StartHost(game);
            var ctl = Game.Get<Player_Contoller>(Host);
            Image gauge = GameObject.FindGameObjectWithTag("HideAttackChargeBtn").GetComponent<Image>();
            float most = 0;
            Press("RIGHT");
            // 30 steps of 0.02 s sample 0.6 s. The maximum is kept because the fill can change
            // between samples; walking tops out at 0.5 and running at 1.
            for (int i = 0; i < 30; i++) { game.Run(0.02f); most = System.Math.Max(most, gauge.fillAmount); }
            Assert.Equal(0.5f, most);
            Release("RIGHT");
            game.Run(0.2f);
            Assert.Equal(0, ctl.HideAttackPowerCharge);
            Assert.Equal(0, gauge.fillAmount);
            DoubleTap("RIGHT");
            most = 0;
            for (int i = 0; i < 30; i++) { game.Run(0.02f); most = System.Math.Max(most, gauge.fillAmount); }
            Assert.Equal(1, most);
            Release("RIGHT");
            // Within 0.2 s of release the gauge is empty again.
            for (int i = 0; i < 10; i++) game.Run(0.02f);
            Assert.Equal(0, gauge.fillAmount);
        }
    }

    [Fact]
    public void The_camera_follows_the_player_and_zooms()
    {
        using (var game = new Game(withSecret: true))
        {
            NetworkTests.StartHost(game);
            game.Run(2);
            Transform player = Game.Find(Host).transform, camera = Game.Find(Camera).transform;
            Assert.True(Near(player.position, camera.position));
            Press("RIGHT");
            game.Run(1);
            Release("RIGHT");
            game.Run(2);
            Assert.True(Near(player.position, camera.position));

            var zoom = Game.Get<camera_zoom>(Camera);
            Transform label = player.Find("Canvas/Ui");
            float size = UnityEngine.Camera.main.orthographicSize, labelScale = label.localScale.x;
            Program.Call(Camera, "camera_zoom.cam_zoom_out");
            // One zoom out gives mode 3, and two zoom ins from there give 1. The name label scales
            // with the camera size, growing and shrinking past the same 1.4 and 0.6 factors.
            Assert.Equal(3, zoom.zoom_mode);
            game.Run(3);
            Assert.True(UnityEngine.Camera.main.orthographicSize > size * 1.4f);
            Assert.True(label.localScale.x > labelScale * 1.4f);
            Program.Call(Camera, "camera_zoom.cam_zoom_in");
            Program.Call(Camera, "camera_zoom.cam_zoom_in");
            Assert.Equal(1, zoom.zoom_mode);
            game.Run(3);
            Assert.True(UnityEngine.Camera.main.orthographicSize < size * 0.6f);
            Assert.True(label.localScale.x < labelScale * 0.6f);

            // walking to the right edge brings the camera's limit onto BorderRight, and the camera stops there
            player.position = new Vector3(4000, 0, player.position.z);
            Press("RIGHT");
            game.Run(2);
            Release("RIGHT");
            game.Run(1);
            Assert.True(Game.Get<camerafollow>(Camera).stopcam);
            Assert.InRange(camera.position.x, 4235, 4435);
            Assert.True(player.position.x > camera.position.x + 500);
        }
    }

    [Fact]
    public void The_map_marks_every_player_and_shows_ball_counts_on_demand()
    {
        using (var game = new Game(withSecret: true))
        {
            NetworkTests.StartHost(game);
            ExternalConnection dev = NetworkTests.JoinDevice(game, game.Web.CreateAccount("", ""));
            // Names drop their first two characters for the marker: "S_9999" gives "PM_9999".
            string id = dev.player.name.Substring(2), map = "Canvas/Controllers/controle_center/MapPanel/";
            game.Run(0.1f);
            foreach (GameObject player in new[] { Game.Find(Host), dev.player })
            {
                Transform marker = Game.Find(map + "PM_" + player.name.Substring(2)).transform;
                // A marker sits at one tenth of its player's local position: x 600 gives 60,
                // compared to 3 decimals.
                Assert.Equal(player.transform.localPosition.x / 10f, marker.localPosition.x, 3);
                Assert.Equal(player.transform.localPosition.y / 10f, marker.localPosition.y, 3);
            }
            // The local player's marker is yellow and others are red.
            Assert.Equal(Color.yellow, Game.Get<SpriteRenderer>(map + "PM_9999").color);
            Assert.Equal(Color.red, Game.Get<SpriteRenderer>(map + "PM_" + id).color);
            const string radar = "Canvas/Controllers/controle_left/ChargePowerpanel/bllasRadar";
            Assert.Equal(0, Game.Scale(map + "PM_" + id + "/Text"));
            Program.Call(radar, "BllasRadar.ShowPlayerMapBalls");
            game.Run(1);
            // After a 1 s fade the ball count is shown at full scale, within 2 decimals.
            Assert.Equal(1, Game.Scale(map + "PM_" + id + "/Text"), 2);
            Assert.Equal(dev.player.GetComponent<Player_>().myballs.ToString(), Game.Text(map + "PM_" + id + "/Text"));
            Program.Call(radar, "BllasRadar.HidePlayerMapBalls");
            game.Run(1);
            Assert.Equal(0, Game.Scale(map + "PM_" + id + "/Text"), 2);
            dev.Leave();
            game.Run(0.1f);
            Assert.False(Exists(map + "PM_" + id));
        }
    }

    [Fact]
    public void The_rank_list_button_opens_and_closes_the_list()
    {
        using (var game = new Game(withSecret: true))
        {
            NetworkTests.StartHost(game);
            // GameObject.Find sees only active objects, so the panel counts as closed when Find
            // answers null.
            Assert.Null(GameObject.Find("top_players_list_Panel"));
            Program.Call("Menu", "menu.show_rank_list_menu");
            game.Run(0.5f);
            Assert.Equal(1, Game.Scale("top_players_list_Panel"));
            Assert.NotNull(GameObject.Find("top_players_list_Panel"));
            Program.Call("Menu", "menu.show_rank_list_menu");
            game.Run(0.5f);
            Assert.Null(GameObject.Find("top_players_list_Panel"));
        }
    }

    [Fact]
    public void The_rank_list_counts_the_local_player_in_it_and_empties_the_rows_of_players_who_left()
    {
        using (var game = new Game(withSecret: true))
        {
            NetworkTests.StartHost(game);
            WebServer.Account other = game.Web.CreateAccount("", "");
            other.NickName = "Bravo";
            ExternalConnection dev = NetworkTests.JoinDevice(game, other);
            const string rank = "Canvas/rank_panel/top_players_Panel/";
            // With 20 balls the host ranks above the new player, so Alpha is rnk_1 and Bravo
            // rnk_2, while the rnk_all row stays empty.
            Game.Get<StoreDataServerSide>("data_provider").users.First(u => u.UserGamePlay_Id == 9999).balls = 20;
            Assert.True(game.RunUntil(() => Game.Text(rank + "rnk_2/rnk_pname") == "Bravo", 4));
            Assert.Equal("Alpha", Game.Text(rank + "rnk_1/rnk_pname"));
            Assert.Equal("", Game.Text(rank + "rnk_all/rnk_pname"));
            dev.Leave();
            Assert.True(game.RunUntil(() => Game.Text(rank + "rnk_all_players_back") == "1", 4));
            Assert.Equal("", Game.Text(rank + "rnk_2/rnk_pname"));
        }
    }

    [Fact]
    public void The_pause_menu_stays_leaves_or_quits()
    {
        using (var game = new Game(withSecret: true))
        {
            NetworkTests.StartHost(game);
            const string stop = "Canvas/StopPlaying", button = "Canvas/DisconnectBtn";
            // Three ways to stay: Pause_game, Stay_game, and Escape. For Escape an error alert is
            // opened first, and the one key must close both it and the stop panel.
            foreach (string stay in new[] { "pause.Pause_game", "pause.Stay_game", "key" })
            {
                Program.Call(button, "pause.ShowStopPlayingBtn");
                Assert.Equal(1, Game.Scale(stop));
                if (stay == "key") Program.Call("Canvas_3/ShowAlert", "ShowAlert.ShowErrorAlert", "Title", "Text");
                if (stay == "key") Input.QueueKey(KeyCode.Escape); else Program.Call(button, stay);
                game.Run(0.1f);
                Assert.Equal(0, Game.Scale(stop));
                Assert.Equal(0, Game.Scale("Canvas_3/ShowAlert/Panel"));
            }
            Program.Call(button, "pause.ShowStopPlayingBtn");
            Program.Call(button, "pause.Exit_game");
            Assert.True(game.RunUntil(() => game.Scene == "Offline", 2));
            Assert.False(NetworkClient.active);
            // Leaving through the menu counts one battle on this device's account.
            Assert.Equal(1, game.Web.GetAccount(int.Parse(PlayerPrefs.GetString("AccountID"))).Battles);

            // In Offline the pause object still answers, but no StopPlaying panel appears.
            Program.Call("Pause", "pause.ShowStopPlayingBtn");
            Assert.False(Exists(stop));
            Program.Call("Pause", "pause.BackToOfflineScene");
            game.Run(0.1f);
            Assert.Equal("Offline", game.Scene);
            Program.Call("Pause", "pause.ExitApp");
            Assert.True(Engine.QuitRequested);
        }
    }

    [Fact]
    public void Going_to_the_background_leaves_the_match()
    {
        using (var game = new Game(withSecret: true))
        {
            WebServer.Account me = NetworkTests.StartHost(game);
            // The console "pause" sends the app to the background. The player leaves the match,
            // and the battle is counted.
            Program.Command("pause");
            Assert.True(game.RunUntil(() => game.Scene == "Offline", 2));
            Assert.False(NetworkClient.active);
            Assert.True(game.RunUntil(() => me.Battles == 1, 1));
        }
    }
}
