/// <summary>
/// Short answer of AboutUser.php (UserId = me, EnemyId = the selected player), read by
/// JsonUtility by field name. Every field is a string as received; AboutUser_ parses the counts.
/// </summary>
[System.Serializable]
public class AboutuserMini{
    public string global_id;
    public string Utable;
    public string NickName;
    public string online;
    public string playing;
    public string JoinPlanetId;
    public string DefeatedMe;
    public string DefeatedHim;
    public string FbPictureurl;
}
