/// <summary>
/// Defines plain data shapes with public fields. GameSettingsFromServer carries settings as
/// strings, most of them named like the typed fields of GameSettings. It also has entries such as
/// id, ShowServerMaintenance, CurrentVersion and GplayStore that GameSettings has no field for.
/// UserGeoData holds ip, city, region and country. Every value here is a string, so numbers and
/// flags must be converted before they can fill the int, float and bool fields of GameSettings.
/// </summary>
public class GameSettingsFromServer {
    public string id;
    public string ShowServerMaintenance;
    /// <summary>
    /// Named differently from GameSettings.CurrentClientVersion, which Awake sets to 5.
    /// </summary>
    public string CurrentVersion;
    public string GplayStore;
    public string kamihamihaLenght;
    public string StopRewardingEnergyAfter;
    public string ShowSlowConAnimLayerAfterDelay;
    /// <summary>
    /// Flags such as this one arrive as text and need converting to bool.
    /// </summary>
    public string HiddenAttackActivated;
    public string ShowInterAds;
    public string ForceRewardUserAfterDelay;
    public string ExtendedBigPankEachBall;
    public string MaxExtendedBigPank;
    public string AllowHiddenAttackHits;
    public string CallSlowConectionAfter;
    public string CurrentMaxSuper;
    public string maxhealth;
    public string default_Max_Charge;
    public string AfterCollectBallAddToLoadedPower;
    public string DeathFellDown;
    public string RemoveNewPlayerAfterDelayVal;
    public string S1_RequiredPower;
    public string S2_RequiredPower;
    public string S3_RequiredPower;
    public string S4_RequiredPower;
    public string MinVelocityToExecuteHiddenAttack;
    public string HiddenAttackCkikDelay;
    public string HideAttackPowerChargingEach;
    public string HideAttackPowerForceChargingEach;
    public string HideAttackPowerChargeFullAddVal;
    public string HideAttackPowerChargeHalfAddVal;
    public string AddSomeDistance;
    public string playerDomageduration;
    public string TestPingEach;
    public string CallExitgameAfterDelay;
    public string PlayerWalkSpeed;
    public string WhenBpexplosedCanHitDelay;
    public string LeaveDelayToMakePosMatching;
    public string DestroyBigpankEmptyAfterDelay;
    public string DestroyPlasmaEmptyAfterDelay;
    public string CameraZoomDefaultMode;
    public string ForceCameraFollowBPWhenSeeIt;
    public string ForceCameraFollowKamihaWhenSeeIt;
    public string ActiveMinCharge;
    public string MInHargeToReleaseBigpank;
    public string MinChargeToReleasePlasma;
    public string MinChargeToReleaseKamiha;
    public string LimitChargeValueWhenPowerAndEnergyEmpty;
    public string SpawnPlayerAtRandomPos;
    public string LoadAvailablePlanetsEach;
    public string X_AttackMovePosSpeed;
    public string ForceClientTakeServerPosTargetPValDefault;
    public string Ballspeed;
    public string Allow_ShowAdmobInterstitial;
    public string kamihamihaLenghtDeferVal;
    /// <summary>
    /// Matches an int field in GameSettings, so it must parse as a whole number.
    /// </summary>
    public string kamiha_y_scale ;
    public string kamiha_y_scaleDeferVal;
    public string kamiha_x_scale_speed;
    public string kamiha_x_scale_speedDeferVal;
    public string CountkimhaDomageEach;
    public string ShowInterAdsAfterMaxDelay;
    public string Allow_BasedVideo;
    /// <summary>
    /// The GameSettings field of the same name is the value GetEnergyStore shows as a '+…K' label.
    /// </summary>
    public string RewadedVideoEnergyVal;
    public string RewadedFbLinkEnergyVal;
    public string LeaveSomeDelayBeforeForceBallsTakeserverPos;
    public string ForceBallsTakeserverPosEach;
    public string Call_LoadStrongestInTheUniverse_All_each;
    public string Call_LoadTopEnemies_today_each;
    public string ServerFreeRamEachPlayers;
    public string AppLinkOnStore;
    public string AppInviteUrl;
    public string AppInviteImage;
    public string Share_contentURL;
    public string Share_contentTitle;
    public string Share_contentDescription;
    public string Share_photoURL;
}

/// <summary>
/// All four values are kept as text, with no numeric or structured form.
/// </summary>
public class UserGeoData {
    public string ip;
    public string city;
    public string region;
    public string country;
}
