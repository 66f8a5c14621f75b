// Stand-in for the Unity engine (no Unity here): the legacy network API. Offline for now: no
// server, no client, and RPCs go nowhere.
using System.Linq;

namespace UnityEngine
{
    public enum RPCMode { Server, Others, OthersBuffered, All, AllBuffered }
    public enum NetworkStateSynchronization { Off, ReliableDeltaCompressed, Unreliable }
    public enum NetworkDisconnection { LostConnection, Disconnected }
    public enum NetworkConnectionError { NoError, ConnectionFailed, CreateSocketOrThreadFailure }

    public struct NetworkPlayer
    {
        internal int index;
        internal string address;
        public string ipAddress { get { return address ?? "127.0.0.1"; } }
        public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.index == b.index; }
        public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.index != b.index; }
        public override bool Equals(object other) { return other is NetworkPlayer p && p.index == index; }
        public override int GetHashCode() { return index; }
        public override string ToString() { return index.ToString(); }
    }

    public struct NetworkViewID
    {
        internal int id;
        public override string ToString() { return "ViewID " + id; }
    }

    public struct NetworkMessageInfo
    {
        public NetworkPlayer sender { get; internal set; }
        public double timestamp { get; internal set; }
    }

    public class BitStream
    {
        public bool isReading { get; internal set; }
        public bool isWriting { get { return !isReading; } }
        public void Serialize(ref bool value) { }
        public void Serialize(ref Vector3 value) { }
        public void Serialize(ref Quaternion value) { }
    }

    public class NetworkView : Behaviour
    {
        public Component observed { get; set; }
        public NetworkStateSynchronization stateSynchronization { get; set; } = NetworkStateSynchronization.ReliableDeltaCompressed;
        public NetworkViewID viewID { get; set; }
        public void RPC(string name, RPCMode mode, params object[] args) { }
        public void RPC(string name, NetworkPlayer target, params object[] args) { }
    }

    public static class Network
    {
        static int nextViewID;
        public static bool isServer { get; private set; }
        public static bool isClient { get; private set; }
        public static NetworkPlayer player { get { return new NetworkPlayer(); } }
        public static NetworkPlayer[] connections { get { return new NetworkPlayer[0]; } }
        public static bool HavePublicAddress() { return false; }
        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat) { return NetworkConnectionError.CreateSocketOrThreadFailure; }
        public static NetworkConnectionError Connect(string ip, int port, string password) { return NetworkConnectionError.ConnectionFailed; }
        public static void Disconnect() { isServer = isClient = false; }
        public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification) { }
        public static NetworkViewID AllocateViewID() { return new NetworkViewID { id = ++nextViewID }; }
        public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
        {
            return Object.Instantiate(prefab, position, rotation);
        }
    }
}
