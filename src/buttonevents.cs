/*
 * Turns on-screen button events into public flags that other components read. Direction buttons
 * come as a click/hold pair: a click schedules GiveTimeListningToDoubleClick after ListningDelay.
 * A hold that arrives first sets StopListing so that call returns early, raises the hold flag, and
 * moves direction_click between "<dir>_one" and "<dir>_double". The A, B, X, Y and Charge buttons
 * set clicked and holding flags that FixedUpdate folds into IsPlayerHoldingAttack.
 * Call_HiddenAttack_HidePlayerNow forwards a request to the local player's spawning component.
 */
using UnityEngine;

public class buttonevents : MonoBehaviour {

	/////////////////////
	// up - down - left - right buttevent //
	/////////////////////
	public string direction_click = "";
	/// <summary>
	/// True while any of the five attack buttons is in its holding state; it is recomputed every
	/// FixedUpdate.
	/// </summary>
	public bool IsPlayerHoldingAttack;
	public bool SHOW_UP_BTN_INCONSOLE;
	public bool SHOW_LEFT_BTN_INCONSOLE;
	public bool SHOW_RIGHT_BTN_INCONSOLE;
	public bool SHOW_BOTTOM_BTN_INCONSOLE;

	public bool click_UP_holding;
	public bool click_RIGHT_holding;
	public bool click_BOTTOM_holding;
	public bool click_LEFT_holding;
	public bool click_UPLEFT_holding;
	public bool click_UPRIGHT_holding;
	public bool click_BOTTOMRIGHT_holding;
	public bool click_BOTTOMLEFT_holding;

	/// <summary>
	/// Time of the last hold of each direction, cast to int first, so whole seconds only.
	/// </summary>
	float click_UP_time;
	float click_RIGHT_time;
	float click_BOTTOM_time;
	float click_LEFT_time;
	float click_UPLEFT_time;
	float click_UPRIGHT_time;
	float click_BOTTOMRIGHT_time;
	float click_BOTTOMLEFT_time;

	/// <summary>
	/// Whole-second copies of the matching click_*_time fields, written at every hold.
	/// </summary>
	int click_UP_time_old;
	int click_RIGHT_time_old;
	int click_BOTTOM_time_old;
	int click_LEFT_time_old;

	int click_UPLEFT_time_old;
	int click_UPRIGHT_time_old;
	int click_BOTTOMRIGHT_time_old;
	int click_BOTTOMLEFT_time_old;
	//////////
	// ABXY // 
	//////////

	public bool is_A_btn_clicked;
	public bool is_A_btn_holding;
	public bool is_A_btn_release;
	public bool is_B_btn_clicked;
	public bool is_B_btn_holding;
	public bool is_B_btn_release;
	public bool is_X_btn_clicked;
	public bool is_X_btn_holding;
	public bool is_X_btn_release;
	public bool is_Y_btn_clicked;
	public bool is_Y_btn_holding;
	public bool is_Y_btn_release;
	public bool is_Charge_btn_clicked;
	public bool is_Charge_btn_holding;
	public bool is_Charge_btn_release;
	/// <summary>
	/// Seconds between a direction click and the delayed reset of direction state; Start sets it to
	/// 0.1.
	/// </summary>
	float ListningDelay;
	/// <summary>
	/// One flag for all eight directions: any hold sets it and any click clears it. While it is
	/// set, a pending GiveTimeListningToDoubleClick returns without resetting anything.
	/// </summary>
	bool StopListing;

/// <summary>
/// Supplies MyGamePlayId, the id used to find the local player's "S_" object.
/// </summary>
StoreDataForLocalPlayer StoreDataForLocalPlayerCs;



	// Use this for initialization
	void Start () {
		// Start throws if no object named data_provider with this component exists in the scene.
		StoreDataForLocalPlayerCs = GameObject.Find ("data_provider").GetComponent<StoreDataForLocalPlayer> ();
		ListningDelay = (float)0.1;
		SHOW_UP_BTN_INCONSOLE=false;
		SHOW_LEFT_BTN_INCONSOLE=false;
		SHOW_RIGHT_BTN_INCONSOLE=false;
		SHOW_BOTTOM_BTN_INCONSOLE=false;
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		// One held button is enough. A click clears that button's holding flag, so a fresh click
		// drops the result at the next fixed step unless another button is held.
		if (is_A_btn_holding || is_B_btn_holding || is_X_btn_holding || is_Y_btn_holding || is_Charge_btn_holding) {
			IsPlayerHoldingAttack = true;
		} else {
			IsPlayerHoldingAttack = false;
		}
	}
    public void BTN_L_release()
    {
    }
    /////////////////////
    // up - down - left - right buttevent //
    /////////////////////
    public void GiveTimeListningToDoubleClick(){
		// A hold arrived after the click that scheduled this call, so the hold flags and
		// direction_click are kept.
		if (StopListing) {
			return;
		}
		// Clears all eight hold flags and sets direction_click to "Clicked", so the next hold of
		// any direction starts again at "_one".
		click_UP_holding=false;
		click_LEFT_holding=false;
		click_RIGHT_holding=false;
		click_BOTTOM_holding=false;
		click_UPLEFT_holding=false;
		click_UPRIGHT_holding=false;
		click_BOTTOMLEFT_holding=false;
		click_BOTTOMRIGHT_holding=false;
		direction_click = "Clicked";
	}

