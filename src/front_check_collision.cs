/*
 * Turns hits on one side of a player into a frozen hit state, a pull toward the attacker and
 * damage. Unity's OnCollisionEnter2D, OnCollisionStay2D and OnTriggerStay2D pass the contact to
 * the Global handlers with the side "front". Those handlers skip the player's own projectiles and
 * repeat hits, then call player_hit. On the server they also compute damage and pass it to
 * Player_.Takedomage, with ids parsed from object names. player_hit freezes the root and schedules
 * reActivePlayerActions after playerDomageduration; that method unfreezes it and clears the pull
 * flags Update reads every frame.
 */
using UnityEngine;
using UnityEngine.Networking;

public class front_check_collision : NetworkBehaviour
{
    private Player_ player_cs;
    /// <summary>
    /// Grandparent of this collider's object. Awake needs the collider two levels below the player
    /// root, which holds Player_, spawning, Player_Contoller, Animator, Rigidbody2D and a
    /// Canvas/X_Attack child.
    /// </summary>
    private GameObject playerroot;

    /// <summary>
    /// Read once in Start from the root's NetworkIdentity. Server-only steps below are gated on
    /// is_imServer, and the camera shake on is_imLocalPlayer.
    /// </summary>
    private bool is_imServer, is_imLocalPlayer, is_imClient;

    private Animator player_anim;

    //kami
    private bool PlayerHitbyKamiha;
    /// <summary>
    /// Name of the kamiha root that last hit this player. While PlayerHitbyKamiha is set, Update
    /// looks this name up every frame.
    /// </summary>
    private string hit_by_kamiha;
    /// <summary>
    /// Time.time before which further kamiha stay-contacts return early. It is written only in the
    /// server branch of OnCollisionStay2Dglobal.
    /// </summary>
    private float nextTimeToCountkimhaDomage;
    private float CountkimhaDomageEach;


    /// <summary>
    /// Raised by player_hit and lowered by reActivePlayerActions.
    /// </summary>
    public bool player_is_hit_now;

    private GameObject MainCamera;
    private camerafollow camerafollow_cs;


    private int domage_amount;

    /// <summary>
    /// Refreshed from GameSettings every Update, so a hit schedules its release with the value
    /// current at that frame.
    /// </summary>
    private float playerDomageduration;

    /// <summary>
    /// rivalSuper holds the super level of the last attacker and is set in each server damage
    /// branch. MySuper is copied from spawning every Update.
    /// </summary>
    public int rivalSuper = 1;
    public int MySuper = 1;

    private GameObject MyX_Attackob;


    private spawning spawningCs; 
    private Player_Contoller Player_Contoller_Cs;

    private GameSettings GameSettings_Cs;


    //X_Attack
    private bool PlayerHitbyXAttack;
    /// <summary>
    /// Grandparent name of the X_Attack trigger that hit. Update pulls toward that object's
    /// Canvas/X_Attack/hitedplayerPos.
    /// </summary>
    private string hitXAttack_byName;


    public bool DisableColFromThisSide;


    


    /// <summary>
    /// Each lookup here dereferences its result directly, so a missing "data_provider" object,
    /// MainCamera tag or Canvas/X_Attack child throws instead of leaving a null field.
    /// </summary>
    void Awake()
    {
        GameSettings_Cs = GameObject.Find("data_provider").GetComponent<GameSettings>();

        //player root
        playerroot = this.gameObject.transform.parent.parent.gameObject;
        MyX_Attackob = playerroot.transform.Find("Canvas/X_Attack").gameObject;
        //player cs
        player_cs = playerroot.GetComponent<Player_>();
        spawningCs = playerroot.GetComponent<spawning>();
        Player_Contoller_Cs = playerroot.GetComponent<Player_Contoller>();
        //player Animator
        player_anim = playerroot.GetComponent<Animator>();
        //main camera
        MainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        camerafollow_cs = MainCamera.GetComponent<camerafollow>();



    }

