/*
 * Extends Unity's NetworkManager so one program can run as a lobby client, a dedicated server or a
 * host. In scene 1, OfflineStart looks up the UI fields and shared data. F1, F2 or the
 * AutoSetupHost setting then asks a web endpoint for a free port and starts a server or host on
 * it. When scene 2 loads on an active server, the process registers itself as a planet and polls
 * for a close command. That command reports every connected player's results, unregisters the
 * planet and kills the process. Once-only flags guard the start, registration and shutdown steps.
 */
using System;
using System.Collections;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;




/// <summary>
/// Shape of the close command parsed from the server reply: Close above 0 starts shutdown after
/// CloseAfterDelay seconds.
/// </summary>
public class LogOutCommand
{
    public int Close;
    public int CloseAfterDelay;
}

//******************************************************
//two Function to call Server or Host Only 
//
// 1 => SetupServer( );
// 2=>  SetupHost( );
//******************************************************
public class net_ma_custom : NetworkManager
{



    /// <summary>
    /// Address reported to the backend when not running on the local network.
    /// </summary>
    private string CurrentServerIp;
    private bool RunOnLocalNetwork;
    public int UserGamePlay_Id;
    private string ServerSecurePassword_;
    bool ClientOnly;
    public string ipAddress;
    public int net_port;
    public string NickName;
    bool IsHost;
    public NetworkClient myClient;
    public NetworkManager manager;
    GameObject Hidden_Panel_debug;
    InputField InputIpAdress, InputPort, InputName;
    /// <summary>
    /// Stays -1 until registration replies. It then holds the planet id returned by the backend, or
    /// -2 if the reply failed or was not a number.
    /// </summary>
    public int PlanetID = -1;
    public bool AutoSetupHost;

    public float MsgpanelTargetPosffectspeed = 1;
    GameObject MsgPanelTargetPos;
    public Vector3 MsgpanelTargetPos;
    bool Is_Hidden_Panel_debug;
    public Toggle IsCanStart;
    [SerializeField]
    public bool showGUI;
    /// <summary>
    /// Set once this process has registered itself, so loading scene 2 again does not register
    /// twice.
    /// </summary>
    bool ThisHostAlreadyDeclared;
    private string RootServerDir;
    public string SiteToGetPublicdressIp;
    private StoreDataForLocalPlayer StoreDataForLocalPlayerCs;
    private StoreDataServerSide Sd_script;
    GameSettings GameSettings_Cs;
    /// <summary>
    /// Set when shutdown begins, so the poll timer stops sending close requests.
    /// </summary>
    private bool ProcessDataAndQuitHostAppliactionAlreadyDone;
    /// <summary>
    /// Either "Server" or "Host"; GetPort reads it after the port arrives to choose which start
    /// method runs.
    /// </summary>
    private string StartAs;
    /// <summary>
    /// Shared by SetupServer and SetupHost, so only the first of them starts networking.
    /// </summary>
    private bool StartServerAlreadyDone;
    /// <summary>
    /// Set by the first GetPortAndStart. It also ends the AutoSetupHost trigger in Update, which
    /// would otherwise fire every frame.
    /// </summary>
    private bool GetPortAndStartAlreadyDone;
    private GameObject HoldOnPanel;
    private ConnectionInfo ConnectionInfoCs;

