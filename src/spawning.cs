using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Runtime.InteropServices;


/// <summary>
/// The player's attack, energy and transformation controller. The local player reads the attack
/// buttons and asks the server through commands; the server charges, creates and releases the
/// attacks (bigpank, plasma, kamiha), runs the X attack, and switches the super form.
/// Attack kinds (charged_for): 1 bigpank (A), 2 plasma (B), 3 kamiha (Y), 4 X attack (X), 5 power
/// charge (Charge); 0 means nothing is being charged.
/// </summary>
public class spawning : NetworkBehaviour {

// The account values arrive from playerInit once the profile is ready. Energy is what is left of
// the account energy, LoadedPower is the power bar spent by the attacks.
[SyncVar]
public int GlobalId;

[SyncVar]
public int InitEnergy;

[SyncVar]
public int Energy;

[SyncVar]
public int LoadedPower;

[SyncVar]
public int LoadedPowerMaxBar;

[SyncVar]
public bool PlayerIsReady;

[SyncVar]
public bool can_attack;

// 1 to 4. The hook loads the matching animator controller on every peer.
[SyncVar (hook = "on_change_SuPer")]
public int SuPer = 1;

[SyncVar]
public int charged_for;

// The charge of the attack in progress. For a kamiha it is drained while the beam lives, and the
// beam ends when it is empty.
[SyncVar]
public int Power_Charge;

// Extended level of a fighter in form 4: one level for each ExtendedBigPankEachBall balls, up to
// MaxExtendedBigPank. The attacks created in form 4 carry it.
public int Extended;

// The X attack lunges forward for this many seconds.
public float XAttackDuration = 0.2f;

// kamiha_power is the charge divided by this, which matches the clash scales used against it
// (x8 against a bigpank, x10 against a plasma).
public int KamihaPowerDivider = 10;

public Color32 ExtendedPlayerHighLight = new Color32(255, 215, 0, 255);
Color32 DefaultPlayerHighLight = new Color32(255, 255, 255, 255);
bool ExtendedHighLightOn;

GameSettings GameSettings_Cs;
Animator anim;
Player_ Player_Cs;
Player_Contoller Player_Contoller_Cs;
playerInit playerInit_Cs;
X_Attack X_Attack_Cs;
buttonevents btn_Script;
TransformationsController TransformationsController_Cs;
Text PowerText;

// Server side state of the attack in progress.
bool AttackReleased;
GameObject ChargingObject;
GameObject CurrentKamiha;
int PlasmaDefaultScale;
float XAttackEndAt;

// Local player: which attack buttons already sent their start command.
bool[] AttackBtnDown = new bool[6];


	/// <summary>
	/// Read lazily, because X_Attack on a child reads it in its own Awake.
	/// </summary>
	public GameSettings GameSettingsCs {
		get {
			if (GameSettings_Cs == null) {
				GameSettings_Cs = GameObject.Find ("data_provider").GetComponent<GameSettings> ();
			}
			return GameSettings_Cs;
		}
	}

	void Awake(){
		anim = gameObject.GetComponent<Animator> ();
		Player_Cs = gameObject.GetComponent<Player_> ();
		Player_Contoller_Cs = gameObject.GetComponent<Player_Contoller> ();
		playerInit_Cs = gameObject.GetComponent<playerInit> ();
		X_Attack_Cs = transform.Find ("Canvas/X_Attack").GetComponent<X_Attack> ();
		PowerText = transform.Find ("Canvas/Ui/plasma_charge_left/plasma_charge_txt").GetComponent<Text> ();
	}

	void Start(){
		btn_Script = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<buttonevents> ();
		TransformationsController_Cs = GameObject.Find ("Canvas/Controllers/controle_center").GetComponent<TransformationsController> ();
	}

	void Update(){
		// Every peer shows the fighter's power bar value over its head.
		if (PowerText.text != string.Empty + LoadedPower) {
			PowerText.text = string.Empty + LoadedPower;
		}
		if (isClient && isLocalPlayer) {
			ReadAttackButtons ();
			SetCanUseSuper ();
		}
	}

	void FixedUpdate(){
		if (!isServer) return;
		if (charged_for == 0) return;

		if (charged_for == 5) {
			ChargeLoadedPower ();
			return;
		}

		if (charged_for == 4) {
			if (AttackReleased) XAttackProcess ();
			return;
		}

		if (charged_for == 3 && AttackReleased) {
			KamihaProcess ();
			return;
		}

		ChargeAttackPower ();
	}

	int MyPlayerId(){
		return playerInit_Cs.MyPlayerId;
	}

	// The facing side is the sign of the x scale: 1 right, -1 left.
	float Facing(){
		if (transform.localScale.x < 0) return -1f;
		return 1f;
	}

	#region local player input

	/// <summary>
	/// The buttons' press sets holding and their release sets clicked. A press starts the attack on
	/// the server, a release fires it. A release without a start (a tap) does both. Each clicked
	/// flag is cleared here once read.
	/// </summary>
	void ReadAttackButtons(){
		int MyId = MyPlayerId ();
		bool CanRead = PlayerIsReady && MyId > 0 && gameObject.name == "S_" + MyId && !Player_Cs.is_playerdie;

		ReadAttackButton (5, btn_Script.is_Charge_btn_holding, ref btn_Script.is_Charge_btn_clicked, CanRead, MyId);
		ReadAttackButton (1, btn_Script.is_A_btn_holding, ref btn_Script.is_A_btn_clicked, CanRead, MyId);
		ReadAttackButton (2, btn_Script.is_B_btn_holding, ref btn_Script.is_B_btn_clicked, CanRead, MyId);
		ReadAttackButton (3, btn_Script.is_Y_btn_holding, ref btn_Script.is_Y_btn_clicked, CanRead, MyId);
		ReadAttackButton (4, btn_Script.is_X_btn_holding, ref btn_Script.is_X_btn_clicked, CanRead, MyId);
	}