    private void Start()
    {
        is_imServer = playerroot.GetComponent<NetworkIdentity>().isServer;
        is_imLocalPlayer = playerroot.GetComponent<NetworkIdentity>().isLocalPlayer;
        is_imClient = playerroot.GetComponent<NetworkIdentity>().isClient;

        // The kamiha hit interval is read once here, while playerDomageduration is re-read every
        // Update.
        CountkimhaDomageEach = GameSettings_Cs.CountkimhaDomageEach;
    }

    // Update is called once per frame
    void Update()
    {

        MySuper = spawningCs.SuPer;
        playerDomageduration = GameSettings_Cs.playerDomageduration;


        // The collider copies the root's layer when it is 17 or 24 and otherwise uses 16. So it
        // follows the root's change to 17 in player_hit, and back to 14 (collider 16) in
        // reActivePlayerActions, on the next frame.
        if(playerroot.layer == 17 ) //Disabled With B 
        {
            this.gameObject.layer = 17;
        }
        else if(playerroot.layer == 24) //Extrim_asset
        {
            this.gameObject.layer = 24;
        }
        else
        {
            this.gameObject.layer = 16;
        }

        // While held by a kamiha, the root drifts toward that beam's head. A lerp factor of 0.5 *
        // deltaTime covers about 0.8% of the remaining gap per frame at 60 fps.
        if(PlayerHitbyKamiha)
        {
            if(GameObject.Find(hit_by_kamiha) != null)
            {
                playerroot.transform.position = Vector3.Lerp(playerroot.transform.position, GameObject.Find(hit_by_kamiha).transform.Find("Canvas/kami_head").position, 0.5f * Time.deltaTime);
            }
        }

        // The X_Attack pull uses 10 * deltaTime, about 17% of the gap per frame at 60 fps, so the
        // root reaches hitedplayerPos far faster than a kamiha pull.
        if(PlayerHitbyXAttack)
        {
            if(GameObject.Find(hitXAttack_byName) != null)
            {
                playerroot.transform.position = Vector3.Lerp(playerroot.transform.position, GameObject.Find(hitXAttack_byName).transform.Find("Canvas/X_Attack/hitedplayerPos").position, 10 * Time.deltaTime);
            }
        }

        



    }





    /// <summary>
    /// Freezes the root on every peer that receives the contact. The server also moves it to layer
    /// 17 and cancels and disables its actions. It then has clients play the hit animation and take
    /// the server position, and aborts the player's own charging attacks.
    /// </summary>
    public void player_hit(string direction)
    {
        playerroot.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation; //lock everything


        playerroot.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);




        if(is_imServer == true)
        {

            //prevent players from u hit them again : cant get damage while there is damage, prevent instaKO cuz of this issue.
            //禁止對方攻擊 防止ko的bug
            playerroot.layer = 17;

            Player_Contoller_Cs.HidePlayerNow = false;
            //Active Player (Lettal impact effect)
            playerroot.GetComponent<Player_>().NetworkActiveDisabledLayer = true; 
            //have to do things here or will have bugs
            //覆蓋:要在這做不然會bug
            spawningCs.CancelCurrentAttack();
            spawningCs.DisablePlayerActions("all");

            //move player to hit point (wait) ========
            Player_Contoller_Cs.Networkplayer_is_hit_now = true;
            playerroot.GetComponent<Player_>().CallRpc_player_hit_anim(direction);
            Player_Contoller_Cs.CallRpc_ForceClientTakeServerPos(playerroot.transform.position.x, playerroot.transform.position.y, true, 50f);
            //========================


            if (GameObject.Find(playerroot.name.Replace("S_", "b_") + "_charging") != null)
            {

                // Attacks are found by naming convention. For root "S_3", the charging big pank is
                // "b_3_charging" and the charging plasma is "p_3_charging"; a hit flags either one
                // as failed.
                GameObject.Find(playerroot.name.Replace("S_", "b_") + "_charging").GetComponent<bigpank>().Networkis_bigpank_fail = true;
            }

            if (GameObject.Find(playerroot.name.Replace("S_", "p_") + "_charging") != null)
            {

                GameObject.Find(playerroot.name.Replace("S_", "p_") + "_charging").GetComponent<plasma>().Networkis_plasma_fail = true;
            }

            if (GameObject.Find(playerroot.name.Replace("S_", "k_")) != null)
            {

                // The player's own beam, "k_3" for root "S_3", is destroyed outright when its
                // owner is hit.
                Destroy(GameObject.Find(playerroot.name.Replace("S_", "k_")));
            }
        }
        player_is_hit_now = true;

