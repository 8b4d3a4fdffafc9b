// Stands in for Unity's UNET networking (UnityEngine.Networking): NetworkWriter and NetworkReader, a real byte
// round trip. The wire format is the stand-in's own (little-endian, 7-bit packed integers, UTF-8 strings with a
// ushort byte count); both ends run this code, so it only has to agree with itself.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class NetworkWriter
    {
        const int MaxStringLength = 32 * 1024;
        byte[] m_Buffer = new byte[64];
        int m_Position;

        public NetworkWriter() { }

        public short Position { get { return (short)m_Position; } }

        public byte[] ToArray()
        {
            var copy = new byte[m_Position];
            Array.Copy(m_Buffer, copy, m_Position);
            return copy;
        }

        public void SeekZero() { m_Position = 0; }

        /// <summary>Starts a message: a ushort size (filled by FinishMessage) and the message type.</summary>
        public void StartMessage(short msgType)
        {
            SeekZero();
            Write((short)0);
            Write(msgType);
        }

        /// <summary>Writes the payload size (everything after the 4-byte header) at the start.</summary>
        public void FinishMessage()
        {
            int size = m_Position - 4;
            if (size < 0 || size > ushort.MaxValue) throw new IndexOutOfRangeException("NetworkWriter: message size out of range: " + size);
            m_Buffer[0] = (byte)(size & 0xFF);
            m_Buffer[1] = (byte)(size >> 8);
        }

        void Grow(int count)
        {
            if (m_Position + count <= m_Buffer.Length) return;
            int size = m_Buffer.Length;
            while (size < m_Position + count) size *= 2;
            Array.Resize(ref m_Buffer, size);
        }

        public void Write(byte value) { Grow(1); m_Buffer[m_Position++] = value; }
        public void Write(sbyte value) { Write((byte)value); }
        public void Write(bool value) { Write((byte)(value ? 1 : 0)); }
        public void Write(char value) { Write((ushort)value); }
        public void Write(short value) { Write((ushort)value); }
        public void Write(ushort value) { Write((byte)(value & 0xFF)); Write((byte)(value >> 8)); }
        public void Write(uint value) { for (int i = 0; i < 4; i++) Write((byte)(value >> (8 * i))); }
        public void Write(ulong value) { for (int i = 0; i < 8; i++) Write((byte)(value >> (8 * i))); }
        public void Write(float value) { Write((uint)BitConverter.SingleToInt32Bits(value)); }
        public void Write(double value) { Write((ulong)BitConverter.DoubleToInt64Bits(value)); }

        /// <summary>UTF-8 bytes after a ushort count; null is written as an empty string.</summary>
        public void Write(string value)
        {
            if (value == null) { Write((ushort)0); return; }
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            if (bytes.Length >= MaxStringLength) throw new IndexOutOfRangeException("Serialize(string) too long: " + bytes.Length);
            Write((ushort)bytes.Length);
            Write(bytes, 0, bytes.Length);
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            Grow(count);
            Array.Copy(buffer, offset, m_Buffer, m_Position, count);
            m_Position += count;
        }

        public void WritePackedUInt32(uint value)
        {
            do
            {
                byte b = (byte)(value & 0x7F);
                value >>= 7;
                Write((byte)(value != 0 ? b | 0x80 : b));
            } while (value != 0);
        }

        public void WritePackedUInt64(ulong value)
        {
            do
            {
                byte b = (byte)(value & 0x7F);
                value >>= 7;
                Write((byte)(value != 0 ? b | 0x80 : b));
            } while (value != 0);
        }

        public void Write(Vector2 value) { Write(value.x); Write(value.y); }
        public void Write(Vector3 value) { Write(value.x); Write(value.y); Write(value.z); }
        public void Write(NetworkInstanceId value) { WritePackedUInt32(value.Value); }

        /// <summary>A spawned object travels as its netId (0 for null or unspawned).</summary>
        public void Write(GameObject value)
        {
            NetworkIdentity id = value == null ? null : value.GetComponent<NetworkIdentity>();
            // Unity's UNET logs a warning before writing 0 for a GameObject that has no
            // NetworkIdentity. This stub writes the 0 without a warning.
            WritePackedUInt32(id == null ? 0u : id.netId.Value);
        }

        public void Write(MessageBase msg) { msg.Serialize(this); }
    }

    public class NetworkReader
    {
        readonly byte[] m_Buffer;
        int m_Position;

        public NetworkReader(byte[] buffer) { m_Buffer = buffer ?? new byte[0]; }
        public NetworkReader(NetworkWriter writer) : this(writer.ToArray()) { }

        public int Position { get { return m_Position; } }
        public int Length { get { return m_Buffer.Length; } }
        public void SeekZero() { m_Position = 0; }

        public byte ReadByte()
        {
            if (m_Position >= m_Buffer.Length) throw new IndexOutOfRangeException("NetworkReader:ReadByte out of range:" + ToString());
            return m_Buffer[m_Position++];
        }
        public sbyte ReadSByte() { return (sbyte)ReadByte(); }
        public bool ReadBoolean() { return ReadByte() != 0; }
        public char ReadChar() { return (char)ReadUInt16(); }
        public short ReadInt16() { return (short)ReadUInt16(); }
        public ushort ReadUInt16() { int lo = ReadByte(); return (ushort)(lo | ReadByte() << 8); }
        public uint ReadUInt32() { uint v = 0; for (int i = 0; i < 4; i++) v |= (uint)ReadByte() << (8 * i); return v; }
        public ulong ReadUInt64() { ulong v = 0; for (int i = 0; i < 8; i++) v |= (ulong)ReadByte() << (8 * i); return v; }
        public float ReadSingle() { return BitConverter.Int32BitsToSingle((int)ReadUInt32()); }
        public double ReadDouble() { return BitConverter.Int64BitsToDouble((long)ReadUInt64()); }

        public string ReadString()
        {
            int count = ReadUInt16();
            if (count == 0) return "";
            return Encoding.UTF8.GetString(ReadBytes(count));
        }

        public byte[] ReadBytes(int count)
        {
            if (count < 0 || m_Position + count > m_Buffer.Length) throw new IndexOutOfRangeException("NetworkReader:ReadBytes out of range: (" + count + ") " + ToString());
            var bytes = new byte[count];
            Array.Copy(m_Buffer, m_Position, bytes, 0, count);
            m_Position += count;
            return bytes;
        }

        public uint ReadPackedUInt32()
        {
            uint value = 0;
            for (int shift = 0; ; shift += 7)
            {
                byte b = ReadByte();
                if (shift < 32) value |= (uint)(b & 0x7F) << shift;
                if ((b & 0x80) == 0) return value;
            }
        }

        public ulong ReadPackedUInt64()
        {
            ulong value = 0;
            for (int shift = 0; ; shift += 7)
            {
                byte b = ReadByte();
                if (shift < 64) value |= (ulong)(b & 0x7F) << shift;
                if ((b & 0x80) == 0) return value;
            }
        }

        public Vector2 ReadVector2() { float x = ReadSingle(); return new Vector2(x, ReadSingle()); }
        public Vector3 ReadVector3() { float x = ReadSingle(), y = ReadSingle(); return new Vector3(x, y, ReadSingle()); }
        public NetworkInstanceId ReadNetworkId() { return new NetworkInstanceId(ReadPackedUInt32()); }

        public GameObject ReadGameObject()
        {
            NetworkInstanceId netId = ReadNetworkId();
            NetworkIdentity id;
            // Unity's UNET looks the id up with NetworkServer.FindLocalObject while the server is
            // active and with ClientScene.FindLocalObject otherwise. This stub only searches
            // NetworkServer.objects, so it finds only objects that the server of this process has
            // spawned.
            if (netId.IsEmpty() || !NetworkServer.objects.TryGetValue(netId, out id) || id == null) return null;
            return id.gameObject;
        }

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
        {
            var msg = new TMsg();
            msg.Deserialize(this);
            return msg;
        }

        public override string ToString() { return "NetBuf sz:" + m_Buffer.Length + " pos:" + m_Position; }
    }
}
