// Stands in for Unity's UNET networking (UnityEngine.Networking): NetworkBehaviour, the plumbing that UNET's
// weaver output calls (SetSyncVar and dirty bits, hook guard, Send*Internal, Register*Delegate). Commands and
// RPCs travel as bytes; on arrival the hash and netId are read back and the registered delegate runs on that
// object's behaviour of the registered class.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine.Networking
{
    public class NetworkBehaviour : MonoBehaviour
    {
        public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);

        class Invoker { public Type invokeClass; public bool command; public CmdDelegate func; }
        /// <summary>By hash; filled by the classes' static constructors, so kept across engine resets.</summary>
        static readonly Dictionary<int, Invoker> s_Invokers = new Dictionary<int, Invoker>();

        [NonSerialized] uint m_SyncVarDirtyBits;
        [NonSerialized] bool m_SyncVarGuard;

        NetworkIdentity identity { get { return gameObject.GetComponent<NetworkIdentity>(); } }

        public bool isServer { get { NetworkIdentity id = identity; return id != null && id.isServer; } }
        public bool isClient { get { NetworkIdentity id = identity; return id != null && id.isClient; } }
        public bool isLocalPlayer { get { NetworkIdentity id = identity; return id != null && id.isLocalPlayer; } }
        public bool hasAuthority { get { NetworkIdentity id = identity; return id != null && id.hasAuthority; } }
        public bool localPlayerAuthority { get { NetworkIdentity id = identity; return id != null && id.localPlayerAuthority; } }
        public NetworkInstanceId netId { get { NetworkIdentity id = identity; return id == null ? new NetworkInstanceId(0) : id.netId; } }
        public NetworkConnection connectionToClient { get { NetworkIdentity id = identity; return id == null ? null : id.connectionToClient; } }
        public NetworkConnection connectionToServer { get { NetworkIdentity id = identity; return id == null ? null : id.connectionToServer; } }
        public short playerControllerId { get { NetworkIdentity id = identity; return id == null ? (short)-1 : id.playerControllerId; } }

        // ---- SyncVars ----

        protected uint syncVarDirtyBits { get { return m_SyncVarDirtyBits; } }
        internal uint DirtyBits { get { return m_SyncVarDirtyBits; } }
        protected bool syncVarHookGuard { get { return m_SyncVarGuard; } set { m_SyncVarGuard = value; } }

        public void SetDirtyBit(uint dirtyBit) { m_SyncVarDirtyBits |= dirtyBit; }
        public void ClearAllDirtyBits() { m_SyncVarDirtyBits = 0; }

        /// <summary>Sets the field and marks its dirty bit when the value changes (hooks are the caller's business).</summary>
        protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
        {
            if (EqualityComparer<T>.Default.Equals(value, fieldValue)) return;
            SetDirtyBit(dirtyBit);
            fieldValue = value;
        }

        public virtual bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            if (!initialState) writer.WritePackedUInt32(0);
            return false;
        }

        public virtual void OnDeserialize(NetworkReader reader, bool initialState)
        {
            if (!initialState) reader.ReadPackedUInt32();
        }

        public virtual void OnStartServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStartLocalPlayer() { }
        public virtual void OnNetworkDestroy() { }

        // ---- commands and RPCs ----

        /// <summary>The local client sends a command (the writer holds header, hash, netId, arguments) to the server.</summary>
        protected void SendCommandInternal(NetworkWriter writer, int channelId, string cmdName)
        {
            if (!(isLocalPlayer || hasAuthority)) { Debug.LogWarning("Trying to send command for object without authority."); return; }
            NetworkConnection conn = ClientScene.readyConnection;
            if (conn == null) { Debug.LogError("Send command attempted with no client running [client=" + connectionToServer + "]."); return; }
            writer.FinishMessage();
            conn.SendWriter(writer, channelId);
        }

        /// <summary>The server sends an RPC to every ready client: the local one runs it next frame, devices get the bytes.</summary>
        protected void SendRPCInternal(NetworkWriter writer, int channelId, string rpcName)
        {
            if (!isServer) { Debug.LogWarning("ClientRpc call on un-spawned object"); return; }
            writer.FinishMessage();
            NetworkServer.SendBytesToReady(writer.ToArray());
        }

        /// <summary>The server sends an RPC to one client: run next frame if it is the local client's connection.</summary>
        protected void SendTargetRPCInternal(NetworkConnection conn, NetworkWriter writer, int channelId, string rpcName)
        {
            if (!isServer) { Debug.LogWarning("TargetRpc call on un-spawned object"); return; }
            if (conn == null) { Debug.LogError("TargetRpc " + rpcName + " called with no connection"); return; }
            writer.FinishMessage();
            conn.SendWriter(writer, channelId);
        }

        protected static void RegisterCommandDelegate(Type invokeClass, int cmdHash, CmdDelegate func) { Register(invokeClass, cmdHash, func, true); }
        protected static void RegisterRpcDelegate(Type invokeClass, int cmdHash, CmdDelegate func) { Register(invokeClass, cmdHash, func, false); }

        static void Register(Type invokeClass, int hash, CmdDelegate func, bool command)
        {
            if (s_Invokers.ContainsKey(hash)) return;
            s_Invokers[hash] = new Invoker { invokeClass = invokeClass, command = command, func = func };
        }

        /// <summary>The hash of a generated command ("InvokeCmd" + name) registered for this class or a base class.</summary>
        internal static bool FindCommandHash(Type type, string cmdName, out int hash)
        {
            for (Type t = type; t != null && t != typeof(NetworkBehaviour); t = t.BaseType) RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            foreach (KeyValuePair<int, Invoker> pair in s_Invokers)
                if (pair.Value.command && pair.Value.invokeClass.IsAssignableFrom(type) && pair.Value.func.Method.Name == "InvokeCmd" + cmdName)
                {
                    hash = pair.Key;
                    return true;
                }
            hash = 0;
            return false;
        }

        /// <summary>Runs the delegate registered for the hash on the object's behaviour of the registered class.</summary>
        internal static void InvokeHandler(NetworkIdentity id, int hash, bool command, NetworkReader reader)
        {
            Invoker invoker;
            NetworkBehaviour target = null;
            if (s_Invokers.TryGetValue(hash, out invoker) && invoker.command == command)
                target = id.behaviours.FirstOrDefault(b => invoker.invokeClass.IsInstanceOfType(b));
            if (target == null)
            {
                Debug.LogError("Found no receiver for incoming " + (command ? "command" : "RPC") + " [" + hash + "] on " + id.gameObject
                    + ",  the server and client should have the same NetworkBehaviour instances [netId=" + id.netId + "].");
                return;
            }
            NetLoop.Run(invoker.invokeClass.Name + "." + invoker.func.Method.Name, () => invoker.func(target, reader));
        }
    }
}
