/*
 * Relays 2D trigger and collision contacts from a player's back collider to the same player's
 * front_check_collision component, tagged "back". Awake takes the player root as the grandparent.
 * Update copies the root's layer (17 or 24, anything else becomes 16) and, once the root's name
 * contains "S_", finds the front component. Until then every contact is dropped.
 */
using UnityEngine;
using UnityEngine.Networking;

public class back_check_collision : NetworkBehaviour
{
    Player_ player_cs;
    GameObject playerroot;
    bool is_imServer;
    Animator player_anim;
    private bool PlayerHitbyKamiha;
    private string hit_by_kamiha;
    private float nextTimeToCountkimhaDomage;
    private float CountkimhaDomageEach;
    private front_check_collision front_check_collision_Cs;
    bool playerrootdone;
    public bool DisableColFromThisSide;
    void Awake()
    {

        playerroot = transform.parent.parent.gameObject;
        player_cs = playerroot.GetComponent<Player_>();
        player_anim = playerroot.GetComponent<Animator>();
        CountkimhaDomageEach = 0.5f;
    }
    void Start()
    {
        is_imServer = playerroot.GetComponent<NetworkIdentity>().isServer;

    }

    void Update()
    {
        if(playerroot.layer == 17)
        {
            this.gameObject.layer = 17;
        }
        else if (playerroot.layer == 24)
        {
            this.gameObject.layer = 24;
        }
        else
        {
            this.gameObject.layer = 16;
        }
        // For a root named S_7 this finds Canvas/front_7; playerrootdone makes the lookup run
        // once.
        if (playerrootdone==false && playerroot.name.Contains("S_"))
        {
            front_check_collision_Cs = playerroot.transform.Find("Canvas/front_"+ playerroot.name.Replace("S_",string.Empty)).GetComponent<front_check_collision>();
            playerrootdone = true;
        }
    }
  
    void OnTriggerStay2D(Collider2D col)
    {
        // Contacts arriving before the front component is found are ignored rather than relayed.
        if (playerrootdone == false)
        {
            return;
        }
        front_check_collision_Cs.OnTriggerStay2DGlobal(col, "back");
    }
    void OnCollisionStay2D(Collision2D col)
    {
        if (playerrootdone == false)
        {
            return;
        }
           front_check_collision_Cs.OnCollisionStay2Dglobal(col, "back");
    }
    void OnCollisionEnter2D(Collision2D col)
    {
        if (playerrootdone == false)
        {
            return;
        }

        front_check_collision_Cs.OnCollisionEnter2Dglobal(col, "back");
    }
}
