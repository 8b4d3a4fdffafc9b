// The host's scenes and prefabs (see World.cs): the online scene.
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public static partial class World
{
    /// <summary>
    /// Builds the scene registered as OnlineScene, which Boot also sets as the network manager's
    /// online scene.
    /// </summary>
    static void Online()
    {
        Canvas3();
        // Each list object is tagged with its own name, except the kamiha list, whose tag is
        // Kamiha_cvs.
        foreach (string list in new[] { "SaiyanList_cvs", "BigpankList_cvs", "PlasmaList_cvs", "BallList_cvs" }) Make(list, list).placeholder = false;
        Make("kamihaList_cvs", "Kamiha_cvs").placeholder = false;
        Make("console");
        Make("stage_Canvas/ground_area_box");
        Make("stage_Canvas/WhiteBackGround");
        Make("top_players_list_Panel");
        Make("Canvas/StopPlaying", scale: 0);
        Make("Canvas/KO", scale: 0);
        Make("Canvas/BlokedWhileSlowConPanel", scale: 0);
        Make("Canvas/Controllers/controle_left/DirectionBlocked", scale: 0);
        Make("Canvas/Controllers/controle_left/HideAttackChargeBtn", "HideAttackChargeBtn");
        Make("Canvas/PlayAgain", "PlayAgain", 0);
        // The disconnect button carries the same pause script as the menu scene's Pause object.
        Make("Canvas/DisconnectBtn", "DisconnectBtn").AddComponent<pause>();
        Make("Canvas/rank_panel").AddComponent<rank_panel>();
        Make("Canvas/Controllers/controle_center").AddComponent<TransformationsController>();
        GameObject radar = Make("Canvas/Controllers/controle_left/ChargePowerpanel/bllasRadar");
        radar.AddComponent<BllasRadar>();
        radar.AddComponent<MapPlayer>(); // the radar shares the map markers' script
        Make("Menu").AddComponent<menu>();
        // Walls around the planet, along camera_zoom's default (mode 2) limits, outside where players spawn.
        const float left = -4661, right = 4335, bottom = -1114, top = 1058, wall = 200;
        // Each wall is 200 thick, and the top and bottom ones run one wall width past each side to
        // close the corners: BorderTop sits at x (-4661 + 4335) / 2 = -163, y 1058 + 100 = 1158,
        // size 4335 + 4661 + 400 = 9396 by 200; BorderLeft sits at x -4761, y -28, size 200 by
        // 2572.
        foreach (var border in new[] {
            ("BorderTop", new Vector2((left + right) / 2, top + wall / 2), new Vector2(right - left + 2 * wall, wall)),
            ("BorderBottom", new Vector2((left + right) / 2, bottom - wall / 2), new Vector2(right - left + 2 * wall, wall)),
            ("BorderLeft", new Vector2(left - wall / 2, (bottom + top) / 2), new Vector2(wall, top - bottom + 2 * wall)),
            ("BorderRight", new Vector2(right + wall / 2, (bottom + top) / 2), new Vector2(wall, top - bottom + 2 * wall)) })
        {
            GameObject go = Make(border.Item1);
            go.placeholder = false;
            // Layer 8 is the one layer that Build leaves the camera limit (layer 9) colliding
            // with.
            go.layer = 8;
            go.transform.position = border.Item2;
            go.AddComponent<BoxCollider2D>().size = border.Item3;
        }
        GameObject camera = Make("Main Camera", "MainCamera");
        camera.placeholder = false;
        camera.AddComponent<Camera>();
        camera.AddComponent<BoxCollider2D>().isTrigger = true;
        // With no root, Make finds the camera just made at the scene root and creates limit as its
        // child.
        GameObject limit = Make("Main Camera/limit", root: null);
        limit.placeholder = false;
        limit.layer = 9;
        limit.AddComponent<BoxCollider2D>();
        // A gravity scale of 0 keeps gravity from pulling the limit's body.
        limit.AddComponent<Rigidbody2D>().gravityScale = 0;
        limit.AddComponent<cam_limit>();
        camera.AddComponent<Detect_devices>();
        camera.AddComponent<camera_zoom>();
        camera.AddComponent<camerafollow>();
        camera.AddComponent<buttonevents>();
        camera.AddComponent<admob>();
    }
}
