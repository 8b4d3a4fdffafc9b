/*
 * Sends the local player to a game server, called a planet, and shows progress on a shared cover
 * panel. JoinRandomPlanet, JoinThisPlanet and the revenge check all end in CheckplanetAndJoin.
 * That method builds a JoinBattle.php request, adding any nickname or message changes. The
 * Checkingplanet coroutine reads the reply and, when a server is granted, JoinPlayerToPlanet
 * passes SendipAddress and Sendnet_port to net_ma_custom. Start must run before any join call
 * because it resolves every scene reference these methods use.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Planet : MonoBehaviour {
    /// <summary>
    /// Target server address; empty means none chosen, and the revenge and random replies overwrite
    /// it before JoinPlayerToPlanet reads it.
    /// </summary>
    public string
        SendipAddress = string.Empty;

    /// <summary>
    /// Target port; 0 means unset, which JoinThisPlanet treats as no selection.
    /// </summary>
    public int
        Sendnet_port;

    /// <summary>
    /// Child panel whose scale Update eases back toward 1.
    /// </summary>
    GameObject PlanetPanel;
    public string RootServerDir;

    //PlanetsCoverPanel
    GameObject PlanetsCoverPanel;
    /// <summary>
    /// Status text colours: neutral while working, red-ish on refusal, green when a connection is
    /// being made.
    /// </summary>
    Color32 PlanetsCoverTextDefault;
    Color32 PlanetsCoverTextDeny;
    Color32 PlanetsCoverTextAllow;
    private InputField InputFieldLoseMsg;
    private InputField InputFieldWinMsg;
    private InputField InputFieldNickName;
    /// <summary>
    /// Source of global_id and DeviceIdSerial, sent only when profile text changed.
    /// </summary>
    StoreDataForLocalPlayer StoreDataForLocalPlayerCs;
    void Awake()
    {
        
    }
	// Use this for initialization
	void Start () {
        // Each lookup needs the named or tagged object to exist in the scene, otherwise
        // GetComponent is called on null and Start throws.
        StoreDataForLocalPlayerCs = GameObject.Find("data_provider").GetComponent<StoreDataForLocalPlayer>();
        InputFieldNickName = GameObject.FindGameObjectWithTag("InputFieldNickName").GetComponent<InputField>();
        InputFieldWinMsg = GameObject.FindGameObjectWithTag("InputFieldWinMsg").GetComponent<InputField>();
        InputFieldLoseMsg =GameObject.FindGameObjectWithTag("InputFieldLoseMsg").GetComponent<InputField>();
        // Copied once; script names are appended directly, so it must already end with a path
        // separator.
        RootServerDir = ConnectionInfo.RootServerDir;
        PlanetPanel = transform.Find("PlanetPanel").gameObject;
        //PlanetsCoverPanel
        PlanetsCoverPanel =GameObject.FindGameObjectWithTag("PlanetsCoverPanel");
        PlanetsCoverTextDefault = new Color32(0, 246, 238, 255);
        PlanetsCoverTextDeny = new Color32(255, 53, 39, 255);
        PlanetsCoverTextAllow = new Color32(109, 255, 110, 255);

    }
	
	// Update is called once per frame
	void Update () {
        // Moves a fraction deltaTime*2 of the remaining gap each frame; at 60 fps that is about
        // 3.3%, so the scale eases toward 1 without landing exactly on it.
        PlanetPanel.transform.localScale = Vector3.Lerp(PlanetPanel.transform.localScale, new Vector3(1, 1, 1), Time.deltaTime * 2);
    }
    /// <summary>
    /// Passes whatever address is stored, even empty; the RandomPlanet flag lets the server choose.
    /// </summary>
    public void JoinRandomPlanet()
    {
        CheckplanetAndJoin(SendipAddress, Sendnet_port, true);
    }
    public void JoinThisPlanet() {
        
        // Nothing is selected yet, so no request is sent and the panel stays as it is.
        if (SendipAddress == string.Empty || Sendnet_port == 0)
        {
            return;
        }
        CheckplanetAndJoin(SendipAddress, Sendnet_port,false);

    }
    /// <summary>
    /// Reads the stored fields, so callers must set SendipAddress and Sendnet_port first; turning
    /// IsCanStart on is the hand-off to net_ma_custom.
    /// </summary>
    private void JoinPlayerToPlanet()
    {
        net_ma_custom net_ma_customCs = GameObject.Find("networkmanager").GetComponent<net_ma_custom>();
        net_ma_customCs.networkAddress = SendipAddress;
        net_ma_customCs.networkPort = Sendnet_port;
        net_ma_customCs.IsCanStart.isOn = true;
    }


    /// <summary>
    /// Shows the cover panel in its neutral state, then checks that the target player is still on
    /// that planet before joining.
    /// </summary>
    public void CheckUserAndPlanetForRevenge(int PlanetId,int RevengeFromUserId)
    {
        PlanetsCoverPanel.transform.Find("Text").GetComponent<Text>().color = PlanetsCoverTextDefault;
        PlanetsCoverPanel.transform.Find("Text").GetComponent<Text>().text = "Checking Player and Planet...";
        PlanetsCoverPanel.transform.Find("CancelBtn").Find("Text").GetComponent<Text>().text = "Cancel";
        PlanetsCoverPanel.transform.Find("CancelBtn").localScale = new Vector3(1, 1, 1);
        PlanetsCoverPanel.transform.localScale = new Vector3(1, 1, 1);


        // For example, PlanetId 3 and RevengeFromUserId 42 append
        // "CheckUserAndPlanetForRevenge.php?PlanetId=3&RevengeFromUserId=42".
        var url =RootServerDir + "CheckUserAndPlanetForRevenge.php?PlanetId=" + PlanetId + "&RevengeFromUserId="+ RevengeFromUserId;

        StartCoroutine(CheckUserAndPlanetForRevengeQuery(url));
    }
    IEnumerator CheckUserAndPlanetForRevengeQuery(string url)
    {
        WWW cu_get = new WWW(url);
        // Suspends the coroutine until the request finishes or fails.
        yield return cu_get;
        if (string.IsNullOrEmpty(cu_get.error))
        {
           
            // The raw text is checked for the field name before JSON parsing; any other reply
            // shows "error !".
            if (cu_get.data.Contains("UserStillThere"))
            {
                CheckUserAndPlanetForRevengeInfo RevengeInfo = JsonUtility.FromJson<CheckUserAndPlanetForRevengeInfo>(cu_get.data);
                // Only the exact string "yes" counts; any other value is treated as the player
                // having left.
                if (RevengeInfo.UserStillThere == "yes")
                {
                    if (string.IsNullOrEmpty(RevengeInfo.IpAdress))
                    {
                        PlanetsCoverPanel.transform.Find("Text").GetComponent<Text>().text = "Player still There but we couldn't connect to planet !";
                        PlanetsCoverPanel.transform.Find("CancelBtn").Find("Text").GetComponent<Text>().text = "Ok";
                       
                    }
                    else
                    {
                        net_ma_custom net_ma_customCs = GameObject.Find("networkmanager").GetComponent<net_ma_custom>();
                        int Port = 0;
                        // TryParse leaves 0 on failure, so an empty or non-numeric Port, like a
                        // negative one, falls into the invalid port branch.
                        int.TryParse(RevengeInfo.Port, out Port);

                        if (Port > 0)
                        {
                            // Stored before the join so that JoinPlayerToPlanet later connects to
                            // the revenge target rather than a previous selection.
                            SendipAddress = RevengeInfo.IpAdress;
                            Sendnet_port = Port;
                            CheckplanetAndJoin(RevengeInfo.IpAdress, Port,false);
                            
                        }else
                        {
                            PlanetsCoverPanel.transform.Find("Text").GetComponent<Text>().text = "invalide Port !";
                            PlanetsCoverPanel.transform.Find("CancelBtn").Find("Text").GetComponent<Text>().text = "Ok";
                        }
                        
                    }
                   

                }
                else
                {
                    PlanetsCoverPanel.transform.Find("Text").GetComponent<Text>().text = "Player Leave the Planet .";
                    PlanetsCoverPanel.transform.Find("CancelBtn").Find("Text").GetComponent<Text>().text = "Ok";
                }

            }
            else
            {
                PlanetsCoverPanel.transform.Find("Text").GetComponent<Text>().text = "error !";
                PlanetsCoverPanel.transform.Find("CancelBtn").Find("Text").GetComponent<Text>().text = "Ok";
            }
        }
        else
        {
            // Transport failure hides the cover panel and shows the generic alert.
            OnfailConnectToServer(cu_get.error);
        }
        // Reached after every branch, so the request is released whatever the outcome.
        cu_get.Dispose();
    }
    /// <summary>
    /// Shared path for all three entry points: shows loading and cover panels, then sends
    /// JoinBattle.php with any profile changes.
    /// </summary>
    private void CheckplanetAndJoin(string Ip,int Port,bool Random) {
        // Only the NoPlanet, Deny and transport error branches of Checkingplanet hide this again.
        GameObject.Find("Canvas_3/LoadingPanel").transform.localScale = new Vector3(1, 1,1);
        PlanetsCoverPanel.transform.Find("Text").GetComponent<Text>().color = PlanetsCoverTextDefault;
        if (Random)
        {
            PlanetsCoverPanel.transform.Find("Text").GetComponent<Text>().text = "Getting Random planet..";
        }
        else
        {
            PlanetsCoverPanel.transform.Find("Text").GetComponent<Text>().text = "checking planet..";
        }
        
        PlanetsCoverPanel.transform.Find("CancelBtn").Find("Text").GetComponent<Text>().text = "Cancel";
        PlanetsCoverPanel.transform.Find("CancelBtn").localScale = new Vector3(1, 1, 1);
        PlanetsCoverPanel.transform.localScale = new Vector3(1, 1, 1);

        string NickNameQuery=string.Empty;
        string WinMsgQuery= string.Empty;
        string LoseMsgQuery= string.Empty;

        // Reads InputField.text; the Text child shows only the part that fits the field.
        string NickNameText = InputFieldNickName.text;
        string WinMsgText = InputFieldWinMsg.text;
        string LoseMsgText = InputFieldLoseMsg.text;
        bool IsMsgUpdate = false;

         string IsMsgUpdateQuery= string.Empty;
        string UserMsgDataQuery =string.Empty;
        // PlayerPrefs.GetString returns an empty string for a missing key, so on first run an
        // empty field adds no parameter.
        if (PlayerPrefs.GetString("NickName") != NickNameText){
            NickNameQuery = "&NickName=" + WWW.EscapeURL(NickNameText ?? string.Empty);
            IsMsgUpdate = true;
        }
        if (PlayerPrefs.GetString("WinMsg") != WinMsgText) {
            WinMsgQuery = "&WinMsg=" + WWW.EscapeURL(WinMsgText ?? string.Empty);
            IsMsgUpdate = true;
        }
        if (PlayerPrefs.GetString("LoseMsg") != LoseMsgText){
            LoseMsgQuery = "&LoseMsg=" + WWW.EscapeURL(LoseMsgText ?? string.Empty);
            IsMsgUpdate = true;
        }

        //save local data
        if (IsMsgUpdate)
        {
            PlayerPrefs.SetString("NickName", NickNameText);
            PlayerPrefs.SetString("LoseMsg", LoseMsgText);
            PlayerPrefs.SetString("WinMsg", WinMsgText);
            //save to database
            IsMsgUpdateQuery = "&IsMsgUpdate=" + IsMsgUpdate;
            // Identity is sent only with updates so the server knows whose profile text to store.
            UserMsgDataQuery = "&UserId=" + StoreDataForLocalPlayerCs.global_id + "&UserSerial=" + StoreDataForLocalPlayerCs.DeviceIdSerial;
        }
        else
        {
            IsMsgUpdateQuery = "&IsMsgUpdate=" + false; 
        }

        // Ip and Port are inserted unescaped. With Port 7777 and nothing changed, the tail is
        // "&Port=7777&IsMsgUpdate=False".
        var url = RootServerDir+"JoinBattle.php?Ip="+Ip+"&Port="+Port+  IsMsgUpdateQuery+ NickNameQuery.Replace(" ", "+") + WinMsgQuery.Replace(" ","+")+ LoseMsgQuery.Replace(" ", "+")+ UserMsgDataQuery;
        if (Random)
        {
            // Added last, after all profile parameters.
            url += "&RandomPlanet=true";
        }
        StartCoroutine(Checkingplanet(url));
    }
    private void DenyPlayerToPlanet()
    {
    }

    /// <summary>
    /// The reply goes through four separate substring tests, not else-if, so every matching branch
    /// runs, in this order.
    /// </summary>
    IEnumerator Checkingplanet(string url) {
        WWW cu_get = new WWW(url);
        yield return cu_get;
        if (string.IsNullOrEmpty(cu_get.error))
        {
            // Re-shows the button so every outcome below leaves a way to close the panel.
            PlanetsCoverPanel.transform.Find("CancelBtn").localScale = new Vector3(1, 1, 1);
            if (cu_get.data.Contains("NoPlanet"))
            {
                //no planet
                GameObject.Find("Canvas_3/LoadingPanel").transform.localScale = new Vector3(0, 0, 1);
                PlanetsCoverPanel.transform.Find("Text").GetComponent<Text>().text = "No Planet ! Please try again ";
                PlanetsCoverPanel.transform.Find("Text").GetComponent<Text>().color = PlanetsCoverTextDeny;
                PlanetsCoverPanel.transform.Find("CancelBtn").Find("Text").GetComponent<Text>().text = "Ok";

            }
            if (cu_get.data.Contains("IpAdress"))
            {
                // Here Port is numeric, unlike the revenge reply, so no TryParse is needed.
                RandomPlanetInfo RandomPlanet = JsonUtility.FromJson<RandomPlanetInfo>(cu_get.data);

                // Saved before JoinPlayerToPlanet, which reads these fields rather than taking
                // arguments.
                SendipAddress = RandomPlanet.IpAdress;
                Sendnet_port = RandomPlanet.Port;

                //random planet
                PlanetsCoverPanel.transform.Find("Text").GetComponent<Text>().text = "connecting to random planet..";
                PlanetsCoverPanel.transform.Find("Text").GetComponent<Text>().color = PlanetsCoverTextAllow;
                PlanetsCoverPanel.transform.Find("CancelBtn").Find("Text").GetComponent<Text>().text = "Stop";
                // The loading panel is left visible while the connection starts.
                JoinPlayerToPlanet();
            }
            if (cu_get.data.Contains("Allow"))
            {
                //join the planet
                PlanetsCoverPanel.transform.Find("Text").GetComponent<Text>().text = "connecting to planet..";
                PlanetsCoverPanel.transform.Find("Text").GetComponent<Text>().color = PlanetsCoverTextAllow;
                PlanetsCoverPanel.transform.Find("CancelBtn").Find("Text").GetComponent<Text>().text = "Stop";
                JoinPlayerToPlanet();
            }
            if (cu_get.data.Contains("Deny"))
            {
                // The server refused, so loading is hidden and the button becomes Ok.
                GameObject.Find("Canvas_3/LoadingPanel").transform.localScale = new Vector3(0, 0, 1);
                PlanetsCoverPanel.transform.Find("Text").GetComponent<Text>().text = "Players limit reached,please select another planet.";
                PlanetsCoverPanel.transform.Find("Text").GetComponent<Text>().color = PlanetsCoverTextDeny;
                PlanetsCoverPanel.transform.Find("CancelBtn").Find("Text").GetComponent<Text>().text = "Ok";
                DenyPlayerToPlanet();
            }
        }
        else
        {
            // Loading is hidden before the alert so it doesn't stay on screen behind it.
            GameObject.Find("Canvas_3/LoadingPanel").transform.localScale = new Vector3(0, 0, 1);
            OnfailConnectToServer(cu_get.error);
        }
        cu_get.Dispose();
    }

    /// <summary>
    /// Shared failure handler for both coroutines; the alert text is fixed.
    /// </summary>
    private void OnfailConnectToServer(string error)
    {
        // Zero scale hides the cover panel entirely rather than disabling it.
        PlanetsCoverPanel.transform.localScale = new Vector3(0, 0, 0);
        string ErrorHead = "Fail connect to server ! ";
        string ErrorBody = "please check your internet connection \n";
        GameObject.Find("Canvas_3/ShowAlert").GetComponent<ShowAlert>().ShowErrorAlert(ErrorHead,ErrorBody);
    }
}
