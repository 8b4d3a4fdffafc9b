/*
 * Handles the pause menu and online-session buttons: closing the menu, quitting the app, leaving
 * or cancelling an online connection, and returning to the Offline scene. Scene objects are looked
 * up by name or tag on each call, except the local player data component, which Start looks up
 * once. Exit_game shows the loading panel and stops the network client, and BackToOfflineScene
 * hides that panel and loads Offline.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class pause : MonoBehaviour
{
    public int gamePlayPlayerId;

    GameObject PlanetsCoverPanel;

   
    StoreDataForLocalPlayer StoreDataForLocalPlayerCs;

    void Awake()
    {

    }
    void Start()
    {
        // Needs an object named data_provider with this component in the scene.
        StoreDataForLocalPlayerCs = GameObject.Find("data_provider").GetComponent<StoreDataForLocalPlayer>();

    }

    // Update is called once per frame
    void Update()
    {

    }

    // render stop game button in online mode
    public void ShowStopPlayingBtn()
    {
   
        // The button is shown only in the scene at build index 2.
        if (SceneManager.GetActiveScene().buildIndex != 2)
        {
            return;
        }

        // Visibility is toggled by scale here: (1,1,1) shows and zero hides.
        GameObject.Find("Canvas/StopPlaying").transform.localScale = new Vector3(1, 1, 1);

   
    }

    public void Pause_game()
    {
        StaticFunctions.CloseMenu();

    }

    public void ExitApp()
    {
        Application.Quit();
    }

    public void Exit_game()//after confirmation
    {
        GameObject.Find("Canvas_3/LoadingPanel/Text").GetComponent<Text>().text = "Please Wait...";
        GameObject.Find("Canvas_3/LoadingPanel").transform.localScale = new Vector3(1, 1, 1);

        // disable network request
        GameObject.Find("networkmanager").GetComponent<net_ma_custom>().StopClient();

    }

    public void BackToOfflineScene()
    {

        GameObject.Find("Canvas_3/LoadingPanel").transform.localScale = new Vector3(0, 0, 1);

        // navigate to offline mode
        SceneManager.LoadScene("Offline");

    }

    public void Stay_game()
    {
        StaticFunctions.CloseMenu();
    }

    public void StopConnecting()
    {

        GameObject.Find("Canvas_3/LoadingPanel").transform.localScale = new Vector3(0, 0, 1);

        net_ma_custom networkmanager = GameObject.Find("networkmanager").GetComponent<net_ma_custom>();

        // stop connecting to server
        networkmanager.StopClient();

        // set stop obstacle false
        networkmanager.IsCanStart.isOn = false;

        // hide panel
        PlanetsCoverPanel = GameObject.FindGameObjectWithTag("PlanetsCoverPanel");
        // Requires an object tagged PlanetsCoverPanel with a CancelBtn child.
        PlanetsCoverPanel.transform.Find("CancelBtn").localScale = new Vector3(0, 0, 0);
        PlanetsCoverPanel.transform.localScale = new Vector3(0, 0, 0);
    }
}