	void ReadAttackButton(int ChargeFor, bool holding, ref bool clicked, bool CanRead, int MyId){
		if (!CanRead) {
			clicked = false;
			AttackBtnDown[ChargeFor] = false;
			return;
		}

		// A new attack starts only while the fighter stands free and nothing else is charged.
		bool CanStart = can_attack && charged_for == 0;

		if (holding && !AttackBtnDown[ChargeFor] && CanStart) {
			AttackBtnDown[ChargeFor] = true;
			CallCmd_StartCharging (ChargeFor, MyId);
		}

		if (clicked) {
			clicked = false;
			if (!AttackBtnDown[ChargeFor]) {
				if (!CanStart) return;
				CallCmd_StartCharging (ChargeFor, MyId);
			}
			AttackBtnDown[ChargeFor] = false;
			CallCmd_ReleaseCharge (ChargeFor, MyId);
		}
	}

	/// <summary>
	/// Form n is offered while n is within CurrentMaxSuper and the power bar holds its required
	/// power. The server checks the same when asked.
	/// </summary>
	void SetCanUseSuper(){
		TransformationsController_Cs.CanUseSuper_1 = CanUseSuper (1);
		TransformationsController_Cs.CanUseSuper_2 = CanUseSuper (2);
		TransformationsController_Cs.CanUseSuper_3 = CanUseSuper (3);
		TransformationsController_Cs.CanUseSuper_4 = CanUseSuper (4);
	}

	bool CanUseSuper(int SuperNum){
		if (SuperNum < 1 || SuperNum > GameSettingsCs.CurrentMaxSuper) return false;
		return LoadedPower >= RequiredPower (SuperNum);
	}

	int RequiredPower(int SuperNum){
		if (SuperNum == 1) return GameSettingsCs.S1_RequiredPower;
		if (SuperNum == 2) return GameSettingsCs.S2_RequiredPower;
		if (SuperNum == 3) return GameSettingsCs.S3_RequiredPower;
		return GameSettingsCs.S4_RequiredPower;
	}

	#endregion

	#region server: attacks

	/// <summary>
	/// Starts charging an attack kind. Bigpank and plasma appear at once and charge in place; the
	/// kamiha beam appears at release. The fighter cannot move or start anything else meanwhile.
	/// </summary>
	[Command]
	void Cmd_StartCharging(int ChargeFor, int PlayerId){
		if (this.gameObject.name != "S_" + PlayerId) return;
		if (!PlayerIsReady || !can_attack || charged_for != 0) return;
		if (Player_Cs.is_playerdie || Player_Contoller_Cs.player_is_hit_now) return;

		// Only one object of each kind per fighter at a time.
		if (ChargeFor == 1 && (GameObject.Find ("b_" + PlayerId) != null || GameObject.Find ("b_" + PlayerId + "_charging") != null)) return;
		if (ChargeFor == 2 && (GameObject.Find ("p_" + PlayerId) != null || GameObject.Find ("p_" + PlayerId + "_charging") != null)) return;
		if (ChargeFor == 3 && GameObject.Find ("k_" + PlayerId) != null) return;

		NetworkPower_Charge = 0;
		AttackReleased = false;

		if (ChargeFor == 1) ChargingObject = CreateBigpank (PlayerId);
		if (ChargeFor == 2) ChargingObject = CreatePlasma (PlayerId);

		Networkcharged_for = ChargeFor;
		DisablePlayerActions ("all");

		if (ChargeFor == 3) {
			CallRpc_LoadingandShootkamihaAnimation (1);
		} else {
			CallRpc_AttackAnimation (ChargeFor, 1);
		}
	}

	/// <summary>
	/// Fires the attack being charged, toward the facing side. Below the minimum charge (when
	/// ActiveMinCharge) a bigpank or plasma fails and a kamiha is not fired; the charge is lost.
	/// </summary>
	[Command]
	void Cmd_ReleaseCharge(int ChargeFor, int PlayerId){
		if (this.gameObject.name != "S_" + PlayerId) return;
		if (charged_for != ChargeFor || AttackReleased) return;

		if (ChargeFor == 5) {
			EndAttack ();
		}
		if (ChargeFor == 1) {
			ReleaseBigpank ();
		}
		if (ChargeFor == 2) {
			ReleasePlasma ();
		}
		if (ChargeFor == 3) {
			ReleaseKamiha ();
		}
		if (ChargeFor == 4) {
			ReleaseXAttack ();
		}
	}

	// Holding Charge moves energy into the power bar, one unit per physics step, until the bar is
	// full (LoadedPowerMaxBar - 1) or the energy is gone.
	void ChargeLoadedPower(){
		if (Energy > 0 && LoadedPower < LoadedPowerMaxBar - 1) {
			NetworkEnergy = Energy - 1;
			NetworkLoadedPower = LoadedPower + 1;
		}
	}

