using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Server-side beam clash handling; it decides whether this beam stops growing while it touches
/// another beam.
/// </summary>
public class kami_body : NetworkBehaviour
{

    private bool FakeColEffectActivate;

    //inheritance ===========
    private int MyPower;
    private int RivalPower;
    private int MySuper;
    private int MyExtended;
    // ======================

    







    
   
    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void OnCollisionStay2D(Collision2D col)
    {
        
        
        

        // Only the server writes NetworkStopgrowing, and clients receive the value through the
        // SyncVar.
        if (transform.parent.parent.GetComponent<NetworkIdentity>().isServer == true)
        {
            if (col.gameObject.name.Contains("kami_body"))
            {
                //kami colding
                MyPower = transform.parent.parent.GetComponent<kamiha>().kamiha_power;
                RivalPower = col.gameObject.transform.parent.parent.GetComponent<kamiha>().kamiha_power;

                MySuper = transform.parent.parent.GetComponent<kamiha>().SuPer;
                MyExtended = transform.parent.parent.GetComponent<kamiha>().Extended;

                //for fake val
                // Only a beam released later than this rival rolls for the stall, so the flag is
                // set again for each clash.
                if (transform.parent.parent.GetComponent<kamiha>().ReleaseTime > col.gameObject.transform.parent.parent.GetComponent<kamiha>().ReleaseTime)
                {
                    FakeColEffectActivate = true;
                }
                else
                {
                    FakeColEffectActivate = false;
                }

                if (RivalPower >= MyPower)
                {
                    //stop kami when power lower than rival
                    transform.parent.parent.GetComponent<kamiha>().NetworkStopgrowing = true;
                }
                else
                {
                    if(FakeColEffectActivate == true)
                    {
                        // Random.Range(int,int) excludes the maximum, so the roll is -5 to
                        // 4+MySuper+MyExtended, and the beam stalls whenever the roll is at least
                        // 0.
                        if ((MyPower + Random.Range(-5, 5 + MySuper + MyExtended)) >= MyPower)
                        {
                            transform.parent.parent.GetComponent<kamiha>().NetworkStopgrowing = true;
                        }
                    }

                }
            }
        }
    }

    private void OnCollisionExit2D(Collision2D col)
    {
        if (transform.parent.parent.GetComponent<NetworkIdentity>().isServer == true)
        {
            //start kami should be auto
            transform.parent.parent.GetComponent<kamiha>().NetworkStopgrowing = false;
            
        }

    }
}
