/*
 * Implements a networked collectible ball on Unity's UNET layer. The server picks a scattered
 * target near the spawn point, and every instance lerps toward its current target each frame while
 * pulsing its scale. The server also pushes its live position to clients on a repeating timer. A
 * ball with an owner id above zero flies to that owner's player after a short delay and is
 * destroyed a few seconds later. On contact with a player object, the server calls collectnewball
 * unless the ball is reserved for its owner, and clients remove their copy.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;


public class ball : NetworkBehaviour
{
    #region Variables

    //Network Accessed Variables

    [SyncVar]

    public int ball_owner_id;


    /// <summary>
    /// On clients the hook renames the object when the id changes; the Networkball_name_id setter
    /// also calls it on a host.
    /// </summary>
    [SyncVar(hook = "on_change_ball_name")]
    public int ball_name_id;

    [SyncVar]
    Vector3 ballrandomtargPos;


    [SyncVar]
    float moveballtotheownerafterdelay;

    public float ball_scall_speed = 3;
    bool can_scall_to_max = true;
    float firstscalX;
    public float scalto;
    /// <summary>
    /// False reserves the ball for the owner's player and shortens its scatter; Update sets it true
    /// once no object S_&lt;owner id&gt; exists.
    /// </summary>
    public bool CanAnyOneCollectMe;
    bool MoveBallIntoOwner;

    GameObject player_owner;
    List<int> ballsrandompos = new List<int>();
    public float Ballspeed = 3;
    public float ballthrowingspeed = 333;
    private bool ForceBallsTakeServerPos;
    GameSettings GameSettings_Cs;
    float LeaveSomeDelayBeforeForceBallsTakeserverPos;
    float ForceBallsTakeserverPosEach;
    public bool alreadyCollected;
    float starteffectat;
    #endregion

    // Use this for initialization
    void Awake()
    {

        GameSettings_Cs = GameObject.Find("data_provider").GetComponent<GameSettings>();
        LeaveSomeDelayBeforeForceBallsTakeserverPos = GameSettings_Cs.LeaveSomeDelayBeforeForceBallsTakeserverPos;
        ForceBallsTakeserverPosEach = GameSettings_Cs.ForceBallsTakeserverPosEach;


        this.transform.parent = GameObject.FindGameObjectWithTag("BallList_cvs").transform;
        ballthrowingspeed = 1690;
        Ballspeed = GameSettings_Cs.Ballspeed;
        // One of these two offsets is picked per axis and added to the scatter draw in Start.
        ballsrandompos.Add(4);
        ballsrandompos.Add(-4);
        firstscalX = this.gameObject.transform.localScale.x;
        // Pulse amplitude is a third of the starting width, e.g. 0.9 gives 0.3, so the ball grows
        // toward 1.2 and back.
        scalto =firstscalX / 3;
        this.gameObject.name = "no_name";
        // Time.time is rounded to milliseconds through a string and 0.1 to 2.1 s is added,
        // staggering when each ball starts pulsing.
        starteffectat = float.Parse(Time.time.ToString("0.000")) + Random.Range(0.1f,2.1f);
    }
    void RemoveDisableLayer()
    {
        this.gameObject.layer = 15;
    }
    void Start()
    {


     
        if (CanAnyOneCollectMe == false)
        {
            // Owner-only balls scatter a third as far: 1690 becomes about 563.3.
            ballthrowingspeed = ballthrowingspeed / 3;
        }
        if (isServer)
        {
           
  
            // Only the server schedules the position push, first after
            // LeaveSomeDelayBeforeForceBallsTakeserverPos seconds, then every
            // ForceBallsTakeserverPosEach seconds.
            InvokeRepeating("Call_Rpc_ForceBallsTakeserverPos", LeaveSomeDelayBeforeForceBallsTakeserverPos, ForceBallsTakeserverPosEach);
            if (CanAnyOneCollectMe)
            {
                Invoke("RemoveDisableLayer", 0.2f);
            }
            // Each axis subtracts a draw in ±ballthrowingspeed plus 4 or -4; e.g. x 100 with a
            // draw of 200 and +4 gives target x -104.
            ballrandomtargPos = new Vector3(this.gameObject.transform.position.x - (Random.Range(-ballthrowingspeed, ballthrowingspeed) + ballsrandompos[Random.Range(0, ballsrandompos.Count)]), this.gameObject.transform.position.y - (Random.Range(-ballthrowingspeed, ballthrowingspeed) + ballsrandompos[Random.Range(0, ballsrandompos.Count)]), this.gameObject.transform.position.z);

        }
        moveballtotheownerafterdelay = Random.Range(0.5f, 1.1f);

        this.transform.rotation = Quaternion.Euler(0, 0, Random.Range(1f, 1000f));

        // Owned balls expire after 3 s on the server and 2 s on a client; a host schedules both.
        if (ball_owner_id > 0)
        {

            if (isServer) { 
            Destroy(this.gameObject, 3);// time to life
            }
            if (isClient)
            {
                Destroy(this.gameObject, 2);// time to life
            }

            Invoke("moveballtotheowner", moveballtotheownerafterdelay);

        }


    }

    // Update is called once per frame
    void Update()
    {
        // Searched by name across the scene each frame; once the owner's object is gone the ball
        // is open to anyone.
        if (GameObject.Find("S_" + ball_owner_id) == null)
        {
            CanAnyOneCollectMe = true;
        }
       
        // Grow phase: lerp toward the current size plus scalto until the width reaches firstscalX
        // + scalto, then the shrink phase below takes over.
        if (this.gameObject.transform.localScale.x <= firstscalX + scalto && can_scall_to_max == true
            &&  Time.time >= starteffectat)
        {
            this.gameObject.transform.localScale = Vector3.Lerp(this.gameObject.transform.localScale, new Vector3(this.gameObject.transform.localScale.x + scalto, this.gameObject.transform.localScale.y + scalto, this.gameObject.transform.localScale.z), ball_scall_speed * Time.deltaTime);
            if (this.gameObject.transform.localScale.x >= firstscalX + scalto)
            {
                can_scall_to_max = false;
            }
        }
        if (can_scall_to_max == false)
        {
            this.gameObject.transform.localScale = Vector3.Lerp(this.gameObject.transform.localScale, new Vector3(firstscalX, firstscalX, this.gameObject.transform.localScale.z), ball_scall_speed * Time.deltaTime);
            // The lerp only nears the start size, so both are rounded to hundredths before the
            // compare.
            if (float.Parse(this.gameObject.transform.localScale.x.ToString("0.00")) <= float.Parse(firstscalX.ToString("0.00")))
            {
                can_scall_to_max = true;
            }
        }
        // The server keeps chasing the owner; a client chases only until the first server position
        // push, then follows pushed positions.
        if (MoveBallIntoOwner && player_owner != null)
        {
            if (isServer)
            {
                ballrandomtargPos = new Vector3(player_owner.transform.position.x, player_owner.transform.position.y, this.gameObject.transform.position.z);
            }
            if (isClient)
            {
                if (ForceBallsTakeServerPos == false)
                {
                    ballrandomtargPos = new Vector3(player_owner.transform.position.x, player_owner.transform.position.y, this.gameObject.transform.position.z);
                }
            }
        }

        this.transform.position = Vector3.Lerp(this.transform.position, ballrandomtargPos, Time.deltaTime * Ballspeed);

    }

    public void on_change_ball_name(int ball_name_id)
    {
        // Zero means unset, so the name stays no_name and collisions skip collection.
        if (ball_name_id != 0)
        { 
        this.gameObject.name = "B_" + ball_name_id;
        }
    }
    void OnCollisionEnter2D(Collision2D col)
    {
        if (!isServer)
        {
            return;
        }
        // The int overload of Random.Range excludes its maximum, so each hit divides the speed by
        // 2 or 3.
        Ballspeed = Ballspeed/ Random.Range(2, 4);
        // Any contact stops the drift by targeting the current spot; the four border names instead
        // push the target inward by a fifth to a half of ballthrowingspeed, 338 to 845 for 1690.
        ballrandomtargPos = new Vector3(this.gameObject.transform.position.x, this.gameObject.transform.position.y, this.gameObject.transform.position.z);
        if (col.gameObject.name == "BorderTop")
        {
            ballrandomtargPos = new Vector3(this.gameObject.transform.position.x, this.gameObject.transform.position.y + (Random.Range(-ballthrowingspeed/2, -ballthrowingspeed / 5)), this.gameObject.transform.position.z);
        }
        if (col.gameObject.name == "BorderLeft")
        {
            ballrandomtargPos = new Vector3(this.gameObject.transform.position.x + (Random.Range(ballthrowingspeed / 2, ballthrowingspeed / 5)), this.gameObject.transform.position.y, this.gameObject.transform.position.z);
        }

        if (col.gameObject.name == "BorderRight")
        {
            ballrandomtargPos = new Vector3(this.gameObject.transform.position.x + (Random.Range(-ballthrowingspeed / 2, -ballthrowingspeed / 5)), this.gameObject.transform.position.y, this.gameObject.transform.position.z);
        }
        if (col.gameObject.name == "BorderBottom")
        {
            ballrandomtargPos = new Vector3(this.gameObject.transform.position.x, this.gameObject.transform.position.y + (Random.Range(ballthrowingspeed/2, ballthrowingspeed / 5)), this.gameObject.transform.position.z);
        }

        // Balls without a name id, or clones, still bounce off borders but cannot be collected.
        if (this.gameObject.name == "no_name" || this.gameObject.name.Contains("Clone"))
        {
            return;
        }

        // A ball never collides with the player whose id is in its name, also once the server has
        // renamed that defeated player "S_<id>_Disconnecting..".
        if((col.gameObject.name + "_").StartsWith(this.gameObject.name.Replace("B_", "S_") + "_"))
        {
            return;
        }
        if (col.gameObject.name.Contains("S_") )
        {
            if(alreadyCollected == true)
            {
                return;
            }

            if (isServer)
            {
                var col_player_go = col.gameObject;
                // The player id comes from the name, e.g. S_12 gives 12; a reserved ball ignores
                // every player but its owner.
                if (CanAnyOneCollectMe == false && int.Parse(col_player_go.name.Replace("S_", "")) != ball_owner_id)
                {
                    return;
                }
                // Marked at once because the object lives one more second and may touch players
                // again.
                alreadyCollected = true;
                    col_player_go.GetComponent<Player_>().collectnewball();
                    Destroy(this.gameObject, 1);// time to life
                

               
            }
            if (isClient)
            {
                
            Destroy(this.gameObject);
            return;
            }
        }
    }
   

    public void moveballtotheowner()
    {
        if (isServer) { 
        this.gameObject.layer = 15;
        }
        // The speed doubles even when the owner is missing or the id is below 1 and the method
        // returns.
        Ballspeed =Ballspeed*2 ;
        if (GameObject.Find("SaiyanList_cvs/S_" + ball_owner_id) == null || ball_owner_id < 1)
        {
            return;
        }
        player_owner = GameObject.Find("SaiyanList_cvs/S_" + ball_owner_id);
        MoveBallIntoOwner = true;
    }
    void Call_Rpc_ForceBallsTakeserverPos()
    {

        Rpc_ForceBallsTakeserverPos(this.transform.position);
    }
    [ClientRpc]
    void Rpc_ForceBallsTakeserverPos(Vector3 ServerPos)
    {
        // The host's own position is the source, so it ignores its own push.
        if(isServer)
        {
            return;
        }
        ballrandomtargPos = ServerPos;
        ForceBallsTakeServerPos = true;
    }

    public int Networkball_owner_id
    {
        get
        {
            return ball_owner_id;
        }
        set
        {
            // SetSyncVar with this dirty bit marks the field for sending to clients.
            uint dirtyBit = 1u;
            SetSyncVar<int>(value, ref ball_owner_id, dirtyBit);
        }
    }

    public int Networkball_name_id
    {
        get
        {
            return ball_name_id;
        }
        set
        {
            uint dirtyBit = 2u;
            // On a host the hook is called directly, with syncVarHookGuard set so it cannot
            // re-enter this path.
            if (NetworkServer.localClientActive && !base.syncVarHookGuard)
            {
                base.syncVarHookGuard = true;
                on_change_ball_name(value);
                base.syncVarHookGuard = false;
            }
            SetSyncVar<int>(value, ref ball_name_id, dirtyBit);
        }
    }
}
