/*
 * Every frame, eases this UI element toward its starting scale multiplied by the main camera's
 * zoom_mode. When zoom_mode is above 1, it also lowers the element by 45 units per zoom level;
 * otherwise it returns to its starting position.
 */
using UnityEngine;



public class AdjustPlayerUi : MonoBehaviour
{


	camera_zoom camera_zoom_cs;
	Vector2 PlayerUilocalScale, TargetlocalScale;
	public float TargetlocalScaleSpeed;
	Vector3 PlayerUilocalPos, TargetlocalPosition;
	public float TargetlocalPositionSpeed;
	int adjustPos;
	int _zoom_mode;
	// Use this for initialization
	void Start ()
	{

		// These assignments replace any speeds set in the Inspector.
		TargetlocalScaleSpeed = 2f;
		TargetlocalPositionSpeed = 2f;
		camera_zoom_cs = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<camera_zoom> ();
		PlayerUilocalScale = this.gameObject.transform.localScale;
		PlayerUilocalPos = this.gameObject.transform.localPosition;
		adjustPos = 45;

	}
	
	// Update is called once per frame
	void Update ()
	{
		_zoom_mode = camera_zoom_cs.zoom_mode;
		TargetlocalScale = PlayerUilocalScale * _zoom_mode;
		// For example, zoom_mode 2 with a start y of 100 gives a target y of 10 and double the
		// start scale.
		if (_zoom_mode > 1) {
			TargetlocalPosition = new Vector3 (this.gameObject.transform.localPosition.x, PlayerUilocalPos.y - (adjustPos * _zoom_mode),
				this.gameObject.transform.localPosition.z);	
		}else{
			TargetlocalPosition = PlayerUilocalPos;
		}
		// A lerp factor of speed times deltaTime closes about 2/60 of the remaining gap per frame
		// at 60 fps, so the motion slows as it nears the target.
		this.gameObject.transform.localPosition = Vector3.Lerp (this.gameObject.transform.localPosition, TargetlocalPosition, TargetlocalPositionSpeed * Time.deltaTime);
		this.gameObject.transform.localScale = Vector2.Lerp (this.gameObject.transform.localScale, TargetlocalScale, TargetlocalScaleSpeed * Time.deltaTime);
	}

}
