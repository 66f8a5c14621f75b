// Stand-in for the PeerFinder plugin (LAN peer discovery and the store bridge). It finds the other
// running hosts on this machine: each listens on the first free port from the one it is given and
// looks for the others on the ports above it; they trade names, challenges and answers as lines of
// text. The one who accepts a challenge hosts the match. Callbacks come only from Update, on the
// main thread. Compiled with the game, since it names the game's NetworkUtilities.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

public class PeerFinder
{
    public class ClientData
    {
        public string ClientName;
        public NetworkUtilities.NetworkHost Client;
    }

    /// <summary>Ports tried from the given one: this many hosts can meet on one machine.</summary>
    const int Ports = 10;

    class Peer
    {
        public TcpClient socket;
        public StreamWriter writer;
        public ClientData data;
        public void Send(string line) { lock (this) { try { writer.WriteLine(line); writer.Flush(); } catch (IOException) { } } }
    }

    static readonly ConcurrentQueue<(Peer peer, string line)> events = new ConcurrentQueue<(Peer, string)>();
    static readonly List<Peer> peers = new List<Peer>();
    static readonly List<ClientData> clients = new List<ClientData>();
    static TcpListener listener;
    static Peer challenger;
    static volatile int generation;

    public static void Start(int port)
    {
        Stop(false);
        int own = Enumerable.Range(port, Ports).FirstOrDefault(Listen);
        if (own == 0) { Debug.LogError("PeerFinder: no free port from " + port); return; }
        int run = generation;
        string name = NetworkUtilities.GetDeviceName();
        TcpListener listening = listener;
        new Thread(() =>
        {
            try { while (run == generation) Open(listening.AcceptTcpClient(), name); }
            catch (System.Exception) { }
        }) { IsBackground = true }.Start();
        new Thread(() =>
        {
            var tried = new HashSet<int>();
            while (run == generation)
            {
                foreach (int other in Enumerable.Range(own + 1, port + Ports - own - 1).Where(p => !tried.Contains(p)))
                    try { Open(new TcpClient(IPAddress.Loopback.ToString(), other), name); tried.Add(other); }
                    catch (SocketException) { }
                Thread.Sleep(500);
            }
        }) { IsBackground = true }.Start();
    }

    static bool Listen(int port)
    {
        try { listener = new TcpListener(IPAddress.Loopback, port); listener.Start(); return true; }
        catch (SocketException) { listener = null; return false; }
    }

    /// <summary>Both ends of a new connection say their name first.</summary>
    static void Open(TcpClient socket, string name)
    {
        var peer = new Peer { socket = socket, writer = new StreamWriter(socket.GetStream()) };
        lock (peers) peers.Add(peer);
        peer.Send("HELLO " + name);
        new Thread(() =>
        {
            var reader = new StreamReader(socket.GetStream());
            try { string line; while ((line = reader.ReadLine()) != null) events.Enqueue((peer, line)); }
            catch (IOException) { }
            events.Enqueue((peer, null));
        }) { IsBackground = true }.Start();
    }

    public static void Stop(bool bBlock)
    {
        generation++;
        listener?.Stop();
        listener = null;
        lock (peers) { foreach (Peer p in peers) p.socket.Close(); peers.Clear(); }
        clients.Clear();
        challenger = null;
    }

    public static void Update()
    {
        while (events.TryDequeue(out var e))
        {
            Peer peer = e.peer;
            if (e.line == null)
            {
                lock (peers) peers.Remove(peer);
                if (peer.data != null && clients.Remove(peer.data)) NetworkUtilities.PeerLostDelegate?.Invoke(peer.data);
            }
            else if (e.line.StartsWith("HELLO "))
            {
                peer.data = new ClientData { ClientName = e.line.Substring(6), Client = NetworkUtilities.NetworkHost.CreateHost(IPAddress.Loopback.ToString()) };
                clients.Add(peer.data);
                NetworkUtilities.PeerFoundDelegate?.Invoke(peer.data);
            }
            else if (e.line == "CHALLENGE")
            {
                challenger = peer;
                NetworkUtilities.PromptForConnectRequest?.Invoke(peer.data);
            }
            else if (e.line == "REJECT") NetworkUtilities.HandleRejection?.Invoke();
            else if (e.line == "ACCEPT") Join(peer.data.Client, false);
        }
    }

    /// <summary>Both sides start the match's clock together, as the clock sync would, and one of them hosts.</summary>
    static void Join(NetworkUtilities.NetworkHost server, bool bLocalIsServer)
    {
        NetworkUtilities.NetworkTime = 0f;
        NetworkUtilities.LastTime = Time.realtimeSinceStartup;
        NetworkUtilities.bIsServer = bLocalIsServer;
        NetworkUtilities.HandleHostJoin?.Invoke(server, bLocalIsServer);
    }

    public static List<ClientData> GetClientList() { return new List<ClientData>(clients); }

    public static void AttemptNewConnection(NetworkUtilities.NetworkHost host)
    {
        lock (peers) peers.FirstOrDefault(p => p.data != null && p.data.Client == host)?.Send("CHALLENGE");
    }

    public static void AcceptConnectRequest()
    {
        if (challenger == null) return;
        challenger.Send("ACCEPT");
        Join(NetworkUtilities.GetLocalNetHost(), true);
    }

    public static void RejectConnectRequest()
    {
        challenger?.Send("REJECT");
        challenger = null;
    }

    public static void PlayerJoined() { }

    public static class IAPIntegration
    {
        public static void ProductPurchased(string product) { }
        public static void ProductFailedPurchase(string product) { }
        public static void IAPIsSupported(string isSupported) { }
        public static void LookupProducts() { }
    }
}