	///// for up btn ///////
	public void UP_BTN_L_clicked(){
		// Clearing StopListing and invoking later gives a hold ListningDelay seconds to keep the
		// state. If no hold comes, the delayed call resets it.
		StopListing = false;
		Invoke ("GiveTimeListningToDoubleClick", ListningDelay);
		 
		if (SHOW_UP_BTN_INCONSOLE) {
		}

	}
	public void UP_BTN_L_hold(){
		// The cast truncates, so at Time.time 12.7 this stores 12.
		click_UP_time = (int)Time.time;
		click_UP_holding=true;
		StopListing = true;
		// Holding up twice without a reset gives "UP_double" and a third hold gives "UP_one"
		// again. A hold of any other direction in between also restarts the sequence at "_one".
		if (direction_click=="UP_one") {
			direction_click="UP_double";
		} else {
			direction_click="UP_one";
		}

		click_UP_time_old = (int)click_UP_time;

		if (SHOW_UP_BTN_INCONSOLE) {
		}

	}
	public void UP_BTN_L_release(){
    }
    ///// for right btn ///////
    public void RIGHT_BTN_L_clicked(){
		StopListing = false;
		Invoke ("GiveTimeListningToDoubleClick", ListningDelay);
		if (SHOW_RIGHT_BTN_INCONSOLE) {
		}

	}
	public void RIGHT_BTN_L_hold(){
		// Only the right hold clears an opposite flag; the other holds leave the remaining hold
		// flags as they are.
		click_LEFT_holding=false;
		click_RIGHT_time = (int)Time.time;
		click_RIGHT_holding=true;
		StopListing = true;
		if (direction_click=="right_one") {
			direction_click="right_double";
		} else {
			direction_click="right_one";
		}
		click_RIGHT_time_old = (int)click_RIGHT_time;
		if (SHOW_RIGHT_BTN_INCONSOLE) {
		}
	}
	public void RIGHT_BTN_L_release(){
    }
    ///// for bottom btn ///////
    public void BOTTOM_BTN_L_clicked(){
		StopListing = false;
		Invoke ("GiveTimeListningToDoubleClick", ListningDelay);
		if (SHOW_BOTTOM_BTN_INCONSOLE) {
		}
	}
	public void BOTTOM_BTN_L_hold(){

		click_BOTTOM_time = (int)Time.time;
		click_BOTTOM_holding=true;
		StopListing = true;
		if (direction_click=="BOTTOM_one") {
			direction_click="BOTTOM_double";
		} else {
			direction_click="BOTTOM_one";
		}
		click_BOTTOM_time_old = (int)click_BOTTOM_time;
		if (SHOW_BOTTOM_BTN_INCONSOLE) {
		}
	}
	public void BOTTOM_BTN_L_release(){
    }
    ///// for left btn ///////
    public void LEFT_BTN_L_clicked(){
		StopListing = false;
		Invoke ("GiveTimeListningToDoubleClick", ListningDelay);
		if (SHOW_LEFT_BTN_INCONSOLE) {
		}
	}
	public void LEFT_BTN_L_hold(){
		click_LEFT_time = (int)Time.time;
		click_LEFT_holding=true;
		StopListing = true;
		if (direction_click=="left_one") {
			direction_click="left_double";
		} else {
			direction_click="left_one";
		}
		click_LEFT_time_old = (int)click_LEFT_time;
		if (SHOW_LEFT_BTN_INCONSOLE) {
		}
	}
	public void LEFT_BTN_L_release(){
    }
    ///// for upleft btn ///////
    public void UPLEFT_BTN_L_clicked(){
		// The diagonal buttons follow the same click/hold pattern as the four main directions,
		// without console flags.
		StopListing = false;
		Invoke ("GiveTimeListningToDoubleClick", ListningDelay);
	}
	public void UPLEFT_BTN_L_hold(){
		click_UPLEFT_time = (int)Time.time;
		click_UPLEFT_holding=true;
		StopListing = true;
		if (direction_click=="UPLEFT_one") {
			direction_click="UPLEFT_double";
		} else {
			direction_click="UPLEFT_one";
		}
		click_UPLEFT_time_old = (int)click_UPLEFT_time;
	}
	public void UPLEFT_BTN_L_release(){
    }
    ///// for upright btn ///////
    public void UPRIGHT_BTN_L_clicked(){
		StopListing = false;
		Invoke ("GiveTimeListningToDoubleClick", ListningDelay);
	}
	public void UPRIGHT_BTN_L_hold(){
		click_UPRIGHT_time = (int)Time.time;
		click_UPRIGHT_holding=true;
		StopListing = true;
		if (direction_click=="UPRIGHT_one") {
			direction_click="UPRIGHT_double";
		} else {
			direction_click="UPRIGHT_one";
		}
		click_UPRIGHT_time_old = (int)click_UPRIGHT_time;
	}
	public void UPRIGHT_BTN_L_release(){
    }
    ///// for bottomright btn ///////
    public void BOTTOMRIGHT_BTN_L_clicked(){
		StopListing = false;
		Invoke ("GiveTimeListningToDoubleClick", ListningDelay);
	}
	public void BOTTOMRIGHT_BTN_L_hold(){
		click_BOTTOMRIGHT_time = (int)Time.time;
		click_BOTTOMRIGHT_holding=true;
		StopListing = true;
		if (direction_click=="BOTTOMRIGHT_one") {
			direction_click="BOTTOMRIGHT_double";
		} else {
			direction_click="BOTTOMRIGHT_one";
		}
		click_BOTTOMRIGHT_time_old = (int)click_BOTTOMRIGHT_time;
	}
	public void BOTTOMRIGHT_BTN_L_release(){
    }
    ///// for bottomleft btn ///////
    public void BOTTOMLEFT_BTN_L_clicked(){
		StopListing = false;
		Invoke ("GiveTimeListningToDoubleClick", ListningDelay);
	}
	public void BOTTOMLEFT_BTN_L_hold(){
		click_BOTTOMLEFT_time = (int)Time.time;
		click_BOTTOMLEFT_holding=true;
		StopListing = true;
		if (direction_click=="BOTTOMLEFT_one") {
			direction_click="BOTTOMLEFT_double";
		} else {
			direction_click="BOTTOMLEFT_one";
		}
		click_BOTTOMLEFT_time_old = (int)click_BOTTOMLEFT_time;
	}
	public void BOTTOMLEFT_BTN_L_release(){
    }
    //////////
    // ABXY // 
    //////////      
    /// for A /////////
    public void A_btn_clicked()
    {
        // A click resets release and holding and sets clicked; nothing in this class sets clicked
        // back to false.
        is_A_btn_release = false;
        is_A_btn_holding = false;
        is_A_btn_clicked = true;
    }
    public void A_btn_holding()
    {
        // IsPlayerHoldingAttack turns true at the next FixedUpdate.
        is_A_btn_holding = true;
    }
    public void A_btn_release()
    {
    }
    /// for B /////////
    public void B_btn_clicked()
    {
        is_B_btn_release = false;
        is_B_btn_holding = false;
        is_B_btn_clicked = true;
    }
    public void B_btn_holding()
    {
        is_B_btn_holding = true;
    }
    public void B_btn_release()
    {
    }
    /// for X /////////
    public void X_btn_clicked()
    {
        is_X_btn_release = false;
        is_X_btn_holding = false;
        is_X_btn_clicked = true;
    }
    public void X_btn_holding()
    {
        is_X_btn_holding = true;
    }
    public void X_btn_release()
    {
    }
    /// for Y /////////
    public void Y_btn_clicked()
    {
        is_Y_btn_release = false;
        is_Y_btn_holding = false;
        is_Y_btn_clicked = true;
    }
    public void Y_btn_holding()
    {
        is_Y_btn_holding = true;
    }
    public void Y_btn_release()
    {
    }
    /// for Charge btn /////////
    public void Charge_btn_clicked()
    {
        is_Charge_btn_release = false;
        is_Charge_btn_holding = false;
        is_Charge_btn_clicked = true;
    }
    public void Charge_btn_holding()
    {
        is_Charge_btn_holding = true;
    }
    public void Call_HiddenAttack_HidePlayerNow(){
		// Ids below 1 are ignored, and no request is sent.
		if (StoreDataForLocalPlayerCs.MyGamePlayId < 1) {
			return;
		}
		 
			// Finds the player object by name, so id 3 gives "S_3", and passes the id on to its
			// spawning component. If no such object exists, nothing happens.
			if (GameObject.Find ("S_"+StoreDataForLocalPlayerCs.MyGamePlayId) != null) {
				GameObject.Find ("S_" + StoreDataForLocalPlayerCs.MyGamePlayId).GetComponent<spawning> ().CallCmd_HiddenAttack_HidePlayerNow (StoreDataForLocalPlayerCs.MyGamePlayId);
			} else {

		 
		}
	}

}
