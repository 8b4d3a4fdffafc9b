// The host's scenes and prefabs (see World.cs): the Offline (main menu) and GetEnergy scenes.
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public static partial class World
{
    /// <summary>
    /// Builds the main menu scene when the engine loads "Offline", the name Boot gives the network
    /// manager as its offline scene; Canvas3 adds the shared loading panel and alert first.
    /// </summary>
    static void Offline()
    {
        Canvas3();
        // Objects made at scale 0 start hidden; a script shows such a panel by scaling it up, as
        // ShowAlert does with its Panel.
        Make("Canvas_3/ServerStillprocessingClientDataPanel", scale: 0);
        Make("Canvas_3/LoadingVideoPanel", scale: 0);
        Make("Canvas_2/Hidden_Panel_debug/InputIpAdress").AddComponent<InputField>();
        Make("Canvas_2/Hidden_Panel_debug/InputPort").AddComponent<InputField>();
        Make("Canvas_2/HoldOnPanel", scale: 0);
        Make("Canvas_2/WatchVideoToGetEnergyPanel", scale: 0);
        Make("Canvas_2/ShowPlayerInfo", scale: 0);
        Make("Play").AddComponent<Toggle>();
        Make("MsgPanelTargetPos");
        // The second argument is a tag, set only on the last object of the path; the parent panels
        // made on the way stay untagged.
        Make("Canvas/root_center_Panel/bottom_Panel/NickName", "InputFieldNickName").AddComponent<InputField>();
        Make("Canvas/root_center_Panel/bottom_Panel/WinMsg", "InputFieldWinMsg").AddComponent<InputField>();
        Make("Canvas/root_center_Panel/bottom_Panel/LoseMsg", "InputFieldLoseMsg").AddComponent<InputField>();
        // All three buttons get the same tag "ImoBtn", and each gets its own ImoBtns instance.
        foreach (string b in new[] { "Nicknamebtn", "WinImobtn", "LoseImobtn" })
            Make("Canvas/root_center_Panel/bottom_Panel/" + b, "ImoBtn").AddComponent<ImoBtns>();
        Make("Canvas/right_Panel/DefeatedVsRevengePanel", "DefeatedVsRevengePanel");
        Make("Canvas/right_Panel/facebookLoginBTn", "facebookLoginBTn");
        Make("Canvas/right_Panel/EnergyLogo", "EnergyLogo");
        Make("Canvas/right_Panel/GetEnergyBtn").AddComponent<GetEnergyBtn>();
        // The third positional argument is the scale, so this cover panel is both tagged and
        // hidden from the start.
        Make("Canvas/PlanetsCoverPanel", "PlanetsCoverPanel", 0);
        Make("Canvas/root_center_Panel/center_Panel/AvailablePlanets/ReloadPlanetsButton", "ReloadPlanetsButton");
        GameObject list = Make("Canvas/root_center_Panel/center_Panel/AvailablePlanets/ScrollerPanel/Planets", "AvailblePlanetsUi");
        // The list is passed as root below, so PlanetRandom and its panel are made under it
        // instead of at the scene root.
        list.placeholder = false;
        // The PlanetPanel child is made before its parent gets Planet, so it already exists when
        // the component is attached.
        Make("PlanetRandom/PlanetPanel", root: list);
        Make("PlanetRandom", root: list).AddComponent<Planet>();
        Make("PlanetPref_NeededforRevenge/PlanetPanel");
        Make("PlanetPref_NeededforRevenge").AddComponent<Planet>();
        Make("Canvas/FeedPanel").AddComponent<Feed>();
        // Two panels times four positions give eight AboutUser_ slots, Pos_1 to Pos_4 in each; the
        // revenge slot Pos_0 sits apart at the scene root.
        foreach (string panel in new[] { "StrongestInTheUniversePanel", "TopEnemies" })
            for (int i = 1; i <= 4; i++) Make("Canvas/left_Panel/" + panel + "/InfoPanel/Pos_" + i).AddComponent<AboutUser_>();
        Make("Pos_0_NeededForRevenge").AddComponent<AboutUser_>();
        Make("Pause").AddComponent<pause>();
        // PlanetPrefab is already set here because Build runs MakePrefabs before it registers any
        // scene.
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
        // RewadedLinkFbUi already exists as the parent made on the way to its UnavailablePanel;
        // Make finds it by name and only sets its tag.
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
}
