/*
 * Defines UNet messages that each write their fields in one fixed order and read them back in that
 * same order, so both methods of a class must change together; one class holds a message type id.
 */
using UnityEngine.Networking;

class AskServerDisconnectMe : MessageBase
{
    public NetworkInstanceId netId;
    public string PlayerNickName;
    public float PlayerInitScal_x;

    /// <summary>
    /// The reader has no field names, so this order must match Deserialize exactly.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
        writer.Write(netId);
        writer.Write(PlayerNickName);
        writer.Write(PlayerInitScal_x);
    }

    public override void Deserialize(NetworkReader reader)
    {
        netId = reader.ReadNetworkId();
        PlayerNickName = reader.ReadString();
        PlayerInitScal_x = reader.ReadSingle();
    }
}

public class MsgPingClientWithItsPingSpeed : MessageBase
{
    public NetworkInstanceId netId;
    public float PingVal;
    public override void Serialize(NetworkWriter writer)
    {
        writer.Write(netId);
        writer.Write(PingVal);
    }

    public override void Deserialize(NetworkReader reader)
    {
        netId = reader.ReadNetworkId();
        PingVal = reader.ReadSingle();
    }
}

class ResponseServertestPing : MessageBase
{
    public NetworkInstanceId netId;
    public int MyId = 12;

    public override void Serialize(NetworkWriter writer)
    {
        writer.Write(netId);
        // Packed encoding shortens small values; a negative int becomes a large uint here, and the
        // cast on read restores it.
        writer.WritePackedUInt32((uint)MyId);
    }

    public override void Deserialize(NetworkReader reader)
    {
        netId = reader.ReadNetworkId();
        MyId = (int)reader.ReadPackedUInt32();
    }
}

public class playerInit_myMsg : MessageBase
{
    public NetworkInstanceId netId;
    public int stuff;
    public long myFBid;
    public override void Serialize(NetworkWriter writer)
    {
        writer.Write(netId);
        writer.WritePackedUInt32((uint)stuff);
        // Same cast round trip: the bits are kept, so negative longs come back intact.
        writer.WritePackedUInt64((ulong)myFBid);
    }

    public override void Deserialize(NetworkReader reader)
    {
        netId = reader.ReadNetworkId();
        stuff = (int)reader.ReadPackedUInt32();
        myFBid = (long)reader.ReadPackedUInt64();
    }
}

public class playerInit_MsgType
{
    /// <summary>
    /// Not readonly; sender and receiver need the same id for the message to reach its handler.
    /// </summary>
    public static short Mtype = 48;
}
