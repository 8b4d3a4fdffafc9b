/*
 * Runs the loading screen. After a short delay it fetches game settings from the server and copies
 * them into the shared GameSettings component. It then either creates a guest account (no stored
 * login) or loads the stored one, fills StoreDataForLocalPlayer with the account data, fetches the
 * feed and switches to the Offline scene. The requests are chained coroutines, and each starts the
 * next only on success. Every step advances a progress bar that FixedUpdate eases toward, and
 * failures show an alert and reveal buttons that reload this scene or discard the stored account
 * and request a new one.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Load_game : MonoBehaviour {


	/// <summary>
	/// When set, Start uses a fixed account id and serial instead of the values saved in
	/// PlayerPrefs, so the stored-account path runs without any earlier login.
	/// </summary>
	public bool AutoSetupHost;

	private net_ma_custom net_ma_custom_Cs;

	public string RootServerDir;

	StoreDataForLocalPlayer StoreDataForLocalPlayerCs;

	private GameObject progressBarePanel;

	/// <summary>
	/// Scale the bar is eased toward in FixedUpdate; only x is changed, while y and z are copied
	/// from the bar's current scale.
	/// </summary>
	private Vector3 LoadingBare_targetScale_newVal_targetScale;
	private float LoadingBare_targetScale_newVal;
	/// <summary>
	/// Progress counter: each UpdateprogressBarePanelScale call adds 2, and the bar's target width
	/// is CurrentEtap divided by AllEtaps.
	/// </summary>
	private int CurrentEtap = 0;
	private int AllEtaps;
	float bar_speed;

	/// <summary>
	/// Status text and two hidden buttons on the loading panel; the failure handlers set the status
	/// and reveal the buttons by scale.
	/// </summary>
	GameObject LoadingStatus;
	GameObject TryAgain;
	GameObject CreateNewAccount;

	/// <summary>
	/// The geo lookup is queried only when a new account is created, and only the country field of
	/// its JSON reply is used.
	/// </summary>
	string GeoProviderUrl = "http://ipinfo.io/geo";

	private string AppLinkOnStore;

	GameSettings GameSettings_Cs;
	/// <summary>
	/// Sent with the stored-account lookup; that reply may carry an upgrade marker, which opens the
	/// upgrade panel instead of loading.
	/// </summary>
	int CurrentClientVersion;

	/// <summary>
	/// Stored login state: a value below 1 starts guest account creation, and exactly 1 loads the
	/// stored account.
	/// </summary>
	private int LOGIN;
	private string AccountID;
	private string DeviceSerial;

	public string productName;

	void Awake()
	{
		// Both components live on the object named data_provider; if it is missing, Find returns
		// null and these lines throw.
		GameSettings_Cs = GameObject.Find ("data_provider").GetComponent<GameSettings> ();
		StoreDataForLocalPlayerCs = GameObject.Find ("data_provider").GetComponent<StoreDataForLocalPlayer> ();
		AppLinkOnStore = GameSettings_Cs.AppLinkOnStore;
	}

	void Start () {		
		// Platform is set first because the account creation request puts it in its URL; any other
		// platform sends NOtSet.
		if (Application.platform == RuntimePlatform.Android) {
			StoreDataForLocalPlayerCs.Platform = "Android";
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			StoreDataForLocalPlayerCs.Platform = "Ios";
		} else {
			StoreDataForLocalPlayerCs.Platform = "NOtSet";
		}

		CurrentClientVersion = GameSettings_Cs.CurrentClientVersion;
		StoreDataForLocalPlayerCs = GameObject.Find ("data_provider").GetComponent<StoreDataForLocalPlayer> ();
		// These objects are looked up by full hierarchy path; renaming any of them leaves the
		// field null and breaks the status, retry and progress code below.
		progressBarePanel = GameObject.Find ("Canvas/LoadingPanel/progressBarePanel/bare");
		LoadingStatus = GameObject.Find ("Canvas/LoadingPanel/LoadingStatus");
		TryAgain = GameObject.Find ("Canvas/LoadingPanel/TryAgain");
		CreateNewAccount = GameObject.Find ("Canvas/LoadingPanel/CreateNewAccount");

		RootServerDir = ConnectionInfo.RootServerDir;

		// The counter starts at 0 of 10, and the call below makes it 2, a target width of 0.2.
		CurrentEtap = 0;
		bar_speed = 5;
		AllEtaps = 10;
		UpdateprogressBarePanelScale ();

		if (AutoSetupHost)
		{
			// Fixed account values bypass PlayerPrefs; the id is built as a string by appending
			// the number to an empty string.
			LOGIN = 1;
			AccountID = string.Empty + 1980001;
			DeviceSerial = "YOUR_DEVICE_SERIAL";
		}
		else
		{


			// On a first launch these keys are absent, so GetInt yields 0 and the settings step
			// goes on to create a guest account.
			LOGIN = PlayerPrefs.GetInt("LOGIN");
			AccountID = PlayerPrefs.GetString("AccountID");
			DeviceSerial = PlayerPrefs.GetString("DeviceSerial");

		}		

		// Loading begins 0.7 seconds later through Invoke, which finds the method by name, so
		// StartLoadingGame must keep this exact name.
		Invoke("StartLoadingGame",0.7f);

		LoadingBare_targetScale_newVal_targetScale = progressBarePanel.transform.localScale;
	}

	void StartLoadingGame()
	{
		// RootServerDir is joined to the script name as is, so it must end with a path separator.
		string url = RootServerDir + "LoadGameSettings.php?Load=true";
		StartCoroutine (LoadGameSettingsData (url));
	}

	void FixedUpdate ()
	{
		// With t = 0.5 each fixed step closes half of the remaining gap: going from 0.2 toward
		// 0.4, the width becomes 0.3, then 0.35, then 0.375, easing in without a jump.
		progressBarePanel.transform.localScale = Vector3.Lerp (progressBarePanel.transform.localScale, LoadingBare_targetScale_newVal_targetScale, 0.5f);
	}

	void UpdateprogressBarePanelScale()
	{
		// In steps of 2 over AllEtaps 10, the call in Start gives 0.2, the settings reply 0.4, and
		// the two calls in OnSuccessGustAccount 0.6 and 0.8.
		CurrentEtap += 2;
		LoadingBare_targetScale_newVal = ((float)CurrentEtap / (float)AllEtaps);
		LoadingBare_targetScale_newVal_targetScale = new Vector3(LoadingBare_targetScale_newVal,progressBarePanel.transform.localScale.y,progressBarePanel.transform.localScale.z);
	}


	#region "web client functions"
	// first func start after scene loaded
	IEnumerator LoadGameSettingsData(string url) {
		// Yielding the WWW pauses this coroutine until the response or an error arrives.
		WWW cu_get = new WWW(url);
		yield return cu_get;
		// Progress advances on any response, including a failed one.
		UpdateprogressBarePanelScale ();
		Debug.Log ("cu_get.data = " + cu_get.data);
		if (string.IsNullOrEmpty (cu_get.error)) {

			// A body counts as valid settings only if it holds the "id" key. Everything else, such
			// as a plain error text, is shown as incorrect settings.
			if (cu_get.data.Contains ("\"id\"")) {
				GameSettingsFromServer G = JsonUtility.FromJson<GameSettingsFromServer> (cu_get.data);

				// Every field comes from the server as a string. A missing or malformed field
				// makes float.Parse, int.Parse or bool.Parse throw, which stops this coroutine
				// with no alert shown. Decimals come with a point whatever the device culture, so
				// float.Parse reads them with the invariant culture.
				GameSettings_Cs.kamihamihaLenght = float.Parse (G.kamihamihaLenght, CultureInfo.InvariantCulture);
				GameSettings_Cs.kamihamihaLenghtDeferVal = float.Parse (G.kamihamihaLenghtDeferVal, CultureInfo.InvariantCulture);
				GameSettings_Cs.kamiha_y_scale = int.Parse (G.kamiha_y_scale);
				GameSettings_Cs.kamiha_y_scaleDeferVal = int.Parse (G.kamiha_y_scaleDeferVal);
				GameSettings_Cs.kamiha_x_scale_speed = float.Parse (G.kamiha_x_scale_speed, CultureInfo.InvariantCulture);
				GameSettings_Cs.kamiha_x_scale_speedDeferVal = float.Parse (G.kamiha_x_scale_speedDeferVal, CultureInfo.InvariantCulture);
				GameSettings_Cs.CountkimhaDomageEach = float.Parse (G.CountkimhaDomageEach, CultureInfo.InvariantCulture);
				GameSettings_Cs.ShowInterAdsAfterMaxDelay = float.Parse (G.ShowInterAdsAfterMaxDelay, CultureInfo.InvariantCulture);
				// bool.Parse accepts only true or false, in any letter case; values such as 1 or 0
				// throw.
				GameSettings_Cs.Allow_BasedVideo = bool.Parse (G.Allow_BasedVideo);
				GameSettings_Cs.RewadedVideoEnergyVal = int.Parse (G.RewadedVideoEnergyVal);
				GameSettings_Cs.RewadedFbLinkEnergyVal = int.Parse (G.RewadedFbLinkEnergyVal);
				GameSettings_Cs.LeaveSomeDelayBeforeForceBallsTakeserverPos = float.Parse (G.LeaveSomeDelayBeforeForceBallsTakeserverPos, CultureInfo.InvariantCulture);
				GameSettings_Cs.ForceBallsTakeserverPosEach = float.Parse (G.ForceBallsTakeserverPosEach, CultureInfo.InvariantCulture);
				GameSettings_Cs.Call_LoadStrongestInTheUniverse_All_each = float.Parse (G.Call_LoadStrongestInTheUniverse_All_each, CultureInfo.InvariantCulture);
				GameSettings_Cs.Call_LoadTopEnemies_today_each = float.Parse (G.Call_LoadTopEnemies_today_each, CultureInfo.InvariantCulture);
				GameSettings_Cs.StopRewardingEnergyAfter = int.Parse (G.StopRewardingEnergyAfter);
				GameSettings_Cs.ShowSlowConAnimLayerAfterDelay = float.Parse (G.ShowSlowConAnimLayerAfterDelay, CultureInfo.InvariantCulture);
				GameSettings_Cs.HiddenAttackActivated = bool.Parse (G.HiddenAttackActivated);
				GameSettings_Cs.ShowInterAds = bool.Parse (G.ShowInterAds);
				GameSettings_Cs.ForceRewardUserAfterDelay = int.Parse (G.ForceRewardUserAfterDelay);
				GameSettings_Cs.ExtendedBigPankEachBall = int.Parse (G.ExtendedBigPankEachBall);
				GameSettings_Cs.MaxExtendedBigPank = int.Parse (G.MaxExtendedBigPank);
				GameSettings_Cs.AllowHiddenAttackHits = bool.Parse (G.AllowHiddenAttackHits);
				GameSettings_Cs.CallSlowConectionAfter = float.Parse (G.CallSlowConectionAfter, CultureInfo.InvariantCulture);

				GameSettings_Cs.CurrentMaxSuper = int.Parse (G.CurrentMaxSuper);
				GameSettings_Cs.maxhealth = int.Parse (G.maxhealth);
				GameSettings_Cs.default_Max_Charge = int.Parse (G.default_Max_Charge);
				GameSettings_Cs.AfterCollectBallAddToLoadedPower = int.Parse (G.AfterCollectBallAddToLoadedPower);
				GameSettings_Cs.DeathFellDown = float.Parse(G.DeathFellDown, CultureInfo.InvariantCulture);
				GameSettings_Cs.RemoveNewPlayerAfterDelayVal = float.Parse (G.RemoveNewPlayerAfterDelayVal, CultureInfo.InvariantCulture);
				GameSettings_Cs.S1_RequiredPower = int.Parse (G.S1_RequiredPower);
				GameSettings_Cs.S2_RequiredPower = int.Parse (G.S2_RequiredPower);
				GameSettings_Cs.S3_RequiredPower = int.Parse (G.S3_RequiredPower);
				GameSettings_Cs.S4_RequiredPower = int.Parse (G.S4_RequiredPower);
				GameSettings_Cs.MinVelocityToExecuteHiddenAttack = float.Parse (G.MinVelocityToExecuteHiddenAttack, CultureInfo.InvariantCulture);
				GameSettings_Cs.HiddenAttackCkikDelay = float.Parse (G.HiddenAttackCkikDelay, CultureInfo.InvariantCulture);
				GameSettings_Cs.HideAttackPowerChargingEach = float.Parse (G.HideAttackPowerChargingEach, CultureInfo.InvariantCulture);
				GameSettings_Cs.HideAttackPowerForceChargingEach = float.Parse (G.HideAttackPowerForceChargingEach, CultureInfo.InvariantCulture);
				GameSettings_Cs.HideAttackPowerChargeFullAddVal = float.Parse (G.HideAttackPowerChargeFullAddVal, CultureInfo.InvariantCulture);				
				GameSettings_Cs.HideAttackPowerChargeHalfAddVal = float.Parse (G.HideAttackPowerChargeHalfAddVal, CultureInfo.InvariantCulture);
				GameSettings_Cs.AddSomeDistance = float.Parse (G.AddSomeDistance, CultureInfo.InvariantCulture);
				GameSettings_Cs.playerDomageduration = float.Parse (G.playerDomageduration, CultureInfo.InvariantCulture);
				GameSettings_Cs.TestPingEach = float.Parse (G.TestPingEach, CultureInfo.InvariantCulture);
				GameSettings_Cs.CallExitgameAfterDelay = float.Parse (G.CallExitgameAfterDelay, CultureInfo.InvariantCulture);
				GameSettings_Cs.PlayerWalkSpeed = float.Parse (G.PlayerWalkSpeed, CultureInfo.InvariantCulture);
				GameSettings_Cs.WhenBpexplosedCanHitDelay = float.Parse (G.WhenBpexplosedCanHitDelay, CultureInfo.InvariantCulture);
				GameSettings_Cs.LeaveDelayToMakePosMatching = float.Parse (G.LeaveDelayToMakePosMatching, CultureInfo.InvariantCulture);
				GameSettings_Cs.DestroyBigpankEmptyAfterDelay = float.Parse (G.DestroyBigpankEmptyAfterDelay, CultureInfo.InvariantCulture);
				GameSettings_Cs.DestroyPlasmaEmptyAfterDelay = float.Parse (G.DestroyPlasmaEmptyAfterDelay, CultureInfo.InvariantCulture);
				GameSettings_Cs.CameraZoomDefaultMode = int.Parse (G.CameraZoomDefaultMode);
				GameSettings_Cs.ForceCameraFollowBPWhenSeeIt = bool.Parse (G.ForceCameraFollowBPWhenSeeIt);
				GameSettings_Cs.ForceCameraFollowKamihaWhenSeeIt = bool.Parse (G.ForceCameraFollowKamihaWhenSeeIt);
				GameSettings_Cs.ActiveMinCharge = bool.Parse (G.ActiveMinCharge);
				GameSettings_Cs.MInHargeToReleaseBigpank = int.Parse (G.MInHargeToReleaseBigpank);
				GameSettings_Cs.MinChargeToReleasePlasma = int.Parse (G.MinChargeToReleasePlasma);
				GameSettings_Cs.MinChargeToReleaseKamiha = int.Parse (G.MinChargeToReleaseKamiha);
				GameSettings_Cs.LimitChargeValueWhenPowerAndEnergyEmpty = int.Parse (G.LimitChargeValueWhenPowerAndEnergyEmpty);
				GameSettings_Cs.SpawnPlayerAtRandomPos = float.Parse (G.SpawnPlayerAtRandomPos, CultureInfo.InvariantCulture);

				GameSettings_Cs.LoadAvailablePlanetsEach = int.Parse (G.LoadAvailablePlanetsEach);

				GameSettings_Cs.X_AttackMovePosSpeed = float.Parse (G.X_AttackMovePosSpeed, CultureInfo.InvariantCulture);
				GameSettings_Cs.ForceClientTakeServerPosTargetPValDefault = float.Parse (G.ForceClientTakeServerPosTargetPValDefault, CultureInfo.InvariantCulture);
				GameSettings_Cs.Ballspeed = float.Parse (G.Ballspeed, CultureInfo.InvariantCulture);
				GameSettings_Cs.Allow_ShowAdmobInterstitial = bool.Parse (G.Allow_ShowAdmobInterstitial);

				GameSettings_Cs.ServerFreeRamEachPlayers = int.Parse (G.ServerFreeRamEachPlayers);


				// Link and share strings are copied as sent; GetNewVersion later opens
				// AppLinkOnStore from here.
				GameSettings_Cs.AppLinkOnStore = G.AppLinkOnStore;
				GameSettings_Cs.AppInviteUrl = G.AppInviteUrl;
				GameSettings_Cs.AppInviteImage = G.AppInviteImage;

				GameSettings_Cs.Share_contentURL = G.Share_contentURL;
				GameSettings_Cs.Share_contentTitle = G.Share_contentTitle;
				GameSettings_Cs.Share_contentDescription = G.Share_contentDescription;
				GameSettings_Cs.Share_photoURL = G.Share_photoURL;

				// Derived values come after the parse so they use the server numbers: for example,
				// PlayerWalkSpeed 600 gives PlayerRunSpeed 700, BigPankSpeed 1000 and plasmaSpeed
				// 1500, and maxhealth 300 gives AfterCollectBallAddToHealth 100.
				GameSettings_Cs.AfterCollectBallAddToHealth = GameSettings_Cs.maxhealth / 3;
				GameSettings_Cs.InitLoadedPower = GameSettings_Cs.S4_RequiredPower;
				GameSettings_Cs.PlayerRunSpeed = GameSettings_Cs.PlayerWalkSpeed + (GameSettings_Cs.PlayerWalkSpeed / 6f);                
				GameSettings_Cs.BigPankSpeed = (GameSettings_Cs.PlayerWalkSpeed * 2f) - 200f;
				GameSettings_Cs.plasmaSpeed = GameSettings_Cs.BigPankSpeed + 500f;

				// Both branches are plain ifs on LOGIN, so a stored value above 1 matches neither,
				// and loading stops here with no message.
				if (LOGIN < 1) {
					//create guss account
					LoadingStatus.GetComponent<Text> ().text = "Create new account...";
					StartCoroutine (GetUserGeoAndSubmitNewAccountDemand (GeoProviderUrl));


				}
				if (LOGIN == 1) 
				{
					//get guss account info
					url = RootServerDir +
						"GetUseInfo.php?" +
						"&RequestBy=client" +
						"&CurrentClientVersion=" + CurrentClientVersion +
						"&UserId=" + (AccountID) +
						"&UserSerial=" + DeviceSerial +
						"&LoadGame=true";
					StartCoroutine (CheckAndLoadMyAccountData (url));
				} 
			} else { 
				// Reuses the invalid-account handler, which shows both the retry and the
				// new-account buttons.
				LoadingStatus.GetComponent<Text> ().text = "Incorrect GameSettings !";
				OnInvalidAccountDetected ("Server Return Incorrect Settings ");
			}
		} else {
			// Network and HTTP errors end the chain here; the user continues through the revealed
			// retry button.
			LoadingStatus.GetComponent<Text> ().text = "Connection fail !";
			OnfailConnectToServer (cu_get.error);
		}
	}


	IEnumerator CheckAndLoadMyAccountData(string url) {
		WWW cu_get = new WWW(url);
		yield return cu_get;
		string country = "null";
		if (string.IsNullOrEmpty (cu_get.error)) {

			// FoundError stays true only when neither the maintenance marker nor the upgrade
			// marker appears, and only then is the body read as account data.
			bool FoundError = true;

			// The two markers are checked independently, so a body holding both shows both panels;
			// the loading panel is hidden by zero scale.
			if(cu_get.data.Contains("ShowServerMaintenance"))
			{
				FoundError = false;
				GameObject.Find ("Canvas_3/LoadingPanel").transform.localScale = new Vector3 (0, 0, 1);
				GameObject.Find ("Canvas_2/ServerMaintenancePanel").transform.localScale = new Vector3 (1, 1, 1);
			}
			if(cu_get.data.Contains("ShowUpgradeVersionMsg"))
			{
				FoundError = false;
				GameObject.Find ("Canvas_3/LoadingPanel").transform.localScale = new Vector3 (0, 0, 1);
				GameObject.Find ("Canvas_2/UpgradeRequirePanel").transform.localScale = new Vector3 (1, 1, 1);				
			}
			if (FoundError == true)
			{
				// The global_id key marks a valid account reply; anything else, such as an error
				// text, is treated as an invalid stored account.
				if (cu_get.data.Contains ("global_id")) {
					LocalUserData Guestinfo = JsonUtility.FromJson<LocalUserData> (cu_get.data);
					OnSuccessGustAccount (Guestinfo);
				} else {
					LoadingStatus.GetComponent<Text> ().text = "Incorrect Account info !";
					OnInvalidAccountDetected ("Incorrect Account !");
				}
			}
		} else {
			LoadingStatus.GetComponent<Text> ().text = "Connection fail !";
			OnfailConnectToServer (cu_get.error);
		}
	}


	IEnumerator GetUserGeoAndSubmitNewAccountDemand(string url)
	{
		WWW cu_get = new WWW(url);
		yield return cu_get;
		// If the geo lookup fails, the country stays empty and account creation still goes ahead.
		string country = string.Empty;
		if (string.IsNullOrEmpty (cu_get.error)) {

			UserGeoData geodata = JsonUtility.FromJson<UserGeoData> (cu_get.data);
			country = geodata.country;
		}


		// Country and platform go into the query string unescaped.
		string url2 = RootServerDir + "CreateNewAccount.php?CreateGuestAccount=true&country=" + country + "&platform="+StoreDataForLocalPlayerCs.Platform;
		StartCoroutine(AskServerCreateNewAccount(url2));



	}


	IEnumerator AskServerCreateNewAccount(string url) {
		WWW cu_get = new WWW(url);
		yield return cu_get;
		if (string.IsNullOrEmpty (cu_get.error)) {
			if (cu_get.data.Contains ("global_id")) {				
				LocalUserData Guestinfo = JsonUtility.FromJson<LocalUserData> (cu_get.data);
				// Saving LOGIN 1 with the new id and serial first makes later launches take the
				// stored-account path.
				ResetPlayerPref (1,Guestinfo.global_id,Guestinfo.DeviceIdSerial);
				OnSuccessGustAccount (Guestinfo);
			} else {
				
				LoadingStatus.GetComponent<Text> ().text = "Account Not Created..";
				OnfailCreateGustAccount (cu_get.data);
			}
		} else {
			LoadingStatus.GetComponent<Text> ().text = "AskServerCreateNewAccount -> Connection fail !";
			OnfailConnectToServer (cu_get.error);
		}
	}


	IEnumerator LoadFeed(string url) {
		WWW cu_get = new WWW(url);
		yield return cu_get;
		// The feed reply, whatever its outcome, snaps the bar to full width before the scene
		// changes.
		CurrentEtap = AllEtaps;
		progressBarePanel.transform.localScale = new Vector3 (1, 1,1);
		UpdateprogressBarePanelScale ();
		if (string.IsNullOrEmpty (cu_get.error)) {

			// Every outcome loads the Offline scene, and only a body containing priority is split
			// and stored as feed entries.
			if (cu_get.data.Contains ("priority")) {

				StoreDataForLocalPlayerCs.FeedsJsonDataArrays = ConvertMyltiArrayDataToJsonArray (cu_get.data);
				SceneManager.LoadScene ("Offline");
			} else {
				LoadingStatus.GetComponent<Text> ().text = "Feed Not Loaded..";
				SceneManager.LoadScene ("Offline");
			}
		} else {

			LoadingStatus.GetComponent<Text> ().text = "Cannot Loading Feed from Server..";
			SceneManager.LoadScene ("Offline");
		}

	}

	/// <summary>
	/// Writes the three login keys that Start reads and saves them at once, so they persist even if
	/// the app closes before the next scene.
	/// </summary>
	void ResetPlayerPref(int isLogIn ,string global_id,string DeviceIdSerial)
	{
		PlayerPrefs.SetInt ("LOGIN", isLogIn);
		PlayerPrefs.SetString ("AccountID", global_id);
		PlayerPrefs.SetString ("DeviceSerial", DeviceIdSerial);
		PlayerPrefs.Save ();
	}

	void OnSuccessGustAccount(LocalUserData Guestinfo)
	{
		// Two progress steps are taken here, one before copying the account data and one before
		// the feed request.
		UpdateprogressBarePanelScale ();
		StoreDataForLocalPlayerCs.global_id = Guestinfo.global_id;  
		StoreDataForLocalPlayerCs.NickName = Guestinfo.NickName; 
		StoreDataForLocalPlayerCs.WinMsg = Guestinfo.WinMsg; 
		StoreDataForLocalPlayerCs.LoseMsg = Guestinfo.LoseMsg; 
		StoreDataForLocalPlayerCs.Energy = Guestinfo.Energy; 
		StoreDataForLocalPlayerCs.fb_id = Guestinfo.fb_id; 
		StoreDataForLocalPlayerCs.FbUserName = Guestinfo.FbUserName;
		StoreDataForLocalPlayerCs.FbPictureUrl_ = Guestinfo.FbPictureurl;
		StoreDataForLocalPlayerCs.DeviceIdSerial = Guestinfo.DeviceIdSerial;
		StoreDataForLocalPlayerCs.country = Guestinfo.country;
		StoreDataForLocalPlayerCs.Balls = Guestinfo.Balls;
		StoreDataForLocalPlayerCs.collectToday = Guestinfo.collectToday;
		StoreDataForLocalPlayerCs.Battles = Guestinfo.Battles;
		StoreDataForLocalPlayerCs.BestRank = Guestinfo.BestRank;
		// PlayingTime
		TimeSpan time = TimeSpan.FromSeconds(double.Parse(Guestinfo.PlayingTime ));
		StoreDataForLocalPlayerCs.PlayingTime = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)time.TotalHours, time.Minutes, time.Seconds);
		StoreDataForLocalPlayerCs.defeated = Guestinfo.defeated;
		StoreDataForLocalPlayerCs.defeat = Guestinfo.defeat;
		StoreDataForLocalPlayerCs.RevengeIn = Guestinfo.RevengeIn;
		StoreDataForLocalPlayerCs.RevengeOut = Guestinfo.RevengeOut;
		StoreDataForLocalPlayerCs.Rating_Today_Ofballs = Guestinfo.Rating_Today_Ofballs;
		StoreDataForLocalPlayerCs.Rating_AllTime_Ofballs = Guestinfo.Rating_AllTime_Ofballs;
		StoreDataForLocalPlayerCs.Rating_Today_Stars = Guestinfo.Rating_Today_Stars;
		StoreDataForLocalPlayerCs.Rating_AllTime_Stars = Guestinfo.Rating_AllTime_Stars;
		StoreDataForLocalPlayerCs.TopBallsToday = Guestinfo.TopBallsToday;
		StoreDataForLocalPlayerCs.TopBallsAllTime = Guestinfo.TopBallsAllTime;			
		string url = RootServerDir + "getFeed.php?get=true";
		UpdateprogressBarePanelScale ();
		StartCoroutine (LoadFeed (url));


	}

	void OnfailConnectToServer(string error)
	{
		string tilte = "Fail connect to server ! ";
		string msg = "please check your internet connection \n";

		GameObject.Find ("Canvas_3/ShowAlert").GetComponent<ShowAlert> ().ShowErrorAlert (tilte, msg);
		// Buttons are hidden and shown by scale; scale 1 reveals TryAgain, whose handler reloads
		// this scene.
		TryAgain.transform.localScale = new Vector3 (1, 1, 1);
 
	}

	void OnfailCreateGustAccount(string error)
	{
		string tilte = "Fail To Create New Guess Account ";
		string msg = "Unable to Create New Guess Account on server \n < "+error+" >";
		GameObject.Find ("Canvas_3/ShowAlert").GetComponent<ShowAlert> ().ShowErrorAlert (tilte, msg);
		TryAgain.transform.localScale = new Vector3 (1, 1, 1);
	}

	void OnInvalidAccountDetected(string error)
	{
		string tilte = "Invalid Account";
		string msg = "Account information stored on this device is not valid \n ";
		GameObject.Find ("Canvas_3/ShowAlert").GetComponent<ShowAlert> ().ShowErrorAlert (tilte, msg);			

		TryAgain.transform.localScale = new Vector3 (1, 1, 1);
		// Only this handler reveals the new-account button, whose action, ForceCreateNewAccount,
		// discards the stored login.
		CreateNewAccount.transform.localScale = new Vector3 (1, 1, 1);

	}

	public void GetNewVersion()
	{
		// After the settings load, this is the link from the server, since the parse overwrote
		// GameSettings.AppLinkOnStore.
		Application.OpenURL(GameSettings_Cs.AppLinkOnStore);
	}

	public void TryAgainBtn()
	{
		GameObject.Find ("Canvas_3/LoadingPanel").transform.localScale = new Vector3 (0, 0, 1);
		// Reloading the scene reruns Start, so the whole loading sequence starts over with freshly
		// read PlayerPrefs.
		SceneManager.LoadScene ("Load_Scene");
	}

	public void ForceCreateNewAccount()
	{
		// Clears the stored login before asking for a new account; the keys are written again only
		// when creation succeeds, through ResetPlayerPref.
		PlayerPrefs.SetInt ("LOGIN", 0);
		PlayerPrefs.DeleteKey ("AccountID");
		PlayerPrefs.DeleteKey ("DeviceSerial");
		PlayerPrefs.DeleteKey ("NickName");
		PlayerPrefs.DeleteKey ("WinMsg");
		PlayerPrefs.DeleteKey ("LoseMsg");
		PlayerPrefs.Save ();
		StartCoroutine (GetUserGeoAndSubmitNewAccountDemand (GeoProviderUrl));

	}

	string[] ConvertMyltiArrayDataToJsonArray(string ArrayData)
	{
		// Turns a JSON array of objects into one string per object: [{"a":1},{"b":2}] loses its
		// brackets, becomes {"a":1}___{"b":2} and splits into two entries. All square brackets are
		// removed, including any inside the objects, and only separators written exactly as },{
		// split.
		string dataOnLine  =  ArrayData.
		Replace ("]",string.Empty).
		Replace ("[", string.Empty).
			Replace ("},{","}___{")
		;
		return dataOnLine.Split (new string[] { "___" }, StringSplitOptions.None);

	}

	#endregion

}
