/*
 * Drives the UI of this scene from player data held as strings in the shared
 * StoreDataForLocalPlayer component, so most numbers are parsed each time they are used. Start
 * finds UI objects by path or tag, fills the nickname and message fields from PlayerPrefs, and
 * starts two ranking downloads as coroutines; one of them repeats on a timer. Each download strips
 * a bracketed list of JSON objects into single-object strings, reads each one with JsonUtility and
 * writes the kept rows into the Pos_1 to Pos_4 slots. An energy panel compares the stored energy
 * with four ascending thresholds from GameSettings, marks the tiers reached and sets a target
 * width that Update eases the bar toward while a flag is on. SetUserInfo writes the player's stats
 * and rating bars, and opens the energy panel first when the top threshold is not reached.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class OfflineScene : MonoBehaviour
{
    /// <summary>
    /// Shared scratch text for error alerts; each failure branch overwrites both strings right
    /// before it shows the alert.
    /// </summary>
    private string AlertTitle = string.Empty;
    private string AlertText = string.Empty;

    /// <summary>
    /// Avatar sprites per tier, filled by ResourcesLoadAvatar each time the energy panel opens.
    /// Resources.Load gives null for a path it cannot find, which would leave an Image without a
    /// sprite.
    /// </summary>
    private Sprite S1_ActiveSprite;
    private Sprite S2_ActiveSprite;
    private Sprite S3_ActiveSprite;
    private Sprite S4_ActiveSprite;

    private Sprite S1_ReadySprite;
    private Sprite S2_ReadySprite;
    private Sprite S3_ReadySprite;
    private Sprite S4_ReadySprite;

    private Sprite S1_InactiveSprite;
    private Sprite S2_InactiveSprite;
    private Sprite S3_InactiveSprite;
    private Sprite S4_InactiveSprite;

    /// <summary>
    /// Loading overlays for the two ranking panels. They are shown and hidden by scale so they stay
    /// active and GameObject.Find can still reach them.
    /// </summary>
    GameObject HoldOnPanelStrongestInTheUniverse;
    GameObject HoldOnPanelTopEnemies;
    GameObject TopEnemies;

    GameObject StrongestInTheUniverseInfoPanel;
    GameObject TopEnemiesInfoPanel;
    GameObject StrongestFromCountrytitle;
    private StoreDataForLocalPlayer StoreDataForLocalPlayerCs;
    GameObject right_Panel;
    GameObject AccountInfoTitle;
    GameObject AccountInfoPanel;
    GameObject left_Panel;
    private string RootServerDir;
    private ShowAlert ShowAlertCs;
    private GetUserInfo GetUserInfo_Cs;
    private InputField InputFieldLoseMsg;
    private InputField InputFieldWinMsg;
    private InputField InputFieldNickName;
    private int fetchProfilePicRetryCounter;
    private GameObject Option;
    /// <summary>
    /// Text colours that mark which filter button is selected, and dots that show whether a listed
    /// enemy is online.
    /// </summary>
    private Color32 SelectedBtnColor;
    private Color32 DefaultBtnColor;
    private Color32 OnlineColor;
    private Color32 OfflineColor;
    private GameObject TopEnemies_Option;
    private GameObject DefeatedVsRevengePanel;
    private GameObject UserInfoSmallPanel;

    private GameObject WatchVideoToGetEnergyPanel;
    private GameSettings GameSettingsCs;
    /// <summary>
    /// Bar whose x scale shows how many energy tiers are reached, from 0 (none) to 1 (all four).
    /// </summary>
    private RectTransform SouperTransformationBar;
    /// <summary>
    /// Target x scale for the bar: 0, 0.25, 0.5, 0.75 or 1, set in WatchVideoToGetEnergyPanelShow
    /// and clamped to 0..1 in Update.
    /// </summary>
    private float SouperTransformationBar_targetScale_newVal;
    private Vector3 SouperTransformationBar_targetScale;
    /// <summary>
    /// While true, Update eases the bar toward its target and pins the four characters in place.
    /// Show sets it and Hide clears it.
    /// </summary>
    private bool SouperTransformationBarScale;

    /// <summary>
    /// Last parsed row of each list. Each loop iteration overwrites it, so after a pass it holds
    /// only the final entry.
    /// </summary>
    private StrongestInTheUniverse StrongestInTheUniverseInfo;
    private TopEnemies TopEnemiesInfo;
    // Awake is called when the script instance is being loaded.
    void Awake()
    {
        // Awake runs before any Start, so these two components are in place when Start and the
        // energy methods use them; the scene needs an object named data_provider that has both.
        GameSettingsCs = GameObject.Find("data_provider").GetComponent<GameSettings>();
        StoreDataForLocalPlayerCs = GameObject.Find("data_provider").GetComponent<StoreDataForLocalPlayer>();
       
    }
    // Use this for initialization
    void Start() {

        // Reset to 0 each time this scene starts.
        StoreDataForLocalPlayerCs.MyGamePlayId = 0;

       
        // Colours are fixed here, so the Call_Load methods only work after Start has run.
        SelectedBtnColor = new Color32(0, 246, 238, 255);
        DefaultBtnColor = new Color32(255, 255, 255, 255);
        OnlineColor = new Color32(30, 255, 0, 255);
        OfflineColor = new Color32(255, 56, 56, 255);
        GetUserInfo_Cs = GameObject.Find("data_provider").GetComponent<GetUserInfo>();
        ShowAlertCs = GameObject.Find("Canvas_3/ShowAlert").GetComponent<ShowAlert>();
        RootServerDir = ConnectionInfo.RootServerDir;
        DefeatedVsRevengePanel = GameObject.FindGameObjectWithTag("DefeatedVsRevengePanel");
        HoldOnPanelStrongestInTheUniverse = GameObject.Find("Canvas/left_Panel/StrongestInTheUniversePanel/HoldOnPanelStrongestInTheUniverse");
        HoldOnPanelTopEnemies = GameObject.Find("Canvas/left_Panel/TopEnemies/HoldOnPanelTopEnemies");
        TopEnemies = GameObject.Find("Canvas/left_Panel/TopEnemies");
        Option = GameObject.Find("Canvas/left_Panel/StrongestInTheUniversePanel/Option");
        TopEnemies_Option = GameObject.Find("Canvas/left_Panel/TopEnemies/Option");
        StrongestInTheUniverseInfoPanel = GameObject.Find("Canvas/left_Panel/StrongestInTheUniversePanel/InfoPanel");
        TopEnemiesInfoPanel = GameObject.Find("Canvas/left_Panel/TopEnemies/InfoPanel");
        InputFieldNickName = GameObject.FindGameObjectWithTag("InputFieldNickName").GetComponent<InputField>();
        InputFieldWinMsg = GameObject.FindGameObjectWithTag("InputFieldWinMsg").GetComponent<InputField>();
        InputFieldLoseMsg = GameObject.FindGameObjectWithTag("InputFieldLoseMsg").GetComponent<InputField>();
        // PlayerPrefs.GetString returns an empty string for a missing key, so on first launch the
        // three fields start blank.
        InputFieldNickName.text = PlayerPrefs.GetString("NickName");
        InputFieldWinMsg.text = PlayerPrefs.GetString("WinMsg");
        InputFieldLoseMsg.text = PlayerPrefs.GetString("LoseMsg");
        WatchVideoToGetEnergyPanel = GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel");
        SouperTransformationBar = GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/controle_center/SouperTransformationBar").GetComponent<RectTransform>();
        GetUserInfo_Cs.ReloadUserDataForClient(StoreDataForLocalPlayerCs.global_id, StoreDataForLocalPlayerCs.DeviceIdSerial, false);
        // Both overlays stay visible until the first reply of each download arrives; the
        // coroutines hide them whether the request fails or succeeds.
        ShowHideLoadingStrongestInTheUniverse(true);
        ShowHideLoadingTopEnemies(true);
        // The first call runs at once (delay 0) and then repeats every
        // Call_LoadTopEnemies_today_each seconds. Each tick reselects the Today filter, so an All
        // view chosen by the player is replaced at the next tick.
        InvokeRepeating("Call_LoadTopEnemies_today", 0, GameSettingsCs.Call_LoadTopEnemies_today_each);
        Call_LoadStrongestInTheUniverse_All();
        // The country filter button shows the player's own country, the same value that
        // Call_LoadStrongestInTheUniverse_Country puts in its query.
        Option.transform.Find("CountryOnly/Text").GetComponent<Text>().text = StoreDataForLocalPlayerCs.country; 
        StoreDataForLocalPlayerCs.LeaveGameByAds = false;
        StoreDataForLocalPlayerCs.RevengeFromprocessAlreadyDone = false;

        if(!ConnectionInfo.AutoSetupHost && ServerOnlyCs.ServerSecurePassword != string.Empty)
        {
            AlertTitle = " Alert ServerSecurePassword  ";
            AlertText = "ServerSecurePassword is not hidden from client version";
        }

    }

    // Update is called once per frame
    void Update()
    {
        // Does nothing until WatchVideoToGetEnergyPanelShow has set the flag.
        if(SouperTransformationBarScale)
        {
            // Every frame while the panel is open, each character is put back at local (0, -60,
            // 0), overriding any other change to its position.
            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/1/S1_character").transform.localPosition = new Vector3(0f, -60f ,0f);
            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/2/S2_character").transform.localPosition = new Vector3(0f , -60f ,0f);
            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/3/S3_character").transform.localPosition = new Vector3(0f ,-60f ,0f);
            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/4/S4_character").transform.localPosition = new Vector3(0f, -60f ,0f);
             
           // Keeps the target inside 0..1, so the bar never grows past full or turns negative.
           if(SouperTransformationBar_targetScale_newVal > 1f)
            {
                SouperTransformationBar_targetScale_newVal = 1f;
            }
            if(SouperTransformationBar_targetScale_newVal < 0f)
            {
                SouperTransformationBar_targetScale_newVal = 0f;
            }
            SouperTransformationBar_targetScale = new Vector3(SouperTransformationBar_targetScale_newVal,SouperTransformationBar.transform.localScale.y,SouperTransformationBar.transform.localScale.z);
            // Moves a fraction 3 × deltaTime of the remaining gap each frame, so the bar slows as
            // it nears the target. At 60 fps that is 0.05: from 0 toward 0.5 the first frame gives
            // 0.025 and the next 0.04875.
            SouperTransformationBar.transform.localScale = Vector3.Lerp(SouperTransformationBar.transform.localScale, SouperTransformationBar_targetScale, 3f * Time.deltaTime);

        }

    }
    /// <summary>
    /// Takes the energy total after a reward, stores it as text, and reopens the panel so the tiers
    /// and bar are redrawn from the new value.
    /// </summary>
    public void WatchVideoToGetEnergyAferRewarded(int NewEnergy)
    {
        StoreDataForLocalPlayerCs.Energy = string.Empty + NewEnergy;
        WatchVideoToGetEnergyPanelShow();
    }
    /// <summary>
    /// Closes the energy panel. When the top threshold is reached, it also swaps the right panel
    /// from the need-energy view back to the energy view, undoing what Show set.
    /// </summary>
    public void WatchVideoToGetEnergyPanelHide()
    {
        // int.Parse throws if Energy is not a whole number, so this needs a valid stored value.
        int CurrentEnergyVal = int.Parse(StoreDataForLocalPlayerCs.Energy);
        if (CurrentEnergyVal >= GameSettingsCs.S4_RequiredPower)
        {
            GameObject.Find("Canvas/right_Panel/SaiyanNeedEnergy").transform.localScale = new Vector3(0f, 0f, 0f);
            GameObject.Find("Canvas/right_Panel/Energy").transform.localScale = new Vector3(1f, 1f, 1f);
        }
        
        // Turns off the easing in Update, which leaves the bar at whatever scale it had reached.
        SouperTransformationBarScale = false;
        GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel").GetComponent<Animator>().Play("WatchVideoToGetEnergyPanelAnimClose");
    }
    /// <summary>
    /// Resets every part of the energy panel to its empty state, then shows the first tier not yet
    /// reached and marks every tier at or above its threshold. Assumes S1 &lt; S2 &lt; S3 &lt; S4
    /// RequiredPower. Example with thresholds 100, 200, 300, 400 and energy 250: the else-if chain
    /// picks tier 3 (250 &lt; 300), asking for 300; the later ifs mark tiers 1 and 2 and leave the
    /// bar target at 0.5.
    /// </summary>
    public void WatchVideoToGetEnergyPanelShow()
    {
        // Sprites must be loaded before the lines below assign them to the tier icons.
        ResourcesLoadAvatar();
        // int.TryParse writes 0 when parsing fails, so text that is not a number goes on as 0
        // energy. Only a stored negative number stops here.
        int CurrentEnergyVal = -1;
        int.TryParse(StoreDataForLocalPlayerCs.Energy , out CurrentEnergyVal);
        if (CurrentEnergyVal < 0)
        {
            return;
        }
        // Starts the bar at a target of 0; the threshold checks below raise it step by step.
        SouperTransformationBarScale = true;
        SouperTransformationBar_targetScale_newVal = 0f;
        // Hides all characters and messages; only the tiers chosen below are scaled up again.
        GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/1/S1_character").transform.localScale = new Vector3(0f, 0f, 1f);
        GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/2/S2_character").transform.localScale = new Vector3(0f, 0f, 1f);
        GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/3/S3_character").transform.localScale = new Vector3(0f, 0f, 1f);
        GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/4/S4_character").transform.localScale = new Vector3(0f, 0f, 1f);

        GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/SaiyanMsg_1").transform.localScale = new Vector3(0f,0f, 1f);
        GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/SaiyanMsg_2").transform.localScale = new Vector3(0f, 0f, 1f);
        GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/SaiyanMsg_3").transform.localScale = new Vector3(0f, 0f, 1f);
        GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/SaiyanMsg_4").transform.localScale = new Vector3(0f, 0f, 1f);

        GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/1/S1_character").GetComponent<Animator>().SetBool("is_LoadinXattck",false);
        GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/2/S2_character").GetComponent<Animator>().SetBool("is_LoadinXattck", false);
        GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/3/S3_character").GetComponent<Animator>().SetBool("is_LoadinXattck", false);
        GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/4/S4_character").GetComponent<Animator>().SetBool("is_LoadinXattck", false);

        GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/1/S1_character").GetComponent<Animator>().SetBool("is_charging", false);
        GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/2/S2_character").GetComponent<Animator>().SetBool("is_charging", false);
        GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/3/S3_character").GetComponent<Animator>().SetBool("is_charging", false);
        GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/4/S4_character").GetComponent<Animator>().SetBool("is_charging", false);

        // Watch button shown, close button hidden; the top-tier block below swaps them back once
        // all energy is collected.
        GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/BtnsPanel/Close").transform.localScale = new  Vector3(0f,0f,0f);
        GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/BtnsPanel/Watch").transform.localScale =  new Vector3(1f,1f,1f);
        GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/BtnsPanel/Watch/WatchVideoBtn").GetComponent<Animator>().Play("PlayAgainBtnAnim");

        // All four tier icons start dark; the checks below turn on the active sprite for each tier
        // that is reached.
        GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/controle_center/S_1").GetComponent<Image>().sprite = S1_InactiveSprite;
        GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/controle_center/S_2").GetComponent<Image>().sprite = S2_InactiveSprite;
        GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/controle_center/S_3").GetComponent<Image>().sprite = S3_InactiveSprite;
        GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/controle_center/S_4").GetComponent<Image>().sprite = S4_InactiveSprite;

        GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel").GetComponent<Animator>().Play("WatchVideoToGetEnergyPanelAnimOpen");
        // While the panel is open, the right panel shows the need-energy view. Hide restores the
        // energy view only once the top tier is reached.
        GameObject.Find("Canvas/right_Panel/Energy").transform.localScale = new Vector3(0f, 0f, 1f);
        GameObject.Find("Canvas/right_Panel/SaiyanNeedEnergy").transform.localScale = new Vector3(1f, 1f, 1f);

        // double.Parse throws on text that is not a number, even though the TryParse above gave 0
        // for the same text.
        GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/EnergyValAndLogoPanel/Val").GetComponent<Text>().text = string.Empty + StaticFunctions.FormatNumber(double.Parse(StoreDataForLocalPlayerCs.Energy));
        GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel").GetComponent<Animator>().Play("WatchVideoToGetEnergyPanelAnim");
        GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel").GetComponent<Animator>().Play("WatchVideoToGetEnergyPanelAnimBorders");

        // Only one of these branches runs: the lowest tier whose threshold is still above the
        // energy. That character plays its loading animation and the message names the amount that
        // tier needs. At or above S4 none of them runs.
        if (CurrentEnergyVal < GameSettingsCs.S1_RequiredPower)
        {
            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/1/S1_character").transform.localScale = new Vector3(70f, 70f, 1f);
            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/1/S1_character").GetComponent<Animator>().SetBool("is_LoadinXattck", true);
            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/SaiyanMsg_1").transform.localScale = new Vector3(1f, 1f, 1f);
            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/SaiyanMsg_1/Text").GetComponent<Text>().text = "Watch video i need " + StaticFunctions.FormatNumber(GameSettingsCs.S1_RequiredPower) + " to be ready !";
            GameObject.Find("Canvas/right_Panel/SaiyanNeedEnergy/InfoPanel/Avatar").GetComponent<Image>().sprite = S1_ActiveSprite;
            GameObject.Find("Canvas/right_Panel/SaiyanNeedEnergy/InfoPanel/AvailableEnergy").GetComponent<Text>().text = string.Empty + StaticFunctions.FormatNumber(GameSettingsCs.S1_RequiredPower);

        }
        else if (CurrentEnergyVal < GameSettingsCs.S2_RequiredPower)
        {
            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/2/S2_character").transform.localScale = new Vector3(70f,70f ,1f);
            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/2/S2_character").GetComponent<Animator>().SetBool("is_LoadinXattck", true);
            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/SaiyanMsg_2").transform.localScale = new Vector3(1f, 1f, 1f);
            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/SaiyanMsg_2/Text").GetComponent<Text>().text = "Watch video i need " + StaticFunctions.FormatNumber(GameSettingsCs.S2_RequiredPower) + " to be ready !";
            GameObject.Find("Canvas/right_Panel/SaiyanNeedEnergy/InfoPanel/Avatar").GetComponent<Image>().sprite = S2_ActiveSprite;
            GameObject.Find("Canvas/right_Panel/SaiyanNeedEnergy/InfoPanel/AvailableEnergy").GetComponent<Text>().text = string.Empty + StaticFunctions.FormatNumber(GameSettingsCs.S2_RequiredPower);

        }
        else if (CurrentEnergyVal < GameSettingsCs.S3_RequiredPower)
        {
            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/3/S3_character").transform.localScale = new Vector3(75f,75f,1f);
            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/3/S3_character").GetComponent<Animator>().SetBool("is_LoadinXattck", true);

            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/SaiyanMsg_3").transform.localScale = new Vector3(1f, 1f, 1f);
            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/SaiyanMsg_3/Text").GetComponent<Text>().text = "Watch video i need " + StaticFunctions.FormatNumber(GameSettingsCs.S3_RequiredPower) + " to be ready !";
            GameObject.Find("Canvas/right_Panel/SaiyanNeedEnergy/InfoPanel/Avatar").GetComponent<Image>().sprite = S3_ActiveSprite;
            GameObject.Find("Canvas/right_Panel/SaiyanNeedEnergy/InfoPanel/AvailableEnergy").GetComponent<Text>().text = string.Empty + StaticFunctions.FormatNumber(GameSettingsCs.S3_RequiredPower);

        }
        else if (CurrentEnergyVal < GameSettingsCs.S4_RequiredPower)
        {
            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/4/S4_character").transform.localScale = new Vector3(80f,80f,1f);
            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/4/S4_character").GetComponent<Animator>().SetBool("is_LoadinXattck", true);

            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/SaiyanMsg_4").transform.localScale = new Vector3(1f, 1f, 1f);
            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/SaiyanMsg_4/Text").GetComponent<Text>().text = "Watch video i need " + StaticFunctions.FormatNumber(GameSettingsCs.S4_RequiredPower) + " to be ready !";
            GameObject.Find("Canvas/right_Panel/SaiyanNeedEnergy/InfoPanel/Avatar").GetComponent<Image>().sprite = S4_ActiveSprite;
            GameObject.Find("Canvas/right_Panel/SaiyanNeedEnergy/InfoPanel/AvailableEnergy").GetComponent<Text>().text = string.Empty + StaticFunctions.FormatNumber(GameSettingsCs.S4_RequiredPower);

        }
        // These ifs are independent and build on each other: each tier reached overwrites the bar
        // target with a higher step, so the last true check decides it (0.25, 0.5, 0.75, then 1
        // below).
        if (CurrentEnergyVal >= GameSettingsCs.S1_RequiredPower)
        {
            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/1/S1_character").transform.localScale = new Vector3(70f, 70f, 1f);
            SouperTransformationBar_targetScale_newVal = 0.25f;
            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/controle_center/S_1").GetComponent<Image>().sprite = S1_ActiveSprite;

        }
        if (CurrentEnergyVal >= GameSettingsCs.S2_RequiredPower)
        {
            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/2/S2_character").transform.localScale = new Vector3(70f, 70f, 1f);
            SouperTransformationBar_targetScale_newVal = 0.5f;
            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/controle_center/S_2").GetComponent<Image>().sprite = S2_ActiveSprite;

        }
        if (CurrentEnergyVal >= GameSettingsCs.S3_RequiredPower)
        {
            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/3/S3_character").transform.localScale = new Vector3(75f, 75f, 1f);
            SouperTransformationBar_targetScale_newVal = 0.75f;
            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/controle_center/S_3").GetComponent<Image>().sprite = S3_ActiveSprite;



        }
        // Full energy: the watch button gives way to the close button, the activation message
        // plays and all four characters switch to the charging animation.
        if (CurrentEnergyVal >= GameSettingsCs.S4_RequiredPower)
        {

            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/BtnsPanel/Watch").transform.localScale = new Vector3(0f, 0f, 0f);
            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/BtnsPanel/Close").transform.localScale = new Vector3(1f, 1f, 1f);
            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/BtnsPanel/Close/WatchVideoBtnDone").GetComponent<Animator>().Play("PlayAgainBtnAnim");
            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/SuperActivatedMsgTxt").GetComponent<Animator>().Play("SuperActivatedMsgTxtAnim");

            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/4/S4_character").transform.localScale = new Vector3(80f, 80f, 1f);
            SouperTransformationBar_targetScale_newVal = 1f;
            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/controle_center/S_4").GetComponent<Image>().sprite = S4_ActiveSprite;


            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/1/S1_character").GetComponent<Animator>().SetBool("is_charging", true);
            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/2/S2_character").GetComponent<Animator>().SetBool("is_charging", true);
            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/3/S3_character").GetComponent<Animator>().SetBool("is_charging", true);
            GameObject.Find("Canvas_2/WatchVideoToGetEnergyPanel/Panel/S_characters/4/S4_character").GetComponent<Animator>().SetBool("is_charging", true);
        }


    }

    /// <summary>
    /// Timer target that loads today's enemy ranking. Skipped while the game is flagged as running
    /// in the background, so no request is sent on those ticks.
    /// </summary>
    public void Call_LoadTopEnemies_today()
    {
        if(StoreDataForLocalPlayerCs.GameRUNbackground)
        {
            return;
        }
        // Marks Today as the selected filter and All as not selected.
        TopEnemies_Option.transform.Find("Today/Text").GetComponent<UnityEngine.UI.Text>().color = SelectedBtnColor;
        TopEnemies_Option.transform.Find("onlineOnly/Text").GetComponent<UnityEngine.UI.Text>().color = DefaultBtnColor;
        ShowHideLoadingTopEnemies(true);
        // The query asks for today's ordering for this player's global_id; LoadtopEnemies parses
        // the reply.
        string url = RootServerDir +  "LoadDefeated.php?orderby=Today&global_id=" + StoreDataForLocalPlayerCs.global_id;
        StartCoroutine(LoadtopEnemies(url));
    }
    /// <summary>
    /// Same request as the Today variant with orderby=All and the other button marked. It has no
    /// background check because it is not started by the timer.
    /// </summary>
    public void Call_LoadTopEnemies_All()
    {

        TopEnemies_Option.transform.Find("Today/Text").GetComponent<UnityEngine.UI.Text>().color = DefaultBtnColor;
        TopEnemies_Option.transform.Find("onlineOnly/Text").GetComponent<UnityEngine.UI.Text>().color = SelectedBtnColor;
        ShowHideLoadingTopEnemies(true);
        string url = RootServerDir +  "LoadDefeated.php?orderby=All&global_id="  + StoreDataForLocalPlayerCs.global_id;
        StartCoroutine(LoadtopEnemies(url));
    }
    /// <summary>
    /// Loads the global strongest list without any filter. Start calls it once.
    /// </summary>
    public void Call_LoadStrongestInTheUniverse_All()
    {
        Option.transform.Find("CountryOnly/Text").GetComponent<UnityEngine.UI.Text>().color = DefaultBtnColor;
        Option.transform.Find("All/Text").GetComponent<UnityEngine.UI.Text>().color = SelectedBtnColor;
        ShowHideLoadingStrongestInTheUniverse(true);
        // This request sends no player id; only the Country variant adds a parameter.
        string url = RootServerDir +  "LoadStrongest.php?Load=true"   ;
        StartCoroutine(LoadStrongestInTheUniverse(url));
    }
    /// <summary>
    /// Same as the All variant, with the player's stored country added to the query as it is.
    /// </summary>
    public void Call_LoadStrongestInTheUniverse_Country()
    {
        Option.transform.Find("CountryOnly/Text").GetComponent<UnityEngine.UI.Text>().color = SelectedBtnColor;
        Option.transform.Find("All/Text").GetComponent<UnityEngine.UI.Text>().color = DefaultBtnColor;
        ShowHideLoadingStrongestInTheUniverse(true);
        string country = StoreDataForLocalPlayerCs.country;
        // The country text goes into the URL without any escaping.
        string url = RootServerDir +  "LoadStrongest.php?Load=true&Country=" + country   ;
        StartCoroutine(LoadStrongestInTheUniverse(url));
    }
    /// <summary>
    /// Clears all four enemy rows before the request, so a failure or empty reply leaves the panel
    /// blank rather than showing old data.
    /// </summary>
    private IEnumerator LoadtopEnemies(string url)
    {
        TopEnemiesInfoPanel.transform.Find("Pos_1").Find("Name").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
        TopEnemiesInfoPanel.transform.Find("Pos_1").Find("IsOnline/Image").GetComponent<Image>().transform.localScale = new Vector3(0f, 0f, 0f);
        TopEnemiesInfoPanel.transform.Find("Pos_1").Find("enemiebar/enemiebarfront").gameObject.GetComponent<RectTransform>().localScale = new Vector3(0f, 0f, 0f);

        TopEnemiesInfoPanel.transform.Find("Pos_2").Find("Name").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
        TopEnemiesInfoPanel.transform.Find("Pos_2").Find("IsOnline/Image").GetComponent<Image>().transform.localScale = new Vector3(0f, 0f, 0f);
        TopEnemiesInfoPanel.transform.Find("Pos_2").Find("enemiebar/enemiebarfront").gameObject.GetComponent<RectTransform>().localScale = new Vector3(0f, 0f, 0f);

        TopEnemiesInfoPanel.transform.Find("Pos_3").Find("Name").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
        TopEnemiesInfoPanel.transform.Find("Pos_3").Find("IsOnline/Image").GetComponent<Image>().transform.localScale = new Vector3(0f, 0f, 0f);
        TopEnemiesInfoPanel.transform.Find("Pos_3").Find("enemiebar/enemiebarfront").gameObject.GetComponent<RectTransform>().localScale = new Vector3(0f, 0f, 0f);

        TopEnemiesInfoPanel.transform.Find("Pos_4").Find("Name").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
        TopEnemiesInfoPanel.transform.Find("Pos_4").Find("IsOnline/Image").GetComponent<Image>().transform.localScale = new Vector3(0f, 0f, 0f);
        TopEnemiesInfoPanel.transform.Find("Pos_4").Find("enemiebar/enemiebarfront").gameObject.GetComponent<RectTransform>().localScale = new Vector3(0f, 0f, 0f);
        // Hidden text per row that later holds the enemy's id; cleared here so no stale id stays
        // in an unused row.
        for (int i = 1; i <= 4; i++) TopEnemiesInfoPanel.transform.Find("Pos_" + i).Find("HiddenData/GlobaleId").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
        WWW www = new WWW(url);
        // Suspends the coroutine until the request completes; the code below then runs on the main
        // thread.
        yield return www;  //Wait till we done get the result

        // Hidden on every outcome so the overlay never stays up after a reply.
        ShowHideLoadingTopEnemies(false);
        if (string.IsNullOrEmpty(www.error))
        {

            // A reply holding at least one defeatedId field is treated as data; the literal
            // "00000" means nothing to show and leaves the rows empty without an alert; anything
            // else shows an invalid-data alert.
            if (www.data.Contains("defeatedId"))
            {
                SetTopEnemies(ConvertMyltiArrayDataToJsonArray(www.data));
            }
            else if (www.data == "00000")
            {

            }
            else
            {
                AlertTitle = " Fail Load [ TopEnimes ] Panel ";
                AlertText = "Invalide data return from server  ";
                ShowAlertCs.ShowErrorAlert(AlertTitle, AlertText);
            }
        }
        else
        {
            AlertTitle = " Fail Load [ TopEnimes ] Panel ";
            AlertText = "please check your internet connection  ";
            ShowAlertCs.ShowErrorAlert(AlertTitle, AlertText);

        }
    }
    /// <summary>
    /// Unlike the enemies loader, this clears nothing before the request; SetStrongestInTheUniverse
    /// clears on success, so a failure or a "00000" reply keeps the previous rows on screen.
    /// </summary>
    private IEnumerator LoadStrongestInTheUniverse(string url)
    {
      

        WWW www = new WWW(url);
        yield return www;  //Wait till we done get the result

        ShowHideLoadingStrongestInTheUniverse(false);
        if (string.IsNullOrEmpty(www.error))
        {

            // Same three-way check as for enemies, keyed on the global_id field.
            if (www.data.Contains("global_id"))
            {
                SetStrongestInTheUniverse(ConvertMyltiArrayDataToJsonArray(www.data));
            }
            else if (www.data == "00000")
            {

            }
            else
            {
                AlertTitle = " Fail To Load [ StrongestInTheUniverse ] Panel ";
                AlertText = "Invalide data return from server  ";
                ShowAlertCs.ShowErrorAlert(AlertTitle, AlertText);
            }
        }
        else{
            AlertTitle = " Fail To Load [ StrongestInTheUniverse ] Panel ";
            AlertText = "unable to connect to server , plz check your internet connection  ";
            ShowAlertCs.ShowErrorAlert(AlertTitle, AlertText);
            
        }
    }
    /// <summary>
    /// Clears all four rows, then writes the kept entries in the order received. Entries with
    /// collectToday of "0" are skipped, and j only moves on for kept ones, so rows fill from Pos_1
    /// with no gaps. Only Pos_1 to Pos_4 are cleared, so at most four entries are expected to pass
    /// the filter.
    /// </summary>
    private void SetStrongestInTheUniverse(string[] StrongestInTheUniverse_)
    {
        // Empty name and count, with the ball icon scaled to zero, so rows that get no entry
        // appear blank.
        StrongestInTheUniverseInfoPanel.transform.Find("Pos_1").Find("Name").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
        StrongestInTheUniverseInfoPanel.transform.Find("Pos_1").Find("Balls").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
        StrongestInTheUniverseInfoPanel.transform.Find("Pos_1").Find("Balls/Image").localScale = new Vector3(0f, 0f, 0f);

        StrongestInTheUniverseInfoPanel.transform.Find("Pos_2").Find("Name").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
        StrongestInTheUniverseInfoPanel.transform.Find("Pos_2").Find("Balls").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
        StrongestInTheUniverseInfoPanel.transform.Find("Pos_2").Find("Balls/Image").localScale = new Vector3(0f, 0f, 0f);

        StrongestInTheUniverseInfoPanel.transform.Find("Pos_3").Find("Name").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
        StrongestInTheUniverseInfoPanel.transform.Find("Pos_3").Find("Balls").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
        StrongestInTheUniverseInfoPanel.transform.Find("Pos_3").Find("Balls/Image").localScale = new Vector3(0f, 0f, 0f);

        StrongestInTheUniverseInfoPanel.transform.Find("Pos_4").Find("Name").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
        StrongestInTheUniverseInfoPanel.transform.Find("Pos_4").Find("Balls").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
        StrongestInTheUniverseInfoPanel.transform.Find("Pos_4").Find("Balls/Image").localScale = new Vector3(0f, 0f, 0f);
        for (int i = 1; i <= 4; i++) StrongestInTheUniverseInfoPanel.transform.Find("Pos_" + i).Find("HiddenData/GlobaleId").GetComponent<UnityEngine.UI.Text>().text = string.Empty;

        // j is the slot number, starting at 1; i walks every string from the split, including any
        // that hold no object.
        int j = 1;
        for (int i = 0; i < StrongestInTheUniverse_.Length; i++)
        {

            if (StrongestInTheUniverse_[i].Contains("global_id"))
            {
                StrongestInTheUniverseInfo = JsonUtility.FromJson<StrongestInTheUniverse>(StrongestInTheUniverse_[i]);

                // A string compare: only the exact text "0" is skipped, so "00" or "0.0" would
                // still be shown.
                if (StrongestInTheUniverseInfo.collectToday == "0")
                {
                    continue;
                }
                // Long names are cut to 15 characters plus "..", so a 20-character name shows as
                // 17 characters.
                if (StrongestInTheUniverseInfo.NickName.Length > 15)
                {
                    StrongestInTheUniverseInfo.NickName = StrongestInTheUniverseInfo.NickName.Substring(0, 15) + "..";
                }
                // Checked after the cut, so this only matches a truly empty name, which is shown
                // as "Player_" followed by the id.
                if (StrongestInTheUniverseInfo.NickName == string.Empty)
                {
                    StrongestInTheUniverseInfoPanel.transform.Find("Pos_" + j).Find("Name").GetComponent<UnityEngine.UI.Text>().text = "Player_" + StrongestInTheUniverseInfo.global_id;

                }
                else{
                    StrongestInTheUniverseInfoPanel.transform.Find("Pos_" + j).Find("Name").GetComponent<UnityEngine.UI.Text>().text = string.Empty + StrongestInTheUniverseInfo.NickName;

                }
                // Shows the ball icon again for slots that hold data; cleared rows keep it at zero
                // scale.
                StrongestInTheUniverseInfoPanel.transform.Find("Pos_" + j).Find("Balls/Image").localScale = new Vector3(1f, 1f ,1f);
                StrongestInTheUniverseInfoPanel.transform.Find("Pos_" + j).Find("Balls").GetComponent<UnityEngine.UI.Text>().text = string.Empty + StrongestInTheUniverseInfo.collectToday + string.Empty;
                // The hidden field stores global_id directly followed by Utable, with no separator
                // between them.
                StrongestInTheUniverseInfoPanel.transform.Find("Pos_" + j).Find("HiddenData/GlobaleId").GetComponent<UnityEngine.UI.Text>().text = string.Empty + StrongestInTheUniverseInfo.global_id + string.Empty+ StrongestInTheUniverseInfo.Utable;
                j++;

            }


        }
    }

    /// <summary>
    /// Writes enemies into the slots in order. Unlike the strongest list it filters nothing and
    /// clears nothing, because LoadtopEnemies already cleared the rows; more than four entries
    /// would need slots beyond Pos_4.
    /// </summary>
    private void SetTopEnemies(string[] TopEnemies_)
    {
        // The player's defeated total is the denominator for every bar; int.Parse needs it to be a
        // whole number.
        int defeatedTotal = int.Parse(StoreDataForLocalPlayerCs.defeated);
        int j = 1;
        for (int i = 0; i < TopEnemies_.Length; i++)
        {

            if (TopEnemies_[i].Contains("defeatedId"))
            {
                TopEnemiesInfo = JsonUtility.FromJson<TopEnemies>(TopEnemies_[i]);
                if (TopEnemiesInfo.NickName.Length > 15)
                {
                    TopEnemiesInfo.NickName = TopEnemiesInfo.NickName.Substring(0, 15) + "..";
                }
                TopEnemiesInfoPanel.transform.Find("Pos_" + j).Find("Name").GetComponent<UnityEngine.UI.Text>().text = string.Empty + TopEnemiesInfo.NickName;
                TopEnemiesInfoPanel.transform.Find("Pos_" + j).Find("IsOnline/Image").GetComponent<Image>().transform.localScale = new  Vector3(1f ,1f ,1f);
                // isOnline must parse as an integer; any value above 0 gives the online colour, 0
                // or less the offline one.
                if (int.Parse(TopEnemiesInfo.isOnline) > 0)
                {
                    TopEnemiesInfoPanel.transform.Find("Pos_" + j).Find("IsOnline/Image").GetComponent<Image>().color = OnlineColor;
                }
                else
                {
                    TopEnemiesInfoPanel.transform.Find("Pos_" + j).Find("IsOnline/Image").GetComponent<Image>().color = OfflineColor;
                }
                // Share of the player's total that this enemy accounts for; the later * 100 / 100
                // leaves it unchanged. For example a DefeatedCount of 30 against a total of 120
                // gives 0.25.
                float enemyBarScale = float.Parse(TopEnemiesInfo.DefeatedCount) / defeatedTotal * 100 / 100;
                // The bar is set straight to this ratio, whatever the frame rate.
                TopEnemiesInfoPanel.transform.Find("Pos_" + j).Find("enemiebar/enemiebarfront").gameObject.GetComponent<RectTransform>().localScale = new Vector3(enemyBarScale, 1f, 1f);
                // The enemy's byId is kept in the hidden field of its row.
                TopEnemiesInfoPanel.transform.Find("Pos_" + j).Find("HiddenData/GlobaleId").GetComponent<UnityEngine.UI.Text>().text = string.Empty + TopEnemiesInfo.byId;
                j++;

            }


        }
    }

    /// <summary>
    /// Opens the energy panel only while energy is below the top threshold; once all of it is
    /// collected the panel stays closed. int.Parse throws on text that is not a whole number.
    /// </summary>
    public void AfterGettingNewPlayerInfo()
    {
        int CurrentEnergyVal = int.Parse(StoreDataForLocalPlayerCs.Energy);
        if (CurrentEnergyVal < GameSettingsCs.S4_RequiredPower)
        {
            WatchVideoToGetEnergyPanelShow();
        }
      
    }

    /// <summary>
    /// Refreshes the right panel and the defeated/revenge panel from the stored player data. Every
    /// double.Parse here throws if its field is not numeric, so it needs fully loaded data.
    /// </summary>
    public void SetUserInfo() {
        // Runs first, so the energy panel is set up before any stat field is parsed.
        AfterGettingNewPlayerInfo();
        right_Panel = GameObject.Find("Canvas/right_Panel");
        AccountInfoTitle = right_Panel.transform.Find("UserInfoSmallPanel/TitlePanel/title").gameObject;
        UserInfoSmallPanel = right_Panel.transform.Find("UserInfoSmallPanel").gameObject;
        AccountInfoPanel = right_Panel.transform.Find("UserInfoSmallPanel/InfoPanel").gameObject;

        DefeatedVsRevengePanel.transform.Find("DefeatedPanel/you").GetComponent<UnityEngine.UI.Text>().text = string.Empty +  StaticFunctions.FormatNumber(double.Parse(StoreDataForLocalPlayerCs.defeat));
        DefeatedVsRevengePanel.transform.Find("DefeatedPanel/others").GetComponent<UnityEngine.UI.Text>().text = string.Empty + StaticFunctions.FormatNumber(double.Parse(StoreDataForLocalPlayerCs.defeated));


        DefeatedVsRevengePanel.transform.Find("RevengePanel/you").GetComponent<UnityEngine.UI.Text>().text = string.Empty + StaticFunctions.FormatNumber(double.Parse(StoreDataForLocalPlayerCs.RevengeOut));
        DefeatedVsRevengePanel.transform.Find("RevengePanel/others").GetComponent<UnityEngine.UI.Text>().text = string.Empty + StaticFunctions.FormatNumber(double.Parse(StoreDataForLocalPlayerCs.RevengeIn));






        // A non-empty linked-account name means the account is linked: show its first word, fetch
        // the picture and relabel the login button as linked.
        if (StoreDataForLocalPlayerCs.FbUserName != string.Empty)
        {
            // Split on space keeps only the text before the first space, so "Ann Lee" shows as
            // "Ann".
            AccountInfoTitle.GetComponent<UnityEngine.UI.Text>().text = string.Empty + StoreDataForLocalPlayerCs.FbUserName.Split(' ')[0];
            StartCoroutine(fetchProfilePic(StoreDataForLocalPlayerCs.FbPictureUrl_));

            GameObject.FindGameObjectWithTag("facebookLoginBTn").transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text = "facebook";
            GameObject.FindGameObjectWithTag("facebookLoginBTn").transform.Find("Text").Find("Recommended").GetComponent<UnityEngine.UI.Text>().text = "Linked";
            GameObject.FindGameObjectWithTag("facebookLoginBTn").transform.Find("Text").Find("Recommended").GetComponent<UnityEngine.UI.Text>().color = Color.green;

        }
        else
        {
            // Shown when no linked-account name is stored.
            AccountInfoTitle.GetComponent<UnityEngine.UI.Text>().text = "Guess";
        }
        AccountInfoPanel.transform.Find("Global_id/val").GetComponent<UnityEngine.UI.Text>().text = string.Empty + StoreDataForLocalPlayerCs.global_id;
       
        // The stored value is parsed and passed through StaticFunctions.FormatNumber before
        // display.
        AccountInfoPanel.transform.Find("Battles/val").GetComponent<UnityEngine.UI.Text>().text = string.Empty +  StaticFunctions.FormatNumber(double.Parse(StoreDataForLocalPlayerCs.Battles));
        AccountInfoPanel.transform.Find("Energy/val").GetComponent<UnityEngine.UI.Text>().text = string.Empty + StaticFunctions.FormatNumber(double.Parse(StoreDataForLocalPlayerCs.Energy));
      
        // Whole days count in the hours. For example, 90000 s (25 h) shows as 25:00:00.
        System.TimeSpan t = System.TimeSpan.FromSeconds(double.Parse(StoreDataForLocalPlayerCs.PlayingTime));

        AccountInfoPanel.transform.Find("PlayingTime/val").GetComponent<UnityEngine.UI.Text>().text = string.Format("{0:D2}:{1:D2}:{2:D2}",
            (int)t.TotalHours, t.Minutes, t.Seconds);
        UserInfoSmallPanel.transform.Find("BallsPanel/val/Total").GetComponent<UnityEngine.UI.Text>().text = string.Empty + StaticFunctions.FormatNumber(double.Parse(StoreDataForLocalPlayerCs.Balls));
        UserInfoSmallPanel.transform.Find("BallsPanel/val/Today").GetComponent<UnityEngine.UI.Text>().text = string.Empty + StaticFunctions.FormatNumber(double.Parse(StoreDataForLocalPlayerCs.collectToday));
        
        // The -1 start values never show: TryParse writes 0 whenever parsing fails.
        int BallsAllTime = -1;
        int.TryParse(StoreDataForLocalPlayerCs.Balls, out BallsAllTime);

        int TopBalls_alltime = -1;
        int.TryParse(StoreDataForLocalPlayerCs.TopBallsAllTime, out TopBalls_alltime);

        float Rating_AllTimeStars = -1f;
        float.TryParse(StoreDataForLocalPlayerCs.Rating_AllTime_Stars, out Rating_AllTimeStars);
        // Text reads as the player's all-time balls over the top all-time count, for example
        // "AllTime 30/120".
        UserInfoSmallPanel.transform.Find("Rating/body/GlobaleRatingbar/RatingOutof").GetComponent<UnityEngine.UI.Text>().text = "AllTime " + StaticFunctions.FormatNumber(BallsAllTime) + "/" + StaticFunctions.FormatNumber(TopBalls_alltime);
        // The cast drops the fraction, so 3.7 stars shows as 3; the today line below passes the
        // float as it is.
        UserInfoSmallPanel.transform.Find("Rating/body/GlobaleRatingbar/RatingOutof/RatingStarsImg/val").GetComponent<UnityEngine.UI.Text>().text = string.Empty + StaticFunctions.FormatNumber((int)Rating_AllTimeStars);
        float ratingBarScale;
        // Fill ratio = player balls / top balls, clamped to 0..1. A top of 0 or less skips the
        // division. Example: 30 / 120 gives 0.25.
        if (float.Parse(StoreDataForLocalPlayerCs.TopBallsAllTime) > 0)
        {
            ratingBarScale = float.Parse(StoreDataForLocalPlayerCs.Balls) / float.Parse(StoreDataForLocalPlayerCs.TopBallsAllTime);
            if (ratingBarScale > 1) { ratingBarScale = 1; }
            if (ratingBarScale < 0) { ratingBarScale = 0; }
        }
        else
        {
            ratingBarScale = 0f;
        }
        // An empty bar is drawn as a 0.05 sliver, so 0 and very small ratios look the same.
        if (ratingBarScale == 0f)
        {
            ratingBarScale = 0.05f;
        }
        UserInfoSmallPanel.transform.Find("Rating/body/GlobaleRatingbar/globalratingbarfront").gameObject.GetComponent<RectTransform>().localScale = new Vector3(ratingBarScale, 1f, 1f);

        int collectToday = -1;
        int.TryParse(StoreDataForLocalPlayerCs.collectToday, out collectToday);

        int TopBallsToday = -1;
        int.TryParse(StoreDataForLocalPlayerCs.TopBallsToday, out TopBallsToday);

        float Rating_TodayStars = -1f;
        float.TryParse(StoreDataForLocalPlayerCs.Rating_Today_Stars, out Rating_TodayStars);
        UserInfoSmallPanel.transform.Find("Rating/body/todayRatingbar/RatingOutof").GetComponent<UnityEngine.UI.Text>().text = "today " + StaticFunctions.FormatNumber(collectToday) +"/" + StaticFunctions.FormatNumber(TopBallsToday);
        UserInfoSmallPanel.transform.Find("Rating/body/todayRatingbar/RatingOutof/RatingStarsImg/val").GetComponent<UnityEngine.UI.Text>().text = string.Empty + StaticFunctions.FormatNumber(Rating_TodayStars);
        
        // This branch checks the player's own count, not the top count. If TopBallsToday is 0,
        // float division gives infinity, which the clamp below turns into 1.
        if (float.Parse(StoreDataForLocalPlayerCs.collectToday) > 0)
        {
            // Example: 5 collected today against a top of 20 gives 0.25.
            ratingBarScale = float.Parse(StoreDataForLocalPlayerCs.collectToday) / float.Parse(StoreDataForLocalPlayerCs.TopBallsToday);
            if (ratingBarScale > 1) { ratingBarScale = 1; }
            if (ratingBarScale < 0) { ratingBarScale = 0; }

        }
        else
        {
            ratingBarScale = 0f;
        }



        // Same minimum sliver as for the all-time bar.
        if (ratingBarScale == 0f)
        {
            ratingBarScale = 0.05f;
        }
        UserInfoSmallPanel.transform.Find("Rating/body/todayRatingbar/todayratingbarfront").gameObject.GetComponent<RectTransform>().localScale = new Vector3(ratingBarScale, 1f, 1f);




    }
    /// <summary>
    /// Started by SetUserInfo and runs alongside it, so the avatar changes a moment after the other
    /// fields are written.
    /// </summary>
    private IEnumerator fetchProfilePic( string url) {
        WWW www = new WWW(url);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            // The sprite covers the whole downloaded texture, with its pivot at the bottom-left
            // corner. If the download fails, the avatar is left unchanged. Each read of www.texture
            // makes a new texture, so it is read once.
            Texture2D texture = www.texture;
            GameObject.Find("Canvas/right_Panel/UserInfoSmallPanel/InfoPanel/avatar").GetComponent<UnityEngine.UI.Image>().sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));      
        }
    }
    /// <summary>
    /// Turns a reply like [{"a":1},{"a":2}] into the strings {"a":1} and {"a":2}: every bracket is
    /// removed, each "},{" becomes "}|{", and the text is split on '|'. This holds only for flat
    /// objects whose values contain no brackets, no '|' and no "},{".
    /// </summary>
    private string[] ConvertMyltiArrayDataToJsonArray(string ArrayData)
    {
        string dataOnLine = ArrayData.Replace("]", string.Empty).Replace("[", string.Empty).Replace("},{", "}|{");

        // A reply with one object gives a single-item array; the callers keep only the items that
        // contain their key field.
        return dataOnLine.Split('|');
    }
    /// <summary>
    /// Shows or hides the loading overlay by scale instead of SetActive, so the object stays active
    /// and its path stays findable.
    /// </summary>
    private void ShowHideLoadingStrongestInTheUniverse(bool show)
    {
        if(show)
        {
            HoldOnPanelStrongestInTheUniverse.transform.localScale = new Vector3(1f, 1f, 1f);

        }else{
             HoldOnPanelStrongestInTheUniverse.transform.localScale = new Vector3(0f, 0f, 0f);
        }
    }
    /// <summary>
    /// Same scale-based toggle for the enemies overlay.
    /// </summary>
    private void ShowHideLoadingTopEnemies(bool show)
    {
        if(show)
        {
            HoldOnPanelTopEnemies.transform.localScale = new Vector3(1f, 1f, 1f);

        }else{
             HoldOnPanelTopEnemies.transform.localScale = new Vector3(0f, 0f, 0f);
        }
    }
    /// <summary>
    /// Loads the twelve tier sprites from Resources under HD/S. It runs on every panel opening and
    /// replaces the fields each time.
    /// </summary>
    private void ResourcesLoadAvatar()
    {
        S1_InactiveSprite = Resources.Load<Sprite>("HD/S/S_1_Avatar_dark");
        S2_InactiveSprite = Resources.Load<Sprite>("HD/S/S_2_Avatar_dark");
        S3_InactiveSprite = Resources.Load<Sprite>("HD/S/S_3_Avatar_dark");
        S4_InactiveSprite = Resources.Load<Sprite>("HD/S/S_4_Avatar_dark");
        //  active states
        S1_ActiveSprite = Resources.Load<Sprite>("HD/S/S_1_Avatar_dark_active");
        S2_ActiveSprite = Resources.Load<Sprite>("HD/S/S_2_Avatar_dark_active");
        S3_ActiveSprite = Resources.Load<Sprite>("HD/S/S_3_Avatar_dark_active");
        S4_ActiveSprite = Resources.Load<Sprite>("HD/S/S_4_Avatar_dark_active");
        //  Ready states
        S1_ReadySprite = Resources.Load<Sprite>("HD/S/S_1_Avatar_dark_ready");
        S2_ReadySprite = Resources.Load<Sprite>("HD/S/S_2_Avatar_dark_ready");
        S3_ReadySprite = Resources.Load<Sprite>("HD/S/S_3_Avatar_dark_ready");
        S4_ReadySprite = Resources.Load<Sprite>("HD/S/S_4_Avatar_dark_ready");
    }
}