	/// <summary>
	/// The charge grows one unit per physics step, taken from the power bar, up to SuPer x
	/// default_Max_Charge. With both the bar and the energy empty it still grows for free up to
	/// LimitChargeValueWhenPowerAndEnergyEmpty.
	/// </summary>
	void ChargeAttackPower(){
		int MaxCharge = SuPer * GameSettingsCs.default_Max_Charge;
		if (Power_Charge < MaxCharge) {
			if (LoadedPower > 0) {
				NetworkLoadedPower = LoadedPower - 1;
				NetworkPower_Charge = Power_Charge + 1;
			} else if (Energy < 1 && Power_Charge < GameSettingsCs.LimitChargeValueWhenPowerAndEnergyEmpty) {
				NetworkPower_Charge = Power_Charge + 1;
			}
		}

		if (ChargingObject == null) return;

		if (charged_for == 1) {
			ChargingObject.GetComponent<bigpank> ().bigpank_power = Power_Charge;
		}
		if (charged_for == 2) {
			plasma plasma_cs = ChargingObject.GetComponent<plasma> ();
			plasma_cs.plasma_power = Power_Charge;
			plasma_cs.PlasmaScale = PlasmaScaleFor (Power_Charge);
		}
	}

	// The plasma width is its prefab width plus its power, signed by the facing side.
	int PlasmaScaleFor(int Power){
		return (int)Facing () * (PlasmaDefaultScale + Power);
	}

	int KamihaPower(int Charge){
		int KPower = Charge / KamihaPowerDivider;
		if (KPower < 1 && Charge > 0) KPower = 1;
		return KPower;
	}

	/// <summary>
	/// Makes an attack object from the network manager's spawnable prefab of that name, at the
	/// fighter, named for its owner and turned to the facing side.
	/// </summary>
	GameObject CreateAttackObject(string PrefabName, string ObjName){
		GameObject prefab = null;
		foreach (GameObject p in NetworkManager.singleton.spawnPrefabs) {
			if (p.name == PrefabName) prefab = p;
		}

		GameObject obj = Instantiate (prefab, transform.position, prefab.transform.rotation);
		obj.name = ObjName;
		obj.transform.localScale = new Vector3 (Facing () * Mathf.Abs (obj.transform.localScale.x), obj.transform.localScale.y, obj.transform.localScale.z);
		return obj;
	}

	// The owner's own colliders never hit its attacks.
	void IgnoreOwnerCollision(Collider2D AttackCollider){
		foreach (Collider2D own in GetComponents<Collider2D> ()) {
			Physics2D.IgnoreCollision (own, AttackCollider, true);
		}
	}

	// My_id, SuPer and the owner are set before the spawn, so clients get them in the spawn state.
	GameObject CreateBigpank(int PlayerId){
		GameObject bp = CreateAttackObject ("bigpank", "b_" + PlayerId + "_charging");
		bigpank bigpank_cs = bp.GetComponent<bigpank> ();
		bigpank_cs.my_player = gameObject;
		bigpank_cs.My_id = PlayerId;
		bigpank_cs.SuPer = SuPer;
		IgnoreOwnerCollision (bp.GetComponent<Collider2D> ());
		NetworkServer.Spawn (bp);
		return bp;
	}

	// plasma's My_id hook does not assign the field, so My_id must be in the spawn state.
	GameObject CreatePlasma(int PlayerId){
		GameObject p = CreateAttackObject ("plasma", "p_" + PlayerId + "_charging");
		PlasmaDefaultScale = (int)Mathf.Abs (p.transform.localScale.x);
		plasma plasma_cs = p.GetComponent<plasma> ();
		plasma_cs.my_player = gameObject;
		plasma_cs.My_id = PlayerId;
		plasma_cs.SuPer = SuPer;
		plasma_cs.PlasmaScale = PlasmaScaleFor (0);
		IgnoreOwnerCollision (p.GetComponent<Collider2D> ());
		NetworkServer.Spawn (p);
		return p;
	}

	void ReleaseBigpank(){
		if (ChargingObject != null) {
			bigpank bigpank_cs = ChargingObject.GetComponent<bigpank> ();
			if (GameSettingsCs.ActiveMinCharge && Power_Charge < GameSettingsCs.MInHargeToReleaseBigpank) {
				bigpank_cs.Networkis_bigpank_fail = true;
			} else {
				bigpank_cs.bigpank_power = Power_Charge;
				bigpank_cs.Extended = Extended;
				bigpank_cs.is_released = true;
			}
		}
		EndAttack ();
	}

	void ReleasePlasma(){
		if (ChargingObject != null) {
			plasma plasma_cs = ChargingObject.GetComponent<plasma> ();
			if (GameSettingsCs.ActiveMinCharge && Power_Charge < GameSettingsCs.MinChargeToReleasePlasma) {
				plasma_cs.Networkis_plasma_fail = true;
			} else {
				plasma_cs.plasma_power = Power_Charge;
				plasma_cs.PlasmaScale = PlasmaScaleFor (Power_Charge);
				plasma_cs.is_released = true;
			}
		}
		EndAttack ();
	}

	/// <summary>
	/// The beam "k_&lt;id&gt;" is made at release. Its name id is left for kamiha to set, so the
	/// hook renames the clients' copies. The fighter stays blocked while the beam lives.
	/// </summary>
	void ReleaseKamiha(){
		if (GameSettingsCs.ActiveMinCharge && Power_Charge < GameSettingsCs.MinChargeToReleaseKamiha) {
			CallRpc_LoadingandShootkamihaAnimation (3);
			EndAttack ();
			return;
		}

		GameObject k = CreateAttackObject ("kamiha", "k_" + MyPlayerId ());
		kamiha kamiha_cs = k.GetComponent<kamiha> ();
		kamiha_cs.myPlayer = gameObject;
		kamiha_cs.NetworkSuPer = SuPer;
		kamiha_cs.kamiha_power = KamihaPower (Power_Charge);
		kamiha_cs.Extended = Extended;
		IgnoreOwnerCollision (k.transform.Find ("Canvas/kami_body").GetComponent<Collider2D> ());
		NetworkServer.Spawn (k);

		CurrentKamiha = k;
		AttackReleased = true;
		CallRpc_LoadingandShootkamihaAnimation (2);
	}

