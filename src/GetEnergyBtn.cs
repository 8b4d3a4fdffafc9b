/*
 * Blinks the energy logo's animator by toggling the Is_anim bool. It turns on after 2 seconds, off
 * 0.5 seconds later, and on again 10 seconds after that, repeating through two Invoke calls that
 * schedule each other.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class GetEnergyBtn : MonoBehaviour {
     GameObject GetEnrgyBtnOb;
     Animator GetEnrgyBtnObAnim;
	// Use this for initialization
	void Start () {
        GetEnrgyBtnOb = GameObject.FindGameObjectWithTag("EnergyLogo");
        GetEnrgyBtnObAnim = GetEnrgyBtnOb.GetComponent<Animator>();
        Invoke("GetEnrgyBtnObAnimationOn", 2);
    }
	
    void GetEnrgyBtnObAnimationOn() {
        GetEnrgyBtnObAnim.SetBool("Is_anim", true);
        Invoke("GetEnrgyBtnObAnimationOFF", 0.5f);
    }
    void GetEnrgyBtnObAnimationOFF() {
        GetEnrgyBtnObAnim.SetBool("Is_anim", false);
        Invoke("GetEnrgyBtnObAnimationOn", 10);
    }
    public void LoadGetEnergyScene( ) {
        // Shows the loading panel before the scene switch starts.
        GameObject.Find("Canvas_3/LoadingPanel").transform.localScale = new Vector3(1, 1, 1);
         SceneManager.LoadScene("GetEnergy");
    }
}
