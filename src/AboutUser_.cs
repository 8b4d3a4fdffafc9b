/*
 * Shows a profile popup for another player picked in the UI and, on request, a page of fuller
 * statistics about them. An id is read from a hidden Text under this object and copied into the
 * popup's hidden SelectedUserId field, then sent to AboutUser.php. The short reply fills in the
 * names, defeat counts, status and action button, and the full reply fills in the statistics and
 * rating bars. The two replies share hidden Text fields on the popup (SelectedUserId, DefeatedMe,
 * PlayingOnPlanet), so the short request has to run before the full page or the action button use
 * them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;


public class AboutUser_ : MonoBehaviour
{
	/// <summary>
	/// URL of the latest request; each load method rebuilds it just before it starts its coroutine.
	/// </summary>
	string SubUrl;
	/// <summary>
	/// Local player's data: own global_id, nickname, picture URL, defeated count, default avatar
	/// and the pending revenge target id.
	/// </summary>
	StoreDataForLocalPlayer StoreDataForLocalPlayerCs;
	/// <summary>
	/// Popup root, found by scene path in Start. Every update below reaches its children by path,
	/// so renaming those children in the scene breaks the lookups.
	/// </summary>
	GameObject ShowPlayerInfo;
	bool LoadThisUserInfoAlreadyCalled;
	/// <summary>
	/// Handle of the short request's coroutine, kept so GetAboutUserFull can wait on it.
	/// </summary>
	Coroutine GetAboutUserRequest;

	/// <summary>
	/// the store for the special button " join battle on red planet or yellow or blue" run the revenge
	/// </summary>
	void Start ()
	{
		StoreDataForLocalPlayerCs = GameObject.Find ("data_provider").GetComponent<StoreDataForLocalPlayer> ();
		ShowPlayerInfo = GameObject.Find ("Canvas_2/ShowPlayerInfo");
		// Only the object with this exact name reacts here. If a revenge target id above 0 is
		// pending, it writes that id where LoadThisUserInfo reads it and opens the popup at once.
		if (this.name == "Pos_0_NeededForRevenge" && StoreDataForLocalPlayerCs.NextBattleRevengeFromGlobalId > 0) {
			this.gameObject.transform.Find ("HiddenData/GlobaleId").GetComponent<Text> ().text = "" + StoreDataForLocalPlayerCs.NextBattleRevengeFromGlobalId;
			LoadThisUserInfo ();
		}
	}

	/// <summary>
	/// Collapses the popup to zero scale and shows its loading cover again, so the next opening
	/// starts covered. It also hides LeftButton, which only SetAboutUser shows again.
	/// </summary>
	void HideShowPlayerInfoDelay ()
	{
		ShowPlayerInfo.transform.localScale = new Vector3 (0, 0, 0);
		ShowPlayerInfo.transform.Find ("Panel/LoadingPanel").localScale = new Vector3 (1, 1, 1);
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/btnPanel/LeftButton").localScale = new Vector3 (0, 0, 0);
	}

	public void AboutUserClose ()
	{
		// A visible InfoPanel means the full page is open. The popup then plays its Hide animation
		// and collapses 0.55 s later; otherwise it collapses at once.
		if (ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel").localScale.x > 0) {
			Invoke ("HideShowPlayerInfoDelay", 0.55f);
			ShowPlayerInfo.GetComponent<Animator> ().SetBool ("Show", false);
			ShowPlayerInfo.GetComponent<Animator> ().SetBool ("Hide", true);
		} else {
			HideShowPlayerInfoDelay ();
		}

		
	}
	//load more info about user
	public void LoadThisUserFullInfo ()
	{
		double SelectedId = 0;
		// TryParse leaves 0 for text that is not a number, so an empty or unset field stops at the
		// check below.
		double.TryParse (ShowPlayerInfo.transform.Find ("Panel/HiddenData/SelectedUserId").GetComponent<Text> ().text, out SelectedId);
		if (SelectedId< 1) {
			return;
		}

		// Every full-page field is reset to "_" so that values from the last player viewed don't
		// show while this request is pending.
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/Info/Global_id/val").GetComponent<Text> ().text = "_";
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/Info/Battles/val").GetComponent<Text> ().text = "_";
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/Info/Country/val").GetComponent<Text> ().text = "_";
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/Info/TotalDefeaeted/val/In").GetComponent<Text> ().text = "_";
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/Info/TotalDefeaeted/val/Out").GetComponent<Text> ().text = "_";
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/Info/TotalRevenge/val/In").GetComponent<Text> ().text = "_";
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/Info/TotalRevenge/val/Out").GetComponent<Text> ().text = "_";
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/Info_2/join/val").GetComponent<Text> ().text = "_";
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/Info_2/LastSeen/val").GetComponent<Text> ().text = "_";
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/Info_2/TotalPlaying/val").GetComponent<Text> ().text = "_";
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/TPanel/RevengePanel/FromHim").GetComponent<Text> ().text = "_";
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/TPanel/RevengePanel/FromMe").GetComponent<Text> ().text = "_";
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/TPanel/BallsPanel/val/Total").GetComponent<Text> ().text = "_";
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/TPanel/BallsPanel/val/Today").GetComponent<Text> ().text = "_";
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/TPanel/Enmity/val").GetComponent<Text> ().text = "_";
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/RatingPanel/Rating/body/GlobaleRatingbar/RatingOutof").GetComponent<Text> ().text = "_";
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/RatingPanel/Rating/body/GlobaleRatingbar/RatingOutof/RatingStarsImg/val").GetComponent<Text> ().text = "_";
		// Rating bars are drawn by their x scale, so 0 hides the bar until SetAboutUserFull sizes
		// it.
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/RatingPanel/Rating/body/GlobaleRatingbar/globalratingbarfront").gameObject.GetComponent<RectTransform> ().localScale = new Vector3 (0, 1, 1);
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/RatingPanel/Rating/body/todayRatingbar/RatingOutof").GetComponent<Text> ().text = "_";
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/RatingPanel/Rating/body/todayRatingbar/RatingOutof/RatingStarsImg/val").GetComponent<Text> ().text = "";
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/RatingPanel/Rating/body/todayRatingbar/todayratingbarfront").gameObject.GetComponent<RectTransform> ().localScale = new Vector3 (0, 1, 1);


		ShowPlayerInfo.GetComponent<Animator> ().SetBool ("Hide", false);
		ShowPlayerInfo.GetComponent<Animator> ().SetBool ("Show", true);
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/LoadingPanel").localScale = new Vector3 (1, 1, 1);
		// Same endpoint as the short request, with Full=true added.
		SubUrl = ConnectionInfo.RootServerDir + "AboutUser.php?&UserId=" + StoreDataForLocalPlayerCs.global_id + "&EnemyId=" + SelectedId + "&Full=true";
		StartCoroutine (GetAboutUserFull (SubUrl));

	}

	public void LoadThisUserInfoMinAndFull ()
	{

		LoadThisUserInfo ();
		// The full request reads the SelectedUserId field written by LoadThisUserInfo and starts
		// after 0.5 s; its reply waits for the short one, which writes the DefeatedMe field.
		Invoke ("LoadThisUserFullInfo", 0.5f);

	}

	public void LoadThisUserInfo ()
	{
		double SelectedGlobalId = 0;
		// The id comes from this button's own hidden child, which Start writes for the revenge
		// slot.
		double.TryParse (this.gameObject.transform.Find ("HiddenData/GlobaleId").GetComponent<Text> ().text, out SelectedGlobalId);

		if (SelectedGlobalId < 1) {
			return;
		}
		// Selecting yourself opens nothing. int.Parse throws if the local global_id is not a
		// whole-number string.
		if (SelectedGlobalId == int.Parse (StoreDataForLocalPlayerCs.global_id)) {
			return;
		}

		// Both avatars go back to the default until fetchProfilePic replaces them.
		ShowPlayerInfo.transform.Find ("Panel/TopPanel/Enemy/avatar").GetComponent<Image> ().sprite = StoreDataForLocalPlayerCs.DefaultAvatar;
		ShowPlayerInfo.transform.Find ("Panel/TopPanel/Me/avatar").GetComponent<Image> ().sprite = StoreDataForLocalPlayerCs.DefaultAvatar;
		ShowPlayerInfo.transform.Find ("Panel/LoadingPanel").localScale = new Vector3 (1, 1, 1);
		ShowPlayerInfo.transform.localScale = new Vector3 (1, 1, 1);
		// Later steps read the selected id from here, not from this button: the full request and
		// the left button both use it.
		ShowPlayerInfo.transform.Find ("Panel/HiddenData/SelectedUserId").GetComponent<Text> ().text = "" + SelectedGlobalId;

		SubUrl = ConnectionInfo.RootServerDir + "AboutUser.php?&UserId=" + StoreDataForLocalPlayerCs.global_id + "&EnemyId=" + SelectedGlobalId ;
		// The handle is kept for GetAboutUserFull to wait on.
		GetAboutUserRequest = StartCoroutine (GetAboutUser (SubUrl));
	}

	IEnumerator GetAboutUserFull (string url)
	{
		WWW cu_get = new WWW (url);
		yield return cu_get;
		yield return GetAboutUserRequest;
		// The info panel's loading cover is removed in every outcome, before the reply is handled.
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/LoadingPanel").localScale = new Vector3 (0, 0, 0);
		if (string.IsNullOrEmpty (cu_get.error)) {
			// A reply counts as valid only if its text contains global_id; any other reply is
			// shown raw in an alert.
			if (cu_get.data.Contains ("global_id")) {
				SetAboutUserFull (JsonUtility.FromJson<AboutuserFull> (cu_get.data));

			} else {
				OnInvalidAboutUserData (cu_get.data);

			}
		} else {
			OnfailConnectToServer (cu_get.error);

		}
	}


	IEnumerator GetAboutUser (string url)
	{
		WWW cu_get = new WWW (url);
		yield return cu_get;
		// This is the popup-wide cover, unlike the InfoPanel cover used by the full request.
		ShowPlayerInfo.transform.Find ("Panel/LoadingPanel").localScale = new Vector3 (0, 0, 0);
		if (string.IsNullOrEmpty (cu_get.error)) {
			if (cu_get.data.Contains ("global_id")) {
				SetAboutUser (JsonUtility.FromJson<AboutuserMini> (cu_get.data));

			} else {
				OnInvalidAboutUserData (cu_get.data);

			}
		} else {
			OnfailConnectToServer (cu_get.error);

		}
	}


	private void SetAboutUserFull (AboutuserFull AboutuserFullData)
	{
		// The shown id is global_id with Utable joined right after it, the same form as the
		// fallback name in SetAboutUser.
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/Info/Global_id/val").GetComponent<Text> ().text = "" + AboutuserFullData.global_id +
		"" + AboutuserFullData.Utable;

		// Numeric fields arrive as strings. double.Parse throws on an empty or non-numeric one,
		// which ends the method and leaves the later fields on "_".
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/Info/Battles/val").GetComponent<Text> ().text = "" + StaticFunctions.FormatNumber (double.Parse (AboutuserFullData.Battles));

		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/Info/Country/val").GetComponent<Text> ().text = "" + AboutuserFullData.country;

		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/Info/TotalDefeaeted/val/In").GetComponent<Text> ().text = "" + StaticFunctions.FormatNumber (double.Parse (AboutuserFullData.DefeatedIn));

		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/Info/TotalDefeaeted/val/Out").GetComponent<Text> ().text = "" + StaticFunctions.FormatNumber (double.Parse (AboutuserFullData.DefeatedOut));

		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/Info/TotalRevenge/val/In").GetComponent<Text> ().text = "" + StaticFunctions.FormatNumber (double.Parse (AboutuserFullData.RevengeIn));

		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/Info/TotalRevenge/val/Out").GetComponent<Text> ().text = "" + StaticFunctions.FormatNumber (double.Parse (AboutuserFullData.RevengeOut));

		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/Info_2/join/val").GetComponent<Text> ().text = "" + AboutuserFullData.CreateAt;

		string Status = AboutuserFullData.LastSeen;
		// When online, the last-seen field reads "Now". When offline, the status line is set to
		// Offline here as well.
		if (int.Parse (AboutuserFullData.online) > 0) {
			Status = "Now";
		} else {
			ShowPlayerInfo.transform.Find ("Panel/bodyPanel/StatusPanel/Text").GetComponent<Text> ().text = "Offline";
		}

		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/Info_2/LastSeen/val").GetComponent<Text> ().text = "" + Status;
		// Whole days count in the hours: 90061 s shows as 25:01:01.
		TimeSpan time = TimeSpan.FromSeconds (double.Parse (AboutuserFullData.PlayingTime));
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/Info_2/TotalPlaying/val").GetComponent<Text> ().text = string.Format ("{0:D2}:{1:D2}:{2:D2}", (int)time.TotalHours, time.Minutes, time.Seconds);

		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/TPanel/RevengePanel/FromHim").GetComponent<Text> ().text = "" + StaticFunctions.FormatNumber (double.Parse (AboutuserFullData.RevengeHim));
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/TPanel/RevengePanel/FromMe").GetComponent<Text> ().text = "" + StaticFunctions.FormatNumber (double.Parse (AboutuserFullData.RevengeMe));
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/TPanel/BallsPanel/val/Total").GetComponent<Text> ().text = "" + StaticFunctions.FormatNumber (double.Parse (AboutuserFullData.Balls));
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/TPanel/BallsPanel/val/Today").GetComponent<Text> ().text = "" + StaticFunctions.FormatNumber (double.Parse (AboutuserFullData.collectToday));


		// The first value is the DefeatedMe count that SetAboutUser stored in the hidden field;
		// the second is the local player's defeated total. A negative result shows as 0%.
		int Enmity = (int)StaticFunctions.PercentageCalculatorFromTwoValues(float.Parse (ShowPlayerInfo.transform.Find ("Panel/HiddenData/DefeatedMe").gameObject.GetComponent<Text> ().text),float.Parse(StoreDataForLocalPlayerCs.defeated));
		if (Enmity < 0) {
			Enmity = 0;
		}

		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/TPanel/Enmity/val").GetComponent<Text> ().text = "" + Enmity + "%";
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/RatingPanel/Rating/body/GlobaleRatingbar/RatingOutof").GetComponent<Text> ().text = "AllTime " +
		AboutuserFullData.Balls + "/" + AboutuserFullData.TopBallsAllTime;

		// The star count is cut to a whole number: "3.7" shows as 3.
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/RatingPanel/Rating/body/GlobaleRatingbar/RatingOutof/RatingStarsImg/val").GetComponent<Text> ().text = "" + (int)float.Parse (AboutuserFullData.Rating_AllTime_Stars);

		// The bar is Balls / TopBallsAllTime, kept within 0..1: for example 30 / 120 gives 0.25. A
		// top value of 0 or less gives 0.
		float allTimeBarScale;
		if (float.Parse (AboutuserFullData.TopBallsAllTime) > 0) {
			allTimeBarScale = float.Parse (AboutuserFullData.Balls) / float.Parse (AboutuserFullData.TopBallsAllTime);
			if (allTimeBarScale > 1) {
				allTimeBarScale = 1;
			}
			if (allTimeBarScale < 0) {
				allTimeBarScale = 0;
			}
		} else {
			allTimeBarScale = 0;
		}
		// An empty bar is drawn as a 0.05 sliver so it stays visible.
		if (allTimeBarScale == 0) {
			allTimeBarScale = 0.05f;
		}
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/RatingPanel/Rating/body/GlobaleRatingbar/globalratingbarfront").gameObject.GetComponent<RectTransform> ().localScale = new Vector3 (allTimeBarScale, 1, 1);
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/RatingPanel/Rating/body/todayRatingbar/RatingOutof").GetComponent<Text> ().text = "Today " + AboutuserFullData.collectToday + "/" + AboutuserFullData.TopBallsToday;

		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/RatingPanel/Rating/body/todayRatingbar/RatingOutof/RatingStarsImg/val").GetComponent<Text> ().text = "" + (int)float.Parse (AboutuserFullData.Rating_Today_Stars);

		float todayBarScale;
		// This bar checks the numerator rather than the top value. If TopBallsToday is 0 while
		// collectToday is positive, float division gives infinity, and the clamp below turns it
		// into 1.
		if (float.Parse (AboutuserFullData.collectToday) > 0) {
			todayBarScale = float.Parse (AboutuserFullData.collectToday) / float.Parse (AboutuserFullData.TopBallsToday);
			if (todayBarScale > 1) {
				todayBarScale = 1;
			}
			if (todayBarScale < 0) {
				todayBarScale = 0;
			}
		} else {
			todayBarScale = 0;
		}

		if (todayBarScale == 0) {
			todayBarScale = 0.05f;
		}
		ShowPlayerInfo.transform.Find ("Panel/bodyPanel/InfoPanel/RatingPanel/Rating/body/todayRatingbar/todayratingbarfront").gameObject.GetComponent<RectTransform> ().localScale = new Vector3 (todayBarScale, 1, 1);

	}

	//the lef button in the special panel for revenge button is clicked
	//this should run or join battle on selected battle
	public void AboutUserLeftBtnClicked ()
	{
		int SelectedGlobalId = 0;
		// int.TryParse gives 0 if the stored id is not a whole number. The id is stored where
		// Start looks for a pending revenge target.
		int.TryParse (ShowPlayerInfo.transform.Find ("Panel/HiddenData/SelectedUserId").GetComponent<Text> ().text, out SelectedGlobalId);
		StoreDataForLocalPlayerCs.NextBattleRevengeFromGlobalId = SelectedGlobalId;
		int planet_id = 0;
		// PlayingOnPlanet is written only by SetAboutUser, for an online player on a planet above
		// 0. That is also the only case in which this button is shown.
		int.TryParse (ShowPlayerInfo.transform.Find ("Panel/HiddenData/PlayingOnPlanet").GetComponent<Text> ().text, out planet_id);
		GameObject.Find ("PlanetPref_NeededforRevenge").GetComponent<Planet> ().CheckUserAndPlanetForRevenge (planet_id, SelectedGlobalId);
		AboutUserClose ();

	}

	private void SetAboutUser (AboutuserMini AboutuserData)
	{
		string name = string.Empty;


		// With no nickname, the name becomes "Player_" followed by global_id and Utable.
		if (string.IsNullOrEmpty (AboutuserData.NickName)) {
			name = "Player_" + AboutuserData.global_id + "" + AboutuserData.Utable;
		} else {
			name = AboutuserData.NickName;
		
		}

		if (int.Parse (AboutuserData.online) > 0) {

			// The button is shown only for an online player on a known planet.
			if (int.Parse (AboutuserData.JoinPlanetId) > 0) {
				ShowPlayerInfo.transform.Find ("Panel/HiddenData/PlayingOnPlanet").GetComponent<Text> ().text = "" + AboutuserData.JoinPlanetId;
				ShowPlayerInfo.transform.Find ("Panel/bodyPanel/btnPanel/LeftButton").localScale = new Vector3 (1, 1, 1);
			}

			// The label reads "Revenge" when this player has beaten you more times than you have
			// beaten them; a tie or fewer shows "Join Battle [planet]".
			if (int.Parse (AboutuserData.DefeatedMe) > int.Parse (AboutuserData.DefeatedHim)) {
				ShowPlayerInfo.transform.Find ("Panel/bodyPanel/btnPanel/LeftButton/Text").GetComponent<Text> ().text = "Revenge";
			}else{
				ShowPlayerInfo.transform.Find ("Panel/bodyPanel/btnPanel/LeftButton/Text").GetComponent<Text> ().text = "Join Battle [" +
					AboutuserData.JoinPlanetId + "]";
			}

		} else {

			// Offline players get no action button.
			ShowPlayerInfo.transform.Find ("Panel/bodyPanel/btnPanel/LeftButton").localScale = new Vector3 (0, 0, 0);
		}

		ShowPlayerInfo.transform.Find ("Panel/TopPanel/Enemy/name").GetComponent<Text> ().text = "" + name;

		// The Enemy box shows DefeatedMe and the Me box shows DefeatedHim. The raw DefeatedMe
		// value is also stored for the Enmity figure on the full page.
		ShowPlayerInfo.transform.Find ("Panel/TopPanel/Enemy/DCount/Text").GetComponent<Text> ().text = "" + StaticFunctions.FormatNumber (double.Parse (AboutuserData.DefeatedMe));
		ShowPlayerInfo.transform.Find ("Panel/HiddenData/DefeatedMe").GetComponent<Text> ().text = "" + AboutuserData.DefeatedMe;
		if (int.Parse (AboutuserData.online) > 0) {
			ShowPlayerInfo.transform.Find ("Panel/bodyPanel/StatusPanel/Text").GetComponent<Text> ().text = "Online";
			// For an online player, "Online" is replaced by a playing status when playing is above
			// 0, naming the planet if one is known.
			if (int.Parse (AboutuserData.playing) > 0) {
				if (int.Parse (AboutuserData.JoinPlanetId) > 0) {
					ShowPlayerInfo.transform.Find ("Panel/bodyPanel/StatusPanel/Text").GetComponent<Text> ().text = "Playing on planet ( " + AboutuserData.JoinPlanetId + " )";
				} else {
					ShowPlayerInfo.transform.Find ("Panel/bodyPanel/StatusPanel/Text").GetComponent<Text> ().text = "Playing on Uknown planet !";
				}
			}

		} else {
			ShowPlayerInfo.transform.Find ("Panel/bodyPanel/StatusPanel/Text").GetComponent<Text> ().text = "Offline";				
		}

		ShowPlayerInfo.transform.Find ("Panel/TopPanel/Me/name").GetComponent<Text> ().text = StoreDataForLocalPlayerCs.NickName + " ( You )";

		ShowPlayerInfo.transform.Find ("Panel/TopPanel/Me/DCount/Text").GetComponent<Text> ().text = "" + StaticFunctions.FormatNumber (double.Parse (AboutuserData.DefeatedHim));


			// Both pictures download side by side. Each replaces its default avatar only if its
			// download succeeds.
			StartCoroutine (fetchProfilePic (AboutuserData.FbPictureurl, "Enemy"));
			StartCoroutine (fetchProfilePic (StoreDataForLocalPlayerCs.FbPictureUrl_, "Me"));
	}


	/// <summary>
	/// Owner must be exactly "Me" or "Enemy"; any other value downloads the picture but changes
	/// nothing.
	/// </summary>
	IEnumerator fetchProfilePic (string url, string Owner)
	{
		WWW www = new WWW (url);
		yield return www;

		if (string.IsNullOrEmpty (www.error)) {
			// Each read of www.texture makes a new texture, so it is read once.
			Texture2D texture = www.texture;
			if (Owner == "Me") {
				// The sprite covers the whole texture, with its pivot at the bottom-left corner.
				ShowPlayerInfo.transform.Find ("Panel/TopPanel/Me/avatar").GetComponent<Image> ().sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0, 0));
			} 
			if (Owner == "Enemy") {
				ShowPlayerInfo.transform.Find ("Panel/TopPanel/Enemy/avatar").GetComponent<Image> ().sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0, 0));
			}

		} 
	}

	void OnInvalidAboutUserData (string data)
	{
		string title = "Invalid Data";
		// The raw server reply is put into the alert text.
		string content = "About User => Invalid Data Return from Server <" + data + ">\n ";
		GameObject.Find ("Canvas_3/ShowAlert").GetComponent<ShowAlert> ().ShowErrorAlert (title, content);



	}

	void OnfailConnectToServer (string error)
	{
		string title = "Fail connect to server ! ";
		// The error string is not shown; the user only sees a generic connection message.
		string content = "please check your internet connection \n ";
		GameObject.Find ("Canvas_3/ShowAlert").GetComponent<ShowAlert> ().ShowErrorAlert (title, content);

	}

	/// <summary>
	/// Turns the time between value and now into a phrase, picking the first band the gap fits
	/// into. For example, 90 minutes gives "an hour ago", 3 hours gives "3 hours ago" and 30 to 47
	/// hours gives "yesterday".
	/// </summary>
	public string ToTimeSinceString (DateTime value)
	{

		int sec = 1;
		int min = 60 * sec;
		int hr = 60 * min;
		int day = 24 * hr;
		int month = 30 * day;
		// A value in the future gives a negative gap, which falls into the seconds branch as a
		// negative count.
		TimeSpan ts = new TimeSpan (DateTime.Now.Ticks - value.Ticks);
		double delta = ts.TotalSeconds;

		if (delta < 1 * min) {
			return ts.Seconds == 1 ? "one second ago" : ts.Seconds + " seconds ago";
		}
		if (delta < 60 * min) {
			return ts.Minutes + " minutes ago";

		}
		if (delta < 120 * min) {
			return "an hour ago";

		}
		if (delta < 24 * hr) {
			return ts.Hours + " hours ago";
		}
		if (delta < 48 * hr) {
			return "yesterday";
		}
		if (delta < 30 * day) {
			return ts.Days + " days ago";
		}
		if (delta < 12 * month) {
			// Days are divided as integers: 40 days gives 1, "one month ago". Likewise 400 days
			// gives 1 year, "one year ago".
			int months = Convert.ToInt32 (Math.Floor ((double)(ts.Days / 30)));
			return months <= 1 ? "one month ago" : months + " months ago";
		} else {
			int years = Convert.ToInt32 (Math.Floor ((double)(ts.Days / 365)));
			return years <= 1 ? "one year ago" : years + " years ago";
		}
	}

}
