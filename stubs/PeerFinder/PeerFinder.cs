// Stand-in for the PeerFinder plugin (LAN peer discovery and the store bridge). Members only for
// now: it finds no peers. Compiled with the game, since it names the game's NetworkUtilities.
using System.Collections.Generic;

public class PeerFinder
{
    public class ClientData
    {
        public string ClientName;
        public NetworkUtilities.NetworkHost Client;
    }

    public static void Start(int port) { }
    public static void Stop(bool bBlock) { }
    public static void Update() { }
    public static List<ClientData> GetClientList() { return new List<ClientData>(); }
    public static void AttemptNewConnection(NetworkUtilities.NetworkHost host) { }
    public static void AcceptConnectRequest() { }
    public static void RejectConnectRequest() { }
    public static void PlayerJoined() { }

    public static class IAPIntegration
    {
        public static void ProductPurchased(string product) { }
        public static void ProductFailedPurchase(string product) { }
        public static void IAPIsSupported(string isSupported) { }
        public static void LookupProducts() { }
    }
}
