/*
 * Runs one networked fighter's health, balls and defeat flow, sharing six synchronized values
 * between server and clients. Server-only entry points (Takedomage, collectnewball, spawn_balls)
 * change those values through the Network* setters. The setters mark dirty bits that OnSerialize
 * sends and OnDeserialize turns back into hook calls on clients, and the hooks redraw the bars,
 * counters and layers. On defeat the server sends a client-wide animation RPC plus targeted
 * messages to the loser and the shooter. After that, FixedUpdate on the loser's own screen plays
 * the white fade, the KO panel and the exit sequence.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using System.Runtime.InteropServices;


public class Player_ : NetworkBehaviour {

[SyncVar (hook = "on_change_curent_health")]
public int curent_health = 100;
public GameObject console;

public int Initmaxhealth ;

public float DeathFellDown ;

public float LocalBloodLifeBar_Rect_speed=2;

public float LocalLifeBar_Rect_speed=4;


RectTransform SmallhealthBare_Rect;

GameObject life_available ;

RectTransform LocalBigHealthBare_Rect ;
RectTransform LocalBloodLifeBar_Rect ;
int LocalBigHealthBare_Rect_first_Wvalue;
int LocalBloodLifeBar_Rect_first_Wvalue;
int AdjustLocalBigHealthBareVal;
GameObject player ;
public GameObject ball_pref;
GameObject balls_counter_txt;
GameObject ball_added_counter;
GameObject balls_Al_Pan;
GameObject KO;
public int myIndexinuserslist = -1;


[SyncVar (hook = "on_change_myballs")]
public int myballs;


[SyncVar (hook = "on_change_ActiveDisabledLayer")]
public bool ActiveDisabledLayer;


[SyncVar]
private int Last_shoot_by;

[SyncVar] 
public bool is_playerdie;


[SyncVar (hook = "on_change_sametimecollectedballs")]
public int sametimecollectedballs;
/// <summary>
/// Time until which another collected ball still counts toward the current same-time streak; only
/// the server writes it, in collectnewball.
/// </summary>
float sametimecollectedballs_TimeLeft;

public StoreDataServerSide Sd_script;

/// <summary>
/// Seconds the ball-collected alert panel stays visible after each change of
/// sametimecollectedballs.
/// </summary>
private int hide_balls_Al_Pan_after=10;
private Vector3 ballscountereffectspeedtargPos;
private float balls_Al_Pan_effect_firstpos;
public float balls_Al_Pan_effect_destance=1;

public float ballscountereffectspeed=.2f;

public int player_id ;
public string WinMsg=string.Empty;

public string LoseMsg=string.Empty;

public string ShooterWinMsg=string.Empty;

public string ShooterName=string.Empty;
/// <summary>
/// Target x-scale (0 to 1) that FixedUpdate eases the blood bar toward; set from the health ratio
/// in on_change_curent_health.
/// </summary>
float LocalBloodLifeBar_Rect_newSize;
float LocalBigHealthBare_Rect_newSize;

spawning spawning_cs;
Player_Contoller Player_Contoller_cs;
GameSettings GameSettings_Cs;
Animator anim;
public float playerDomageduration;
int MySuper;
UnityEngine.UI.Image WhiteBackGroundIMG;
bool WhiteBackGroundIMGRffectComplete;

StoreDataForLocalPlayer StoreDataForLocalPlayerCs;

camera_zoom camera_zoom_Cs;




public float CallExitgameAfterDelay;

bool CallMakeDiePlayeFellDown;

playerInit playerInit_Cs;
/// <summary>
/// One entry per shooter that has hit this player, holding that shooter's total damage and hit
/// count; filled by Takedomage and read when balls are shared out on defeat.
/// </summary>
public List<HitMe> PlayersHitMe = new List<HitMe>();
public HitMe Hitme_ ;


GameObject AlertClientAboutServerStatusPanel;


int AfterCollectBallAddToLoadedPower;


int AfterCollectBallAddToHealth;

GameObject BallsDeserveMsgPanel;
Animator BallsDeserveMsgPanelAnim;

public bool AutoExitgameAfterLose;

public GameObject CloudMsgPref;


//Called the last shooter id 
public int ShooterGlobaleId;

//Called the last shooter id 
public int ShooterId;
/// <summary>
/// Makes the KO panel fill in and play only once per defeat, even though FixedUpdate keeps running.
/// </summary>
bool KOAlreadyShown=false;

int ShooterDomagePercentage;
/// <summary>
/// Number of dropped balls still to be assigned to the shooter; spawn_balls counts it down as it
/// spawns.
/// </summary>
int Deserve;

admob Admob_Cs;

float ShowInterAdsAfterDelay;

Animator ControllersAnim;

public bool StopFellDownEffect;
camerafollow camerafollowCs;

int DefeatedBy;
StoreDataServerSide storedataCs;
net_ma_custom networkmanagerCs;

public Animator HandPointerAnimator;
public bool HandPointerAnimatorActive ;
private bool HandPointerAnimatorActiveAlreadyDone;

UnityEngine.UI.Text LifeExtended;

public int LastBigPankColWithMe;
public int LastPlasmaColWithMe;

	// Use this for initialization
		void Awake(){
		

			GameSettings_Cs = GameObject.Find ("data_provider").GetComponent<GameSettings> ();
			Admob_Cs =GameObject.FindGameObjectWithTag("MainCamera").GetComponent<admob>();

			camerafollowCs = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<camerafollow>();


			CallExitgameAfterDelay=GameSettings_Cs.CallExitgameAfterDelay;
			anim= gameObject.GetComponent<Animator>();


		player = gameObject;
				spawning_cs = gameObject.GetComponent<spawning> ();
				Player_Contoller_cs = gameObject.GetComponent<Player_Contoller> ();
				playerInit_Cs = gameObject.GetComponent<playerInit> ();

		life_available = player.transform.Find ("Canvas/Ui/life_available").gameObject;
				SmallhealthBare_Rect = life_available.GetComponent<RectTransform> ();


		LocalBigHealthBare_Rect = GameObject.Find ("Canvas/player_status/local_life_left/local_life_available").GetComponent<RectTransform> ();
		LocalBloodLifeBar_Rect = GameObject.Find ("Canvas/player_status/local_life_left/LocalBloodLifeBar").GetComponent<RectTransform> ();

		LifeExtended=GameObject.Find("Canvas/player_status/local_life_left/LifeExtended").GetComponent<UnityEngine.UI.Text>();

		balls_counter_txt =GameObject.Find ("Canvas/BallsCounter/Text");

		ball_added_counter = GameObject.Find ("Canvas/alert_Panel/balls_Al_Pan/ball_added_counter");

		balls_Al_Pan=GameObject.Find ("Canvas/alert_Panel/balls_Al_Pan");


		balls_Al_Pan_effect_firstpos = balls_Al_Pan.transform.position.x;

		// Downward speed applied by MakeDiePlayeFellDown while the defeated body falls.
		DeathFellDown=GameSettings_Cs.DeathFellDown;
		playerDomageduration=GameSettings_Cs.playerDomageduration;

		// The widths are read once here, before any scaling, so they keep the bars' full-size
		// values.
		LocalBigHealthBare_Rect_first_Wvalue=(int)LocalBigHealthBare_Rect.rect.width;
		LocalBloodLifeBar_Rect_first_Wvalue =(int)LocalBloodLifeBar_Rect.rect.width;

	

		AfterCollectBallAddToLoadedPower=GameSettings_Cs.AfterCollectBallAddToLoadedPower;
		AfterCollectBallAddToHealth=GameSettings_Cs.AfterCollectBallAddToHealth;

		// Writes through the synced setter, so on a server the starting health is marked for
		// sending, and with a local client the hook also runs.
		Networkcurent_health= GameSettings_Cs.maxhealth;
		Initmaxhealth= GameSettings_Cs.maxhealth;

	

	}

	// Use this for initialization
	void Start () {
	
		networkmanagerCs = GameObject.Find("networkmanager").GetComponent<net_ma_custom>();
		storedataCs = GameObject.Find("data_provider").GetComponent<StoreDataServerSide>();
		camera_zoom_Cs = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<camera_zoom>();

		AlertClientAboutServerStatusPanel = GameObject.Find ("Canvas/AlertClientAboutServerStatusPanel");

		BallsDeserveMsgPanel = GameObject.Find("Canvas/BallsDeserveMsgPanel");
		BallsDeserveMsgPanelAnim = BallsDeserveMsgPanel.GetComponent<Animator>();
	Sd_script = GameObject.Find ("data_provider").GetComponent<StoreDataServerSide>();
		ShowInterAdsAfterDelay=GameSettings_Cs.ShowInterAdsAfterMaxDelay;

		WhiteBackGroundIMG = GameObject.Find("stage_Canvas/WhiteBackGround").GetComponent<UnityEngine.UI.Image> ();

		ControllersAnim =GameObject.Find("Canvas/Controllers").GetComponent<Animator>();
		KO=GameObject.Find("Canvas/KO");


		StoreDataForLocalPlayerCs = GameObject.Find("data_provider").GetComponent<StoreDataForLocalPlayer>();


		console=GameObject.Find("console");
	
		if ( isLocalPlayer) {
			// The owner sees only the large screen bar, so the small bar over the character is
			// scaled to zero on their side.
			life_available.transform.localScale = new Vector3 (0, 0, 11);
			LocalBloodLifeBar_Rect_newSize=1;
			LocalBigHealthBare_Rect_newSize=1;
		}


        MySuper = spawning_cs.SuPer;
		if(MySuper>0){
			// Only a positive SuPer value swaps the animator, loading the numbered controller
			// found under Resources.
			anim.runtimeAnimatorController = Resources.Load("HD/saiyan/S"+MySuper+"_saiyan_controller")as RuntimeAnimatorController  ;
		}


		if ( isServer) {
			// Only the server sets the starting ball count; clients receive it through the synced
			// value and its hook.
			Networkmyballs = GameSettings_Cs.InitBalls;
		}


		if ( isLocalPlayer) {
			balls_counter_txt.GetComponent<UnityEngine.UI.Text> ().text= StaticFunctions.FormatNumber (myballs);
		}

		HandPointerAnimator = transform.Find("Canvas/Ui/HandPointer").GetComponent<Animator>();
	}
	
	void SpawnballsTest(){
		spawn_balls (0);
	}

	[TargetRpc]
	public void Target_ShowTheShooterMsg(NetworkConnection target,int im,string MyLoseMsg) {
		if( GameObject.Find("S_"+im) ==null)return;
		GameObject ShooterObj = GameObject.Find("S_"+im);
		GameObject CloudMsgObj = Instantiate(CloudMsgPref, new Vector3 (ShooterObj.transform.position.x-600, ShooterObj.transform.position.y+600, ShooterObj.transform.position.z), CloudMsgPref.transform.rotation);
		CloudMsgObj.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text=MyLoseMsg;
		CloudMsgObj.transform.Find("FromTo").GetComponent<UnityEngine.UI.Text>().text=ShooterObj.transform.Find("Canvas/Ui/name").GetComponent<UnityEngine.UI.Text>().text+" : ";
	}

	[TargetRpc]
	public void Target_ShowDefeatedMsg(NetworkConnection target, string SNickName,string SWinMsg,int id,int SHooterGlobalId){
		ShooterWinMsg=SWinMsg;
		ShooterName=SNickName;
		ShooterId=id;
		
		StoreDataForLocalPlayerCs.KilledBy=id;
		
		StoreDataForLocalPlayerCs.NextBattleRevengeFromGlobalId=SHooterGlobalId;
	}

	[TargetRpc]
	public void Target_SendBallsDeserve(NetworkConnection target, int balls,int Percentage,int Deserve){
		Debug.Log("i Deserve = "+Deserve);


		BallsDeserveMsgPanel.transform.Find("PercentageTxt").GetComponent<UnityEngine.UI.Text>().text=string.Empty+Percentage+"%";
		BallsDeserveMsgPanel.transform.Find("OfballsTxt").GetComponent<UnityEngine.UI.Text>().text=string.Empty+Deserve+ " Collected";

		BallsDeserveMsgPanelAnim.Play("BallsDeserveAnim");

		

	}

	/// <summary>
	/// Sends to this component's own client connection, so it must be called on the shooter's
	/// Player_, as spawn_balls does. Calls on a client return at once.
	/// </summary>
	public void Call_Target_ShowTheShooterMsg(int im,string MyLoseMsg){
		if(!isServer)return;
		 CallTarget_ShowTheShooterMsg (connectionToClient, im,MyLoseMsg);
	}
	
	
	
	public void Call_Target_SendBallsDeserve(int balls,int Percentage,int Deserve){
		if(!isServer)return;
		 CallTarget_SendBallsDeserve (connectionToClient, balls, Percentage, Deserve);
	}



void checkIfplayeralreadyaddedtoplayers_score(){
}

	/// <summary>
	/// Show and hide call each other every 5 seconds, so once started the hand pointer keeps
	/// blinking for as long as the object lives.
	/// </summary>
	private void HandPointerAnimatorShow(){
		HandPointerAnimator.SetBool("Play",true);
		Invoke("HandPointerAnimatorHide",5f);
	}

	private void HandPointerAnimatorHide(){
		HandPointerAnimator.SetBool("Play",false);
		Invoke("HandPointerAnimatorShow",5f);
	}
		
	void FixedUpdate(){

		// The flag can be set from outside at any time; the second flag makes sure only one
		// show/hide loop is started.
		if(HandPointerAnimatorActive && !HandPointerAnimatorActiveAlreadyDone){
			HandPointerAnimatorActiveAlreadyDone=true;
			HandPointerAnimatorShow();
		}


   		MySuper = spawning_cs.SuPer;
        


		if (curent_health >= Initmaxhealth) {
			// sizeDelta x takes health in pixels and is capped at the starting maximum, so health
			// above the maximum still draws a full bar.
			SmallhealthBare_Rect.sizeDelta = new Vector2 (Initmaxhealth, SmallhealthBare_Rect.sizeDelta.y);
		} else {
			SmallhealthBare_Rect.sizeDelta = new Vector2 (curent_health,SmallhealthBare_Rect.sizeDelta.y);
		}

		if(player_id<1){
			if(gameObject.name.Contains("S_")){
				// Takes the id from an object name such as "S_12", which gives 12. It is parsed
				// only while player_id is below 1.
				player_id=int.Parse(gameObject.name.Replace("S_",string.Empty));
			}
		}

		// Skips everything below for objects whose name does not yet match the parsed id. On a host
		// the server's rename of a defeated player ("S_<id>_Disconnecting..") still matches.
		if(!gameObject.name.StartsWith("S_"+player_id))return;


		// On the defeated owner's screen, the white overlay fades in, then out. When it has fully
		// faded and auto-exit is set, the exit is scheduled, unless it already is.
		if(is_playerdie && isLocalPlayer ){
			// Each fixed step adds .05 to the alpha until the overlay can no longer rise. From
			// then on the complete flag sends every later step to the fading branch.
			if(!WhiteBackGroundIMGRffectComplete && WhiteBackGroundIMG.color.a<3){
				WhiteBackGroundIMG.color = new Color(WhiteBackGroundIMG.color.r,WhiteBackGroundIMG.color.g,WhiteBackGroundIMG.color.b,WhiteBackGroundIMG.color.a+.05f);
			}else{

				WhiteBackGroundIMGRffectComplete=true;
			
				WhiteBackGroundIMG.color = new Color(WhiteBackGroundIMG.color.r,WhiteBackGroundIMG.color.g,WhiteBackGroundIMG.color.b,WhiteBackGroundIMG.color.a-.05f);
				if(WhiteBackGroundIMG.color.a<=0){

					// IsInvoking stops a second exit from being scheduled while the fade stays at
					// or below zero on later frames.
					if(AutoExitgameAfterLose && !IsInvoking("CallExitgame")){
						Invoke("CallExitgame",CallExitgameAfterDelay);
					}
				}

			}



			// Fires once, when the rising fade passes alpha 1. It fills the KO panel from the
			// values sent by Target_ShowDefeatedMsg and starts the timed end-of-match sequence.
			if(WhiteBackGroundIMG.color.a >1 && !KOAlreadyShown ){
				KOAlreadyShown=true;
				KO.transform.Find("K_Text/BY_Text").GetComponent<UnityEngine.UI.Text>().text="by: "+ShooterName;
				KO.transform.Find("K_Text/Image/Text").GetComponent<UnityEngine.UI.Text>().text=ShooterWinMsg;

				KO.GetComponent<Animator>().Play("KOAnim");


				Invoke("ShowInterAdsAndPlayAgainBtn",ShowInterAdsAfterDelay);

			}
			
		}
		


		// The flag is set by Rpc_KilPlayerAnim on every client, so the fall is applied wherever
		// the death animation has played.
		if(is_playerdie && CallMakeDiePlayeFellDown){
			MakeDiePlayeFellDown();
		}

		if ( isLocalPlayer) {
				// Lerp with speed times deltaTime moves part of the way to the target on each
				// step. The big bar (speed 4) closes the gap about twice as fast as the blood bar
				// (speed 2), so the blood bar trails behind after a hit; for example, both start
				// at 1 and head toward 0.5.
				LocalBloodLifeBar_Rect.transform.localScale = Vector3.Lerp (LocalBloodLifeBar_Rect.transform.localScale, new Vector3 (LocalBloodLifeBar_Rect_newSize, LocalBloodLifeBar_Rect.transform.localScale.y, LocalBloodLifeBar_Rect.transform.localScale.z), LocalBloodLifeBar_Rect_speed * Time.deltaTime);
			LocalBigHealthBare_Rect.transform.localScale = Vector3.Lerp (LocalBigHealthBare_Rect.transform.localScale, new Vector3 (LocalBigHealthBare_Rect_newSize, LocalBigHealthBare_Rect.transform.localScale.y, LocalBigHealthBare_Rect.transform.localScale.z), LocalLifeBar_Rect_speed * Time.deltaTime);
		}
	}

	void ShowPlayAgainBtn(){
			GameObject.FindGameObjectWithTag ("PlayAgain").GetComponent<Animator> ().Play ("PlayAgainBtnAnim");
	}

	/// <summary>
	/// Freezes every tagged player in a standing pose, clears the KO heading and points the camera
	/// at the shooter whose id came with the defeat message.
	/// </summary>
	void FollowShooter(){
		GameObject [] players = GameObject.FindGameObjectsWithTag ("Player");
		for(int j=0;j<players.Length;j++){
			players[j].GetComponent<Animator>().SetBool("is_player_stand",true);
			players[j].GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);

		}
		

		
		KO.transform.Find("K_Text").GetComponent<UnityEngine.UI.Text>().text=string.Empty;


		camerafollowCs.follow_this_player =ShooterId;
	}
	
	/// <summary>
	/// Scheduled from the KO step. The play-again button appears after 2 seconds and the camera
	/// switches to the shooter after 5, while the interstitial is requested right away.
	/// </summary>
	void ShowInterAdsAndPlayAgainBtn(){
		ControllersAnim.SetBool("IsStart",false);
		ControllersAnim.SetBool("IsEnd",true);

		
		Invoke("ShowPlayAgainBtn",2);

		Invoke("FollowShooter",5);

		StoreDataForLocalPlayerCs.LeaveGameByAds=true;

		Admob_Cs.ShowAdmobInterstitial();
	}
	
	  void MakeDiePlayeFellDown(){

		Debug.Log("StopFellDownEffect = "+StopFellDownEffect);


		// Keeps the horizontal velocity and only replaces the vertical part, either stopping the
		// fall or setting it to DeathFellDown downward.
		if(StopFellDownEffect){
			GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, 0);
		}else{
		GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, -DeathFellDown);
		}
	}

		 public  void KillPlayer(){

			if(isServer ){
				// Only the server destroys the object, 20 seconds later, which leaves time for the
				// fall and KO sequence to play on clients.
				Destroy(gameObject,20);
			}
		  
			// Moves the body and its two canvas parts to layer 17, the same layer
			// on_change_ActiveDisabledLayer uses for its disabled state.
			gameObject.layer=17;
			gameObject.transform.Find("Canvas/back_"+gameObject.name.Replace("S_",string.Empty)).gameObject.layer=17;
			gameObject.transform.Find("Canvas/front_"+gameObject.name.Replace("S_",string.Empty)).gameObject.layer=17;

		  // Removes the objects that share this player's id under the p_, b_ and k_ prefixes, when
		  // they exist.
		  if( GameObject.Find(gameObject.name.Replace("S_","p_"))!=null )Destroy(GameObject.Find(gameObject.name.Replace("S_","p_"))); 
		  if( GameObject.Find(gameObject.name.Replace("S_","b_"))!=null )Destroy(GameObject.Find(gameObject.name.Replace("S_","b_"))); 
		  if( GameObject.Find(gameObject.name.Replace("S_","k_"))!=null )Destroy(GameObject.Find(gameObject.name.Replace("S_","k_")));

	  }


	 void CallExitgame(){
		Debug.Log("CallExitgame...");
		   GameObject.FindGameObjectWithTag ("DisconnectBtn").GetComponent<pause> ().Exit_game ();

	}

	/// <summary>
	/// The hook is called instead of a plain assignment, so it must store the value itself. The
	/// write through the setter does not re-run the hook because the hook guard is set.
	/// </summary>
	public void on_change_curent_health(int new_curenthealth) {

        Networkcurent_health = new_curenthealth;
        if (isLocalPlayer) {

            if (curent_health > Initmaxhealth)
            {
                // Health above the starting maximum is shown as a bonus; for example, 130 against
                // a maximum of 100 shows the excess 30.
                LifeExtended.text = "+" + StaticFunctions.FormatNumber(curent_health - Initmaxhealth);
            }
            else {
                LifeExtended.text = string.Empty;
            }

			
			// Both bar targets use the same ratio clamped to 0..1; for example, 40 of 100 gives
			// 0.4, and -10 gives 0. FixedUpdate then eases the bars toward it.
			LocalBigHealthBare_Rect_newSize=((float)curent_health/(float)Initmaxhealth);
			if(LocalBigHealthBare_Rect_newSize>1)LocalBigHealthBare_Rect_newSize=1;
			if(LocalBigHealthBare_Rect_newSize<0)LocalBigHealthBare_Rect_newSize=0;
		
			
			LocalBloodLifeBar_Rect_newSize=((float)curent_health/(float)Initmaxhealth);
			if(LocalBloodLifeBar_Rect_newSize>1)LocalBloodLifeBar_Rect_newSize=1;
			if(LocalBloodLifeBar_Rect_newSize<0)LocalBloodLifeBar_Rect_newSize=0;
        }

    }

/// <summary>
/// Returns a new HitMe, also stored in Hitme_, copied from the last list entry with the given
/// shooter id. When nothing matches, UserGamePlay_Id stays 0.
/// </summary>
private HitMe ClculateHitFromSpecificPlayer(int searchFor){
  Hitme_ = new HitMe();

  Hitme_.UserGamePlay_Id=0;
  
		for(int i = 0; i < PlayersHitMe.Count; i++) {
			if(PlayersHitMe[i].UserGamePlay_Id==searchFor){
				Hitme_.UserGamePlay_Id=PlayersHitMe[i].UserGamePlay_Id;
				Hitme_.DomageMe=PlayersHitMe[i].DomageMe;
				Hitme_.CountHits=PlayersHitMe[i].CountHits;
			}
        }
return Hitme_;
}


/// <summary>
/// Takes Percentage percent of Balls, truncated, then caps it at 100 and raises anything below 1 to
/// 1. For example, 37 balls at 40% gives 14.8, so 14; 5 balls at 10% gives 0.5, which becomes 0 and
/// then 1.
/// </summary>
private int CalculateBallsShooterDeserve(float Balls, int Percentage){
 int i=-1;
 i=(int)((Balls/(float)100)*(float)Percentage);
if(i>100)i=100;
if(i<0)i=0;
if(i==-1)return -1;
if(i<1)return 1;
return i;
}


	public void spawn_balls(int shoot_by) {
        if (!isServer) return;
        // Drops balls only when no object named "B_<id>" exists yet, so a second call while this
        // player's balls are still out spawns nothing.
        if (GameObject.Find("B_" + player_id) == null)
        {


			if(shoot_by>0){
				//deserves balls
				HitMe ShooterHitMe=ClculateHitFromSpecificPlayer(shoot_by);
				// The shooter's total damage from the hit list is used directly as the percentage
				// of balls they get.
				ShooterDomagePercentage = ShooterHitMe.DomageMe ;
				
				Deserve = CalculateBallsShooterDeserve(myballs,ShooterDomagePercentage);

				if( GameObject.Find("S_" + shoot_by) !=null )
				{
					GameObject TargetPlayer =GameObject.Find("S_" + shoot_by);
					// Both messages go through the shooter's own component, so they reach the
					// shooter's client and not the defeated player's.
					TargetPlayer.GetComponent<Player_>().Call_Target_SendBallsDeserve(myballs,ShooterDomagePercentage,Deserve);

					TargetPlayer.GetComponent<Player_>().Call_Target_ShowTheShooterMsg(player_id,LoseMsg);
					
				}
			}else{
				shoot_by=0;
			}
            for (int i = 0; i < myballs; i++)
            {


			
				// Every ball starts at this player's position and carries this player's id in both
				// its name and ball_name_id. The first Deserve balls are owned by the shooter; the
				// remaining ones get owner -5 and CanAnyOneCollectMe.
				GameObject NewBall = Instantiate(ball_pref, new Vector3(this.gameObject.transform.position.x, this.gameObject.transform.position.y, this.gameObject.transform.position.z), ball_pref.transform.rotation);

				NewBall.name = "B_"+player_id;
				if(Deserve>0){
				NewBall.GetComponent<ball>().Networkball_owner_id = shoot_by;
					Deserve--;
				}else{
				NewBall.GetComponent<ball>().Networkball_owner_id = -5;
				NewBall.GetComponent<ball>().CanAnyOneCollectMe=true;
				}
				NewBall.GetComponent<ball>().Networkball_name_id=player_id;
				NetworkServer.Spawn(NewBall);

			}


      	}
	}


	

	/// <summary>
	/// Server-only damage entry point. It ignores calls meant for another player id and calls for a
	/// player who is already down.
	/// </summary>
	public void Takedomage(string side,int shoot_by,int playerwhotakedomage,int DomageAmount,int super){

		if ( !isServer )return;

		if(player_id !=playerwhotakedomage)return;
		if(is_playerdie)return;



		NetworkLast_shoot_by=shoot_by;


		int healthBeforeHit = curent_health;

		Networkcurent_health = curent_health - DomageAmount;
		// Negative health is pulled back to 0, so the recorded damage is the real drop; for
		// example, 30 health hit for 50 ends at 0 and records 30.
		if(curent_health<0)Networkcurent_health=Networkcurent_health-Networkcurent_health;


		int CurIndexinPlayersHitMe= IndexinPlayersHitMelist(shoot_by);
		int CurIndexInstoredatalist = storedataCs.Indexinuserslist(shoot_by);

		// A shooter already in the list gets their damage and hit count added to. A new shooter
		// gets an entry with their GlobalId taken from the server user list, and the index is
		// looked up again so the defeat step below can read it.
		if(	 CurIndexinPlayersHitMe >-1 ){

		PlayersHitMe[CurIndexinPlayersHitMe].DomageMe = PlayersHitMe[CurIndexinPlayersHitMe].DomageMe +(healthBeforeHit - curent_health);
		PlayersHitMe[CurIndexinPlayersHitMe].CountHits = PlayersHitMe[CurIndexinPlayersHitMe].CountHits+1;
		
		
		} else {


		
		Hitme_ = new HitMe();

				Hitme_.GlobalId =Sd_script.users[CurIndexInstoredatalist].GlobalId;
				Hitme_.UserGamePlay_Id=shoot_by;
				Hitme_.CountHits=1;
				Hitme_.DomageMe=healthBeforeHit - curent_health;
		
		PlayersHitMe.Add(Hitme_);

		CurIndexinPlayersHitMe= IndexinPlayersHitMelist(shoot_by);

		}



		// Defeat order: flag the death, change layers and schedule destruction, animate on all
		// clients, mark the user as dead in the server list, then drop the balls. The drop runs
		// before the shooter data is read and the defeated player's client is told.
		if (curent_health <= 0) {
			Networkcurent_health = 0;
			Networkis_playerdie=true;
			this.KillPlayer();
			

			if(side=="front"){
				CallRpc_KilPlayerAnim(true);
			}else{
				CallRpc_KilPlayerAnim(false);
			}
			
			if(playerInit_Cs.myIndexinuserslist >-1)Sd_script.users[playerInit_Cs.myIndexinuserslist].is_die=true;

			// DefeatedBy takes the GlobalId stored in this shooter's hit entry.
			if(playerInit_Cs.myIndexinuserslist >-1)Sd_script.users[playerInit_Cs.myIndexinuserslist].DefeatedBy=PlayersHitMe[CurIndexinPlayersHitMe].GlobalId;

			//.spawn Balls
			spawn_balls(shoot_by);
		
			//show winner msg

			
			ShooterWinMsg = Sd_script.users[CurIndexInstoredatalist].WinMsg;
			ShooterName = Sd_script.users[CurIndexInstoredatalist].name;
			ShooterGlobaleId=Sd_script.users[CurIndexInstoredatalist].GlobalId;
			

			// connectionToClient is the defeated player's own connection, so only their screen
			// receives the shooter details used by the KO panel.
			CallTarget_ShowDefeatedMsg(connectionToClient, ShooterName, ShooterWinMsg, shoot_by, ShooterGlobaleId);

			networkmanagerCs.ProcessPlayerInfoBeforeHisDisconnect(player_id);
			
		}

	}




	[ClientRpc]
	void Rpc_KilPlayerAnim(bool Is_Front){
		

		anim.SetBool("is_player_stand",true);
		anim.SetBool("is_Hit_Now",true);
		anim.SetBool("is_player_die",true);
		anim.Play("saiyan_stand");
		if(Is_Front){
		anim.SetBool("is_player_hit_f_ko",true);
		}else{
		anim.SetBool("is_player_hit_b_ko",true);
		}

				// Only the owner hides the overhead UI, resets the zoom and gets the slow motion.
				CallMakeDiePlayeFellDown=true;
					if(isLocalPlayer){
						transform.Find("Canvas/Ui").gameObject.SetActive(false);
					camera_zoom_Cs.old_zoom_mode=1;
					camera_zoom_Cs.zoom_mode=1;

					// Invoke runs on scaled time, so once the scale drops to 0.2 at 0.1 s, the
					// remaining 0.3 s before the reset takes about 1.5 real seconds.
					Invoke("SlowMotionEffects",.1f);
					Invoke("DisableSlowMotionEffects",.4f);
					}
	}

void DisableSlowMotionEffects(){
	Time.timeScale = 1f;
}

void SlowMotionEffects(){
	Time.timeScale = .2f;
}


	/// <summary>
	/// Stores the synced value and refreshes the owner's counter. For SuPer 4 the spawning
	/// component's highlight is updated on every change.
	/// </summary>
	void on_change_myballs(int New_myballs) {
		
		Networkmyballs = New_myballs;
		if ( isLocalPlayer) balls_counter_txt.GetComponent<UnityEngine.UI.Text> ().text= string.Empty +New_myballs;
			
			if(MySuper==4){
				spawning_cs.SetExtendedHighLight();
			}
	}




	 public void hide_balls_Al_Pan() {
            balls_Al_Pan.transform.localScale = new Vector3(0, 0, 0);
       

    }


	/// <summary>
	/// Each change shows the panel again and schedules another hide 10 seconds later; earlier
	/// scheduled hides are not cancelled.
	/// </summary>
	public void on_change_sametimecollectedballs(int newsametimecollectedballs) {
	if ( !isLocalPlayer )return;

		balls_Al_Pan.transform.localScale = new Vector3(1, 1, 1);
		Invoke("hide_balls_Al_Pan",hide_balls_Al_Pan_after);

		ball_added_counter.GetComponent<UnityEngine.UI.Text> ().text=string.Empty+newsametimecollectedballs;


	}

private GameObject TargetBP;
private GameObject TargetBPDestroyed;

/// <summary>
/// Ids the RPC senders write and the static constructor registers, tying each incoming message to
/// its handler.
/// </summary>
private static int kTargetRpcTarget_ShowTheShooterMsg;
private static int kTargetRpcTarget_ShowDefeatedMsg;
private static int kTargetRpcTarget_SendBallsDeserve;
private static int kRpcRpc_KilPlayerAnim;
private static int kRpcRpc_player_hit_anim;
private static int kRpcRpc_StopPlayerAndSHowRebootAlert;


	/// <summary>
	/// Server-only. A ball collected within 2 seconds of the previous one adds to the streak,
	/// otherwise the streak restarts at 1; for example, balls at 10.0 and 11.5 give 1 then 2.
	/// </summary>
	public void collectnewball() {
		
		if(!isServer)return;



		if(Time.time<sametimecollectedballs_TimeLeft ){
			Networksametimecollectedballs=sametimecollectedballs+1;
		}else{
			Networksametimecollectedballs=1;
		}

		// The deadline is rounded to two decimals through a string, so 10.237 becomes 12.24.
		sametimecollectedballs_TimeLeft=float.Parse((Time.time+2).ToString("0.00"));

		Networkmyballs = myballs + 1;

	

		// Each ball also adds configured amounts of loaded power and health. Health may go past
		// the starting maximum, which the bonus text then shows.
		spawning_cs.NetworkLoadedPower = spawning_cs.LoadedPower + AfterCollectBallAddToLoadedPower;
		Networkcurent_health= curent_health + AfterCollectBallAddToHealth;

		// The ball count is kept in the server user list at playerInit's index.
		if(playerInit_Cs.myIndexinuserslist >-1)Sd_script.users[playerInit_Cs.myIndexinuserslist].balls=myballs;


	}

	/// <summary>
	/// Clears every movement and attack flag so a hit animation is not mixed with an attack in
	/// progress.
	/// </summary>
	public void UndoAllAttackAnimations(){
		anim.SetBool("is_player_walk",false);
		anim.SetBool("is_player_run",false);
		anim.SetBool("is_XAttack",false);
		anim.SetBool("is_Loading_BP&Plasma",false);
		anim.SetBool("is_Loadingkamiha",false);
		anim.SetBool("is_Releasekamiha",false);
		anim.SetBool("is_charging",false);
		anim.SetBool("is_LoadinXattck",false);
		anim.SetBool("is_player_hit_b",false);
		anim.SetBool("is_player_hit_f",false);

	}


	[ClientRpc]
	public void Rpc_player_hit_anim(string direction){
		

			UndoAllAttackAnimations();

			anim.SetBool("is_Hit_Now",true);
			
			if(direction=="front")anim.SetBool("is_player_hit_f",true);
			if(direction=="back")anim.SetBool("is_player_hit_b",true);


			// Hit flags are cleared after playerDomageduration seconds by DisableHitAnim.
			Invoke("DisableHitAnim",playerDomageduration);
			
	}

	void DisableHitAnim(){
		anim.SetBool("is_Hit_Now",false);
		anim.SetBool("is_player_hit_f",false);
		anim.SetBool("is_player_hit_b",false);
	}
	

	[ClientRpc]
	public void Rpc_StopPlayerAndSHowRebootAlert(){
		
		Debug.Log("Rpc_StopPlayerAndSHowRebootAlert... ");

		spawning_cs.NetworkPlayerIsReady=false;
		AlertClientAboutServerStatusPanel.transform.localScale =new Vector3(1,1,1);
		Invoke("InvokeStopClient",6);

	}


	void InvokeStopClient(){
		networkmanagerCs.StopClient();
	}

	/// <summary>
	/// Linear search returning the index of the first entry for the given shooter id, or -1 when
	/// there is none.
	/// </summary>
	public 	 int IndexinPlayersHitMelist(int searchforuserId) {
        for (int i = 0; i < PlayersHitMe.Count; i++) {
            if (PlayersHitMe[i].UserGamePlay_Id == searchforuserId) {
                 return i;
            }
        }
        return -1;

    }

    /// <summary>
    /// Layer 17 when DisableLayer is true, otherwise layer 14.
    /// </summary>
    void on_change_ActiveDisabledLayer(bool DisableLayer) {
			if(DisableLayer){

            	gameObject.layer=17;
			}else{
            	gameObject.layer=14;
			}
    }



	private void UNetVersion()
	{
	}

	/// <summary>
	/// Each setter marks its own dirty bit (1, 2, 4, 8, 16, 32), which OnSerialize checks. When the
	/// server also runs a local client, hooked values call their hook first, and syncVarHookGuard
	/// stops the hook's own write from calling it again.
	/// </summary>
	public int Networkcurent_health
	{
		get
		{
			return curent_health;
		}
		[param: In]
		set
		{
			uint dirtyBit = 1u;
			if (NetworkServer.localClientActive && !base.syncVarHookGuard)
			{
				base.syncVarHookGuard = true;
				on_change_curent_health(value);
				base.syncVarHookGuard = false;
			}
			SetSyncVar<int>(value, ref curent_health, dirtyBit);
		}
	}

	public int Networkmyballs
	{
		get
		{
			return myballs;
		}
		[param: In]
		set
		{
			uint dirtyBit = 2u;
			if (NetworkServer.localClientActive && !base.syncVarHookGuard)
			{
				base.syncVarHookGuard = true;
				on_change_myballs(value);
				base.syncVarHookGuard = false;
			}
			SetSyncVar<int>(value, ref myballs, dirtyBit);
		}
	}

	public bool NetworkActiveDisabledLayer
	{
		get
		{
			return ActiveDisabledLayer;
		}
		[param: In]
		set
		{
			uint dirtyBit = 4u;
			if (NetworkServer.localClientActive && !base.syncVarHookGuard)
			{
				base.syncVarHookGuard = true;
				on_change_ActiveDisabledLayer(value);
				base.syncVarHookGuard = false;
			}
			SetSyncVar<bool>(value, ref ActiveDisabledLayer, dirtyBit);
		}
	}

	/// <summary>
	/// Last_shoot_by and is_playerdie have no hook, so their setters only store the value and mark
	/// the bit.
	/// </summary>
	public int NetworkLast_shoot_by
	{
		get
		{
			return Last_shoot_by;
		}
		[param: In]
		set
		{
			uint dirtyBit = 8u;
			SetSyncVar<int>(value, ref Last_shoot_by, dirtyBit);
		}
	}

	public bool Networkis_playerdie
	{
		get
		{
			return is_playerdie;
		}
		[param: In]
		set
		{
			uint dirtyBit = 16u;
			SetSyncVar<bool>(value, ref is_playerdie, dirtyBit);
		}
	}

	public int Networksametimecollectedballs
	{
		get
		{
			return sametimecollectedballs;
		}
		[param: In]
		set
		{
			uint dirtyBit = 32u;
			if (NetworkServer.localClientActive && !base.syncVarHookGuard)
			{
				base.syncVarHookGuard = true;
				on_change_sametimecollectedballs(value);
				base.syncVarHookGuard = false;
			}
			SetSyncVar<int>(value, ref sametimecollectedballs, dirtyBit);
		}
	}

	/// <summary>
	/// Client-side receivers read the arguments in exactly the order the matching Call method wrote
	/// them, and refuse to run when no client is active.
	/// </summary>
	protected static void InvokeRpcRpc_KilPlayerAnim(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC Rpc_KilPlayerAnim called on server.");
			return;
		}
		((Player_)obj).Rpc_KilPlayerAnim(reader.ReadBoolean());
	}

	protected static void InvokeRpcRpc_player_hit_anim(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC Rpc_player_hit_anim called on server.");
			return;
		}
		((Player_)obj).Rpc_player_hit_anim(reader.ReadString());
	}

	protected static void InvokeRpcRpc_StopPlayerAndSHowRebootAlert(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC Rpc_StopPlayerAndSHowRebootAlert called on server.");
			return;
		}
		((Player_)obj).Rpc_StopPlayerAndSHowRebootAlert();
	}

	protected static void InvokeRpcTarget_ShowTheShooterMsg(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("TargetRPC Target_ShowTheShooterMsg called on server.");
			return;
		}
		((Player_)obj).Target_ShowTheShooterMsg(ClientScene.readyConnection, (int)reader.ReadPackedUInt32(), reader.ReadString());
	}

	protected static void InvokeRpcTarget_ShowDefeatedMsg(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("TargetRPC Target_ShowDefeatedMsg called on server.");
			return;
		}
		((Player_)obj).Target_ShowDefeatedMsg(ClientScene.readyConnection, reader.ReadString(), reader.ReadString(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
	}

	protected static void InvokeRpcTarget_SendBallsDeserve(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("TargetRPC Target_SendBallsDeserve called on server.");
			return;
		}
		((Player_)obj).Target_SendBallsDeserve(ClientScene.readyConnection, (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
	}

	/// <summary>
	/// Server-side senders write a header, the registered id, this object's netId and then the
	/// arguments. Rpc calls go to all clients and Target calls only to the given connection; either
	/// kind logs an error and sends nothing when the server is not active.
	/// </summary>
	public void CallRpc_KilPlayerAnim(bool Is_Front)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function Rpc_KilPlayerAnim called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpc_KilPlayerAnim);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(Is_Front);
		SendRPCInternal(networkWriter, 0, "Rpc_KilPlayerAnim");
	}

	public void CallRpc_player_hit_anim(string direction)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function Rpc_player_hit_anim called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpc_player_hit_anim);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(direction);
		SendRPCInternal(networkWriter, 0, "Rpc_player_hit_anim");
	}

	public void CallRpc_StopPlayerAndSHowRebootAlert()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function Rpc_StopPlayerAndSHowRebootAlert called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpc_StopPlayerAndSHowRebootAlert);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "Rpc_StopPlayerAndSHowRebootAlert");
	}

	public void CallTarget_ShowTheShooterMsg(NetworkConnection target, int im, string MyLoseMsg)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("TargetRPC Function Target_ShowTheShooterMsg called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kTargetRpcTarget_ShowTheShooterMsg);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		networkWriter.WritePackedUInt32((uint)im);
		networkWriter.Write(MyLoseMsg);
		SendTargetRPCInternal(target, networkWriter, 0, "Target_ShowTheShooterMsg");
	}

	public void CallTarget_ShowDefeatedMsg(NetworkConnection target, string SNickName, string SWinMsg, int id, int SHooterGlobalId)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("TargetRPC Function Target_ShowDefeatedMsg called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kTargetRpcTarget_ShowDefeatedMsg);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(SNickName);
		networkWriter.Write(SWinMsg);
		networkWriter.WritePackedUInt32((uint)id);
		networkWriter.WritePackedUInt32((uint)SHooterGlobalId);
		SendTargetRPCInternal(target, networkWriter, 0, "Target_ShowDefeatedMsg");
	}

	public void CallTarget_SendBallsDeserve(NetworkConnection target, int balls, int Percentage, int Deserve)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("TargetRPC Function Target_SendBallsDeserve called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kTargetRpcTarget_SendBallsDeserve);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		// Ints are sent as packed unsigned values and cast back to int by the receiver, so the
		// ordering here must match InvokeRpcTarget_SendBallsDeserve.
		networkWriter.WritePackedUInt32((uint)balls);
		networkWriter.WritePackedUInt32((uint)Percentage);
		networkWriter.WritePackedUInt32((uint)Deserve);
		SendTargetRPCInternal(target, networkWriter, 0, "Target_SendBallsDeserve");
	}

	static Player_()
	{
		// Each id is paired with its static handler. Because the senders read the same fields, a
		// changed id only needs to be changed here.
		kRpcRpc_KilPlayerAnim = -795191947;
		NetworkBehaviour.RegisterRpcDelegate(typeof(Player_), kRpcRpc_KilPlayerAnim, new NetworkBehaviour.CmdDelegate(InvokeRpcRpc_KilPlayerAnim));
		kRpcRpc_player_hit_anim = 2061809968;
		NetworkBehaviour.RegisterRpcDelegate(typeof(Player_), kRpcRpc_player_hit_anim, new NetworkBehaviour.CmdDelegate(InvokeRpcRpc_player_hit_anim));
		kRpcRpc_StopPlayerAndSHowRebootAlert = -1477877359;
		NetworkBehaviour.RegisterRpcDelegate(typeof(Player_), kRpcRpc_StopPlayerAndSHowRebootAlert, new NetworkBehaviour.CmdDelegate(InvokeRpcRpc_StopPlayerAndSHowRebootAlert));
		kTargetRpcTarget_ShowTheShooterMsg = 1229263037;
		NetworkBehaviour.RegisterRpcDelegate(typeof(Player_), kTargetRpcTarget_ShowTheShooterMsg, new NetworkBehaviour.CmdDelegate(InvokeRpcTarget_ShowTheShooterMsg));
		kTargetRpcTarget_ShowDefeatedMsg = -1797344922;
		NetworkBehaviour.RegisterRpcDelegate(typeof(Player_), kTargetRpcTarget_ShowDefeatedMsg, new NetworkBehaviour.CmdDelegate(InvokeRpcTarget_ShowDefeatedMsg));
		kTargetRpcTarget_SendBallsDeserve = 737666254;
		NetworkBehaviour.RegisterRpcDelegate(typeof(Player_), kTargetRpcTarget_SendBallsDeserve, new NetworkBehaviour.CmdDelegate(InvokeRpcTarget_SendBallsDeserve));
		NetworkCRC.RegisterBehaviour("Player_", 0);
	}

	public override bool OnSerialize(NetworkWriter writer, bool forceAll)
	{
		// A full update writes all six values in a fixed order, which OnDeserialize reads back
		// when initialState is true.
		if (forceAll)
		{
			writer.WritePackedUInt32((uint)curent_health);
			writer.WritePackedUInt32((uint)myballs);
			writer.Write(ActiveDisabledLayer);
			writer.WritePackedUInt32((uint)Last_shoot_by);
			writer.Write(is_playerdie);
			writer.WritePackedUInt32((uint)sametimecollectedballs);
			return true;
		}
		// A delta update writes the dirty mask once, before the first changed value, and then only
		// the changed values in bit order. When nothing changed it still writes the mask and
		// returns false.
		bool result = false;
		if ((base.syncVarDirtyBits & 1u) != 0)
		{
			if (!result)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				result = true;
			}
			writer.WritePackedUInt32((uint)curent_health);
		}
		if ((base.syncVarDirtyBits & 2u) != 0)
		{
			if (!result)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				result = true;
			}
			writer.WritePackedUInt32((uint)myballs);
		}
		if ((base.syncVarDirtyBits & 4u) != 0)
		{
			if (!result)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				result = true;
			}
			writer.Write(ActiveDisabledLayer);
		}
		if ((base.syncVarDirtyBits & 8u) != 0)
		{
			if (!result)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				result = true;
			}
			writer.WritePackedUInt32((uint)Last_shoot_by);
		}
		if ((base.syncVarDirtyBits & 0x10u) != 0)
		{
			if (!result)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				result = true;
			}
			writer.Write(is_playerdie);
		}
		if ((base.syncVarDirtyBits & 0x20u) != 0)
		{
			if (!result)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				result = true;
			}
			writer.WritePackedUInt32((uint)sametimecollectedballs);
		}
		if (!result)
		{
			writer.WritePackedUInt32(base.syncVarDirtyBits);
		}
		return result;
	}

	public override void OnDeserialize(NetworkReader reader, bool initialState)
	{
		// On the first state the fields are set directly and no hooks run, so the bars and
		// counters are only redrawn on later changes or by Start.
		if (initialState)
		{
			curent_health = (int)reader.ReadPackedUInt32();
			myballs = (int)reader.ReadPackedUInt32();
			ActiveDisabledLayer = reader.ReadBoolean();
			Last_shoot_by = (int)reader.ReadPackedUInt32();
			is_playerdie = reader.ReadBoolean();
			sametimecollectedballs = (int)reader.ReadPackedUInt32();
			return;
		}
		// Changed hooked values go through their hooks, which store the value and update the UI;
		// the two unhooked values are assigned directly.
		int dirtyBits = (int)reader.ReadPackedUInt32();
		if ((dirtyBits & 1) != 0)
		{
			on_change_curent_health((int)reader.ReadPackedUInt32());
		}
		if ((dirtyBits & 2) != 0)
		{
			on_change_myballs((int)reader.ReadPackedUInt32());
		}
		if ((dirtyBits & 4) != 0)
		{
			on_change_ActiveDisabledLayer(reader.ReadBoolean());
		}
		if ((dirtyBits & 8) != 0)
		{
			Last_shoot_by = (int)reader.ReadPackedUInt32();
		}
		if ((dirtyBits & 0x10) != 0)
		{
			is_playerdie = reader.ReadBoolean();
		}
		if ((dirtyBits & 0x20) != 0)
		{
			on_change_sametimecollectedballs((int)reader.ReadPackedUInt32());
		}
	}
}
