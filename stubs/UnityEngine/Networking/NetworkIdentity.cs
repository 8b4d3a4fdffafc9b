// Stands in for Unity's UNET networking (UnityEngine.Networking): NetworkIdentity. In one world the server's
// object is also the local client's: isServer while spawned on an active server, isClient while the local
// client is ready, isLocalPlayer for the local client's own player.
using System;
using System.Linq;

namespace UnityEngine.Networking
{
    public sealed class NetworkIdentity : MonoBehaviour
    {
        public bool localPlayerAuthority;

        [NonSerialized] NetworkInstanceId m_NetId;
        [NonSerialized] bool m_IsServer;
        [NonSerialized] bool m_IsPlayer;
        [NonSerialized] bool m_StartedOnClient;
        [NonSerialized] NetworkConnection m_ConnectionToClient;
        [NonSerialized] short m_PlayerControllerId = -1;

        public NetworkInstanceId netId { get { return m_NetId; } }
        public bool isServer { get { return m_IsServer && NetworkServer.active; } }
        /// <summary>
        /// isClient holds only for server-spawned objects while the local client is ready, so no
        /// object is ever client-only, unlike UNET, where a remote client's objects have isClient
        /// without isServer.
        /// </summary>
        public bool isClient
        {
            get { NetworkConnection local = NetworkServer.localConnection; return isServer && local != null && local.isReady; }
        }
        public bool isLocalPlayer
        {
            get { return m_IsPlayer && m_ConnectionToClient != null && m_ConnectionToClient == NetworkServer.localConnection && isServer; }
        }
        public bool hasAuthority { get { return isLocalPlayer || (isServer && m_ConnectionToClient == null); } }
        public NetworkConnection connectionToClient { get { return m_ConnectionToClient; } }
        public NetworkConnection connectionToServer { get { return isLocalPlayer ? ClientScene.readyConnection : null; } }
        public short playerControllerId { get { return m_PlayerControllerId; } }

        internal bool isSpawned { get { return !m_NetId.IsEmpty(); } }
        internal NetworkBehaviour[] behaviours { get { return gameObject.GetComponents<NetworkBehaviour>(); } }

        internal void SetSpawned(NetworkInstanceId netId)
        {
            m_NetId = netId;
            m_IsServer = true;
            m_StartedOnClient = false;
        }

        internal void ClearSpawn()
        {
            m_NetId = new NetworkInstanceId(0);
            m_IsServer = false;
            m_StartedOnClient = false;
        }

        internal void SetPlayer(NetworkConnection conn, short playerControllerId)
        {
            m_IsPlayer = true;
            m_ConnectionToClient = conn;
            m_PlayerControllerId = playerControllerId;
        }

        /// <summary>The local client "receives" the object: OnStartClient, and OnStartLocalPlayer for its own player.</summary>
        internal void StartOnLocalClient()
        {
            if (m_StartedOnClient || !isServer) return;
            m_StartedOnClient = true;
            foreach (NetworkBehaviour b in behaviours) NetLoop.Run(b.GetType().Name + ".OnStartClient", b.OnStartClient);
            if (isLocalPlayer)
                foreach (NetworkBehaviour b in behaviours) NetLoop.Run(b.GetType().Name + ".OnStartLocalPlayer", b.OnStartLocalPlayer);
        }

        void OnDestroy()
        {
            if (isSpawned && NetworkServer.objects.TryGetValue(m_NetId, out NetworkIdentity id) && ReferenceEquals(id, this))
                NetworkServer.Unspawned(this);
        }
    }
}
