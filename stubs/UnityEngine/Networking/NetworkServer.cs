// Stands in for Unity's UNET networking (UnityEngine.Networking): the server of this process. Its objects are the
// only copies: the local client (host, or StartClient on the same port) sees the same objects, so spawning,
// RPCs and SyncVars reach it without copying state; other devices (ExternalConnection) get the serialized
// messages, which no screen shows.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace UnityEngine.Networking
{
    public static class NetworkServer
    {
        static bool s_Active;
        static int s_ListenPort;
        static readonly List<NetworkConnection> s_Connections = new List<NetworkConnection>();
        static readonly Dictionary<short, NetworkMessageDelegate> s_Handlers = new Dictionary<short, NetworkMessageDelegate>();
        static readonly Dictionary<NetworkInstanceId, NetworkIdentity> s_Objects = new Dictionary<NetworkInstanceId, NetworkIdentity>();
        static uint s_NextNetId = 1;
        static LocalConnectionToClient s_LocalConnection;
        static int s_DeviceCount;

        static NetworkServer() { NetLoop.Ensure(); }

        internal static void ResetStatics()
        {
            s_Active = false;
            s_ListenPort = 0;
            s_Connections.Clear();
            s_Handlers.Clear();
            s_Objects.Clear();
            s_NextNetId = 1;
            s_LocalConnection = null;
            s_DeviceCount = 0;
        }

        public static bool active { get { return s_Active; } }
        /// <summary>True while a client of this process is connected to this server (host mode).</summary>
        public static bool localClientActive { get { return s_LocalConnection != null; } }
        public static int listenPort { get { return s_ListenPort; } }
        /// <summary>Indexed by connectionId: 0 the local client (or null), then the other devices.</summary>
        public static ReadOnlyCollection<NetworkConnection> connections { get { return s_Connections.AsReadOnly(); } }
        public static Dictionary<NetworkInstanceId, NetworkIdentity> objects { get { return s_Objects; } }
        /// <summary>Stand-in only: the server's end of the local client's connection (null if none).</summary>
        public static NetworkConnection localConnection { get { return s_LocalConnection; } }

        public static bool Listen(int serverPort)
        {
            if (s_Active) { Debug.LogError("NetworkServer is already listening on port " + s_ListenPort); return false; }
            s_Active = true;
            s_ListenPort = serverPort;
            s_Connections.Clear();
            return true;
        }

        /// <summary>Stops the server: every connection is closed (the local client hears of it next frame).</summary>
        public static void Shutdown()
        {
            if (!s_Active) return;
            DisconnectAll();
            s_Active = false;
            s_Handlers.Clear();
            foreach (NetworkIdentity id in s_Objects.Values.ToList()) if (id != null) id.ClearSpawn();
            s_Objects.Clear();
        }

        // ---- handlers and messages ----

        /// <summary>Registers the handler for a message id, replacing any earlier one.</summary>
        public static void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            if (msgType <= 31) { Debug.LogError("RegisterHandler: Cannot replace system message handler " + msgType); return; }
            s_Handlers[msgType] = handler;
        }

        public static void UnregisterHandler(short msgType) { s_Handlers.Remove(msgType); }

        public static bool SendToAll(short msgType, MessageBase msg)
        {
            bool ok = true;
            foreach (NetworkConnection conn in s_Connections.ToList()) if (conn != null) ok &= conn.Send(msgType, msg);
            return ok;
        }

        public static void SendToClient(int connectionId, short msgType, MessageBase msg)
        {
            if (connectionId >= 0 && connectionId < s_Connections.Count && s_Connections[connectionId] != null)
            {
                s_Connections[connectionId].Send(msgType, msg);
                return;
            }
            Debug.LogError("Failed to send message to connection ID '" + connectionId + ", not found in connection list");
        }

        internal static void SendBytesToReady(byte[] bytes)
        {
            foreach (NetworkConnection conn in s_Connections.ToList())
                if (conn != null && conn.isReady) conn.SendBytes(bytes, bytes.Length, 0);
        }

        /// <summary>Bytes from a client (the local one or a device) arrive at the server: commands, or a handler's message.</summary>
        internal static void HandleData(NetworkConnection conn, byte[] bytes)
        {
            if (!s_Active || !conn.isConnected || !s_Connections.Contains(conn)) return;
            conn.lastMessageTime = Time.time;
            var reader = new NetworkReader(bytes);
            int size = reader.ReadUInt16();
            short msgType = reader.ReadInt16();
            if (size != bytes.Length - 4) { Debug.LogError("NetworkServer: bad message size " + size + " for " + bytes.Length + " bytes (msgType " + msgType + ")"); return; }
            if (msgType == MsgType.Command) { HandleCommand(conn, reader); return; }
            NetworkMessageDelegate handler;
            if (!s_Handlers.TryGetValue(msgType, out handler))
            {
                Debug.LogError("Unknown message ID " + msgType + " connId:" + conn.connectionId);
                return;
            }
            handler(new NetworkMessage { msgType = msgType, conn = conn, reader = reader, channelId = 0 });
        }

        static void HandleCommand(NetworkConnection conn, NetworkReader reader)
        {
            int hash = (int)reader.ReadPackedUInt32();
            NetworkInstanceId netId = reader.ReadNetworkId();
            NetworkIdentity id;
            if (!s_Objects.TryGetValue(netId, out id) || id == null)
            {
                Debug.LogWarning("Instance not found when handling Command message [netId=" + netId + "]");
                return;
            }
            if (!Owns(conn, id))
            {
                Debug.LogWarning("Command for object without authority [netId=" + netId + "]");
                return;
            }
            NetworkBehaviour.InvokeHandler(id, hash, true, reader);
        }

        /// <summary>True if the object is one of this connection's players (UNET's check for commands).</summary>
        internal static bool Owns(NetworkConnection conn, NetworkIdentity id)
        {
            return id != null && conn.playerControllers.Any(p => p.IsValid && p.gameObject != null && p.gameObject.GetComponent<NetworkIdentity>() == id);
        }

        // ---- objects ----

        public static void Spawn(GameObject obj)
        {
            if (!s_Active) { Debug.LogError("SpawnObject for " + obj + ", NetworkServer is not active. Cannot spawn objects without an active server."); return; }
            if (obj == null) { Debug.LogError("SpawnObject: object is null"); return; }
            NetworkIdentity id = obj.GetComponent<NetworkIdentity>();
            if (id == null) { Debug.LogError("SpawnObject " + obj + " has no NetworkIdentity. Please add a NetworkIdentity to " + obj); return; }
            if (id.isSpawned) return;
            id.SetSpawned(new NetworkInstanceId(s_NextNetId++));
            s_Objects[id.netId] = id;
            foreach (NetworkBehaviour b in id.behaviours) NetLoop.Run(b.GetType().Name + ".OnStartServer", b.OnStartServer);
            if (s_LocalConnection != null && s_LocalConnection.isReady) id.StartOnLocalClient();
            foreach (NetworkConnection conn in s_Connections.ToList())
                if (conn != null && conn.isReady && !(conn is LocalConnectionToClient))
                    NetLoop.Run(id.name + " spawn message", () => SendSpawn(conn, id));
        }

        /// <summary>The spawn message a client needs to create its copy: netId, position, initial state of each behaviour.</summary>
        static void SendSpawn(NetworkConnection conn, NetworkIdentity id)
        {
            var writer = new NetworkWriter();
            writer.StartMessage(MsgType.ObjectSpawn);
            writer.Write(id.netId);
            writer.Write(id.transform.position);
            foreach (NetworkBehaviour b in id.behaviours) b.OnSerialize(writer, true);
            writer.FinishMessage();
            conn.SendWriter(writer, 0);
        }

        public static void Destroy(GameObject obj) { DestroyObject(obj, true); }

        static void DestroyObject(GameObject obj, bool destroyServerObject)
        {
            if (obj == null) return;
            NetworkIdentity id = obj.GetComponent<NetworkIdentity>();
            if (id == null) { Debug.LogError("GameObject " + obj + " doesn't have NetworkIdentity."); return; }
            Unspawned(id);
            if (destroyServerObject) Object.Destroy(obj);
        }

        /// <summary>The object stops being networked (unspawned, or being destroyed).</summary>
        internal static void Unspawned(NetworkIdentity id)
        {
            if (!id.isSpawned) return;
            NetworkInstanceId netId = id.netId;
            s_Objects.Remove(netId);
            var writer = new NetworkWriter();
            writer.StartMessage(MsgType.ObjectDestroy);
            writer.Write(netId);
            writer.FinishMessage();
            foreach (NetworkConnection conn in s_Connections.ToList())
                if (conn != null && conn.isReady && !(conn is LocalConnectionToClient)) conn.SendWriter(writer, 0);
            if (s_LocalConnection != null)
                foreach (NetworkBehaviour b in id.behaviours) NetLoop.Run(b.GetType().Name + ".OnNetworkDestroy", b.OnNetworkDestroy);
            id.ClearSpawn();
        }

        public static GameObject FindLocalObject(NetworkInstanceId netId)
        {
            NetworkIdentity id;
            return s_Objects.TryGetValue(netId, out id) && id != null ? id.gameObject : null;
        }

        /// <summary>Spawns the scene's networked objects that are not spawned yet (after the online scene loads).</summary>
        public static bool SpawnObjects()
        {
            if (!s_Active) return false;
            foreach (GameObject go in Engine.Objects)
            {
                NetworkIdentity id = go.GetComponent<NetworkIdentity>();
                if (id != null && !id.isSpawned) Spawn(go);
            }
            return true;
        }

        /// <summary>Sends the changed SyncVars of every object to the devices (UNET's per-frame update), then clears the dirty bits.</summary>
        internal static void SendDirtySyncVars()
        {
            if (!s_Active) return;
            List<NetworkConnection> remote = s_Connections.Where(c => c != null && c.isReady && !(c is LocalConnectionToClient)).ToList();
            foreach (NetworkIdentity id in s_Objects.Values.ToList())
            {
                if (id == null) continue;
                NetworkBehaviour[] behaviours = id.behaviours;
                if (!behaviours.Any(b => b.DirtyBits != 0)) continue;
                if (remote.Count > 0)
                {
                    NetLoop.Run(id.name + " SyncVar update", () =>
                    {
                        var writer = new NetworkWriter();
                        writer.StartMessage(MsgType.UpdateVars);
                        writer.Write(id.netId);
                        foreach (NetworkBehaviour b in behaviours) b.OnSerialize(writer, false);
                        writer.FinishMessage();
                        foreach (NetworkConnection conn in remote) conn.SendWriter(writer, 0);
                    });
                }
                foreach (NetworkBehaviour b in behaviours) b.ClearAllDirtyBits();
            }
        }

        // ---- connections and players ----

        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            NetworkIdentity id = player == null ? null : player.GetComponent<NetworkIdentity>();
            if (id == null) { Debug.LogError("AddPlayer: playerGameObject has no NetworkIdentity. Please add a NetworkIdentity to " + player); return false; }
            if (playerControllerId < conn.playerControllers.Count && conn.playerControllers[playerControllerId].IsValid
                && conn.playerControllers[playerControllerId].gameObject != null)
            {
                Debug.LogError("AddPlayer: player object already exists for playerControllerId of " + playerControllerId);
                return false;
            }
            var controller = new PlayerController(player, playerControllerId);
            conn.SetPlayerController(controller);
            id.SetPlayer(conn, playerControllerId);
            if (conn == s_LocalConnection) ClientScene.SetLocalPlayer(controller);
            Spawn(player);
            return true;
        }

        public static void DestroyPlayersForConnection(NetworkConnection conn)
        {
            if (conn.playerControllers.Count == 0) { Debug.LogWarning("Empty player list given to NetworkServer.Destroy(), nothing to do."); return; }
            foreach (PlayerController pc in conn.playerControllers.ToList())
                if (pc.IsValid && pc.gameObject != null) Destroy(pc.gameObject);
            conn.playerControllers.Clear();
        }

        /// <summary>The client has loaded the scene: it sees every spawned object from now on.</summary>
        public static void SetClientReady(NetworkConnection conn)
        {
            if (conn.isReady) return;
            conn.isReady = true;
            foreach (NetworkIdentity id in s_Objects.Values.ToList())
            {
                if (id == null) continue;
                if (conn is LocalConnectionToClient) id.StartOnLocalClient();
                else NetLoop.Run(id.name + " spawn message", () => SendSpawn(conn, id));
            }
        }

        public static void SetAllClientsNotReady()
        {
            foreach (NetworkConnection conn in s_Connections) if (conn != null) conn.isReady = false;
        }

        /// <summary>Adds a connection made outside the server (its connectionId must be free); OnServerConnect runs.</summary>
        public static bool AddExternalConnection(NetworkConnection conn)
        {
            if (!s_Active || conn.connectionId < 0) return false;
            if (conn.connectionId < s_Connections.Count && s_Connections[conn.connectionId] != null)
            {
                Debug.LogWarning("AddExternalConnection failed, already connection for id:" + conn.connectionId);
                return false;
            }
            while (s_Connections.Count <= conn.connectionId) s_Connections.Add(null);
            s_Connections[conn.connectionId] = conn;
            if (conn.hostId == -1) conn.hostId = 0;
            NetworkManager manager = NetworkManager.singleton;
            if (manager != null) NetLoop.Run("OnServerConnect", () => manager.OnServerConnect(conn));
            return true;
        }

        /// <summary>
        /// Stand-in only: another device joins this server, as a remote client would: AddExternalConnection, then,
        /// once the server's scene is loaded, ready and the NetworkManager's player creation (OnServerReady,
        /// OnServerAddPlayer). The player object is the connection's <see cref="ExternalConnection.player"/>:
        /// isServer true, isLocalPlayer false, isClient true only if this process also has a local client.
        /// </summary>
        public static ExternalConnection ConnectDevice(string address = null)
        {
            if (!s_Active) { Debug.LogError("ConnectDevice: the server is not active"); return null; }
            int connectionId = Math.Max(1, s_Connections.Count);
            var conn = new ExternalConnection(address ?? "192.168.1." + (100 + ++s_DeviceCount)) { connectionId = connectionId };
            if (!AddExternalConnection(conn)) return null;
            if (!NetworkManager.IsLoadingScene) DeviceJoins(conn);
            return conn;
        }

        /// <summary>The device has the server's scene: it becomes ready and asks for its player.</summary>
        internal static void DeviceJoins(ExternalConnection conn)
        {
            if (conn.isReady || !conn.isConnected) return;
            NetworkManager manager = NetworkManager.singleton;
            if (manager == null) { SetClientReady(conn); return; }
            NetLoop.Run("OnServerReady", () => manager.OnServerReady(conn));
            if (manager.autoCreatePlayer && conn.playerControllers.Count == 0)
                NetLoop.Run("OnServerAddPlayer", () => manager.OnServerAddPlayer(conn, 0));
        }

        internal static void DevicesJoin()
        {
            foreach (NetworkConnection conn in s_Connections.ToList())
                if (conn is ExternalConnection device) DeviceJoins(device);
        }

        /// <summary>Closes every connection from the server's end (no OnServerDisconnect; the local client is told next frame).</summary>
        public static void DisconnectAll()
        {
            foreach (NetworkConnection conn in s_Connections.ToList()) if (conn != null) conn.Disconnect();
        }

        internal static void RemoveConnection(NetworkConnection conn)
        {
            int i = s_Connections.IndexOf(conn);
            if (i >= 0) s_Connections[i] = null;
        }

        // ---- the local client ----

        /// <summary>The client of this process connects: it gets connection id 0; OnServerConnect runs.</summary>
        internal static LocalConnectionToClient AddLocalClient(NetworkClient client)
        {
            var conn = new LocalConnectionToClient(client);
            s_LocalConnection = conn;
            if (s_Connections.Count == 0) s_Connections.Add(null);
            s_Connections[0] = conn;
            NetworkManager manager = NetworkManager.singleton;
            if (manager != null) NetLoop.Run("OnServerConnect", () => manager.OnServerConnect(conn));
            return conn;
        }

        /// <summary>
        /// The server closes the local client's connection: the client hears of it next frame
        /// (OnClientDisconnect), as a remote client would.
        /// </summary>
        internal static void KickLocalClient(NetworkError error)
        {
            LocalConnectionToClient conn = s_LocalConnection;
            if (conn == null) return;
            DropLocalConnection();
            NetworkClient client = conn.client;
            NetLoop.Post("OnClientDisconnect", () => client.ServerClosed(error));
        }

        static void DropLocalConnection()
        {
            LocalConnectionToClient conn = s_LocalConnection;
            s_LocalConnection = null;
            RemoveConnection(conn);
            conn.hostId = -1;
            conn.isReady = false;
        }

        /// <summary>
        /// A client goes away (the local client stops, or a device leaves): the server's OnServerDisconnect runs at
        /// once, with the connection still reported connected, then the connection is closed.
        /// </summary>
        internal static void ClientLeft(NetworkConnection conn, NetworkError error)
        {
            if (!s_Active || !s_Connections.Contains(conn)) return;
            conn.lastError = error;
            RemoveConnection(conn);
            if (conn == s_LocalConnection) s_LocalConnection = null;
            NetworkManager manager = NetworkManager.singleton;
            if (manager != null) NetLoop.Run("OnServerDisconnect", () => manager.OnServerDisconnect(conn));
            conn.hostId = -1;
            conn.isReady = false;
        }
    }
}
