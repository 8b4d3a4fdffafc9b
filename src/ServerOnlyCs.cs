/// <summary>
/// Server-only secret: the value a planet server sends as Authentication to the web back end.
/// A client build keeps it empty (OfflineScene warns when it is not); the dedicated server sets it
/// at start-up.
/// </summary>
public static class ServerOnlyCs
{
    public static string ServerSecurePassword = string.Empty;
}