    /// <summary>
    /// Called from OnLevelWasLoaded for scene 1. It finds scene objects by path and tag, so those
    /// objects must exist. It copies connection settings from ConnectionInfo into fields and debug
    /// inputs. It shows the timeout alert if the last session timed out, then sets the network
    /// address from the debug IP input.
    /// </summary>
    private void OfflineStart()
    {
        ThisHostAlreadyDeclared = false;
        IsHost = false;
        SiteToGetPublicdressIp = "http://icanhazip.com";
        GameSettings_Cs = GameObject.Find("data_provider").GetComponent<GameSettings>();
        IsCanStart = GameObject.Find("Play").GetComponent<Toggle>();
        InputName = GameObject.FindGameObjectWithTag("InputFieldNickName").GetComponent<InputField>();

        Hidden_Panel_debug = GameObject.Find("Canvas_2/Hidden_Panel_debug");
        InputIpAdress = GameObject.Find("Canvas_2/Hidden_Panel_debug/InputIpAdress").GetComponent<InputField>();
        InputPort = GameObject.Find("Canvas_2/Hidden_Panel_debug/InputPort").GetComponent<InputField>();

        manager = gameObject.GetComponent<NetworkManager>();
        MsgPanelTargetPos = GameObject.Find("MsgPanelTargetPos");
        StoreDataForLocalPlayerCs = GameObject.Find("data_provider").GetComponent<StoreDataForLocalPlayer>();
        Sd_script = GameObject.Find("data_provider").GetComponent<StoreDataServerSide>();
        MsgpanelTargetPosffectspeed = 6f;
        MsgpanelTargetPos = new Vector3(0, 294f, 1f);

        InputIpAdress = GameObject.Find("Canvas_2/Hidden_Panel_debug/InputIpAdress").GetComponent<InputField>();
        InputPort = GameObject.Find("Canvas_2/Hidden_Panel_debug/InputPort").GetComponent<InputField>();
        HoldOnPanel = GameObject.Find("Canvas_2/HoldOnPanel");
        ClientOnly = false;
        ServerSecurePassword_ = ServerOnlyCs.ServerSecurePassword;
        ConnectionInfoCs = GameObject.Find("data_provider").GetComponent<ConnectionInfo>();

        AutoSetupHost = ConnectionInfo.AutoSetupHost;
        CurrentServerIp = ConnectionInfo.CurrentServerIp;
        RootServerDir = ConnectionInfo.RootServerDir;
        InputIpAdress.text = ConnectionInfo.RootServerIp;
        InputPort.text = ConnectionInfoCs.HostPort;


        RunOnLocalNetwork = ConnectionInfo.RunOnLocalNetwork;

        IsCanStart = GameObject.Find("Play").GetComponent<Toggle>();

        // The flag is cleared before the alert, so the message appears only on the first scene-1
        // load after a timeout.
        if (StoreDataForLocalPlayerCs.DisconnectedByTimeOut)
        {
            StoreDataForLocalPlayerCs.DisconnectedByTimeOut = false;
            ShowDisconnectedByTimeOutMsg();
        }


        //online game for client only 
        if (ClientOnly == true)
        {
            GameObject.Find("Canvas/root_center_Panel/bottom_Panel").SetActive(false);
        }

        showGUI = true;
        SetIPAddress();
    }



    void Update()
    {



        if (Input.GetKeyDown(KeyCode.Escape)||Input.GetKeyDown(KeyCode.F11))
        {
            StaticFunctions.CloseOpenedDialogs();
        }

        // The start keys work only before this process has become a server or host.
        if (IsHost == false)
        {
            if (Input.GetKeyDown(KeyCode.F1) || (AutoSetupHost == true && !GetPortAndStartAlreadyDone))
            {
                StartAs = "Server";

                // Scaling HoldOnPanel to 1 makes the waiting panel visible while the port request
                // runs.
                HoldOnPanel.transform.localScale = new Vector3(1f, 1f, 1f);
                HoldOnPanel.transform.Find("LoadingPlanetsText").GetComponent<Text>().text = "starting server..";
                GetPortAndStart();
            }

            if (Input.GetKeyDown(KeyCode.F2))
            {
                StartAs = "Host";
                HoldOnPanel.transform.localScale = new Vector3(1f, 1f, 1f);
                HoldOnPanel.transform.Find("LoadingPlanetsText").GetComponent<Text>().text = "starting host..";
                GetPortAndStart();
            }
        }

    }




    /// <summary>
    /// Runs on every GUI event. While a server runs, it shows the port and a stop button. In scene
    /// 1 with no active client, turning the Play toggle on starts the client, and the toggle is
    /// switched back off so the next pass does not start again.
    /// </summary>
    public void OnGUI()
    {
        if (showGUI != true)
        {
            return;
        }

        if (NetworkServer.active)
        {
            GUI.Label(new Rect(10, 60, 300, 20), "Server: port=" + manager.networkPort);

            if (GUI.Button(new Rect(40, 90, 350, 50), "Stop Host"))
            {
                manager.StopServer();
                showGUI = true;
            }
        }

        if (!NetworkClient.active)
        {
            if ((SceneManager.GetActiveScene().buildIndex == 1) && (IsCanStart.isOn))
            {
                IsCanStart.isOn = false;
                SetNickName();
                manager.StartClient();
            }
        }

    }



