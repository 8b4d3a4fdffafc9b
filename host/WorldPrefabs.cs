// The host's prefabs (see World.cs): inactive templates that Instantiate copies.
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public static partial class World
{
    /// <summary>
    /// Runs first in Build, before the scenes are registered, so every scene builder finds these
    /// fields set; each template comes from Prefab, which marks it as a placeholder, and its
    /// children are made inside it by passing it as root.
    /// </summary>
    static void MakePrefabs()
    {
        PlanetPrefab = Prefab("Planet_pref");
        Make("PlanetPanel", root: PlanetPrefab);
        PlanetPrefab.AddComponent<Planet>();

        MapMarkerPrefab = Prefab("Playermap_pref");
        MapMarkerPrefab.AddComponent<SpriteRenderer>();
        MapMarkerPrefab.AddComponent<MapPlayer>();

        CloudMsgPrefab = Prefab("CloudMsgPref");
        CloudMsgPrefab.AddComponent<Animator>();
        CloudMsgPrefab.AddComponent<CloudLoseMSg>();

        // Build leaves layer 17 colliding with nothing, so a ball made from this template meets no
        // collider until its layer is changed.
        BallPrefab = Prefab("ball_pref");
        BallPrefab.layer = 17;
        // Ball, kamiha, bigpank and plasma each carry a NetworkIdentity, and Boot registers these
        // four in the network manager's spawnPrefabs.
        BallPrefab.AddComponent<NetworkIdentity>();
        BallPrefab.AddComponent<Rigidbody2D>().gravityScale = 0;
        BallPrefab.AddComponent<CircleCollider2D>().radius = 10;
        BallPrefab.AddComponent<ball>();

        KamihaPrefab = Prefab("kamiha");
        KamihaPrefab.AddComponent<NetworkIdentity>();
        KamihaPrefab.AddComponent<Animator>();
        GameObject body = Make("Canvas/kami_body", root: KamihaPrefab);
        body.placeholder = false;
        body.AddComponent<Image>();
        body.AddComponent<Rigidbody2D>().gravityScale = 0;
        // The 30 by 5 box is shifted 15 to the right, so it spans x 0 to 30 from the body's origin
        // and ends where the head pointer is placed at x 30.
        var beam = body.AddComponent<BoxCollider2D>();
        beam.size = new Vector2(30, 5);
        beam.offset = new Vector2(15, 0);
        Make("kami_head_pos_pointer", root: body).transform.localPosition = new Vector3(30, 0, 0);
        body.AddComponent<kami_body>();
        Make("Canvas/kami_head", root: KamihaPrefab).AddComponent<Animator>();
        KamihaPrefab.AddComponent<kamiha>();

        BigpankPrefab = Prefab("bigpank");
        BigpankPrefab.AddComponent<NetworkIdentity>();
        BigpankPrefab.AddComponent<Animator>();
        BigpankPrefab.AddComponent<Rigidbody2D>().gravityScale = 0;
        BigpankPrefab.transform.localScale = new Vector3(10, 10, 11);
        // A radius of 1 at scale 10 makes a circle of radius 10 in the world, the same as the
        // ball's collider at scale 1.
        BigpankPrefab.AddComponent<CircleCollider2D>().radius = 1;
        BigpankPrefab.AddComponent<AudioSource>();
        Make("Canvas/power", root: BigpankPrefab);
        Make("Canvas/fume", root: BigpankPrefab).AddComponent<Animator>();
        BigpankPrefab.AddComponent<bigpank>();

        PlasmaPrefab = Prefab("plasma");
        PlasmaPrefab.AddComponent<NetworkIdentity>();
        PlasmaPrefab.AddComponent<Animator>();
        PlasmaPrefab.AddComponent<Rigidbody2D>().gravityScale = 0;
        PlasmaPrefab.transform.localScale = new Vector3(10, 10, 11);
        PlasmaPrefab.AddComponent<BoxCollider2D>();
        PlasmaPrefab.AddComponent<AudioSource>();
        Make("Canvas/power", root: PlasmaPrefab);
        PlasmaPrefab.AddComponent<plasma>();

        // This template is Boot's playerPrefab for the network manager and is tagged "Player".
        PlayerPrefab = Prefab("Player");
        PlayerPrefab.tag = "Player";
        PlayerPrefab.placeholder = false;
        PlayerPrefab.AddComponent<NetworkIdentity>();
        PlayerPrefab.AddComponent<Animator>();
        PlayerPrefab.AddComponent<SpriteRenderer>();
        PlayerPrefab.AddComponent<Rigidbody2D>().gravityScale = 0;
        PlayerPrefab.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 1.2f);
        // The Canvas child is made first at scale 0.01, and the later Canvas paths find it, so
        // sizes below shrink a hundredfold: front and back at 40 by 120 become 0.4 by 1.2, next to
        // the body's 0.6 by 1.2 box.
        Make("Canvas", scale: 0.01f, root: PlayerPrefab);
        GameObject front = Make("Canvas/front", root: PlayerPrefab);
        front.placeholder = false;
        front.AddComponent<BoxCollider2D>().size = new Vector2(40, 120);
        front.AddComponent<NetworkIdentity>();
        front.AddComponent<front_check_collision>();
        GameObject back = Make("Canvas/back", root: PlayerPrefab);
        back.placeholder = false;
        back.AddComponent<BoxCollider2D>().size = new Vector2(40, 120);
        back.AddComponent<back_check_collision>();
        GameObject listen = Make("Canvas/listning", root: PlayerPrefab);
        listen.placeholder = false;
        var heard = listen.AddComponent<BoxCollider2D>();
        heard.isTrigger = true;
        // A box of 60 by 120 under the canvas is 0.6 by 1.2 in the world, the same as the body
        // box.
        heard.size = new Vector2(60, 120);
        for (int i = 1; i <= 4; i++)
        {
            GameObject range = Make("listningClose_" + i, root: listen);
            range.placeholder = false;
            var c = range.AddComponent<CircleCollider2D>();
            c.isTrigger = true;
            // The four nested ranges have radii 300, 600, 900 and 1200, which is 3, 6, 9 and 12
            // world units under the 0.01 canvas.
            c.radius = 300 * i;
            range.AddComponent<body_listning>();
        }
        GameObject x = Make("Canvas/X_Attack", root: PlayerPrefab);
        x.placeholder = false;
        var xc = x.AddComponent<BoxCollider2D>();
        xc.isTrigger = true;
        xc.size = new Vector2(60, 100);
        Make("hitedplayerPos", root: x);
        x.AddComponent<X_Attack>();
        Make("Canvas/Ui/name/New", root: PlayerPrefab);
        Make("Canvas/Ui", root: PlayerPrefab).AddComponent<AdjustPlayerUi>();
        // playerInit receives the map marker template; Program.Join later reads this component
        // from a joined device's player.
        PlayerPrefab.AddComponent<playerInit>().Playermap_pref = MapMarkerPrefab;
        var player = PlayerPrefab.AddComponent<Player_>();
        player.ball_pref = BallPrefab;
        player.CloudMsgPref = CloudMsgPrefab;
        PlayerPrefab.AddComponent<Player_Contoller>();
        PlayerPrefab.AddComponent<spawning>();
    }
}
