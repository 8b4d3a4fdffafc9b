using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class AdmobRewardVideo : MonoBehaviour
{
    RewardBasedVideoAd rewardBasedVideo;
    public string AdmobRewardUnitIdAndroid;
    GameObject LoadingPanel;
    bool UserCompleteVideo;
    string RootServerDir;
    string url;
    int TryShowingVideoCounter;
    GameSettings GameSettings_Cs;
    int ForceRewardUserAfterDelay;
    bool ForceStopShowing;
    void OnLevelWasLoaded(int level)
    {
        if (level == 1 || level == 4)
        {
            LoadingPanel = GameObject.Find("Canvas_3/LoadingVideoPanel");

#if UNITY_ANDROID
            AdmobRewardUnitIdAndroid = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
#elif UNITY_IPHONE
          AdmobRewardUnitIdAndroid = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
#endif


            RewardBasedVideoAd videoAdInstance = RewardBasedVideoAd.Instance;
            GameSettings_Cs = GameObject.Find("data_provider").GetComponent<GameSettings>();
            ForceRewardUserAfterDelay = GameSettings_Cs.ForceRewardUserAfterDelay;
            RootServerDir = ConnectionInfo.RootServerDir;

            RequestRewardBasedVideo();
        } // load video @ offline scene ::: 

    }
    void Update()
    {
        if (UserCompleteVideo)
        {
            UserCompleteVideo = false;
            LoadingPanel.transform.Find("VideoInfoPanel/videoInfo").GetComponent<Text>().text = " \n Rewarding... ";

            StartCoroutine(AskServerAdEnergyToThisUser("video"));
        }

    }
    public void TryShowingVideo()
    {
        if (ForceStopShowing == true)
            return;


        if (GameObject.Find("Canvas_3/LoadingPanel").transform.localScale.x <= 0)
            return;

        TryShowingVideoCounter -= 1;

        if (TryShowingVideoCounter < 0)
            TryShowingVideoCounter = 0;

        LoadingPanel.transform.Find("VideoInfoPanel/ForceRewardUserAfterDelayCounter").GetComponent<Text>().text = "" + TryShowingVideoCounter;

        if (TryShowingVideoCounter < 1)
        {
            CancelInvoke("TryShowingVideo");
            UserCompleteVideo = true;

        }
        else
        {
            if (rewardBasedVideo.IsLoaded())
            {
                UserCompleteVideo = false;

                LoadingPanel.transform.Find("VideoInfoPanel/videoInfo").GetComponent<Text>().text = "Show... ";
                rewardBasedVideo.Show();

            }

        }

    }
    public void ShowRewardBasedVideo()
    {
        if (ConnectionInfo.AutoSetupHost)
            return;

        TryShowingVideoCounter = ForceRewardUserAfterDelay;

        ForceStopShowing = false;
        GameObject.Find("Canvas_3/LoadingPanel").transform.localScale = new Vector3(1, 1, 1);
        LoadingPanel.transform.localScale = new Vector3(1, 1, 1);
        LoadingPanel.transform.Find("Text").GetComponent<Text>().text = "Loading Video..";
        LoadingPanel.transform.Find("btn").Find("Text").GetComponent<Text>().text = "Cancel";

        if (!rewardBasedVideo.IsLoaded())
        {
            RequestRewardBasedVideo();
        }

        InvokeRepeating("TryShowingVideo", 0.0f, 1.0f);

        LoadingPanel.transform.Find("VideoInfoPanel/ForceRewardUserAfterDelayCounter").GetComponent<Text>().text = "" + TryShowingVideoCounter;

    }// show video 
    public void RequestRewardBasedVideo()
    {
        if (ConnectionInfo.AutoSetupHost)
            return;


        LoadingPanel = GameObject.Find("Canvas_3/LoadingVideoPanel");

        LoadingPanel.transform.Find("VideoInfoPanel/videoInfo").GetComponent<Text>().text = " \n  Loading short video...";



#if UNITY_ANDROID
        AdmobRewardUnitIdAndroid = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
#elif UNITY_IPHONE
          AdmobRewardUnitIdAndroid = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
#endif

        string adUnitId = AdmobRewardUnitIdAndroid;

        rewardBasedVideo = RewardBasedVideoAd.Instance;

        AdRequest request = new AdRequest.Builder().Build();

        rewardBasedVideo.LoadAd(request, adUnitId);

        // The ad is shared by every scene: a request adds this component's handlers once (OnDestroy
        // removes them), whatever the number of requests and scene loads.
        OnDestroy();
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;

    }// load video {load auto } 
    void OnDestroy()
    {
        if (rewardBasedVideo == null)
            return;

        rewardBasedVideo.OnAdLoaded -= HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening -= HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted -= HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed;
    }
    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        CancelInvoke("TryShowingVideo");

        LoadingPanel = GameObject.Find("Canvas_3/LoadingVideoPanel");

        LoadingPanel.transform.Find("VideoInfoPanel/videoInfo").GetComponent<Text>().text = " \n video Failed";

        LoadingPanel.transform.Find("btn").Find("Text").GetComponent<Text>().text = "ok";

        LoadingPanel.transform.Find("btn").localScale = new Vector3(1, 1, 1);

    } // called if Fail Loaded video
    public void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
    {

        LoadingPanel = GameObject.Find("Canvas_3/LoadingVideoPanel");
        LoadingPanel.transform.Find("VideoInfoPanel/videoInfo").GetComponent<Text>().text += " \n video Loaded.";
    } // called if video is loaded 
    public void HandleRewardBasedVideoOpened(object sender, System.EventArgs args)
    {

        CancelInvoke("TryShowingVideo");

    } // called if video is shown 
    public void HandleRewardBasedVideoStarted(object sender, System.EventArgs args)
    {
        CancelInvoke("TryShowingVideo");

    }
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {

        LoadingPanel = GameObject.Find("Canvas_3/LoadingVideoPanel");
        string type = args.Type;
        double amount = args.Amount;

        UserCompleteVideo = true;

    } // called if user completed video and seen all video 
    public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
    {
        ForceStopShowing = true;
        CancelInvoke("TryShowingVideo");
        LoadingPanel.transform.Find("VideoInfoPanel/videoInfo").GetComponent<Text>().text += " \n  HandleRewardBasedVideoClosed...";
        TryShowingVideoCounter = ForceRewardUserAfterDelay;
        OkayBtn();
    } // called if close the video 

    public IEnumerator AskServerAdEnergyToThisUser(string RewadedBy)
    {
        UserCompleteVideo = false;

        LoadingPanel = GameObject.Find("Canvas_3/LoadingVideoPanel");
        LoadingPanel.transform.Find("VideoInfoPanel/videoInfo").GetComponent<Text>().text += " \n  im AskServerAdEnergyToThisUser..";
        LoadingPanel.transform.localScale = new Vector3(1, 1, 1);
        LoadingPanel.transform.Find("Text").GetComponent<Text>().text = "rewarding..";

        string AccountID = PlayerPrefs.GetString("AccountID");
        string DeviceSerial = PlayerPrefs.GetString("DeviceSerial");

        if (SceneManager.GetActiveScene().buildIndex == 4)
        {
            url = RootServerDir + "AddEnergy.php?UserId=" + AccountID + "&Serial=" + DeviceSerial + "&RewadedBy=" + RewadedBy + "&Scene=4";
        }
        else
        {
            url = RootServerDir + "AddEnergy.php?UserId=" + AccountID + "&Serial=" + DeviceSerial + "&RewadedBy=" + RewadedBy + "&Scene=1";
        }

        WWW cu_get = new WWW(url);
        yield return cu_get;

        GameObject.Find("Canvas_3/LoadingPanel").transform.localScale = new Vector3(0, 0, 0);
        // stop display load informative pavel

        if (string.IsNullOrEmpty(cu_get.error))
        {
            if (cu_get.data.Contains("LimitReached"))
            {
                LimitReachedAlert();
            }
            else
            {
                int NEnrgy = 0;
                int.TryParse(cu_get.data, out NEnrgy);

                if (NEnrgy < 1)
                {
                    OnfailRwadedUser("Server Fail Adding Energy To This User => " + cu_get.error);
                }
                else
                {
                    OnSuccessRwadedUser(NEnrgy, RewadedBy);

                }

            }

        }
        else
        {
            OnfailConnectToServer(cu_get.error);

        }




    }// call server and ask it  

    void OnfailRwadedUser(string error)
    {
        LoadingPanel.transform.Find("btn").Find("Text").GetComponent<Text>().text = "Try Later";
        LoadingPanel.transform.Find("btn").localScale = new Vector3(1, 1, 1);
        LoadingPanel.transform.Find("Text").GetComponent<Text>().text = "rewards process fail !  { " + error + " }";


    }
    void OnSuccessRwadedUser(int NEnrgy, string RewadedBy)
    {

        LoadingPanel.transform.localScale = new Vector3(1, 1, 1);

        LoadingPanel.transform.Find("btn").Find("Text").GetComponent<Text>().text = "ok";
        LoadingPanel.transform.Find("btn").localScale = new Vector3(1, 1, 1);

        if (NEnrgy > 0)
        {
            Text ref_ = LoadingPanel.transform.Find("Text").GetComponent<Text>();
            string msg = "\n successful rewards , your new energy [" + NEnrgy + " ]";
            LoadingPanel.transform.Find("VideoInfoPanel/videoInfo").GetComponent<Text>().text = msg;
            ref_.text = msg;


            if (SceneManager.GetActiveScene().buildIndex == 1)
            {
                OkayBtn();
                GetComponent<OfflineScene>().WatchVideoToGetEnergyAferRewarded(NEnrgy);
            }

            if (SceneManager.GetActiveScene().buildIndex == 4)
            {
                if (RewadedBy == "video")
                    GameObject.FindGameObjectWithTag("WatchVideoRewadedBtn").GetComponent<Text>().text = "Done";

                if (RewadedBy == "linkfb")
                    GameObject.FindGameObjectWithTag("RewadedLinkFbUi").transform.Find("UnavailablePanel").localScale = new Vector3(1, 1, 1);

            }


        }



    }

    void LimitReachedAlert()
    {
        LoadingPanel.transform.Find("btn").Find("Text").GetComponent<Text>().text = "";
        LoadingPanel.transform.localScale = new Vector3(0, 0, 0);
        string error = "Reward limit reached ! ";
        string contant = "you reached your limit reward, try another reward option ";
        GameObject.Find("Canvas_3/ShowAlert").GetComponent<ShowAlert>().ShowErrorAlert(error, contant);

    }
    void OnfailConnectToServer(string error)
    {
        string error1 = "Fail connect to server ! ";
        string contant = "please check your internet connection \n";
        GameObject.Find("Canvas_3/ShowAlert").GetComponent<ShowAlert>().ShowErrorAlert(error1, contant);

    }
    public void OkayBtn()
    {
        LoadingPanel.transform.Find("VideoInfoPanel/videoInfo").GetComponent<Text>().text += " \n  im OkayBtn...";
        LoadingPanel = GameObject.Find("Canvas_3/LoadingVideoPanel");
        LoadingPanel.transform.Find("VideoInfoPanel/videoInfo").GetComponent<Text>().text = string.Empty;
        GameObject.Find("Canvas_3/LoadingPanel").transform.localScale = new Vector3(0, 0, 0);

        LoadingPanel.transform.Find("btn").Find("Text").GetComponent<Text>().text = string.Empty;
        LoadingPanel.transform.Find("btn").localScale = new Vector3(0, 0, 0);
        LoadingPanel.transform.localScale = new Vector3(0, 0, 0);


        CancelInvoke("TryShowingVideo");

    }


}
