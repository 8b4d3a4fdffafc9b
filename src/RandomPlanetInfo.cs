/// <summary>
/// Holds the address and numeric Port read from a JoinBattle reply.
/// </summary>
public class RandomPlanetInfo
{
    public string IpAdress;
    public int Port;
}
