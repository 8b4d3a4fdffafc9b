/// <summary>
/// Message type number used both to send and to handle top-rank messages.
/// </summary>
public class MyMsgType_own
{
    public static short Mtype = 49;
}
