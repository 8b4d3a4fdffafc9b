/*
 * Fetches player records over WWW from a PHP endpoint under ConnectionInfo.RootServerDir, in two
 * roles. As a client, ReloadUserDataForClient sends the account id and device serial, and the
 * coroutine reacts to the reply text. A maintenance reply loads the Offline scene, and a
 * still-processing reply shows a waiting panel and polls again every half second. A record is
 * copied into StoreDataForLocalPlayer, and anything else raises an invalid-account alert. As a
 * server, GetUserData requests a joining player's record and hands the result or the error to that
 * player's playerInit component.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;



/// <summary>
/// JSON shape of the server-role reply. UserInfoError and MysqliError carry failure text and are
/// checked before global_id.
/// </summary>
public class UserServerData {
	public int global_id ;
	public int Energy;
	public string NickName;
	public string WinMsg;
	public string LoseMsg;
	public string IapIds;
	public string UserInfoError = string.Empty;
	public string MysqliError = string.Empty;
}

public class GetUserInfo : MonoBehaviour {
	
	/// <summary>
	/// This field is public, but Start overwrites it from ConnectionInfo, so an Inspector value is
	/// not used after Start.
	/// </summary>
	public  string RootServerDir;
	private string ServerUrl;
	private bool IsUserInfoSuccess; 
	 playerInit playerInitCs;
	StoreDataForLocalPlayer StoreDataForLocalPlayerCs;
	
	 /// <summary>
	 /// Counts consecutive retries; a call with Retry set to false resets it.
	 /// </summary>
	 int ReloadUserDataForClientRetryCount;
	// Use this for initialization
	void Start () {
		RootServerDir = ConnectionInfo.RootServerDir;
		StoreDataForLocalPlayerCs = GetComponent<StoreDataForLocalPlayer>();
        ReloadUserDataForClientRetryCount = 0;
       
    }
    /// <summary>
    /// Start must have run first, since the URL uses RootServerDir. The limit check comes before
    /// the increment, so retries 1 to 21 are sent and the next retry restarts the game. With 0.5
    /// seconds before each retry, that is at least 11 seconds of waiting.
    /// </summary>
    public void ReloadUserDataForClient(string AccountID, string DeviceSerial,bool Retry) {
       
        // After more than 20 retries the counter resets and the game returns to the load scene;
        // no request is sent then, so the polling stops.
        if(ReloadUserDataForClientRetryCount > 20) {
            ReloadUserDataForClientRetryCount = 0;
            GameObject.Find("Canvas_3/LoadingPanel/Text").GetComponent<Text>().text = "Game Restart...";
            SceneManager.LoadScene("Load_Scene");
            return;
        }
        if(Retry) {
            ReloadUserDataForClientRetryCount++;
        }
        else {
            ReloadUserDataForClientRetryCount = 0;
        }
        // AccountID and DeviceSerial are appended as given, without URL escaping.
        ServerUrl = RootServerDir + "GetUseInfo.php?&RequestBy=client&Reload=true&UserId=" + AccountID + "&UserSerial=" + DeviceSerial;
        StartCoroutine(ReloadingUserDataForClient(ServerUrl));
    }
    /// <summary>
    /// Invoke cannot pass arguments, so this wrapper reads the ids from the store each time and
    /// marks the call as a retry.
    /// </summary>
    void InvokeReloadUserDataForClient( ) {
        ReloadUserDataForClient(StoreDataForLocalPlayerCs.global_id, StoreDataForLocalPlayerCs.DeviceIdSerial,true);
    }
    IEnumerator ReloadingUserDataForClient(string url) {
        WWW cu_get = new WWW(url);
        yield return cu_get;
        if (string.IsNullOrEmpty(cu_get.error)) {
            // Checks the reply for markers by substring, in this order; the first marker found
            // decides the branch.
            if(cu_get.data.Contains("ShowServerMaintenance")) {
                SceneManager.LoadScene("Offline");
            }

            else if (cu_get.data.Contains("UserProcessing")) {
                GameObject.Find("Canvas_3/ServerStillprocessingClientDataPanel").transform.localScale = new Vector3(1, 1, 1);
                GameObject UiText = GameObject.Find("Canvas_3/LoadingPanel/Text");
                // Adds one dot per poll and wraps after six. Starting from 'Please Wait...', three
                // polls reach six dots; the fourth resets the text and then appends, giving four
                // dots again.
                if (UiText.GetComponent<Text>().text.Contains("......")) {
                    UiText.GetComponent<Text>().text = "Please Wait...";
                }
                UiText.GetComponent<Text>().text = UiText.GetComponent<Text>().text + ".";
                GameObject.Find("Canvas_3/LoadingPanel").transform.localScale = new Vector3(1, 1, 1);
                StoreDataForLocalPlayerCs.ServerStillprocessingMyDate = true;
                Invoke("InvokeReloadUserDataForClient", 0.5f);
            }
            else if (cu_get.data.Contains("global_id")) {
                GameObject.Find("Canvas_3/ServerStillprocessingClientDataPanel").transform.localScale = new Vector3(0, 0, 0);
                GameObject.Find("Canvas_3/LoadingPanel").transform.localScale = new Vector3(0, 0, 0);
                GameObject.Find("Canvas_3/LoadingPanel/Text").GetComponent<Text>().text = "Please Wait...";
                StoreDataForLocalPlayerCs.ServerStillprocessingMyDate = false;
                LocalUserData UserData = JsonUtility.FromJson<LocalUserData>(cu_get.data);
                StoreDataForLocalPlayerCs.NickName = UserData.NickName;
                StoreDataForLocalPlayerCs.Energy = UserData.Energy;
                StoreDataForLocalPlayerCs.Balls = UserData.Balls;
                StoreDataForLocalPlayerCs.collectToday = UserData.collectToday;
                StoreDataForLocalPlayerCs.Battles = UserData.Battles;
                StoreDataForLocalPlayerCs.BestRank = UserData.BestRank;
                StoreDataForLocalPlayerCs.PlayingTime = UserData.PlayingTime;
                StoreDataForLocalPlayerCs.defeated = UserData.defeated;
                StoreDataForLocalPlayerCs.RevengeIn = UserData.RevengeIn;
                StoreDataForLocalPlayerCs.defeat = UserData.defeat;
                StoreDataForLocalPlayerCs.RevengeOut = UserData.RevengeOut;
                StoreDataForLocalPlayerCs.Rating_Today_Ofballs = UserData.Rating_Today_Ofballs;
                StoreDataForLocalPlayerCs.Rating_AllTime_Ofballs = UserData.Rating_AllTime_Ofballs;
                StoreDataForLocalPlayerCs.Rating_Today_Stars = UserData.Rating_Today_Stars;
                StoreDataForLocalPlayerCs.Rating_AllTime_Stars = UserData.Rating_AllTime_Stars;
                StoreDataForLocalPlayerCs.TopBallsToday = UserData.TopBallsToday;
                StoreDataForLocalPlayerCs.TopBallsAllTime = UserData.TopBallsAllTime;
              
                // The screen is only refreshed when the main camera carries an OfflineScene;
                // otherwise the data is just stored.
                if (GameObject.FindGameObjectWithTag("MainCamera").GetComponent<OfflineScene>() != null)
                {
                    GameObject.FindGameObjectWithTag("MainCamera").GetComponent<OfflineScene>().SetUserInfo();
                }
                
            }
            else {
                GameObject.Find("Canvas_3/ServerStillprocessingClientDataPanel").transform.localScale = new Vector3(0, 0, 0);
                GameObject.Find("Canvas_3/LoadingPanel").transform.localScale = new Vector3(0, 0, 0);
                GameObject.Find("Canvas_3/LoadingPanel/Text").GetComponent<Text>().text = "Please Wait...";
                StoreDataForLocalPlayerCs.ServerStillprocessingMyDate = false;
                // No retry is scheduled in this branch, so polling ends with the alert.
                string error = "Incorrect Account !";
                OnInvalidAccountDetected(error);
            }

        }

            else {
            // A transport error also ends polling. Only the alert is shown, and the retry counter
            // keeps its value.
            OnfailConnectToServer(cu_get.error);
        }
        cu_get.Dispose();
    }

    /// <summary>
    /// A planet id of 0 or less sends no request and calls nothing back on the player.
    /// </summary>
    public void GetUserData(int a_id, string UserId, string UserSerial,int _palnetID)
    {
        if (_palnetID > 0)
        {
            ServerUrl = RootServerDir + "GetUseInfo.php?RequestBy=server&UserId=" + UserId + "&UserSerial=" + UserSerial + "&palnetID=" + _palnetID;
            StartCoroutine(GettingDataFromServer(ServerUrl, a_id));
        }
    }

    IEnumerator GettingDataFromServer(string url,int a_id) {
        WWW cu_get = new WWW(url);
        yield return cu_get;
        // The reply is routed to the player object named S_ plus a_id under SaiyanList_cvs. If
        // that object no longer exists, the reply is dropped without a callback.
        if(GameObject.Find("SaiyanList_cvs/S_" + a_id) != null) {
            GameObject UserGo_onplanet = GameObject.Find("SaiyanList_cvs/S_" + a_id); 
            if (string.IsNullOrEmpty(cu_get.error)) {
                UserServerData UserData = JsonUtility.FromJson<UserServerData>(cu_get.data);

                // The checks run in order: UserInfoError, then MysqliError, then global_id above
                // 0. A reply matching none of them triggers no callback.
                if (UserData.UserInfoError != string.Empty) {
                    UserGo_onplanet.GetComponent<playerInit>().CallRpc_SendClientThatHisLoginFail(UserData.UserInfoError, a_id);
                }

                else if (UserData.MysqliError != string.Empty) {
                    UserGo_onplanet.GetComponent<playerInit>().CallRpc_SendClientThatHisLoginFail(UserData.MysqliError, a_id);
                }
                else if (UserData.global_id > 0) {
                    UserGo_onplanet.GetComponent<playerInit>().AfterPlayerInfoIsReady(UserData, a_id);
                }
            }
            else {
                UserGo_onplanet.GetComponent<playerInit>().CallRpc_SendClientThatHisLoginFail(cu_get.error, a_id);
            }
        }
        cu_get.Dispose();
    }
    /// <summary>
    /// Shows a fixed header and message through the ShowAlert component on Canvas_3.
    /// </summary>
    void OnfailConnectToServer(string error)
    {
        string Hedear = "Fail connect to server ! ";
        string Dec = " please check your internet connection \n";
        GameObject.Find("Canvas_3/ShowAlert").GetComponent<ShowAlert>().ShowErrorAlert(Hedear, Dec);
    }
    void OnInvalidAccountDetected(string error)
    {
        string Hedear = "fail To Reload Account";
        string Dec = "Account information stored on this device is not valid \n " ;
        GameObject.Find("Canvas_3/ShowAlert").GetComponent<ShowAlert>().ShowErrorAlert(Hedear, Dec);
    }

}
