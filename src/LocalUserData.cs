/// <summary>
/// Holds a user's profile, Facebook link, location, win and lose messages, battle and revenge
/// counts, and ball and star ratings. Every field is a string, so numeric values such as Energy or
/// Balls need parsing before arithmetic.
/// </summary>
public class LocalUserData{ 
	public string global_id; 
	public string NickName; 
	public string Energy;
	public string fb_id;
	public string FbUserName;
	public string FbPictureurl;
	public string DeviceIdSerial;
	public string country;
	public string city;
	public string WinMsg;
	public string LoseMsg;
	public string Balls;
	public string collectToday;
	public string Battles;
	public string BestRank;
	public string PlayingTime;
	public string defeated;
	public string RevengeIn;
	public string defeat;
	public string RevengeOut;
	public string Rating_Today_Ofballs;
	public string Rating_AllTime_Ofballs;
	public string Rating_Today_Stars;
	public string Rating_AllTime_Stars;
	public string TopBallsToday;
	public string TopBallsAllTime;
	}
