/*
 * Drives Google Mobile Ads interstitial and banner ads for the game's scenes. OnLevelWasLoaded
 * runs OfflineStart only for scenes 1, 2 and 4. OfflineStart looks up shared settings on the
 * data_provider object, sets the ad unit ids and copies the ad flags. Scene 2 also requests an
 * interstitial, while scenes 1 and 4 fetch the loading panel used when an interstitial replaces a
 * rewarded video. The request and show methods return early when ConnectionInfo.AutoSetupHost is
 * set, and the interstitial's handlers update that panel and the local player's LeaveGameByAds
 * flag.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

public class admob : MonoBehaviour
{
    /// <summary>
    /// Allow_ShowAdmobInterstitial and Allow_BasedVideo are overwritten from GameSettings on each
    /// handled scene load; Allow_bannerView is never assigned in this class, so its inspector value
    /// alone decides whether ShowAdmobBanner shows anything.
    /// </summary>
    public bool Allow_ShowAdmobInterstitial;
    public bool Allow_bannerView;
    public bool Allow_BasedVideo;
    //Android Staff
    public string AdmobInterUnitIdAndroid;
    public string AdmobBannerUnitIdAndroid;
    public string AdmobRewardUnitIdAndroid;

    private InterstitialAd interstitial;
    private BannerView bannerView;
    private RewardBasedVideoAd rewardBasedVideo;
    private AdRequest request;

    AdRequest requestINter;
    private bool rewardBasedEventHandlersSet = false;

    public bool ShowAdmobInterstitialAsRewarded ;
    public bool iSusercompleteVideo;
    private bool UserCompleteVideo;
    private string RootServerDir;
    private string Authentication;
    private ConnectionInfo ConnectionInfoCS;
    GameSettings GameSettings_Cs;
 
    private bool UsingRequestRewardBasedVideo;
    private GameObject LoadingPanel;
    StoreDataForLocalPlayer StoreDataForLocalPlayerCs;
    private bool ShowInterAds;
    // Use this for initialization
    void OfflineStart(int level)
    {
       rewardBasedVideo = RewardBasedVideoAd.Instance;
        // The scene must hold an object named data_provider carrying GameSettings, ConnectionInfo
        // and StoreDataForLocalPlayer, or these lookups throw.
        GameSettings_Cs = GameObject.Find("data_provider").GetComponent<GameSettings>();
        ConnectionInfoCS = GameObject.Find("data_provider").GetComponent<ConnectionInfo>();
        StoreDataForLocalPlayerCs = GameObject.Find("data_provider").GetComponent<StoreDataForLocalPlayer>();


        AdmobInterUnitIdAndroid = "YOUR_INTERSTITIAL_AD_UNIT_ID";
        AdmobBannerUnitIdAndroid = "YOUR_BANNER_AD_UNIT_ID";
        AdmobRewardUnitIdAndroid = "YOUR_REWARDED_AD_UNIT_ID";

        RootServerDir = ConnectionInfo.RootServerDir;
        // Cached because RequestAdmobInterstitial and ShowAdmobInterstitial both return at once
        // while it is false.
        ShowInterAds = GameSettings_Cs.ShowInterAds;

        string adUnitId;
                adUnitId = AdmobInterUnitIdAndroid;
      
        // Scene 2 builds an interstitial and then RequestAdmobInterstitial releases it and builds
        // a second one; only that second instance gets the event handlers.
        if(level == 2)
        {
            // Create an interstitial.
            interstitial = new InterstitialAd(adUnitId);
            RequestAdmobInterstitial();
        }
      
        if (level == 4 || level == 1)
        {
            // Only scenes 1 and 4 set LoadingPanel, and ShowInterstitialInsted and
            // HandleOnAdLoaded read it.
            LoadingPanel = GameObject.Find("Canvas_3/LoadingVideoPanel");
            UsingRequestRewardBasedVideo = true;
        }
 



        Allow_ShowAdmobInterstitial = GameSettings_Cs.Allow_ShowAdmobInterstitial;
        Allow_BasedVideo = GameSettings_Cs.Allow_BasedVideo;

    }
    private void testAskServerAdEnergyToThisUser()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
   
    public void RequestAdmobBanner()
    {
        if (ConnectionInfo.AutoSetupHost)
        {
            return;
        }
        string adUnitId;
       
            adUnitId = AdmobBannerUnitIdAndroid;
       

        // Create a banner at the top of the screen.
        bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Top);
        request = new AdRequest.Builder().Build();
        // Load the banner with the request.
        bannerView.LoadAd(request);

        // Invoke finds the method by its name string, so renaming ShowAdmobBanner silently stops
        // the banner from showing 15 seconds after the request.
        Invoke("ShowAdmobBanner", 15);

    }
    public void RequestAdmobInterstitial()
    {
        if (ShowInterAds == false)
        {
            return;
        }
        if (ConnectionInfo.AutoSetupHost)
        {
            return;
        }
        string adUnitId;
      
            adUnitId = AdmobInterUnitIdAndroid;
       


        // Create an interstitial, releasing the one it replaces.
        if (interstitial != null)
            interstitial.Destroy();
        interstitial = new InterstitialAd(adUnitId);
        

        requestINter = new AdRequest.Builder().Build();


        // Handlers go on the new instance before LoadAd so the load result reaches them.
        interstitial.OnAdLoaded += HandleOnAdLoaded;

        interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;

        interstitial.OnAdOpening += HandleOnAdOpened;

        interstitial.OnAdClosed += HandleOnAdClosed;

       
        interstitial.LoadAd(requestINter);
    }
    public void ShowAdmobInterstitial()
    {
        if (ConnectionInfo.AutoSetupHost)
        {
            return;
        }
        if(ShowInterAds == false)
        {
            return;
        }
        // Show runs only once the ad has finished loading and the copied GameSettings flag allows
        // it; otherwise the call does nothing.
        if (interstitial.IsLoaded()  && Allow_ShowAdmobInterstitial)
        {
            interstitial.Show();
        }

    }
    public void ShowAdmobBanner()
    {

        if (ConnectionInfo.AutoSetupHost)
        {
            return;
        }
       
        if (Allow_bannerView)
        {
            bannerView.Show();
        }
      
    }
    public void HandleOnAdOpened(object sender, EventArgs args)
    {
    }
   
    /// <summary>
    /// Rewrites the loading panel into a failure message with a visible cancel button (scale
    /// 1,1,1), then marks the interstitial as replacing the rewarded video before trying to show
    /// it.
    /// </summary>
    void ShowInterstitialInsted()
    {
        LoadingPanel.transform.Find("Text").GetComponent<Text>().text = "rewaded video failed ! trying Alternative options..";
        LoadingPanel.transform.Find("btn").Find("Text").GetComponent<Text>().text = "cancel";
        LoadingPanel.transform.Find("btn").localScale = new Vector3(1, 1, 1);
        ShowAdmobInterstitialAsRewarded = true;
        ShowAdmobInterstitial();
    }
  
    public void HandleOnAdLoaded(object sender, EventArgs args)
    {

        // Only ShowInterstitialInsted sets this flag, so an ordinary interstitial load leaves the
        // panel alone.
        if (ShowAdmobInterstitialAsRewarded)
        {
            LoadingPanel.transform.Find("Text").GetComponent<Text>().text = " operation failed !";
            LoadingPanel.transform.Find("btn").localScale = new Vector3(1, 1, 1);
        }
    }

    public void HandleOnAdFailedToLoad(object sender, EventArgs args)
    {
    }

    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        // Closing an interstitial clears LeaveGameByAds on the shared StoreDataForLocalPlayer.
        StoreDataForLocalPlayerCs.LeaveGameByAds = false;
    }
    void OnLevelWasLoaded(int level)
    {
        if (level == 2 || level == 4 || level == 1)
        {
            OfflineStart(level);
           
        }
    }

}