    /// <summary>
    /// Starts a dedicated server with no local player; the shared flag makes a later SetupHost call
    /// do nothing.
    /// </summary>
    public void SetupServer()
    {
        if (StartServerAlreadyDone) { return; }
        StartServerAlreadyDone = true;

        IsHost = true;
        manager.StartServer();
    }



    /// <summary>
    /// A host also runs a local client, so the nickname is saved before StartHost.
    /// </summary>
    public void SetupHost()
    {
        if (StartServerAlreadyDone) { return; }
        IsHost = true;
        SetNickName();
        StartServerAlreadyDone = true;
        manager.StartHost();
    }

    void SetIPAddress()
    {
        // Reads the Text child of the input rather than InputField.text. networkAddress is the
        // base NetworkManager field that StartClient connects to.
        ipAddress = InputIpAdress.transform.Find("Text").GetComponent<Text>().text;
        networkAddress = ipAddress;
    }




    void SetNickName()
    {
        NickName = InputName.text;
        StoreDataForLocalPlayerCs.NickName = NickName;

        // The key is prefixed with UserGamePlay_Id; for example, id 7 gives "7_NickName".
        PlayerPrefs.SetString(UserGamePlay_Id + "_NickName", NickName);
        PlayerPrefs.Save();
    }



    public void ShowDebugPanel()
    {
        MsgpanelTargetPos = MsgPanelTargetPos.transform.position;
        Is_Hidden_Panel_debug = true;
    }

    public void HideDebugPanel()
    {
        MsgpanelTargetPos = new Vector3(0, 294f, 1f);
        Is_Hidden_Panel_debug = true;
        IsCanStart.isOn = true;
    }


    /// <summary>
    /// On a local network this uses the legacy Network API's address for this machine; otherwise it
    /// uses the configured server IP. Callers strip \n and \r before putting the result in URLs.
    /// </summary>
    string GetIpAdress()
    {
        if (RunOnLocalNetwork == true)
        {
            return Network.player.ipAddress;
        }
        else
        {
            return CurrentServerIp;
        }
    }


    void OnLevelWasLoaded(int level)
    {



        // Reset on every scene load so that a timeScale of 0 left by another scene does not carry
        // over.
        Time.timeScale = 1;




        // Registration happens once per process, in scene 2, and only after this process started a
        // server or host that is still active.
        if ((level == 2) && (ThisHostAlreadyDeclared == false) && (IsHost == true) && (NetworkServer.active == true))
        {
            // The process id lets the backend identify this instance before a planet id is known.
            int MyPid = System.Diagnostics.Process.GetCurrentProcess().Id;

            if (RunOnLocalNetwork == true)
            {
                AvailabePlanetsAdd(GetIpAdress(), manager.networkPort, ServerSecurePassword_, MyPid);
            }
            else
            {
                AvailabePlanetsAdd(GetIpAdress(), manager.networkPort, ServerSecurePassword_, MyPid);
            }


            // The first close poll comes after 2 seconds, then one every 5 seconds.
            InvokeRepeating("AskServerCanIClose", 2f, 5f);
            ThisHostAlreadyDeclared = true;
        }


        if (level == 1)
        {
            OfflineStart();

        }


    }



    void OnServerReadyToBeginMessage(NetworkMessage netMsg)
    {

    }

    void OnServerInitialized()
    {

    }





    /// <summary>
    /// The guard makes repeated F1, F2 or auto-start triggers do nothing after the first. The URL
    /// carries the trimmed IP and the server password.
    /// </summary>
    void GetPortAndStart()
    {

        if (GetPortAndStartAlreadyDone) { return; }
        GetPortAndStartAlreadyDone = true;

        StartCoroutine(GetPort(RootServerDir
            + "ports.php?GetAvailblePort=true"
            + "&Ip=" + GetIpAdress().Replace("\n", string.Empty).Replace("\r", string.Empty)
            + "&Authentication=" + ServerOnlyCs.ServerSecurePassword
            ));

    }