        // Each hit schedules a new release in place of one still pending, so the player stays
        // frozen for the full duration after the last hit.
        CancelInvoke("reActivePlayerActions");
        Invoke("reActivePlayerActions", playerDomageduration);

    }


    /// <summary>
    /// Undoes player_hit once the delay ends. The server restores layer 14 and resets both
    /// last-collision ids to -1, so the same projectile ids can hit again. Every peer drops the
    /// pull flags; then the server pushes its position and re-enables actions.
    /// </summary>
    public void reActivePlayerActions()
    {
        if (is_imServer == true)
        {
            playerroot.layer = 14;

            //Disabled Player (Lettal impact effect)
            playerroot.GetComponent<Player_>().NetworkActiveDisabledLayer = false;
            // let col can be again ==
            playerroot.GetComponent<Player_>().LastBigPankColWithMe = -1;
            playerroot.GetComponent<Player_>().LastPlasmaColWithMe = -1;

        }

        player_is_hit_now = false;

        PlayerHitbyKamiha = false;
        PlayerHitbyXAttack = false;

        // Setting FreezeRotation alone replaces the X and Y position freeze applied in player_hit.
        playerroot.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation; //lock rotation

        if (is_imServer == true)
        {
            Player_Contoller_Cs.Networkplayer_is_hit_now = false;

            //give player server pos
            Player_Contoller_Cs.CallRpc_ForceClientTakeServerPos(playerroot.transform.position.x, playerroot.transform.position.y, true, 10f);

            //reActivePlayerActions
            spawningCs.ReActivePlayerActions("all");
        }




    }




    /// <summary>
    /// Handles first contact with plasma (names containing "p_") and big pank (names containing
    /// "b_"). Each branch de-duplicates by projectile id before calling player_hit.
    /// </summary>
    public void OnCollisionEnter2Dglobal(Collision2D col, string direction)
    {
        // Objects named "no_name" or containing "Clone" return before any effect, including the
        // camera lock below.
        if (col.gameObject.name == "no_name" || col.gameObject.name.Contains("Clone"))
        {
            return;
        }

        //force cam
        camerafollow_cs.ForceCamFollowPlayer = true;
        // Each call schedules its own release of the camera flag. These calls are not cancelled
        // first, so with several contacts the earliest scheduled release clears it.
        Invoke("DisableForceCamFollowPlayer", playerDomageduration);

        //if col with plasma ============

        if (col.gameObject.name.Contains("p_"))
        {




            //掩藏::::::::::::::::::
            if (col.gameObject.name == playerroot.name.Replace("S_", "p_"))
            {
                // The player's own plasma is ignored only when the name matches exactly, e.g.
                // "p_3" for root "S_3".
                return;
            }
            //::::::::::::::::::


            if (col.gameObject.GetComponent<plasma>().My_id == playerroot.GetComponent<Player_>().LastPlasmaColWithMe)
            {
                // The same plasma id as the last hit is ignored. One projectile therefore damages
                // this player once, until reActivePlayerActions resets the id to -1.
                return;
            }
            playerroot.GetComponent<Player_>().LastPlasmaColWithMe = col.gameObject.GetComponent<plasma>().My_id;




            player_hit(direction);

            if (is_imServer == true)
            {
                // ---->>>>>>>>>>> domage player

                rivalSuper = col.gameObject.GetComponent<plasma>().SuPer;

                domage_amount = DomageCalculate(rivalSuper, col.gameObject.GetComponent<plasma>().plasma_power, "P");



                //prepare domage

                //1-by
                int victim_id = -1;
                // For "S_4", Replace leaves "4" and victim_id is 4. TryParse yields 0 on failure,
                // and the check below maps negative parses such as "S_-2" to 0.
                int.TryParse(playerroot.name.Replace("S_", string.Empty), out victim_id);
                if (victim_id < 0)
                {
                    victim_id = 0;
                }

                //1-to
                int attacker_id = -1;
                // Both suffix forms parse the same way: "p_5" and "p_5_charging" each give
                // attacker_id 5.
                int.TryParse(col.gameObject.name.Replace("p_", string.Empty).Replace("_charging", string.Empty), out attacker_id);
                if (attacker_id < 0)
                {
                    attacker_id = 0;
                }

                player_cs.Takedomage(direction, attacker_id, victim_id, domage_amount, rivalSuper);

            }


        }
        //if col with bigpank ============
        if (col.gameObject.name.Contains("b_"))
        {


            //掩藏::::::::::::::::::
            if (col.gameObject.name.Contains("_Destroyed"))
            {
                // Big pank objects carrying "_Destroyed" in their name no longer hit.
                return;
            }
            if (col.gameObject.name == playerroot.name.Replace("S_", "b_"))
            {
                return;
            }
            //::::::::::::::::::

            if (col.gameObject.GetComponent<bigpank>().My_id == playerroot.GetComponent<Player_>().LastBigPankColWithMe)
            {
                // Same one-hit-per-id rule as plasma, using LastBigPankColWithMe.
                return;
            }
            playerroot.GetComponent<Player_>().LastBigPankColWithMe = col.gameObject.GetComponent<bigpank>().My_id;
            
            player_hit(direction);

            // Power is read outside the server branch because the local player also uses it for
            // the camera shake.
            int bigpank_powerVal = col.gameObject.GetComponent<bigpank>().bigpank_power;
            if (is_imLocalPlayer == true)
            {
                camerafollow_cs.MoveCamByBigPankHit(bigpank_powerVal);
            }
            if (is_imServer == true)
            {
                //Domage calculate ------
                rivalSuper = col.gameObject.GetComponent<bigpank>().SuPer;
                domage_amount = DomageCalculate(rivalSuper, bigpank_powerVal, "Bp");

                //prepare domage

                //1-by
                int victim_id = -1;
                int.TryParse(playerroot.name.Replace("S_", string.Empty), out victim_id);
                if (victim_id < 0)
                {
                    victim_id = 0;
                }

                //1-to
                int attacker_id = -1;
                // Both suffixes are stripped, so "b_2_Destroyed" and "b_2_charging" each yield 2.
                // Here ids of 0 or below become 0.
                int.TryParse(col.gameObject.name.Replace("b_", string.Empty).Replace("_Destroyed", string.Empty).Replace("_charging", string.Empty), out attacker_id);
                if (attacker_id <= 0)
                {
                    attacker_id = 0;
                }

                player_cs.Takedomage(direction, attacker_id, victim_id, domage_amount, rivalSuper);

            }


        }

    }


    /// <summary>
    /// Applies beam damage on sustained contact with a "kami_body" child, at most once per
    /// CountkimhaDomageEach seconds. The beam root is the body's grandparent, named "k_" plus the
    /// owner id.
    /// </summary>
    public void OnCollisionStay2Dglobal(Collision2D col, string direction)
    {

        // if hited by enemy kamiha =========
        if (col.gameObject.name.Contains("kami_body"))//kamiha_name
        {

            if(col.gameObject.transform.parent.parent.name.Contains("Clone"))
            {
                return;
            }

            //only hit once in some time
            if (Time.time < nextTimeToCountkimhaDomage)
            {
                // The cooldown is checked before the own-beam test; both simply return.
                return;
            }

            //掩藏::::::::::::::::::
            if (col.gameObject.transform.parent.parent.name == playerroot.name.Replace("S_", "k_"))
            {
                // The player's own beam is ignored, e.g. "k_3" for root "S_3".
                return;
            }
            //::::::::::::::::::





            PlayerHitbyKamiha = true;
            // Stored so Update keeps pulling toward this beam's head until reActivePlayerActions
            // clears the flag.
            hit_by_kamiha = col.gameObject.transform.parent.parent.name;

            player_hit(direction);

            if (is_imServer == true)
            {

                // ---->>>>>>>>>>> domage player

                rivalSuper = col.gameObject.transform.parent.parent.GetComponent<kamiha>().SuPer;
                // Base damage is the beam's current kamiha_power, which
                // SendMeHowMuchPowerHaveToLose can lower.
                domage_amount = col.gameObject.transform.parent.parent.GetComponent<kamiha>().kamiha_power;



                //...............................

                //1 times, make 10 ====
                if (rivalSuper == 2)
                {
                    // Integer division by the super level. Power 25 gives 12 at super 2, 8 at
                    // super 3 and 6 at super 4; super 1 keeps the full power.
                    domage_amount = domage_amount / 2;
                }

                //1.5 times to make 3 times, make 15 ====
                if (rivalSuper == 3)
                {
                    domage_amount = domage_amount / 3;
                }

                //1 times to make 4 times, make 20 ====
                if (rivalSuper == 4)
                {
                    domage_amount = domage_amount / 4;
                }

                //extendedVal
                if (rivalSuper == 4)
                {
                    // Only super 4 multiplies by a positive Extended. For example, power 40 / 4 =
                    // 10, then times Extended 3 gives 30.
                    if (col.gameObject.transform.parent.parent.GetComponent<kamiha>().Extended > 0)
                    {
                        domage_amount = domage_amount * col.gameObject.transform.parent.parent.GetComponent<kamiha>().Extended;
                    }
                }


                //prepare domage
                //1-by
                int victim_id = -1;
                int.TryParse(playerroot.name.Replace("S_", string.Empty), out victim_id);
                if (victim_id < 0)
                {
                    victim_id = 0;
                }

                //1-to
                int attacker_id = -1;
                // Here ids below 1 become 0.
                int.TryParse(col.gameObject.transform.parent.parent.name.Replace("k_", string.Empty), out attacker_id);
                if (attacker_id < 1)
                {
                    attacker_id = 0;
                }

                //to make only once in some time for kami..
                player_cs.Takedomage(direction, attacker_id, victim_id, domage_amount, rivalSuper);

                //to make only once in some time for kami..
                nextTimeToCountkimhaDomage = float.Parse((Time.time + CountkimhaDomageEach).ToString("0.00"));
                
            }


        }




    }

    /// <summary>
    /// Turns an attack's power into damage. The attacker's share of max health grows with its super
    /// level. Power is taken relative to rivalSuper * default_Max_Charge through the
    /// StaticFunctions helpers, and the result is floored at 1.
    /// </summary>
    private int DomageCalculate(int rivalSuper, int Power, string Action)
    {
        //Calculate
        //be like super 4 has 10 Chances..
        int default_Max_Charge = GameSettings_Cs.default_Max_Charge;


        //DomageAmount
        int maxhealth = GameSettings_Cs.maxhealth;
        int CurrentMaxSuper = GameSettings_Cs.CurrentMaxSuper;


        // Division runs before multiplication in integer math. With maxhealth 1000,
        // CurrentMaxSuper 3 and rivalSuper 2, 1000 / 3 = 333, then 666. A CurrentMaxSuper of 0
        // throws DivideByZeroException.
        int combination_Domage = maxhealth / CurrentMaxSuper * rivalSuper; // 900 = 1800/2*2(super2) // 2700 = 1800/2*3(super 3) // 3600 = 1800/2*4(super4)





        //Power => only cares rivalSuper
        int my_real_power = (int)StaticFunctions.PercentageCalculatorFromTwoValues(Power, rivalSuper * default_Max_Charge);

        //DomageAmount
        int domage_amount = (int)StaticFunctions.PercentageCalculatorGetPercentOf(my_real_power, combination_Domage);

        // The int casts truncate, so small powers can come out as 0; this floor keeps every hit at
        // 1 or more.
        if (domage_amount < 1)
        {
            domage_amount = 1;
        }


        // + extra domages ----
        if (Action == "Bp")
        {
            // Super-4 big pank damage is reduced by 3, so 10 becomes 7, and 2 becomes -1, which is
            // raised back to 1.
            if (rivalSuper == 4)
            {
                // The minimum of 1 holds after this subtraction too.
                domage_amount -= 3;
                if (domage_amount < 1)
                {
                    domage_amount = 1;
                }
            }
        }

        return domage_amount;


    }

    /// <summary>
    /// Scheduled from OnCollisionEnter2Dglobal to release the camera lock.
    /// </summary>
    void DisableForceCamFollowPlayer()
    {
        camerafollow_cs.ForceCamFollowPlayer = false;
    }






    /// <summary>
    /// Settles X_Attack clashes while triggers overlap. The other attack must report CanHit and a
    /// higher X_Attack_Current than this player's own X_Attack. Then the player is frozen and
    /// pulled toward the attacker, and on the server charged damage equal to the attacker's super
    /// level.
    /// </summary>
    public void OnTriggerStay2DGlobal(Collider2D col, string direction)
    {
        //if col x_attack

        if (col.gameObject.name == "X_Attack")
        {
            int curretAttackVal = col.gameObject.GetComponent<X_Attack>().X_Attack_Current;
            bool canHit = col.gameObject.GetComponent<X_Attack>().CanHit;


            int myCurrentAttackVal = MyX_Attackob.GetComponent<X_Attack>().X_Attack_Current;

            if (!canHit)
            {
                return;
            }

            // Ties favour the defender: own 3 against rival 3 returns here, while own 2 against
            // rival 3 lets the hit land.
            if(myCurrentAttackVal >= curretAttackVal)
            {
                return;
            }


            PlayerHitbyXAttack = true;
            hitXAttack_byName = col.gameObject.transform.parent.parent.name;

            player_hit(direction);


            if (is_imServer == true)
            {
                // ---->>>>>>>>>>> domage player

                rivalSuper = col.gameObject.GetComponent<X_Attack>().spawning_Cs.SuPer;
                domage_amount = 1;


                // Damage is 1 * rivalSuper, e.g. 3 for a super-3 attacker; DomageCalculate is not
                // used here.
                domage_amount = domage_amount * rivalSuper;






                //---------------------------------

                //prepare domage

                //1-by
                int victim_id = -1;
                int.TryParse(playerroot.name.Replace("S_", string.Empty), out victim_id);
                if (victim_id < 0)
                {
                    victim_id = 0;
                }

                //1-to
                int attacker_id = -1;
                // The attacker id comes from the X_Attack's playerroot name, so "S_6" gives 6.
                int.TryParse(col.gameObject.GetComponent<X_Attack>().playerroot.name.Replace("S_", string.Empty), out attacker_id);
                if (attacker_id < 0)
                {
                    attacker_id = 0;
                }


                player_cs.Takedomage(direction, attacker_id, victim_id, domage_amount, rivalSuper);

            }


        }

    }


   



    /// <summary>
    /// All three Unity callbacks pass "front" as the side. The public Global handlers take the side
    /// as a parameter.
    /// </summary>
    void OnTriggerStay2D(Collider2D col)
    {
        OnTriggerStay2DGlobal(col, "front");
    }


    void OnCollisionStay2D(Collision2D col)
    {
        OnCollisionStay2Dglobal(col, "front");

    }



    void OnCollisionEnter2D(Collision2D col)
    {
        OnCollisionEnter2Dglobal(col, "front");
    }

}
