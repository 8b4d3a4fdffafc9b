/// <summary>
/// Holds one player's entry with ball counts, every field kept as a string.
/// </summary>
public class StrongestInTheUniverse{
	
    public string global_id;
    public string Utable;
    public string NickName;
    public string Balls;
    public string country;
    public string collectToday;

}
