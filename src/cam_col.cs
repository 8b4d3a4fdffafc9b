/*
 * Keeps a private flag that shows whether this trigger touches an object named BorderLeft; enter
 * and stay set it and exit clears it.
 */
using UnityEngine;

public class cam_col : MonoBehaviour {

	bool stopcam;
	// Use this for initialization
	void Start () {
	}

	void OnTriggerEnter2D(Collider2D col) {
		if (col.name == "BorderLeft") {
			stopcam = true;
		}
	}

	void OnTriggerStay2D(Collider2D col) {
		if (col.name == "BorderLeft") {
			stopcam = true;
		}
	}

	void OnTriggerExit2D(Collider2D col) {
		if (col.name == "BorderLeft") {
			stopcam = false;
		}
	}
}
