/*
 * Stores a public flag that its two methods switch on and off.
 */
using UnityEngine;

public class BllasRadar : MonoBehaviour {

	public bool PlayerMapBallsVisibility;

	public void ShowPlayerMapBalls() {
		PlayerMapBallsVisibility = true;
	}

	public void HidePlayerMapBalls() {
		PlayerMapBallsVisibility = false;
	}
}
