
/// <summary>
/// Plain data holder with two ids, NikeName, DomageMe and CountHits.
/// </summary>
public class HitMe{
    public int GlobalId;
    public int UserGamePlay_Id;
	public string  NikeName;
    public int  DomageMe;
	public int  CountHits;
}
