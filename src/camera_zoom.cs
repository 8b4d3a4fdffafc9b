/*
 * Eases the main camera's orthographic size toward one of four zoom levels and writes that level's
 * position limits into camerafollow every frame. Awake derives the four sizes from the camera's
 * starting size. Update picks the target from zoom_mode and lerps toward it. move_cam_in_out steps
 * zoom_mode one level and records user choices in old_zoom_mode. When this player's bigpank object
 * is absent, Update restores the remembered level and may drop level 4 back to the default.
 */
using UnityEngine;

public class camera_zoom : MonoBehaviour {

	public GameObject Main_Camera;
	public bool Resolution_SD;
	public bool Resolution_HD;
	public bool Resolution_UHD;

	/// <summary>
	/// Level sizes from smallest to largest; with a starting size of 900, Awake gives 200, 400, 600
	/// and 900.
	/// </summary>
	float cam_size_1;
	float cam_size_2;
	float cam_size_3;
	float cam_size_4;
	/// <summary>
	/// Last level chosen by the user, or the default; Update restores it when the bigpank object
	/// disappears.
	/// </summary>
	public int old_zoom_mode;
	public string zoom_direction;
	public float fixedzoomSpeed;
	public float zoomSpeed=0.1f;
	float current_orthographicSize;
	public float targetOrtho=341f;
	public float minOrtho=219f;
	public float maxOrtho=1073f;
	public int zoom_mode =2 ;
	bool Can_zoom=true;

	// limit for camera zoom 1 
	public float zoom_mode_1_limit_max_x=5019f;
	public float zoom_mode_1_limit_max_y=1448f;
	public float zoom_mode_1_limit_min_x=-5114f;
	public float zoom_mode_1_limit_min_y=-1382f;

	// limit for camera zoom 2 
	public float zoom_mode_2_limit_max_x=4335f;
	public float zoom_mode_2_limit_max_y=1058f;
	public float zoom_mode_2_limit_min_x=-4661f;
	public float zoom_mode_2_limit_min_y=-1114f;
	// limit for camera zoom 3 
	public float zoom_mode_3_limit_max_x=8452f;
	/// <summary>
	/// Levels 3 and 4 have no y limits set here, so both y bounds are 0 unless set in the
	/// inspector.
	/// </summary>
	public float zoom_mode_3_limit_max_y;
	public float zoom_mode_3_limit_min_x=-8452f;
	public float zoom_mode_3_limit_min_y;
	// limit for camera zoom 4 
	public float zoom_mode_4_limit_max_x=8452f;
	public float zoom_mode_4_limit_max_y;
	public float zoom_mode_4_limit_min_x=-8452f;
	public float zoom_mode_4_limit_min_y;

	GameSettings GameSettings_Cs;
GameObject current_zoom_mode_limit;
	camerafollow camerafollow_cs;
	public int myplayerId;
	/// <summary>
	/// Makes the restore happen once each time the bigpank object disappears; it is cleared while
	/// the object exists.
	/// </summary>
	bool zoom_modeForPBalreadydone;
	public bool ZoomOutByBP;
	public bool CamControlledBySwitchSuperAnim;
	/// <summary>
	/// Set by either zoom button; once set, Update no longer forces level 4 back to the default.
	/// </summary>
	public bool IsUserTouchCamBtn;
    void Awake()
    {
        GameSettings_Cs = GameObject.Find("data_provider").GetComponent<GameSettings>();
        // Needs data_provider with GameSettings; the default level seeds both zoom_mode and
        // old_zoom_mode.
        zoom_mode = GameSettings_Cs.CameraZoomDefaultMode;
		old_zoom_mode = zoom_mode;
		cam_size_4 = Camera.main.orthographicSize;
		cam_size_3 = cam_size_4 / 1.5f;
		cam_size_2 = cam_size_3 / 1.5f;
		cam_size_1 = cam_size_2 / 2;
	}
    // Use this for initialization
    void Start () {
		zoom_direction = "release";
		Main_Camera = GameObject.FindGameObjectWithTag ("MainCamera");
		camerafollow_cs = Main_Camera.GetComponent<camerafollow> ();
		// Starts fully zoomed in at size 1 at any level; Update then eases toward that level's
		// size.
		Camera.main.orthographicSize = cam_size_1; 
	}
	