    IEnumerator GetPort(string url)
    {
        WWW cu_get = new WWW(url);
        yield return cu_get;

        if (String.IsNullOrEmpty(cu_get.error))
        {
            int PortRecevied = 0;
            // TryParse leaves 0 for non-numeric text, which leads to the invalid-port branch
            // below.
            int.TryParse(cu_get.data, out PortRecevied);

            // The busy text is checked before the number; it logs, shows the message and exits the
            // process.
            if (cu_get.data.Contains("AllPortbussy"))
            {
                HoldOnPanel.transform.Find("LoadingPlanetsText").GetComponent<Text>().text = "All Ports bussy";
                Sd_script.StoreLog(name, "GetPort", "All Ports are bussy for Ip(" + GetIpAdress().Replace("\n", string.Empty).Replace("\r", string.Empty) + ")");
                //QuitApp
                ForceQuitApp();
                yield break;
            }


            // For example, the reply "8123" sets the base networkPort to 8123 before the server or
            // host starts, so it listens on that port.
            if (PortRecevied > 0)
            {
                //1=>start game 
                networkPort = PortRecevied;
                HoldOnPanel.transform.Find("LoadingPlanetsText").GetComponent<Text>().text = "start on port : " + PortRecevied;
                if (StartAs == "Server") { SetupServer(); }
                if (StartAs == "Host") { SetupHost(); }


            }
            else
            {
                Sd_script.StoreLog(name, "GetPort", "Invalide port return from server");
                HoldOnPanel.transform.Find("LoadingPlanetsText").GetComponent<Text>().text = "Invalide port return from server";
                //show error msg invalide port return from server
                ForceQuitApp();
            }





        }
        else
        {
            // A request error logs, updates the panel and exits the process, except in the editor.
            Sd_script.StoreLog(name, "GetPort", " Fail connect to server");
            HoldOnPanel.transform.Find("LoadingPlanetsText").GetComponent<Text>().text = "Fail connect to server";
            ForceQuitApp();
        }


    }



    ////////////////////////////////////////////////




    public void LogOutAndDeleteCookies()
    {

        // Resets the login flag and deletes the saved account keys; Save writes them to disk
        // before the scene change.
        PlayerPrefs.SetInt("LOGIN", 0);
        PlayerPrefs.DeleteKey("AccountID");
        PlayerPrefs.DeleteKey("DeviceSerial");
        PlayerPrefs.DeleteKey("NickName");
        PlayerPrefs.DeleteKey("WinMsg");
        PlayerPrefs.DeleteKey("LoseMsg");
        PlayerPrefs.Save();

        SceneManager.LoadScene("Load_Scene");

    }

    /// <summary>
    /// Removes dots and spaces, then tests whether a number remains; for example, "1.25" becomes
    /// "125" and passes.
    /// </summary>
    bool IsStringIpISAdress(string String_)
    {

        // parse string to double 
        String_ = String_.Replace(".", string.Empty).Replace(" ", string.Empty);
        double value_;
        if (double.TryParse(String_, out value_))
        {
            return true;
        }

        return false;
    }

    private void AvailabePlanetsRemove(int PlanetID)
    {
        // The planet id and the trimmed IP identify which entry the backend removes.
        StartCoroutine(RemoveThisPlantFromAvailabePlanets(RootServerDir
            + "UpdateAvailabePlanets.php?RemovePlanet=true"
            + "&Ip=" + GetIpAdress().Replace("\n", string.Empty).Replace("\r", string.Empty)
            + "&PlanetID=" + PlanetID
            + "&Authentication=" + ServerOnlyCs.ServerSecurePassword));
    }



    IEnumerator RemoveThisPlantFromAvailabePlanets(string url)
    {

        WWW cu_get = new WWW(url);
        yield return cu_get;

        // Only the request is sent; the reply content is not read.
        if (String.IsNullOrEmpty(cu_get.error))
        {


        }


    }

    private void AvailabePlanetsAdd(string Ip, int port, string Authentication, int PidId)
    {
        // Registers this instance by IP, port, password and process id; the reply body is expected
        // to be the new planet id.
        StartCoroutine(AddThisPlantToAvailabePlanets(RootServerDir + "UpdateAvailabePlanets.php?Add=true"
            + "&Ip=" + Ip.Replace("\n", string.Empty).Replace("\r", string.Empty)
            + "&Port=" + port
            + "&Authentication=" + Authentication
            + "&PidID=" + PidId
            ));
    }



