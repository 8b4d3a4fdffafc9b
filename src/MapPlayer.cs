/*
 * Drives one minimap marker per player. Each frame it finds the player object whose name matches
 * its own, copies that player's position at one tenth scale and colors itself once as the local or
 * another player. It switches to the revenge color when that player is the stored revenge target,
 * and it destroys itself once the player is gone. The radar object runs the same script but only
 * eases the ball-count text, driven by the radar's visibility flag.
 */
using UnityEngine;

// Player Color { Yello  ,Red , RevengeTarget }

public class MapPlayer : MonoBehaviour {
	private bool ColorAlreadySet;

	private bool PlayerMapBallsVisibility;
	GameObject PlayerMapBallsText;
	Vector3 PlayerMapBallsTextDefaultScale;
	Vector3 PlayerMapBallsTextTargetScale;

	BllasRadar BllasRadarcs;
	StoreDataForLocalPlayer StoreDataForLocalPlayerCs;
	Color32 RevengeFromColor;
	Animator RevengeFromAnim;
	bool RevengeFromprocessAlreadyDone;

	void Awake()
	{
		// Every marker reads the same radar component, so one visibility flag shows or hides all
		// ball-count texts.
		BllasRadarcs =  GameObject.Find ("Canvas/Controllers/controle_left/ChargePowerpanel/bllasRadar").GetComponent<BllasRadar>();
		// The marker moves itself under the map panel on creation; the radar stays where the
		// markers look it up.
		if (gameObject.name != "bllasRadar") {
			transform.parent = GameObject.Find ("Canvas/Controllers/controle_center/MapPanel").transform;
		}
		PlayerMapBallsText = transform.Find ("Text").gameObject;
		PlayerMapBallsTextDefaultScale = PlayerMapBallsText.transform.localScale;
		// The text starts hidden at zero scale, and its designed scale is kept so it can grow back
		// to it.
		PlayerMapBallsText.transform.localScale = new Vector3 (0, 0, 0);

		RevengeFromColor = new Color32 (0, 246, 238, 255);

	}

	void Start () {
		StoreDataForLocalPlayerCs = GameObject.Find ("data_provider").GetComponent<StoreDataForLocalPlayer> ();
		transform.localScale = new Vector3 (300, 300, 1);
	}

	void Update () {
		if (BllasRadarcs.PlayerMapBallsVisibility) {
			// The easing is scaled by frame time: at 60 fps it closes about a sixth of the gap per
			// frame when showing and a third when hiding.
			PlayerMapBallsText.transform.localScale = Vector3.Lerp (PlayerMapBallsText.transform.localScale, PlayerMapBallsTextDefaultScale, 10f*Time.deltaTime);
		} else {
			PlayerMapBallsText.transform.localScale = Vector3.Lerp (PlayerMapBallsText.transform.localScale, new Vector3 (0, 0, 0), 20f*Time.deltaTime);
		}


			if (gameObject.name == "bllasRadar") {
				return;
			}


			// A marker named PM_7 pairs with SaiyanList_cvs/S_7, and this path lookup runs every
			// frame.
			if (GameObject.Find ("SaiyanList_cvs/S_" + gameObject.name.Replace ("PM_", string.Empty)) != null) {

				GameObject currentPlayerSaiya =  GameObject.Find ("SaiyanList_cvs/S_" + gameObject.name.Replace ("PM_", string.Empty));

				bool isLocalPlayer = currentPlayerSaiya.GetComponent<UnityEngine.Networking.NetworkIdentity> ().isLocalPlayer;

				if (!ColorAlreadySet) {
					// The color is decided on the first frame the player is found and is not
					// recomputed, except by the revenge branch below.
					ColorAlreadySet = true;

					SpriteRenderer mSpriteRenderer =  GetComponent<SpriteRenderer>();

					if (isLocalPlayer) {
						
						mSpriteRenderer.color = Color.yellow;
					} else {
						mSpriteRenderer.color = Color.red;

					}
				}

				// The done flag lives on the shared StoreDataForLocalPlayer, so the revenge
				// highlight and hand pointer are set for one marker only; players whose id is
				// still 0 are skipped until it is set.
				if (StoreDataForLocalPlayerCs.RevengeFromGamePlayId > 0 && !StoreDataForLocalPlayerCs.RevengeFromprocessAlreadyDone && currentPlayerSaiya.GetComponent<Player_> ().player_id > 0) {
					if (StoreDataForLocalPlayerCs.RevengeFromGamePlayId == currentPlayerSaiya.GetComponent<Player_> ().player_id) {
						StoreDataForLocalPlayerCs.RevengeFromprocessAlreadyDone = true;
						currentPlayerSaiya.GetComponent<Player_> ().HandPointerAnimatorActive = true;

						SpriteRenderer mSpriteRenderer =  GetComponent<SpriteRenderer>();
						mSpriteRenderer.color = RevengeFromColor;
					}

				}

				// A player at local position (500, -200) puts the marker at (50, -20, 1).
				transform.localPosition = new Vector3 (currentPlayerSaiya.transform.localPosition.x / 10f, currentPlayerSaiya.transform.localPosition.y / 10f, 1f);

				if (!isLocalPlayer) {                    
					// Only other players' ball counts are written here; the local player's marker
					// text is left unchanged.
					PlayerMapBallsText.GetComponent<UnityEngine.UI.Text> ().text = string.Empty + currentPlayerSaiya.GetComponent<Player_> ().myballs;
				}
			} else {		
				// Once the player object is gone, the marker removes itself.
				Destroy (gameObject);


			}
		}
	}