	/// <summary>
	/// While the beam lives its charge drains one unit per physics step, and kamiha_power follows
	/// it. Power the beam lost in a clash is taken from the charge; a beam marked for destruction
	/// is emptied. kamiha ends itself once the charge is empty.
	/// </summary>
	void KamihaProcess(){
		if (CurrentKamiha == null) {
			CallRpc_LoadingandShootkamihaAnimation (3);
			EndAttack ();
			return;
		}

		kamiha kamiha_cs = CurrentKamiha.GetComponent<kamiha> ();
		if (!string.IsNullOrEmpty (kamiha_cs.ForceDestroyMe_By)) {
			NetworkPower_Charge = 0;
			return;
		}

		if (kamiha_cs.kamiha_power < KamihaPower (Power_Charge)) {
			NetworkPower_Charge = kamiha_cs.kamiha_power * KamihaPowerDivider;
		}
		if (Power_Charge > 0) {
			NetworkPower_Charge = Power_Charge - 1;
		}
		kamiha_cs.kamiha_power = KamihaPower (Power_Charge);
	}

	/// <summary>
	/// The X attack strikes at release: X_Attack gets a level above 0 and one hit window, then the
	/// fighter lunges toward the facing side at X_AttackMovePosSpeed for XAttackDuration.
	/// </summary>
	void ReleaseXAttack(){
		X_Attack_Cs.X_Attack_Current = 1;
		X_Attack_Cs.EnableCanHit ();
		XAttackEndAt = Time.time + XAttackDuration;
		AttackReleased = true;
		CallRpc_AttackAnimation (4, 2);
	}

	void XAttackProcess(){
		if (Time.time < XAttackEndAt) {
			transform.position = new Vector3 (transform.position.x + Facing () * GameSettingsCs.X_AttackMovePosSpeed * Time.deltaTime, transform.position.y, transform.position.z);
			return;
		}
		X_Attack_Cs.X_Attack_Current = 0;
		EndAttack ();
	}

	// Clears the attack state and animations and gives the fighter back its moves and attacks.
	void EndAttack(){
		Networkcharged_for = 0;
		NetworkPower_Charge = 0;
		AttackReleased = false;
		ChargingObject = null;
		CurrentKamiha = null;
		CallRpc_AttackAnimation (0, 0);
		ReActivePlayerActions ("all");
	}

	/// <summary>
	/// Server. Aborts the attack being charged or fired: a charging bigpank or plasma fails, the
	/// beam goes, the X attack level returns to 0, and the fighter gets its moves back. Nothing
	/// happens when no attack is in progress.
	/// </summary>
	public void CancelCurrentAttack(){
		if (!isServer) return;
		if (charged_for == 0) return;

		if (ChargingObject != null && ChargingObject.name.Contains ("_charging")) {
			if (charged_for == 1) ChargingObject.GetComponent<bigpank> ().Networkis_bigpank_fail = true;
			if (charged_for == 2) ChargingObject.GetComponent<plasma> ().Networkis_plasma_fail = true;
		}
		if (CurrentKamiha != null) {
			Destroy (CurrentKamiha);
		}
		if (charged_for == 3) {
			CallRpc_LoadingandShootkamihaAnimation (3);
		}
		X_Attack_Cs.X_Attack_Current = 0;
		EndAttack ();
	}

	/// <summary>
	/// Server. "all" blocks both moving and attacking.
	/// </summary>
	public void DisablePlayerActions(string which){
		if (which != "all") return;
		Networkcan_attack = false;
		Player_Contoller_Cs.Networkcan_player_move = false;
	}

	/// <summary>
	/// Server. "all" gives back moving and attacking, unless the fighter is dead or being hit.
	/// </summary>
	public void ReActivePlayerActions(string which){
		if (which != "all") return;
		if (Player_Cs.is_playerdie || Player_Contoller_Cs.player_is_hit_now) return;
		Networkcan_attack = true;
		Player_Contoller_Cs.Networkcan_player_move = true;
	}

	#endregion

	#region server: super and hidden attack

	[Command]
	void Cmd_AskServerSwichToSuper(int SuperNum, int PlayerId){
		if (this.gameObject.name != "S_" + PlayerId) return;
		if (!PlayerIsReady || !can_attack || Player_Cs.is_playerdie) return;
		if (!CanUseSuper (SuperNum)) return;
		NetworkSuPer = SuperNum;
	}

	/// <summary>
	/// The fighter hides only while moving sideways fast enough with some hidden-attack gauge.
	/// Player_Contoller then arms the hidden attack, once per request.
	/// </summary>
	[Command]
	void Cmd_HiddenAttack_HidePlayerNow(int PlayerId){
		if (this.gameObject.name != "S_" + PlayerId) return;
		if (!PlayerIsReady || charged_for != 0) return;
		if (Player_Cs.is_playerdie || Player_Contoller_Cs.player_is_hit_now) return;
		if (Player_Contoller_Cs.HideAttackPowerCharge <= 0) return;
		if (Mathf.Abs (GetComponent<Rigidbody2D> ().velocity.x) < GameSettingsCs.MinVelocityToExecuteHiddenAttack) return;

		Player_Contoller_Cs.HiddenAttackEnableAlreadyCalled = false;
		Player_Contoller_Cs.HidePlayerNow = true;
	}

