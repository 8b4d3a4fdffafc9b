/// <summary>
/// Plain string fields for one enemy entry: ids, online flag, defeat count, time, nickname.
/// </summary>
public class TopEnemies
{
	public string id;
    public string defeatedId;

    public string byId;

    public string isOnline;

    public string DefeatedCount;

    public string time;

    public string NickName;
                
}
