// Stand-in for the Unity engine (no Unity here): the legacy network API over TCP on this machine.
// The server listens, each client connects to it; RPCs, network instantiation and observed state
// travel as typed frames through the server, and are handled on the main thread once a frame.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public enum RPCMode { Server, Others, OthersBuffered, All, AllBuffered }
    public enum NetworkStateSynchronization { Off, ReliableDeltaCompressed, Unreliable }
    public enum NetworkDisconnection { LostConnection, Disconnected }
    public enum NetworkConnectionError { NoError, ConnectionFailed, CreateSocketOrThreadFailure }

    public struct NetworkPlayer
    {
        internal int index;
        /// <summary>
        /// This is always the loopback address, whoever the player is; Unity gives the player's
        /// actual IP address.
        /// </summary>
        public string ipAddress { get { return IPAddress.Loopback.ToString(); } }
        public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.index == b.index; }
        public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.index != b.index; }
        public override bool Equals(object other) { return other is NetworkPlayer p && p.index == index; }
        public override int GetHashCode() { return index; }
        public override string ToString() { return index.ToString(); }
    }

    /// <summary>A view's id: its owner's player index in the high bits, a number of the owner's below.</summary>
    public struct NetworkViewID
    {
        internal int id;
        public NetworkPlayer owner { get { return new NetworkPlayer { index = id >> 20 }; } }
        public bool isMine { get { return id != 0 && owner == Network.player; } }
        public static bool operator ==(NetworkViewID a, NetworkViewID b) { return a.id == b.id; }
        public static bool operator !=(NetworkViewID a, NetworkViewID b) { return a.id != b.id; }
        public override bool Equals(object other) { return other is NetworkViewID v && v.id == id; }
        public override int GetHashCode() { return id; }
        public override string ToString() { return "ViewID " + (id >> 20) + " " + (id & 0xFFFFF); }
    }

    public struct NetworkMessageInfo
    {
        public NetworkPlayer sender { get; internal set; }
        /// <summary>
        /// Nothing in this stub sets the timestamp, so it is always 0; Unity fills in the time the
        /// message was sent.
        /// </summary>
        public double timestamp { get; internal set; }
    }

    /// <summary>The values that an observed script writes, read back in the same order on the other side.</summary>
    public class BitStream
    {
        internal readonly List<object> values = new List<object>();
        int next;
        public bool isReading { get; internal set; }
        public bool isWriting { get { return !isReading; } }
        public void Serialize(ref bool value) { value = Pass(value); }
        public void Serialize(ref int value) { value = Pass(value); }
        public void Serialize(ref float value) { value = Pass(value); }
        public void Serialize(ref Vector3 value) { value = Pass(value); }
        public void Serialize(ref Quaternion value) { value = Pass(value); }

        T Pass<T>(T value)
        {
            if (isWriting) { values.Add(value); return value; }
            return next < values.Count && values[next] is T read ? (T)values[next++] : value;
        }
    }

    public class NetworkView : Behaviour
    {
        NetworkViewID id;
        public Component observed { get; set; }
        public NetworkStateSynchronization stateSynchronization { get; set; } = NetworkStateSynchronization.ReliableDeltaCompressed;
        public NetworkViewID viewID { get { return id; } set { id = value; Network.views[value.id] = this; } }
        public void RPC(string name, RPCMode mode, params object[] args) { Network.Send(this, name, mode, -1, args ?? new object[0]); }
        public void RPC(string name, NetworkPlayer target, params object[] args) { Network.Send(this, name, null, target.index, args ?? new object[0]); }
    }

    public static class Network
    {
        const byte Welcome = 1, Call = 2, Spawn = 3, State = 4;
        const int ToOthers = -1, ToServer = -2;

        /// <summary>A peer's socket and the frames its reader thread has taken off it.</summary>
        class Link
        {
            public TcpClient socket;
            public BinaryWriter writer;
            public int player = -1;
            public void Write(byte[] frame) { lock (this) { writer.Write(frame.Length); writer.Write(frame); writer.Flush(); } }
        }

        internal static readonly Dictionary<int, NetworkView> views = new Dictionary<int, NetworkView>();
        static readonly ConcurrentQueue<(Link from, byte[] frame)> inbox = new ConcurrentQueue<(Link, byte[])>();
        static readonly List<Link> links = new List<Link>();
        static readonly List<byte[]> buffer = new List<byte[]>();
        static TcpListener listener;
        static int me, nextViewID, nextPlayer, frames;

        public static bool isServer { get; private set; }
        public static bool isClient { get; private set; }
        public static NetworkPlayer player { get { return new NetworkPlayer { index = me }; } }
        public static NetworkPlayer[] connections
        {
            get { lock (links) return links.Where(l => l.player >= 0).Select(l => new NetworkPlayer { index = isServer ? l.player : 0 }).ToArray(); }
        }
        /// <summary>
        /// Fixed to true here; Unity checks whether this machine has a public IP address.
        /// </summary>
        public static bool HavePublicAddress() { return true; }

        /// <summary>Listens on this machine's port and is the server at once, player 0.</summary>
        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            // The connections limit and useNat are ignored, so any number of clients may join and
            // no NAT punchthrough is tried. Unity refuses clients beyond the limit and uses NAT
            // punchthrough when asked.
            try
            {
                listener = new TcpListener(IPAddress.Loopback, listenPort);
                listener.Start();
            }
            catch (SocketException e) { Debug.LogError("Network: cannot listen on " + listenPort + ": " + e.Message); return NetworkConnectionError.CreateSocketOrThreadFailure; }
            isServer = true;
            me = 0;
            nextPlayer = 1;
            TcpListener listening = listener;
            new Thread(() =>
            {
                try { while (true) Open(listening.AcceptTcpClient(), false); }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            return NetworkConnectionError.NoError;
        }

        /// <summary>Joins the server, trying for two seconds; OnConnectedToServer comes once it has numbered this player.</summary>
        public static NetworkConnectionError Connect(string ip, int port, string password)
        {
            // The password is ignored and the server accepts every client. Unity's server refuses
            // a client whose password does not match its Network.incomingPassword.
            new Thread(() =>
            {
                for (int attempt = 0; ; attempt++)
                    try { Open(new TcpClient(ip, port), true); return; }
                    catch (SocketException) when (attempt < 20) { Thread.Sleep(100); }
                    catch (SocketException) { inbox.Enqueue((null, null)); return; }
            }) { IsBackground = true }.Start();
            return NetworkConnectionError.NoError;
        }

        static void Open(TcpClient socket, bool toServer)
        {
            socket.NoDelay = true;
            var link = new Link { socket = socket, writer = new BinaryWriter(socket.GetStream()), player = toServer ? 0 : -1 };
            lock (links) links.Add(link);
            if (!toServer) inbox.Enqueue((link, new byte[0]));
            new Thread(() =>
            {
                var reader = new BinaryReader(socket.GetStream());
                try { while (true) inbox.Enqueue((link, reader.ReadBytes(reader.ReadInt32()))); }
                catch (Exception) { inbox.Enqueue((link, null)); }
            }) { IsBackground = true }.Start();
        }

        /// <summary>Closes every connection at once; a host that was connected hears OnDisconnectedFromServer.</summary>
        public static void Disconnect()
        {
            bool was = isServer || isClient;
            Close();
            if (was) Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
        }

        static void Close()
        {
            isServer = isClient = false;
            listener?.Stop();
            listener = null;
            lock (links) { foreach (Link l in links) l.socket.Close(); links.Clear(); }
            buffer.Clear();
            while (inbox.TryDequeue(out _)) { }
            me = 0;
        }

        public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
        {
            // sendDisconnectionNotification is ignored and the socket is simply closed, so the
            // client hears only a lost connection. Unity, given true, first tells the client it is
            // being disconnected.
            lock (links) foreach (Link l in links.Where(l => l.player == target.index).ToList()) l.socket.Close();
        }

        public static NetworkViewID AllocateViewID() { return new NetworkViewID { id = me << 20 | ++nextViewID }; }

        /// <summary>The server clones the prefab with fresh view ids, and every client that joins does the same.</summary>
        public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
        {
            // group is ignored here; Unity tags the instantiation with that group for calls such
            // as RemoveRPCsInGroup and SetReceivingEnabled.
            GameObject source = prefab as GameObject ?? ((Component)prefab).gameObject;
            int[] ids = source.GetComponentsInChildren<NetworkView>(true).Select(v => AllocateViewID().id).ToArray();
            byte[] frame = Frame(Spawn, w => { w.Write(source.name); Write(w, position); Write(w, rotation); w.Write(ids.Length); foreach (int id in ids) w.Write(id); });
            buffer.Add(frame);
            SendOn(frame, -1);
            return Clone(source, position, rotation, ids, me);
        }

        static Object Clone(GameObject source, Vector3 position, Quaternion rotation, int[] ids, int sender)
        {
            var clone = (GameObject)Engine.Clone(source, root =>
            {
                root.position = position;
                root.rotation = rotation;
                NetworkView[] made = root.GetComponentsInChildren<NetworkView>(true);
                for (int i = 0; i < made.Length && i < ids.Length; i++) made[i].viewID = new NetworkViewID { id = ids[i] };
            });
            var info = new NetworkMessageInfo { sender = new NetworkPlayer { index = sender } };
            foreach (MonoBehaviour mb in clone.GetComponentsInChildren<MonoBehaviour>(true)) Messages.Call(mb, "OnNetworkInstantiate", info);
            return clone;
        }

        internal static void Send(NetworkView view, string name, RPCMode? mode, int target, object[] args)
        {
            if (!isServer && !isClient) return;
            bool local = mode == RPCMode.All || mode == RPCMode.AllBuffered || mode == RPCMode.Server && isServer || mode == null && target == me;
            if (local) Invoke(view, name, args, me);
            if (mode == RPCMode.Server && isServer || mode == null && target == me) return;
            int to = mode == RPCMode.Server ? ToServer : mode == null ? target : ToOthers;
            byte[] frame = Frame(Call, w =>
            {
                w.Write(view.viewID.id); w.Write(name); w.Write(me); w.Write(to); w.Write(mode == RPCMode.OthersBuffered || mode == RPCMode.AllBuffered);
                w.Write(args.Length);
                foreach (object a in args) Write(w, a);
            });
            if (isServer && (mode == RPCMode.OthersBuffered || mode == RPCMode.AllBuffered)) buffer.Add(frame);
            SendOn(frame, me);
        }

        /// <summary>Sends a frame on: a client to the server; the server to each client but the sender, or to one.</summary>
        static void SendOn(byte[] frame, int sender, int only = ToOthers)
        {
            List<Link> to;
            lock (links) to = links.Where(l => l.player >= 0 && (isClient || l.player != sender && (only < 0 || l.player == only))).ToList();
            foreach (Link l in to)
                try { l.Write(frame); } catch (IOException) { }
        }

        /// <summary>Handles what came in since the last frame, then sends the observed state of this player's views.</summary>
        internal static void Pump()
        {
            while (inbox.TryDequeue(out var item))
            {
                Link link = item.from;
                if (link == null) { Debug.LogError("Network: the connection failed"); Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed); continue; }
                if (item.frame == null) { Lost(link); continue; }
                if (item.frame.Length == 0) { Admit(link); continue; }
                Handle(link, item.frame);
            }
            if (++frames % 4 == 0 && (isServer || isClient)) SendState();
        }

        /// <summary>The server numbers a new client, sends it what is buffered, then tells its own scripts.</summary>
        static void Admit(Link link)
        {
            link.player = nextPlayer++;
            link.Write(Frame(Welcome, w => w.Write(link.player)));
            foreach (byte[] frame in buffer) link.Write(frame);
            Broadcast("OnPlayerConnected", new NetworkPlayer { index = link.player });
        }

        static void Lost(Link link)
        {
            lock (links) if (!links.Remove(link)) return;
            if (isServer) Broadcast("OnPlayerDisconnected", new NetworkPlayer { index = link.player });
            else if (isClient)
            {
                Close();
                Broadcast("OnDisconnectedFromServer", NetworkDisconnection.LostConnection);
            }
        }

        static void Handle(Link link, byte[] frame)
        {
            var r = new BinaryReader(new MemoryStream(frame));
            byte kind = r.ReadByte();
            if (kind == Welcome)
            {
                me = r.ReadInt32();
                isClient = true;
                Broadcast("OnConnectedToServer", null);
            }
            else if (kind == Spawn)
            {
                string name = r.ReadString();
                Vector3 position = (Vector3)Read(r);
                Quaternion rotation = (Quaternion)Read(r);
                int[] ids = Enumerable.Range(0, r.ReadInt32()).Select(i => r.ReadInt32()).ToArray();
                // OnNetworkInstantiate always sees player 0 as the sender here. The server also
                // neither buffers nor passes on a Spawn frame it receives, so a client's
                // Network.Instantiate reaches only the server. Unity reports the real sender, and
                // it relays and buffers a client's instantiation to all players.
                GameObject prefab = Engine.Asset(name);
                if (prefab == null) Debug.LogError("Network: no prefab " + name);
                else Clone(prefab, position, rotation, ids, 0);
            }
            else if (kind == Call)
            {
                int id = r.ReadInt32(); string name = r.ReadString(); int sender = r.ReadInt32(), to = r.ReadInt32(); bool buffered = r.ReadBoolean();
                object[] args = Enumerable.Range(0, r.ReadInt32()).Select(i => Read(r)).ToArray();
                if (isServer && buffered) buffer.Add(frame);
                if (isServer && to != me && to != ToServer) SendOn(frame, sender, to);
                if (to == ToOthers || to == me || to == ToServer && isServer) Invoke(View(id), name, args, sender, id);
            }
            else if (kind == State)
            {
                int id = r.ReadInt32(), sender = r.ReadInt32();
                var stream = new BitStream { isReading = true };
                stream.values.AddRange(Enumerable.Range(0, r.ReadInt32()).Select(i => Read(r)));
                if (isServer) SendOn(frame, sender);
                NetworkView view = View(id);
                if (view != null && view.observed != null) Serialize(view, stream, sender);
            }
        }

        static void SendState()
        {
            foreach (NetworkView view in Engine.SceneObjects().SelectMany(g => g.components.OfType<NetworkView>()).ToList())
            {
                // ReliableDeltaCompressed and Unreliable are handled alike here: each send goes
                // over TCP, changed or not. Unity sends ReliableDeltaCompressed state only when it
                // changes, and sends Unreliable state without guaranteed delivery.
                if (view.destroyed || view.pendingDestroy || !view.viewID.isMine || view.observed == null || view.stateSynchronization == NetworkStateSynchronization.Off) continue;
                var stream = new BitStream();
                Serialize(view, stream, me);
                if (stream.values.Count == 0) continue;
                SendOn(Frame(State, w => { w.Write(view.viewID.id); w.Write(me); w.Write(stream.values.Count); foreach (object v in stream.values) Write(w, v); }), me);
            }
        }

        static void Serialize(NetworkView view, BitStream stream, int sender)
        {
            MethodInfo m = view.observed.GetType().GetMethod("OnSerializeNetworkView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try { m?.Invoke(view.observed, new object[] { stream, new NetworkMessageInfo { sender = new NetworkPlayer { index = sender } } }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        /// <summary>The live view with that id.</summary>
        static NetworkView View(int id)
        {
            if (views.TryGetValue(id, out NetworkView view) && view && !view.pendingDestroy && view.viewID.id == id) return view;
            view = Engine.SceneObjects().SelectMany(g => g.components.OfType<NetworkView>()).FirstOrDefault(v => !v.destroyed && !v.pendingDestroy && v.viewID.id == id);
            if (view != null) views[id] = view;
            return view;
        }

        /// <summary>Calls the named method of the view's scripts, public or not, with a NetworkMessageInfo where it takes one.</summary>
        static void Invoke(NetworkView view, string name, object[] args, int sender, int id = 0)
        {
            if (view == null) { Debug.LogError("Network: RPC " + name + " for an unknown view " + new NetworkViewID { id = id }); return; }
            foreach (MonoBehaviour mb in view.gameObject.GetComponents<MonoBehaviour>())
                for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    // Any method with the right name and parameter count qualifies here; Unity
                    // calls only methods marked with the RPC attribute.
                    MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name
                        && (x.GetParameters().Length == args.Length || x.GetParameters().Length == args.Length + 1 && x.GetParameters().Last().ParameterType == typeof(NetworkMessageInfo)));
                    if (m == null) continue;
                    object[] call = m.GetParameters().Length == args.Length ? args : args.Concat(new object[] { new NetworkMessageInfo { sender = new NetworkPlayer { index = sender } } }).ToArray();
                    try { m.Invoke(mb, call); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                    return;
                }
            Debug.LogError("Network: no RPC " + name + " on " + view.gameObject.name);
        }

        /// <summary>Sends a network message to every active script, with or without its parameter.</summary>
        static void Broadcast(string message, object arg)
        {
            foreach (GameObject go in Engine.SceneObjects().Where(g => g.activeInHierarchy).ToList())
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().Where(m => m.enabled && !m.destroyed).ToList())
                    Messages.Call(mb, message, arg);
        }

        static byte[] Frame(byte kind, Action<BinaryWriter> body)
        {
            var stream = new MemoryStream();
            var w = new BinaryWriter(stream);
            w.Write(kind);
            body(w);
            return stream.ToArray();
        }

        static void Write(BinaryWriter w, object value)
        {
            switch (value)
            {
                case int i: w.Write((byte)0); w.Write(i); break;
                case float f: w.Write((byte)1); w.Write(f); break;
                case bool b: w.Write((byte)2); w.Write(b); break;
                case string s: w.Write((byte)3); w.Write(s); break;
                case Vector3 v: w.Write((byte)4); w.Write(v.x); w.Write(v.y); w.Write(v.z); break;
                case Quaternion q: w.Write((byte)5); w.Write(q.x); w.Write(q.y); w.Write(q.z); w.Write(q.w); break;
                case NetworkViewID id: w.Write((byte)6); w.Write(id.id); break;
                case NetworkPlayer p: w.Write((byte)7); w.Write(p.index); break;
                default: throw new ArgumentException("Network: cannot send a " + value?.GetType());
            }
        }

        static object Read(BinaryReader r)
        {
            switch (r.ReadByte())
            {
                case 0: return r.ReadInt32();
                case 1: return r.ReadSingle();
                case 2: return r.ReadBoolean();
                case 3: return r.ReadString();
                case 4: return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
                case 5: return new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
                case 6: return new NetworkViewID { id = r.ReadInt32() };
                default: return new NetworkPlayer { index = r.ReadInt32() };
            }
        }

        internal static void Reset()
        {
            Close();
            views.Clear();
            nextViewID = frames = 0;
        }
    }
}
