/*
 * Drives the energy-reward screen. Start reads the reward amounts and the energy cap from
 * GameSettings and writes the reward labels. It covers the Facebook-link reward when the stored
 * fb_id parses as a positive number. Update keeps checking the player's energy and covers the
 * video reward once it reaches the cap.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class GetEnergyStore : MonoBehaviour {
    GameSettings GameSettings_Cs;
    int RewadedVideoEnergyVal;
    int RewadedFbLinkEnergyVal;
     StoreDataForLocalPlayer StoreDataForLocalPlayerCs;
    int StopRewardingEnergyAfter;
    // Use this for initialization
    void Start () {
    GameSettings_Cs = GameObject.Find("data_provider").GetComponent<GameSettings>();
        StopRewardingEnergyAfter = GameSettings_Cs.StopRewardingEnergyAfter;
        StoreDataForLocalPlayerCs = GameObject.Find("data_provider").GetComponent<StoreDataForLocalPlayer>();

        RewadedVideoEnergyVal = GameSettings_Cs.RewadedVideoEnergyVal;
        RewadedFbLinkEnergyVal = GameSettings_Cs.RewadedFbLinkEnergyVal;
        GameObject.FindGameObjectWithTag("RewadedVideoEnergyVal").GetComponent<Text>().text = "+" + RewadedVideoEnergyVal + "K";
        GameObject.FindGameObjectWithTag("RewadedFbLinkEnergyVal").GetComponent<Text>().text = "+" + RewadedFbLinkEnergyVal + "K";

        // A missing or non-numeric fb_id leaves this at 0, so the link reward stays available.
        double ParseAccount_Id = 0;
        double.TryParse(StoreDataForLocalPlayerCs.fb_id, out ParseAccount_Id);
        if (ParseAccount_Id > 0)
        {
            GameObject.FindGameObjectWithTag("RewadedLinkFbUi").transform.Find("UnavailablePanel").localScale = new Vector3(1, 1, 1);
            
        }
    }
	
	// Update is called once per frame
	void Update () {
        // int.Parse throws if Energy is not a plain integer string. This script only ever enlarges
        // the panel and never shrinks it back.
        if (int.Parse(StoreDataForLocalPlayerCs.Energy) >= StopRewardingEnergyAfter)
        {
            GameObject.FindGameObjectWithTag("WatchShortVideoRewardedBtn").transform.Find("UnavailablePanel").localScale = new Vector3(1, 1, 1);
        }
	}
        public void CloseGetEnergyScene() {
        GameObject.Find("Canvas_3/LoadingPanel").transform.localScale = new Vector3(1, 1, 1);
        SceneManager.LoadScene("Offline");
    }
}
