/*
 * Holds the game's tunable values as public fields; GetEnergyStore, for example, reads the reward
 * and energy-limit values from the data_provider object. Awake forces the client version to 5,
 * keeps the app running when it loses focus and stops the screen from sleeping. It also fills the
 * six-entry RevengeSpawnPlayerAtRandomPos array. Awake runs before any Start, so scripts that read
 * these values in Start see the values set here.
 */
using UnityEngine;


public class GameSettings : MonoBehaviour
{
     public int InitBalls;
     public float BigPankSpeed;
     public float plasmaSpeed;
     public float DestroyBigpankEmptyAfterDelay;
     public float DestroyPlasmaEmptyAfterDelay;
     public float RemoveNewPlayerAfterDelayVal;
     public int CameraZoomDefaultMode;
     public bool ForceCameraFollowBPWhenSeeIt;
     public bool ForceCameraFollowKamihaWhenSeeIt;
     public bool ActiveMinCharge;
     public int MInHargeToReleaseBigpank;
     public int MinChargeToReleasePlasma;
     public int MinChargeToReleaseKamiha;
     public float LeaveDelayToMakePosMatching;
     public float PlayerWalkSpeed;
     public float PlayerRunSpeed;
     public float WhenBpexplosedCanHitDelay;
     public float SpawnPlayerAtRandomPos;
     public float TestPingEach;
     public float CallExitgameAfterDelay;
     public float playerDomageduration;
     public float AddSomeDistance;
     public int LoadAvailablePlanetsEach;
     public float X_AttackMovePosSpeed;
     public float ForceClientTakeServerPosTargetPValDefault;
     public float Ballspeed;
     public bool Allow_ShowAdmobInterstitial;
     public float ShowInterAdsAfterMaxDelay;
     public bool Allow_BasedVideo;
     /// <summary>
     /// GetEnergyStore shows this as a '+' prefix, the value and a 'K' suffix, so 20 becomes
     /// '+20K'. RewadedFbLinkEnergyVal is shown the same way.
     /// </summary>
     public int RewadedVideoEnergyVal;
     public int RewadedFbLinkEnergyVal;
     public float LeaveSomeDelayBeforeForceBallsTakeserverPos;
     public float ForceBallsTakeserverPosEach;
     public string AppLinkOnStore;
     /// <summary>
     /// Any value set in the Inspector is replaced with 5 in Awake.
     /// </summary>
     public int CurrentClientVersion;
     public string AppInviteUrl;
     public string AppInviteImage;
     public string Share_contentURL;
     public string Share_contentTitle;
     public string Share_contentDescription;
     public string Share_photoURL;
     /// <summary>
     /// Awake replaces this with a new six-element array, so Inspector values for it have no
     /// effect.
     /// </summary>
     public int[] RevengeSpawnPlayerAtRandomPos;
     public int LimitChargeValueWhenPowerAndEnergyEmpty;
     public float kamihamihaLenght;
     public float kamihamihaLenghtDeferVal;
     public int kamiha_y_scale; 
     public int kamiha_y_scaleDeferVal;
     public float kamiha_x_scale_speed;
     public float kamiha_x_scale_speedDeferVal;
     public int InitLoadedPower;
     public float CountkimhaDomageEach;
     public int S1_RequiredPower;
     public int S2_RequiredPower;
     public int S3_RequiredPower;
     public int S4_RequiredPower;
     public float Call_LoadTopEnemies_today_each;
     public float Call_LoadStrongestInTheUniverse_All_each;
     public int maxhealth;
     public int AfterCollectBallAddToLoadedPower;
     public int AfterCollectBallAddToHealth;
     public float DeathFellDown;
     public int CurrentMaxSuper;
     public int default_Max_Charge;
     public int ExtendedBigPankEachBall;
     public int MaxExtendedBigPank;

          public float MinVelocityToExecuteHiddenAttack;
          public float HiddenAttackCkikDelay;
          public float CallSlowConectionAfter;
          public int ForceRewardUserAfterDelay;
          public float HideAttackPowerChargingEach;
          public float HideAttackPowerForceChargingEach;
          public float HideAttackPowerChargeFullAddVal;
          public float HideAttackPowerChargeHalfAddVal;
          public bool ShowInterAds;
          public bool HiddenAttackActivated;
          public bool AllowHiddenAttackHits;
          public float ShowSlowConAnimLayerAfterDelay;
          /// <summary>
          /// Every frame, GetEnergyStore parses the player's Energy as an int; once it reaches this
          /// value or more, the video reward button is covered.
          /// </summary>
          public int StopRewardingEnergyAfter;
          public int ServerFreeRamEachPlayers;

    void Awake( )
      {
          CurrentClientVersion = 5;
         // Keeps the app updating while it is in the background instead of pausing.
         Application.runInBackground=true;
         Screen.sleepTimeout = SleepTimeout.NeverSleep;

          // The length is fixed at 6, and indexes 0 to 5 are set in order below.
          RevengeSpawnPlayerAtRandomPos = new int[6];
          RevengeSpawnPlayerAtRandomPos[0] = -1;
          RevengeSpawnPlayerAtRandomPos[1] = 1;
          RevengeSpawnPlayerAtRandomPos[2] = 1;
          RevengeSpawnPlayerAtRandomPos[3] = 350;
          RevengeSpawnPlayerAtRandomPos[4] = 400;
          RevengeSpawnPlayerAtRandomPos[5] = 550;
      }
    
}
