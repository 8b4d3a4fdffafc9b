/*
 * Attack hitbox on a child two levels below a player root, holding hit flags and detecting
 * hidden-attack contacts on the server only. Awake finds the root's spawning component and copies
 * the game-wide hidden-attack switch. Start records whether this instance is the server and
 * shrinks the hitbox to zero scale on clients. Update keeps it pinned at local x 50, and once the
 * root's name contains "S_", it stops the hitbox colliding with that player's own front and back
 * colliders.
 */
using UnityEngine;
using UnityEngine.Networking;

public class X_Attack : NetworkBehaviour
{
    public int X_Attack_Current;
    public GameObject playerroot;
    bool is_imServer;

    public spawning spawning_Cs;
    public bool CanHit;
    public bool CanHitByHiddenAttack;
    bool SetIgnoreCollisionAlreadyDone;

    public bool HiddenAttackColdetected;
    float HiddenAttackCkikDelay;
    bool HiddenAttackActivated;
    void Awake()
    {
        playerroot = this.gameObject.transform.parent.parent.gameObject;
        spawning_Cs = playerroot.GetComponent<spawning>();

        HiddenAttackActivated = spawning_Cs.GameSettingsCs.HiddenAttackActivated;
    }
    // Use this for initialization
    void Start()
    {
      
        is_imServer = playerroot.GetComponent<NetworkIdentity>().isServer;

        HiddenAttackCkikDelay = spawning_Cs.GameSettingsCs.HiddenAttackCkikDelay;
        if (!playerroot.GetComponent<NetworkIdentity>().isServer)
        {
            this.transform.localScale = new Vector3(0, 0, 0);
            return;
        }
    }
    // Update is called once per frame
    void Update()
    {
        this.gameObject.transform.localPosition = new Vector3(50, 0, 0);
        if (is_imServer)
        {
       
        }

        if (!SetIgnoreCollisionAlreadyDone && playerroot.name.Contains("S_"))
        {
            SetIgnoreCollision();
            SetIgnoreCollisionAlreadyDone = true;
        }
       
    }
    /// <summary>
    /// While CanHitByHiddenAttack holds, CanHit and attack type 3 are reasserted on every physics
    /// step, undoing any DisableCanHit.
    /// </summary>
    private void FixedUpdate()
    {
        if (CanHitByHiddenAttack)
        {
            CanHit = true;
            X_Attack_Current = 3;
        }
    }
    void SetIgnoreCollision()
    {
        // For a root named "S_2", this finds "Canvas/front_2" and "Canvas/back_2".
        Physics2D.IgnoreCollision(playerroot.transform.Find("Canvas/front_" +
            (playerroot.name.Replace("S_", string.Empty))).GetComponent<Collider2D>(),
            this.GetComponent<Collider2D>(), true);
        Physics2D.IgnoreCollision(playerroot.transform.Find("Canvas/back_" +
            (playerroot.name.Replace("S_", string.Empty))).GetComponent<Collider2D>(),
            this.GetComponent<Collider2D>(), true);
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        if (!is_imServer) return;
        // Reacts only to layer 16 objects, and only when both the per-player and the game-wide
        // hidden-attack flags are on.
        if (col.gameObject.layer == 16 && CanHitByHiddenAttack && HiddenAttackActivated)
        {
            HiddenAttackColdetected = true;
            playerroot.GetComponent<spawning>().CallRpc_PlayHiddenAttackExecutePlay();
            // The flag stays set for HiddenAttackCkikDelay seconds, after which
            // Call_HiddenAttackDisableAll clears it and resets the player controller.
            Invoke("Call_HiddenAttackDisableAll", HiddenAttackCkikDelay); 
        }
    }
    void Call_HiddenAttackDisableAll()
    {
        Debug.Log("XAttack => im Call_HiddenAttackDisableAll...");
        HiddenAttackColdetected = false;
        playerroot.GetComponent<Player_Contoller>().HiddenAttackDisableAll();
    }
    public void DisableCanHit()
    {
        CanHit = false;
    }

    /// <summary>
    /// An ordinary hit lasts 0.02 seconds before DisableCanHit runs; under a hidden attack, CanHit
    /// stays on.
    /// </summary>
    public void EnableCanHit()
    {
        CanHit = true;
        if (!CanHitByHiddenAttack)
        {
            Invoke("DisableCanHit", 0.02f);  
        }
    }

    void UNetVersion()
    {

    }

    /// <summary>
    /// Writes nothing and reports no change, so no state of this component is synchronized.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        bool wroteSyncVar = false;
        return wroteSyncVar;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
      
    }
}