    IEnumerator AddThisPlantToAvailabePlanets(string url)
    {
        WWW cu_get = new WWW(url);
        yield return cu_get;

        if (String.IsNullOrEmpty(cu_get.error))
        {

            // On success TryParse writes the id straight into PlanetID; on failure it would leave
            // 0, so -2 is set instead.
            if (!int.TryParse(cu_get.data, out PlanetID))
            {
                PlanetID = -2;
                Sd_script.StoreLog(name, "AddThisPlantToAvailabePlanets (if IsNullOrEmpty)", " PlanetID not set");
            }


        }
        else
        {
            // A request error also marks the id as -2, so AskServerCanIClose falls back to the
            // process id.
            PlanetID = -2;
            Sd_script.StoreLog(name, "AddThisPlantToAvailabePlanets (else IsNullOrEmpty)", " PlanetID not set");
        }
    }


    IEnumerator AvailabePlanetsUpdateRemovePlayer(string url)
    {

        WWW cu_get = new WWW(url);
        yield return cu_get;

        // Used for the disconnect report; the reply content is not read.
        if (String.IsNullOrEmpty(cu_get.error))
        {

        }


    }

    /// <summary>
    /// call when client disconnect 
    /// </summary>
    /// <param name="conn">Conn.</param>
    public override void OnServerDisconnect(NetworkConnection conn)
    {

        // Each early return below also skips the base.OnServerDisconnect call at the end.
        if (conn.playerControllers.Count == 0 || conn.playerControllers[0].gameObject == null)
        { return; }
        GameObject DisconnectedPlayer = conn.playerControllers[0].gameObject;
        NetworkIdentity nwIdentity = DisconnectedPlayer.GetComponent<NetworkIdentity>();
        if (nwIdentity == null) { return; }// this is not player 
        if (!nwIdentity.connectionToClient.isConnected)
        {
            return;
        }
        // Only objects whose names contain "S_" are processed. The rest of the name must parse to
        // a positive id; for example, "S_42" gives 42.
        if (DisconnectedPlayer.name.Contains("S_") == false) { return; }


        //ok this player is real uninit  disconnected 
        string DisconnectedPlayerIdStr = DisconnectedPlayer.name.Replace("S_", string.Empty);
        int DisconnectedPlayerId = 0;
        int.TryParse(DisconnectedPlayerIdStr, out DisconnectedPlayerId);
        if (DisconnectedPlayerId > 0)
        {
            ProcessPlayerInfoBeforeHisDisconnect(DisconnectedPlayerId); 
        }


        //call base function to finish dissconection   
        base.OnServerDisconnect(conn);

    }


