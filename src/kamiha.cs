/*
 * Drives one kamiha beam. The server sizes it from its SuPer tier and grows or shrinks its body
 * each physics step, then syncs six values to clients through dirty-bit serialization. Awake
 * reparents it and stamps ReleaseTime, and Start picks the sprite, target length, height and
 * growth speed for super 1 to 4. FixedUpdate lerps the body toward kami_kami_body_lenght, and
 * while Stopgrowing is set the target trails the current length so the body shrinks. The beam is
 * destroyed when its owner's Power_Charge drops below 1, after 20 seconds, or when player "S_"+id
 * no longer exists.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;



public class kamiha : NetworkBehaviour
{
    public string ForceDestroyMe_By;

    //sprite-----
    public Sprite kami_body_S1;
    public Sprite kami_body_S2;
    public Sprite kami_body_S3;
    public Sprite kami_body_S4;




    /// <summary>
    /// Multiplies super-4 damage in front_check_collision and widens the random range in kami_body.
    /// </summary>
    public int Extended;



    private RectTransform kamiha_RectTransform;









    private GameObject kami_body;
    private RectTransform kami_body_RectTransform;





    private GameObject kami_head;


    //kamiha_dna
    [SyncVar]
    public int SuPer;
    /// <summary>
    /// Not a SyncVar, so SendMeHowMuchPowerHaveToLose changes only the server's copy.
    /// </summary>
    public int kamiha_power;



    /// <summary>
    /// Lerp rates per second: x for the body length, y for the beam height. Both are set in Start.
    /// </summary>
    private float kamiha_x_scale_speed;
    private float kamiha_y_scale_speed;

    //kamiha_name_id_alreadychanged
    private bool kamiha_name_id_alreadychanged;


    //spawning_cs
    private spawning spawning_cs;


    //kamiha_anim
    private Animator kamiha_anim;
    private Animator kamiha_head_anim;


    //syncVar*********************
    [SyncVar]
    public bool Stopgrowing;


    /// <summary>
    /// Synced owner id. It stays 0 until the server parses it from the "k_" name in FixedUpdate,
    /// and the hook renames client copies to match.
    /// </summary>
    [SyncVar(hook = "on_change_kamiha_name")]
    public int kamiha_name_id;

    [SyncVar]
    public float localScale_x;

    [SyncVar]
    public int kamiha_y_scale;

    /// <summary>
    /// Target body length that FixedUpdate lerps toward. kami_kami_body_lenght_default keeps the
    /// tier length from Start so it can be restored when Stopgrowing clears.
    /// </summary>
    [SyncVar]
    public float kami_kami_body_lenght;
    public float kami_kami_body_lenght_default;







    /// <summary>
    /// Owning player. It must be assigned before Start on the server, which reads its spawning
    /// component.
    /// </summary>
    public GameObject myPlayer;


    private GameSettings GameSettings_Cs;

    /// <summary>
    /// Whole seconds of Time.time at Awake; 12.9 is stored as 12. kami_body compares these values,
    /// so two beams created within the same second tie.
    /// </summary>
    public int ReleaseTime;



    void Awake()
    {
        GameSettings_Cs = GameObject.Find("data_provider").GetComponent<GameSettings>();


        // From Awake on, the parent is the object tagged "Kamiha_cvs", not whatever spawned the
        // beam.
        transform.parent = GameObject.FindGameObjectWithTag("Kamiha_cvs").transform;

        ReleaseTime = (int)Time.time;







    }

    /// <summary>
    /// SuPer must already be set when Start runs. A value outside 1 to 4 matches no branch and
    /// leaves the length, height and speeds at their defaults.
    /// </summary>
    void Start()
    {
        if (isServer == true)
        {
            spawning_cs = myPlayer.GetComponent<spawning>();
        }


        //finds ==============================

        //kami_body
        kami_body = gameObject.transform.Find("Canvas/kami_body").gameObject;
        kamiha_RectTransform = gameObject.GetComponent<RectTransform>();
        kami_body_RectTransform = kami_body.GetComponent<RectTransform>();


        //kami_head
        kami_head = gameObject.transform.Find("Canvas/kami_head").gameObject;


        //kamiha_anim
        kamiha_anim = gameObject.GetComponent<Animator>();
        kamiha_head_anim = kami_head.GetComponent<Animator>();
        //============================




        if (SuPer == 1)
        {
            kami_body.GetComponent<Image>().sprite = kami_body_S1;

            // Lower tiers subtract multiples of the defer values. With kamihamihaLenght 10 and
            // kamihamihaLenghtDeferVal 2, super 1 targets 10 - 2 * 3 = 4, super 2 targets 6, super
            // 3 targets 8 and super 4 the full 10.
            Networkkami_kami_body_lenght = GameSettings_Cs.kamihamihaLenght - (GameSettings_Cs.kamihamihaLenghtDeferVal * 3f);
            Networkkamiha_y_scale = GameSettings_Cs.kamiha_y_scale - (GameSettings_Cs.kamiha_y_scaleDeferVal * 3);
            kamiha_x_scale_speed = GameSettings_Cs.kamiha_x_scale_speed - (GameSettings_Cs.kamiha_x_scale_speedDeferVal * 3f);
            // The height lerp rate is 1 per second in every tier.
            kamiha_y_scale_speed = 1f;


            kamiha_anim.SetBool("is_S1", true);
            kamiha_head_anim.SetBool("is_S1", true);
        }


        if (SuPer == 2)
        {
            kami_body.GetComponent<Image>().sprite = kami_body_S2;

            Networkkami_kami_body_lenght = GameSettings_Cs.kamihamihaLenght - (GameSettings_Cs.kamihamihaLenghtDeferVal * 2f);
            Networkkamiha_y_scale = GameSettings_Cs.kamiha_y_scale - (GameSettings_Cs.kamiha_y_scaleDeferVal * 2);
            kamiha_x_scale_speed = GameSettings_Cs.kamiha_x_scale_speed - (GameSettings_Cs.kamiha_x_scale_speedDeferVal * 2f);
            kamiha_y_scale_speed = 1f;


            kamiha_anim.SetBool("is_S2", true);
            kamiha_head_anim.SetBool("is_S2", true);
        }


        if (SuPer == 3)
        {
            kami_body.GetComponent<Image>().sprite = kami_body_S3;

            Networkkami_kami_body_lenght = GameSettings_Cs.kamihamihaLenght - GameSettings_Cs.kamihamihaLenghtDeferVal;
            Networkkamiha_y_scale = GameSettings_Cs.kamiha_y_scale - GameSettings_Cs.kamiha_y_scaleDeferVal;
            kamiha_x_scale_speed = GameSettings_Cs.kamiha_x_scale_speed - GameSettings_Cs.kamiha_x_scale_speedDeferVal;
            kamiha_y_scale_speed = 1f;


            kamiha_anim.SetBool("is_S3", true);
            kamiha_head_anim.SetBool("is_S3", true);
        }

        if (SuPer == 4)
        {
            kami_body.GetComponent<Image>().sprite = kami_body_S4;

            Networkkami_kami_body_lenght = GameSettings_Cs.kamihamihaLenght;
            Networkkamiha_y_scale = GameSettings_Cs.kamiha_y_scale;
            kamiha_x_scale_speed = GameSettings_Cs.kamiha_x_scale_speed;
            kamiha_y_scale_speed = 1f;

            kamiha_anim.SetBool("is_S4", true);
            kamiha_head_anim.SetBool("is_S4", true);
        }


        // Captured after the tier branches; this is the length restored each step while
        // Stopgrowing is false.
        kami_kami_body_lenght_default = kami_kami_body_lenght; //main lenght

        //for safety
        if(isServer == true)
        {
            // Server-only hard limit: after 20 seconds the beam is destroyed and its owner's
            // actions are re-enabled.
            Invoke("ForceDestroyThisKamihaAfterDelay", 20f);
        }
       

    }

    void FixedUpdate()
    {
        //For Defind Myself ------
        if (kamiha_name_id > 0)
        {
            // Runs on every peer. Once the id is known, the beam removes itself when no object
            // named "S_"+id exists, e.g. "S_7" for id 7.
            if (GameObject.Find("S_" + kamiha_name_id) == null)
            {
                Destroy(gameObject);
            }
        }





        if (isServer == false)
        {
            // Clients take the x scale the server publishes further down in this method.
            transform.localScale = new Vector3(localScale_x, transform.localScale.y, 1f);
        }
        //===============================



        //kami ====================
        if (kami_body_RectTransform.localScale.x < 0.01f)//should not be zero
        {
            // Clamped at 0.01 because Stopgrowing targets the current scale minus 0.05, which
            // would otherwise push the body to zero or negative.
            kami_body_RectTransform.localScale = new Vector3(0.01f, 1f, 11f);//should not be zero
        }







        if (isServer == true)
        {
            if (kamiha_name_id_alreadychanged == false)
            {

                // Parsed once. The name must be "k_" followed by an integer ("k_7" gives 7),
                // otherwise Int32.Parse throws.
                Networkkamiha_name_id = System.Int32.Parse(gameObject.name.Replace("k_", string.Empty));
                kamiha_name_id_alreadychanged = true;
            }



            NetworklocalScale_x = gameObject.transform.localScale.x;




            // When the owner's charge runs out, clients are sent the animation call with 3 and the
            // beam is destroyed.
            if (spawning_cs.Power_Charge < 1)
            {
                spawning_cs.CallRpc_LoadingandShootkamihaAnimation(3);
                Destroy(gameObject);
            }

            if (Stopgrowing == false)
            {
                //Stop resume kami
                Networkkami_kami_body_lenght = kami_kami_body_lenght_default;
            }
            else
            {
                // While stopped, the target sits 0.05 below the current scale, so each step lerps
                // the body shorter; at scale 2.00 the target is 1.95.
                Networkkami_kami_body_lenght = kami_body_RectTransform.localScale.x - 0.05f;


            }
        }


        //y scaling
        kamiha_RectTransform.localScale = Vector3.Lerp(kamiha_RectTransform.localScale, new Vector3(kamiha_RectTransform.localScale.x, kamiha_y_scale, 11f), kamiha_y_scale_speed * Time.deltaTime);


        //x scaling
        kami_body_RectTransform.localScale = Vector3.Lerp(kami_body_RectTransform.localScale, new Vector3(kami_kami_body_lenght, 1f, 11f), kamiha_x_scale_speed * Time.deltaTime);





        // The head is placed on the body's kami_head_pos_pointer every step, so it follows the
        // body's length.
        kami_head.transform.position = kami_body.transform.Find("kami_head_pos_pointer").position;

    }


    /// <summary>
    /// Hook for kamiha_name_id. Id 0 is the unset value and leaves the name alone; otherwise, e.g.,
    /// 7 renames the object to "k_7", the name other components look up.
    /// </summary>
    public void on_change_kamiha_name(int kamiha_name_id)
    {
        if (kamiha_name_id != 0)
        {
            gameObject.name = "k_" + kamiha_name_id;
        }
    }





    /// <summary>
    /// Server-only. Subtracts Lose and clamps at 0, so power 3 losing 5 gives -2, stored as 0.
    /// </summary>
    public void SendMeHowMuchPowerHaveToLose(int Lose)
    {
        if(isServer == false)
        {
            return;
        }



        kamiha_power = kamiha_power - Lose;
        if (kamiha_power < 1)
        {
            kamiha_power = 0;
        }

    }


    /// <summary>
    /// Invoked only from the server branch of Start, where spawning_cs is set.
    /// </summary>
    void ForceDestroyThisKamihaAfterDelay()
    {


        Destroy(gameObject);
        spawning_cs.ReActivePlayerActions("all");




    }





    /// <summary>
    /// Writes the six synced fields in a fixed order: SuPer, Stopgrowing, kamiha_name_id,
    /// localScale_x, kamiha_y_scale, kami_kami_body_lenght. With forceAll, every field is written
    /// with no mask. Otherwise the dirty mask is written once, ahead of the first dirty field,
    /// followed only by the dirty fields. An unchanged object still writes the mask and returns
    /// false.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {

        if (forceAll)
        {
            writer.WritePackedUInt32((uint)SuPer);
            writer.Write(Stopgrowing);
            writer.WritePackedUInt32((uint)kamiha_name_id);
            writer.Write(localScale_x);
            writer.WritePackedUInt32((uint)kamiha_y_scale);
            writer.Write(kami_kami_body_lenght);
            return true;
        }
        bool dataWritten = false;
        // Bits 1, 2, 4, 8, 16 and 32 match the masks passed by the Network setters below, and
        // OnDeserialize tests the same bits.
        if ((base.syncVarDirtyBits & 1u) != 0u)
        {
            if (!dataWritten)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                dataWritten = true;
            }
            writer.WritePackedUInt32((uint)SuPer);
        }
        if ((base.syncVarDirtyBits & 2u) != 0u)
        {
            if (!dataWritten)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                dataWritten = true;
            }
            writer.Write(Stopgrowing);
        }
        if ((base.syncVarDirtyBits & 4u) != 0u)
        {
            if (!dataWritten)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                dataWritten = true;
            }
            writer.WritePackedUInt32((uint)kamiha_name_id);
        }
        if ((base.syncVarDirtyBits & 8u) != 0u)
        {
            if (!dataWritten)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                dataWritten = true;
            }
            writer.Write(localScale_x);
        }
        if ((base.syncVarDirtyBits & 16u) != 0u)
        {
            if (!dataWritten)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                dataWritten = true;
            }
            writer.WritePackedUInt32((uint)kamiha_y_scale);
        }
        if ((base.syncVarDirtyBits & 32u) != 0u)
        {
            if (!dataWritten)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                dataWritten = true;
            }
            writer.Write(kami_kami_body_lenght);
        }
        if (!dataWritten)
        {
            writer.WritePackedUInt32(base.syncVarDirtyBits);
        }
        return dataWritten;
    }


    /// <summary>
    /// Each setter passes its field's bit to SetSyncVar, which marks the field dirty for
    /// OnSerialize.
    /// </summary>
    public int NetworkSuPer
    {
        get
        {
            return this.SuPer;
        }
        set
        {
            base.SetSyncVar<int>(value, ref this.SuPer, 1u);
        }
    }

    public bool NetworkStopgrowing
    {
        get
        {
            return this.Stopgrowing;
        }
        set
        {

            base.SetSyncVar<bool>(value, ref this.Stopgrowing, 2u);
        }
    }

    public int Networkkamiha_name_id
    {
        get
        {
            return this.kamiha_name_id;
        }
        set
        {
            // On a host, where the server also has a local client, the hook is run directly.
            // syncVarHookGuard blocks re-entry if the hook sets the property again.
            if (NetworkServer.localClientActive && !base.syncVarHookGuard)
            {
                base.syncVarHookGuard = true;
                on_change_kamiha_name(value);
                base.syncVarHookGuard = false;
            }
            base.SetSyncVar<int>(value, ref this.kamiha_name_id, 4u);
        }
    }

    public float NetworklocalScale_x
    {
        get
        {
            return this.localScale_x;
        }
        set
        {
            

            base.SetSyncVar<float>(value, ref this.localScale_x, 8u);
        }
    }

    public int Networkkamiha_y_scale
    {
        get
        {
            return this.kamiha_y_scale;
        }
        set
        {

            base.SetSyncVar<int>(value, ref this.kamiha_y_scale, 16u);
        }
    }

    public float Networkkami_kami_body_lenght
    {
        get
        {
            return this.kami_kami_body_lenght;
        }
        set
        {
            base.SetSyncVar<float>(value, ref this.kami_kami_body_lenght, 32u);
        }
    }

    /// <summary>
    /// Reads in exactly the order OnSerialize writes. The initial state carries all six fields with
    /// no mask, and only the delta path calls the rename hook.
    /// </summary>
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            
            SuPer = (int)reader.ReadPackedUInt32();

            
            Stopgrowing = reader.ReadBoolean();

            
            kamiha_name_id = (int)reader.ReadPackedUInt32();

            
            localScale_x = reader.ReadSingle();

            
            kamiha_y_scale = (int)reader.ReadPackedUInt32();

            
            kami_kami_body_lenght = reader.ReadSingle();
            return;
        }
        // Delta updates start with the mask, and each set bit is followed by its field in the same
        // order.
        int dirtyBits = (int)reader.ReadPackedUInt32();
        
        if ((dirtyBits & 1) != 0)
        {
            SuPer = (int)reader.ReadPackedUInt32();
        }
        if ((dirtyBits & 2) != 0)
        {
            Stopgrowing = reader.ReadBoolean();
        }
        if ((dirtyBits & 4) != 0)
        {
            // The hook only renames the object, so kamiha_name_id is assigned here.
            kamiha_name_id = (int)reader.ReadPackedUInt32();
            on_change_kamiha_name(kamiha_name_id);
        }
        if ((dirtyBits & 8) != 0)
        {
            localScale_x = reader.ReadSingle();
        }
        if ((dirtyBits & 16) != 0)
        {
            kamiha_y_scale = (int)reader.ReadPackedUInt32();
        }
        if ((dirtyBits & 32) != 0)
        {
            kami_kami_body_lenght = reader.ReadSingle();
        }
    }
}
