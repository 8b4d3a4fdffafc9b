/*
 * Fetches the list of joinable game servers ("planets") from a web endpoint and fills a UI list
 * with one prefab instance per server. Start runs a fetch at once and then repeatedly, at the
 * interval read from GameSettings in Awake. The LoadAvailablePlanetsInProgress flag stops a new
 * request from starting while one is pending, and the coroutine clears it when the response
 * arrives. The response is split into separate JSON object strings, each parsed into
 * LoadedPlanetInfo and written into the prefab's texts and Planet component. The server root and
 * the alert object are assigned only in OnLevelWasLoaded for level 1.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One server entry parsed by JsonUtility. Field names must match the JSON keys exactly, including
/// IpAdress, power and balls, or those fields stay at their defaults.
/// </summary>
public class LoadedPlanetInfo
{
    public int Id;
    public string IpAdress = string.Empty;
    public int Port;
    public int Players;
    public int power;
    public int balls;
    public string StartAt = string.Empty;


}


public class loadPlanets : MonoBehaviour
{
    private string RootServerDir;
    private string ServerUrl;
    public int MaxPlanetsLoad;
    public GameObject Planet_pref;
    private GameObject ShowAlertOb;
    /// <summary>
    /// Set when a request starts and cleared when its response arrives, so LoadAvailablePlanets
    /// ignores calls while one is pending.
    /// </summary>
    private bool LoadAvailablePlanetsInProgress;
    private Animator ReloadPlanetsButton;
    /// <summary>
    /// Seconds between automatic refreshes, read once in Awake and used as both the first delay and
    /// the repeat interval.
    /// </summary>
    private int LoadAvailablePlanetsEach;
    private GameSettings GameSettings_Cs;
    private StoreDataForLocalPlayer StoreDataForLocalPlayerCs;

    /// <summary>
    /// While this is false, Update resets the scrollbar every frame.
    /// </summary>
    bool StopScrolBareAdgust;
    /// <summary>
    /// Overwritten for each entry parsed in ShowAvailabeplanets, so afterwards it holds the last
    /// entry.
    /// </summary>
    LoadedPlanetInfo PlanetInfo;

    void Awake()
    {
        StoreDataForLocalPlayerCs = GameObject.Find("data_provider").GetComponent<StoreDataForLocalPlayer>();
        GameSettings_Cs = GameObject.Find("data_provider").GetComponent<GameSettings>();
        // Read in Awake so the interval is ready when Start passes it to InvokeRepeating.
        LoadAvailablePlanetsEach = GameSettings_Cs.LoadAvailablePlanetsEach;
    }


    // Use this for initialization
    void Start()
    {
        // start call 'LoadAvailablePlanets' every "LoadAvailablePlanetsEach" seconds.
        InvokeRepeating("LoadAvailablePlanets", LoadAvailablePlanetsEach, LoadAvailablePlanetsEach);
        // The repeating call first fires only after LoadAvailablePlanetsEach seconds, so this
        // direct call fills the list at once.
        LoadAvailablePlanets();

    }


    void Update()
    {
        if (StopScrolBareAdgust == false)
        {
            ScrolBareAdgust();
        }
    }


    public void CallStopScrolBareAdgust()
    {
        // Update keeps resetting the scrollbar for 0.2 more seconds before the flag stops it.
        Invoke("nvokeScrolBareAdgust", 0.2f);
    }

    /// <summary>
    /// Called by name through Invoke from CallStopScrolBareAdgust, so renaming it breaks that
    /// string reference.
    /// </summary>
    public void nvokeScrolBareAdgust()
    {
        StopScrolBareAdgust = true;
    }


    public void LoadAvailablePlanets()
    {
        // Skips refreshes while GameRUNbackground is set; the network manager's focus and pause
        // handlers set that flag on the same data_provider component.
        if (StoreDataForLocalPlayerCs.GameRUNbackground) { return; }


        if (LoadAvailablePlanetsInProgress == true)
        {
            return;
        }
        LoadAvailablePlanetsInProgress = true;


        // Clears any earlier "no planet" message before the new request starts.
        GameObject.Find("Canvas/root_center_Panel/center_Panel/AvailablePlanets/LoadingPlanetsText")
            .GetComponent<Text>().text = string.Empty;

        //set 'ReloadPlanetsButton' anim to round rotating ...
        ReloadPlanetsButton = GameObject.FindGameObjectWithTag("ReloadPlanetsButton").GetComponent<Animator>();
        ReloadPlanetsButton.Play("ReloadPlanetsButtonAnim");

        // Query values are concatenated as they are; with MaxPlanetsLoad 1000, global_id 5 and
        // serial S, the query part is
        // "LoadAvailablePlanets.php?MaxLoad=1000&UserId=5&UserSerial=S".
        ServerUrl = RootServerDir + "LoadAvailablePlanets.php?MaxLoad=" + MaxPlanetsLoad
            + "&UserId=" + StoreDataForLocalPlayerCs.global_id + "&UserSerial=" + StoreDataForLocalPlayerCs.DeviceIdSerial;

        StartCoroutine(GettingAvailablePlanetsFromServer(ServerUrl));

    }



    IEnumerator GettingAvailablePlanetsFromServer(string url)
    {
        // Yielding the WWW suspends the coroutine until the download finishes or fails.
        WWW cu_get = new WWW(url);
        yield return cu_get;
        // Cleared before the result is checked, so a failed request does not block later
        // refreshes.
        LoadAvailablePlanetsInProgress = false;

        if (String.IsNullOrEmpty(cu_get.error))
        {

            // Removes the previous entries but keeps the child named PlanetRandom. Destroy takes
            // effect at the end of the frame, so the loop can keep walking the children.
            foreach (Transform child in GameObject.FindGameObjectWithTag("AvailblePlanetsUi").transform)
            {
                if (child.gameObject.name != "PlanetRandom")
                {
                    Destroy(child.gameObject);
                }
            }



            // The response type is chosen by substring. Text containing IpAdress is treated as a
            // planet list, "No Planets" shows a message in the list area, and anything else raises
            // an error alert.
            if (cu_get.data.Contains("IpAdress"))
            {
                string[] ReadyForDecode = ConvertMyltiArrayDataToJsonArray(cu_get.data);
                ShowAvailabeplanets(ReadyForDecode);
            }
            else if (cu_get.data.Contains("No Planets"))
            {
                var ErrorMessage = "No Planet Found";
                var ErrorDetailText = "there is no available planets \n try refresh 'Available Planets Panel' later..";
                GameObject.Find("Canvas/root_center_Panel/center_Panel/AvailablePlanets/LoadingPlanetsText")
                    .GetComponent<Text>().text = ErrorMessage + "\n" + ErrorDetailText;
            }
            else
            {
                var ErrorMessage = "Incorrect Available Planets info";
                var ErrorDetailText = "Incorrect Available Planets info \n .";
                ShowAlertOb.GetComponent<ShowAlert>().ShowErrorAlert(ErrorMessage, ErrorDetailText);
            }
        }
        else
        {
            var ErrorMessage = "Cannot Load Available Planets";
            var ErrorDetailText = "Please Check your internet connection .";
            ShowAlertOb.GetComponent<ShowAlert>().ShowErrorAlert(ErrorMessage, ErrorDetailText);
        }
        // Reached on every path, so the WWW resources are released after success and after
        // failure.
        cu_get.Dispose();
    }


    /// <summary>
    /// Builds one list item per non-empty JSON piece, parenting each to the AvailblePlanetsUi
    /// container.
    /// </summary>
    void ShowAvailabeplanets(string[] LoadedPlanet)
    {
        for (int i = 0; i < LoadedPlanet.Length; i++)
        {
            // Empty pieces are skipped instead of being passed to the JSON parser.
            if (LoadedPlanet[i] == string.Empty) { continue; }
            PlanetInfo = JsonUtility.FromJson<LoadedPlanetInfo>(LoadedPlanet[i]);


            // Assigning transform.parent keeps the world position, so local position and scale are
            // set again afterwards, relative to the container.
            GameObject MyPlanet = Instantiate(Planet_pref, new Vector3(1, 1, 1), Quaternion.identity);
            MyPlanet.transform.parent = GameObject.FindGameObjectWithTag("AvailblePlanetsUi").transform;
            MyPlanet.transform.localPosition = new Vector3(0, 0, 1);
            MyPlanet.transform.localScale = new Vector3(1, 1, 1);


            // These two fields come from the parsed entry and are stored on the item's Planet
            // component.
            MyPlanet.GetComponent<Planet>().SendipAddress = string.Empty + PlanetInfo.IpAdress;
            MyPlanet.GetComponent<Planet>().Sendnet_port = PlanetInfo.Port;

            MyPlanet.transform.Find("PlanetPanel/PlanetId").GetComponent<Text>().text = "id:" + PlanetInfo.Id;

            // Negative counts are clamped before display; for example, Players -3 shows "0". The
            // same applies to power and balls below.
            if (PlanetInfo.Players < 0) { PlanetInfo.Players = 0; }
            MyPlanet.transform.Find("PlanetPanel/PlayersText").GetComponent<Text>().text = string.Empty + PlanetInfo.Players;

            if (PlanetInfo.power < 0) { PlanetInfo.power = 0; }
            MyPlanet.transform.Find("PlanetPanel/PowerText").GetComponent<Text>().text = StaticFunctions.FormatNumber(PlanetInfo.power);

            if (PlanetInfo.balls < 0) { PlanetInfo.balls = 0; }
            MyPlanet.transform.Find("PlanetPanel/BallsText").GetComponent<Text>().text = string.Empty + PlanetInfo.balls;

            // Clears the in-progress flag again on the last entry; the coroutine has already
            // cleared it.
            if (i == LoadedPlanet.Length - 1) { LoadAvailablePlanetsInProgress = false; }
        }

    }

    void ScrolBareAdgust()
    {

        // 0 is one end of the Scrollbar's 0 to 1 value range.
        GameObject.Find("Canvas/root_center_Panel/center_Panel/AvailablePlanets/ScrollerPanel/Scrollbar")
            .GetComponent<Scrollbar>().value = 0;
    }

    /// <summary>
    /// Brackets become spaces and each "},{" boundary becomes "}|{", then the text is split on '|'.
    /// For example, [{"Id":1},{"Id":2}] gives " {"Id":1}" and "{"Id":2} ". Bracket characters
    /// inside values are changed the same way.
    /// </summary>
    string[] ConvertMyltiArrayDataToJsonArray(string ArrayData)
    {

        string Tmp = ArrayData
        .Replace(']', ' ')
        .Replace('[', ' ')
        .Replace("},{", "}|{")
        ;

        return Tmp.Split('|');
    }





    /// <summary>
    /// Unity calls this after a scene load. For level 1 it sets the alert object, a request cap of
    /// 1000 planets, and the server root used to build the request URL.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if (level == 1)
        {
            ShowAlertOb = GameObject.Find("Canvas_3/ShowAlert");
            MaxPlanetsLoad = 1000;
            RootServerDir = ConnectionInfo.RootServerDir;
        }
    }
}