    /// <summary>
    /// Also called for each connected player during shutdown. It finds the player by name, marks
    /// the user dead in the server-side list, gathers the player's results and posts them to the
    /// backend.
    /// </summary>
    public void ProcessPlayerInfoBeforeHisDisconnect(int DisconnectedPlayerId)
    {
        if (GameObject.Find("S_" + DisconnectedPlayerId) == null) { return; }
        GameObject DisconnectedPlayer = GameObject.Find("S_" + DisconnectedPlayerId);
        if ((DisconnectedPlayer.GetComponent<NetworkIdentity>() == null)
            || (!DisconnectedPlayer.GetComponent<NetworkIdentity>().connectionToClient.isConnected))
        {
            return;
        }

        // After the rename, a later Find("S_" + id) returns null, so the same player is not
        // reported twice.
        DisconnectedPlayer.name = DisconnectedPlayer.name + "_Disconnecting..";
        if (DisconnectedPlayer == null) { return; }
        playerInit dp_init_script = DisconnectedPlayer.GetComponent<playerInit>();
        int localIndexOfUserInUserListController = dp_init_script.myIndexinuserslist;
        // A negative index means the user's info was never loaded, so there is nothing to report.
        if (localIndexOfUserInUserListController < 0) { return; }// his info never loaded, he never joined the planet
        Sd_script.users[localIndexOfUserInUserListController].is_die = true;

        //get new balls and score
        int CollectedBalls = DisconnectedPlayer.GetComponent<Player_>().myballs - GameSettings_Cs.InitBalls;
        // These values are read from the users list before UserReset is called on that entry.
        int global_id = Sd_script.users[localIndexOfUserInUserListController].GlobalId;
        int DefeatedBy = Sd_script.users[localIndexOfUserInUserListController].DefeatedBy;
        string ClientLocalTime_ =  dp_init_script.ClientLocalTime_;
        TimeSpan spent_time = DateTime.Now - dp_init_script.StartplayingAt;
        // Seconds played, rounded and zero-padded to seven digits; for example, 83.6 becomes
        // "0000084".
        string PlayingTime_ = spent_time.TotalSeconds.ToString("0000000");
        // The reported energy adds LoadedPower to the current Energy.
        int HisNewEnergy = DisconnectedPlayer.GetComponent<spawning>().Energy + DisconnectedPlayer.GetComponent<spawning>().LoadedPower;
        int HISInitEnergy = DisconnectedPlayer.GetComponent<spawning>().InitEnergy;
        //call process user rank from the first
        GameObject.Find("Canvas/rank_panel").GetComponent<rank_panel>().PrepareAandSend_Toprankmsg_ToClients();
        //remove disconnected user from sd_script
        Sd_script.UserReset(Sd_script.users[localIndexOfUserInUserListController].GlobalId);

        //update the game play in server 

        StartCoroutine(AvailabePlanetsUpdateRemovePlayer(RootServerDir
             + "User.php?Disconnected=true"
            + "&UserId=" + global_id
            + "&planetid=" + PlanetID
            + "&HISInitEnergy=" + HISInitEnergy
            + "&HisNewEnergy=" + HisNewEnergy
            + "&CollectedBalls=" + CollectedBalls
            + "&DefeatedBy=" + DefeatedBy
            + "&PlayingTime=" + PlayingTime_
            + "&Authentication=" + ServerOnlyCs.ServerSecurePassword
            ));



    }


    private void OnDisconnectedFromServer(NetworkDisconnection info)
    {

    }


    private void OnApplicationFocus(bool hasFocus)
    {
        // Instances with auto setup or on the local network ignore focus changes. Otherwise focus
        // toggles GameRUNbackground, which the planet list reads to skip refreshes.
        if (AutoSetupHost == true || RunOnLocalNetwork == true)
        {
            return;
        }



        if (hasFocus)
        {
            StoreDataForLocalPlayerCs.GameRUNbackground = false;
        }
        else
        {
            StoreDataForLocalPlayerCs.GameRUNbackground = true;
            if (SceneManager.GetActiveScene().buildIndex == 2 && StoreDataForLocalPlayerCs.LeaveGameByAds == false)
            {
            }

        }
    }





    void OnApplicationPause(bool RUNbackground)
    {
        if (AutoSetupHost == true || RunOnLocalNetwork == true)
        {
            return;
        }

        // When paused in scene 2, unless leaving for an ad, the client stops and the Offline scene
        // loads.
        if (RUNbackground == true)
        {
            StoreDataForLocalPlayerCs.GameRUNbackground = true;
            if (SceneManager.GetActiveScene().buildIndex == 2 && StoreDataForLocalPlayerCs.LeaveGameByAds == false)
            {
                StopClient();
                SceneManager.LoadScene("Offline");
            }

        }
        else
        {
            StoreDataForLocalPlayerCs.GameRUNbackground = false;
        }


    }







    public void OnApplicationQuit()
    {
        // Instances with auto setup or on the local network return at once.
        if (AutoSetupHost == true || RunOnLocalNetwork == true)
        {
            return;
        }
    }

    public void PlayAgainStopHost()
    {
        StopClient();
    }


    
    /// <summary>
    /// Called by name through InvokeRepeating. PidId starts at 0, so the process id is filled in
    /// only when there is no planet id. For example, PlanetID 12 sends
    /// IdentityType=ByPlanetID&amp;PidId=0&amp;planetid=12.
    /// </summary>
    private void AskServerCanIClose()
    {
       
        string IdentityType = string.Empty;
        int PidId = 0;
        if (PlanetID > 0)
        {
            IdentityType = "ByPlanetID";
        }
        else
        {
            IdentityType = "ByPidId";
            if (PidId < 1) { PidId = System.Diagnostics.Process.GetCurrentProcess().Id; }
        }
        // After shutdown begins the timer still fires, but no more requests go out.
        if (ProcessDataAndQuitHostAppliactionAlreadyDone == false)
        {
            StartCoroutine(CanIClose(RootServerDir
                            + "GetCommands.php?GetCommands="
                            + "CanIClose&IdentityType="
                            + IdentityType
                            + "&PidId="
                            + PidId
                            + "&planetid="
                            + PlanetID
                            + "&Authentication="
                            + ServerOnlyCs.ServerSecurePassword
                            ));
        }








    }


