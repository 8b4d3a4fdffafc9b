// Stands in for Unity's UNET networking (UnityEngine.Networking): ids, errors, attributes, messages and the small
// types around them. Only what the game's scripts use, plus what those need to work.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Networking
{
    [Serializable]
    public struct NetworkInstanceId
    {
        readonly uint m_Value;
        public NetworkInstanceId(uint value) { m_Value = value; }
        public uint Value { get { return m_Value; } }
        public bool IsEmpty() { return m_Value == 0; }
        public static NetworkInstanceId Invalid = new NetworkInstanceId(uint.MaxValue);
        public override int GetHashCode() { return (int)m_Value; }
        public override bool Equals(object obj) { return obj is NetworkInstanceId && ((NetworkInstanceId)obj).m_Value == m_Value; }
        public static bool operator ==(NetworkInstanceId a, NetworkInstanceId b) { return a.m_Value == b.m_Value; }
        public static bool operator !=(NetworkInstanceId a, NetworkInstanceId b) { return a.m_Value != b.m_Value; }
        public override string ToString() { return m_Value.ToString(); }
    }

    public enum NetworkError
    {
        Ok, WrongHost, WrongConnection, WrongChannel, NoResources, BadMessage, Timeout, MessageToLong,
        WrongOperation, VersionMismatch, CRCMismatch, DNSFailure, UsageError
    }

    /// <summary>The system message ids the stand-in puts on the wire (user ids are above 47).</summary>
    static class MsgType
    {
        /// <summary>
        /// These five ids equal UNET's for the same messages; UNET's public MsgType declares many
        /// more, which this internal class leaves out.
        /// </summary>
        public const short ObjectDestroy = 1, Rpc = 2, ObjectSpawn = 3, Command = 5, UpdateVars = 8;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute { public string hook; }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute { public int channel; }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute { public int channel; }

    [AttributeUsage(AttributeTargets.Method)]
    public class TargetRpcAttribute : Attribute { public int channel; }

    public class NetworkCRC
    {
        /// <summary>Records the script for the CRC check, which one process never needs; kept as a no-op.</summary>
        public static void RegisterBehaviour(string name, int channel) { }
    }

    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    public class NetworkMessage
    {
        public short msgType;
        public NetworkConnection conn;
        public NetworkReader reader;
        public int channelId;

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
        {
            var msg = new TMsg();
            msg.Deserialize(reader);
            return msg;
        }

        public void ReadMessage<TMsg>(TMsg msg) where TMsg : MessageBase { msg.Deserialize(reader); }
    }

    /// <summary>
    /// A message. Subclasses may write their own Serialize/Deserialize; for those that do not (UNET's weaver
    /// generated them), the base writes the public fields in declaration order, as the weaver did: ints packed,
    /// strings, floats, bools, vectors, netIds, and arrays of those as a ushort count then the items.
    /// </summary>
    public abstract class MessageBase
    {
        /// <summary>
        /// UNET's base Serialize and Deserialize are empty and rely on generated overrides. Here, a
        /// subclass that overrides only one of the pair gets the reflective version for the other,
        /// so the two must write and read the same fields in the same order.
        /// </summary>
        public virtual void Serialize(NetworkWriter writer)
        {
            foreach (FieldInfo f in Fields(GetType())) WriteValue(writer, f.FieldType, f.GetValue(this));
        }

        public virtual void Deserialize(NetworkReader reader)
        {
            foreach (FieldInfo f in Fields(GetType())) f.SetValue(this, ReadValue(reader, f.FieldType));
        }

#pragma warning disable SYSLIB0050 // [NonSerialized] fields are skipped, as Unity's serializer skips them
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            return type.GetFields(BindingFlags.Instance | BindingFlags.Public)
                .Where(f => !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0).OrderBy(f => f.MetadataToken);
        }
#pragma warning restore SYSLIB0050

        static void WriteValue(NetworkWriter w, Type type, object value)
        {
            if (type.IsArray)
            {
                var a = (Array)value;
                int count = a == null ? 0 : a.Length;
                if (count > ushort.MaxValue) throw new IndexOutOfRangeException("MessageBase: array too long: " + count);
                w.Write((ushort)count);
                for (int i = 0; i < count; i++) WriteValue(w, type.GetElementType(), a.GetValue(i));
                return;
            }
            if (type.IsEnum) { w.WritePackedUInt32((uint)Convert.ToInt32(value)); return; }
            if (type == typeof(int)) w.WritePackedUInt32((uint)(int)value);
            else if (type == typeof(uint)) w.WritePackedUInt32((uint)value);
            else if (type == typeof(short)) w.WritePackedUInt32((uint)(short)value);
            else if (type == typeof(ushort)) w.WritePackedUInt32((ushort)value);
            else if (type == typeof(byte)) w.Write((byte)value);
            else if (type == typeof(sbyte)) w.Write((sbyte)value);
            else if (type == typeof(long)) w.WritePackedUInt64((ulong)(long)value);
            else if (type == typeof(ulong)) w.WritePackedUInt64((ulong)value);
            else if (type == typeof(bool)) w.Write((bool)value);
            else if (type == typeof(float)) w.Write((float)value);
            else if (type == typeof(double)) w.Write((double)value);
            else if (type == typeof(char)) w.Write((char)value);
            else if (type == typeof(string)) w.Write((string)value);
            else if (type == typeof(Vector2)) w.Write((Vector2)value);
            else if (type == typeof(Vector3)) w.Write((Vector3)value);
            else if (type == typeof(NetworkInstanceId)) w.Write((NetworkInstanceId)value);
            else if (type == typeof(GameObject)) w.Write((GameObject)value);
            else throw new InvalidOperationException("MessageBase: cannot serialize a field of type " + type.Name);
        }

        static object ReadValue(NetworkReader r, Type type)
        {
            if (type.IsArray)
            {
                int count = r.ReadUInt16();
                Array a = Array.CreateInstance(type.GetElementType(), count);
                for (int i = 0; i < count; i++) a.SetValue(ReadValue(r, type.GetElementType()), i);
                return a;
            }
            if (type.IsEnum) return Enum.ToObject(type, (int)r.ReadPackedUInt32());
            if (type == typeof(int)) return (int)r.ReadPackedUInt32();
            if (type == typeof(uint)) return r.ReadPackedUInt32();
            if (type == typeof(short)) return (short)r.ReadPackedUInt32();
            if (type == typeof(ushort)) return (ushort)r.ReadPackedUInt32();
            if (type == typeof(byte)) return r.ReadByte();
            if (type == typeof(sbyte)) return r.ReadSByte();
            if (type == typeof(long)) return (long)r.ReadPackedUInt64();
            if (type == typeof(ulong)) return r.ReadPackedUInt64();
            if (type == typeof(bool)) return r.ReadBoolean();
            if (type == typeof(float)) return r.ReadSingle();
            if (type == typeof(double)) return r.ReadDouble();
            if (type == typeof(char)) return r.ReadChar();
            if (type == typeof(string)) return r.ReadString();
            if (type == typeof(Vector2)) return r.ReadVector2();
            if (type == typeof(Vector3)) return r.ReadVector3();
            if (type == typeof(NetworkInstanceId)) return r.ReadNetworkId();
            if (type == typeof(GameObject)) return r.ReadGameObject();
            throw new InvalidOperationException("MessageBase: cannot deserialize a field of type " + type.Name);
        }
    }

    public class PlayerController
    {
        public short playerControllerId = -1;
        public NetworkIdentity unetView;
        public GameObject gameObject;

        public PlayerController() { }
        internal PlayerController(GameObject go, short playerControllerId)
        {
            gameObject = go;
            unetView = go.GetComponent<NetworkIdentity>();
            this.playerControllerId = playerControllerId;
        }

        public bool IsValid { get { return playerControllerId != -1; } }

        public override string ToString()
        {
            return string.Format("ID={0} NetworkIdentity NetID={1} Player={2}", playerControllerId,
                unetView != null ? unetView.netId.ToString() : "null", gameObject != null ? gameObject.name : "null");
        }
    }
}

namespace UnityEngine.Networking.NetworkSystem
{
    /// <summary>A message without content.</summary>
    public class EmptyMessage : MessageBase
    {
        public override void Serialize(NetworkWriter writer) { }
        public override void Deserialize(NetworkReader reader) { }
    }
}

namespace UnityEngine.Networking.Match
{
    /// <summary>Matchmaker match description; the game never uses the matchmaker (only its namespace).</summary>
    public class MatchInfo
    {
        /// <summary>
        /// UNET's MatchInfo also carries the network id, access token and relay details; this one
        /// holds only an address and a port.
        /// </summary>
        public string address;
        public int port;
    }
}
