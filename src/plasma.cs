/*
 * Drives one networked plasma shot from charging through flight to its explosion. The server
 * decides collisions and power, and clients mirror the outcome through synced fields, hooks and an
 * RPC. FixedUpdate is the hub: on clients, once My_id arrives, it names the object after its
 * fighter and ignores that fighter's colliders; after SuPer arrives it sets up the level; and once
 * is_released is set it lowers speed by the power, launches the body and arms a timed empty
 * explosion. bigpankOnCollision compares powers and writes killer names into ForceDestroyMe_By,
 * which the next FixedUpdate turns into _DestroyBigpankEffect on every peer, ending in
 * DestroybigPank. A loss from a stronger rival arrives through SendMeHowMuchPowerHaveToLose and
 * shrinks the plasma via CalculeNewBpScale, on the server directly and on clients through the
 * Bplosepower hook.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class plasma : NetworkBehaviour {

 	/// <summary>
 	/// Level 1 to 4 of this plasma; ReSetBigpankInfo and _DestroyBigpankEffect pick animator flags
 	/// from it, and any other value sets none.
 	/// </summary>
 	[SyncVar] public int SuPer;
	[SyncVar] public bool is_released;
	[SyncVar] public int plasma_power;
	[SyncVar] public bool is_plasma_fail;
	/// <summary>
	/// Id of the firing fighter; FixedUpdate builds the names p_&lt;id&gt;_charging and
	/// S_&lt;id&gt; from it, and 0 means not yet known.
	/// </summary>
	[SyncVar(hook = "on_change_bigpank_name")] public int My_id;
	/// <summary>
	/// Last power loss set by the server; its hook shrinks the plasma on clients.
	/// </summary>
	[SyncVar(hook = "on_change_server_Bplosepower")] public int Bplosepower;
	/// <summary>
	/// Target x scale; FixedUpdate eases toward it until a weak-power hit takes over the scaling.
	/// </summary>
	[SyncVar] public int PlasmaScale;
	public bool iSAlreadyInitial;
	public bool ActiveZoomOutAfterReleasePB;
	/// <summary>
	/// 1 to 4 picks the volume 1, 0.7, 0.5 or 0.25 in FixedUpdate; other values leave vol
	/// unchanged.
	/// </summary>
	public int SoundLevel;
	public bool SoundEffect;
    AudioSource source;
	private bool IsLocalplayerplasma;
	public AudioClip LoadingPlasmasound;
	public AudioClip ReleasegPlasmasound;
	public AudioClip ExplosedPlasma;

	private float volLowRange;
	private float volHighRange;
	private float vol;

	public float LeaveDelayToMakePosMatching;

	public GameObject my_player;

	public float bigpankspeed = 500f;
	public float bigpank_charging_targetScale_speed = 10f;
	GameObject player;
	private Animator bigpank_anim;
	private spawning spawning_cs;
	private playerInit PCM_Script;
	private Player_Contoller PC_Script;
    private camera_zoom camera_zoom_cs;

	private bool bigpank_name_id_alreadychanged;
	private bool col_with_myplayer_ignored;

	private int bigpank_scale;
	private int bigpank_scaleX;
	private float bigpank_scale_speed;

	private bool already_zoom_out;
	private bool _ChargingAlreadyRemoved;
	public int Rival_Power;

	private bool MoveToColPosition;
	private Vector3 MoveToColPosition_tergetPos;
	
	bool is_plasma_fail_aleardyDone;

	private bool is_bigpank_ColWithWeakPower;
	private Vector3 is_bigpank_ColWithWeakPower_TargetScale;
	private int plasma_power_beforeCol;

	/// <summary>
	/// Name of whatever destroyed this plasma, such as "b_3"; empty means still alive. FixedUpdate
	/// acts on it once.
	/// </summary>
	public string ForceDestroyMe_By;
	private bool ForceDestroyMe_alreadyDone;

	private bool gameObjectlayeralreadychanged;

	private bool KeepScalingBb_default=true;
	
	private bool DestroybigPank_alreadydone;

	private float is_bigpank_ColWithWeakPower_TargetScale_x;
	private float is_bigpank_ColWithWeakPower_TargetScale_y;

	/// <summary>
	/// Smallest size a weak-power hit may shrink each axis to; the sign is flipped to match a
	/// mirrored axis.
	/// </summary>
	private float is_bigpank_ColWithWeakPower_TargetScale_x_minValue;
	private float is_bigpank_ColWithWeakPower_TargetScale_y_minValue;

	bool Bp_PowerAlreadyAddedToBpScale;

	private GameSettings GameSettings_Cs;

	/// <summary>
	/// Seconds an exploding plasma keeps its layer before DisableThisObject moves it to 17;
	/// replaced from GameSettings in Awake.
	/// </summary>
	private float WhenBpexplosedCanHitDelay=0.01f;

	private float ForcsPlasmaSpeed;
	public bool MakeSound;


	private float Force_destroy_plasma_empty_after_delay;

	bool destroy_Plasma_empty_aleardyCalled;

	StoreDataForLocalPlayer StoreDataForLocalPlayerCs;

	void Awake ()
	{

		// Awake needs objects named data_provider and tagged PlasmaList_cvs, MainCamera and Player
		// to exist in the scene.
		GameSettings_Cs = GameObject.Find ("data_provider").GetComponent<GameSettings>();
		StoreDataForLocalPlayerCs = GameObject.Find ("data_provider").GetComponent<StoreDataForLocalPlayer>();
		source = GetComponent<AudioSource>();

		WhenBpexplosedCanHitDelay = GameSettings_Cs.WhenBpexplosedCanHitDelay;
		LeaveDelayToMakePosMatching = GameSettings_Cs.LeaveDelayToMakePosMatching;
		// The plasma lives under the PlasmaList_cvs object, the same list _DestroyBigpankEffect
		// searches as "PlasmaList_cvs/p_<id>".
		this.transform.parent = GameObject.FindGameObjectWithTag ("PlasmaList_cvs").transform;
		ActiveZoomOutAfterReleasePB = false;

		is_bigpank_ColWithWeakPower_TargetScale_x_minValue = 10f;
		is_bigpank_ColWithWeakPower_TargetScale_y_minValue = 10f;

		camera_zoom_cs = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<camera_zoom> ();
		player = GameObject.FindGameObjectWithTag ("Player");
		spawning_cs = player.GetComponent<spawning> ();
		PCM_Script = player.GetComponent<playerInit> ();
		PC_Script = player.GetComponent<Player_Contoller>();
		if (isClient) {
			gameObject.name = "no_name";
		}

		bigpank_anim = gameObject.GetComponent<Animator>();
		// The cast truncates toward zero, so a width of 12.8 starts as 12; FixedUpdate later adds
		// the power once.
		bigpank_scale = (int)transform.localScale.x;
	}
	
	void Start ()
	{
		SoundEffect = true;
		if (isServer) {
			// Lifetime cap of 100 seconds on each peer; a host, being both server and client,
			// schedules it twice with the same delay.
			Destroy (this.gameObject, 100 );
		}
		
		if (isClient) {
			Destroy (this.gameObject, 100 );
		}

		// Takes the synced width at once; FixedUpdate keeps easing toward PlasmaScale afterwards.
		gameObject.transform.localScale = new Vector2 (PlasmaScale ,transform.localScale.y);

		ForcsPlasmaSpeed = GameSettings_Cs.plasmaSpeed;
		Force_destroy_plasma_empty_after_delay = GameSettings_Cs.DestroyPlasmaEmptyAfterDelay;
	}
	
	void FixedUpdate ()
	{
		if (is_released && plasma_power < 1) {
			this.gameObject.transform.Find("Canvas/power").GetComponent<Text>().text = string.Empty;
		}
		
		
		if (SoundLevel == 1) { vol = 1; }
		if (SoundLevel == 2) { vol = 0.7f; }
		if (SoundLevel == 3) { vol = 0.5f; }
		if (SoundLevel == 4) { vol = 0.25f; }
		if (IsLocalplayerplasma) {
			vol = 1;
		}
		
		// While charging, if the fighter S_<id> can no longer be found, the plasma is marked
		// failed and shrinks away further down.
		if (gameObject.name.Contains("_charging") && My_id>0) {
			if (GameObject.Find("S_"+My_id) == null) {
				is_plasma_fail=true;
			}
		}
		
		// While charging the power shows even at 0; once the name has lost "_charging", a power
		// below 1 is shown as blank.
		if (!gameObject.name.Contains ("_charging") && plasma_power < 1) {
			this.gameObject.transform.Find ("Canvas/power").GetComponent<Text> ().text = string.Empty;
		} else {
			this.gameObject.transform.Find ("Canvas/power").GetComponent<Text> ().text = StaticFunctions.FormatNumber (plasma_power);
		}
		
		
		// A negative x scale mirrors child objects, so the label gets x = -1 to read the right way
		// round.
		if (gameObject.transform.localScale.x < 0f) {
			this.gameObject.transform.Find ("Canvas/power").localScale = new Vector3 (-1.0f, 1.0f, 1.0f);
		}
		
		
		// Runs once on clients after My_id syncs: with id 7 the object becomes "p_7_charging" and
		// links to fighter "S_7". The loading sound plays only for the local player's own plasma.
		if (isClient && My_id > 0 && !bigpank_name_id_alreadychanged) {
			gameObject.name = "p_" + My_id + "_charging";
			my_player = GameObject.Find ("S_" + My_id);
			
			if (StoreDataForLocalPlayerCs.LocalPlayerId>0 && My_id == StoreDataForLocalPlayerCs.LocalPlayerId) {
				IsLocalplayerplasma=true;
			}
			
			
			if (SoundEffect && IsLocalplayerplasma) {
				vol=0.5f;
				source.PlayOneShot(LoadingPlasmasound, vol);
			}
			
			bigpank_name_id_alreadychanged = true;
		}
		
		// Level setup waits for SuPer to sync and runs once, while the name still contains
		// "charging".
		if (!iSAlreadyInitial && SuPer > 0 && gameObject.name.Contains ("charging")) {
			iSAlreadyInitial = true;
			ReSetBigpankInfo ();
		}
		
		// Runs once my_player is known; when set by the block above, the name is p_<id>_charging,
		// which SetIgnoreCollision strips to the id.
		if (my_player != null && !col_with_myplayer_ignored) {
			SetIgnoreCollision ();
			
			col_with_myplayer_ignored = true;
		}
		
		
		
		if (is_released) {
			
			// First released step: layer 19, and stronger plasma flies slower, e.g. speed 500 with
			// power 120 gives 380, while power 600 gives 0 rather than a reversed speed.
			if (!gameObjectlayeralreadychanged) {
				gameObjectlayeralreadychanged=true;
				gameObject.layer =19;
				bigpankspeed = bigpankspeed - plasma_power;

					if (bigpankspeed <0) {bigpankspeed=0;}
			}
			
			// Only the server arms the timed empty explosion, and only once; clients see it
			// through the RPC.
			if (isServer && !destroy_Plasma_empty_aleardyCalled) {
				destroy_Plasma_empty_aleardyCalled = true;
				Init_destroy_Plasma_empty();
			}
		}
		
		if (is_released) {

			// Adds the power to the integer size once, e.g. 12 plus 30 gives 42.
			if (!Bp_PowerAlreadyAddedToBpScale) {
			bigpank_scale = bigpank_scale + plasma_power;
				Bp_PowerAlreadyAddedToBpScale = true;
			}
			
			// The server applies the velocity after LeaveDelayToMakePosMatching seconds; clients
			// apply it at once on every step.
			if (is_released) {
				if (isServer) {
					Invoke ("ShootPlasma", LeaveDelayToMakePosMatching);
				} else {
					ShootPlasma();	
				}
			} else {
				GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, 0);
			}
		}
		
		// The prefix of the killer's name picks the type code passed to _DestroyBigpankEffect: p_
		// is 1, b_ is 2, k_ is 3, S_ is 4, and anything else is 0. The rest of the name (a charging
		// rival's "_charging" and a knocked-out fighter's "_Disconnecting.." dropped) must parse as
		// an int. The effect runs through the RPC for clients and directly for this peer, and only
		// once.
		ForceDestroyMe_By = ForceDestroyMe_By.Replace("_charging", string.Empty).Replace("_Disconnecting..", string.Empty);
		if (ForceDestroyMe_By != string.Empty) {
			if (!ForceDestroyMe_alreadyDone) {
				
				if (ForceDestroyMe_By.Contains("p_")) {
					Rpc_DestroyBigpankEffect(int.Parse(ForceDestroyMe_By.Replace("p_",string.Empty)), 1, false);
					_DestroyBigpankEffect(int.Parse(ForceDestroyMe_By.Replace("p_",string.Empty)), 1, false);
				} else if (ForceDestroyMe_By.Contains("b_")) {
					Rpc_DestroyBigpankEffect(int.Parse(ForceDestroyMe_By.Replace("b_",string.Empty)), 2, false);
					_DestroyBigpankEffect(int.Parse(ForceDestroyMe_By.Replace("b_",string.Empty)), 2, false);
				} else if (ForceDestroyMe_By.Contains("k_")) {
					Rpc_DestroyBigpankEffect(int.Parse(ForceDestroyMe_By.Replace("k_",string.Empty)), 3, false);
					_DestroyBigpankEffect(int.Parse(ForceDestroyMe_By.Replace("k_",string.Empty)), 3, false);
				}  else if (ForceDestroyMe_By.Contains("S_")) {
					Rpc_DestroyBigpankEffect(int.Parse(ForceDestroyMe_By.Replace("S_",string.Empty)), 4, false);
					_DestroyBigpankEffect(int.Parse(ForceDestroyMe_By.Replace("S_",string.Empty)), 4, false);
				} else { 
					Rpc_DestroyBigpankEffect(0, 0, false);
					_DestroyBigpankEffect(0, 0, false);
				}
				ForceDestroyMe_alreadyDone=true;
			}
		}
		
		// Power never stays below 0 past this step.
		if (plasma_power < 1) {
			plasma_power=0;
		}
		
		// Once a weak-power hit has set a target, default scaling stops for good and the size
		// eases to that target at rate 5 per second.
		if (is_bigpank_ColWithWeakPower) {
			
			KeepScalingBb_default = false;
			gameObject.transform.localScale = Vector3.Lerp (gameObject.transform.localScale, is_bigpank_ColWithWeakPower_TargetScale, 5 * Time.deltaTime);
		}
		
		// A failed plasma shrinks to zero, drops to layer 17, which bigpankOnCollision skips, and
		// is destroyed after 1 second; the setup runs once.
		if (is_plasma_fail) {
			gameObject.transform.localScale = Vector3.Lerp (gameObject.transform.localScale, new Vector3(0f, 0f, 11f	), bigpank_charging_targetScale_speed * Time.deltaTime);
			
			if (!is_plasma_fail_aleardyDone) {
				gameObject.layer = 17;
				Invoke("DestroyFailerbigPank",1);
				is_plasma_fail_aleardyDone=true;
			}
		}
		
		// After failing, the movement, renaming, zoom and default scaling below no longer run.
		if (is_plasma_fail_aleardyDone) {
			return;
		}
		
		
		// Set when a fighter destroyed it; slides toward the fighter's x at rate 7 per second.
		if(MoveToColPosition) {
			gameObject.transform.position = Vector3.Lerp (gameObject.transform.position, MoveToColPosition_tergetPos, 7 * Time.deltaTime);
		}
		
		if (is_released) {
			
			// Keeps copying the power while the stored value is below 1, so it holds the first
			// nonzero power seen after release.
			if (plasma_power_beforeCol < 1) {
				plasma_power_beforeCol=plasma_power;
			}
			
			// "p_7_charging" becomes "p_7" once; that is the name rivals store as killer and the
			// one the collision filter uses.
			if (!_ChargingAlreadyRemoved && gameObject.name.Contains("_charging")) {
				gameObject.name=gameObject.name.Replace("_charging", string.Empty);
				_ChargingAlreadyRemoved=true;
			}
			
			// Zooms out once per plasma, only when enabled and only if the Player-tagged object is
			// the local player; the previous zoom mode is saved first.
			if (ActiveZoomOutAfterReleasePB && !already_zoom_out && player.GetComponent<NetworkIdentity>().isLocalPlayer) {
				camera_zoom_cs.old_zoom_mode = camera_zoom_cs.zoom_mode;
				camera_zoom_cs.zoom_mode = 4;
				camera_zoom_cs.move_cam_in_out("out","code");
				
				already_zoom_out = true;
			}
		}
		
		// Eases the width to PlasmaScale at rate 3 per second and keeps the height; this stops
		// once a weak-power hit has begun.
		if (KeepScalingBb_default) {
			gameObject.transform.localScale = Vector2.Lerp (gameObject.transform.localScale, new Vector2 (PlasmaScale , transform.localScale.y), 3 * Time.deltaTime);
		}
	}
	
	/// <summary>
	/// Target of the server's timer: explodes as empty with no killer, on clients through the RPC
	/// and here directly.
	/// </summary>
	void destroy_Plasma_empty() {

		Rpc_DestroyBigpankEffect(0, 0, true);
		_DestroyBigpankEffect(0, 0, true);
		
	}
	
	/// <summary>
	/// With the name p_7_charging the id is 7, so the colliders of my_player's Canvas/front_7,
	/// Canvas/back_7 and Canvas/listning_7 stop touching this plasma. All three parts must exist
	/// under my_player.
	/// </summary>
	void SetIgnoreCollision() {
		Physics2D.IgnoreCollision (my_player.transform.Find ("Canvas/front_"+gameObject.name.Replace("p_",string.Empty).Replace("_charging",string.Empty)).GetComponent<Collider2D> (), GetComponent<Collider2D>(), true);
		Physics2D.IgnoreCollision (my_player.transform.Find ("Canvas/back_"+gameObject.name.Replace("p_",string.Empty).Replace("_charging",string.Empty)).GetComponent<Collider2D> (), GetComponent<Collider2D>(), true);
		Physics2D.IgnoreCollision (my_player.transform.Find ("Canvas/listning_"+gameObject.name.Replace("p_",string.Empty).Replace("_charging",string.Empty)).GetComponent<Collider2D> (), GetComponent<Collider2D>(), true);
	}
	
	public void on_change_bigpank_name (int bigpank_name_id) {
		if (isServer) {
			return;
		}
		if (bigpank_name_id > 0) {
		}
	}
	
	
	void OnCollisionStay2D(Collision2D col) {
		
		// Removes every "p" from its own name, so "p_7" becomes "_7". Any object whose name
		// contains that text followed by "_" or the end of the name is skipped, which includes
		// "S_7" and the owner's parts but not "S_71".
		if ((col.gameObject.name + "_").Contains(gameObject.name.Replace("p",string.Empty) + "_")) {
			return;
		}
		
		bigpankOnCollision(col);
	}
	
	void OnCollisionEnter2D(Collision2D col) {
		
		// Same owner filter as OnCollisionStay2D, so both first contact and ongoing contact reach
		// bigpankOnCollision.
		if ((col.gameObject.name + "_").Contains(gameObject.name.Replace("p",string.Empty) + "_")) {
			return;
		}
		
		bigpankOnCollision(col);
	}
	
	public void on_change_server_Bplosepower (int Bplosepower_newVal) {
		if (isServer) {
			return;
		}
		// Does its work on clients only; the server computes the same target in
		// SendMeHowMuchPowerHaveToLose.
		is_bigpank_ColWithWeakPower_TargetScale = CalculeNewBpScale(Bplosepower_newVal);
	}
	
	/// <summary>
	/// Shrinks each axis toward zero by the loss while keeping its sign, truncates to int, and
	/// keeps each magnitude at least 10, with z fixed at 11. E.g. scale (60, 40) losing 45 gives
	/// (15, -5), and y is raised to 10, giving (15, 10, 11). It also flags the weak-power scaling
	/// for FixedUpdate.
	/// </summary>
	Vector3 CalculeNewBpScale(int Lose) {
		


		int Lose_y = Lose;
		int Lose_x = Lose;

		
		// On a mirrored axis the loss is negated, so x = -60 losing 30 gives -60 - (-30) = -30.
		if (gameObject.transform.localScale.x < 0f) {
			
			Lose_x = Lose_x * -1;
			is_bigpank_ColWithWeakPower_TargetScale_x = is_bigpank_ColWithWeakPower_TargetScale_x * -1f;
			
		}
		
		if (gameObject.transform.localScale.y < 0f) {
			Lose_y = Lose_y * -1;
			is_bigpank_ColWithWeakPower_TargetScale_y_minValue = is_bigpank_ColWithWeakPower_TargetScale_y_minValue * -1f;
		}
		
		is_bigpank_ColWithWeakPower_TargetScale_x = (int)(gameObject.transform.localScale.x - Lose_x);
		is_bigpank_ColWithWeakPower_TargetScale_y = (int)(gameObject.transform.localScale.y - Lose_y);


		if (gameObject.transform.localScale.x < 0f && is_bigpank_ColWithWeakPower_TargetScale_x_minValue > 0f) {
			is_bigpank_ColWithWeakPower_TargetScale_x_minValue = is_bigpank_ColWithWeakPower_TargetScale_x_minValue * -1f;
		}
		
		if (gameObject.transform.localScale.y < 0f && is_bigpank_ColWithWeakPower_TargetScale_y_minValue > 0f) {
			is_bigpank_ColWithWeakPower_TargetScale_y_minValue = is_bigpank_ColWithWeakPower_TargetScale_y_minValue * -1f;
		}
		// On a mirrored axis the test compares magnitudes: a target of -5 gives 5 < 10, so it
		// becomes -10. A loss bigger than the size crosses zero, e.g. -5 losing 30 gives 25, and
		// -25 < 10 also clamps it to -10.
		if (gameObject.transform.localScale.x < 0f) {
			if ( is_bigpank_ColWithWeakPower_TargetScale_x * -1f < is_bigpank_ColWithWeakPower_TargetScale_x_minValue * -1f) {
				is_bigpank_ColWithWeakPower_TargetScale_x = is_bigpank_ColWithWeakPower_TargetScale_x_minValue;
			}
		}else if (is_bigpank_ColWithWeakPower_TargetScale_x < is_bigpank_ColWithWeakPower_TargetScale_x_minValue) {
			is_bigpank_ColWithWeakPower_TargetScale_x = is_bigpank_ColWithWeakPower_TargetScale_x_minValue ;
		}
		
		if (gameObject.transform.localScale.y < 0f) {
			if ( is_bigpank_ColWithWeakPower_TargetScale_y * -1f < is_bigpank_ColWithWeakPower_TargetScale_y_minValue * -1f) {
				is_bigpank_ColWithWeakPower_TargetScale_y = is_bigpank_ColWithWeakPower_TargetScale_y_minValue;
			}
		}else if (is_bigpank_ColWithWeakPower_TargetScale_y < is_bigpank_ColWithWeakPower_TargetScale_y_minValue) {
			is_bigpank_ColWithWeakPower_TargetScale_y = is_bigpank_ColWithWeakPower_TargetScale_y_minValue ;
		}
		
		
		is_bigpank_ColWithWeakPower = true;
		
		return new Vector3(is_bigpank_ColWithWeakPower_TargetScale_x, is_bigpank_ColWithWeakPower_TargetScale_y , 11f);
	}
	
	
	/// <summary>
	/// Server only. A loss of 0, sent by a rival already at 0 power, changes nothing. If the loss
	/// would leave less than 1 power, the power becomes 0 and nothing is synced or resized.
	/// Otherwise, for example, power 100 losing 30 leaves 70, and Bplosepower = 30 reaches clients
	/// through its hook.
	/// </summary>
	public void SendMeHowMuchPowerHaveToLose (int Lose) {
		if (!isServer) { return;}

		if (Lose < 1) { return;}
		
		if (plasma_power - Lose < 1) {
			plasma_power=0;
			return;
		}
		
		Bplosepower 		= Lose;
		// Its dirty bit (32) is set even when the loss repeats, so that clients get every loss.
		SetDirtyBit(32u);
		plasma_power 	= plasma_power - Lose;
		// The Bplosepower hook returns at once on the server, so the server sets its own shrink
		// target here.
		is_bigpank_ColWithWeakPower_TargetScale = CalculeNewBpScale(Lose);
	}
	
	
	/// <summary>
	/// Plays the explosion on this peer. destroyedBy_object is the type code chosen in FixedUpdate,
	/// and 0 for the timed empty explosion. Any code above 0 moves this plasma to layer 17 only
	/// after WhenBpexplosedCanHitDelay, so it can still hit for that moment.
	/// </summary>
	void _DestroyBigpankEffect (int destroyedBy_id, int destroyedBy_object, bool is_empty) {

		string destroyed_by_game_object_name=string.Empty;
		string list_name=string.Empty;
		
		if (destroyedBy_object > 0) {

			
			if (destroyedBy_object == 4) {
				destroyed_by_game_object_name = "S_" + destroyedBy_id;
				list_name = "SaiyanList_cvs/";
			}
			
			if (destroyedBy_object == 1) {
				destroyed_by_game_object_name = "p_" + destroyedBy_id;
				list_name = "PlasmaList_cvs/";
			}
			if (destroyedBy_object == 2) {
				destroyed_by_game_object_name = "b_" + destroyedBy_id;
				list_name = "BigpankList_cvs/";
			}
			if (destroyedBy_object == 3) {
				destroyed_by_game_object_name = "k_" + destroyedBy_id;
			}

			Invoke("DisableThisObject", WhenBpexplosedCanHitDelay);

		}
		
		// Only a fighter killer freezes the plasma: is_released is cleared so ShootPlasma stops,
		// the body is frozen, and it slides to the fighter's x under SaiyanList_cvs while keeping
		// its own y, with z 11.
		if (GameObject.Find (destroyed_by_game_object_name) != null) {
			
			if (destroyed_by_game_object_name.Contains("S_")) {
				
				MoveToColPosition = true;
				is_released=false;
				GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, 0);
				GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
				MoveToColPosition_tergetPos = new Vector3(GameObject.Find (list_name+destroyed_by_game_object_name).transform.position.x,gameObject.transform.position.y,11);
			}
		}
		
		
		
		
		// Clears the charging flag of level SuPer and starts the empty or full explosion; a full
		// one also grows the plasma by 1.3, e.g. width 20 becomes 26.
		if (SuPer == 1) {
			bigpank_anim.SetBool ("is_S1", false);
			if (is_empty) {
				bigpank_anim.SetBool ("is_explosed_empty_S1", true);
			} else {
				bigpank_anim.SetBool ("is_explosed_S1", true);
				transform.localScale = transform.localScale * 1.3f;
			}
			
		}
		if (SuPer == 2) {
			bigpank_anim.SetBool ("is_S2", false);
			if (is_empty) {
				bigpank_anim.SetBool ("is_explosed_empty_S2", true);
			} else {
				bigpank_anim.SetBool ("is_explosed_S2", true);
				transform.localScale = transform.localScale * 1.3f;
			}
			
		}
		if (SuPer == 3) {
			bigpank_anim.SetBool ("is_S3", false);
			if (is_empty) {
				bigpank_anim.SetBool ("is_explosed_empty_S3", true);
			} else {
				bigpank_anim.SetBool ("is_explosed_S3", true);
				transform.localScale = transform.localScale * 1.3f;
			}
			
		}
		
		if (SuPer == 4) {
			bigpank_anim.SetBool ("is_S4", false);
			if (is_empty) {
				bigpank_anim.SetBool ("is_explosed_empty_S4", true);
			} else {
				bigpank_anim.SetBool ("is_explosed_S4", true);
				transform.localScale = transform.localScale * 1.3f;
			}
			
		}
		
		
		
		// Sound plays only when the plasma did not fail, and only for plasma flagged MakeSound or
		// fired by the local player, at the volume FixedUpdate last set.
		if (SoundEffect) {
			if(!is_plasma_fail){
				if (MakeSound || IsLocalplayerplasma) {
					
					source.PlayOneShot (ExplosedPlasma, vol);
				}
				
			}
		}
		
		
		DestroybigPank ();
	}
	
	void DisableThisObject() {
		gameObject.layer = 17;
	}
	
	/// <summary>
	/// Runs _DestroyBigpankEffect on every client; callers also call it directly, and
	/// DestroybigPank's guard keeps the renaming and destroy timers to once per peer.
	/// </summary>
	[ClientRpc]
	void Rpc_DestroyBigpankEffect (int destroyedBy_id, int destroyedBy_object, bool is_empty) {
		
		_DestroyBigpankEffect (destroyedBy_id,  destroyedBy_object,  is_empty);
	}
	
	/// <summary>
	/// Decides collisions on the server only. Objects on layer 17 or with Clone or Destroyed in
	/// their name, on either side, are ignored. Against another power object the stronger one keeps
	/// going: with this at 100 and a rival at 150, the rival loses 100 and keeps 50, while this
	/// drops to 0 and names the rival as killer. Equal powers name each other, so both explode.
	/// </summary>
	void bigpankOnCollision (Collision2D col) {
		
		if (!isServer) {
			return;
		}

		if (col.gameObject.layer == 17 || col.gameObject.name.Contains("Clone") || col.gameObject.name.Contains("Destroyed")) {
			return;
		}
		
		if (gameObject.layer == 17 || gameObject.name.Contains("Clone") || gameObject.name.Contains("Destroyed")) {
			return;
		}
		
		
		if (col.gameObject.name.Contains("b_")) {
			Rival_Power = col.gameObject.GetComponent<bigpank> ().bigpank_power;
			
			if (Rival_Power == plasma_power) {
				col.gameObject.GetComponent<bigpank> ().ForceDestroyMe_By = gameObject.name;
				ForceDestroyMe_By = col.gameObject.name;
			}
			
			if (Rival_Power > plasma_power) {

				col.gameObject.GetComponent<bigpank> ().SendMeHowMuchPowerHaveToLose (plasma_power);
				plasma_power=0;
				ForceDestroyMe_By = col.gameObject.name;
			}
			return;
		}
		
		if (col.gameObject.name.Contains("p_")) {
			// Against another plasma, the weaker side handles the hit in its own handler, so the
			// stronger one does nothing here.
			Rival_Power = col.gameObject.GetComponent<plasma> ().plasma_power;
			
			if (Rival_Power == plasma_power) {
				col.gameObject.GetComponent<plasma> ().ForceDestroyMe_By = gameObject.name;
				ForceDestroyMe_By = col.gameObject.name;
			}
			
			if (Rival_Power > plasma_power) {
				col.gameObject.GetComponent<plasma> ().SendMeHowMuchPowerHaveToLose (plasma_power);
				plasma_power=0;
				ForceDestroyMe_By = col.gameObject.name;
			}
			return;
		}
		
		if (col.gameObject.name.Contains("k_")) {
			// Kamiha power counts ten times, so 12 compares as 120 plasma power.
			Rival_Power = col.gameObject.GetComponent<kamiha> ().kamiha_power;
			Rival_Power = Rival_Power * 10;
			
			if (Rival_Power == plasma_power) {
				col.gameObject.GetComponent<kamiha> ().ForceDestroyMe_By = gameObject.name;
				ForceDestroyMe_By = col.gameObject.name;
			}
			
			
			// A weaker kamiha only stops growing; this plasma keeps its power.
			if (Rival_Power < plasma_power) {
				col.gameObject.GetComponent<kamiha> ().Stopgrowing=true;
			}

			if (Rival_Power > plasma_power) {
				col.gameObject.GetComponent<kamiha> ().SendMeHowMuchPowerHaveToLose (plasma_power);
				plasma_power=0;
				ForceDestroyMe_By = col.gameObject.name;
			}
			return;
		}
		
		
		// Fighter parts named front or back record the id of the last plasma that touched them.
		if (col.gameObject.name.Contains("front") || col.gameObject.name.Contains("back")) {

			col.gameObject.GetComponent<Player_> ().LastPlasmaColWithMe = My_id;
		}
		
		// A charging or failed plasma passes through anything else; a released one is destroyed by
		// it, with that object's name as killer.
		if (!is_released) {
			return;
		}
		
		if (is_plasma_fail) {
			return;
		}
		
		
		ForceDestroyMe_By = col.gameObject.name;
		
		
		
	}
	
	/// <summary>
	/// Runs once: moves to layer 17 and adds the Destroyed_ prefix, both of which
	/// bigpankOnCollision skips, then removes the object after 3 seconds on the server and 1 second
	/// on clients.
	/// </summary>
	void DestroybigPank () {

		if (DestroybigPank_alreadydone) {
			return;
		}
		
		DestroybigPank_alreadydone = true;

		gameObject.layer = 17;
	
		if (!gameObject.name.Contains("Destroyed_")) {
			gameObject.name = "Destroyed_" + gameObject.name;
		}
		
		if (isServer) {
			Destroy (this.gameObject, 3);
		}
		
		if (isClient) {
			Destroy (this.gameObject, 1);
		}
		
		
	}
	
	/// <summary>
	/// Removes a failed plasma at once on each peer that runs it.
	/// </summary>
	void DestroyFailerbigPank () {
		
		if (isServer) {
			Destroy (this.gameObject );
		}
		
		if (isClient) {
			Destroy (this.gameObject);
		}
	}
	
	/// <summary>
	/// Sets the animator's level flag and bigpank_scale_speed for SuPer 1 to 4.
	/// </summary>
	public void ReSetBigpankInfo () {
		if (SuPer == 1) {
			bigpank_anim.SetBool ("is_S1", true);
			bigpankspeed = 1200f;
			bigpank_scale_speed = 0.5f;
		}
		
		if (SuPer == 2) {
			bigpank_anim.SetBool ("is_S2", true);
			bigpankspeed = 450f;
			bigpank_scale_speed = 0.6f;
		}
		
		if (SuPer == 3) {
			bigpank_anim.SetBool ("is_S3", true);
			bigpankspeed = 400f;
			bigpank_scale_speed = 0.8f;
		}
		if (SuPer == 4) {
			bigpank_anim.SetBool ("is_S4", true);
			bigpankspeed = 350f;
			bigpank_scale_speed = 1f;
		}

		// Whatever the level, the speed ends as GameSettings.plasmaSpeed, read in Start;
		// FixedUpdate then lowers it by the power on release.
		bigpankspeed = ForcsPlasmaSpeed;
	}
	
	/// <summary>
	/// Called by the server from FixedUpdate: schedules the empty explosion after
	/// DestroyPlasmaEmptyAfterDelay seconds.
	/// </summary>
	void Init_destroy_Plasma_empty () {

			Invoke("destroy_Plasma_empty", Force_destroy_plasma_empty_after_delay);
	}
	
	/// <summary>
	/// Launches only while released: a width above 1 flies right at bigpankspeed, and anything
	/// else, mirrored plasma included, flies left. The vertical velocity is kept.
	/// </summary>
	void ShootPlasma () {
		
		if (!is_released) {return;}
		
		if (gameObject.transform.localScale.x > 1f) {
			GetComponent<Rigidbody2D> ().velocity = new Vector2(bigpankspeed, GetComponent<Rigidbody2D> ().velocity.y);
		} else {
			GetComponent<Rigidbody2D> ().velocity = new Vector2(-bigpankspeed, GetComponent<Rigidbody2D> ().velocity.y);
		}
	}

	/// <summary>
	/// Setting through this property marks dirty bit 8, so the new value is sent to clients.
	/// </summary>
	public bool Networkis_plasma_fail
	{
		get
		{
			return is_plasma_fail;
		}
		set
		{
			uint dirtyBit = 8u;
			SetSyncVar<bool>(value, ref is_plasma_fail, dirtyBit);
		}
	}
}
