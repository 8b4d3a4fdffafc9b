/*
 * Pauses the camera follow on the root object by setting camerafollow.stopcam when this collider
 * hits any of the four named border objects. Only leaving BorderTop clears the flag again.
 */
using UnityEngine;

public class cam_limit : MonoBehaviour {

	GameObject Mcamera;
	camerafollow camerafollow_Cs ;

	// Use this for initialization
	void Start () {
		// Expects the object that holds camerafollow to be the root of this hierarchy.
		Mcamera =transform.root.gameObject;
		camerafollow_Cs= Mcamera.GetComponent<camerafollow> ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	void OnCollisionEnter2D (Collision2D col) {
		if(col.gameObject.name=="BorderTop"){
			camerafollow_Cs.stopcam=true;		 
		}
		if(col.gameObject.name=="BorderLeft"){
			camerafollow_Cs.stopcam=true;		 
		}
		if(col.gameObject.name=="BorderRight"){
			camerafollow_Cs.stopcam=true;		 
		}
		if(col.gameObject.name=="BorderBottom"){
			camerafollow_Cs.stopcam=true;		 
		}
	}

	void OnCollisionExit2D(Collision2D col) {
		if (col.gameObject.name=="BorderTop") {
			camerafollow_Cs.stopcam=false;
		}
	}
}
