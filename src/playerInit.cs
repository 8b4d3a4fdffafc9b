/*
 * Sets up a networked player object from spawn to visible play. Awake reads settings, hides the
 * player with a zero X scale and picks a random position. On the server, FixedUpdate assigns a
 * unique id through the MyPlayerId SyncVar, and the owning client then names its objects "S_<id>",
 * reads saved login data and sends it in a command so the server can load the user. Once user info
 * is ready, AfterPlayerInfoIsReady records the user, sets up energy on spawning and sends an RPC
 * that reveals the player on every client. Alongside this, the server sends each player its last
 * measured ping, the client shows it and replies, and the server times the reply to get the next
 * value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Runtime.InteropServices;


public class playerInit : NetworkBehaviour
{
    
    /// <summary>
    /// Raw message ids handled by the server handlers registered in Start: the client sends the
    /// first from ToldServerIwillDisconnect and the second as its reply to each ping message.
    /// </summary>
    public const short AskServerDisconMeMsg = 888;
    public const short ResponseServertestPingMsg = 887;

    public GameObject Playermap_pref;
    /// <summary>
    /// Full X and Y scale of a visible player, set to 100 in Awake; an X scale of 0 is how a player
    /// is kept hidden until it is ready.
    /// </summary>
    public float DefaultScal;
    public string ClientLocalTime_;
    bool isplayerNameSuccessSet;
    spawning sp_cs;
    rank_panel rank_panel_cs;

    short playerInit_myMsgId = 1000;
    public bool is_animator_controller_set;


    /// <summary>
    /// Half-width of the random spawn square; Awake draws both X and Y from [-value, value].
    /// </summary>
    public float random_player_pos;
    public float saiyan_posX;
    public float saiyan_posY;
    public float saiyan_posZ = 11;

    NetworkPlayer _myNetworkPlayer;
    
    public bool isLocalPlayer_;

    public string serverIP = "127.0.0.1";
    public int port = 25000;
    public int[] ids_from_base;

    GameObject ground_area_box;
    Detect_devices Detect_devices_Cs;
    string ResolutionType;
    GameObject player_canvast;
    Vector2 player_canvast_size;
    Vector2 player_name_size;
    string _messageLog = "czx";
    StoreDataServerSide storedataCs;
    public bool player_graph_done;
    int a_id;
    bool playerIdAlreadySet;
    net_ma_custom net_ma_custom_Cs;

    GetUserInfo GetUserInfo_Cs;

    public string NickName;
    


    public rank_panel rank_panel_Cs;
    string RootServerDir;
    string ServerUrl;
    /// <summary>
    /// Id the host's own player takes instead of a generated one; FixedUpdate uses it whenever the
    /// server-side object is also the local player.
    /// </summary>
    public int ServerPlayerUniqueId = 9999;
    /// <summary>
    /// Synced with dirty bit 1. It stays -1 until the server assigns an id, and most steps in
    /// FixedUpdate wait until it is above 0.
    /// </summary>
    [SyncVar]
    public int MyPlayerId = -1;
    /// <summary>
    /// Synced with dirty bit 2; starts true and is cleared on the server by
    /// RemoveNewPlayerAfterDelay.
    /// </summary>
    [SyncVar]
    public bool IsNewPlayer = true;
    bool Useralreadyaddedtolist;
    bool IsAuthenticationFoundOnDevice;
    string auth_Type;
    string auth_Id;
    string auth_Serial;
    bool Cmd_TakeAuthenticationAndLoadMyInfoAlreadyDone;
    string plaYer_sd_dir = "SD/saiyan/sd_saiyan_controller";
    string plaYer_hd_dir = "HD/saiyan/hd_saiyan_controller";
    List<int> saiyansIds = new List<int>();
    /// <summary>
    /// get_player_id generates at most this value plus 2 ids in all: one first try and up to this
    /// value plus 1 retries. With 5 that makes 7.
    /// </summary>
    public int TryGetingValidPlayerIdMAX = 5;
    /// <summary>
    /// Stays -1 until AddToUsersCs finds this player in the server user list;
    /// DeclareThisUserOnServer does nothing while it is negative.
    /// </summary>
    public int myIndexinuserslist = -1;
    public int RevengeFromPlayerGlobalId;
    public int GetRevengeFromGamePlayId;
    /// <summary>
    /// Synced with dirty bit 4; copied on the server from the network manager and required by the
    /// client before it sends its login command.
    /// </summary>
    [SyncVar]
    int PlanetID;
    bool PlanetIDSet;
    public System.DateTime StartplayingAt;
    bool IsServerAlreadySendMePlayerInfo = false;
    bool SendAskServerInfoMsgAlreadySent = false;
    /// <summary>
    /// Last seen count of objects tagged "Player"; when the count changes, FixedUpdate rebroadcasts
    /// this player's name and scale.
    /// </summary>
    int OldPlayersLnt;
    int PlayersLnt;

    /// <summary>
    /// Ping timestamps are seconds within the current minute, parsed from "ss.fff", so they run
    /// from 0 to 59.999.
    /// </summary>
    float LastPingSentAt;
    float ClientResposePingArriveAt;
    float TestPingEach;
    float PingVal;
    NetworkConnection MyNetworkConnection;
    GameObject NetSpeeedChrono;
    Sprite NetSpeeedChrono_0;
    Sprite NetSpeeedChrono_1;
    Sprite NetSpeeedChrono_2;
    Sprite NetSpeeedChrono_3;
    GameSettings GameSettings_Cs;
    private GameObject netAlert;
    private Animator netAlertAnimator;
    private Animator ControllersAnim;
    private float MakePlayerVisibleScaleX;
    StoreDataForLocalPlayer StoreDataForLocalPlayerCs;
    private float RemoveNewPlayerAfterDelayVal;

     private string Authentication = string.Empty;
     private string Nname = string.Empty;
     Color32 DefaultPlayerHighLight, NewPlayerHighLight,ExtendedPlayerHighLight;
    #region start_Awake

    void Awake()
    {
        GameSettings_Cs = GameObject.Find("data_provider").GetComponent<GameSettings>();
        RemoveNewPlayerAfterDelayVal = GameSettings_Cs.RemoveNewPlayerAfterDelayVal;
        TestPingEach = GameSettings_Cs.TestPingEach;
        random_player_pos = GameSettings_Cs.SpawnPlayerAtRandomPos;
        // X scale 0 hides the player. MakePlayerVisible or FixedUpdate restores it once the player
        // is ready.
        transform.localScale = new Vector3(0, transform.localScale.y, transform.localScale.z);
        StartplayingAt = System.DateTime.Now;
        // Goes through the property so dirty bit 2 is set and clients receive the value.
        NetworkIsNewPlayer = true;
        rank_panel_Cs = GameObject.Find("Canvas/rank_panel").GetComponent<rank_panel>();

        // Tints for the SpriteRenderer: opaque black marks a new player and opaque white is the
        // normal look.
        NewPlayerHighLight = new Color32(0,0,0,255);
        DefaultPlayerHighLight = new Color32(255, 255, 255, 255);
        ServerPlayerUniqueId = 9999;
        DefaultScal= 100f;
        sp_cs = this.gameObject.GetComponent<spawning>();
        Detect_devices_Cs = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Detect_devices>();
        ground_area_box = GameObject.Find("stage_Canvas/ground_area_box");
        // Every player object is reparented under the object tagged SaiyanList_cvs.
        this.transform.parent = GameObject.FindGameObjectWithTag("SaiyanList_cvs").transform;

        // With SpawnPlayerAtRandomPos of 5, X and Y each fall in [-5, 5], and z is always 11.
        saiyan_posY = UnityEngine.Random.Range(-random_player_pos, random_player_pos);
        saiyan_posX = UnityEngine.Random.Range(-random_player_pos, random_player_pos);
        this.gameObject.transform.position = new Vector3(saiyan_posX, saiyan_posY, 11);
    }

    // Use this for initialization
    void Start()
    {

        // Caches shared scene components found by name or path, then preloads the chrono sprites
        // the ping display switches between.
        storedataCs = GameObject.Find("data_provider").GetComponent<StoreDataServerSide>();
        StoreDataForLocalPlayerCs = GameObject.Find("data_provider").GetComponent<StoreDataForLocalPlayer>();
        RootServerDir = ConnectionInfo.RootServerDir;
       
            net_ma_custom_Cs = GameObject.Find("networkmanager").GetComponent<net_ma_custom>();

            GetUserInfo_Cs = GameObject.Find("data_provider").GetComponent<GetUserInfo>();
        NetSpeeedChrono = GameObject.Find("Canvas/NetSpeeedChrono");
        netAlert = NetSpeeedChrono.transform.Find("netAlert").gameObject;
        ControllersAnim = GameObject.Find("Canvas/Controllers").GetComponent<Animator>();
        netAlertAnimator = netAlert.GetComponent<Animator>();
        NetSpeeedChrono_0 = Resources.Load<Sprite>("HD/chrono");
        NetSpeeedChrono_1 = Resources.Load<Sprite>("HD/chrono_1");
        NetSpeeedChrono_2 = Resources.Load<Sprite>("HD/chrono_2");
        NetSpeeedChrono_3 = Resources.Load<Sprite>("HD/chrono_3");
        
        
        Debug.Log("IsNewPlayer = " + IsNewPlayer);
        // On another client's copy of a player whose IsNewPlayer is already false by Start, the
        // "New" badge is hidden and the normal tint is restored.
        if (isClient && !isLocalPlayer && !IsNewPlayer) {
            transform.Find("Canvas/Ui/name/New").localScale = new Vector3(0, 0, 0);
            RemoveNewPlayerHighLight();
        }
        
        if (isClient && isLocalPlayer)
        {
            // The local player's gameplay id is reset to 0 until SetPlayerIdOnOtherScripts stores
            // the real one, and the client starts listening for ping messages.
            StoreDataForLocalPlayerCs.MyGamePlayId = 0;
            UnityEngine.Networking.NetworkManager.singleton.client.RegisterHandler(
                playerInit_MsgType.Mtype, OnReceiveIntMsgPingClientWithItsPingSpeed);
        }

        if (isServer)
        {
            // Every server-side instance registers these ids, and the last one registered
            // receives them all. The handlers pass each message to the sender's own player.
            UnityEngine.Networking.NetworkServer.RegisterHandler(AskServerDisconMeMsg, OnReceiveAskServerDisconMeMsg);
            UnityEngine.Networking.NetworkServer.RegisterHandler(ResponseServertestPingMsg, OnReceiveResponseServertestPing);
           
        }

    }

     
    #endregion
    /// <summary>
    /// Takes the animator controller off while the tint changes and then puts the same controller
    /// back, so the colour is written with no controller attached.
    /// </summary>
    private void RemoveNewPlayerHighLight() {
        RuntimeAnimatorController BackUpPlayerAnim = this.gameObject.GetComponent<Animator>().runtimeAnimatorController;
        GetComponent<Animator>().runtimeAnimatorController = null;
        GetComponent<SpriteRenderer>().color = DefaultPlayerHighLight;
        GetComponent<Animator>().runtimeAnimatorController = BackUpPlayerAnim;
    }

    private void SetNewPlayerHighLight() 
    {
        RuntimeAnimatorController BackUpPlayerAnim = this.gameObject.GetComponent<Animator>().runtimeAnimatorController;
        GetComponent<Animator>().runtimeAnimatorController = null;
        GetComponent<SpriteRenderer>().color = NewPlayerHighLight;
        GetComponent<Animator>().runtimeAnimatorController = BackUpPlayerAnim;
    }
    /// <summary>
    /// Scheduled with Invoke from AfterPlayerInfoIsReady after RemoveNewPlayerAfterDelayVal
    /// seconds. On the server it also clears the SyncVar and sends the RPC, so every client runs
    /// the same three steps: set layer 14, hide the badge and restore the tint.
    /// </summary>
    private void RemoveNewPlayerAfterDelay()
    {
        RemoveNewPlayerHighLight();
        this.gameObject.layer = 14;
        transform.Find("Canvas/Ui/name/New").localScale = new Vector3(0, 0, 0);
        if (this.isServer) {
            this.NetworkIsNewPlayer = false;
            CallRpc_RemoveNewPlayerAfterDelay();
        }
    }
   
    /// <summary>
    /// Client-side copy of the same steps, run on each client's copy of this player.
    /// </summary>
    [ClientRpc]
    void Rpc_RemoveNewPlayerAfterDelay()
    {
        this.gameObject.layer = 14;
        transform.Find("Canvas/Ui/name/New").localScale = new Vector3(0, 0, 0);
        RemoveNewPlayerHighLight();
    }
    /// <summary>
    /// Repeated by InvokeRepeating on the server. It stamps the send time and sends the PingVal
    /// from the previous round trip, so the value the client shows always trails by one cycle.
    /// </summary>
    void Call__SendInfoToSpecificClient()
    {
        LastPingSentAt = float.Parse(System.DateTime.Now.ToString("ss.fff"), System.Globalization.CultureInfo.InvariantCulture);
        _SendInfoToSpecificClient(connectionToClient);
    }

   

   
     /// <summary>
     /// The sender's playerInit is found through the connection's first player controller. A reply
     /// whose id does not match that player's MyPlayerId is dropped. Example: sent at 12.300 and
     /// arriving at 12.345, the delay is 0.045 s.
     /// </summary>
     private void OnReceiveResponseServertestPing(NetworkMessage ResponseServertestPing_)
     {
         var Response = ResponseServertestPing_.ReadMessage<ResponseServertestPing>();
         playerInit Sender = ResponseServertestPing_.conn.playerControllers[0].gameObject.GetComponent<playerInit>();
         if (Sender.MyPlayerId != Response.MyId)
             return;

         Sender.ClientResposePingArriveAt = float.Parse(System.DateTime.Now.ToString("ss.fff"), System.Globalization.CultureInfo.InvariantCulture);
         // A round trip across a minute boundary, 59.950 to 0.010, gives -59.94; the minute is added back.
         float PingDelay = Sender.ClientResposePingArriveAt - Sender.LastPingSentAt;
         Sender.NetworkPingCalculate(PingDelay < 0 ? PingDelay + 60 : PingDelay);
     }
    

    /// <summary>
    /// Rounds to three decimals by formatting with "00.000" and parsing back: 0.04567 becomes
    /// "00.046" and then 0.046.
    /// </summary>
    private void NetworkPingCalculate(float PingDelay)
    {
        PingVal = float.Parse(System.String.Format("{0:00.000}", PingDelay));
    }

    private void OnReceiveIntMsgPingClientWithItsPingSpeed(NetworkMessage InitMsgFromServer)
    {
        // Every instance receives this message, so only the local player's object handles it and
        // replies.
        if (GetComponent<NetworkIdentity>() == null) return;
        if (!isLocalPlayer) return;


        var Response = new ResponseServertestPing();
        Response.MyId = this.MyPlayerId;

        var MsgSerializeInstance = InitMsgFromServer.ReadMessage<MsgPingClientWithItsPingSpeed>();

        Text  NetValGraphics = NetSpeeedChrono.transform.Find("val").GetComponent<Text>();
        // PingVal is formatted with two decimals and the point is removed, giving hundredths of a
        // second: 0.046 gives ".05" and then 5, and 1.234 gives "1.23" and then 123.
        int NetVal = int.Parse(MsgSerializeInstance.PingVal.ToString(".00", System.Globalization.CultureInfo.InvariantCulture).Replace(".", string.Empty));
        // The value is an int, so this only turns negative results into 0.
        if (NetVal < 1) NetVal = 0;
        NetValGraphics.text = string.Empty + NetVal;
        // Bands: 0–40 green, 41–80 yellow, and above 80 red with the alert shown. 81–119 reads
        // "Slow" and 120 or more reads "Too Slow".
        if (NetVal <= 40)
        {
            NetValGraphics.color = Color.green;
            NetSpeeedChrono.GetComponent<Image>().sprite = NetSpeeedChrono_3;
            netAlertAnimator.SetBool("ShowAlert", false);
        }
        else if (NetVal > 40 && NetVal <= 80)
        {
            NetValGraphics.color = Color.yellow;
            NetSpeeedChrono.GetComponent<Image>().sprite = NetSpeeedChrono_2;
            netAlertAnimator.SetBool("ShowAlert", false);
        }
        else
        {
            NetValGraphics.color = Color.red;
            NetSpeeedChrono.GetComponent<Image>().sprite = NetSpeeedChrono_1;
            netAlertAnimator.SetBool("ShowAlert", true);
            if (NetVal > 80 && NetVal < 120)
            {
                netAlert.transform.Find("Text").GetComponent<Text>().text = "Connection Slow !";
            }
            else
            {
                netAlert.transform.Find("Text").GetComponent<Text>().text = "Connection Too Slow !!";
            }
        }

       // This replies with this player's id. The server's handler ignores a reply whose id is not
       // the sending connection's player's MyPlayerId.
       UnityEngine.Networking.NetworkManager.singleton.client.Send(ResponseServertestPingMsg, Response);
    }


    /// <summary>
    /// Sends this player's id, current name label and X scale to all clients; each client's copy
    /// except the owner's applies the name and scale.
    /// </summary>
    void call_Rpc_FixSendInfoToSpecificClient()
    {
        CallRpc_FixSendInfoToSpecificClient(MyPlayerId,transform.Find("Canvas/Ui/name").GetComponent<Text>().text, transform.localScale.x);
    }

    public void ToldServerIwillDisconnect()
    {
        
        // The message body is empty, and the server identifies the player from the connection
        // alone.
        UnityEngine.Networking.NetworkManager.singleton.client.Send(AskServerDisconMeMsg, new AskServerDisconnectMe());
    }

    private void OnReceiveAskServerDisconMeMsg(NetworkMessage InitMsgFromClient)
    {
        var Request = InitMsgFromClient.ReadMessage<AskServerDisconnectMe>();
        // Runs on the server. The player is taken from the sending connection's first player
        // controller, not from the message.
        net_ma_custom_Cs.ProcessPlayerInfoBeforeHisDisconnect(InitMsgFromClient.conn.playerControllers[0].gameObject.GetComponent<playerInit>().MyPlayerId);
    }

    /// <summary>
    /// Runs a set of one-shot steps each physics tick. Each step is guarded by flags and
    /// conditions, so it repeats until its inputs, such as the synced id or PlanetID, have arrived.
    /// </summary>
    void FixedUpdate()
    {

        // A remote player that spawning marks ready is shown at full scale if it is still hidden.
        if (!isLocalPlayer && sp_cs.PlayerIsReady == true)
        {

            if (transform.localScale.x == 0)
            {
                transform.localScale = new Vector3(DefaultScal, DefaultScal, 1);
            }
        }


        //Get available ID
        if (!playerIdAlreadySet && isServer && MyPlayerId < 1)
        {
            // randomly generate id number
            //If is server set id to 9999 fixed
            if (isLocalPlayer)
                a_id = ServerPlayerUniqueId;
            else
                a_id = get_player_id();

            // An id of 0 means get_player_id found no free id. playerIdAlreadySet stays false, so
            // the next tick tries again.
            if (a_id > 0)
            {
                // Set through the property so dirty bit 1 is marked and clients receive the id.
                NetworkMyPlayerId = a_id;
                // set this object name
                SetPlayerObjName(MyPlayerId);
                // set the id from script at the gameobject bundle
                SetPlayerIdOnOtherScripts(MyPlayerId);

                playerIdAlreadySet = true;
                
            }
        }

        if (isServer && MyPlayerId > 0)
        {
             // Example: when a fourth player joins and the count goes from 3 to 4, this player's
             // name and scale are broadcast again so the newcomer's copy shows them.
             PlayersLnt = GameObject.FindGameObjectsWithTag("Player").Length;
            if (PlayersLnt != OldPlayersLnt)
            {
                call_Rpc_FixSendInfoToSpecificClient();
                OldPlayersLnt = PlayersLnt;
            }
           
        }
            

        // Once the object has its "S_<id>" name on a client, a map marker named "PM_<id>" is
        // created one time. The same flag also ends the naming block below.
        if (!isplayerNameSuccessSet && isClient && gameObject.name.Contains("S_") && MyPlayerId > 0)
        {
            isplayerNameSuccessSet = true;
            GameObject PlayerMapRef = Instantiate(Playermap_pref, gameObject.transform.position, gameObject.transform.rotation);
            PlayerMapRef.name = "PM_" + MyPlayerId;
        }


        // Until then the client tries naming on every tick. SetPlayerObjName ignores ids below 1,
        // but SetPlayerIdOnOtherScripts still runs each of those ticks for the local player.
        if (!isplayerNameSuccessSet && isClient)
        {

            // set this object name
            SetPlayerObjName(MyPlayerId);
            // set the id from script at the gameobject bundle
            SetPlayerIdOnOtherScripts(MyPlayerId);
        }
        

        if (isServer && !PlanetIDSet)
        {
            // Written through the property so dirty bit 4 marks it for clients; the server keeps
            // copying it until the value is positive.
            NetworkPlanetID = GameObject.FindGameObjectWithTag("NetworkManager").GetComponent<net_ma_custom>().PlanetID;
            if (PlanetID > 0)
            {
                PlanetIDSet = true;
            }
        }
        

        // IsAuthenticationFoundOnDevice is set only by LoginDataFromDeviceData, which this class
        // calls only for the local player, so only the owner sends this command, and only once.
        if (!Cmd_TakeAuthenticationAndLoadMyInfoAlreadyDone && isClient && MyPlayerId > 0 && 
            IsAuthenticationFoundOnDevice && PlanetID > 0 && this.gameObject.name == "S_"+MyPlayerId)
        {
            Nname = GameObject.Find("networkmanager").GetComponent<net_ma_custom>().NickName;
            Debug.Log("Call     Cmd_TakeAuthenticationAndLoadMyInfo ...StoreDataForLocalPlayerCs.RevengeFromGamePlayId="+ StoreDataForLocalPlayerCs.RevengeFromGamePlayId);
            CallCmd_TakeAuthenticationAndLoadMyInfo(MyPlayerId, auth_Id,auth_Serial, StoreDataForLocalPlayerCs.NextBattleRevengeFromGlobalId, StoreDataForLocalPlayerCs.RevengeFromGamePlayId);
            
            Cmd_TakeAuthenticationAndLoadMyInfoAlreadyDone = true;
        }
        
     


    }

    #region User info

    [Command]
    void Cmd_TakeAuthenticationAndLoadMyInfo(int a_id, string UserId,string Serial,int RFGlobalId, int RFGamePlayId) 
    {
        
        
        // Runs on the server. It ignores a call whose id does not match this object's name and
        // stores the revenge ids that AfterPlayerInfoIsReady reads later.
        if (this.gameObject.name != "S_" + a_id)
            return;
        RevengeFromPlayerGlobalId = RFGlobalId;
        GetRevengeFromGamePlayId = RFGamePlayId;
        GetUserInfo_Cs.GetUserData(a_id, UserId,Serial,PlanetID);
        
    }

    [ClientRpc]
    public void Rpc_SendClientThatHisLoginFail(string error,int a_id)
    {
        // Runs on every client's copy of this player whose name matches the id and shows the error
        // text from the server in the alert.
        if (this.gameObject.name != "S_" + a_id)
            return;
        string title = "Fail To Get User Info ";
        string body = "Unable to get User info from server \n Try to LogOut and Login again \n Reconnect may fix this problem \n \n Server Alert < " + error + " >.";
        GameObject.Find("Canvas_3/ShowAlert").GetComponent<ShowAlert>().ShowErrorAlert(title, body);
    }

    public void AfterPlayerInfoIsReady(UserServerData Uinfo, int player_id_)
    {
        // Called on the server with the loaded user data. The "S_<id>" name check makes sure only
        // this player's object handles it, and Useralreadyaddedtolist keeps the user from being
        // added to the list twice.
        if (this.gameObject.name != "S_" + player_id_)
            return;
        Debug.Log("Invoke(RemoveNewPlayerAfterDelay)....");
        base.Invoke("RemoveNewPlayerAfterDelay", RemoveNewPlayerAfterDelayVal);
        if (!Useralreadyaddedtolist)
        {
            AddToUsersCs(Uinfo);
            DeclareThisUserOnServer();
            Useralreadyaddedtolist = true;
        }
        
        SendUserDataToSpawningCs(Uinfo);
        GetComponent<Player_Contoller>().Networkcan_player_move = true;
        GetComponent<Player_>().WinMsg = Uinfo.WinMsg;
        GetComponent<Player_>().LoseMsg = Uinfo.LoseMsg;
        Debug.Log("Uinfo.WinMsg="+Uinfo.WinMsg);
        NickName = Uinfo.NickName;
        SetNickname(NickName);
        // The server's own copy becomes visible at once; clients reveal theirs through the RPC
        // below.
        gameObject.transform.localScale = new Vector3(DefaultScal, DefaultScal, 1);

        if (RevengeFromPlayerGlobalId > 0)
        {
            Debug.Log("GetRevengeFromGamePlayId  = " + GetRevengeFromGamePlayId);

            // If the revenge target is present, the spawn point is moved near it. The first two
            // entries of RevengeSpawnPlayerAtRandomPos multiply a distance drawn from the
            // remaining entries. With {-1, 1, 3, 5}, each axis is offset by ±3 or ±5.
            GetRevengeFromGamePlayId = storedataCs.get_userPlayIdByGloblId(RevengeFromPlayerGlobalId);
            if (GetRevengeFromGamePlayId > 0 && GameObject.Find("S_" + GetRevengeFromGamePlayId) != null)
            {
                GameObject RevengeFromPlayer = GameObject.Find("S_" + GetRevengeFromGamePlayId);
                saiyan_posY = RevengeFromPlayer.transform.position.y + (GameSettings_Cs.RevengeSpawnPlayerAtRandomPos[UnityEngine.Random.Range(2, GameSettings_Cs.RevengeSpawnPlayerAtRandomPos.Length)] * GameSettings_Cs.RevengeSpawnPlayerAtRandomPos[UnityEngine.Random.Range(0, 2)]);
                saiyan_posX = RevengeFromPlayer.transform.position.x + (GameSettings_Cs.RevengeSpawnPlayerAtRandomPos[UnityEngine.Random.Range(2, GameSettings_Cs.RevengeSpawnPlayerAtRandomPos.Length)] * GameSettings_Cs.RevengeSpawnPlayerAtRandomPos[UnityEngine.Random.Range(0, 2)]);
            }
        }
        
        // Without a revenge target, this is the random position drawn in Awake.
        this.gameObject.transform.position = new Vector3(saiyan_posX, saiyan_posY, 11);
        // Sends the server's position and X scale so each client places the player and then
        // reveals it.
        CallRpc_MakePlayerVisibleOnclientsAfterReady(player_id_,Uinfo.NickName,transform.localScale.x,transform.position, GetRevengeFromGamePlayId);
    }

    void AddToUsersCs(UserServerData Uinfo)
    {
        if (this.gameObject.name != "S_" + MyPlayerId)
            return;

        // The shared user field is replaced with a new User before it is filled and appended. The
        // index is looked up afterwards by gameplay id.
        storedataCs.user = new User();
        storedataCs.user.balls = GameSettings_Cs.InitBalls;
        storedataCs.user.GlobalId = Uinfo.global_id;
        storedataCs.user.UserGamePlay_Id = MyPlayerId;
        storedataCs.user.InitEnergy = Uinfo.Energy;
        storedataCs.user.name = string.Empty + Uinfo.NickName;
        storedataCs.user.WinMsg = string.Empty + Uinfo.WinMsg;
        storedataCs.user.LoseMsg = string.Empty + Uinfo.LoseMsg;
        storedataCs.users.Add(storedataCs.user);

        myIndexinuserslist = storedataCs.Indexinuserslist(MyPlayerId);
    }

    /// <summary>
    /// Splits the user's energy between loaded power and the remaining pool. Example: Energy 150
    /// with InitLoadedPower 100 gives loaded power 100, a bar maximum of 101 and the rest as
    /// energy. Energy 60 gives loaded power 60, a bar maximum of 61 and energy 0.
    /// </summary>
    void SendUserDataToSpawningCs(UserServerData Uinfo)
    {
        spawning sp_cs = GetComponent<spawning>();
        //send globlaId to spawning => energy
        sp_cs.GlobalId = Uinfo.global_id;
        sp_cs.InitEnergy = Uinfo.Energy;
        sp_cs.NetworkEnergy = Uinfo.Energy;
        if (Uinfo.Energy >= GameSettings_Cs.InitLoadedPower)
        {
            sp_cs.NetworkLoadedPower = GameSettings_Cs.InitLoadedPower;
            sp_cs.LoadedPowerMaxBar = GameSettings_Cs.InitLoadedPower + 1;
            sp_cs.NetworkEnergy = sp_cs.Energy - GameSettings_Cs.InitLoadedPower;
        }
        else
        {
            sp_cs.NetworkLoadedPower = Uinfo.Energy;
            sp_cs.LoadedPowerMaxBar = Uinfo.Energy + 1;
            sp_cs.NetworkEnergy = 0;
        }

        

        // This ready flag is what lets FixedUpdate on other clients restore the player's scale.
        sp_cs.NetworkPlayerIsReady = true;

        //can attack after connect to server
        sp_cs.Networkcan_attack = true;

    }

    void DeclareThisUserOnServer() 
    {
        // The user must already be in the server list, since its GlobalId goes into the request.
        if (myIndexinuserslist < 0)
        {
            return;
        }

        // Refreshes the top-rank data for clients, then tells the web server that this user joined
        // the current planet, using a query built from the planet id, global id and server
        // password.
        rank_panel_Cs.PrepareAandSend_Toprankmsg_ToClients();
        int planetId = GameObject.FindGameObjectWithTag("NetworkManager").GetComponent<net_ma_custom>().PlanetID;
        ServerUrl = RootServerDir + "User.php?JoinPlanet=true&PalnetId=" + planetId + "&UserId=" + storedataCs.users[myIndexinuserslist].GlobalId + "&Authentication=" + ServerOnlyCs.ServerSecurePassword;
        StartCoroutine(DeclareThisUserJoinPlanet(ServerUrl));
    }


    IEnumerator DeclareThisUserJoinPlanet(string url)
    {
        // Waits for the request to finish. Only a failure is acted on, by logging its error text.
        WWW cu_get = new WWW(url);
        yield return cu_get;
        if (string.IsNullOrEmpty(cu_get.error))
        {
        }
        else {
            Debug.Log(">>>>> DeclareThisUserJoinPlanet = cu_get.error="+cu_get.error);
        }
    }


    #endregion
    /*To display the in the players prefebs the bars graphics*/
    [ClientRpc]
    public void Rpc_MakePlayerVisibleOnclientsAfterReady(int P_id,string NickName, float ScaleX,Vector3 serverPos, int RFromGamePlayId)
    {
        // Each client's copy checks the id against its name. The owner hides the loading panel,
        // clears the stored revenge ids and then keeps only the one from the server, and starts
        // the controllers animation.
        if (this.gameObject.name != "S_" + P_id)
            return;
        if (isLocalPlayer) {
            GameObject.Find("Canvas_3/LoadingPanel").transform.localScale = new Vector3(0, 0,1);
            StoreDataForLocalPlayerCs.NextBattleRevengeFromGlobalId = 0;
            StoreDataForLocalPlayerCs.RevengeFromGamePlayId = 0;
            StoreDataForLocalPlayerCs.RevengeFromGamePlayId = RFromGamePlayId;

            ControllersAnim.SetBool("IsEnd", false);
            ControllersAnim.SetBool("IsStart", true);
        }

        // The position is applied at once, but the scale is stored and applied later: after 1 s
        // for the owner and after 2 s on other clients.
        transform.position = serverPos;
        MakePlayerVisibleScaleX = ScaleX;
        SetNickname(NickName);
        if (isLocalPlayer)
        {
            GameObject.Find("Canvas/StopPlaying").transform.localScale = new Vector3(0, 0, 0);
            Invoke("MakePlayerVisible", 1f);
        }
        else
            Invoke("MakePlayerVisible", 2f);
    }

    private void MakePlayerVisible()
    {
        Debug.Log(gameObject.name+" MakePlayerVisible..DefaultScal="+DefaultScal);
        // Uses the X scale sent by the server and DefaultScal for Y.
        this.gameObject.transform.localScale = new Vector3(MakePlayerVisibleScaleX, DefaultScal, 1);
        
    }

    private void SetNickname(string NiName)
    {
        transform.Find("Canvas/Ui/name").GetComponent<Text>().text = string.Empty +NiName;
        // Labels of other players turn white; the owner's label keeps its own colour.
        if(!isLocalPlayer)
                   transform.Find("Canvas/Ui/name").GetComponent<Text>().color=Color.white;
    }

    [Command]
    private void Cmd_AskServerStartPingTesting(int Pid)
    {

        // The id check stops a command meant for another player's id from starting a ping loop on
        // this object.
        if (this.MyPlayerId != Pid)
            return ;
      
        // The server sends this player's ping every TestPingEach seconds, starting 4 s after the
        // request. Each time SetPlayerObjName runs for the local player with a valid id, it asks for this
        // again.
        InvokeRepeating("Call__SendInfoToSpecificClient", 4f, TestPingEach);


    }

    /// <summary>
    /// Renames the object and three children with the id so other code can find them by name. Ids
    /// below 1 are ignored. The children are looked up by their unrenamed names, so the renaming
    /// can only succeed once per object.
    /// </summary>
    void SetPlayerObjName(int P_id)
    {
        if (P_id < 1)
            return;
        gameObject.name = "S_"+P_id;
        transform.Find("Canvas/front").name = "front_" + P_id;
        transform.Find("Canvas/back").name = "back_" + P_id;
        transform.Find("Canvas/listning").name = "listning_" + P_id;
        if (isLocalPlayer) {
            // For the owner, this starts the server's ping loop and records the local player id
            // for other scripts.
            CallCmd_AskServerStartPingTesting(P_id);
            GameObject.Find("data_provider").GetComponent<StoreDataForLocalPlayer>().LocalPlayerId = P_id;
        }
    }

    void SetPlayerIdOnOtherScripts(int P_id)
    {

        // Only the owner's object hands the id to the cameras, controllers, rank panel and pause
        // button, shows the pointer, and checks the login data on the device.
        if (isLocalPlayer)
        {
            StoreDataForLocalPlayerCs.MyGamePlayId = P_id;

            rank_panel_cs = GameObject.Find("Canvas/rank_panel").GetComponent<rank_panel>();

            rank_panel_cs.my_player_id = P_id;
            GetComponent<Player_Contoller>().player_id = P_id;
            GetComponent<Player_>().player_id = P_id;

            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<camerafollow>().follow_this_player = P_id;
            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<camera_zoom>().myplayerId = P_id;
            GameObject.Find("Canvas/Controllers/controle_center").GetComponent<TransformationsController>().MyPlayerId = P_id;
            GameObject.FindGameObjectWithTag("DisconnectBtn").GetComponent<pause>().gamePlayPlayerId = P_id;
            transform.Find("Canvas/Ui/pointer").localScale = new Vector3(50, 50, 1);
            LoginDataFromDeviceData(P_id);
            


        }
    }

    public void LoginDataFromDeviceData(int P_id)
    {

        // Login data is valid only when LOGIN is above 0, AccountID parses to a positive int and
        // DeviceSerial is exactly 50 characters long. Once found, the flag stays true even if
        // later calls clear the fields.
        if (!isClient)
            return;
        auth_Id = string.Empty;
        auth_Serial = string.Empty;
        if (PlayerPrefs.GetInt("LOGIN") > 0)
        {
            auth_Id = PlayerPrefs.GetString("AccountID");
            auth_Serial = PlayerPrefs.GetString("DeviceSerial");

            int AccountID = 0;
            int.TryParse(auth_Id, out AccountID);
            if (AccountID > 0 && auth_Serial.Length == 50)
            {
                IsAuthenticationFoundOnDevice = true;
            }
        }

        if (!IsAuthenticationFoundOnDevice)
        {
            Debug.Log("Call Invalid User Info alert");
            string title = "Invalid User Info ";
            string body = "We detect invalid client info on your device \n ";
            GameObject.Find("Canvas_3/ShowAlert").GetComponent<ShowAlert>().ShowErrorAlert(title, body);


        }
    }

    [Command]
    void Cmd_SendMeMyInfo(int pID)
    {
        // Ignores calls for another id, then rebroadcasts the current name and X scale to all
        // clients.
        if (this.MyPlayerId != pID)
            return;
        //to make sure client has ready
        Debug.Log("NetworkServer.objects[netId].connectionToClient = " + NetworkServer.objects[netId].connectionToClient);
        Debug.Log("NetworkServer.objects  ="+ NetworkServer.objects);
        CallRpc_FixSendInfoToSpecificClient(MyPlayerId, NickName, transform.localScale.x);
    }

    [ClientRpc]
    void Rpc_FixSendInfoToSpecificClient(int pID,string NickName,float ScalX)
    {
        // The owner sets its own name and scale through other paths, so only other clients' copies
        // apply this.
        if (isLocalPlayer) return;
        transform.localScale = new Vector3(ScalX, transform.localScale.y, transform.localScale.z);
        SetNickname(NickName);

    }





    /// <summary>
    /// Sends the last measured ping to a single connection. A null target or a negative connection
    /// id is skipped.
    /// </summary>
    public void _SendInfoToSpecificClient(NetworkConnection target) {
        var PingMsg = new MsgPingClientWithItsPingSpeed();
        PingMsg.PingVal =this.PingVal;
        

        if (target == null)
            return;
         if (target.connectionId > -1)
              NetworkServer.SendToClient(target.connectionId, playerInit_MsgType.Mtype, PingMsg);

    }
   


    /* Call in players declare to generate unique id for player*/
    public int get_player_id()
    {
        // Retries while the generated id is already taken by an object named "S_<id>", up to the
        // limit in TryGetingValidPlayerIdMAX.
        int IntGenerateRes = storedataCs.GeneratePlayerId();
        for (int i = 0; i <= TryGetingValidPlayerIdMAX && GameObject.Find("S_" + IntGenerateRes)!=null; i++)
        {
            IntGenerateRes = storedataCs.GeneratePlayerId();
        }
        // not used by any user
        if (GameObject.Find("S_" + IntGenerateRes) == null)
            return IntGenerateRes;
        
        // 0 means every attempt collided; FixedUpdate treats it as "no id yet" and calls again on
        // the next tick.
        return 0;

    }

    private void UNetVersion()
    {

    }


    // the id is now a networked variable
    public int NetworkMyPlayerId
    {
        get
        {
            return MyPlayerId;
        }
        [param: In]
        set
        {
            // SetSyncVar stores the value and marks dirty bit 1. The bits used here (1, 2, 4) must
            // match the ones OnSerialize and OnDeserialize test.
            SetSyncVar(value, ref MyPlayerId, 1);
        }

    }


    // the IsNewPlayer is now a networked variable
    public bool NetworkIsNewPlayer
    {
        get
        {
            return IsNewPlayer;
        }
        [param: In]
        set
        {
            // Marks dirty bit 2 for IsNewPlayer.
            SetSyncVar(value, ref IsNewPlayer, 2);
        }

    }

    // the PlanetID is now a networked variable
    public int NetworkPlanetID
    {
        get
        {
            return PlanetID;
        }
        [param: In]
        set
        {
            // Marks dirty bit 4 for PlanetID.
            SetSyncVar(value, ref PlanetID, 4);
        }

    }



   

  

   


    /// <summary>
    /// Command ids that connect each CallCmd_ writer to the invoker registered in the static
    /// constructor; the values must match on client and server.
    /// </summary>
    static    int kCmdCmd_TakeAuthenticationAndLoadMyInfo = -1614800630;
    static     int kCmdCmd_AskServerStartPingTesting = 1467160234;
    static     int kCmdCmd_SendMeMyInfo=-1599666776;

    /// <summary>
    /// Reads the arguments in the same order CallCmd_TakeAuthenticationAndLoadMyInfo wrote them.
    /// Ints travel as packed uints and are cast back, so -1 becomes 4294967295 and then -1 again.
    /// </summary>
    static protected void InvokeCmdCmd_TakeAuthenticationAndLoadMyInfo(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command Cmd_TakeAuthenticationAndLoadMyInfo called on client.");
            return;
        }
        ((playerInit)obj).Cmd_TakeAuthenticationAndLoadMyInfo((int)reader.ReadPackedUInt32(), reader.ReadString(), reader.ReadString(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
    }

    static protected void InvokeCmdCmd_AskServerStartPingTesting(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command Cmd_AskServerStartPingTesting called on client.");
            return;
        }
        ((playerInit)obj).Cmd_AskServerStartPingTesting((int)reader.ReadPackedUInt32());
    }

    static protected void InvokeCmdCmd_SendMeMyInfo(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command Cmd_SendMeMyInfo called on client.");
            return;
        }
        ((playerInit)obj).Cmd_SendMeMyInfo((int)reader.ReadPackedUInt32());
    }

    /// <summary>
    /// Needs an active client. On a host it runs the command body directly; otherwise it writes a
    /// header, the command id, this object's netId and the arguments, and sends them on channel 0.
    /// </summary>
    public void CallCmd_TakeAuthenticationAndLoadMyInfo(int a_id, string UserId, string Serial, int RFGlobalId, int RFGamePlayId)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_TakeAuthenticationAndLoadMyInfo called on server.");
            return;
        }

        if (isServer)
        {
            Cmd_TakeAuthenticationAndLoadMyInfo(a_id, UserId, Serial, RFGlobalId, RFGamePlayId);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)5);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_TakeAuthenticationAndLoadMyInfo);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32((uint)a_id);
        networkWriter.Write(UserId);
        networkWriter.Write(Serial);
        networkWriter.WritePackedUInt32((uint)RFGlobalId);
        networkWriter.WritePackedUInt32((uint)RFGamePlayId);
        SendCommandInternal(networkWriter, 0, "Cmd_TakeAuthenticationAndLoadMyInfo");
    }

    /// <summary>
    /// Same pattern as the command writer above, with a single id argument.
    /// </summary>
    public void CallCmd_AskServerStartPingTesting(int Pid)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_AskServerStartPingTesting called on server.");
            return;
        }
        
        if (isServer) {
            Cmd_AskServerStartPingTesting(Pid);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)5);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_AskServerStartPingTesting);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32((uint)Pid);
        SendCommandInternal(networkWriter, 0, "Cmd_AskServerStartPingTesting");
    }

    /// <summary>
    /// Same pattern, carrying the player id that Cmd_SendMeMyInfo checks.
    /// </summary>
    public void CallCmd_SendMeMyInfo(int pID)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_SendMeMyInfo called on server.");
            return;
        }
        
        if (isServer) {
            Cmd_SendMeMyInfo(pID);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)5);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_SendMeMyInfo);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32((uint)pID);
        SendCommandInternal(networkWriter, 0, "Cmd_SendMeMyInfo");
    }

    /*RPC - remote procedure calls*/
    static int kRpcRpc_RemoveNewPlayerAfterDelay = -2114050388;
    /// <summary>
    /// RPC ids, registered in the static constructor alongside their invokers.
    /// </summary>
    static int kRpcRpc_SendClientThatHisLoginFail = 1445739847;
    static int kRpcRpc_MakePlayerVisibleOnclientsAfterReady = 689611525;
    static int kRpcRpc_FixSendInfoToSpecificClient = -709275669;
    

    /// <summary>
    /// Client-side invoker. RPCs reach every client's copy of this object, and the methods they
    /// call use name or id checks to decide whether to act.
    /// </summary>
    static protected void InvokeRpcRpc_RemoveNewPlayerAfterDelay(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_RemoveNewPlayerAfterDelay called on server.");
            return;
        }
        ((playerInit)obj).Rpc_RemoveNewPlayerAfterDelay();
    }

    static protected void InvokeRpcRpc_SendClientThatHisLoginFail(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_SendClientThatHisLoginFail called on server.");
            return;
        }
        ((playerInit)obj).Rpc_SendClientThatHisLoginFail(reader.ReadString(), (int)reader.ReadPackedUInt32());
    }

    /// <summary>
    /// Reads the id, nickname, X scale, position and revenge id in the order
    /// CallRpc_MakePlayerVisibleOnclientsAfterReady writes them.
    /// </summary>
    static protected void InvokeRpcRpc_MakePlayerVisibleOnclientsAfterReady(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_MakePlayerVisibleOnclientsAfterReady called on server.");
            return;
        }
        ((playerInit)obj).Rpc_MakePlayerVisibleOnclientsAfterReady((int)reader.ReadPackedUInt32(), reader.ReadString(), reader.ReadSingle(), reader.ReadVector3(), (int)reader.ReadPackedUInt32());
    }

    static protected void InvokeRpcRpc_FixSendInfoToSpecificClient(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_FixSendInfoToSpecificClient called on server.");
            return;
        }
        ((playerInit)obj).Rpc_FixSendInfoToSpecificClient((int)reader.ReadPackedUInt32(), reader.ReadString(), reader.ReadSingle());
    }
    

    /// <summary>
    /// Server only. The header here uses 2 where command writers use 5; the netId tells clients
    /// which object should run the RPC.
    /// </summary>
    public void CallRpc_RemoveNewPlayerAfterDelay()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function Rpc_RemoveNewPlayerAfterDelay called on client.");
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpc_RemoveNewPlayerAfterDelay);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(networkWriter, 0, "Rpc_RemoveNewPlayerAfterDelay");
    }

    public void CallRpc_SendClientThatHisLoginFail(string error, int a_id)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function Rpc_SendClientThatHisLoginFail called on client.");
            return;
        }

        // Writes the error text before the id, the same order the invoker reads them.
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpc_SendClientThatHisLoginFail);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(error);
        networkWriter.WritePackedUInt32((uint)a_id);
        SendRPCInternal(networkWriter, 0, "Rpc_SendClientThatHisLoginFail");
    }

    public void CallRpc_MakePlayerVisibleOnclientsAfterReady(int P_id,string NickName,float ScaleX, Vector3 serverPos,int RFromGamePlayId)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function Rpc_MakePlayerVisibleOnclientsAfterReady called on client.");
            return;
        }
        
        // Field order must match InvokeRpcRpc_MakePlayerVisibleOnclientsAfterReady exactly, or
        // clients would read the position from the wrong bytes.
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpc_MakePlayerVisibleOnclientsAfterReady);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32((uint)P_id);
        networkWriter.Write(NickName);
        networkWriter.Write(ScaleX);
        networkWriter.Write(serverPos);
        networkWriter.WritePackedUInt32((uint)RFromGamePlayId);
        SendRPCInternal(networkWriter, 0, "Rpc_MakePlayerVisibleOnclientsAfterReady");
    }

    public void CallRpc_FixSendInfoToSpecificClient(int pID,string NickName,float ScalX)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function Rpc_FixSendInfoToSpecificClient called on client.");
            return;
        }

        // Writes the id, nickname and X scale read by InvokeRpcRpc_FixSendInfoToSpecificClient.
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpc_FixSendInfoToSpecificClient);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32((uint)pID);
        networkWriter.Write(NickName);
        networkWriter.Write(ScalX);
        SendRPCInternal(networkWriter, 0, "Rpc_FixSendInfoToSpecificClient");
    }
    
    static playerInit()
    {
        // Each command and RPC id is paired with the static invoker that decodes its arguments for
        // this type.
        UnityEngine.Networking.NetworkBehaviour.RegisterCommandDelegate(typeof(playerInit), kCmdCmd_TakeAuthenticationAndLoadMyInfo, new UnityEngine.Networking.NetworkBehaviour.CmdDelegate(InvokeCmdCmd_TakeAuthenticationAndLoadMyInfo));
        UnityEngine.Networking.NetworkBehaviour.RegisterCommandDelegate(typeof(playerInit), kCmdCmd_AskServerStartPingTesting, new UnityEngine.Networking.NetworkBehaviour.CmdDelegate(InvokeCmdCmd_AskServerStartPingTesting));
        UnityEngine.Networking.NetworkBehaviour.RegisterCommandDelegate(typeof(playerInit), kCmdCmd_SendMeMyInfo, new UnityEngine.Networking.NetworkBehaviour.CmdDelegate(InvokeCmdCmd_SendMeMyInfo));
        UnityEngine.Networking.NetworkBehaviour.RegisterRpcDelegate(typeof(playerInit), kRpcRpc_RemoveNewPlayerAfterDelay, new UnityEngine.Networking.NetworkBehaviour.CmdDelegate(InvokeRpcRpc_RemoveNewPlayerAfterDelay));
        UnityEngine.Networking.NetworkBehaviour.RegisterRpcDelegate(typeof(playerInit), kRpcRpc_SendClientThatHisLoginFail, new UnityEngine.Networking.NetworkBehaviour.CmdDelegate(InvokeRpcRpc_SendClientThatHisLoginFail));
        UnityEngine.Networking.NetworkBehaviour.RegisterRpcDelegate(typeof(playerInit), kRpcRpc_MakePlayerVisibleOnclientsAfterReady, new UnityEngine.Networking.NetworkBehaviour.CmdDelegate(InvokeRpcRpc_MakePlayerVisibleOnclientsAfterReady));
        UnityEngine.Networking.NetworkBehaviour.RegisterRpcDelegate(typeof(playerInit), kRpcRpc_FixSendInfoToSpecificClient, new UnityEngine.Networking.NetworkBehaviour.CmdDelegate(InvokeRpcRpc_FixSendInfoToSpecificClient));
        NetworkCRC.RegisterBehaviour("playerInit", 0);
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        // A full snapshot always writes all three SyncVars in the fixed order id, new-player flag,
        // planet.
        if (forceAll)
        {
            writer.WritePackedUInt32((uint)MyPlayerId);
            writer.Write(IsNewPlayer);
            
            writer.WritePackedUInt32((uint)PlanetID);
            return true;
        }
        bool wroteSyncVar = false;
        // Otherwise the dirty mask is written once, ahead of the first changed value, and the
        // values follow in bit order. A mask of 5 writes 5, then MyPlayerId, then PlanetID.
        if ((base.syncVarDirtyBits & 1u) != 0u)
        {
            if (!wroteSyncVar)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                wroteSyncVar = true;
            }
            writer.WritePackedUInt32((uint)MyPlayerId);
        }
        if ((base.syncVarDirtyBits & 2u) != 0u)
        {
            if (!wroteSyncVar)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                wroteSyncVar = true;
            }
            writer.Write(IsNewPlayer);
        }
        if ((base.syncVarDirtyBits & 4u) != 0u)
        {
            if (!wroteSyncVar)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                wroteSyncVar = true;
            }
            writer.WritePackedUInt32((uint)PlanetID);
        }
        // With nothing dirty, the zero mask is still written and false is returned.
        if (!wroteSyncVar)
        {
            writer.WritePackedUInt32(base.syncVarDirtyBits);
        }
        return wroteSyncVar;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        // The initial state reads the same three values in the order of the full snapshot.
        if (initialState)
        {
            MyPlayerId = (int)reader.ReadPackedUInt32();
            IsNewPlayer = reader.ReadBoolean();
            
            PlanetID = (int)reader.ReadPackedUInt32();
            return;
        }
        // The mask tells which values follow, in bit order. Fields are assigned directly, without
        // going through the Network properties.
        int dirtyBits = (int)reader.ReadPackedUInt32();
        if ((dirtyBits & 1) != 0)
        {
            MyPlayerId = (int)reader.ReadPackedUInt32();
        }
        if ((dirtyBits & 2) != 0)
        {
            IsNewPlayer = reader.ReadBoolean();
        }
        if ((dirtyBits & 4) != 0)
        {
            PlanetID = (int)reader.ReadPackedUInt32();
        }
    }
}
