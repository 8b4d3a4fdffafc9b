// Stands in for Unity's UNET networking (UnityEngine.Networking): the client of this process and its ClientScene.
// A client connects to the server of this process when it listens on the client's port (the next frame);
// with no such server the connection fails after connectFailDelay, as a network timeout would.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Networking
{
    public class NetworkClient
    {
        enum State { None, Connecting, Connected, Disconnected }

        static readonly List<NetworkClient> s_Clients = new List<NetworkClient>();
        static bool s_IsActive;

        /// <summary>Stand-in only: seconds (virtual time) before a connection to a port nobody listens on fails.</summary>
        public static float connectFailDelay = 2f;
        /// <summary>
        /// Stand-in only: the error of such a failure. Timeout (the default) gives OnClientDisconnect only, as
        /// UNET does; any other error also gives OnClientError first.
        /// </summary>
        public static NetworkError connectFailError = NetworkError.Timeout;

        readonly Dictionary<short, NetworkMessageDelegate> m_Handlers = new Dictionary<short, NetworkMessageDelegate>();
        readonly HashSet<short> m_UnknownReported = new HashSet<short>();
        State m_State;
        float m_FailAt;
        NetworkConnection m_Connection;
        internal NetworkManager owner;
        public string serverIp = "";
        public int serverPort;

        static NetworkClient() { NetLoop.Ensure(); }

        internal static void ResetStatics()
        {
            s_Clients.Clear();
            s_IsActive = false;
            connectFailDelay = 2f;
            connectFailError = NetworkError.Timeout;
        }

        public NetworkClient() { s_Clients.Add(this); }

        public static bool active { get { return s_IsActive; } }
        public NetworkConnection connection { get { return m_Connection; } }
        public bool isConnected { get { return m_State == State.Connected; } }
        public Dictionary<short, NetworkMessageDelegate> handlers { get { return m_Handlers; } }

        /// <summary>Registers the handler for a message id, replacing any earlier one.</summary>
        public void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            if (msgType <= 31) { Debug.LogError("RegisterHandler: Cannot replace system message handler " + msgType); return; }
            m_Handlers[msgType] = handler;
        }

        public void UnregisterHandler(short msgType) { m_Handlers.Remove(msgType); }

        public bool Send(short msgType, MessageBase msg)
        {
            if (m_Connection == null) { Debug.LogError("NetworkClient Send with no connection"); return false; }
            if (m_State != State.Connected) { Debug.LogError("NetworkClient Send when not connected to a server"); return false; }
            return m_Connection.Send(msgType, msg);
        }

        public bool SendWriter(NetworkWriter writer, int channelId)
        {
            if (m_State != State.Connected) { Debug.LogError("NetworkClient SendWriter when not connected to a server"); return false; }
            return m_Connection.SendWriter(writer, channelId);
        }

        /// <summary>
        /// No address lookup or transport is used here: serverIp is only stored, and the port alone
        /// is matched against this process's server in UpdateConnecting, whereas UNET connects to
        /// the given address over the network.
        /// </summary>
        public void Connect(string serverIp, int serverPort)
        {
            s_IsActive = true;
            this.serverIp = serverIp;
            this.serverPort = serverPort;
            m_Connection = new LocalConnectionToServer(this);
            m_State = State.Connecting;
            m_FailAt = Time.time + connectFailDelay;
        }

        /// <summary>Host mode: the server side is added at once; the client hears "connected" next frame.</summary>
        internal void ConnectLocal()
        {
            s_IsActive = true;
            serverIp = "localhost";
            serverPort = NetworkServer.listenPort;
            m_Connection = new LocalConnectionToServer(this);
            m_State = State.Connecting;
            m_FailAt = float.MaxValue;
            NetworkServer.AddLocalClient(this);
            NetLoop.Post("OnClientConnect", Connected);
        }

        internal static void UpdateConnecting()
        {
            foreach (NetworkClient c in s_Clients.ToList())
            {
                if (c.m_State != State.Connecting || c.m_FailAt == float.MaxValue) continue;
                // Unlike UNET, which accepts many clients, a server here takes only one in-process
                // client, so a second one keeps waiting until connectFailDelay runs out and then
                // fails.
                if (NetworkServer.active && NetworkServer.listenPort == c.serverPort && !NetworkServer.localClientActive)
                {
                    NetworkServer.AddLocalClient(c);
                    NetLoop.Run("OnClientConnect", c.Connected);
                }
                else if (Time.time >= c.m_FailAt - 0.0001f)
                {
                    NetLoop.Run("OnClientDisconnect", () => c.Closed(connectFailError));
                }
            }
        }

        void Connected()
        {
            if (m_State != State.Connecting) return;
            m_State = State.Connected;
            m_Connection.hostId = 0;
            m_Connection.lastError = NetworkError.Ok;
            if (owner != null) owner.OnClientConnectInternal(m_Connection);
        }

        /// <summary>The server of this process closed the connection (it stopped, or kicked this client).</summary>
        internal void ServerClosed(NetworkError error)
        {
            if (m_State == State.Connected) Closed(error);
        }

        void Closed(NetworkError error)
        {
            NetworkConnection conn = m_Connection;
            m_State = State.Disconnected;
            conn.lastError = error;
            conn.hostId = -1;
            conn.isReady = false;
            ClientScene.HandleClientDisconnect(conn);
            if (owner == null) return;
            if (error != NetworkError.Ok && error != NetworkError.Timeout) owner.OnClientError(conn, (int)error);
            owner.OnClientDisconnect(conn);
        }

        /// <summary>This client leaves: the server's OnServerDisconnect runs now; no callback on this side.</summary>
        public void Disconnect()
        {
            State was = m_State;
            m_State = State.Disconnected;
            if (m_Connection == null) return;
            if (was == State.Connected && NetworkServer.localConnection is LocalConnectionToClient server && server.client == this)
                NetworkServer.ClientLeft(server, NetworkError.Ok);
            ClientScene.HandleClientDisconnect(m_Connection);
            m_Connection.hostId = -1;
            m_Connection.isReady = false;
        }

        public void Shutdown()
        {
            if (m_State != State.Disconnected) Disconnect();
            s_Clients.Remove(this);
            if (s_Clients.Count == 0) s_IsActive = false;
        }

        /// <summary>Bytes from the server arrive: an RPC, or a handler's message.</summary>
        internal void HandleData(byte[] bytes)
        {
            if (m_State != State.Connected) return;
            m_Connection.lastMessageTime = Time.time;
            var reader = new NetworkReader(bytes);
            int size = reader.ReadUInt16();
            short msgType = reader.ReadInt16();
            if (size != bytes.Length - 4) { Debug.LogError("NetworkClient: bad message size " + size + " for " + bytes.Length + " bytes (msgType " + msgType + ")"); return; }
            if (msgType == MsgType.Rpc) { ClientScene.HandleRpc(reader); return; }
            NetworkMessageDelegate handler;
            if (!m_Handlers.TryGetValue(msgType, out handler))
            {
                // Each unknown id is reported once per client here, while UNET logs an error for
                // every such message.
                if (m_UnknownReported.Add(msgType)) Debug.LogError("Unknown message ID " + msgType + " connId:" + m_Connection.connectionId);
                return;
            }
            // channelId is always 0 in this stub, where UNET passes the channel the message
            // arrived on.
            handler(new NetworkMessage { msgType = msgType, conn = m_Connection, reader = reader, channelId = 0 });
        }
    }

    public class ClientScene
    {
        static NetworkConnection s_ReadyConnection;
        static bool s_IsReady;
        static readonly List<PlayerController> s_LocalPlayers = new List<PlayerController>();

        internal static void ResetStatics()
        {
            s_ReadyConnection = null;
            s_IsReady = false;
            s_LocalPlayers.Clear();
        }

        /// <summary>The local client's connection to the server, once it is ready (the target of commands).</summary>
        public static NetworkConnection readyConnection { get { return s_ReadyConnection; } }
        public static bool ready { get { return s_IsReady; } }
        public static List<PlayerController> localPlayers { get { return s_LocalPlayers; } }
        /// <summary>In one world the client's objects are the server's.</summary>
        public static Dictionary<NetworkInstanceId, NetworkIdentity> objects { get { return NetworkServer.objects; } }

        public static GameObject FindLocalObject(NetworkInstanceId netId) { return NetworkServer.FindLocalObject(netId); }

        /// <summary>The client has the scene: it tells the server, which makes it ready next frame.</summary>
        public static bool Ready(NetworkConnection conn)
        {
            if (s_IsReady) { Debug.LogError("A connection has already been set as ready. There can only be one."); return false; }
            if (conn == null || !conn.isConnected) { Debug.LogError("Ready() called with invalid connection object: conn=null"); return false; }
            s_ReadyConnection = conn;
            s_IsReady = true;
            conn.isReady = true;
            NetworkConnection server = NetworkServer.localConnection;
            if (server == null) return true;
            NetLoop.Post("OnServerReady", () =>
            {
                if (server != NetworkServer.localConnection) return;
                NetworkManager manager = NetworkManager.singleton;
                if (manager != null) manager.OnServerReady(server); else NetworkServer.SetClientReady(server);
            });
            return true;
        }

        public static bool AddPlayer(short playerControllerId) { return AddPlayer(null, playerControllerId); }

        /// <summary>Asks the server for a player object (created next frame by the NetworkManager's OnServerAddPlayer).</summary>
        public static bool AddPlayer(NetworkConnection readyConn, short playerControllerId)
        {
            if (readyConn != null && !s_IsReady) Ready(readyConn);
            if (!s_IsReady || s_ReadyConnection == null) { Debug.LogError("Must call AddPlayer() with a connection the first time to become ready."); return false; }
            if (s_LocalPlayers.Any(p => p.playerControllerId == playerControllerId && p.IsValid && p.gameObject != null))
            {
                Debug.LogWarning("ClientScene::AddPlayer: playerControllerId of " + playerControllerId + " already in use.");
                return false;
            }
            NetworkConnection server = NetworkServer.localConnection;
            // With no server-side connection in this process, this returns false and nothing is
            // sent, whereas UNET sends the AddPlayer request over the ready connection.
            if (server == null) return false;
            NetLoop.Post("OnServerAddPlayer", () =>
            {
                if (server != NetworkServer.localConnection) return;
                NetworkManager manager = NetworkManager.singleton;
                if (manager != null) manager.OnServerAddPlayer(server, playerControllerId);
            });
            return true;
        }

        /// <summary>The server changes scene: the client must become ready again once it is loaded.</summary>
        internal static void SetNotReady()
        {
            s_IsReady = false;
            if (s_ReadyConnection != null) s_ReadyConnection.isReady = false;
        }

        internal static void SetLocalPlayer(PlayerController controller)
        {
            s_LocalPlayers.RemoveAll(p => p.playerControllerId == controller.playerControllerId);
            s_LocalPlayers.Add(controller);
        }

        internal static void HandleClientDisconnect(NetworkConnection conn)
        {
            if (s_ReadyConnection == conn && s_IsReady)
            {
                s_IsReady = false;
                s_ReadyConnection = null;
            }
            s_LocalPlayers.Clear();
        }

        internal static void HandleRpc(NetworkReader reader)
        {
            int hash = (int)reader.ReadPackedUInt32();
            NetworkInstanceId netId = reader.ReadNetworkId();
            NetworkIdentity id;
            if (!NetworkServer.objects.TryGetValue(netId, out id) || id == null)
            {
                Debug.LogWarning("Could not find target object with netId:" + netId + " for RPC call " + hash);
                return;
            }
            NetworkBehaviour.InvokeHandler(id, hash, false, reader);
        }
    }
}
