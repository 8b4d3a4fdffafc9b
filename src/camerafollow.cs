/*
 * Moves this object each physics step toward the player whose id is in follow_this_player, found
 * as SaiyanList_cvs/S_<id>. Unless ForceCamFollowPlayer is set, settings can redirect the camera
 * to that player's bigpank or kamiha head when they exist. stopcam pauses the follow.
 * MoveCamByBigPankHit sets stopcam and a random shake for two seconds before
 * MoveCamByBigPankHit_disable clears both.
 */
using UnityEngine;
public class camerafollow : MonoBehaviour
{
	float smouthtime;
	public bool show_outside;
	public GameObject player;
	public bool bounds;
 
	public float minCameraPos_x;
	public float minCameraPos_y;

	public float maxCameraPos_x;
	public float maxCameraPos_y;

	public float outsidesize_x;
	public float outsidesize_y;

	float posX;
	float posY;
	bool is_serverStart;
	public bool stopcam;
    public bool FollowBigpnkWhenSeeIt;
    public bool FollowKamihaWhenSeeIt;
    public bool Enable_Front_distance=true;
    public int follow_this_player;
	public Vector3 targetPosition;
	Vector3 velocity = Vector3.zero;
	public float smouthtime_normal =4f;
	public float smouthtime_forlimit=2f;
	Vector3 HitByBigPank_targetPosition;
	Player_Contoller Player_Contoller_cs;
	 bool Player_Contoller_cs_loaded;
	public bool HitByBigPank;
	public int HitByBigPankPower;
	public bool ForceCamFollowPlayer;
    GameSettings GameSettings_Cs;
    void Awake()
    {
        GameSettings_Cs = GameObject.Find("data_provider").GetComponent<GameSettings>();
		// Copied once in Awake, so later changes to these settings do not reach this component.
		FollowBigpnkWhenSeeIt = GameSettings_Cs.ForceCameraFollowBPWhenSeeIt;
        FollowKamihaWhenSeeIt = GameSettings_Cs.ForceCameraFollowKamihaWhenSeeIt;

    }
    // Use this for initialization
    void Start ()
    {
		smouthtime_normal = 4f;
		stopcam=false;
        smouthtime =  smouthtime_normal;
		show_outside = false;
        Resources.UnloadUnusedAssets();
    }
	void Update(){
	}
    void FixedUpdate()
    {


        // Ids below 1 mean nothing is followed.
        if (follow_this_player<1)
        {
            return;
        } 
		if (GameObject.Find ("SaiyanList_cvs/S_" + follow_this_player) == null) {
			return;
		}
		player= GameObject.Find ("SaiyanList_cvs/S_" + follow_this_player);




        if (!ForceCamFollowPlayer)
        {
            if (FollowBigpnkWhenSeeIt)
            {
                if (GameObject.Find("BigpankList_cvs/b_" + follow_this_player) != null)
                {
                    player = GameObject.Find("BigpankList_cvs/b_" + follow_this_player);
                }
				// A destroyed bigpank, named b_<id>_Destroyed, takes precedence over the live one.
				if (GameObject.Find ("b_" + follow_this_player + "_Destroyed") != null) {
					player = GameObject.Find ("BigpankList_cvs/b_" + follow_this_player + "_Destroyed");
				}
            }  
            if (FollowKamihaWhenSeeIt)
            {
                if (GameObject.Find("kamihaList_cvs/k_" + follow_this_player) != null)
                {
                    // Follows the kami_head child under its Canvas, not the kamiha root; kamiha is
                    // checked after bigpank, so it wins when both exist.
                    player = GameObject.Find("kamihaList_cvs/k_" + follow_this_player).transform.Find("Canvas/kami_head").gameObject;
                }
            }
        }

		// Catches a path lookup above that returned null.
		if (!player) {
			return;
		}
		if (!stopcam && player!=null) {
			Vector3 target = player.transform.position;
			// When the followed player is dead, the camera aims 500 units above them (a followed
			// bigpank or kamiha head has no Player_).
			if (player.GetComponent<Player_> () != null && player.GetComponent<Player_> ().is_playerdie) {
					targetPosition = new Vector3 (target.x, target.y + 500, 0f);
			} else {
				targetPosition = new Vector3 (target.x, target.y, 0f);
			}
			// Moves Time.deltaTime times smouthtime of the gap per step; with a 0.02 s step and
			// smouthtime 4, that is 8% of the distance.
			transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime *smouthtime);
		}
			if (HitByBigPank) {
			// Shakes around the current position at four times the follow rate, even while stopcam
			// is set. The x offset uses integer bounds whose maximum is excluded, so power 25
			// gives -2 to 1 and power 9 gives no x shake; y varies by up to 40 units.
			transform.position = Vector3.Lerp (transform.position, new Vector3(transform.position.x -Random.Range(-(HitByBigPankPower/10), (HitByBigPankPower/10)), transform.position.y - Random.Range(-40f, 40f), gameObject.transform.position.z), Time.deltaTime * (smouthtime * 4));
			}
		smouthtime = smouthtime_normal;
    }
	public void MoveCamByBigPankHit_disable(){
		stopcam = false;
		HitByBigPank = false;
		HitByBigPankPower = 0;
	}
	public  void MoveCamByBigPankHit(int HitByBigPankPowerValue){
		stopcam = true;
		HitByBigPank = true;
		HitByBigPankPower = HitByBigPankPowerValue;
		// After two seconds the shake ends and following resumes. A second hit within that time
		// schedules another disable without cancelling the first.
		Invoke ("MoveCamByBigPankHit_disable", 2f);
			}
}
