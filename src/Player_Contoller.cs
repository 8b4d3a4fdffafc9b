using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class Player_Contoller : NetworkBehaviour {
    public GameObject Main_Camera;
    private Vector2 velocity;

    private float smouthtimeY;
    private float smouthtimeX;
    private float player_posX;
    private float player_posY;
    public string player_float;
    public string default_Pfloat;

    [SerializeField]
    public float walkSpeed = 5000;
    //player run velocity
    public float runSpeed;

    [SerializeField]
    [SyncVar(hook = "change_scal")]
    public int player_localScale = 100; //change player left or right while recivig recive syncvar from server

    public int player_scal_size = 100;

    private Vector3 Easevelocity;

    public float fakeEasevelocity = 0.75f;

    private string StringDirection = string.Empty;

    //player player jumping power
    
    public float jumppower = 300;


    public bool grounded;
    public bool canDoubleJump;

    private Rigidbody2D plaYer;
    private Animator anim;

    //player array that save players on scene
    private GameObject[] plaYers;
    private GameObject plasma_charge_txt;
    private GameObject plasma_charge_time_txt;
    private GameObject player_name_ui;
    public bool is_player_walk;
    public bool is_player_run;
    

    public buttonevents btn_Script;
    public playerInit pc_script;
    

    public GameObject console;
    
    public int DirectionFromClientToServer;
    public string direction_click; //hold string from buttons click on local player client
    
    public int player_id;

    private GameObject my_locale_player;
    private GameObject plasma_charge_left;

    public bool is_playerdie;

    Vector3 PlayerPosOnServer;

    private string OldDirection;
    public string DirectionFromClientInput;

    float SyncServerPosX;
    float SyncServerPosY;

    Vector3 ForceClientTakeServerPosTargetP;

    bool CorrectingServerPosWithClientPos;

    [SyncVar]
    public int SyncPlayerDirection;

    [SyncVar(hook = "player_is_hit_now_change")]
    public bool player_is_hit_now;

    [SyncVar(hook = "can_player_move_Onchange")]
    public bool can_player_move;

    [SyncVar]
    public bool CorrectingClientPosWithServerPos;


    [SyncVar]
    public float HideAttackPowerCharge; 


    bool player_id_alreadyset;
    string newDirection;

    spawning spawning_cs;

    public bool BlockLocalPlayerMove;

    Player_ Player_Cs;

    void Awake()
    {
        


        // Awake needs a "data_provider" object with GameSettings and the child paths below. If
        // either is missing, a null reference exception is thrown.
        GameSettings_Cs = GameObject.Find("data_provider").GetComponent<GameSettings>();
        Main_Camera = GameObject.FindGameObjectWithTag("MainCamera");

        ShowSlowConAnimLayerAfterDelay = GameSettings_Cs.ShowSlowConAnimLayerAfterDelay;
        AllowHiddenAttackHits = GameSettings_Cs.AllowHiddenAttackHits;
        HideAttackPowerChargingEach = GameSettings_Cs.HideAttackPowerChargingEach;
        HideAttackPowerForceChargingEach = GameSettings_Cs.HideAttackPowerForceChargingEach;

        HideAttackPowerChargeFullAddVal = GameSettings_Cs.HideAttackPowerChargeFullAddVal;
        HideAttackPowerChargeHalfAddVal = GameSettings_Cs.HideAttackPowerChargeHalfAddVal;


        ForceClientTakeServerPosTargetPVal = GameSettings_Cs.ForceClientTakeServerPosTargetPValDefault;
        ForceNoneLocalplayerAddDistanceTargetPVal = 10;
        

        walkSpeed = GameSettings_Cs.PlayerWalkSpeed;

        CallSlowConectionAfter = GameSettings_Cs.CallSlowConectionAfter;
        
        runSpeed = GameSettings_Cs.PlayerRunSpeed;

        AddSomeDistance = GameSettings_Cs.AddSomeDistance;

        X_AttackOb = transform.Find("Canvas/X_Attack").gameObject;

        btn_Script = Main_Camera.GetComponent<buttonevents>();
        pc_script = this.gameObject.GetComponent<playerInit>();
        spawning_cs = this.gameObject.GetComponent<spawning>();
        Player_Cs = this.gameObject.GetComponent<Player_>();

        plaYer = this.gameObject.GetComponent<Rigidbody2D>();
        anim = this.gameObject.GetComponent<Animator>();




        plasma_charge_txt = this.gameObject.transform.Find("Canvas/Ui/plasma_charge_left/plasma_charge_txt").gameObject;
        plasma_charge_time_txt = this.gameObject.transform.Find("Canvas/Ui/plasma_charge_left/plasma_charge_time").gameObject;
        player_name_ui = this.gameObject.transform.Find("Canvas/Ui/name").gameObject;
        plasma_charge_left = this.gameObject.transform.Find("Canvas/Ui/plasma_charge_left").gameObject;

        if ((isLocalPlayer && isClient))
        {
            DirectionFromClientInput = string.Empty;
            
            OldDirection = string.Empty;
            
            newDirection = string.Empty;
            
        }

    }
    
    void Start()
    {

        DirectionBlocked = GameObject.Find("Canvas/Controllers/controle_left/DirectionBlocked");

        HideAttackChargeBtn = GameObject.FindGameObjectWithTag("HideAttackChargeBtn").GetComponent<Image>();

        BlokedWhileSlowConPanelAnimationAnim = GameObject.Find("Canvas/BlokedWhileSlowConPanel").GetComponent<Animator>();

        update_player_position();

        // The scale starts at 100 for right, so any x of 1 or less reads as left.
        if (this.gameObject.transform.localScale.x > 1)
        {
            player_float = "right";
        }else
        {
            player_float = "left";
        }
    }


    /// <summary>
    /// This is the hook for player_localScale. A value other than plus or minus player_scal_size
    /// scales the body but leaves player_float and the UI unchanged.
    /// </summary>
    public void change_scal(int new_val)
    {

        this.gameObject.transform.localScale = new Vector3(new_val, player_scal_size, 1);
        //i use this tow if , to sure about expected jumping from left or right
        
        if (new_val == player_scal_size)
        {
            player_float = "right";
            // The UI children get the same x sign as the parent, so the parent's flip is undone
            // and their text is not mirrored.
            plasma_charge_txt.transform.localScale = new Vector3(1 , 1, 1);
            plasma_charge_time_txt.transform.localScale = new Vector3(1, 1, 1);
            player_name_ui.transform.localScale = new Vector3(1, 1, 1);
        }
        if (new_val == -player_scal_size)
        {
            player_float = "left";
            plasma_charge_txt.transform.localScale = new Vector3(-1, 1, 1);
            plasma_charge_time_txt.transform.localScale = new Vector3(-1, 1, 1);
            player_name_ui.transform.localScale = new Vector3(-1, 1, 1);

        }

    }

    private void update_player_position()
    {
        //get current player point
        float x_val_player = this.gameObject.transform.position.x;
        float y_val_player = this.gameObject.transform.position.y;

    }

    
    public void hero_walk(string walk_direction)
    {
        
        //set walk animation
        if (walk_direction != "walk_up" && walk_direction != "walk_bottom")
        {
            anim.SetBool("is_player_walk", true);
        }

        //fix update player position variables
        update_player_position();

        // The flag is cleared again before the method returns, so no other method ever sees it as
        // true.
        is_player_walk = true;

        //just walking up side
        if (walk_direction == "walk_up")
        {
            // Vertical walking is a third of walkSpeed; for example, 6 gives 2. Running uses half
            // of runSpeed.
            this.GetComponent<Rigidbody2D>().velocity = new Vector2(this.GetComponent<Rigidbody2D>().velocity.x, walkSpeed / 3);
        }

        //just walking right side
        if (walk_direction == "walk_right")
        {
            this.GetComponent<Rigidbody2D>().velocity = new Vector2(walkSpeed, this.GetComponent<Rigidbody2D>().velocity.y);
        }

        //walking bottom
        if (walk_direction == "walk_bottom")
        {
            this.GetComponent<Rigidbody2D>().velocity = new Vector2(this.GetComponent<Rigidbody2D>().velocity.x, -walkSpeed / 3);
        }

        //walking left
        if (walk_direction == "walk_left")
        {
            this.GetComponent<Rigidbody2D>().velocity = new Vector2(-walkSpeed, this.GetComponent<Rigidbody2D>().velocity.y);
        }

        is_player_walk = false;

        plaYers = GameObject.FindGameObjectsWithTag("Player");
        
    }

    public void hero_run(string run_direction)
    {
        if (run_direction != "run_up" && run_direction != "run_bottom")
        {
            //set run animation
            anim.SetBool("is_player_run", true);
        }

        is_player_run = true;

        //just run up side
        if (run_direction == "run_up")
        {
            this.GetComponent<Rigidbody2D>().velocity = new Vector2(this.GetComponent<Rigidbody2D>().velocity.x, runSpeed / 2);
        }

        //just run right side
        if (run_direction == "run_right")
        {
            this.GetComponent<Rigidbody2D>().velocity = new Vector2(runSpeed, this.GetComponent<Rigidbody2D>().velocity.y);
        }

        //run bottom
        if (run_direction == "run_bottom")
        {
            this.GetComponent<Rigidbody2D>().velocity = new Vector2(this.GetComponent<Rigidbody2D>().velocity.x, -runSpeed / 2);
        }

        //run left
        if (run_direction == "run_left")
        {
            this.GetComponent<Rigidbody2D>().velocity = new Vector2(-runSpeed, this.GetComponent<Rigidbody2D>().velocity.y);
        }

        is_player_run = false;

    }

    
    private float AddSomeDistance;

    public void hero_move(string direction, bool NoneLocalPlayer)
    {

        if (NoneLocalPlayer)
        {

            // The remote copy eases toward a point one AddSomeDistance ahead. With a factor of 10
            // and a deltaTime of 0.02, each call covers 0.2 of the gap.
            ForceNoneLocalplayerAddDistanceTargetVal = AddSomeDistanceToPosition(ConvertDirectionToIntValue(direction), this.transform.position.x, this.transform.position.y);

            transform.position = Vector3.Lerp(gameObject.transform.position, ForceNoneLocalplayerAddDistanceTargetVal, ForceNoneLocalplayerAddDistanceTargetPVal * Time.deltaTime);
            
        }


        my_locale_player = this.gameObject;


        if (my_locale_player) {

			plaYer = my_locale_player.GetComponent<Rigidbody2D> ();

		} else {
			return;
		}

        //make player stand or return it back to stand position
        if (direction == string.Empty || direction.Contains ("Clicked")) {

			this.GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, 0);


            

            // The server clears the charge and snaps only the remote copies to its position,
            // because LocalToo is false. It also re-allows attacks.
            if (isServer)
            {


                HideAttackPowerChargeSetVal = 0.0F;
                HideAttackPowerCharge = 0;
                ForceUnchargeHideAttackPowerCharge = false;






                Rpc_ForceClientTakeServerPos(transform.position.x, transform.position.y, false, 0);

               
                spawning_cs.can_attack = true;
            }

            anim.SetBool ("is_player_run", false);
			anim.SetBool ("is_player_walk", false);
			anim.SetBool ("is_player_stand", true);
		} else {



            // Any movement blocks attacking until the next stop.
            spawning_cs.can_attack = false;

            // On the server this change is synced to the clients. On a client it changes only that
            // client's copy, until the server sends a new value.
            CorrectingClientPosWithServerPos = false;

            if (isServer) {

                // Only the lowercase horizontal strings start a charge. A double press targets 1
                // and a single press targets 0.5. Diagonal strings and "RIGHT_release" or
                // "LEFT_release" set no target, because of case.
                if (direction.Contains("left") || direction.Contains("right"))
                {
                    ForceUnchargeHideAttackPowerCharge = false;
                    HideAttackPowerCharge = 0;

                    if (direction.Contains("double"))
                    {

                        HideAttackPowerChargeSetVal = 1;

                    }
                    else
                    {
                        HideAttackPowerChargeSetVal = 0.5F;
                    }
                }
               
            }

            // The diagonal tests must come before the plain "UP" and "BOTTOM" tests, because
            // "UPLEFT_one" also contains "UP". Contains is case-sensitive, so the lowercase
            // "right" and "left" tests never match the uppercase diagonal strings.
            if (direction.Contains("UPLEFT"))
            {
                // This goes through the property so the value is stored, and on a host change_scal
                // runs, before the next line reads player_localScale. The 100 used on the next
                // line matches change_scal's y only while player_scal_size stays 100.
                Networkplayer_localScale = -player_scal_size;
                this.gameObject.transform.localScale = new Vector3(player_localScale, 100, 1);
                player_float = "left";

                if (direction.Contains ("double")) {
					hero_run ("run_left");
					hero_run ("run_up");
				} else {
					hero_walk ("walk_left");
					hero_walk ("walk_up");
				}
			} else if (direction.Contains("UPRIGHT"))
            {
                Networkplayer_localScale = player_scal_size;
                this.gameObject.transform.localScale = new Vector3(player_localScale , 100, 1);
                player_float = "right";

                if (direction.Contains ("double")) {
					hero_run ("run_right");
					hero_run ("run_up");
				} else {
					hero_walk ("walk_right");
					hero_walk ("walk_up");
				}
			} else if (direction.Contains("BOTTOMRIGHT"))
            {
                Networkplayer_localScale = player_scal_size;
                this.gameObject.transform.localScale = new Vector3(player_localScale, 100, 1);
                player_float = "right";

                if (direction.Contains ("double")) {
					hero_run ("run_right");
					hero_run ("run_bottom");
				} else {
					hero_walk ("walk_right");
					hero_walk ("walk_bottom");
				}
			} else if (direction.Contains("BOTTOMLEFT"))
            {
                Networkplayer_localScale = -player_scal_size;
                this.gameObject.transform.localScale = new Vector3(player_localScale, 100, 1);
                player_float = "left";

                if (direction.Contains ("double")) {
					hero_run ("run_left");
					hero_run ("run_bottom");
				} else {
					hero_walk ("walk_left");
					hero_walk ("walk_bottom");
				}
			} else if (direction.Contains("UP"))
            {
				// The vertical-only moves keep the x velocity they find, so it is zeroed first to
				// stop earlier sideways motion.
				this.GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, 0);

				if (direction.Contains ("double")) {
					hero_run ("run_up");
				} else {
					hero_walk ("walk_up");
				}
			} else if (direction.Contains("BOTTOM"))
            {
				this.GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, 0);

				if (direction.Contains ("double")) {
					hero_run ("run_bottom");
				} else {
					hero_walk ("walk_bottom");
				}
			} else if (direction.Contains("right"))
            {
				Networkplayer_localScale = player_scal_size;
				this.gameObject.transform.localScale = new Vector3(player_localScale, 100 , 1);
				player_float = "right";
				this.GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, 0);

				if (direction.Contains ("double")) {
					hero_run ("run_right");
				} else {
					hero_walk ("walk_right");
				}
			}
            else if (direction.Contains("left"))
            {
				Networkplayer_localScale = -player_scal_size;
				this.gameObject.transform.localScale = new Vector3(player_localScale , 100 , 1);
				player_float = "left";
				this.GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, 0);

				if (direction.Contains ("double")) {
					hero_run ("run_left");
				} else {
					hero_walk ("walk_left");
				}
			}
        }
    }

    

    void Update()
    {
        if (isClient && isLocalPlayer)
        {
            // The charge stays between 0 and 1, which matches the fill range of an Image.
            HideAttackChargeBtn.fillAmount = HideAttackPowerCharge;
        }
    }

    GameSettings GameSettings_Cs;
  
    public bool DisableDirectionBtns;




    float ForceNoneLocalplayerAddDistanceTargetPVal;
    Vector3 ForceNoneLocalplayerAddDistanceTargetVal;

    void FixedUpdate()
    {

        // Nothing runs until the object's name contains "S_". The id is parsed once from the rest
        // of the name; for example, "S_7" gives 7. Any other text after removing "S_" makes
        // Int32.Parse throw.
        if (!gameObject.name.Contains("S_")) {
			return;
		}

        if(!player_id_alreadyset)
        {
            player_id = Int32.Parse(gameObject.name.Replace("S_" , string.Empty));
            player_id_alreadyset = true;
        }
          

        if (isServer)
        {
            

            if (HideAttackPowerCharge > 0)
            {
                // Enabling happens once per hidden period, guarded by the two flags. Disabling
                // happens once when the charge is back at 0.
                if (HidePlayerNow)
                {
                    if (!HiddenAttackEnableAlreadyCalled)
                    {
                        HiddenAttackEnableAlreadyCalled = true;
                        HiddenAttackDisableAlreadyCalled = false;
                        X_AttackOb.GetComponent<X_Attack>().CanHit = false;

                        HiddenAttackEnable();
                    }
                   
                }

            }else
            {
                if (HidePlayerNow)
                {
                    HidePlayerNow = false;

                    if (!HiddenAttackDisableAlreadyCalled)
                    {
                        HiddenAttackDisableAlreadyCalled = true;

                       // If X_Attack has already detected a collision, the disable step is skipped
                       // here.
                       if(!X_AttackOb.GetComponent<X_Attack>().HiddenAttackColdetected)
                        {
                            HiddenAttackDisableLoading();
                        }
                        
                    }
                }
            }


            HideAttackChargeProcess();
        }

        // This runs on every copy, server included, so a blocked player stays still even if
        // physics pushes it.
        if (!can_player_move) //fix player walk while attack
        {
			this.GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, 0);
        }


        if (isClient && isLocalPlayer)
        {
            if (!can_player_move)
            {
                // The blocked marker is shown and hidden by scale, not by activation.
                DirectionBlocked.transform.localScale = new Vector3(1, 1, 1);
            }
            else
            {
                DirectionBlocked.transform.localScale = new Vector3(0, 0, 0);
            }
        }
        

        is_playerdie = Player_Cs.is_playerdie;

        // Everything below waits until the spawning component reports the player ready.
        if (!spawning_cs.PlayerIsReady)
        {
            return;
        }

        // This only ever clears the flag. Movement comes back through the can_player_move hook or
        // through Target_MsgReceiveConfirmation.
        if (is_playerdie || player_is_hit_now)
        {
            can_player_move = false;
        }


        if (isClient && isLocalPlayer)
        {
            // While DisableDirectionBtns is set, a stop is sent to the server on every physics
            // step.
            if (DisableDirectionBtns)
            {
                DirectionFromClientInput = "Clicked";
                DirectionFromClientToServer = ConvertDirectionToIntValue(DirectionFromClientInput);

                // If Target_MsgReceiveConfirmation does not cancel this within
                // ShowSlowConAnimLayerAfterDelay seconds, the local player is frozen and the
                // slow-connection panel plays.
                Invoke("ShowSlowConAnimLayer", ShowSlowConAnimLayerAfterDelay);

                Cmdsenddirectiontoserver(DirectionFromClientToServer, player_id, transform.position.x,transform.position.y);
                
                // The time is cut to whole seconds.
                DirectionCommadSentAT = (int)Time.time;

                DirectionCommadReceived = false;

                hero_move(DirectionFromClientInput, false);

            }else
            {
                DirectionFromClientInput = btn_Script.direction_click;
            }
        }

        // While the player is blocked, no direction is sent. Up or down input asks the server to
        // cancel the attack, unless attack is held or charged_for is 1 or 2.
        if (!can_player_move)
        {
            DirectionFromClientInput = btn_Script.direction_click;

            if(isClient && isLocalPlayer && (DirectionFromClientInput.Contains("UP") || DirectionFromClientInput.Contains("BOTTOM")))
            {
                if (!btn_Script.IsPlayerHoldingAttack && spawning_cs.charged_for != 1 && spawning_cs.charged_for != 2)
                {
                    Cmd_AskServerCancelAttack(player_id);
                }
                
            }
            
            return;
        }

        //okay to run it just for other none local players , other vice i should not run it for local player
        if (SyncPlayerDirection > 0)
        {
            newDirection = ConvertDirectionToStringValue(SyncPlayerDirection);
        }



        // Other players' copies move only when the synced direction changes, one step per change.
        if ((OldDirection != newDirection) && can_player_move && !isLocalPlayer)
        {

            hero_move(newDirection , true);


        }

        OldDirection = newDirection;

        // Awake gives these fields a value only when the local player check passes there. On other
        // copies they can start null, and these lines keep them non-null for the Contains calls.
        if (OldDirection == null)
        {
            OldDirection = string.Empty;
        }

        if (newDirection == null)
        {
            newDirection = string.Empty;
        }

        if (isClient && isLocalPlayer && !BlockLocalPlayerMove)
        {

            // OldDirection comes from the direction the server synced back, not from the last
            // input sent. The command is therefore sent again on every physics step until the
            // server's direction matches the input.
            if (DirectionFromClientInput != OldDirection)
            {
                DirectionFromClientToServer = ConvertDirectionToIntValue(DirectionFromClientInput);

                Invoke("ShowSlowConAnimLayer", ShowSlowConAnimLayerAfterDelay);

                Cmdsenddirectiontoserver(DirectionFromClientToServer, player_id, transform.position.x, transform.position.y);

                DirectionCommadSentAT = (int)Time.time;

                DirectionCommadReceived = false;


                hero_move(DirectionFromClientInput, false);
            }
            
        }


        if (isClient)
        {
            if (CorrectingClientPosWithServerPos)
            {
                // The flag is set by Rpc_ForceClientTakeServerPos and cleared by any movement in
                // hero_move. Each step covers ForceClientTakeServerPosTargetPVal times deltaTime
                // of the remaining gap.
                transform.position = Vector3.Lerp(gameObject.transform.position, ForceClientTakeServerPosTargetP, ForceClientTakeServerPosTargetPVal * Time.deltaTime);
            }
        }
    }

    public void Resenddirectiontoserver()
    {
        DirectionFromClientInput = btn_Script.direction_click;
        DirectionFromClientToServer = ConvertDirectionToIntValue(DirectionFromClientInput);

        Invoke("ShowSlowConAnimLayer", ShowSlowConAnimLayerAfterDelay);

        Cmdsenddirectiontoserver(DirectionFromClientToServer, player_id, transform.position.x, transform.position.y);

        hero_move(DirectionFromClientInput, false);
    }








    /// <summary>
    /// The server moves the charge toward HideAttackPowerChargeSetVal once per physics step. For
    /// example, with a target of 0.5 and a half step of 0.2, the charge goes 0, 0.2, 0.4, then 0.5
    /// after the clamp. Reaching the target sets the force-uncharge flag, and the charge then
    /// drains to 0.
    /// </summary>
    void HideAttackChargeProcess()
    {


        if (ForceUnchargeHideAttackPowerCharge && HideAttackPowerCharge > 0)
        {

            HideAttackPowerCharge = HideAttackPowerCharge - HideAttackPowerForceChargingEach;

            if(HideAttackPowerCharge < 0)
            {
                HideAttackPowerCharge = 0;
            }

            
        }else
        {





            // This is an exact float comparison. It can only succeed because the clamp below lands
            // the charge exactly on the target.
            if (HideAttackPowerCharge == HideAttackPowerChargeSetVal)
            {
                ForceUnchargeHideAttackPowerCharge = true;
            }
            else if (HideAttackPowerCharge < HideAttackPowerChargeSetVal)
            {


                // Only the targets 1 and 0.5 have a step size. Any other target below the charge
                // is never climbed toward.
                if (HideAttackPowerChargeSetVal == 1)
                {
                    HideAttackPowerCharge = HideAttackPowerCharge + HideAttackPowerChargeFullAddVal;

                }

                if (HideAttackPowerChargeSetVal == 0.5F)
                {
                    HideAttackPowerCharge = HideAttackPowerCharge + HideAttackPowerChargeHalfAddVal;
                }



                if(HideAttackPowerCharge > HideAttackPowerChargeSetVal)
                {
                    HideAttackPowerCharge = HideAttackPowerChargeSetVal;
                }

            }


            else if (HideAttackPowerCharge > HideAttackPowerChargeSetVal)
            {
                HideAttackPowerCharge = HideAttackPowerCharge - HideAttackPowerChargingEach;

                if(HideAttackPowerCharge < 0)
                {
                    HideAttackPowerCharge = 0;
                }
            }








        }



    }

    public float HideAttackPowerChargeSetVal;

    public Image HideAttackChargeBtn;

    public bool ForceUnchargeHideAttackPowerCharge;


    public GameObject HiddenAttackOb;
    public bool HidePlayerNow;

    public bool HiddenAttackEnableAlreadyCalled;
    public bool HiddenAttackDisableAlreadyCalled;
    public void HiddenAttackEnable()
    {




        if (AllowHiddenAttackHits)
        {
            spawning_cs.can_attack = false;

            X_AttackOb.GetComponent<X_Attack>().CanHitByHiddenAttack = true;
        }
        
        
        // The hidden state switches the layer, and both disable methods set it back to 14.
        gameObject.layer = 24;

        spawning_cs.Rpc_PlayHiddenAtttackPlay();

    }

    public void HiddenAttackDisableLoading()
    {


        gameObject.layer = 14;

        HidePlayerNow = false;


        X_AttackOb.GetComponent<X_Attack>().CanHitByHiddenAttack = false;
        X_AttackOb.GetComponent<X_Attack>().CanHit = false;

        spawning_cs.can_attack = true;

        spawning_cs.Rpc_PlayHiddenAtttackStop();

    }

    public void HiddenAttackDisableAll()
    {

        HidePlayerNow = false;

        X_AttackOb.GetComponent<X_Attack>().CanHitByHiddenAttack = false;
        X_AttackOb.GetComponent<X_Attack>().CanHit = false;

        gameObject.layer = 14;

        spawning_cs.can_attack = true;

        spawning_cs.Rpc_PlayHiddenAttackStopAll(transform.position.x,transform.position.y);

    }

    public GameObject X_AttackOb;
    private int DirectionCommadSentAT;
    private float CallSlowConectionAfter;

    private int IntDirection;

    bool DirectionCommadReceived;

    /// <summary>
    /// The hook has to assign the field itself, because the synced value is handed to it.
    /// </summary>
    void can_player_move_Onchange(bool new_can_player_move)
    {
        can_player_move = new_can_player_move;
    }

        GameObject DirectionBlocked;

    Vector2 LastVelocityBeforeBlocked;

    void player_is_hit_now_change(bool Hit)
    {
        // Only the owning client freezes its body. Clearing the hit sets only FreezeRotation,
        // replacing any other constraints.
        if (!isLocalPlayer)
        {
            return;
        }

        if (Hit)
        {
            GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
            GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
        }
        else
        {
            GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
        }
    }

    float HideAttackPowerChargingEach;
    float HideAttackPowerForceChargingEach;
    float HideAttackPowerChargeFullAddVal;
    float HideAttackPowerChargeHalfAddVal;

    bool AllowHiddenAttackHits;



    [Command]
    void Cmd_AskServerCancelAttack(int sender_player_id)
    {

        if(player_id != sender_player_id)
        {
            //its not same player
            return;
        }

        spawning_cs.CancelCurrentAttack();

    }




    //show tiny animation while
    //local player check block msg from server
    Animator BlokedWhileSlowConPanelAnimationAnim;



    float ShowSlowConAnimLayerAfterDelay;

    void ShowSlowConAnimLayer()
    {

        BlokedWhileSlowConPanelAnimationAnim.SetBool("Play", true);


        can_player_move = false;

        anim.SetBool("is_player_stand", true);

        DirectionFromClientInput = "Clicked";

        GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);

    }

    [TargetRpc]
    public void Target_MsgReceiveConfirmation(NetworkConnection target)
    {

        // CancelInvoke by name drops every pending call of this method, so one confirmation also
        // clears the calls queued by earlier sends.
        CancelInvoke("ShowSlowConAnimLayer");
        can_player_move = true;
            

            BlokedWhileSlowConPanelAnimationAnim.SetBool("Play", false);


    }



    [ClientRpc]
    public void Rpc_ForceClientTakeServerPos(float SyncServerPosX, float SyncServerPosY, bool LocalToo , float speed)
    {
        
        // DirectionCommadReceived is set even when the local player is then skipped.
        if (isLocalPlayer)
        {
            DirectionCommadReceived = true;
        }


        if (!LocalToo)
        {

            if (isLocalPlayer)
            {
                return;
            }
        }

        newDirection = string.Empty;

        // A host resets the synced direction to 1, the stop, instead of easing toward a target.
        if (isServer)
        {
            SyncPlayerDirection = 1;
            newDirection = string.Empty;
        }
        else
        {

            ForceClientTakeServerPosTargetP = new Vector3(SyncServerPosX, SyncServerPosY, gameObject.transform.position.z);

            CorrectingClientPosWithServerPos = true;

            // A speed of 0 selects the default easing factor from GameSettings.
            if (speed == 0)
            {
                ForceClientTakeServerPosTargetPVal = GameSettings_Cs.ForceClientTakeServerPosTargetPValDefault;
            }else
            {
                ForceClientTakeServerPosTargetPVal = speed;
            }


        }
    }

    public float ForceClientTakeServerPosTargetPVal;

    [Command]
    public void Cmdsenddirectiontoserver(int DirectionFromClient , int sender_player_id, float MyXpos, float MyYpos)
    {

        // Commands carrying another player's id are ignored.
        if (player_id != sender_player_id)
        {

            //its not same player
            return;
        }

        // The confirmation goes out before the move is applied. It cancels the client's pending
        // slow-connection freeze.
        Target_MsgReceiveConfirmation(connectionToClient);



        SyncPlayerDirection = DirectionFromClient;

        // The server places the player at the position the client reported, then pushes it one
        // AddSomeDistance further along the direction.
        transform.position = AddSomeDistanceToPosition(DirectionFromClient, MyXpos, MyYpos);




    }




    /// <summary>
    /// Double and single codes give the same offset. The codes 1, the release codes and unknown
    /// codes leave the position as given. For example, with AddSomeDistance 2, the point (10, 5)
    /// and code 19 give (8, 7). The z value always comes from this transform.
    /// </summary>
    Vector3 AddSomeDistanceToPosition(int DirectionCode, float MyXpos, float MyYpos)
    {

        Vector3 PositionResult = new Vector3();

        //UP 2 double - 3 only up
        if (DirectionCode == 3)
        {
            MyYpos = MyYpos + AddSomeDistance;
        }
        else if (DirectionCode == 2)
        {
        //2 double
            MyYpos = MyYpos + AddSomeDistance;
        }//END UP

        //right 6 double - 7 single
        else if (DirectionCode == 7)
        {
            MyXpos = MyXpos + AddSomeDistance;
        }
        else if (DirectionCode == 6)
        {
        //6 double
            MyXpos = MyXpos + AddSomeDistance;
        }//END right

        //bottom 10 double - 11 single
        else if (DirectionCode == 11)
        {
            MyYpos = MyYpos - AddSomeDistance;
        }
        else if (DirectionCode == 10)
        {
        //10 double
            MyYpos = MyYpos - AddSomeDistance;
        }//END bottom

        //left 14 double - 15 single
        else if (DirectionCode == 15)
        {
            MyXpos = MyXpos - AddSomeDistance;
        }
        else if (DirectionCode  == 14)
        {
            //14 double
            MyXpos = MyXpos - AddSomeDistance;
        }//END left

        //upleft 18 double - 19 single
        else if (DirectionCode  == 19)
        {
            MyYpos = MyYpos + AddSomeDistance;
            MyXpos = MyXpos - AddSomeDistance;
         }
        else if (DirectionCode == 18)
        {
            //18 double
            MyYpos = MyYpos + AddSomeDistance;
            MyXpos = MyXpos - AddSomeDistance;
        }//END upleft

        //upright 22 double - 23 single
        else if (DirectionCode == 22)
        {
            //22 double
            MyYpos = MyYpos + AddSomeDistance;
            MyXpos = MyXpos + AddSomeDistance;
        }
        else if (DirectionCode == 23)
        {
            MyYpos = MyYpos + AddSomeDistance;
            MyXpos = MyXpos + AddSomeDistance;
        }//END upright

        //bottomright 26 double - 27 single
        else if (DirectionCode == 27)
        {
            MyYpos = MyYpos - AddSomeDistance;
            MyXpos = MyXpos + AddSomeDistance;
        }
        else if (DirectionCode == 26)
        {
            //26 double
            MyYpos = MyYpos - AddSomeDistance;
            MyXpos = MyXpos + AddSomeDistance;
        }//END bottomright

        //bottomleft 30 double - 31 single
        else if (DirectionCode == 31)
        {
            MyYpos = MyYpos - AddSomeDistance;
            MyXpos = MyXpos - AddSomeDistance;
        }
        else if (DirectionCode == 30)
        {
            //30 double
            MyYpos = MyYpos - AddSomeDistance;
            MyXpos = MyXpos - AddSomeDistance;
        }//END bottomleft

        PositionResult = new Vector3(MyXpos, MyYpos, transform.position.z);

        return PositionResult;

    }



    void BlocLocalPlayerWhileNoneLPlayersUpdated()
    {

        can_player_move = false;


        GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
        newDirection = string.Empty;
        
        // The panel is shown by scaling it up rather than activating it.
        GameObject.Find("Canvas_2/BlokedWhileSlowConPanel").transform.localScale = new Vector3(50, 50, 1);

    }




    /// <summary>
    /// The strings here must match the ones hero_move tests and ConvertDirectionToIntValue reads,
    /// case included. Unlisted codes such as 5 or 9 give an empty string, which hero_move treats as
    /// standing.
    /// </summary>
    string ConvertDirectionToStringValue(int IntDirectionValue)
    {
        if (IntDirectionValue == 1)
        {
            StringDirection = "Clicked";
        }

        else if (IntDirectionValue == 2)
        {
            StringDirection = "UP_double";

        }
        else if (IntDirectionValue == 3)
        {
            StringDirection = "UP_one";

        }
        else if (IntDirectionValue == 4)
        {
            StringDirection = "UP_release";

        }






        else if (IntDirectionValue == 6)
        {
            StringDirection = "right_double";

        }
        else if (IntDirectionValue == 7)
        {
            StringDirection = "right_one";

        }
        else if (IntDirectionValue == 8)
        {
            StringDirection = "RIGHT_release";

        }






        else if (IntDirectionValue == 10)
        {
            StringDirection = "BOTTOM_double";

        }
        else if (IntDirectionValue == 11)
        {
            StringDirection = "BOTTOM_one";

        }
        else if (IntDirectionValue == 12)
        {
            StringDirection = "BOTTOM_release";

        }









        else if (IntDirectionValue == 14)
        {
            StringDirection = "left_double";

        }
        else if (IntDirectionValue == 15)
        {
            StringDirection = "left_one";

        }
        else if (IntDirectionValue == 16)
        {
            StringDirection = "LEFT_release";

        }



        else if (IntDirectionValue == 18)
        {
            StringDirection = "UPLEFT_double";

        }
        else if (IntDirectionValue == 19)
        {
            StringDirection = "UPLEFT_one";

        }
        else if (IntDirectionValue == 20)
        {
            StringDirection = "UPLEFT_release";

        }
        //end UPLEFT


        else if (IntDirectionValue == 22)
        {
            StringDirection = "UPRIGHT_double";

        }
        else if (IntDirectionValue == 23)
        {
            StringDirection = "UPRIGHT_one";

        }
        else if (IntDirectionValue == 24)
        {
            StringDirection = "UPRIGHT_release";

        }
        //end UPRIGHT


        else if (IntDirectionValue == 26)
        {
            StringDirection = "BOTTOMRIGHT_double";

        }
        else if (IntDirectionValue == 27)
        {
            StringDirection = "BOTTOMRIGHT_one";

        }
        else if (IntDirectionValue == 28)
        {
            StringDirection = "BOTTOMRIGHT_release";

        }
        //end BOTTOMRIGHT



        else if (IntDirectionValue == 30)
        {
            StringDirection = "BOTTOMLEFT_double";

        }
        else if (IntDirectionValue == 31)
        {
            StringDirection = "BOTTOMLEFT_one";

        }
        else if (IntDirectionValue == 32)
        {
            StringDirection = "BOTTOMLEFT_release";

        }//end BOTTOMLEF
        else
        {
            StringDirection = string.Empty;
        }

        return StringDirection;

    }

    int ConvertDirectionToIntValue(string StringDirectionValue)
    {
        // A string that names no direction gives 1, the stop, as hero_move stands the player on
        // an empty string.
        IntDirection = 1;

        // Each test is independent and the strings differ, so at most one of them changes
        // IntDirection.
        if (StringDirectionValue == "Clicked")
        {

            IntDirection = 1;

        }

        if (StringDirectionValue == "UP_double")
        {
            IntDirection = 2;

        }

        if (StringDirectionValue == "UP_one")
        {
            IntDirection = 3;

        }

        if (StringDirectionValue == "UP_release")
        {
            IntDirection = 4;

        }







        if (StringDirectionValue == "right_double")
        {
            IntDirection = 6;

        }


        if (StringDirectionValue == "right_one")
        {
            IntDirection = 7;

        }

        if (StringDirectionValue == "RIGHT_release")
        {
            IntDirection = 8;

        }



        if (StringDirectionValue == "BOTTOM_double")
        {
            IntDirection = 10;

        }

        if (StringDirectionValue == "BOTTOM_one")
        {
            IntDirection = 11;

        }

        if (StringDirectionValue == "BOTTOM_release")
        {
            IntDirection = 12;

        }






        if (StringDirectionValue == "left_double")
        {
            IntDirection = 14;

        }

        if (StringDirectionValue == "left_one")
        {
            IntDirection = 15;

        }

        if (StringDirectionValue == "LEFT_release")
        {
            IntDirection = 16;

        }









        if (StringDirectionValue == "UPLEFT_double")
        {
            IntDirection = 18;

        }

        if (StringDirectionValue == "UPLEFT_one")
        {
            IntDirection = 19;

        }


        if (StringDirectionValue == "UPLEFT_release")
        {
            IntDirection = 20;

        }




        if (StringDirectionValue == "UPRIGHT_double")
        {
            IntDirection = 22;

        }

        if (StringDirectionValue == "UPRIGHT_one")
        {
            IntDirection = 23;

        }


        if (StringDirectionValue == "UPRIGHT_release")
        {
            IntDirection = 24;

        }





        if (StringDirectionValue == "BOTTOMRIGHT_double")
        {
            IntDirection = 26;

        }

        if (StringDirectionValue == "BOTTOMRIGHT_one")
        {
            IntDirection = 27;

        }

        if (StringDirectionValue == "BOTTOMRIGHT_release")
        {
            IntDirection = 28;

        }



        if (StringDirectionValue == "BOTTOMLEFT_double")
        {
            IntDirection = 30;

        }

        if (StringDirectionValue == "BOTTOMLEFT_one")
        {
            IntDirection = 31;

        }

        if (StringDirectionValue == "BOTTOMLEFT_release")
        {
            IntDirection = 32;

        }

        return IntDirection;
    }

    public int Networkplayer_localScale
    {
        get
        {
            return player_localScale;
        }
        set
        {
            // Each networked field's setter uses its own dirty bit. On a host, the hook runs
            // first, so the same process sees the change immediately. The guard flag stops the
            // hook from re-entering this setter, and SetSyncVar stores the value afterwards.
            uint dirtyBit = 1u;
            if (NetworkServer.localClientActive && !base.syncVarHookGuard)
            {
                base.syncVarHookGuard = true;
                change_scal(value);
                base.syncVarHookGuard = false;
            }
            SetSyncVar<int>(value, ref player_localScale, dirtyBit);
        }
    }

    public bool Networkplayer_is_hit_now
    {
        get
        {
            return player_is_hit_now;
        }
        set
        {
            uint dirtyBit = 4u;
            if (NetworkServer.localClientActive && !base.syncVarHookGuard)
            {
                base.syncVarHookGuard = true;
                player_is_hit_now_change(value);
                base.syncVarHookGuard = false;
            }
            SetSyncVar<bool>(value, ref player_is_hit_now, dirtyBit);
        }
    }

    public bool Networkcan_player_move
    {
        get
        {
            return can_player_move;
        }
        set
        {
            uint dirtyBit = 8u;
            if (NetworkServer.localClientActive && !base.syncVarHookGuard)
            {
                base.syncVarHookGuard = true;
                can_player_move_Onchange(value);
                base.syncVarHookGuard = false;
            }
            SetSyncVar<bool>(value, ref can_player_move, dirtyBit);
        }
    }

    public void CallRpc_ForceClientTakeServerPos(float SyncServerPosX, float SyncServerPosY, bool LocalToo, float speed)
    {
        // This call is allowed only where a server is running.
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function Rpc_ForceClientTakeServerPos called on client.");
            return;
        }
        Rpc_ForceClientTakeServerPos(SyncServerPosX, SyncServerPosY, LocalToo, speed);
    }
}
