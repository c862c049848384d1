// Stand-in for Unity 4's legacy networking (plain, one peer): this process is the only peer and
// always the server's player "0". RPCs that reach it run at once; Others modes reach nobody. Each
// frame the owner's observed script writes a real BitStream that copies owned by others read.
// The host can add and drop remote players, which connect but run no scripts here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum RPCMode { Server, Others, All, OthersBuffered, AllBuffered }
    public enum NetworkPeerType { Disconnected, Server, Client }
    public enum NetworkDisconnection { LostConnection, Disconnected }
    public enum NetworkConnectionError { NoError, AlreadyConnectedToAnotherServer }

    // A peer; ToString is its index ("0" is the server).
    public struct NetworkPlayer
    {
        readonly int index;
        internal NetworkPlayer(int index) { this.index = index; }
        internal int Index { get { return index; } }
        public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.index == b.index; }
        public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.index != b.index; }
        public override bool Equals(object o) { return o is NetworkPlayer && ((NetworkPlayer)o).index == index; }
        public override int GetHashCode() { return index; }
        public override string ToString() { return index.ToString(); }
    }

    // Scene views get a scene id (with the level prefix); Network.Instantiate allocates one.
    public struct NetworkViewID
    {
        readonly int id, prefix;
        readonly bool scene;
        internal NetworkViewID(int id, bool scene, int prefix) { this.id = id; this.scene = scene; this.prefix = prefix; }
        internal bool isScene { get { return scene; } }
        public static bool operator ==(NetworkViewID a, NetworkViewID b) { return a.id == b.id && a.scene == b.scene && a.prefix == b.prefix; }
        public static bool operator !=(NetworkViewID a, NetworkViewID b) { return !(a == b); }
        public override bool Equals(object o) { return o is NetworkViewID && (NetworkViewID)o == this; }
        public override int GetHashCode() { return id * 31 + prefix; }
        public override string ToString() { return scene ? "SceneID: " + id + " Level Prefix: " + prefix : "AllocatedID: " + id; }
    }

    public struct NetworkMessageInfo { }

    // A real stream of values: the writer appends them, a reader takes them back in order.
    public class BitStream
    {
        readonly List<object> values;
        int next;
        internal BitStream(List<object> values, bool writing) { this.values = values; isWriting = writing; }
        public bool isWriting { get; }
        public void Serialize(ref bool value) { Pass(ref value); }
        public void Serialize(ref int value) { Pass(ref value); }
        public void Serialize(ref Vector3 value) { Pass(ref value); }
        public void Serialize(ref Quaternion value) { Pass(ref value); }
        void Pass<T>(ref T value)
        {
            if (isWriting) values.Add(value);
            else value = (T)values[next++];
        }
    }

    public sealed class NetworkView : Behaviour
    {
        NetworkViewID m_viewID;
        bool m_hasID;
        public Component observed;
        public int group;
        // Settable so the host can make a copy owned by a remote player; new views are the server's.
        public NetworkPlayer owner { get; set; }
        public NetworkViewID viewID
        {
            get
            {
                if (!m_hasID) viewID = new NetworkViewID(++Network.lastSceneID, true, Network.levelPrefix);
                return m_viewID;
            }
            set { m_viewID = value; m_hasID = true; }
        }
        public bool isMine { get { return owner == Network.player; } }

        public void RPC(string name, RPCMode mode, params object[] args)
        {
            if (!Network.Started()) return;
            if (mode == RPCMode.All || mode == RPCMode.AllBuffered || mode == RPCMode.Server && Network.isServer)
                Network.Call(this, name, args ?? new object[0]);
        }
    }

    public static class Network
    {
        internal static NetworkPeerType peer;
        internal static readonly List<NetworkPlayer> remote = new List<NetworkPlayer>();
        internal static readonly HashSet<int> sendingOff = new HashSet<int>();
        internal static readonly List<NetworkPlayer> closing = new List<NetworkPlayer>();
        internal static bool connecting;
        internal static int maxConnections, lastPlayer, lastViewID, lastSceneID, levelPrefix;

        public static NetworkPeerType peerType { get { return peer; } }
        public static bool isServer { get { return peer == NetworkPeerType.Server; } }
        public static bool isClient { get { return peer == NetworkPeerType.Client; } }
        public static NetworkPlayer player { get { return new NetworkPlayer(0); } }
        public static NetworkPlayer[] connections { get { return remote.ToArray(); } }
        // While false, state from other players is not read.
        public static bool isMessageQueueRunning = true;

        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            if (peer != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
            peer = NetworkPeerType.Server;
            maxConnections = connections;
            lastPlayer = 0;
            remote.Clear();
            Engine.Broadcast("OnServerInitialized");
            return NetworkConnectionError.NoError;
        }

        public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
        {
            if (peer == NetworkPeerType.Disconnected)
            {
                Debug.LogError("Failed Network.Instantiate because we are not connected.");
                return null;
            }
            Object copy = Object.Instantiate(prefab, position, rotation);
            foreach (Transform t in ((GameObject)copy).transform.SelfAndBelow())
                foreach (NetworkView view in t.gameObject.GetComponents<NetworkView>())
                {
                    view.owner = player;
                    view.viewID = new NetworkViewID(++lastViewID, false, 0);
                    view.group = group;
                }
            return copy;
        }

        public static void Disconnect()
        {
            if (peer == NetworkPeerType.Disconnected) return;
            peer = NetworkPeerType.Disconnected;
            remote.Clear();
            Engine.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected, true);
        }

        public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
        {
            // Closed while OnPlayerConnected is being sent: dropped once every script had it.
            if (!remote.Contains(target)) return;
            if (connecting) { if (!closing.Contains(target)) closing.Add(target); }
            else Drop(target);
        }

        // Buffered calls are never replayed (remote players run no scripts here), so nothing is kept.
        public static void RemoveRPCs(NetworkPlayer player) { }
        public static void RemoveRPCsInGroup(int group) { }

        // Destroys the network-instantiated objects whose views the player owns.
        public static void DestroyPlayerObjects(NetworkPlayer player)
        {
            foreach (GameObject go in Engine.Objects)
                if (go.GetComponents<NetworkView>().Any(v => v.owner == player && !v.viewID.isScene))
                    Object.Destroy(go);
        }

        public static void SetSendingEnabled(int group, bool enabled)
        {
            if (enabled) sendingOff.Remove(group); else sendingOff.Add(group);
        }

        public static void SetLevelPrefix(int prefix) { levelPrefix = prefix; }

        internal static bool Started()
        {
            if (peer != NetworkPeerType.Disconnected) return true;
            Debug.LogError("Can't send RPC function since no connection was started");
            return false;
        }

        internal static void Drop(NetworkPlayer target)
        {
            if (!remote.Remove(target)) return;
            Engine.Broadcast("OnPlayerDisconnected", target, true);
        }

        // Calls the [RPC] method on every script of the view's object that has it.
        internal static void Call(NetworkView view, string name, object[] args)
        {
            bool found = false;
            foreach (MonoBehaviour mb in view.gameObject.GetComponents<MonoBehaviour>())
            {
                MethodInfo m = FindRPC(mb.GetType(), name);
                if (m == null) continue;
                found = true;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length != args.Length)
                {
                    Debug.LogError("Sending RPC '" + name + "' failed because the number of supplied parameters doesn't match the rpc declaration. Expected " + ps.Length + " but got " + args.Length + " parameters.");
                    continue;
                }
                Engine.Invoke(mb, name, args);
            }
            if (!found)
                Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to'" + view.gameObject.name + "'");
        }

        static MethodInfo FindRPC(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.IsDefined(typeof(RPC), true)) return m;
            return null;
        }
    }

    public static partial class Engine
    {
        // A remote player connects to the server: counted in Network.connections and sent to
        // OnPlayerConnected. A full server refuses it (the player is returned but not connected).
        public static NetworkPlayer AddRemotePlayer()
        {
            if (!Network.isServer) throw new InvalidOperationException("A remote player can only join a server: call Network.InitializeServer first.");
            NetworkPlayer p = new NetworkPlayer(++Network.lastPlayer);
            if (Network.remote.Count >= Network.maxConnections) return p;
            Network.remote.Add(p);
            Network.connecting = true;
            try { Broadcast("OnPlayerConnected", p, true); }
            finally { Network.connecting = false; }
            foreach (NetworkPlayer q in Network.closing.ToList()) Network.Drop(q);
            Network.closing.Clear();
            return p;
        }

        // The remote player with that index (as its ToString) leaves: OnPlayerDisconnected.
        public static void DropRemotePlayer(int index)
        {
            NetworkPlayer p = new NetworkPlayer(index);
            if (!Network.remote.Contains(p)) throw new ArgumentException("No remote player " + index + " is connected.");
            Network.Drop(p);
        }

        // Each owned, observed view writes its state; copies with its viewID owned by others read it.
        static partial void NetworkSync()
        {
            if (Network.peer == NetworkPeerType.Disconnected) return;
            List<NetworkView> views = Active<NetworkView>().ToList();
            foreach (NetworkView writer in views)
            {
                MonoBehaviour mb = writer.observed as MonoBehaviour;
                if (!writer.isMine || mb == null || Network.sendingOff.Contains(writer.group)) continue;
                List<object> values = new List<object>();
                Invoke(mb, "OnSerializeNetworkView", new object[] { new BitStream(values, true), new NetworkMessageInfo() });
                if (!Network.isMessageQueueRunning) continue;
                foreach (NetworkView reader in views)
                {
                    MonoBehaviour target = reader.observed as MonoBehaviour;
                    if (reader == writer || reader.isMine || target == null || reader.viewID != writer.viewID) continue;
                    Invoke(target, "OnSerializeNetworkView", new object[] { new BitStream(values, false), new NetworkMessageInfo() });
                }
            }
        }

        static partial void ResetNetwork()
        {
            Network.peer = NetworkPeerType.Disconnected;
            Network.remote.Clear();
            Network.sendingOff.Clear();
            Network.closing.Clear();
            Network.connecting = false;
            Network.maxConnections = Network.lastPlayer = Network.lastViewID = Network.lastSceneID = Network.levelPrefix = 0;
            Network.isMessageQueueRunning = true;
        }
    }
}
