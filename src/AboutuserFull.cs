/// <summary>
/// Full answer of AboutUser.php (same ids plus Full=true), read by JsonUtility by field name.
/// Every field is a string as received; the counts must be numeric text because AboutUser_
/// parses them with double.Parse or float.Parse.
/// </summary>
[System.Serializable]
public class AboutuserFull{
    public string global_id;
    public string Utable;
    public string Battles;
    public string country;
    public string DefeatedIn;
    public string DefeatedOut;
    public string RevengeIn;
    public string RevengeOut;
    public string CreateAt;
    public string LastSeen;
    public string online;
    public string PlayingTime;
    public string RevengeHim;
    public string RevengeMe;
    public string Balls;
    public string collectToday;
    public string TopBallsAllTime;
    public string TopBallsToday;
    public string Rating_AllTime_Stars;
    public string Rating_Today_Stars;
}
