// Stands in for Unity's UNET networking (UnityEngine.Networking): NetworkManager, with UNET's start/stop flow,
// scene changes (onlineScene on start, offlineScene on stop, through SceneManager.LoadScene) and default player
// creation (the client, once ready, asks for a player; OnServerAddPlayer instantiates playerPrefab and calls
// NetworkServer.AddPlayerForConnection). The virtual callbacks are UNET's; scripts override them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;
        public static string networkSceneName = "";

        public int networkPort = 7777;
        public string networkAddress = "localhost";
        public bool dontDestroyOnLoad = true;
        public bool autoCreatePlayer = true;
        public GameObject playerPrefab;
        public List<GameObject> spawnPrefabs = new List<GameObject>();
        public string onlineScene = "";
        public string offlineScene = "";
        [NonSerialized] public NetworkClient client;
        [NonSerialized] public bool isNetworkActive;

        [NonSerialized] string m_LoadingScene;
        [NonSerialized] NetworkConnection m_ClientReadyConnection;
        [NonSerialized] bool m_ClientLoadedScene;

        static NetworkManager() { NetLoop.Ensure(); }

        internal static void ResetStatics()
        {
            singleton = null;
            networkSceneName = "";
        }

        void Awake() { InitializeSingleton(); }

        void InitializeSingleton()
        {
            if (ReferenceEquals(singleton, this) && singleton != null) return;
            if (dontDestroyOnLoad)
            {
                if (singleton != null)
                {
                    Debug.Log("Multiple NetworkManagers detected in the scene. Only one NetworkManager can exist at a time. The duplicate NetworkManager will not be used.");
                    Destroy(gameObject);
                    return;
                }
                singleton = this;
                DontDestroyOnLoad(gameObject);
            }
            else singleton = this;
        }

        // ---- start and stop ----

        public bool StartServer()
        {
            InitializeSingleton();
            OnStartServer();
            if (!NetworkServer.Listen(networkPort)) { Debug.LogError("StartServer listen failed."); return false; }
            isNetworkActive = true;
            string loaded = SceneManager.GetActiveScene().name;
            if (!string.IsNullOrEmpty(onlineScene) && onlineScene != loaded && onlineScene != offlineScene) ServerChangeScene(onlineScene);
            else NetworkServer.SpawnObjects();
            return true;
        }

        /// <summary>Connects to the server of this process listening on networkPort (next frame), or fails after a timeout.</summary>
        public NetworkClient StartClient()
        {
            InitializeSingleton();
            isNetworkActive = true;
            client = new NetworkClient();
            client.owner = this;
            if (string.IsNullOrEmpty(networkAddress)) { Debug.LogError("Must set the Network Address field in the manager"); return null; }
            client.Connect(networkAddress, networkPort);
            OnStartClient(client);
            return client;
        }

        public virtual NetworkClient StartHost()
        {
            OnStartHost();
            if (!StartServer()) return null;
            networkAddress = "localhost";
            client = new NetworkClient();
            client.owner = this;
            client.ConnectLocal();
            OnStartClient(client);
            return client;
        }

        public void StopServer()
        {
            if (!NetworkServer.active) return;
            OnStopServer();
            NetworkServer.Shutdown();
            isNetworkActive = false;
            if (!string.IsNullOrEmpty(offlineScene)) ServerChangeScene(offlineScene);
        }

        public void StopClient()
        {
            OnStopClient();
            isNetworkActive = false;
            if (client != null)
            {
                client.Disconnect();
                client.Shutdown();
                client = null;
            }
            m_ClientReadyConnection = null;
            if (!string.IsNullOrEmpty(offlineScene)) ClientChangeScene(offlineScene, false);
        }

        public bool IsClientConnected() { return client != null && client.isConnected; }

        // ---- scenes ----

        public virtual void ServerChangeScene(string newSceneName)
        {
            if (string.IsNullOrEmpty(newSceneName)) { Debug.LogError("ServerChangeScene empty scene name"); return; }
            NetworkServer.SetAllClientsNotReady();
            ClientScene.SetNotReady();
            networkSceneName = newSceneName;
            m_LoadingScene = newSceneName;
            // Unity's UNET starts the load with SceneManager.LoadSceneAsync and sends the new
            // scene name to every client in a scene message. This stub loads with
            // SceneManager.LoadScene and sends no scene message. UpdateScene finishes the change
            // once the active scene carries the requested name.
            SceneManager.LoadScene(newSceneName);
        }

        void ClientChangeScene(string newSceneName, bool forceReload)
        {
            if (newSceneName == networkSceneName && !forceReload) return;
            networkSceneName = newSceneName;
            m_LoadingScene = newSceneName;
            SceneManager.LoadScene(newSceneName);
        }

        internal static bool IsLoadingScene { get { return singleton != null && singleton.m_LoadingScene != null; } }

        /// <summary>At the start of each frame: once the requested scene is the active one, finish as UNET does.</summary>
        internal static void UpdateScene()
        {
            NetworkManager manager = singleton;
            if (manager == null || manager.m_LoadingScene == null) return;
            if (SceneManager.GetActiveScene().name != manager.m_LoadingScene) return;
            manager.m_LoadingScene = null;
            NetLoop.Run("NetworkManager scene loaded", manager.FinishLoadScene);
        }

        void FinishLoadScene()
        {
            if (client != null && m_ClientReadyConnection != null)
            {
                NetworkConnection conn = m_ClientReadyConnection;
                m_ClientReadyConnection = null;
                m_ClientLoadedScene = true;
                OnClientConnect(conn);
            }
            if (NetworkServer.active)
            {
                NetworkServer.SpawnObjects();
                OnServerSceneChanged(networkSceneName);
                NetworkServer.DevicesJoin();
            }
            // Unity's UNET calls OnClientSceneChanged whenever its client is connected. This stub
            // also requires NetworkServer.localConnection, so the call happens only when the
            // server of this process holds the local client's connection.
            if (IsClientConnected() && NetworkServer.localConnection != null) OnClientSceneChanged(client.connection);
        }

        internal void OnClientConnectInternal(NetworkConnection conn)
        {
            if (m_LoadingScene == null)
            {
                m_ClientLoadedScene = false;
                OnClientConnect(conn);
            }
            else m_ClientReadyConnection = conn;
        }

        // ---- server callbacks ----

        public virtual void OnServerConnect(NetworkConnection conn) { }

        public virtual void OnServerDisconnect(NetworkConnection conn)
        {
            NetworkServer.DestroyPlayersForConnection(conn);
            if (conn.lastError != NetworkError.Ok) Debug.LogError("ServerDisconnected due to error: " + conn.lastError);
        }

        public virtual void OnServerReady(NetworkConnection conn) { NetworkServer.SetClientReady(conn); }

        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            if (playerPrefab == null) { Debug.LogError("The PlayerPrefab is empty on the NetworkManager. Please setup a PlayerPrefab object."); return; }
            if (playerPrefab.GetComponent<NetworkIdentity>() == null) { Debug.LogError("The PlayerPrefab does not have a NetworkIdentity. Please add a NetworkIdentity to the player prefab."); return; }
            if (playerControllerId < conn.playerControllers.Count && conn.playerControllers[playerControllerId].IsValid
                && conn.playerControllers[playerControllerId].gameObject != null)
            {
                Debug.LogError("There is already a player at that playerControllerId for this connections.");
                return;
            }
            // Unity's UNET places the player at a registered start position from GetStartPosition
            // when there is one. This stub always instantiates it at the origin with no rotation.
            GameObject player = Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);
            NetworkServer.AddPlayerForConnection(conn, player, playerControllerId);
        }

        public virtual void OnServerSceneChanged(string sceneName) { }

        // ---- client callbacks ----

        public virtual void OnClientConnect(NetworkConnection conn)
        {
            if (m_ClientLoadedScene) return;
            ClientScene.Ready(conn);
            if (autoCreatePlayer) ClientScene.AddPlayer(0);
        }

        public virtual void OnClientDisconnect(NetworkConnection conn)
        {
            StopClient();
            if (conn.lastError != NetworkError.Ok) Debug.LogError("ClientDisconnected due to error: " + conn.lastError);
        }

        public virtual void OnClientError(NetworkConnection conn, int errorCode) { }

        public virtual void OnClientSceneChanged(NetworkConnection conn)
        {
            // Unity's UNET calls ClientScene.Ready here every time. This stub skips the call when
            // the client is already ready.
            if (!ClientScene.ready) ClientScene.Ready(conn);
            if (!autoCreatePlayer) return;
            if (!ClientScene.localPlayers.Any(p => p.IsValid && p.gameObject != null)) ClientScene.AddPlayer(0);
        }

        public virtual void OnStartHost() { }
        public virtual void OnStartServer() { }
        public virtual void OnStartClient(NetworkClient client) { }
        public virtual void OnStopServer() { }
        public virtual void OnStopClient() { }
    }
}
