// The host's part of what Unity's scenes and prefabs would hold: the build list, each scene's declared objects
// (those that carry a project script, a tag, a prefab reference, or whose existence the code tests), and the prefabs.
// Everything else is a blank placeholder (missing art).
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public static partial class World
{
    /// <summary>Server mode: the dedicated-server build (the inspector and static AutoSetupHost flags are set).</summary>
    public static bool ServerMode;
    public static GameObject PlayerPrefab, BallPrefab, KamihaPrefab, BigpankPrefab, PlasmaPrefab, PlanetPrefab, MapMarkerPrefab, CloudMsgPrefab;
    public const string OnlineScene = "Planet";

    public static void Build()
    {
        MakePrefabs();
        // Layer 17 (hit, dead, failed or spent attacks) hits nothing; layer 9 (the camera's limit) meets only layer 8 (the borders).
        for (int layer = 0; layer < 32; layer++)
        {
            Physics2D.IgnoreLayerCollision(17, layer);
            if (layer != 8) Physics2D.IgnoreLayerCollision(9, layer);
        }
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
        data.AddComponent<GameSettings>().InitBalls = 10;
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
        Make("Canvas_3/LoadingPanel/Text").AddComponent<Text>().text = "Please Wait...";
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
}
