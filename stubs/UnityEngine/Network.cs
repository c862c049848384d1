// Stand-in for Unity 4's legacy networking (plain, real peers on this machine): copies of the start
// talk over TCP on the loopback. The server is player 0 and numbers the others 1, 2, 3 in join
// order; it relays RPCs, instantiations and state between clients and keeps the buffered calls in
// order for a later joiner. Messages are handled at the start of a frame, while the message queue
// runs. The host (tests) can also add and drop remote players that have no connection.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Messages travel as a four-byte length and then a body whose first byte is a Msg tag. The
    /// server relays each incoming message to every link except the one it came from, and it keeps
    /// buffered calls and instantiations so a later joiner gets them. Each frame, Engine.NetworkIn
    /// paces the frame and calls Receive. SceneViews numbers the scene views, NetworkSync sends the
    /// owned views' state, and ResetNetwork returns every static field to its starting value.
    /// </summary>
    public enum RPCMode { Server, Others, All, OthersBuffered, AllBuffered }
    public enum NetworkPeerType { Disconnected, Server, Client, Connecting }
    public enum NetworkDisconnection { LostConnection, Disconnected }
    /// <summary>
    /// Unity's enum also has values such as TooManyConnectedPlayers, which a full server's refusal
    /// gives there; this stub has only these four, and a refused or unreachable join reports
    /// ConnectionFailed.
    /// </summary>
    public enum NetworkConnectionError { NoError, AlreadyConnectedToAnotherServer, CreateSocketOrThreadFailure, ConnectionFailed }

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

    // Scene views get a scene id (with the level prefix) in the order the level builds them;
    // Network.Instantiate allocates one from the maker's own range.
    public struct NetworkViewID
    {
        readonly int id, prefix;
        readonly bool scene;
        internal NetworkViewID(int id, bool scene, int prefix) { this.id = id; this.scene = scene; this.prefix = prefix; }
        internal bool isScene { get { return scene; } }
        internal void Write(BinaryWriter w) { w.Write(id); w.Write(scene); w.Write(prefix); }
        internal static NetworkViewID Read(BinaryReader r) { return new NetworkViewID(r.ReadInt32(), r.ReadBoolean(), r.ReadInt32()); }
        public static bool operator ==(NetworkViewID a, NetworkViewID b) { return a.id == b.id && a.scene == b.scene && a.prefix == b.prefix; }
        public static bool operator !=(NetworkViewID a, NetworkViewID b) { return !(a == b); }
        public override bool Equals(object o) { return o is NetworkViewID && (NetworkViewID)o == this; }
        public override int GetHashCode() { return id * 31 + prefix; }
        public override string ToString() { return scene ? "SceneID: " + id + " Level Prefix: " + prefix : "AllocatedID: " + id; }
    }

    /// <summary>
    /// This stub's struct is empty, while Unity's carries the sender, a timestamp and the
    /// networkView, so scripts that read them get nothing here.
    /// </summary>
    public struct NetworkMessageInfo { }

    // A real stream of values: the writer appends them, a reader takes them back in order.
    public class BitStream
    {
        readonly List<object> values;
        int next;
        internal BitStream(List<object> values, bool writing) { this.values = values; isWriting = writing; }
        /// <summary>
        /// Unity's BitStream also has isReading and Serialize overloads for float, short, char,
        /// NetworkPlayer and NetworkViewID; this stub has only isWriting and these four overloads.
        /// </summary>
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
        /// <summary>
        /// Only a MonoBehaviour here gets its OnSerializeNetworkView called for state sync. Unity
        /// also syncs an observed Transform, Rigidbody or Animation by itself, but this stub skips
        /// them.
        /// </summary>
        public Component observed;
        public int group;
        // Scene views are the server's; Network.Instantiate gives a view its maker. Settable so a
        // test can make a copy owned by a remote player.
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
            Network.SendRPC(this, name, mode, args ?? new object[0]);
        }
    }

    public static class Network
    {
        // One link a connection: on the server one a client (no socket for a remote player the
        // host added), on a client the one to the server.
        internal class Link
        {
            internal NetworkPlayer player;
            internal TcpClient tcp;
            internal readonly List<byte> inbox = new List<byte>();
            internal bool closed;
        }

        // A buffered call or instantiation as the server keeps it for later joiners.
        internal class Buffered { internal NetworkPlayer sender; internal int group; internal byte[] message; }

        enum Msg : byte { Welcome, Instantiate, Rpc, State, DestroyObjects }

        internal static NetworkPeerType peer;
        internal static readonly List<Link> links = new List<Link>();
        internal static readonly List<Buffered> buffer = new List<Buffered>();
        internal static readonly HashSet<int> sendingOff = new HashSet<int>();
        internal static readonly List<NetworkPlayer> closing = new List<NetworkPlayer>();
        internal static TcpListener listener;
        internal static Task connectTask;
        internal static NetworkPlayer me;
        internal static bool connecting;
        internal static int maxConnections, lastPlayer, lastViewID, lastSceneID, levelPrefix;

        public static NetworkPeerType peerType { get { return peer; } }
        public static bool isServer { get { return peer == NetworkPeerType.Server; } }
        public static bool isClient { get { return peer == NetworkPeerType.Client; } }
        public static NetworkPlayer player { get { return me; } }
        public static NetworkPlayer[] connections { get { return isServer || isClient ? links.Select(l => l.player).ToArray() : new NetworkPlayer[0]; } }
        // While false, no message from other players is handled: they wait, in order.
        public static bool isMessageQueueRunning = true;

        /// <summary>
        /// useNat is ignored, while Unity would use NAT punchthrough when it is true.
        /// </summary>
        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            if (peer != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
            try
            {
                listener = new TcpListener(IPAddress.Loopback, listenPort);
                listener.Start();
            }
            catch (SocketException)
            {
                listener = null;
                Debug.LogError("Failed to initialize network interface. Is the listen port already in use?");
                return NetworkConnectionError.CreateSocketOrThreadFailure;
            }
            peer = NetworkPeerType.Server;
            me = new NetworkPlayer(0);
            maxConnections = connections;
            lastPlayer = 0;
            Engine.Broadcast("OnServerInitialized");
            return NetworkConnectionError.NoError;
        }

        // OnConnectedToServer once the server numbered this player, OnFailedToConnect if it can't
        // be reached or refuses the join.
        public static NetworkConnectionError Connect(string IP, int remotePort)
        {
            if (peer != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
            peer = NetworkPeerType.Connecting;
            Link server = new Link { player = new NetworkPlayer(0), tcp = new TcpClient { NoDelay = true } };
            links.Add(server);
            connectTask = server.tcp.ConnectAsync(IP, remotePort);
            return NetworkConnectionError.NoError;
        }

        public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
        {
            if (!isServer && !isClient)
            {
                Debug.LogError("Failed Network.Instantiate because we are not connected.");
                return null;
            }
            Func<GameObject> builder = ((GameObject)prefab).builder;
            string path = Engine.prefabs.First(p => p.Value == builder).Key;
            GameObject copy = (GameObject)Object.Instantiate(prefab, position, rotation);
            List<NetworkViewID> ids = new List<NetworkViewID>();
            foreach (NetworkView view in Views(copy))
            {
                view.owner = me;
                view.group = group;
                ids.Add(view.viewID = new NetworkViewID(me.Index * 100000 + ++lastViewID, false, 0));
            }
            byte[] message = Write(w =>
            {
                w.Write((byte)Msg.Instantiate); w.Write(path); WriteValue(w, position); WriteValue(w, rotation);
                w.Write(group); w.Write(me.Index); w.Write(ids.Count);
                foreach (NetworkViewID id in ids) id.Write(w);
            });
            Out(message, null, true, group);
            return copy;
        }

        public static void Disconnect()
        {
            if (peer == NetworkPeerType.Disconnected) return;
            Close();
            Engine.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected, true);
        }

        /// <summary>
        /// sendDisconnectionNotification is ignored and the socket is simply closed, so the client
        /// sees a lost connection. In Unity the flag decides whether a disconnect notice is sent
        /// before the connection drops.
        /// </summary>
        public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
        {
            // Closed while OnPlayerConnected is being sent: dropped once every script had it.
            if (!links.Any(l => l.player == target)) return;
            if (connecting) { if (!closing.Contains(target)) closing.Add(target); }
            else Drop(target);
        }

        // The server forgets the player's buffered calls and instantiations, or those of a group.
        public static void RemoveRPCs(NetworkPlayer player) { buffer.RemoveAll(b => b.sender == player); }
        public static void RemoveRPCsInGroup(int group) { buffer.RemoveAll(b => b.group == group); }

        // Destroys the network-instantiated objects whose views the player owns, on every peer.
        public static void DestroyPlayerObjects(NetworkPlayer player)
        {
            foreach (GameObject go in Engine.Objects)
                if (go.GetComponents<NetworkView>().Any(v => v.owner == player && !v.viewID.isScene))
                    Object.Destroy(go);
            if (isServer) Out(Write(w => { w.Write((byte)Msg.DestroyObjects); w.Write(player.Index); }), null, false, 0);
        }

        public static void SetSendingEnabled(int group, bool enabled)
        {
            // Here the flag only stops the group's state updates in Engine.NetworkSync, and RPCs
            // of the group are still sent, whereas Unity's also holds back RPC calls on that
            // group.
            if (enabled) sendingOff.Remove(group); else sendingOff.Add(group);
        }

        public static void SetLevelPrefix(int prefix) { levelPrefix = prefix; }

        internal static bool Started()
        {
            if (isServer || isClient) return true;
            Debug.LogError("Can't send RPC function since no connection was started");
            return false;
        }

        // A frame takes its real time while another copy is connected or being connected to.
        internal static bool Paced { get { return peer == NetworkPeerType.Connecting || links.Any(l => l.tcp != null); } }

        static IEnumerable<NetworkView> Views(GameObject go)
        {
            return go.transform.SelfAndBelow().SelectMany(t => t.gameObject.GetComponents<NetworkView>()).ToList();
        }

        // Runs the call where the mode says: here, on the server, on the other peers; the server
        // keeps the buffered ones.
        internal static void SendRPC(NetworkView view, string name, RPCMode mode, object[] args)
        {
            if (mode != RPCMode.Server || !isServer)
            {
                byte[] message = Write(w =>
                {
                    w.Write((byte)Msg.Rpc); view.viewID.Write(w); w.Write(name); w.Write((int)mode); w.Write(me.Index);
                    w.Write(args.Length);
                    foreach (object arg in args) WriteValue(w, arg);
                });
                Out(message, null, mode == RPCMode.OthersBuffered || mode == RPCMode.AllBuffered, view.group);
            }
            if (mode == RPCMode.All || mode == RPCMode.AllBuffered || mode == RPCMode.Server && isServer)
                Call(view, name, args);
        }

        // Sends to the server, or from the server to every client but one; buffered on the server.
        static void Out(byte[] message, Link except, bool buffered, int group)
        {
            foreach (Link link in links.Where(l => l != except).ToList()) Send(link, message);
            if (isServer && buffered) buffer.Add(new Buffered { sender = except == null ? me : except.player, group = group, message = message });
        }

        static void Send(Link link, byte[] message)
        {
            if (link.tcp == null || link.closed) return;
            try { link.tcp.GetStream().Write(BitConverter.GetBytes(message.Length).Concat(message).ToArray()); }
            catch (Exception e) when (e is IOException || e is SocketException || e is InvalidOperationException || e is ObjectDisposedException) { link.closed = true; }
        }

        static byte[] Write(Action<BinaryWriter> write)
        {
            MemoryStream ms = new MemoryStream();
            using (BinaryWriter w = new BinaryWriter(ms)) write(w);
            return ms.ToArray();
        }

        // The value types src/ sends, each with a tag.
        static void WriteValue(BinaryWriter w, object v)
        {
            // Unity's RPCs can carry float, NetworkPlayer and NetworkViewID arguments, but any of
            // these throws here.
            if (v is bool) { w.Write('b'); w.Write((bool)v); }
            else if (v is int) { w.Write('i'); w.Write((int)v); }
            else if (v is string) { w.Write('s'); w.Write((string)v); }
            else if (v is Vector3) { Vector3 x = (Vector3)v; w.Write('v'); w.Write(x.x); w.Write(x.y); w.Write(x.z); }
            else if (v is Quaternion) { Quaternion q = (Quaternion)v; w.Write('q'); w.Write(q.x); w.Write(q.y); w.Write(q.z); w.Write(q.w); }
            else throw new ArgumentException("Can't send a value of type " + v.GetType().Name + " over the network");
        }

        static object ReadValue(BinaryReader r)
        {
            switch (r.ReadChar())
            {
                case 'b': return r.ReadBoolean();
                case 'i': return r.ReadInt32();
                case 's': return r.ReadString();
                case 'v': return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
                default: return new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
            }
        }

        // A connected player: OnPlayerConnected on the server, then, unless it was closed meanwhile
        // or the server is full, its number and the buffered calls go to it.
        internal static void Join(Link link)
        {
            if (links.Count >= maxConnections) { if (link.tcp != null) link.tcp.Close(); return; }
            links.Add(link);
            connecting = true;
            try { Engine.Broadcast("OnPlayerConnected", link.player, true); }
            finally { connecting = false; }
            foreach (NetworkPlayer q in closing.ToList()) Drop(q);
            closing.Clear();
            if (!links.Contains(link)) return;
            Send(link, Write(w => { w.Write((byte)Msg.Welcome); w.Write(link.player.Index); }));
            foreach (Buffered b in buffer.ToList()) Send(link, b.message);
        }

        internal static void Drop(NetworkPlayer target)
        {
            Link link = links.FirstOrDefault(l => l.player == target);
            if (link == null) return;
            links.Remove(link);
            if (link.tcp != null) link.tcp.Close();
            Engine.Broadcast("OnPlayerDisconnected", target, true);
        }

        // Ends every connection and forgets what the session kept; this peer keeps its number.
        internal static void Close()
        {
            foreach (Link link in links) if (link.tcp != null) link.tcp.Close();
            links.Clear();
            buffer.Clear();
            if (listener != null) listener.Stop();
            listener = null;
            connectTask = null;
            peer = NetworkPeerType.Disconnected;
        }

        // At the start of a frame: new clients, the connect's outcome, then each link's messages.
        internal static void Receive()
        {
            while (listener != null && listener.Pending())
            {
                TcpClient tcp = listener.AcceptTcpClient();
                tcp.NoDelay = true;
                Join(new Link { player = new NetworkPlayer(++lastPlayer), tcp = tcp });
            }
            if (connectTask != null)
            {
                if (!connectTask.IsCompleted) return;
                bool failed = !connectTask.IsCompletedSuccessfully;
                connectTask = null;
                if (failed) { Failed(); return; }
            }
            foreach (Link link in links.ToList())
            {
                if (link.tcp == null) continue;
                Read(link);
                byte[] message;
                while (isMessageQueueRunning && links.Contains(link) && Next(link, out message)) Handle(link, message);
                if (link.closed && link.inbox.Count == 0 && isMessageQueueRunning && links.Contains(link)) Lost(link);
            }
        }

        static void Read(Link link)
        {
            try
            {
                Socket s = link.tcp.Client;
                byte[] chunk = new byte[65536];
                while (s.Available > 0) link.inbox.AddRange(chunk.Take(s.Receive(chunk)));
                if (s.Poll(0, SelectMode.SelectRead) && s.Available == 0) link.closed = true;
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException) { link.closed = true; }
        }

        static bool Next(Link link, out byte[] message)
        {
            message = null;
            if (link.inbox.Count < 4) return false;
            int length = BitConverter.ToInt32(link.inbox.Take(4).ToArray(), 0);
            if (link.inbox.Count < 4 + length) return false;
            message = link.inbox.Skip(4).Take(length).ToArray();
            link.inbox.RemoveRange(0, 4 + length);
            return true;
        }

        static void Failed()
        {
            Close();
            Engine.Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed, true);
        }

        static void Lost(Link link)
        {
            if (isServer) { Drop(link.player); return; }
            if (peer == NetworkPeerType.Connecting) { Failed(); return; }
            Close();
            Engine.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.LostConnection, true);
        }

        static NetworkView Find(NetworkViewID id)
        {
            return Engine.Objects.SelectMany(o => o.GetComponents<NetworkView>()).FirstOrDefault(v => v.viewID == id);
        }

        static void Handle(Link from, byte[] message)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(message));
            switch ((Msg)r.ReadByte())
            {
                case Msg.Welcome:
                    me = new NetworkPlayer(r.ReadInt32());
                    peer = NetworkPeerType.Client;
                    Engine.Broadcast("OnConnectedToServer");
                    break;
                case Msg.Instantiate:
                {
                    string path = r.ReadString();
                    Vector3 position = (Vector3)ReadValue(r);
                    Quaternion rotation = (Quaternion)ReadValue(r);
                    int group = r.ReadInt32();
                    NetworkPlayer owner = new NetworkPlayer(r.ReadInt32());
                    r.ReadInt32();
                    GameObject copy = (GameObject)Object.Instantiate(Resources.Load(path), position, rotation);
                    foreach (NetworkView view in Views(copy))
                    {
                        view.owner = owner;
                        view.group = group;
                        view.viewID = NetworkViewID.Read(r);
                    }
                    if (isServer) Out(message, from, true, group);
                    break;
                }
                case Msg.Rpc:
                {
                    NetworkViewID id = NetworkViewID.Read(r);
                    string name = r.ReadString();
                    RPCMode mode = (RPCMode)r.ReadInt32();
                    r.ReadInt32();
                    object[] args = new object[r.ReadInt32()];
                    for (int i = 0; i < args.Length; i++) args[i] = ReadValue(r);
                    NetworkView view = Find(id);
                    if (isServer && mode != RPCMode.Server)
                        Out(message, from, mode == RPCMode.OthersBuffered || mode == RPCMode.AllBuffered, view == null ? 0 : view.group);
                    if (view == null) Debug.LogError("Could't invoke RPC function '" + name + "' because the networkView '" + id + "' doesn't exist");
                    else Call(view, name, args);
                    break;
                }
                case Msg.State:
                {
                    NetworkViewID id = NetworkViewID.Read(r);
                    List<object> values = new List<object>();
                    for (int n = r.ReadInt32(); n > 0; n--) values.Add(ReadValue(r));
                    foreach (NetworkView reader in Engine.Active<NetworkView>())
                        if (!reader.isMine && reader.viewID == id && reader.observed is MonoBehaviour)
                            Engine.Invoke((MonoBehaviour)reader.observed, "OnSerializeNetworkView", new object[] { new BitStream(values, false), new NetworkMessageInfo() });
                    if (isServer) Out(message, from, false, 0);
                    break;
                }
                case Msg.DestroyObjects:
                    DestroyPlayerObjects(new NetworkPlayer(r.ReadInt32()));
                    break;
            }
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
                // A method that ends with a NetworkMessageInfo parameter fails this count here,
                // though Unity allows that extra trailing parameter and fills it in.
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

        // Each owned, observed view's state as its OnSerializeNetworkView writes it.
        internal static byte[] StateMessage(NetworkViewID id, List<object> values)
        {
            return Write(w =>
            {
                w.Write((byte)Msg.State); id.Write(w); w.Write(values.Count);
                foreach (object v in values) WriteValue(w, v);
            });
        }

        internal static void SendState(byte[] message) { Out(message, null, false, 0); }
    }

    public static partial class Engine
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double nextFrame;

        // A remote player without a connection joins the server (for tests): counted in
        // Network.connections and sent to OnPlayerConnected. A full server refuses it (the player
        // is returned but not connected).
        public static NetworkPlayer AddRemotePlayer()
        {
            if (!Network.isServer) throw new InvalidOperationException("A remote player can only join a server: call Network.InitializeServer first.");
            NetworkPlayer p = new NetworkPlayer(++Network.lastPlayer);
            Network.Join(new Network.Link { player = p });
            return p;
        }

        // The remote player with that index (as its ToString) leaves: OnPlayerDisconnected.
        public static void DropRemotePlayer(int index)
        {
            NetworkPlayer p = new NetworkPlayer(index);
            if (!Network.links.Any(l => l.player == p)) throw new ArgumentException("No remote player " + index + " is connected.");
            Network.Drop(p);
        }

        // Waits out the frame's real time while connected to another copy, then takes its messages.
        static partial void NetworkIn()
        {
            double now = clock.Elapsed.TotalSeconds;
            if (Network.Paced && now < nextFrame) Thread.Sleep(TimeSpan.FromSeconds(nextFrame - now));
            nextFrame = (Network.Paced ? Math.Max(now, nextFrame) : now) + FrameLength;
            Network.Receive();
        }

        // Scene views get their ids in the order the level built them, the same on every peer.
        static partial void SceneViews()
        {
            Network.lastSceneID = 0;
            foreach (NetworkView view in Objects.SelectMany(o => o.GetComponents<NetworkView>())) _ = view.viewID;
        }

        // Each owned, observed view writes its state: it goes to the other peers, and copies here
        // with its viewID owned by others read it.
        static partial void NetworkSync()
        {
            // State goes out on every frame here, not at the rate Unity's Network.sendRate sets.
            if (!Network.isServer && !Network.isClient) return;
            List<NetworkView> views = Active<NetworkView>().ToList();
            foreach (NetworkView writer in views)
            {
                MonoBehaviour mb = writer.observed as MonoBehaviour;
                if (!writer.isMine || mb == null || Network.sendingOff.Contains(writer.group)) continue;
                List<object> values = new List<object>();
                Invoke(mb, "OnSerializeNetworkView", new object[] { new BitStream(values, true), new NetworkMessageInfo() });
                Network.SendState(Network.StateMessage(writer.viewID, values));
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
            Network.Close();
            Network.me = new NetworkPlayer(0);
            Network.sendingOff.Clear();
            Network.closing.Clear();
            Network.connecting = false;
            Network.maxConnections = Network.lastPlayer = Network.lastViewID = Network.lastSceneID = Network.levelPrefix = 0;
            Network.isMessageQueueRunning = true;
        }
    }
}
