/*
 * Static networking helpers built on the legacy Network API: starting a server, connecting to
 * hosts, caching the device name and IP, and forwarding to PeerFinder and TimeSync. The three
 * services use three consecutive ports: AppPort for the game, AppPort + 1 for peer finding and
 * AppPort + 2 for time sync. RPC calls are queued with a target NetworkTime, and UpdateNetworkTime
 * advances that clock and invokes each request once its time has passed. Duplicate requests are
 * dropped by sender and request ID through SenderToSentIDs. CleanupGlobalState clears that record
 * and the ID counter.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public class NetworkUtilities
{
	/// <summary>
	/// A delayed call: which method to invoke on which object, with what arguments, and at what
	/// NetworkTime, plus the sender and request ID it came in under.
	/// </summary>
	public class RPCRequest
	{
		public NetworkPlayer Sender;
		public int RequestID;
		public MonoBehaviour CallingObject;
		public string RPCFunction;
		public System.Object[] ParamList;
		public float TimeToMakeTheCall;

		public bool UpdateAndIsCompleted()
		{
			// A request fires only once NetworkTime is strictly past its time. It returns true
			// whether the method was missing, threw or ran, so the caller drops it in every case
			// and it never runs twice.
			if( TimeToMakeTheCall < NetworkUtilities.NetworkTime )
			{
				Type type = CallingObject.GetType();
				// Looked up by name and the parameters' types with the default binding, so only
				// public methods are found, and of overloads the one these parameters fit.
				MethodInfo RPCMethod = type.GetMethod( RPCFunction, Array.ConvertAll( ParamList, Param => Param.GetType() ) );
				if( RPCMethod == null )
				{
					Debug.LogError( "The function " + RPCFunction + " on object " + CallingObject.ToString() + " with type " + type.ToString() + " could not be found while trying to execute over the network." );
				}
				else
				{
					try
					{
						RPCMethod.Invoke( CallingObject, ParamList );
					}
					catch( Exception e )
					{
						Debug.Log( "We are going to get out of sync.  One of the Queued RPC calls to " + (RPCFunction!=null? RPCFunction : string.Empty) +  "() threw an exception!\n" + e.ToString() + " and " + (e.InnerException != null ? e.InnerException.ToString() : string.Empty) );
					}
				}
				return true;
			}

			return false;
		}
	}

	public class NetworkHost
	{
		public string IP;
		public int Port;
		public string Password;

		public static NetworkHost CreateHost( string IP )
		{
			// These overloads fill in AppPort and an empty password where they are not given.
			return CreateHost( IP, AppPort, string.Empty );
		}

		public static NetworkHost CreateHost( string IP, int Port )
		{
			return CreateHost( IP, Port, string.Empty );
		}

		public static NetworkHost CreateHost( string IP, int Port, string Password )
		{
			NetworkHost NewHost = new NetworkHost();
			NewHost.IP = IP;
			NewHost.Port = Port;
			NewHost.Password = Password;

			return NewHost;
		}
	}

	public enum ConnectionLostType
	{
		LOST_ServerDisconnected = 0,
		LOST_ClientDisconnected
	};

	public delegate void PromptForConnectRequestDelegate( PeerFinder.ClientData Client );
	public delegate void GameHandleRejection();
	public delegate void GameHandleHostJoin( NetworkHost Client, bool bLocalIsServer );
	public delegate void FoundPeer( PeerFinder.ClientData NewPeer );
	public delegate void LostPeer( PeerFinder.ClientData LostPeer );
	public static GameHandleRejection HandleRejection;
	public static PromptForConnectRequestDelegate PromptForConnectRequest;
	public static GameHandleHostJoin HandleHostJoin;
	public static FoundPeer PeerFoundDelegate;
	public static LostPeer PeerLostDelegate;

	public static int MaxConnections = 32;
	/// <summary>
	/// With the default of 16678, the peer finder listens on 16679 and time sync on 16680.
	/// </summary>
	public static int AppPort = 16678;
	public static string CachedIP = string.Empty;
	public static string CachedName = string.Empty;
	private static bool bServerStarted = false;
	public static bool bIsServer = false;
	public static float NetworkTime = 0;
	public static float MaxConnectionLatency = 0.01f;
	public static float NetworkDelayBeforeAssumingMessageSent = 2f;
	private static int CurrentRPCRequestID = 0;
	public static Dictionary<NetworkPlayer, List<int>> SenderToSentIDs = new Dictionary<NetworkPlayer, List<int>>();
	public static bool bNetworkTimeIsReady = false;

	public static float LastTime = 0;

	//List of pending RPC requests.  When their time comes, execute the function.
	public static List<RPCRequest> QueuedRequests = new List<RPCRequest>();

	public static void DisconnectAll()
	{
		Network.Disconnect();
		//Shut down forced connections when the server disconnects.
		if( Network.isServer )
		{
			Network.CloseConnection( Network.connections[0], true );
		}
	}

	public static string GetFriendlyStringForConnectionLostType( ConnectionLostType Type )
	{
		string MessageToReturn = string.Empty;
		switch( Type )
		{
		case ConnectionLostType.LOST_ServerDisconnected:
			MessageToReturn = "The server has disconnected!";
			break;
		case ConnectionLostType.LOST_ClientDisconnected:
			MessageToReturn = "The client has disconnected!";
			break;
		default:
			MessageToReturn = "Something terrible happened!";
			break;
		}
		return MessageToReturn;
	}

	public static void StartServer()
	{
		// The flag makes repeat calls do nothing until StopServer clears it.
		if( bServerStarted == false )
		{
			Application.runInBackground = true;
			// NAT punch-through is asked for only when the machine has no public address.
			bool bUseNat = !Network.HavePublicAddress();
			Network.InitializeServer( MaxConnections, AppPort, bUseNat );
			bServerStarted = true;
			NetLog( "Server started on " + GetIP() + ":" + AppPort + (bUseNat? " " : " not") + " using NAT and " + MaxConnections + " maximum connections.");
		}
	}

	public static void StopServer()
	{
		// Pending RPC requests are discarded here, so none of them fire after the server stops.
		QueuedRequests.Clear();
		bServerStarted = false;
	}

	public static void CacheDeviceName()
	{
		CachedName = SystemInfo.deviceName;
		// Where no device name is reported, the model name is used in its place.
		if( CachedName == "<unknown>" )	//Official string for an unknown name from SystemInfo device properties.
		{
			CachedName = SystemInfo.deviceModel;
		}
	}

	public static string GetDeviceName()
	{
		// An empty cache means nothing has been read yet; the first call fills it and later calls
		// return the stored value.
		if( CachedName == string.Empty )
		{
			CacheDeviceName();
		}

		return CachedName;
	}

	public static void CacheIP()
	{
		CachedIP = Network.player.ipAddress;
	}

	public static string GetIP()
	{
		if( CachedIP == string.Empty )
		{
			CacheIP();
		}

		return CachedIP;
	}

	public static NetworkHost GetLocalNetHost()
	{
		NetworkHost Host = new NetworkHost();
		Host.IP = GetIP();
		Host.Port = AppPort;
		return Host;
	}

	public static void ConnectToHost( NetworkHost Host )
	{
		Application.runInBackground = true;
		NetLog( "Attempting connection to host at " + Host.IP + ":" + Host.Port + (!string.IsNullOrEmpty( Host.Password )? " with" : " without") + " a password.");
		Network.Connect( Host.IP, Host.Port, Host.Password );
	}

	public static void NetLog( string Message )
	{
		Debug.Log( "NET - " + Message );
	}

	public void PlayerConnected()
	{
		Application.LoadLevel( "BaseLevel" );
	}

	public void ConnectedToServer()
	{
		Application.LoadLevel( "BaseLevel" );
	}

	public static NetworkHost GetServerHostForConnection( List<NetworkHost> Players )
	{
		NetworkHost CurrentChoice = Players[0];
		string CurrentChoiceNum = CurrentChoice.IP.Replace( ".", "0" );

		for( int i = 1; i < Players.Count; i++ )
		{
			double CurrentChoiceNumber  = -1;
			double PlayersIndex = -1;
			string PlayersIndexString = Players[i].IP.Replace( ".", "0" );

			if( double.TryParse( CurrentChoiceNum, out CurrentChoiceNumber ) && double.TryParse( PlayersIndexString, out PlayersIndex ) )
			{
				if( CurrentChoiceNumber < PlayersIndex )
				{
					CurrentChoice = Players[i];
					CurrentChoiceNum = PlayersIndexString;
				}
			}
		}

		return CurrentChoice;
	}

	/// <summary>
	/// The callbacks are stored in statics, so a second call replaces all three.
	/// </summary>
	public static void SetUpGameCallbacks( GameHandleHostJoin NewHandleHostJoin, PromptForConnectRequestDelegate PromptDelegate, GameHandleRejection RejectionDelegate )
	{
		HandleHostJoin = NewHandleHostJoin;
		PromptForConnectRequest = PromptDelegate;
		HandleRejection = RejectionDelegate;
	}

	public static void StartGameWithPlayers( NetworkUtilities.NetworkHost RemoteHost )
	{
		PeerFinder.AttemptNewConnection( RemoteHost );
	}

	public static void AcceptConnectRequest()
	{
		PeerFinder.AcceptConnectRequest();
	}

	public static void RejectConnectRequest()
	{
		PeerFinder.RejectConnectRequest();
	}

	public static void StartPeerFinder( FoundPeer OnFoundPeer, LostPeer OnLostPeer )
	{
		PeerFoundDelegate = OnFoundPeer;
		PeerLostDelegate = OnLostPeer;
		// Peer discovery runs on the port just above the game port.
		PeerFinder.Start( AppPort + 1 );
	}

	public static void StopPeerFinder()
	{
		PeerFinder.Stop( false );
	}

	public static void PlayerJoined()
	{
		PeerFinder.PlayerJoined();
	}

	public static void StartTimeSync( NetworkHost PeerToSyncWith )
	{
		// Time sync runs two ports above the game port.
		TimeSync.Start( AppPort + 2, PeerToSyncWith );
	}

	public static void StopTimeSync()
	{
		TimeSync.Stop( false );
	}

	public static void CleanupGlobalState()
	{
		Debug.LogError( "Resetting global state" );
		bNetworkTimeIsReady = false;
		// The counter returns to 0, so the next ID handed out is 1 again, and the duplicate record
		// is rebuilt empty.
		CurrentRPCRequestID = 0;
		SenderToSentIDs = new Dictionary<NetworkPlayer, List<int>>();
	}

	/// <summary>
	/// Pre-incremented, so IDs start at 1 after a reset.
	/// </summary>
	public static int GetNextRequestID()
	{
		return ++CurrentRPCRequestID;
	}

	public static bool HasProcessedOrQueuedRequest( NetworkPlayer Sender, int RequestID )
	{
		if( SenderToSentIDs.ContainsKey( Sender ) && SenderToSentIDs[Sender].Contains( RequestID ) )
		{
			return true;
		}

		return false;
	}

	public static void MarkProcessed( NetworkPlayer Sender, int RequestID )
	{
		// A sender's list is created the first time one of its requests is seen.
		if( SenderToSentIDs.ContainsKey( Sender ) )
		{
			SenderToSentIDs[Sender].Add( RequestID );
		}
		else
		{
			SenderToSentIDs.Add( Sender, new List<int>() );
			SenderToSentIDs[Sender].Add( RequestID );
		}
	}

	public static void QueueRPCRequestInternal( NetworkedComponent CallingObject, string RPCFunction, float NetworkTimeToMakeTheCall, NetworkPlayer Sender, int RequestID, params System.Object[] ParamList )
	{
		// A request counts as handled as soon as it is queued. A resend with the same sender and
		// ID is dropped even while the first copy is still waiting.
		if( HasProcessedOrQueuedRequest( Sender, RequestID ) )
		{
			Debug.Log( "Already processed " + RequestID + " with function " + RPCFunction );
			return;
		}

		MarkProcessed( Sender, RequestID );
		Debug.Log( "QueueRPCRequestInternal " + RequestID + " and function " + RPCFunction + " start time " + NetworkTimeToMakeTheCall + " and current time " + NetworkTime );
		RPCRequest NewRequest = new RPCRequest();
		NewRequest.Sender = Sender;
		NewRequest.RequestID = RequestID;
		// The stored object is used by reflection when the request fires.
		NewRequest.CallingObject = (MonoBehaviour)CallingObject;
		NewRequest.RPCFunction = RPCFunction;
		NewRequest.TimeToMakeTheCall = NetworkTimeToMakeTheCall;
		NewRequest.ParamList = ParamList;
		QueuedRequests.Add( NewRequest );
	}

	public static float CalculateDelayForRPCRequest( float RequestedDelay )
	{
		// A zero or negative delay still schedules slightly ahead. With NetworkTime at 5 and the
		// default latency of 0.01, a delay of 0 gives 5.01, while a delay of 2 gives 7.
		if( RequestedDelay <= 0 )
		{
			return NetworkTime + MaxConnectionLatency;
		}
		return NetworkTime + RequestedDelay;
	}

	public static void UpdateNetworkTime()
	{
		// LastTime of 0 marks the first call, which only records the start point. Later calls add
		// the real time elapsed: going from 10.00 to 10.05 adds 0.05 to NetworkTime.
		if( LastTime != 0 )
		{
			NetworkTime += Time.realtimeSinceStartup - LastTime;
		}

		LastTime = Time.realtimeSinceStartup;

		//Fire queued RPC requests
		for( int i = 0; i < QueuedRequests.Count; i++ )
		{
			if( QueuedRequests[i].UpdateAndIsCompleted() )
			{
				QueuedRequests.RemoveAt( i );
				// Stepping back after RemoveAt keeps the entry that slid into slot i from being
				// skipped.
				i--;
			}
		}

		// Time sync completion is checked on each tick once a manager exists.
		if( NetworkManager.GetNetworkManager() != null )
		{
			NetworkManager.GetNetworkManager().CheckTimeSyncDone();
		}		
	}

	public static bool IsInMultiplayerGame()
	{
		return ( Network.isServer || Network.isClient );
	}
}