    IEnumerator CanIClose(string url)
    {
        WWW cu_get = new WWW(url);
        yield return cu_get;

        if (String.IsNullOrEmpty(cu_get.error))
        {

            // Only replies containing "Close" are parsed as LogOutCommand JSON.
            if (cu_get.data.Contains("Close"))
            {
                LogOutCommand Command = JsonUtility.FromJson<LogOutCommand>(cu_get.data);
                // The IsInvoking check stops repeated Close replies from queuing extra shutdowns.
                // CloseAfterDelay is in seconds; for example, 30 waits 30 seconds.
                if (Command.Close > 0 && !IsInvoking("ProcessDataAndQuitHostAppliaction"))
                {
                    Invoke("ProcessDataAndQuitHostAppliaction", Command.CloseAfterDelay);

                }

            }

        }


    }

    /// <summary>
    /// Flags shutdown first so the polls stop. It then sends each connected player an RPC, reports
    /// their results, unregisters the planet, and quits 5 seconds later while those requests are
    /// sent.
    /// </summary>
    private void ProcessDataAndQuitHostAppliaction()
    {
        ProcessDataAndQuitHostAppliactionAlreadyDone = true;
        GameObject[] Players = GameObject.FindGameObjectsWithTag("Player");
        for (int i = 0; i < Players.Length; i++)
        {
            Player_ Player_Cs = Players[i].GetComponent<Player_>();
            if (Players[i].GetComponent<NetworkIdentity>() != null)
            {
                if (Players[i].GetComponent<NetworkIdentity>().connectionToClient.isConnected)
                {
                    Player_Cs.CallRpc_StopPlayerAndSHowRebootAlert();

                    ////update player data
                    ProcessPlayerInfoBeforeHisDisconnect(Player_Cs.player_id);
                }

            }
        }

        AvailabePlanetsRemove(PlanetID);
        Invoke("CallApplicationQuit", 5);

    }

    private void CallApplicationQuit()
    {
        // All clients are disconnected before the process is killed.
        NetworkServer.DisconnectAll();
        ForceQuitApp();
    }


    private void ForceQuitApp()
    {
        // In the editor the process is not killed, because that would close the editor.
        if (Application.isEditor == false)
        {
            Process.GetCurrentProcess().Kill();
        }
    }
    public override void OnClientError(NetworkConnection conn, int errorCode)
    {


        string ErrorMessage = "Network Error";
        // Shows the connection's last error in brackets, such as "< Timeout > .".
        string ErrorDetailText = "< " + conn.lastError + " > .";
        GameObject.Find("Canvas_3/ShowAlert").GetComponent<ShowAlert>().ShowErrorAlert(ErrorMessage, ErrorDetailText);


    }


    public override void OnClientDisconnect(NetworkConnection conn)
    {

        // Every client disconnect is flagged as a timeout. OfflineStart reads the flag on the next
        // scene-1 load and shows the timeout alert.
        StoreDataForLocalPlayerCs.DisconnectedByTimeOut = true;
        GameObject.Find("Canvas_3/LoadingPanel/Text").GetComponent<Text>().text = "Slow Connection.. ";
        GameObject.Find("Canvas_3/LoadingPanel").transform.localScale = new Vector3(1f, 1f, 1f);
        base.StopClient();
    }

    private void ShowDisconnectedByTimeOutMsg()
    {
        string ErrorMessage = "You are disconnected !";
        string ErrorDetailText = "TimeOut!  maybe your internet connection slow.";
        GameObject.Find("Canvas_3/ShowAlert").GetComponent<ShowAlert>().ShowErrorAlert(ErrorMessage, ErrorDetailText);

    }

}
