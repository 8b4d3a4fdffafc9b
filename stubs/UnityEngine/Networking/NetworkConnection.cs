// Stands in for Unity's UNET networking (UnityEngine.Networking): connections. In one process the local client
// has two ends (LocalConnectionToServer on the client side, LocalConnectionToClient on the server side, both
// id 0); another device is an ExternalConnection (ids from 1) whose messages no screen shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Networking
{
    public class NetworkConnection
    {
        public int hostId = -1;
        public int connectionId = -1;
        public bool isReady;
        public string address;
        public float lastMessageTime;
        public NetworkError lastError;
        readonly List<PlayerController> m_PlayerControllers = new List<PlayerController>();

        public NetworkConnection() { NetLoop.Ensure(); }

        public List<PlayerController> playerControllers { get { return m_PlayerControllers; } }
        public bool isConnected { get { return hostId != -1; } }

        public virtual bool Send(short msgType, MessageBase msg)
        {
            var writer = new NetworkWriter();
            writer.StartMessage(msgType);
            msg.Serialize(writer);
            writer.FinishMessage();
            return SendWriter(writer, 0);
        }

        public virtual bool SendWriter(NetworkWriter writer, int channelId)
        {
            return SendBytes(writer.ToArray(), writer.Position, channelId);
        }

        /// <summary>A remote peer: the bytes leave this process, so nothing here receives them.</summary>
        public virtual bool SendBytes(byte[] bytes, int numBytes, int channelId) { return isConnected; }

        /// <summary>Closes the connection from this end (a server kicking a client); no disconnect callback here.</summary>
        public virtual void Disconnect()
        {
            NetworkServer.RemoveConnection(this);
            hostId = -1;
            isReady = false;
        }

        internal void SetPlayerController(PlayerController player)
        {
            while (player.playerControllerId >= m_PlayerControllers.Count) m_PlayerControllers.Add(new PlayerController());
            m_PlayerControllers[player.playerControllerId] = player;
        }

        public override string ToString()
        {
            return string.Format("hostId: {0} connectionId: {1} isReady: {2} channel count: {3}", hostId, connectionId, isReady, 2);
        }
    }

    /// <summary>The server's end of the local client's connection.</summary>
    sealed class LocalConnectionToClient : NetworkConnection
    {
        internal readonly NetworkClient client;

        internal LocalConnectionToClient(NetworkClient client)
        {
            this.client = client;
            address = "localClient";
            connectionId = 0;
            hostId = 0;
        }

        public override bool SendBytes(byte[] bytes, int numBytes, int channelId)
        {
            if (!isConnected) return false;
            NetworkClient target = client;
            NetLoop.Post("NetworkClient message", () => target.HandleData(bytes));
            return true;
        }

        public override void Disconnect() { NetworkServer.KickLocalClient(NetworkError.Ok); }
    }

    /// <summary>The local client's end of its connection to the server of this process.</summary>
    sealed class LocalConnectionToServer : NetworkConnection
    {
        internal readonly NetworkClient client;

        internal LocalConnectionToServer(NetworkClient client)
        {
            this.client = client;
            address = "localServer";
            connectionId = 0;
        }

        public override bool SendBytes(byte[] bytes, int numBytes, int channelId)
        {
            NetworkConnection server = NetworkServer.localConnection;
            if (!isConnected || server == null)
            {
                Debug.LogError("NetworkClient Send when not connected to a server");
                return false;
            }
            NetLoop.Post("NetworkServer message", () => NetworkServer.HandleData(server, bytes));
            return true;
        }

        public override void Disconnect() { client.Disconnect(); }
    }

    /// <summary>
    /// Stand-in only: the server's connection to another device on the network. The device's side is played by
    /// calling SendToServer / SendCommand / Leave; what the server sends it is kept in <see cref="received"/>
    /// (serialized bytes, newest last) and shown nowhere.
    /// </summary>
    public class ExternalConnection : NetworkConnection
    {
        const int MaxKept = 1000;
        /// <summary>The messages the server sent to the device, as bytes (a ushort size, the msgType, the payload).</summary>
        public readonly List<byte[]> received = new List<byte[]>();

        public ExternalConnection(string address) { this.address = address; }

        /// <summary>The device's player object (null before it is created or after it is gone).</summary>
        public GameObject player
        {
            get { PlayerController pc = playerControllers.FirstOrDefault(p => p.IsValid && p.gameObject != null); return pc == null ? null : pc.gameObject; }
        }

        public override bool SendBytes(byte[] bytes, int numBytes, int channelId)
        {
            if (!isConnected) return false;
            received.Add(bytes);
            if (received.Count > MaxKept) received.RemoveAt(0);
            return true;
        }

        /// <summary>The msgType of each message the device received, oldest first (2 = RPC, 8 = SyncVar update).</summary>
        public List<short> receivedTypes
        {
            get { return received.Select(b => new NetworkReader(b)).Select(r => { r.ReadUInt16(); return r.ReadInt16(); }).ToList(); }
        }

        /// <summary>The last message of this type the device received, read back; null if none.</summary>
        public TMsg LastReceived<TMsg>(short msgType) where TMsg : MessageBase, new()
        {
            for (int i = received.Count - 1; i >= 0; i--)
            {
                var reader = new NetworkReader(received[i]);
                reader.ReadUInt16();
                if (reader.ReadInt16() == msgType) return reader.ReadMessage<TMsg>();
            }
            return null;
        }

        /// <summary>The device sends a message; the server's handler gets it next frame.</summary>
        public bool SendToServer(short msgType, MessageBase msg)
        {
            if (!isConnected) { Debug.LogError("NetworkClient Send when not connected to a server"); return false; }
            var writer = new NetworkWriter();
            writer.StartMessage(msgType);
            msg.Serialize(writer);
            writer.FinishMessage();
            byte[] bytes = writer.ToArray();
            NetLoop.Post("NetworkServer message", () => NetworkServer.HandleData(this, bytes));
            return true;
        }

        /// <summary>
        /// The device calls a [Command] of an object it owns (its player). For a class with generated code
        /// (InvokeCmd + name registered by RegisterCommandDelegate) the call is written as a command message (header,
        /// hash, netId, then the arguments as the generated code writes them: int packed, string, float, bool,
        /// Vector3) and dispatched by hash; for an attribute-only class the method is called directly. Next frame,
        /// on the server, with UNET's authority check.
        /// </summary>
        public void SendCommand(NetworkBehaviour target, string cmdName, params object[] args)
        {
            args = args ?? new object[0];
            if (!isConnected) { Debug.LogError("Send command attempted with no client running [client=" + this + "]."); return; }
            int hash;
            if (NetworkBehaviour.FindCommandHash(target.GetType(), cmdName, out hash))
            {
                var writer = new NetworkWriter();
                writer.Write((short)0);
                writer.Write(MsgType.Command);
                writer.WritePackedUInt32((uint)hash);
                writer.Write(target.netId);
                foreach (object a in args) WriteArgument(writer, a);
                writer.FinishMessage();
                byte[] bytes = writer.ToArray();
                NetLoop.Post("NetworkServer command", () => NetworkServer.HandleData(this, bytes));
                return;
            }
            MethodInfo method = null;
            for (Type t = target.GetType(); t != null && method == null; t = t.BaseType)
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == cmdName && m.GetParameters().Length == args.Length);
            if (method == null) throw new ArgumentException("No command " + cmdName + " with " + args.Length + " arguments on " + target.GetType().Name);
            NetLoop.Post(target.GetType().Name + "." + cmdName, () =>
            {
                if (!NetworkServer.active || !isConnected || target == null) return;
                NetworkIdentity id = target.GetComponent<NetworkIdentity>();
                if (!NetworkServer.Owns(this, id)) { Debug.LogWarning("Command for object without authority [netId=" + target.netId + "]"); return; }
                method.Invoke(target, args);
            });
        }

        static void WriteArgument(NetworkWriter w, object a)
        {
            if (a == null || a is string) w.Write((string)a);
            else if (a is int) w.WritePackedUInt32((uint)(int)a);
            else if (a is uint) w.WritePackedUInt32((uint)a);
            else if (a is short) w.WritePackedUInt32((uint)(short)a);
            else if (a is long) w.WritePackedUInt64((ulong)(long)a);
            else if (a is ulong) w.WritePackedUInt64((ulong)a);
            else if (a is float) w.Write((float)a);
            else if (a is double) w.Write((double)a);
            else if (a is bool) w.Write((bool)a);
            else if (a is Vector3) w.Write((Vector3)a);
            else if (a is Vector2) w.Write((Vector2)a);
            else if (a is NetworkInstanceId) w.Write((NetworkInstanceId)a);
            else if (a is GameObject) w.Write((GameObject)a);
            else throw new ArgumentException("SendCommand: cannot write an argument of type " + a.GetType().Name);
        }

        /// <summary>The device goes away (closes the game, loses the network): the server's OnServerDisconnect runs now.</summary>
        public void Leave(NetworkError error = NetworkError.Ok)
        {
            NetworkServer.ClientLeft(this, error);
        }
    }
}
