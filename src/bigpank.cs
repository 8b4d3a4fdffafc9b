/*
 * Drives one networked charged shot through its whole life: charging beside its owner, release and
 * flight, collisions with other attacks or players, and its exploding or failing end. The server
 * decides collisions and power loss. Clients follow through SyncVars (power, release, side, loss)
 * and ClientRpc calls that snap position, show fume and play the explosion. FixedUpdate is the
 * hub. It renames the object from its synced id, applies the release effects once, grows the scale
 * with power, and turns a ForceDestroyMe_By name into a single explosion call. The explosion ends
 * in a timed Destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class bigpank : NetworkBehaviour {

    /// <summary>
    /// Starting speed. ReSetBigpankInfo replaces it with the GameSettings speed, and on release it
    /// drops by power/6 using integer division, clamped at 0. Example: speed 500 with power 100
    /// gives 500 - 16 = 484.
    /// </summary>
    public float bigpankspeed = 500f;
    public bool ActiveZoomOutAfterReleasePB = false ;
    public float bigpank_charging_targetScale_speed = 10f ;
    public bool SoundEffect ;

    private AudioSource source;
    public AudioClip LoadingBPsound ;
    public AudioClip ReleasegBPsound ;
    public AudioClip ExplosedBP ;

    private float volLowRange ;
    private float volHighRange ;
    private float vol ;

    /// <summary>
    /// Becomes true once SuPer has synced and the name holds "charging", so ReSetBigpankInfo runs
    /// exactly once.
    /// </summary>
    public bool iSAlreadyInitial = false ;

    public GameObject my_player ;
    private GameObject player ;
    private Animator bigpank_anim;
    private spawning spawning_cs;
    private playerInit PCM_Script ;
    private Player_Contoller PC_Script ;
    private camera_zoom camera_zoom_cs ;

    /// <summary>
    /// Level 1 to 4. It picks the animator bool ("is_S1".."is_S4") that is set at start and cleared
    /// on explosion; other values set no animation.
    /// </summary>
    [SyncVar]
    public int SuPer;

    [SyncVar]
    public bool is_released = false;

    [SyncVar]
    public int bigpank_power;

    [SyncVar]
    public bool is_bigpank_fail = false ;

    private bool bigpank_name_id_alreadychanged = false;

    /// <summary>
    /// Owner id. It builds this object's name "b_&lt;id&gt;" and the owner's name "S_&lt;id&gt;",
    /// and every name check and lookup in this class depends on it.
    /// </summary>
    [SyncVar]
    public int My_id = 0 ;

    private bool col_with_myplayer_ignored = false ;
    /// <summary>
    /// Starts as the truncated x scale (2.7 becomes 2). The shot's power is added to it on release,
    /// and its sign follows the facing.
    /// </summary>
    private int bigpank_scale = 0 ;
    private float bigpank_scale_speed = 0f;
    private bool already_zoom_out = false;
    private bool _ChargingAlreadyRemoved = false;
    private bool MoveToColPosition = false;
    private Vector3 MoveToColPosition_tergetPos;
    private bool is_bigpank_fail_aleardyDone = false;
    public string ForceDestroyMe_By = string.Empty;
    private bool is_bigpank_ColWithWeakPower = false;
    private Vector3 is_bigpank_ColWithWeakPower_TargetScale;

    /// <summary>
    /// On each change the hook recomputes the shrink target on clients only. The server computes
    /// the same target itself in SendMeHowMuchPowerHaveToLose.
    /// </summary>
    [SyncVar(hook = "on_change_server_Bplosepower")]
    public int Bplosepower ;

    /// <summary>
    /// The server sets this from the sign of the x scale each step. Clients flip their own x scale
    /// to match, so both sides face the same way.
    /// </summary>
    [SyncVar]
    public bool floatLeft = false ;

    private int bigpank_power_beforeCol = 0;
    private bool ForceDestroyMe_alreadyDone = false;
    private bool gameObjectlayeralreadychanged = false;
    public bool DestroybigPank_alreadydone = false ;
    private bool Rpc_DestroyBigpankEffect_AlreadyCalled = false;
    private float is_bigpank_ColWithWeakPower_TargetScale_x = 0;
    private float is_bigpank_ColWithWeakPower_TargetScale_y = 0;
    /// <summary>
    /// Floors for the shrunk scale after a loss. A loss never takes either axis below 10 in size.
    /// They are negated for mirrored axes.
    /// </summary>
    private float is_bigpank_ColWithWeakPower_TargetScale_x_minValue = 10;
    private float is_bigpank_ColWithWeakPower_TargetScale_y_minValue = 10;
    private bool Bp_PowerAlreadyAddedToBpScale = false;
    private Vector3 Bp_PowerAddToBpScale_TargetScale;
    private float Fbigpank_scaleY = 0f;
    private int bigpank_scaleX = 0;
    public int Rival_Power;
    public bool destroy_bigpank_empty_aleardyCalled = false;
    public int bigpank_scale_Default = 0;
    private int LoseY= 0;
    private int LoseX= 0;
    public bool DestroyAlternative_AlreadyCall = false;
    private bool MakeSureResetBigpankClassAlreadyDone = false ;
    private bool IsLocalplayerbigpank = false ;
    /// <summary>
    /// Delay used twice: before the layer switches to 17 after a hit, and before DestroybigPank
    /// runs after any explosion.
    /// </summary>
    private float WhenBpexplosedCanHitDelay = 0f;
    public bool MakeSound = false;
    public int SoundLevel = 0;
    /// <summary>
    /// Server-only delay before the release velocity is applied; clients apply it at once.
    /// </summary>
    public float LeaveDelayToMakePosMatching = 0f;
    private float ForcsBigPankSpeed = 0f;

    private GameSettings GameSettings_Cs;
    private float Force_destroy_bigpank_empty_after_delay;
    private StoreDataForLocalPlayer StoreDataForLocalPlayerCs;

    /// <summary>
    /// Allows the plain size lerp after release. The power-target block clears it in the same pass,
    /// so that lerp runs only on the release frame.
    /// </summary>
    private bool KeepScalingBb_default = true ;
    public int Extended = 0;
    

    void Awake(){

        // Expects a scene object named "data_provider" carrying both settings components. Without
        // it, Awake fails on the first lookup.
        GameSettings_Cs = GameObject.Find("data_provider").GetComponent<GameSettings>();
        StoreDataForLocalPlayerCs = GameObject.Find("data_provider").GetComponent<StoreDataForLocalPlayer>();

        // Parented under the BigpankList_cvs canvas, which is the path that _DestroyBigpankEffect
        // uses to find rival shots.
        this.transform.parent = GameObject.FindGameObjectWithTag("BigpankList_cvs").transform;
        source = GetComponent<AudioSource>();

        volLowRange = 0.1f;
        volHighRange = 1.0f;

        WhenBpexplosedCanHitDelay = GameSettings_Cs.WhenBpexplosedCanHitDelay ;
        LeaveDelayToMakePosMatching = GameSettings_Cs.LeaveDelayToMakePosMatching ;

        ActiveZoomOutAfterReleasePB = true ;

        is_bigpank_ColWithWeakPower_TargetScale_x_minValue = 10 ;
        is_bigpank_ColWithWeakPower_TargetScale_y_minValue = 10 ;

        camera_zoom_cs = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<camera_zoom>();

        // Takes the first object tagged "Player". Its components are cached, though the owner is
        // resolved later by name in FixedUpdate.
        player = GameObject.FindGameObjectWithTag("Player") ;
        spawning_cs = player.GetComponent<spawning>();
        PCM_Script = player.GetComponent<playerInit>();
        PC_Script = player.GetComponent<Player_Contoller>();

        // A placeholder name until My_id arrives. FixedUpdate then renames it to
        // "b_<id>_charging".
        if (isClient){
            this.gameObject.name = "no_name" ;
        }

        bigpank_anim = gameObject.GetComponent<Animator> ();
        bigpank_scale_Default = (int) this.gameObject.transform.localScale.x ;
        bigpank_scale = (int) this.gameObject.transform.localScale.x ;
    }

	void Start () {
        SoundEffect = true ;

        // A lifetime cap: however the shot ends, the object is gone 100 s after Start.
        if (isServer) 
            Destroy (this.gameObject, 100f);

        if (isClient) 
            Destroy (this.gameObject, 100f);

        // Read here rather than in Awake. ReSetBigpankInfo, called from FixedUpdate, overwrites
        // the speed with this value.
        ForcsBigPankSpeed = GameSettings_Cs.BigPankSpeed;
        Force_destroy_bigpank_empty_after_delay = GameSettings_Cs.DestroyBigpankEmptyAfterDelay;
	}

    void FixedUpdate()
    {

        if (is_released == true && bigpank_power < 1 ) {
            this.gameObject.transform.Find("Canvas/power").GetComponent<Text>().text = string.Empty ;
        }

        // SoundLevel 1 to 4 maps to volumes 1, 0.7, 0.5 and 0.25. Any other value keeps the last
        // volume, and the owner's own shot always plays at full volume.
        if (SoundLevel == 1 ) 
            vol = 1f ;

        if (SoundLevel == 2 ) 
            vol = 0.7f ;

        if (SoundLevel == 3 ) 
            vol = 0.5f ;

        if (SoundLevel == 4 ) 
            vol = 0.25f ;

        if (IsLocalplayerbigpank)
            vol = 1f ;

        // While charging the label shows the power even at 0. After release it goes blank once
        // power is below 1.
        if (!this.name.Contains("_charging") && bigpank_power < 1 ) {
            this.gameObject.transform.Find("Canvas/power").GetComponent<Text>().text = string.Empty;
        } else {
            this.gameObject.transform.Find("Canvas/power").GetComponent<Text>().text =
                StaticFunctions.FormatNumber (bigpank_power);
        }

        // A negative parent x scale mirrors the text. Flipping the label canvas to -1 cancels that
        // out so the number reads normally.
        if (this.gameObject.transform.localScale.x < 0)
            this.gameObject.transform.Find("Canvas/power").localScale = new Vector3(-1f, 1f, 1f);


        if (!MakeSureResetBigpankClassAlreadyDone && this.gameObject.transform.parent != null) {
            MakeSureResetBigpankClassAlreadyDone = true ;
        }


        // A charging shot whose owner "S_<id>" is no longer in the scene is marked failed and
        // shrinks away below.
        if (this.name.Contains("_charging"))
        if (My_id > 0)
        if (GameObject.Find("S_" + My_id) == null)
            this.is_bigpank_fail = true ;


        //***********
        if (isClient)
        if (My_id > 0)
        if (!bigpank_name_id_alreadychanged){
            // This name format is what SetIgnoreCollision, the collision handler and the destroyer
            // lookups all parse. It is applied once, the first step after My_id syncs.
            this.gameObject.name = "b_" + My_id + "_charging";
            my_player = GameObject.Find("S_" + My_id) ;

            if (StoreDataForLocalPlayerCs.LocalPlayerId > 0 && My_id == StoreDataForLocalPlayerCs.LocalPlayerId)
                IsLocalplayerbigpank = true ;

            if (SoundEffect && IsLocalplayerbigpank) {
                vol = 0.5f ;

                source.PlayOneShot (LoadingBPsound, vol);
            }

            bigpank_name_id_alreadychanged = true ;
        }


        // Waits until SuPer has synced and the name has been set, so the animator bool matches the
        // level.
        if (iSAlreadyInitial == false)
        if (SuPer >0)
        if (this.gameObject.name.Contains("charging")){
            iSAlreadyInitial = true;
            ReSetBigpankInfo();
        }


        if (isServer){
            //floatLeft
            if (this.gameObject.transform.localScale.x < 0 ) {
                this.floatLeft = true ;
            } else {
                this.floatLeft = false ;
            }
        }

        // Once the owner is known, the shot stops colliding with the owner's own front, back and
        // listening colliders.
        if (my_player != null)
        if (col_with_myplayer_ignored == false) {
            SetIgnoreCollision ();
            col_with_myplayer_ignored = true;
        }

        if (is_released == true) {
            // Each released shot gets one timed empty explosion. If nothing has destroyed it by
            // then, destroy_bigpank_empty ends it.
            if (destroy_bigpank_empty_aleardyCalled == false)
            if (SuPer>0) {
                destroy_bigpank_empty_aleardyCalled = true;
                Init_destroy_bigpank_empty();
            }
            
            // On the server, a released shot whose owner is missing explodes empty at once, and
            // only once.
            if (isServer)
            if (my_player == null)
            if (!Rpc_DestroyBigpankEffect_AlreadyCalled) {
                Call_DestroyBigpankEffect(0, 0, true);
                Rpc_DestroyBigpankEffect_AlreadyCalled = true;
            }
        }


        if (is_released == true){
            if (!gameObjectlayeralreadychanged ) {
                gameObjectlayeralreadychanged = true ;
                // Layer 19 from release on. The shot keeps moving only while the later lines still
                // set is_released.
                this.gameObject.layer = 19 ;

                bigpankspeed = bigpankspeed - ((bigpank_power) / 6) ;

                if (bigpankspeed < 0 )
                    bigpankspeed = 0 ;
            }

            // Runs every step while released. The server applies the velocity after the matching
            // delay; clients apply it immediately.
            if (isServer)
            Invoke("ShootBigPank", LeaveDelayToMakePosMatching);
                else
                    ShootBigPank();
        }else{
            // Before release the rigidbody is held still, so the charging shot stays where it
            // spawned.
            GetComponent< Rigidbody2D >().velocity = new Vector2(0f, 0f);
        }

        // The prefix of the destroyer's name picks the code passed on: p_ = 1, b_ = 2, k_ = 3, S_
        // = 4. The text after the prefix (a charging rival's "_charging" and a knocked-out player's
        // "_Disconnecting.." dropped) is parsed as its id. Any other name explodes with code 0.
        ForceDestroyMe_By = ForceDestroyMe_By.Replace("_charging", string.Empty).Replace("_Disconnecting..", string.Empty);
        // Only one explosion call ever comes from this path.
        // Rpc_DestroyBigpankEffect_AlreadyCalled also blocks it if the empty or owner-missing path
        // already fired.
        if (ForceDestroyMe_By != string.Empty && ForceDestroyMe_alreadyDone == false)
        if (!Rpc_DestroyBigpankEffect_AlreadyCalled) {
            if (ForceDestroyMe_By.Contains ("p_")) {
                Call_DestroyBigpankEffect(int.Parse(ForceDestroyMe_By.Replace("p_", string.Empty)), 1, false );
                Rpc_DestroyBigpankEffect_AlreadyCalled = true;
            } else 
            if (ForceDestroyMe_By.Contains ("b_")) {
                Call_DestroyBigpankEffect(int.Parse(ForceDestroyMe_By.Replace("b_", string.Empty)), 2 , false);
                Rpc_DestroyBigpankEffect_AlreadyCalled = true;
            } else 
            if (ForceDestroyMe_By.Contains ("k_")) {
                Call_DestroyBigpankEffect(int.Parse(ForceDestroyMe_By.Replace("k_", string.Empty)), 3 , false );
                Rpc_DestroyBigpankEffect_AlreadyCalled = true;
            } else 
            if (ForceDestroyMe_By.Contains ("S_")) {
                Call_DestroyBigpankEffect(int.Parse(ForceDestroyMe_By.Replace("S_", string.Empty)), 4 , false );
                Rpc_DestroyBigpankEffect_AlreadyCalled = true;
            } else ////don't know
            {
                Call_DestroyBigpankEffect(0, 0 , false );
                Rpc_DestroyBigpankEffect_AlreadyCalled = true;
            }

            ForceDestroyMe_alreadyDone = true;
        }

        // Keeps power from going below zero after collisions subtract from it.
        if (bigpank_power < 1)
            bigpank_power = 0 ;

        // A failed shot shrinks toward zero size. Once, it takes the "_Destroyed" name and layer
        // 17, which makes both sides' collision handlers ignore it, and 1 s later it explodes
        // empty on the server.
        if (is_bigpank_fail == true ) {
            //shrink scale
            this.gameObject.transform.localScale = Vector3.Lerp(this.gameObject.transform.localScale, new Vector3(0f, 0f, 11f), 
                (bigpank_charging_targetScale_speed) * Time.deltaTime);

            if (!is_bigpank_fail_aleardyDone) {
                if (!this.gameObject.name.Contains ("Destroyed"))
                    this.gameObject.name = "b_" + My_id + "_Destroyed" ;
                this.gameObject.layer = 17 ; //So small object can't hit player or other object
                Invoke("DestroyFailerbigPank", 1f);
                is_bigpank_fail_aleardyDone = true ;
            }
        }

        // A failed shot skips all release, scaling and facing logic for the rest of its life.
        if (is_bigpank_fail_aleardyDone)
            return ;
            

        // Set by an explosion against a player. The shot slides to that player's x at 7 ×
        // deltaTime per step.
        if (MoveToColPosition == true)
            this.gameObject.transform.position = Vector3.Lerp(this.gameObject.transform.position, MoveToColPosition_tergetPos, 7f * Time.deltaTime);

        if (is_released == true) {

            // Records the power held at the first released step.
            if (bigpank_power_beforeCol < 1 )
                bigpank_power_beforeCol = bigpank_power ;

            if (!_ChargingAlreadyRemoved)
            if (this.name.Contains("_charging")) {
                // Dropping "_charging" on release gives the plain "b_<id>" name that the
                // "_Destroyed" rename in DestroybigPank expects.
                this.name = this.name.Replace ("_charging", string.Empty);
                _ChargingAlreadyRemoved = true ;
            }

            // Zooms the camera out once, for the owner's own shot only, unless a super animation
            // already controls the camera.
            if (ActiveZoomOutAfterReleasePB == true && camera_zoom_cs.CamControlledBySwitchSuperAnim == false ) {
                if (already_zoom_out == false)
                if (my_player != null)
                if (my_player.GetComponent<NetworkIdentity>().isLocalPlayer == true) {
                    camera_zoom_cs.ZoomOutByBP = true ;
                    camera_zoom_cs.old_zoom_mode = camera_zoom_cs.zoom_mode ; 
                    camera_zoom_cs.zoom_mode = 4 ;
                    camera_zoom_cs.move_cam_in_out("out","code");
                    already_zoom_out = true;
                }
            }
        }

            //add power to bigpank's scale
            if (Bp_PowerAlreadyAddedToBpScale == false)
            if (is_released == true) {
                // Example: default scale 3 and power 40. Facing right gives 3 + 40 = 43 and target
                // (43, 43). Facing left turns the scale to -3, then -3 - 40 = -43, with target
                // (-43, 43); the y value is made positive.
                if (this.gameObject.transform.localScale.x < 0 ) {
                if (bigpank_scale > 0)
                    bigpank_scale = bigpank_scale * -1 ;
                
                    bigpank_scale = bigpank_scale + (bigpank_power * -1) ;
                } else 
                    bigpank_scale = bigpank_scale + bigpank_power ;

                Fbigpank_scaleY = (float)bigpank_scale ;

                if (Fbigpank_scaleY < 0 )
                    Fbigpank_scaleY = Fbigpank_scaleY * -1f ;

                Bp_PowerAddToBpScale_TargetScale = new Vector3( (float) bigpank_scale , Fbigpank_scaleY, 11f);

                // A loss taken while charging is already in the power, so the lerp toward the
                // power target takes over from its reduced target.
                is_bigpank_ColWithWeakPower = false ;
                Bp_PowerAlreadyAddedToBpScale = true ;
            }





            if (KeepScalingBb_default == true)
            if (is_released == true) {
                // Facing left, x is forced negative from the absolute size so the mirror is kept
                // while growing.
                if (this.gameObject.transform.localScale.x < 0 ) {
                    bigpank_scaleX = bigpank_scale ;

                    if (bigpank_scaleX < 0 )
                        bigpank_scaleX = bigpank_scaleX * -1 ;

                this.gameObject.transform.localScale = Vector2.Lerp(this.gameObject.transform.localScale, 
                    new Vector2(-((float) bigpank_scaleX), (float) bigpank_scale), 3f * Time.deltaTime);
                }
                else {
                    this.gameObject.transform.localScale = Vector2.Lerp(this.gameObject.transform.localScale, 
                        new Vector2((float) bigpank_scale, (float)bigpank_scale), 3f * Time.deltaTime);
                    }
                        
            }


            //Bigpank hit with weak bigpank , make visual meet power
            if (is_bigpank_ColWithWeakPower){ 
                // After a loss, the scale lerps toward the reduced target, and the plain size lerp
                // is switched off for good.
                KeepScalingBb_default = false ;
                this.gameObject.transform.localScale = Vector3.Lerp(this.gameObject.transform.localScale, is_bigpank_ColWithWeakPower_TargetScale, 5f * Time.deltaTime);
            }

            // The lerp toward the power target stops once a collision loss has set the reduced
            // target, so that the scale settles on the reduced power.
            if (Bp_PowerAlreadyAddedToBpScale == true)
            if (is_bigpank_ColWithWeakPower == false){
                KeepScalingBb_default = false ;
                this.gameObject.transform.localScale = Vector3.Lerp(this.gameObject.transform.localScale, Bp_PowerAddToBpScale_TargetScale , 5f * Time.deltaTime);
            }


        // Clients force the sign of their x scale to agree with the server's floatLeft, whatever
        // the local scaling did.
        if (isClient) {
            if (floatLeft) {
                if (this.gameObject.transform.localScale.x > 0 )
                    this.gameObject.transform.localScale = new Vector3 (this.gameObject.transform.localScale.x * -1f, this.gameObject.transform.localScale.y, 11f);
            }

            if (!floatLeft) {
                if (this.gameObject.transform.localScale.x < 0 )
                    this.gameObject.transform.localScale = new Vector3 (this.gameObject.transform.localScale.x * -1f, this.gameObject.transform.localScale.y, 11f);
            }
        }
        
    }

    /// <summary>
    /// Fires when the empty delay runs out. Only the server starts the explosion, which then
    /// reaches clients by RPC.
    /// </summary>
    private void destroy_bigpank_empty(){
        if (isServer) {
            Call_DestroyBigpankEffect(0, 0, true);
        }
    }

    public void on_change_bigpank_name(int bigpank_name_id){
    }

    //************* collision

    void OnCollisionStay2D(Collision2D col){
       
        // Stay and Enter both route here, so the outcome is evaluated again on every physics step
        // the contact lasts.
        bigpankOnCollision(col);
    }
    void OnCollisionEnter2D(Collision2D col){
        
        bigpankOnCollision(col);
    }

    //********** lose power , visual is the same meet power

    public void on_change_server_Bplosepower(int Bplosepower_newVal)
    {
        // The server already computed this target when it applied the loss. Only clients rebuild
        // it from the synced value.
        if (isServer) { return; }

        is_bigpank_ColWithWeakPower_TargetScale = CalculeNewBpScale(Bplosepower_newVal);
    }

    /// <summary>
    /// Takes the loss off each axis with the facing kept, truncates to int and floors the size at
    /// 10. Example: scale (43, 43) losing 20 gives (23, 23); losing 40 gives 3, floored to 10.
    /// Facing left, (-43, 43) losing 20 gives (-23, 23). It also sets the flag that starts the
    /// shrink lerp.
    /// </summary>
    private Vector3 CalculeNewBpScale(int Lose) {
        LoseY = Lose;
        LoseX = Lose;


        if (this.gameObject.transform.localScale.x < 0)
        { //invert
            LoseX = LoseX * -1;
            is_bigpank_ColWithWeakPower_TargetScale_x = is_bigpank_ColWithWeakPower_TargetScale_x * -1;
        }

        if (this.gameObject.transform.localScale.y < 0)
        { //invert
            LoseY = LoseY * -1 ;
            is_bigpank_ColWithWeakPower_TargetScale_y_minValue = is_bigpank_ColWithWeakPower_TargetScale_y_minValue * -1 ;
        }

        is_bigpank_ColWithWeakPower_TargetScale_x = (int)(this.gameObject.transform.localScale.x - LoseX);
        is_bigpank_ColWithWeakPower_TargetScale_y = (int)(this.gameObject.transform.localScale.y - LoseY);

        if (this.gameObject.transform.localScale.x < 0)
        { //invert
            if (is_bigpank_ColWithWeakPower_TargetScale_x_minValue > 0)
                is_bigpank_ColWithWeakPower_TargetScale_x_minValue = is_bigpank_ColWithWeakPower_TargetScale_x_minValue * -1;
        }

        if (this.gameObject.transform.localScale.y < 0)
        { //invert
            if (is_bigpank_ColWithWeakPower_TargetScale_y_minValue > 0)
                is_bigpank_ColWithWeakPower_TargetScale_y_minValue = is_bigpank_ColWithWeakPower_TargetScale_y_minValue * -1;
        }

        if (this.gameObject.transform.localScale.x < 0)
        { //invert
            // Both sides are negated, so the floor compares magnitudes. For -3 against -10, 3 <
            // 10, and x becomes -10.
            if (is_bigpank_ColWithWeakPower_TargetScale_x*-1f < is_bigpank_ColWithWeakPower_TargetScale_x_minValue*-1f)
                is_bigpank_ColWithWeakPower_TargetScale_x = is_bigpank_ColWithWeakPower_TargetScale_x_minValue;
        }
        else {
            if (is_bigpank_ColWithWeakPower_TargetScale_x < is_bigpank_ColWithWeakPower_TargetScale_x_minValue)
                is_bigpank_ColWithWeakPower_TargetScale_x = is_bigpank_ColWithWeakPower_TargetScale_x_minValue;
        }

        if (this.gameObject.transform.localScale.y < 0)
        { //invert
            if (is_bigpank_ColWithWeakPower_TargetScale_y*-1f < is_bigpank_ColWithWeakPower_TargetScale_y_minValue*-1f)
                is_bigpank_ColWithWeakPower_TargetScale_y = is_bigpank_ColWithWeakPower_TargetScale_y_minValue;
        }
        else {
            if (is_bigpank_ColWithWeakPower_TargetScale_y < is_bigpank_ColWithWeakPower_TargetScale_y_minValue)
                is_bigpank_ColWithWeakPower_TargetScale_y = is_bigpank_ColWithWeakPower_TargetScale_y_minValue;
        }

        is_bigpank_ColWithWeakPower = true;

        return (new Vector3(is_bigpank_ColWithWeakPower_TargetScale_x, is_bigpank_ColWithWeakPower_TargetScale_y, 11f)) ;
    }

    public void SendMeHowMuchPowerHaveToLose(int Lose){
        // Example: power 100 losing 30 leaves 70 and a smaller target. Losing 100 or more sets
        // power to 0 without a new target, and the shot is destroyed by the caller.
        if (!isServer) { return; } //server only

        // A loss of 0, sent by a rival already at 0 power, keeps the shrink target.
        if (Lose < 1)
            return ;

        if ( (bigpank_power - Lose ) < 1 ){
            bigpank_power = 0 ;
            return ;
        }

        // Writing the SyncVar fires the hook on clients, which recomputes the same shrink target.
        // Its dirty bit (32) is set even when the loss repeats, so that clients get every loss.
        Bplosepower = Lose;
        SetDirtyBit(32u);

        bigpank_power = bigpank_power - Lose ;

        is_bigpank_ColWithWeakPower_TargetScale = CalculeNewBpScale(Lose);
    }

    //******************

    private void bigpankOnCollision ( Collision2D col ) {

        // Only the server resolves collisions. Objects on layer 17, or named with "Clone" or
        // "Destroyed", are skipped on either side.
        if (!isServer) { return; }

        if ( col.gameObject.layer == 17 ) { return; }
        if ( col.gameObject.name.Contains("Clone") ) { return; }
        if ( col.gameObject.name.Contains("Destroyed") ) { return; }

        if ( this.gameObject.layer == 17 ) { return; }
        if ( this.gameObject.name.Contains("Clone") ) { return; }
        if ( this.gameObject.name.Contains("Destroyed") ) { return; }

        // Both shots get this callback. Each side handles only the tie and its own loss, so the
        // stronger shot is charged its loss by the weaker one. Example: ours 50 against a rival's
        // 80 leaves the rival 30 and ours 0.
        if ( col.gameObject.name.Contains("b_") ) { ///BIG PANK
            
            Rival_Power = col.gameObject.GetComponent<bigpank>().bigpank_power;

            // On a tie each shot names the other as its destroyer, so both explode in their next
            // FixedUpdate.
            if (Rival_Power == bigpank_power)
            {
                col.gameObject.GetComponent<bigpank>().ForceDestroyMe_By = this.gameObject.name;
                RpcShowFumeAfterDestroy();
                ForceDestroyMe_By = col.gameObject.name;
            }
            
            if (Rival_Power > bigpank_power){
                col.gameObject.GetComponent<bigpank>().SendMeHowMuchPowerHaveToLose(bigpank_power);
                bigpank_power = 0 ;
                ForceDestroyMe_By = col.gameObject.name;
            }
        }else if ( col.gameObject.name.Contains("p_") ) { //for Plasma
            
            // Plasma follows the same tie and weaker-side rules as a rival shot, without the fume.
            Rival_Power = col.gameObject.GetComponent<plasma>().plasma_power;

            if (Rival_Power == bigpank_power)
            {
                col.gameObject.GetComponent<plasma>().ForceDestroyMe_By = this.gameObject.name;
                ForceDestroyMe_By = col.gameObject.name;
            }

            if (Rival_Power > bigpank_power) {
                col.gameObject.GetComponent<plasma>().SendMeHowMuchPowerHaveToLose(bigpank_power);
                bigpank_power = 0 ;
                ForceDestroyMe_By = col.gameObject.name;
            }
        }else if ( col.gameObject.name.Contains("kami_body") ) {
            
            //make bigpank servbigpankpos like clientbigpankpos
            Rpc_forcBptakeserverpos(this.transform.position.x);


            Rival_Power = col.gameObject.transform.parent.parent.GetComponent<kamiha>().kamiha_power;
            // Kamiha power is worth eight times as much here. Example: kamiha 10 counts as 80.
            // Against our 200, ours loses 80/50 = 1 and the kamiha stops growing. Against our 50,
            // the kamiha loses 80/10 = 8 and ours drops to 0.
            Rival_Power = Rival_Power * 8;

            if (Rival_Power == bigpank_power)
            {
                col.gameObject.transform.parent.parent.GetComponent<kamiha>().ForceDestroyMe_By = this.gameObject.name;
                ForceDestroyMe_By = col.gameObject.name;

                RpcShowFumeAfterDestroy();
            }

            if (Rival_Power < bigpank_power){
                SendMeHowMuchPowerHaveToLose(Rival_Power/50);
                col.gameObject.transform.parent.parent.GetComponent<kamiha>().Stopgrowing = true ;
            }

            if (Rival_Power > bigpank_power ) {


                col.gameObject.transform.parent.parent.GetComponent<kamiha>().SendMeHowMuchPowerHaveToLose(Rival_Power / 10);
                bigpank_power = 0;
                ForceDestroyMe_By = col.gameObject.name;

                RpcShowFumeAfterDestroy();
            }
        }else if (col.gameObject.name.Contains("front") || col.gameObject.name.Contains("back")) { /// I FRONT/BACK COMING IN FRONT OF BP 
            // A player's front or back collider records this shot's id as the last one to hit it.
            // The shot is then destroyed by the player's root object name.
            col.gameObject.GetComponent<Player_>().LastBigPankColWithMe = this.My_id ;
            ForceDestroyMe_By = col.gameObject.transform.root.name;
        }else if (my_player != null)
        if (my_player.GetComponent<NetworkIdentity>().isLocalPlayer == true) {
                if (is_released == false)
                    return;
                if (is_bigpank_fail == true)
                    return;
                ForceDestroyMe_By = col.gameObject.name;
            }

    }
    


    /// <summary>
    /// The level chooses the animation and the scale speed. The per-level speeds are replaced at
    /// the end by the GameSettings value read in Start.
    /// </summary>
    public void ReSetBigpankInfo(){
        //anim
        if (SuPer == 1) {

            bigpank_anim.SetBool("is_S1", true);
            bigpankspeed = 1000f ;
            bigpank_scale_speed = 0.5f;

        }

        if (SuPer == 2) {
            
            bigpank_anim.SetBool("is_S2", true);
            bigpankspeed = 450f ;
            bigpank_scale_speed = 0.6f;


        }
        if (SuPer == 3) {

            bigpank_anim.SetBool("is_S3", true);
            bigpankspeed = 400f ;
            bigpank_scale_speed = 0.8f;

        }
        if (SuPer == 4) {
            
            bigpank_anim.SetBool("is_S4", true);
            bigpankspeed = 350f ;
            bigpank_scale_speed = 1f;

        }

        bigpankspeed = ForcsBigPankSpeed ;
    }

    private void SetIgnoreCollision(){
        // The owner id comes from the shot's name with "b_" and "_charging" removed. The owner's
        // "front_<id>", "back_<id>" and "listning_<id>" colliders must exist under its Canvas.
        Physics2D.IgnoreCollision(my_player.transform.Find("Canvas/front_" + this.gameObject.name.Replace("b_","").Replace("_charging","")).GetComponent<Collider2D>()
            , this.GetComponent<Collider2D>() , true);
        Physics2D.IgnoreCollision(my_player.transform.Find("Canvas/back_" + this.gameObject.name.Replace("b_","").Replace("_charging","")).GetComponent<Collider2D>() 
            , this.GetComponent<Collider2D>() , true);
        Physics2D.IgnoreCollision(my_player.transform.Find("Canvas/listning_" + this.gameObject.name.Replace("b_","").Replace("_charging","")).GetComponent<Collider2D>() 
            , this.GetComponent<Collider2D>() , true);
    }


    private void Init_destroy_bigpank_empty(){
        // Uses Invoke, so the empty explosion happens after the GameSettings delay unless the
        // object is destroyed first.
        Invoke("destroy_bigpank_empty", Force_destroy_bigpank_empty_after_delay);
    }

    ////

    [ClientRpc]
    void Rpc_forcBptakeserverpos( float X ) {
        // Keeps the client's y and z values and takes only the server's x.
        this.transform.position = new Vector3( X , this.transform.position.y , this.transform.position.z );
    }

    private void ShootBigPank(){
        // A shot that has not been released never gets velocity, even if an invoke scheduled
        // earlier still fires.
        if (is_released == false) { //so bigpank can't shoot emapty one
            return;
        }

        // Moves right only when the x scale is above 1; any other value, including sizes between 0
        // and 1, moves left. Vertical velocity is kept.
        if (this.transform.localScale.x > 1) {
            GetComponent<Rigidbody2D>().velocity = new Vector2(bigpankspeed, GetComponent<Rigidbody2D>().velocity.y); //H
        } else {
            GetComponent<Rigidbody2D>().velocity = new Vector2(-bigpankspeed, GetComponent<Rigidbody2D>().velocity.y); //H
        }
    }


    private void Call_DestroyBigpankEffect(int destroyedBy_id, int destroyedBy_object , bool is_empty ){

        // The server plays the effect itself and sends the same call to every client, so the
        // explosion runs on all instances.
        if (isServer) {
            Rpc_DestroyBigpankEffect(destroyedBy_id, destroyedBy_object, is_empty);
            _DestroyBigpankEffect(destroyedBy_id, destroyedBy_object, is_empty);
        }
        
    }

    [ClientRpc]
    private void Rpc_DestroyBigpankEffect(int destroyedBy_id, int destroyedBy_object , bool is_empty ){
        _DestroyBigpankEffect(destroyedBy_id, destroyedBy_object, is_empty);
    }

    private void _DestroyBigpankEffect(int destroyedBy_id, int destroyedBy_object, bool is_empty){

        string destroyed_by_game_object_name = string.Empty ;
        string list_name = string.Empty ;

        // Codes 1 to 4 rebuild the destroyer's name from its prefix and id. Any code above 0 moves
        // the shot to layer 17 after the hit delay, so it stops colliding.
        if (destroyedBy_object > 0) { //0 : nothing , 1:plasma , 2:big pank , 3:kami ha .. , 4 : saiyan attack
            
            if (destroyedBy_object == 4) {
                destroyed_by_game_object_name = "S_" + destroyedBy_id ;
                list_name = "SaiyanList_cvs/";
            }
            

            if (destroyedBy_object == 1) {
                destroyed_by_game_object_name = "p_" + destroyedBy_id ;
                list_name = "PlasmaList_cvs/";
            }

            if (destroyedBy_object == 2) {
                destroyed_by_game_object_name = "b_" + destroyedBy_id ;
                list_name = "BigpankList_cvs/";
            }

            if (destroyedBy_object == 3) {
                destroyed_by_game_object_name = "k_" + destroyedBy_id ;
            }

            Invoke("DisableThisObject", WhenBpexplosedCanHitDelay);
        }


        // Only a player destroyer that still exists stops the shot. The shot is frozen and
        // un-released, then slides to that player's x under SaiyanList_cvs.
        if (GameObject.Find(destroyed_by_game_object_name) != null)
        if (destroyed_by_game_object_name.Contains("S_")){
            this.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;

            is_released = false;
            this.GetComponent< Rigidbody2D >().velocity = new Vector2(0f, 0f);

            MoveToColPosition = true ;
            MoveToColPosition_tergetPos = new Vector3( GameObject.Find(list_name + destroyed_by_game_object_name).transform.position.x , this.gameObject.transform.position.y , 1);
        }


        if (SuPer == 1) {
           bigpank_anim.SetBool ("is_S1", false);
        }

        if (SuPer == 2) {
           bigpank_anim.SetBool ("is_S2", false);
        }

        if (SuPer == 3) {
           bigpank_anim.SetBool ("is_S3", false);
        }

        if (SuPer == 4) {
           bigpank_anim.SetBool ("is_S4", false);
        }

        // An empty explosion uses its own animation. A real hit plays "is_explosed" and enlarges
        // the shot 1.8 times.
        if (is_empty)
        {
            bigpank_anim.SetBool("is_explosed_empty", true);
        }
        else {
            bigpank_anim.SetBool("is_explosed", true);
            this.transform.localScale = this.transform.localScale * 1.8f;
        }

        if (SoundEffect)
            if (is_bigpank_fail == false) {

                // The sound plays only for the local owner's shot or when MakeSound is set, and
                // never for a failed shot.
                if (MakeSound || IsLocalplayerbigpank)
                    source.PlayOneShot (ExplosedBP, vol);
            }

        // Scheduled from every explosion path. The guard in DestroybigPank ensures the destroy
        // runs once.
        Invoke("DestroybigPank", WhenBpexplosedCanHitDelay);

    }

    private void DisableThisObject()
    {
        // Layer 17 is ignored by bigpankOnCollision on both sides of a contact.
        this.gameObject.layer = 17;
    }

    private void DestroybigPank(){
        if (DestroybigPank_alreadydone == true)
            return;

        DestroybigPank_alreadydone = true ;

        // Only the plain "b_<id>" name gets "_Destroyed", which makes collision handlers ignore
        // the shot during its last seconds.
        if (!this.gameObject.name.Contains ("Destroyed"))
        if (this.gameObject.name == "b_"+My_id)
            this.gameObject.name = this.gameObject.name + "_Destroyed";
        
        // The server keeps the object 2 s and a client 1 s after this point.
        if ( isServer )
        Destroy( gameObject , 2f ) ;

        if ( isClient )
        Destroy( gameObject , 1f ) ;
    }

    private void DestroyFailerbigPank(){
        // Reached 1 s after failing. A failed shot always ends with an empty explosion started by
        // the server.
        if (isServer)
            Call_DestroyBigpankEffect(0, 0, true);
    }

    [ClientRpc]
    private void RpcShowFumeAfterDestroy() {
        // Plays the fume animation on the "Canvas/fume" child on every client. It is used for ties
        // against a rival shot and for kamiha contacts.
        transform.Find("Canvas/fume").GetComponent<Animator>().Play("fumeAnim");
    }

    /// <summary>
    /// Property over the failure flag. Writing through SetSyncVar with dirty bit 8 marks the change
    /// to be sent to clients.
    /// </summary>
    public bool Networkis_bigpank_fail
    {
        get
        {
            return is_bigpank_fail;
        }
        set
        {
            uint dirtyBit = 8u;
            SetSyncVar<bool>(value, ref is_bigpank_fail, dirtyBit);
        }
    }
}
