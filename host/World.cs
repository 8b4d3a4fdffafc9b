// The host's part of what Unity's scenes and prefabs would hold: the build list, each scene's declared objects
// (those that carry a project script, a tag, a prefab reference, or whose existence the code tests), and the prefabs.
// Everything else is a blank placeholder (missing art).
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public static class World
{
    /// <summary>Server mode: the dedicated-server build (the inspector and static AutoSetupHost flags are set).</summary>
    public static bool ServerMode;
    public static GameObject PlayerPrefab, BallPrefab, KamihaPrefab, BigpankPrefab, PlasmaPrefab, PlanetPrefab, MapMarkerPrefab, CloudMsgPrefab;
    public const string OnlineScene = "Planet";

    public static void Build()
    {
        MakePrefabs();
        Engine.AddScene("Boot", Boot);
        Engine.AddScene("Offline", Offline);
        Engine.AddScene(OnlineScene, Online);
        Engine.AddScene("Load_Scene", LoadScene);
        Engine.AddScene("GetEnergy", GetEnergy);
        for (int s = 1; s <= 4; s++)
        {
            foreach (string kind in new[] { "", "_active", "_ready" }) Resources.Load<Sprite>("HD/S/S_" + s + "_Avatar_dark" + kind);
            Resources.Register("HD/saiyan/S" + s + "_saiyan_controller", new RuntimeAnimatorController());
        }
    }

    /// <summary>Finds or makes the object at this path; the parts made on the way are blank placeholders.</summary>
    public static GameObject Make(string path, string tag = null, float scale = 1, GameObject root = null)
    {
        GameObject go = root;
        foreach (string part in path.Split('/'))
        {
            GameObject next = go == null
                ? Engine.Objects.FirstOrDefault(o => o.name == part && o.transform.parent == null)
                : go.transform.Cast<Transform>().Select(t => t.gameObject).FirstOrDefault(o => o.name == part);
            go = next ?? Engine.Create(part, go, true);
        }
        if (tag != null) go.tag = tag;
        if (scale != 1) go.transform.localScale = new Vector3(scale, scale, scale);
        return go;
    }

    static GameObject Prefab(string name)
    {
        GameObject go = Engine.CreatePrefab(name);
        go.placeholder = true;
        return go;
    }

    static void Boot()
    {
        Make("CallLoadingGame").AddComponent<CallLoadingGame>();
        GameObject data = Engine.Create("data_provider");
        data.AddComponent<GameSettings>().InitBalls = 0;
        data.AddComponent<ConnectionInfo>();
        data.AddComponent<StoreDataForLocalPlayer>();
        data.AddComponent<StoreDataServerSide>();
        data.AddComponent<GetUserInfo>();
        data.AddComponent<DontDestroyOnLoad>();
        GameObject net = Engine.Create("networkmanager");
        net.tag = "NetworkManager";
        var manager = net.AddComponent<net_ma_custom>();
        manager.playerPrefab = PlayerPrefab;
        manager.spawnPrefabs.AddRange(new[] { BallPrefab, KamihaPrefab, BigpankPrefab, PlasmaPrefab });
        manager.onlineScene = OnlineScene;
        manager.offlineScene = "Offline";
        manager.dontDestroyOnLoad = true;
    }

    static void Canvas3()
    {
        Make("Canvas_3/LoadingPanel", scale: 0);
        Make("Canvas_3/ShowAlert/Panel", scale: 0);
        Make("Canvas_3/ShowAlert").AddComponent<ShowAlert>();
    }

    static void LoadScene()
    {
        Make("Canvas/LoadingPanel/progressBarePanel/bare", scale: 0);
        Make("Canvas/LoadingPanel/TryAgain", scale: 0);
        Make("Canvas/LoadingPanel/CreateNewAccount", scale: 0);
        Make("Canvas_2/ServerMaintenancePanel", scale: 0);
        Make("Canvas_2/UpgradeRequirePanel", scale: 0);
        Canvas3();
        Make("Loading").AddComponent<Load_game>().AutoSetupHost = ServerMode;
    }

    static void Offline()
    {
        Canvas3();
        Make("Canvas_3/ServerStillprocessingClientDataPanel", scale: 0);
        Make("Canvas_3/LoadingVideoPanel", scale: 0);
        Make("Canvas_2/Hidden_Panel_debug/InputIpAdress").AddComponent<InputField>();
        Make("Canvas_2/Hidden_Panel_debug/InputPort").AddComponent<InputField>();
        Make("Canvas_2/HoldOnPanel", scale: 0);
        Make("Canvas_2/WatchVideoToGetEnergyPanel", scale: 0);
        Make("Canvas_2/ShowPlayerInfo", scale: 0);
        Make("Play").AddComponent<Toggle>();
        Make("MsgPanelTargetPos");
        Make("Canvas/root_center_Panel/bottom_Panel/NickName", "InputFieldNickName").AddComponent<InputField>();
        Make("Canvas/root_center_Panel/bottom_Panel/WinMsg", "InputFieldWinMsg").AddComponent<InputField>();
        Make("Canvas/root_center_Panel/bottom_Panel/LoseMsg", "InputFieldLoseMsg").AddComponent<InputField>();
        foreach (string b in new[] { "Nicknamebtn", "WinImobtn", "LoseImobtn" })
            Make("Canvas/root_center_Panel/bottom_Panel/" + b, "ImoBtn").AddComponent<ImoBtns>();
        Make("Canvas/right_Panel/DefeatedVsRevengePanel", "DefeatedVsRevengePanel");
        Make("Canvas/right_Panel/facebookLoginBTn", "facebookLoginBTn");
        Make("Canvas/right_Panel/EnergyLogo", "EnergyLogo");
        Make("Canvas/right_Panel/GetEnergyBtn").AddComponent<GetEnergyBtn>();
        Make("Canvas/PlanetsCoverPanel", "PlanetsCoverPanel", 0);
        Make("Canvas/root_center_Panel/center_Panel/AvailablePlanets/ReloadPlanetsButton", "ReloadPlanetsButton");
        GameObject list = Make("Canvas/root_center_Panel/center_Panel/AvailablePlanets/ScrollerPanel/Planets", "AvailblePlanetsUi");
        Make("PlanetRandom/PlanetPanel", root: list);
        Make("PlanetRandom", root: list).AddComponent<Planet>();
        Make("PlanetPref_NeededforRevenge/PlanetPanel");
        Make("PlanetPref_NeededforRevenge").AddComponent<Planet>();
        Make("Canvas/FeedPanel").AddComponent<Feed>();
        foreach (string panel in new[] { "StrongestInTheUniversePanel", "TopEnemies" })
            for (int i = 1; i <= 4; i++) Make("Canvas/left_Panel/" + panel + "/InfoPanel/Pos_" + i).AddComponent<AboutUser_>();
        Make("Pos_0_NeededForRevenge").AddComponent<AboutUser_>();
        Make("Pause").AddComponent<pause>();
        Make("PlanetsLoader").AddComponent<loadPlanets>().Planet_pref = PlanetPrefab;
        GameObject camera = Make("Main Camera", "MainCamera");
        camera.placeholder = false;
        camera.AddComponent<Camera>();
        camera.AddComponent<OfflineScene>();
        camera.AddComponent<AdmobRewardVideo>();
        camera.AddComponent<admob>();
    }

    static void GetEnergy()
    {
        Canvas3();
        Make("Canvas_3/LoadingVideoPanel", scale: 0);
        Make("Canvas/RewadedVideoEnergyVal", "RewadedVideoEnergyVal");
        Make("Canvas/RewadedFbLinkEnergyVal", "RewadedFbLinkEnergyVal");
        Make("Canvas/RewadedLinkFbUi/UnavailablePanel", scale: 0);
        Make("Canvas/RewadedLinkFbUi", "RewadedLinkFbUi");
        Make("Canvas/WatchShortVideoRewardedBtn/UnavailablePanel", scale: 0);
        Make("Canvas/WatchShortVideoRewardedBtn", "WatchShortVideoRewardedBtn");
        Make("Canvas/WatchShortVideoRewardedBtn/Text", "WatchVideoRewadedBtn");
        Make("Store").AddComponent<GetEnergyStore>();
        GameObject camera = Make("Main Camera", "MainCamera");
        camera.placeholder = false;
        camera.AddComponent<Camera>();
        camera.AddComponent<AdmobRewardVideo>();
        camera.AddComponent<admob>();
    }

    static void Online()
    {
        Canvas3();
        foreach (string list in new[] { "SaiyanList_cvs", "BigpankList_cvs", "PlasmaList_cvs", "BallList_cvs" }) Make(list, list);
        Make("kamihaList_cvs", "Kamiha_cvs");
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

        BallPrefab = Prefab("ball_pref");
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
        body.AddComponent<BoxCollider2D>().size = new Vector2(100, 40);
        Make("kami_head_pos_pointer", root: body);
        body.AddComponent<kami_body>();
        Make("Canvas/kami_head", root: KamihaPrefab).AddComponent<Animator>();
        KamihaPrefab.AddComponent<kamiha>();

        BigpankPrefab = Prefab("bigpank");
        BigpankPrefab.AddComponent<NetworkIdentity>();
        BigpankPrefab.AddComponent<Animator>();
        BigpankPrefab.AddComponent<Rigidbody2D>().gravityScale = 0;
        BigpankPrefab.AddComponent<CircleCollider2D>().radius = 30;
        BigpankPrefab.AddComponent<AudioSource>();
        Make("Canvas/power", root: BigpankPrefab);
        Make("Canvas/fume", root: BigpankPrefab).AddComponent<Animator>();
        BigpankPrefab.AddComponent<bigpank>();

        PlasmaPrefab = Prefab("plasma");
        PlasmaPrefab.AddComponent<NetworkIdentity>();
        PlasmaPrefab.AddComponent<Animator>();
        PlasmaPrefab.AddComponent<Rigidbody2D>().gravityScale = 0;
        PlasmaPrefab.AddComponent<BoxCollider2D>().size = new Vector2(60, 60);
        PlasmaPrefab.AddComponent<AudioSource>();
        Make("Canvas/power", root: PlasmaPrefab);
        PlasmaPrefab.AddComponent<plasma>();

        PlayerPrefab = Prefab("Player");
        PlayerPrefab.tag = "Player";
        PlayerPrefab.placeholder = false;
        PlayerPrefab.AddComponent<NetworkIdentity>();
        PlayerPrefab.AddComponent<Animator>();
        PlayerPrefab.AddComponent<SpriteRenderer>();
        PlayerPrefab.AddComponent<Rigidbody2D>().gravityScale = 0;
        PlayerPrefab.AddComponent<BoxCollider2D>().size = new Vector2(60, 120);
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
        listen.AddComponent<BoxCollider2D>().size = new Vector2(60, 120);
        for (int i = 1; i <= 4; i++)
        {
            GameObject range = Make("listningClose_" + i, root: listen);
            range.placeholder = false;
            var c = range.AddComponent<CircleCollider2D>();
            c.isTrigger = true;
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
        PlayerPrefab.AddComponent<playerInit>().Playermap_pref = MapMarkerPrefab;
        var player = PlayerPrefab.AddComponent<Player_>();
        player.ball_pref = BallPrefab;
        player.CloudMsgPref = CloudMsgPrefab;
        PlayerPrefab.AddComponent<Player_Contoller>();
        PlayerPrefab.AddComponent<spawning>();
    }
}