	// Update is called once per frame
	void Update (){
		// Searched by path every frame; when it is null, this player's bigpank is not in the list.
		if (GameObject.Find ("BigpankList_cvs/b_" + myplayerId) == null) {
			if (!zoom_modeForPBalreadydone) {
				zoom_modeForPBalreadydone = true;
				zoom_mode = old_zoom_mode;
                            ZoomOutByBP = false;
            }
            if (!IsUserTouchCamBtn)
            {
                if (zoom_mode == 4)
                {
                    old_zoom_mode = GameSettings_Cs.CameraZoomDefaultMode;
                    zoom_mode = old_zoom_mode;
                }
            }

        } else {
			zoom_modeForPBalreadydone = false;
		}
		// Values outside 1 to 4 leave targetOrtho and the limits as they were.
		if(zoom_mode==1){
			targetOrtho=cam_size_1;
			camerafollow_cs.minCameraPos_x=zoom_mode_1_limit_min_x;
			camerafollow_cs.maxCameraPos_x=zoom_mode_1_limit_max_x;
			camerafollow_cs.minCameraPos_y=zoom_mode_1_limit_min_y;
			camerafollow_cs.maxCameraPos_y=zoom_mode_1_limit_max_y;
			 
		}
		if(zoom_mode==2){
			targetOrtho=cam_size_2;
			camerafollow_cs.minCameraPos_x=zoom_mode_2_limit_min_x;
			camerafollow_cs.maxCameraPos_x=zoom_mode_2_limit_max_x;
			camerafollow_cs.minCameraPos_y=zoom_mode_2_limit_min_y;
			camerafollow_cs.maxCameraPos_y=zoom_mode_2_limit_max_y;
			 
		}
		if(zoom_mode==3){
			  targetOrtho=cam_size_3; 
			camerafollow_cs.minCameraPos_x=zoom_mode_3_limit_min_x;
			camerafollow_cs.maxCameraPos_x=zoom_mode_3_limit_max_x;
			camerafollow_cs.minCameraPos_y=zoom_mode_3_limit_min_y;
			camerafollow_cs.maxCameraPos_y=zoom_mode_3_limit_max_y;
			 
		}
			if(zoom_mode==4){
                   targetOrtho=cam_size_4;
			camerafollow_cs.minCameraPos_x=zoom_mode_4_limit_min_x;
			camerafollow_cs.maxCameraPos_x=zoom_mode_4_limit_max_x;
			camerafollow_cs.minCameraPos_y=zoom_mode_4_limit_min_y;
			camerafollow_cs.maxCameraPos_y=zoom_mode_4_limit_max_y;
			 
		}
		current_orthographicSize = Camera.main.orthographicSize;
			// A fixed fraction moves the size by zoomSpeed of the remaining gap each frame; at
			// 0.1, going from 200 toward 400 gives 220, then 238. So the speed depends on frame
			// rate.
			Camera.main.orthographicSize = Mathf.Lerp (current_orthographicSize, targetOrtho, zoomSpeed);
			
	}
	/// <summary>
	/// The zoom_direction parameter hides the field of the same name.
	/// </summary>
	public void move_cam_in_out(string zoom_direction,string By){
		// Code-driven zoom-in eases at 0.02, five times slower than otherwise; Update keeps using
		// this speed until the next call.
		if (By == "code"  && zoom_direction=="in") {
			zoomSpeed = 0.02f;
		} else {
			zoomSpeed = 0.1f;
		}

		// Zooming in at level 1 stays at 1 and leaves old_zoom_mode alone. Zooming out at level 4
		// stays at 4 but still records it for user calls. Any other direction string changes
		// nothing except zoomSpeed.
		if (zoom_mode == 1  && zoom_direction=="in") {
			zoom_mode=1;



			return;
		}else if (zoom_mode == 1  && zoom_direction=="out") {
			zoom_mode=2;
			if (By == "user") {
				old_zoom_mode = zoom_mode;
			}
			return;
		}else if (zoom_mode == 2  && zoom_direction=="in") {
			zoom_mode=1;
			if (By == "user") {
				old_zoom_mode = zoom_mode;
			}
			return;
		}else if (zoom_mode == 2  && zoom_direction=="out") {
			zoom_mode=3;
				if (By == "user") {
					old_zoom_mode = zoom_mode;
				}
			return;
		}else if (zoom_mode == 3  && zoom_direction=="in") {
			zoom_mode=2;
			if (By == "user") {
				old_zoom_mode = zoom_mode;
			}
			return;
		}else if (zoom_mode == 3  && zoom_direction=="out") {
			zoom_mode=4;
			if (By == "user") {
				old_zoom_mode = zoom_mode;
			}
			return;
		}else if (zoom_mode == 4  && zoom_direction=="in") {
			zoom_mode=3;
			if (By == "user") {
				old_zoom_mode = zoom_mode;
			}
			return;
		}else if (zoom_mode == 4  && zoom_direction=="out") {
			zoom_mode=4;
			if (By == "user") {
				old_zoom_mode = zoom_mode;
			}
			return;
		}


	}
	/// <summary>
	/// Resizes the main camera's BoxCollider2D to the given size, 0.05 taller.
	/// </summary>
	void adjustcamcol(float camseizeX,float camseizeY){
		Main_Camera.GetComponent<BoxCollider2D> ().size = new Vector2 (camseizeX, camseizeY + 0.05f);

	}
	public void cam_zoom_in(){ 
		if (!Can_zoom) {
			return;
		}
		// Marked before stepping, so Update stops resetting level 4 to the default.
		IsUserTouchCamBtn = true;
		zoom_direction="in";
		move_cam_in_out (zoom_direction,"user");
	}
	public void cam_zoom_out(){ 
		if (!Can_zoom) {
			return;
		}IsUserTouchCamBtn = true;
		zoom_direction="out";
		move_cam_in_out (zoom_direction,"user");
	}
}