	void on_change_SuPer(int NewSuPer){
		NetworkSuPer = NewSuPer;
		anim.runtimeAnimatorController = Resources.Load ("HD/saiyan/S" + SuPer + "_saiyan_controller") as RuntimeAnimatorController;
		SetExtendedHighLight ();
	}

	/// <summary>
	/// Recomputes the extended level from the ball count (form 4 only) and tints the fighter while
	/// it is above 0. The animator controller is detached while the colour is set, as playerInit
	/// does for its highlights.
	/// </summary>
	public void SetExtendedHighLight(){
		Extended = 0;
		if (SuPer == 4) {
			Extended = Player_Cs.myballs / GameSettingsCs.ExtendedBigPankEachBall;
			if (Extended > GameSettingsCs.MaxExtendedBigPank) Extended = GameSettingsCs.MaxExtendedBigPank;
		}

		if (Extended < 1 && !ExtendedHighLightOn) return;
		ExtendedHighLightOn = Extended > 0;

		RuntimeAnimatorController BackUpPlayerAnim = anim.runtimeAnimatorController;
		anim.runtimeAnimatorController = null;
		if (ExtendedHighLightOn) {
			GetComponent<SpriteRenderer> ().color = ExtendedPlayerHighLight;
		} else {
			GetComponent<SpriteRenderer> ().color = DefaultPlayerHighLight;
		}
		anim.runtimeAnimatorController = BackUpPlayerAnim;
	}

	#endregion

	#region animations (every peer)

	/// <summary>
	/// step 0 clears every attack animation. Charge (5): 1 is_charging. Bigpank and plasma (1, 2):
	/// 1 loading. Kamiha (3) and X attack (4): 1 loading, 2 firing, 3 done.
	/// </summary>
	void SetAttackAnimation(int ChargeFor, int step){
		if (step == 0) {
			anim.SetBool ("is_charging", false);
			anim.SetBool ("is_Loading_BP&Plasma", false);
			anim.SetBool ("is_Loadingkamiha", false);
			anim.SetBool ("is_Releasekamiha", false);
			anim.SetBool ("is_LoadinXattck", false);
			anim.SetBool ("is_XAttack", false);
			return;
		}
		if (ChargeFor == 5) {
			anim.SetBool ("is_charging", step == 1);
		}
		if (ChargeFor == 1 || ChargeFor == 2) {
			anim.SetBool ("is_Loading_BP&Plasma", step == 1);
		}
		if (ChargeFor == 3) {
			anim.SetBool ("is_Loadingkamiha", step == 1);
			anim.SetBool ("is_Releasekamiha", step == 2);
		}
		if (ChargeFor == 4) {
			anim.SetBool ("is_LoadinXattck", step == 1);
			anim.SetBool ("is_XAttack", step == 2);
		}
	}

	[ClientRpc]
	void Rpc_AttackAnimation(int ChargeFor, int step){
		SetAttackAnimation (ChargeFor, step);
	}

	[ClientRpc]
	void Rpc_LoadingandShootkamihaAnimation(int step){
		SetAttackAnimation (3, step);
	}

	[ClientRpc]
	void Rpc_PlayHiddenAttackExecutePlay(){
		SetAttackAnimation (4, 2);
	}

	/// <summary>
	/// Player_Contoller calls the three hidden-attack RPCs below as plain methods on the server, so
	/// on the server they send the RPC; its receivers run the Play... effects.
	/// </summary>
	[ClientRpc]
	public void Rpc_PlayHiddenAtttackPlay(){
		if (isServer) {
			CallRpc_PlayHiddenAtttackPlay ();
			return;
		}
		PlayHiddenAtttackPlay ();
	}

	[ClientRpc]
	public void Rpc_PlayHiddenAtttackStop(){
		if (isServer) {
			X_Attack_Cs.X_Attack_Current = 0;
			CallRpc_PlayHiddenAtttackStop ();
			return;
		}
		PlayHiddenAtttackStop ();
	}

	[ClientRpc]
	public void Rpc_PlayHiddenAttackStopAll(float x, float y){
		if (isServer) {
			X_Attack_Cs.X_Attack_Current = 0;
			CallRpc_PlayHiddenAttackStopAll (x, y);
			return;
		}
		PlayHiddenAttackStopAll (x, y);
	}

	void PlayHiddenAtttackPlay(){
		SetAttackAnimation (4, 1);
	}

	void PlayHiddenAtttackStop(){
		SetAttackAnimation (4, 3);
	}

	// Clients also take the server position.
	void PlayHiddenAttackStopAll(float x, float y){
		SetAttackAnimation (4, 3);
		if (!isServer) {
			transform.position = new Vector3 (x, y, transform.position.z);
		}
	}

	#endregion



	private void UNetVersion()
	{
	}

	/// <summary>
	/// The bits follow the [SyncVar] order: GlobalId 1, InitEnergy 2, Energy 4, LoadedPower 8,
	/// LoadedPowerMaxBar 16, PlayerIsReady 32, can_attack 64, SuPer 128 (hook), charged_for 256,
	/// Power_Charge 512.
	/// </summary>
	public int NetworkEnergy
	{
		get
		{
			return Energy;
		}
		[param: In]
		set
		{
			SetSyncVar<int>(value, ref Energy, 4u);
		}
	}

