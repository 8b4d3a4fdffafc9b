/*
 * Drives fights between the host's fighter and one joined device inside the running game. The host
 * is steered by calling the on-screen button handlers on the main camera, and the device by
 * commands sent over its server-side connection. Each test then checks component fields, object
 * names, scales, printed lines and received network messages. Host must run first, from the
 * offline scene, and Join after it. Shots are looked up by name, and that name changes as they
 * charge, fly and end, so each lookup only matches one stage.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

/// <summary>The fighting jobs, run from the host (host mode) with a second device.</summary>
public class FightTests
{
    /// <summary>
    /// Path of the host's fighter for Game.Find and Game.Get; the tests expect its objects to carry
    /// the id 9999, as in S_9999 and b_9999.
    /// </summary>
    const string Me = NetworkTests.Host;

    // Host mode (F2) from the offline scene; every account gets this energy first.
    static GameObject Host(Game game, int energy = 400)
    {
        Assert.True(game.RunUntil(() => game.Scene == "Offline", 20));
        // Energy is written on the web side before F2, so the fighter loaded when host mode starts
        // reads it; in the charge test 1000 becomes 400 loaded power with 600 left.
        foreach (var a in game.Web.Accounts.Values) a.Energy = energy;
        Input.QueueKey(KeyCode.F2);
        // QueueKey only queues the press; frames run until the host's fighter exists and reports
        // itself ready, for up to 20 seconds.
        Assert.True(game.RunUntil(() => Game.Find(Me) != null && Game.Get<spawning>(Me).PlayerIsReady, 20));
        return Game.Find(Me);
    }

    // A second device joins with a new account; then the host's fighter stands at 0 and the device's at (dx, dy).
    static GameObject Join(Game game, float dx, float dy = 0)
    {
        var dev = NetworkTests.JoinDevice(game, game.Web.CreateAccount("", ""));
        // The positions are forced after this wait, so wherever the fighters spawned, each fight
        // starts from known places on the same z of 11.
        game.Run(2.5f);
        Game.Find(Me).transform.position = new Vector3(0, 0, 11);
        dev.player.transform.position = new Vector3(dx, dy, 11);
        return dev.player;
    }

    // The device's fighter turns left, as its controller keeps it.
    static void FaceLeft(GameObject player)
    {
        // Both the controller's stored scale and the transform are set, so the facing the
        // controller keeps and the one drawn agree, and the device's shots go toward the host on
        // its left.
        player.GetComponent<Player_Contoller>().player_localScale = -100;
        player.transform.localScale = new Vector3(-100, 100, 1);
    }

    /// <summary>
    /// Holding and releasing go to two handlers, &lt;button&gt;_holding and &lt;button&gt;_clicked;
    /// the game time run between Press and Release is the charge time, which sets a shot's power.
    /// </summary>
    static void Press(string button) { Program.Call("Main Camera", "buttonevents." + button + "_holding"); }
    static void Release(string button) { Program.Call("Main Camera", "buttonevents." + button + "_clicked"); }
    /// <summary>
    /// GameObject.Find matches active objects by name only, so a shot is found under the name of
    /// its current stage: &lt;kind&gt;_&lt;id&gt;_charging while held, &lt;kind&gt;_&lt;id&gt; in
    /// flight, and a name containing Destroyed once it ends.
    /// </summary>
    static GameObject Obj(string name) { return GameObject.Find(name); }
    static void Send(GameObject player, string cmd, params object[] args)
    {
        // The command goes out as if sent by the device whose connection holds this player; First
        // throws if there is none. With Cmd_StartCharging and Cmd_ReleaseCharge, kind 1 makes b_
        // shots, 2 p_ shots and 3 k_ beams.
        NetworkServer.connections.OfType<ExternalConnection>().First(c => c.player == player).SendCommand(player.GetComponent<spawning>(), cmd, args);
    }

    [Fact]
    public void Charge_fills_the_power_bar_from_energy_and_shows_it()
    {
        using (var game = new Game(withSecret: true))
        {
            var sp = Host(game, 1000).GetComponent<spawning>();
            Assert.Equal(400, sp.LoadedPower);
            Assert.Equal(600, sp.Energy);
            Press("A_btn");
            game.Run(0.5f);
            Release("A_btn");
            game.Run(0.5f);
            // spent holds the loaded power left after the short bigpank; the next check requires
            // the shot to have used more than 10.
            int spent = sp.LoadedPower;
            Assert.True(spent < 390);
            Press("Charge_btn");
            game.Run(0.2f);
            Assert.True(Game.Find(Me).GetComponent<Animator>().GetBool("is_charging"));
            // About 2.2 seconds of charging fill the bar back to 400 from wherever the shot left
            // it.
            game.Run(2);
            Release("Charge_btn");
            game.Run(0.1f);
            Assert.Equal(400, sp.LoadedPower);
            // Charging moves exactly the missing power out of energy: with 350 left after the
            // shot, 50 is refilled and energy drops from 600 to 550.
            Assert.Equal(600 - (400 - spent), sp.Energy);
            // The line comes from the engine's printer, so the host's UI label must have been
            // written with 400.
            Assert.True(game.Printed("S_9999/Canvas/Ui/plasma_charge_left/plasma_charge_txt = 400"));
            Assert.True(sp.can_attack);
        }
    }

    [Fact]
    public void Bigpank_plasma_and_kamiha_charge_fly_and_end_and_fail_below_the_minimum()
    {
        using (var game = new Game(withSecret: true))
        {
            Host(game);
            // The device stands 3000 up, out of the shots' path, so the host's shots fly until
            // they end by themselves.
            GameObject other = Join(game, 0, 3000);
            foreach (var (button, kind) in new[] { ("A_btn", "b_9999"), ("B_btn", "p_9999") })
            {
                Press(button);
                game.Run(0.2f);
                // The power label on the charging object is read twice; a bigger value 0.5 seconds
                // later shows that power grows while the button is held.
                int early = int.Parse(Game.Text(Obj(kind + "_charging").path + "/Canvas/power"));
                game.Run(0.5f);
                // The reference is kept across the release because the same object is renamed, not
                // replaced; its new name is checked after a second of flight.
                GameObject shot = Obj(kind + "_charging");
                Assert.True(int.Parse(Game.Text(shot.path + "/Canvas/power")) > early);
                Release(button);
                game.Run(1);
                Assert.Equal(kind, shot.name);
                Assert.True(shot.transform.position.x > 100);
                Assert.True(shot.transform.localScale.x > 40);
                // Unity's == treats a destroyed object as null, so this waits up to 15 seconds for
                // the shot to end.
                Assert.True(game.RunUntil(() => shot == null, 15));
            }
            var sp = Game.Get<spawning>(Me);
            Press("Y_btn");
            game.Run(0.5f);
            Release("Y_btn");
            game.Run(0.3f);
            GameObject beam = Obj("k_9999");
            Assert.NotNull(beam);
            // The message only helps diagnose a failure; the beam's head, not its root, must have
            // passed x 100.
            Assert.True(beam.transform.Find("Canvas/kami_head").position.x > 100, beam.transform.Find("Canvas/kami_head").position + " " + beam.transform.localScale + " " + beam.transform.Find("Canvas/kami_body").localScale + " " + sp.Power_Charge);
            Assert.True(game.RunUntil(() => beam == null, 5));
            // The next press needs the fighter able to attack again, which must happen within a
            // second of the beam ending.
            Assert.True(game.RunUntil(() => sp.can_attack, 1));
            // Pressing and releasing in the same frame leaves no charge time, so the bigpank is
            // below the minimum and ends at once under a Destroyed name.
            Press("A_btn");
            Release("A_btn");
            game.Run(0.3f);
            GameObject failed = Obj("b_9999_Destroyed");
            Assert.NotNull(failed);
            Assert.True(game.RunUntil(() => failed == null, 4));
            // a ball whose owner leaves after firing it ends too
            int id = other.GetComponent<playerInit>().MyPlayerId;
            // The device's ball charges for 0.4 seconds and is looked up just after release; Leave
            // then drops the connection while the ball is in flight.
            Send(other, "Cmd_StartCharging", 1, id);
            game.Run(0.4f);
            Send(other, "Cmd_ReleaseCharge", 1, id);
            game.Run(0.2f);
            GameObject left = Obj("b_" + id);
            NetworkServer.connections.OfType<ExternalConnection>().First(c => c.player == other).Leave();
            Assert.True(game.RunUntil(() => left == null, 4));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void A_hit_damages_blocks_and_frees_the_other_player_and_projectiles_clash()
    {
        using (var game = new Game(withSecret: true))
        {
            Host(game);
            GameObject other = Join(game, 300);
            var health = other.GetComponent<Player_>();
            Press("A_btn");
            game.Run(0.5f);
            // The power is read from the charging object just before release, to predict the
            // damage.
            int power = Obj("b_9999_charging").GetComponent<bigpank>().bigpank_power;
            Release("A_btn");
            Assert.True(game.RunUntil(() => health.curent_health < 100, 3));
            game.Run(0.1f);
            // Damage is a quarter of the power in integer division, at least 1: power 40 takes 10
            // and leaves 90, while power 3 gives 0, which is raised to 1 and leaves 99.
            Assert.Equal(100 - System.Math.Max(1, power * 25 / 100), health.curent_health);
            Assert.True(other.GetComponent<Animator>().GetBool("is_Hit_Now"));
            Assert.False(other.GetComponent<Player_Contoller>().can_player_move);
            Assert.False(other.GetComponent<spawning>().can_attack);
            game.Run(0.5f);
            // Half a second after the hit, the life bar's width equals the remaining health, one
            // unit of width per point.
            Assert.Equal(health.curent_health, ((RectTransform)other.transform.Find("Canvas/Ui/life_available")).sizeDelta.x);
            // About two seconds after the hit, the other fighter can move and attack again.
            game.Run(1.5f);
            Assert.True(other.GetComponent<Player_Contoller>().can_player_move);
            Assert.True(other.GetComponent<spawning>().can_attack);

            // The device's fighter turns left and fires a weaker bigpank into the host's: the weaker one loses all its
            // power and explodes, the stronger one loses as much, shrinks by it and flies on.
            FaceLeft(other);
            // At x 1000 and facing left, the device's shot meets the host's ball, which comes from
            // x 0.
            other.transform.position = new Vector3(1000, 0, 11);
            int id = other.GetComponent<playerInit>().MyPlayerId;
            Press("A_btn");
            game.Run(0.6f);
            Release("A_btn");
            // The host charged for 0.6 seconds and the device charges for 0.2, so the host's ball
            // is the stronger one.
            game.Run(0.1f);
            var mine = Obj("b_9999").GetComponent<bigpank>();
            int strong = mine.bigpank_power;
            Send(other, "Cmd_StartCharging", 1, id);
            game.Run(0.2f);
            int weak = Obj("b_" + id + "_charging").GetComponent<bigpank>().bigpank_power;
            Send(other, "Cmd_ReleaseCharge", 1, id);
            game.Run(0.1f);
            var theirs = Obj("b_" + id).GetComponent<bigpank>();
            Assert.True(game.RunUntil(() => theirs.bigpank_power == 0, 2));
            float size = mine.transform.localScale.x;
            // The stronger ball keeps its power minus the weaker one's, within 1 either way: 60
            // against 20 leaves 39 to 41.
            Assert.InRange(mine.bigpank_power, strong - weak - 1, strong - weak + 1);
            // The size is read once the weaker ball is at 0, and within 0.3 seconds the stronger
            // ball must shrink by more than half the lost power, so by more than 10 for a loss of
            // 20.
            Assert.True(game.RunUntil(() => mine.transform.localScale.x < size - weak / 2f, 0.3f));
            Assert.True(game.RunUntil(() => theirs == null, 4));

            // A weak bigpank of a level 4 rival still takes the minimum of 1.
            game.Run(3);
            // NetworkSuPer raises the device's level through its network setter; the 0.2-second
            // charge still yields a ball that costs the host exactly 1.
            other.GetComponent<spawning>().NetworkSuPer = 4;
            var me = Game.Get<Player_>(Me);
            int before = me.curent_health;
            Send(other, "Cmd_StartCharging", 1, id);
            game.Run(0.2f);
            Send(other, "Cmd_ReleaseCharge", 1, id);
            Assert.True(game.RunUntil(() => me.curent_health != before, 3));
            Assert.Equal(before - 1, me.curent_health);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void Shots_at_a_charging_bigpank_end_and_it_keeps_its_least_size_and_side()
    {
        using (var game = new Game(withSecret: true))
        {
            Host(game);
            GameObject other = Join(game, 600);
            FaceLeft(other);
            int id = other.GetComponent<playerInit>().MyPlayerId;
            Send(other, "Cmd_StartCharging", 1, id);
            game.Run(0.1f);
            // the device's fighter steps aside; its ball, facing left, charges on where it was
            other.transform.position = new Vector3(600, 3000, 11);
            // The reference is taken while the ball charges and stays valid after release, when
            // the same object is renamed.
            GameObject ball = Obj("b_" + id + "_charging");
            Press("B_btn");
            game.Run(0.3f);
            Release("B_btn");
            game.Run(0.1f);
            // The plasma is found under its flying name; the bigpank fired next goes at the same
            // ball.
            GameObject shot = Obj("p_9999");
            Press("A_btn");
            game.Run(0.3f);
            Release("A_btn");
            // the weaker plasma and bigpank explode on it; each loss leaves it at least 10 wide, still facing left
            Assert.False(game.RunUntil(() => ball.transform.localScale.x > -9.9f, 1.5f));
            Assert.True(game.RunUntil(() => shot == null, 3));
            // released, it grows to its power
            Game.Find(Me).transform.position = new Vector3(0, -3000, 11);
            int power = ball.GetComponent<bigpank>().bigpank_power;
            Send(other, "Cmd_ReleaseCharge", 1, id);
            // The scale must pass 80 percent of 10 plus the power, negative for the left side:
            // power 30 needs less than -32 within half a second.
            Assert.True(game.RunUntil(() => ball.transform.localScale.x < -(10 + power) * 0.8f, 0.5f));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void A_beam_stalls_by_chance_only_against_an_earlier_beam()
    {
        using (var game = new Game(withSecret: true))
        {
            Host(game, 1000);
            GameObject other = Join(game, 700);
            Use(4);
            Assert.True(game.RunUntil(() => Game.Get<spawning>(Me).SuPer == 4, 1));
            FaceLeft(other);
            int id = other.GetComponent<playerInit>().MyPlayerId;
            // Release times count whole seconds: the device's beam goes in one second, the host's in the next.
            Assert.True(game.RunUntil(() => Time.time % 1 > 0.1f && Time.time % 1 < 0.15f, 1));
            // Aligned just past a whole second, say at 10.12, the device releases 3.5 seconds
            // later at 13.62 and the host at 14.12, so the two releases fall in seconds 13 and 14.
            Press("Y_btn");
            game.Run(1.5f);
            Send(other, "Cmd_StartCharging", 3, id);
            game.Run(2);
            Send(other, "Cmd_ReleaseCharge", 3, id);
            game.Run(0.5f);
            Release("Y_btn");
            // After 0.02 seconds both beams exist under their flying names.
            game.Run(0.02f);
            GameObject earlier = Obj("k_" + id);
            var mine = Obj("k_9999").GetComponent<kamiha>();
            // the weaker, earlier beam stalls on the host's, then is moved out of its way and ends
            Assert.True(game.RunUntil(() => earlier.GetComponent<kamiha>().Stopgrowing, 1));
            // Moving the stalled beam 1000 up takes it out of contact with the host's beam so it
            // can end.
            earlier.transform.position += new Vector3(0, 1000, 0);
            Assert.True(game.RunUntil(() => earlier == null && other.GetComponent<spawning>().can_attack, 2));
            // against a weaker beam released after it, the host's beam never stalls
            Send(other, "Cmd_StartCharging", 3, id);
            game.Run(0.8f);
            Send(other, "Cmd_ReleaseCharge", 3, id);
            game.Run(0.02f);
            var later = Obj("k_" + id).GetComponent<kamiha>();
            // The later beam stalls as well, while the host's beam must not stall within 0.3
            // seconds.
            Assert.True(game.RunUntil(() => later.Stopgrowing, 1));
            Assert.False(game.RunUntil(() => mine.Stopgrowing, 0.3f));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void A_plasma_explodes_on_a_fighter_whose_id_starts_with_its_owners()
    {
        using (var game = new Game(withSecret: true))
        {
            Host(game);
            // with this seed the device draws the id 99, the start of the host's 9999
            Random.InitState(13002);
            GameObject other = Join(game, 300);
            // The name S_99 confirms the seed gave the expected id before the shot relies on it.
            Assert.Equal("S_99", other.name);
            FaceLeft(other);
            // The commands carry 99 as the owner's id, which is also what the shot's name p_99 is
            // built from.
            Send(other, "Cmd_StartCharging", 2, 99);
            game.Run(0.4f);
            Send(other, "Cmd_ReleaseCharge", 2, 99);
            game.Run(0.02f);
            GameObject shot = Obj("p_99");
            // The host's fighter stands at x 0 in the shot's path, and within a second the flying
            // shot must be renamed Destroyed_p_99.
            Assert.True(game.RunUntil(() => shot.name == "Destroyed_p_99", 1));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void X_attack_strikes_and_the_hidden_attack_hides_strikes_and_shows_again_twice()
    {
        using (var game = new Game(withSecret: true))
        {
            Assert.True(game.RunUntil(() => game.Scene == "Offline", 20));
            GameObject me = Host(game);
            GameObject other = Join(game, 60);
            var health = other.GetComponent<Player_>();
            Press("X_btn");
            Release("X_btn");
            // The X zone reaches both the front and the back collider of the other fighter: 1 x SuPer each.
            Assert.True(game.RunUntil(() => health.curent_health == 98, 1));
            // Two seconds let the other fighter recover before the hidden attack.
            game.Run(2);
            for (int round = 1; round <= 2; round++)
            {
                int before = health.curent_health;
                // Each round puts the other fighter 250 to the right of wherever the host ended
                // the previous round.
                other.transform.position = new Vector3(me.transform.position.x + 250, 0, 11);
                // Right stays held through the whole round and is released at its end.
                Program.Call("Main Camera", "buttonevents.RIGHT_BTN_L_hold");
                game.Run(0.1f);
                Program.Call("Main Camera", "buttonevents.Call_HiddenAttack_HidePlayerNow");
                // The hidden attack is followed through the host's layer: it must reach 24 within
                // a second, deal damage within two, then return to 14 within two.
                Assert.True(game.RunUntil(() => me.layer == 24, 1));
                Assert.True(game.RunUntil(() => health.curent_health < before, 2), health.curent_health + " " + me.transform.position + " " + other.transform.position + " " + other.layer + " " + Game.Get<Player_Contoller>(Me).HideAttackPowerCharge);
                Assert.True(game.RunUntil(() => me.layer == 14, 2));
                Program.Call("Main Camera", "buttonevents.RIGHT_BTN_L_clicked");
                game.Run(2);
            }
            Assert.Empty(Engine.Errors);
        }
    }

    // Before host mode starts: every fighter brings this many balls (GameSettings.InitBalls).
    static void Balls(Game game, int balls)
    {
        Assert.True(game.RunUntil(() => game.Scene == "Offline", 20));
        // This is called before Host and waits for the offline scene itself, since data_provider
        // must exist before its settings can be written.
        Game.Get<GameSettings>("data_provider").InitBalls = balls;
    }

    [Fact]
    public void Death_shows_KO_messages_drops_balls_reports_the_match_and_play_again_returns_offline()
    {
        using (var game = new Game(withSecret: true))
        {
            Balls(game, 3);
            GameObject me = Host(game);
            GameObject other = Join(game, 60);
            var dev = NetworkServer.connections.OfType<ExternalConnection>().First(c => c.player == other);
            FaceLeft(other);
            // Networkcurent_health sets the host's health through its network setter, so any one
            // hit kills.
            me.GetComponent<Player_>().Networkcurent_health = 1;
            game.Run(0.1f);
            int id = other.GetComponent<playerInit>().MyPlayerId;
            // Start and release are sent back to back, with no charge time between them.
            Send(other, "Cmd_StartCharging", 4, id);
            Send(other, "Cmd_ReleaseCharge", 4, id);
            Assert.True(game.RunUntil(() => me.GetComponent<Player_>().is_playerdie, 1), me.GetComponent<Player_>().curent_health + string.Join("\n", Engine.Errors));
            // Dropped balls are children of the BallList_cvs canvas, named after their owner; 3
            // match the InitBalls value set above.
            Assert.Equal(3, GameObject.FindGameObjectWithTag("BallList_cvs").transform.Cast<Transform>().Count(t => t.name == "B_9999"));
            // a dropped ball that meets the right border turns back into the arena
            Transform ball = GameObject.FindGameObjectWithTag("BallList_cvs").transform.Cast<Transform>().First(t => t.GetComponent<ball>().CanAnyOneCollectMe);
            game.Run(0.3f);
            // At 4330 the ball is past the right border; one second later its x must be back under
            // 4300.
            ball.position = new Vector3(4330, 0, ball.position.z);
            game.Run(1);
            Assert.True(ball.position.x < 4300, ball.position.ToString());
            Assert.True(game.RunUntil(() => game.Printed("Canvas/KO/K_Text/BY_Text = by: "), 5), string.Join("\n", game.Screen.Where(l => l.Contains("KO") || l.Contains("K_Text") || l.Contains("scene")).Take(20)));
            Assert.Equal(id, Game.Get<StoreDataForLocalPlayer>("data_provider").KilledBy);
            // Each buffer the device received is read as a 16-bit value, a 16-bit type and a
            // packed number; the test looks for type 2 carrying 1229263037.
            Assert.Contains(dev.received, b => { var r = new NetworkReader(b); r.ReadUInt16(); return r.ReadInt16() == 2 && (int)r.ReadPackedUInt32() == 1229263037; });
            // The test takes users[0] as the host's account and users[1] as the device's.
            int myAccount = Game.Get<StoreDataServerSide>("data_provider").users[0].GlobalId;
            int hisAccount = Game.Get<StoreDataServerSide>("data_provider").users[1].GlobalId;
            Assert.True(game.RunUntil(() => game.Web.Defeats.Any(d => d.VictimId == myAccount && d.KillerId == hisAccount), 5));
            // The end of the match is followed in order: the flag for leaving by ads, then the
            // play-again button's animation, and only then is the button's handler called.
            Assert.True(game.RunUntil(() => Game.Get<StoreDataForLocalPlayer>("data_provider").LeaveGameByAds, 10));
            Assert.True(game.RunUntil(() => Game.Find("Canvas/PlayAgain").GetComponent<Animator>().currentState == "PlayAgainBtnAnim", 5));
            // myballs still counts the 3 the host brought.
            Assert.Equal(3, me.GetComponent<Player_>().myballs);
            Program.Call("networkmanager", "net_ma_custom.PlayAgainStopHost");
            Assert.True(game.RunUntil(() => game.Scene == "Offline", 5));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void Owed_balls_fly_to_the_killer_with_power_health_and_rank()
    {
        using (var game = new Game(withSecret: true))
        {
            Balls(game, 1);
            // the body stays on layer 17 (reActivePlayerActions resets it) while the ball flies back
            Game.Get<GameSettings>("data_provider").playerDomageduration = 3;
            GameObject me = Host(game);
            GameObject other = Join(game, 300);
            var player = me.GetComponent<Player_>();
            var sp = me.GetComponent<spawning>();
            // The device has 1 health, so the host's first bigpank kills it.
            other.GetComponent<Player_>().Networkcurent_health = 1;
            Press("A_btn");
            game.Run(0.5f);
            Release("A_btn");
            Assert.True(game.RunUntil(() => other.GetComponent<Player_>().is_playerdie, 1));
            // Power and health are read right after the kill, before the ball arrives, so the
            // later checks measure only what the ball brings.
            int power = sp.LoadedPower, health = player.curent_health;
            Assert.True(game.RunUntil(() => player.myballs == 2, 2));
            // The ball adds 10 to loaded power: 350 becomes 360.
            Assert.Equal(power + 10, sp.LoadedPower);
            Assert.True(player.curent_health > health);
            Assert.True(game.Printed("Canvas/BallsCounter/Text = 2"));
            Assert.True(game.Printed("ball_added_counter"));
            // The rank row for first place must show 2 balls within 5 seconds.
            Assert.True(game.RunUntil(() => game.Printed("rnk_1/rnk_pball = 2"), 5));
            // a bigpank and a plasma at the body, now "S_<id>_Disconnecting..", explode without an error
            foreach (string button in new[] { "A_btn", "B_btn" })
            {
                Press(button);
                game.Run(0.5f);
                Release(button);
                game.Run(1);
            }
            Assert.Empty(Engine.Errors);
        }
    }

    /// <summary>
    /// Calls UseS1 to UseS4 on the control center; the controller decides whether the change
    /// happens, so callers wait and then check SuPer.
    /// </summary>
    static void Use(int super) { Program.Call("Canvas/Controllers/controle_center", "TransformationsController.UseS" + super); }

    [Fact]
    public void Transformations_switch_super_and_controller_within_power_and_max_and_S4_highlights_by_balls()
    {
        using (var game = new Game(withSecret: true))
        {
            Balls(game, 9);
            GameObject me = Host(game, 1000);
            Join(game, 0, 3000);
            var sp = me.GetComponent<spawning>();
            var anim = me.GetComponent<Animator>();
            Use(2);
            Assert.True(game.RunUntil(() => sp.SuPer == 2, 1));
            Assert.Same(Resources.Load("HD/saiyan/S2_saiyan_controller"), anim.runtimeAnimatorController);
            Press("A_btn");
            game.Run(0.3f);
            Release("A_btn");
            game.Run(0.7f);
            // After the bigpank has spent power, level 4 is refused and SuPer stays 2, while level
            // 3 is accepted next.
            Use(4);
            game.Run(0.7f);
            Assert.Equal(2, sp.SuPer);
            Use(3);
            Assert.True(game.RunUntil(() => sp.SuPer == 3, 1));
            // The charge refills the power before level 4 is tried again; the loading test shows
            // S4_RequiredPower as 400.
            Press("Charge_btn");
            game.Run(1);
            Release("Charge_btn");
            game.Run(0.2f);
            // plain is the sprite colour at level 3, compared against level 4 before and after a
            // ball is added.
            Color plain = me.GetComponent<SpriteRenderer>().color;
            Use(4);
            Assert.True(game.RunUntil(() => sp.SuPer == 4, 1));
            Assert.Same(Resources.Load("HD/saiyan/S4_saiyan_controller"), anim.runtimeAnimatorController);
            Assert.Equal(plain, me.GetComponent<SpriteRenderer>().color);
            game.Run(0.1f);
            // collectnewball adds a ball directly; with 10 balls at level 4, Extended becomes 1
            // and the sprite takes ExtendedPlayerHighLight.
            me.GetComponent<Player_>().collectnewball();
            Assert.True(game.RunUntil(() => me.GetComponent<SpriteRenderer>().color.Equals((Color)sp.ExtendedPlayerHighLight), 1), sp.Extended + " " + me.GetComponent<Player_>().myballs + " " + " " + me.GetComponent<SpriteRenderer>().color + " " + Game.Get<GameSettings>("data_provider").ExtendedBigPankEachBall);
            Assert.Equal(1, sp.Extended);
            // Lowering CurrentMaxSuper to 3 while running makes level 4 refused again, this time
            // by the maximum.
            Game.Get<GameSettings>("data_provider").CurrentMaxSuper = 3;
            game.Run(0.6f);
            // Going down to level 1 removes the highlight.
            Use(1);
            Assert.True(game.RunUntil(() => sp.SuPer == 1, 1));
            Assert.Equal(plain, me.GetComponent<SpriteRenderer>().color);
            game.Run(0.6f);
            Use(4);
            game.Run(0.6f);
            Assert.Equal(1, sp.SuPer);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void A_player_joining_from_a_revenge_card_appears_near_the_target_who_is_pointed_out()
    {
        using (var game = new Game(withSecret: true))
        {
            GameObject me = Host(game);
            int myAccount = Game.Get<StoreDataServerSide>("data_provider").users[0].GlobalId;
            var acc = game.Web.CreateAccount("", "");
            // ConnectDevice opens a bare connection, and the device's sign-in is then sent by
            // hand.
            var dev = NetworkServer.ConnectDevice();
            playerInit init = null;
            // The condition assigns init, so once it holds, init is the fighter's playerInit with
            // its id set and the name S_<id> matching it.
            Assert.True(game.RunUntil(() => dev.player != null && (init = dev.player.GetComponent<playerInit>()).MyPlayerId > 0 && dev.player.name == "S_" + init.MyPlayerId, 5));
            // The fourth argument is the host's account id, the revenge target; the device's own
            // account id goes as a string with its serial.
            dev.SendCommand(init, "Cmd_TakeAuthenticationAndLoadMyInfo", init.MyPlayerId, acc.Id.ToString(), acc.Serial, myAccount, 0);
            Assert.True(game.RunUntil(() => dev.player.GetComponent<spawning>().PlayerIsReady, 5));
            // The fighter must appear within 551 of the host on each axis, but not on the same
            // spot.
            Vector3 d = dev.player.transform.position - me.transform.position;
            Assert.InRange(System.Math.Abs(d.x), 0.5f, 551);
            Assert.InRange(System.Math.Abs(d.y), 0.5f, 551);
            Assert.Equal(9999, init.GetRevengeFromGamePlayId);
            // The device is told to point out S_9999 (the last argument of its MakePlayerVisible RPC).
            var rpc = dev.received.Select(b => new NetworkReader(b)).Last(r => { r.ReadUInt16(); return r.ReadInt16() == 2 && (int)r.ReadPackedUInt32() == 689611525; });
            // The fields are read in the order the RPC writes them; the values between the player
            // id and the last one are skipped.
            rpc.ReadNetworkId();
            Assert.Equal(init.MyPlayerId, (int)rpc.ReadPackedUInt32());
            rpc.ReadString();
            rpc.ReadSingle();
            rpc.ReadVector3();
            Assert.Equal(9999, (int)rpc.ReadPackedUInt32());
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void A_fighter_touching_a_charging_bigpank_or_plasma_is_hit_by_its_owner()
    {
        using (var game = new Game(withSecret: true))
        {
            Host(game);
            // Only 25 apart, the other fighter touches the host's shot while it is still charging.
            GameObject other = Join(game, 25);
            foreach (string button in new[] { "A_btn", "B_btn" })
            {
                var victim = other.GetComponent<Player_>();
                int before = victim.curent_health;
                Press(button);
                // Health drops while the button is still held, before any release.
                Assert.True(game.RunUntil(() => victim.curent_health < before, 1));
                Assert.Contains(victim.PlayersHitMe, h => h.UserGamePlay_Id == 9999);
                Release(button);
                // Three seconds let the shot and the hit pass before the next round.
                game.Run(3);
            }
            Assert.Empty(Engine.Errors);
        }
    }
}
