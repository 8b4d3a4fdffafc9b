using UnityEngine;


/// <summary>
/// The local player's session, on the persistent data_provider object. The profile values are
/// copied from LocalUserData and kept as strings, so numeric ones such as Energy or Balls must be
/// parsed before doing arithmetic with them. The strings start empty, never null, as Unity's
/// serializer leaves inspector fields.
/// </summary>
public class StoreDataForLocalPlayer : MonoBehaviour
{
    // account profile (from LocalUserData)
    public string global_id = string.Empty;
    public string NickName = string.Empty;
    public string WinMsg = string.Empty;
    public string LoseMsg = string.Empty;
    public string Energy = string.Empty;
    public string fb_id = string.Empty;
    public string FbUserName = string.Empty;
    public string FbPictureUrl_ = string.Empty;
    public string DeviceIdSerial = string.Empty;
    public string country = string.Empty;
    public string Platform = string.Empty; // "Android" , "Ios" or "NOtSet"
    public string Balls = string.Empty;
    public string collectToday = string.Empty;
    public string Battles = string.Empty;
    public string BestRank = string.Empty;
    public string PlayingTime = string.Empty;
    public string defeated = string.Empty; // how many times others defeated me
    public string defeat = string.Empty; // how many times i defeated others
    public string RevengeIn = string.Empty;
    public string RevengeOut = string.Empty;
    public string Rating_Today_Ofballs = string.Empty;
    public string Rating_AllTime_Ofballs = string.Empty;
    public string Rating_Today_Stars = string.Empty;
    public string Rating_AllTime_Stars = string.Empty;
    public string TopBallsToday = string.Empty;
    public string TopBallsAllTime = string.Empty;

    // one FeedData json per element (getFeed.php)
    public string[] FeedsJsonDataArrays = new string[0];

    public Sprite DefaultAvatar; // set in the inspector

    // revenge : global id of the player who defeated me, then his game play id on the planet
    public int NextBattleRevengeFromGlobalId;
    public int RevengeFromGamePlayId;
    public bool RevengeFromprocessAlreadyDone;

    // game play ids ( "S_" + id )
    public int MyGamePlayId;
    public int LocalPlayerId;
    public int KilledBy;

    public bool LeaveGameByAds;
    public bool GameRUNbackground;
    public bool DisconnectedByTimeOut;
    public bool ServerStillprocessingMyDate;
}