	public int NetworkLoadedPower
	{
		get
		{
			return LoadedPower;
		}
		[param: In]
		set
		{
			SetSyncVar<int>(value, ref LoadedPower, 8u);
		}
	}

	public bool NetworkPlayerIsReady
	{
		get
		{
			return PlayerIsReady;
		}
		[param: In]
		set
		{
			SetSyncVar<bool>(value, ref PlayerIsReady, 32u);
		}
	}

	public bool Networkcan_attack
	{
		get
		{
			return can_attack;
		}
		[param: In]
		set
		{
			SetSyncVar<bool>(value, ref can_attack, 64u);
		}
	}

	public int NetworkSuPer
	{
		get
		{
			return SuPer;
		}
		[param: In]
		set
		{
			uint dirtyBit = 128u;
			if (NetworkServer.localClientActive && !base.syncVarHookGuard)
			{
				base.syncVarHookGuard = true;
				on_change_SuPer(value);
				base.syncVarHookGuard = false;
			}
			SetSyncVar<int>(value, ref SuPer, dirtyBit);
		}
	}

	public int Networkcharged_for
	{
		get
		{
			return charged_for;
		}
		[param: In]
		set
		{
			SetSyncVar<int>(value, ref charged_for, 256u);
		}
	}

	public int NetworkPower_Charge
	{
		get
		{
			return Power_Charge;
		}
		[param: In]
		set
		{
			SetSyncVar<int>(value, ref Power_Charge, 512u);
		}
	}

	private static int kCmdCmd_StartCharging = 1332827995;
	private static int kCmdCmd_ReleaseCharge = -1840307197;
	private static int kCmdCmd_AskServerSwichToSuper = -1682254758;
	private static int kCmdCmd_HiddenAttack_HidePlayerNow = 543666846;
	private static int kRpcRpc_AttackAnimation = 669248090;
	private static int kRpcRpc_LoadingandShootkamihaAnimation = -34013289;
	private static int kRpcRpc_PlayHiddenAttackExecutePlay = 769174977;
	private static int kRpcRpc_PlayHiddenAtttackPlay = 1856163562;
	private static int kRpcRpc_PlayHiddenAtttackStop = 1856261048;
	private static int kRpcRpc_PlayHiddenAttackStopAll = -548218953;

	protected static void InvokeCmdCmd_StartCharging(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_StartCharging called on client.");
			return;
		}
		((spawning)obj).Cmd_StartCharging((int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
	}

	protected static void InvokeCmdCmd_ReleaseCharge(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_ReleaseCharge called on client.");
			return;
		}
		((spawning)obj).Cmd_ReleaseCharge((int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
	}

	protected static void InvokeCmdCmd_AskServerSwichToSuper(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_AskServerSwichToSuper called on client.");
			return;
		}
		((spawning)obj).Cmd_AskServerSwichToSuper((int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
	}

	protected static void InvokeCmdCmd_HiddenAttack_HidePlayerNow(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_HiddenAttack_HidePlayerNow called on client.");
			return;
		}
		((spawning)obj).Cmd_HiddenAttack_HidePlayerNow((int)reader.ReadPackedUInt32());
	}

	public void CallCmd_StartCharging(int ChargeFor, int PlayerId)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function Cmd_StartCharging called on server.");
			return;
		}
		// On a host the command runs directly, without being serialized.
		if (isServer)
		{
			Cmd_StartCharging(ChargeFor, PlayerId);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmd_StartCharging);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		networkWriter.WritePackedUInt32((uint)ChargeFor);
		networkWriter.WritePackedUInt32((uint)PlayerId);
		SendCommandInternal(networkWriter, 0, "Cmd_StartCharging");
	}

