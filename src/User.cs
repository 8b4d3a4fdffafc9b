/// <summary>
/// Serializable record of a player's ids, energy, balls, messages and defeat state.
/// </summary>
[System.Serializable]
public class User{
	public int GlobalId;
	public int InitEnergy; 
	public int UserGamePlay_Id;
	public int balls;
	public string name;
	public string WinMsg;
	public string LoseMsg;
	public bool is_die;
	public int DefeatedBy;
}
