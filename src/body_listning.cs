/*
 * Marks nearby plasma and bigpank objects to make a sound when they enter this trigger, at a level
 * taken from the number at the end of this object's name. Update first finds the owning player
 * root three parents up, whose name contains "S_". Until that root is found, the trigger ignores
 * everything. The owner's own p_ and b_ objects are skipped.
 */
using UnityEngine;
using UnityEngine.Networking;

public class body_listning : MonoBehaviour {

	GameObject playerroot;
	private camerafollow camerafollow_cs;
	bool is_imLocalPlayer;
	bool playerrootdone;

	void Awake(){

	}
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		if (!playerrootdone) {
			if (transform.parent.parent.parent.gameObject.name.Contains("S_")) {
				playerroot = transform.parent.parent.parent.gameObject;
				is_imLocalPlayer = playerroot.GetComponent<NetworkIdentity> ().isLocalPlayer;
				playerrootdone = true;
			}
		}
	}

	void OnCollisionEnter2D(Collision2D col) {

	}

	void OnTriggerEnter2D(Collider2D col){
	if (!playerrootdone)
			return;

		int rangesound = 0;
		// A name such as "listningClose_3" gives 3; if the rest of the name does not parse,
		// TryParse leaves 0.
		int.TryParse (this.gameObject.name.Replace ("listningClose_",string.Empty),out rangesound);

		if (col.gameObject.name.Contains("p_")) {

			// The owner's object has the same id, so S_5 maps to p_5 here; this return also skips
			// the b_ check below.
			if (col.gameObject.name == playerroot.name.Replace ("S_", "p_")) {
				return;
			}
			col.gameObject.GetComponent<plasma>().MakeSound = true;
			col.gameObject.GetComponent<plasma>().SoundLevel = rangesound;
		}
		if (col.gameObject.name.Contains("b_")) {
			if (col.gameObject.name == playerroot.name.Replace ("S_", "b_")) {
				return;
			}
			col.gameObject.GetComponent<bigpank>().MakeSound = true;
			col.gameObject.GetComponent<bigpank>().SoundLevel = rangesound;
		}
	}
}