	public void CallCmd_ReleaseCharge(int ChargeFor, int PlayerId)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function Cmd_ReleaseCharge called on server.");
			return;
		}
		if (isServer)
		{
			Cmd_ReleaseCharge(ChargeFor, PlayerId);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmd_ReleaseCharge);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		networkWriter.WritePackedUInt32((uint)ChargeFor);
		networkWriter.WritePackedUInt32((uint)PlayerId);
		SendCommandInternal(networkWriter, 0, "Cmd_ReleaseCharge");
	}

	public void CallCmd_AskServerSwichToSuper(int SuperNum, int PlayerId)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function Cmd_AskServerSwichToSuper called on server.");
			return;
		}
		if (isServer)
		{
			Cmd_AskServerSwichToSuper(SuperNum, PlayerId);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmd_AskServerSwichToSuper);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		networkWriter.WritePackedUInt32((uint)SuperNum);
		networkWriter.WritePackedUInt32((uint)PlayerId);
		SendCommandInternal(networkWriter, 0, "Cmd_AskServerSwichToSuper");
	}

	public void CallCmd_HiddenAttack_HidePlayerNow(int PlayerId)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function Cmd_HiddenAttack_HidePlayerNow called on server.");
			return;
		}
		if (isServer)
		{
			Cmd_HiddenAttack_HidePlayerNow(PlayerId);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmd_HiddenAttack_HidePlayerNow);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		networkWriter.WritePackedUInt32((uint)PlayerId);
		SendCommandInternal(networkWriter, 0, "Cmd_HiddenAttack_HidePlayerNow");
	}

	protected static void InvokeRpcRpc_AttackAnimation(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC Rpc_AttackAnimation called on server.");
			return;
		}
		((spawning)obj).Rpc_AttackAnimation((int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
	}

	protected static void InvokeRpcRpc_LoadingandShootkamihaAnimation(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC Rpc_LoadingandShootkamihaAnimation called on server.");
			return;
		}
		((spawning)obj).Rpc_LoadingandShootkamihaAnimation((int)reader.ReadPackedUInt32());
	}

	protected static void InvokeRpcRpc_PlayHiddenAttackExecutePlay(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC Rpc_PlayHiddenAttackExecutePlay called on server.");
			return;
		}
		((spawning)obj).Rpc_PlayHiddenAttackExecutePlay();
	}

	// The three hidden-attack receivers run the effect methods: Rpc_PlayHidden... itself sends the
	// RPC again when this peer is also the server.
	protected static void InvokeRpcRpc_PlayHiddenAtttackPlay(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC Rpc_PlayHiddenAtttackPlay called on server.");
			return;
		}
		((spawning)obj).PlayHiddenAtttackPlay();
	}

	protected static void InvokeRpcRpc_PlayHiddenAtttackStop(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC Rpc_PlayHiddenAtttackStop called on server.");
			return;
		}
		((spawning)obj).PlayHiddenAtttackStop();
	}

	protected static void InvokeRpcRpc_PlayHiddenAttackStopAll(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC Rpc_PlayHiddenAttackStopAll called on server.");
			return;
		}
		((spawning)obj).PlayHiddenAttackStopAll(reader.ReadSingle(), reader.ReadSingle());
	}

	public void CallRpc_AttackAnimation(int ChargeFor, int step)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function Rpc_AttackAnimation called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpc_AttackAnimation);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		networkWriter.WritePackedUInt32((uint)ChargeFor);
		networkWriter.WritePackedUInt32((uint)step);
		SendRPCInternal(networkWriter, 0, "Rpc_AttackAnimation");
	}

	public void CallRpc_LoadingandShootkamihaAnimation(int step)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function Rpc_LoadingandShootkamihaAnimation called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpc_LoadingandShootkamihaAnimation);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		networkWriter.WritePackedUInt32((uint)step);
		SendRPCInternal(networkWriter, 0, "Rpc_LoadingandShootkamihaAnimation");
	}

	public void CallRpc_PlayHiddenAttackExecutePlay()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function Rpc_PlayHiddenAttackExecutePlay called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpc_PlayHiddenAttackExecutePlay);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "Rpc_PlayHiddenAttackExecutePlay");
	}

	public void CallRpc_PlayHiddenAtttackPlay()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function Rpc_PlayHiddenAtttackPlay called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpc_PlayHiddenAtttackPlay);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "Rpc_PlayHiddenAtttackPlay");
	}

	public void CallRpc_PlayHiddenAtttackStop()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function Rpc_PlayHiddenAtttackStop called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpc_PlayHiddenAtttackStop);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "Rpc_PlayHiddenAtttackStop");
	}

	public void CallRpc_PlayHiddenAttackStopAll(float x, float y)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function Rpc_PlayHiddenAttackStopAll called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpc_PlayHiddenAttackStopAll);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(x);
		networkWriter.Write(y);
		SendRPCInternal(networkWriter, 0, "Rpc_PlayHiddenAttackStopAll");
	}

	/// <summary>
	/// The hashes are the weaver's ("spawning:Cmd:..." / "spawning:Rpc:..."), registered once for
	/// the type.
	/// </summary>
	static spawning()
	{
		NetworkBehaviour.RegisterCommandDelegate(typeof(spawning), kCmdCmd_StartCharging, new NetworkBehaviour.CmdDelegate(InvokeCmdCmd_StartCharging));
		NetworkBehaviour.RegisterCommandDelegate(typeof(spawning), kCmdCmd_ReleaseCharge, new NetworkBehaviour.CmdDelegate(InvokeCmdCmd_ReleaseCharge));
		NetworkBehaviour.RegisterCommandDelegate(typeof(spawning), kCmdCmd_AskServerSwichToSuper, new NetworkBehaviour.CmdDelegate(InvokeCmdCmd_AskServerSwichToSuper));
		NetworkBehaviour.RegisterCommandDelegate(typeof(spawning), kCmdCmd_HiddenAttack_HidePlayerNow, new NetworkBehaviour.CmdDelegate(InvokeCmdCmd_HiddenAttack_HidePlayerNow));
		NetworkBehaviour.RegisterRpcDelegate(typeof(spawning), kRpcRpc_AttackAnimation, new NetworkBehaviour.CmdDelegate(InvokeRpcRpc_AttackAnimation));
		NetworkBehaviour.RegisterRpcDelegate(typeof(spawning), kRpcRpc_LoadingandShootkamihaAnimation, new NetworkBehaviour.CmdDelegate(InvokeRpcRpc_LoadingandShootkamihaAnimation));
		NetworkBehaviour.RegisterRpcDelegate(typeof(spawning), kRpcRpc_PlayHiddenAttackExecutePlay, new NetworkBehaviour.CmdDelegate(InvokeRpcRpc_PlayHiddenAttackExecutePlay));
		NetworkBehaviour.RegisterRpcDelegate(typeof(spawning), kRpcRpc_PlayHiddenAtttackPlay, new NetworkBehaviour.CmdDelegate(InvokeRpcRpc_PlayHiddenAtttackPlay));
		NetworkBehaviour.RegisterRpcDelegate(typeof(spawning), kRpcRpc_PlayHiddenAtttackStop, new NetworkBehaviour.CmdDelegate(InvokeRpcRpc_PlayHiddenAtttackStop));
		NetworkBehaviour.RegisterRpcDelegate(typeof(spawning), kRpcRpc_PlayHiddenAttackStopAll, new NetworkBehaviour.CmdDelegate(InvokeRpcRpc_PlayHiddenAttackStopAll));
		NetworkCRC.RegisterBehaviour("spawning", 0);
	}

	/// <summary>
	/// A full sync writes all ten fields in declaration order. A delta writes the dirty mask once,
	/// then only the changed fields, in bit order.
	/// </summary>
	public override bool OnSerialize(NetworkWriter writer, bool forceAll)
	{
		if (forceAll)
		{
			writer.WritePackedUInt32((uint)GlobalId);
			writer.WritePackedUInt32((uint)InitEnergy);
			writer.WritePackedUInt32((uint)Energy);
			writer.WritePackedUInt32((uint)LoadedPower);
			writer.WritePackedUInt32((uint)LoadedPowerMaxBar);
			writer.Write(PlayerIsReady);
			writer.Write(can_attack);
			writer.WritePackedUInt32((uint)SuPer);
			writer.WritePackedUInt32((uint)charged_for);
			writer.WritePackedUInt32((uint)Power_Charge);
			return true;
		}
		bool result = false;
		if ((base.syncVarDirtyBits & 1u) != 0)
		{
			if (!result)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				result = true;
			}
			writer.WritePackedUInt32((uint)GlobalId);
		}
		if ((base.syncVarDirtyBits & 2u) != 0)
		{
			if (!result)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				result = true;
			}
			writer.WritePackedUInt32((uint)InitEnergy);
		}
		if ((base.syncVarDirtyBits & 4u) != 0)
		{
			if (!result)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				result = true;
			}
			writer.WritePackedUInt32((uint)Energy);
		}
		if ((base.syncVarDirtyBits & 8u) != 0)
		{
			if (!result)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				result = true;
			}
			writer.WritePackedUInt32((uint)LoadedPower);
		}
		if ((base.syncVarDirtyBits & 0x10u) != 0)
		{
			if (!result)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				result = true;
			}
			writer.WritePackedUInt32((uint)LoadedPowerMaxBar);
		}
		if ((base.syncVarDirtyBits & 0x20u) != 0)
		{
			if (!result)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				result = true;
			}
			writer.Write(PlayerIsReady);
		}
		if ((base.syncVarDirtyBits & 0x40u) != 0)
		{
			if (!result)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				result = true;
			}
			writer.Write(can_attack);
		}
		if ((base.syncVarDirtyBits & 0x80u) != 0)
		{
			if (!result)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				result = true;
			}
			writer.WritePackedUInt32((uint)SuPer);
		}
		if ((base.syncVarDirtyBits & 0x100u) != 0)
		{
			if (!result)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				result = true;
			}
			writer.WritePackedUInt32((uint)charged_for);
		}
		if ((base.syncVarDirtyBits & 0x200u) != 0)
		{
			if (!result)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				result = true;
			}
			writer.WritePackedUInt32((uint)Power_Charge);
		}
		if (!result)
		{
			writer.WritePackedUInt32(base.syncVarDirtyBits);
		}
		return result;
	}

	public override void OnDeserialize(NetworkReader reader, bool initialState)
	{
		if (initialState)
		{
			GlobalId = (int)reader.ReadPackedUInt32();
			InitEnergy = (int)reader.ReadPackedUInt32();
			Energy = (int)reader.ReadPackedUInt32();
			LoadedPower = (int)reader.ReadPackedUInt32();
			LoadedPowerMaxBar = (int)reader.ReadPackedUInt32();
			PlayerIsReady = reader.ReadBoolean();
			can_attack = reader.ReadBoolean();
			SuPer = (int)reader.ReadPackedUInt32();
			charged_for = (int)reader.ReadPackedUInt32();
			Power_Charge = (int)reader.ReadPackedUInt32();
			return;
		}
		// On a delta, SuPer goes through its hook; the other fields are assigned directly.
		int dirtyBits = (int)reader.ReadPackedUInt32();
		if ((dirtyBits & 1) != 0)
		{
			GlobalId = (int)reader.ReadPackedUInt32();
		}
		if ((dirtyBits & 2) != 0)
		{
			InitEnergy = (int)reader.ReadPackedUInt32();
		}
		if ((dirtyBits & 4) != 0)
		{
			Energy = (int)reader.ReadPackedUInt32();
		}
		if ((dirtyBits & 8) != 0)
		{
			LoadedPower = (int)reader.ReadPackedUInt32();
		}
		if ((dirtyBits & 0x10) != 0)
		{
			LoadedPowerMaxBar = (int)reader.ReadPackedUInt32();
		}
		if ((dirtyBits & 0x20) != 0)
		{
			PlayerIsReady = reader.ReadBoolean();
		}
		if ((dirtyBits & 0x40) != 0)
		{
			can_attack = reader.ReadBoolean();
		}
		if ((dirtyBits & 0x80) != 0)
		{
			on_change_SuPer((int)reader.ReadPackedUInt32());
		}
		if ((dirtyBits & 0x100) != 0)
		{
			charged_for = (int)reader.ReadPackedUInt32();
		}
		if ((dirtyBits & 0x200) != 0)
		{
			Power_Charge = (int)reader.ReadPackedUInt32();
		}
	}
}
