// The host's scenes and prefabs (see World.cs): the online scene.
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public static partial class World
{
    static void Online()
    {
        Canvas3();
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
        Make("Canvas/DisconnectBtn", "DisconnectBtn").AddComponent<pause>();
        Make("Canvas/rank_panel").AddComponent<rank_panel>();
        Make("Canvas/Controllers/controle_center").AddComponent<TransformationsController>();
        GameObject radar = Make("Canvas/Controllers/controle_left/ChargePowerpanel/bllasRadar");
        radar.AddComponent<BllasRadar>();
        Make("Menu").AddComponent<menu>();
        foreach (string border in new[] { "BorderTop", "BorderLeft", "BorderRight", "BorderBottom" }) Make(border).placeholder = false;
        GameObject camera = Make("Main Camera", "MainCamera");
        camera.placeholder = false;
        camera.AddComponent<Camera>();
        camera.AddComponent<BoxCollider2D>().isTrigger = true;
        Make("Main Camera/limit", root: null).placeholder = false;
        camera.transform.Find("limit").gameObject.AddComponent<cam_limit>();
        camera.AddComponent<Detect_devices>();
        camera.AddComponent<camera_zoom>();
        camera.AddComponent<camerafollow>();
        camera.AddComponent<buttonevents>();
        camera.AddComponent<admob>();
    }
}
