/// <summary>
/// Holds the revenge check reply fields; all three arrive as strings.
/// </summary>
public class CheckUserAndPlanetForRevengeInfo {
    public string UserStillThere;
    public string IpAdress;
    public string  Port;
}
