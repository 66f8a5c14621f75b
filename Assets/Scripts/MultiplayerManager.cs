using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawns, numbers and syncs the two players, and keeps one static instance alive across level
/// loads.
/// </summary>
public class MultiplayerManager : NetworkManager
{

	#region Public Variables
	public GameObject FirstGentlemen;
	public GameObject SecondGentlemen;
	public bool bIsServer;
	public static bool bOffline;
	public static int ConnectedPlayers;
	/// <summary>
	/// This var is set by the server when we connect. It tells us needs to set up.  Before this is set, we don't really know what player we are (index 0, 1, 2, 3, etc.)
	/// </summary>
	public int PlayerID = -1;
	/// <summary>
	/// This is the number of players announced over the network as supposed to be in this game (dependent on peerfinder stuff).
	/// </summary>
	public int AnnouncedPlayers = 2;
	public int ReadyPlayerCount = 0;
	/// <summary>
	/// This stores the list of ready player IDs.
	/// </summary>
	protected List<int> ReadyPlayerIDs;
	#endregion	Public Variables
	
	#region Private Variables
	[SerializeField]
	private List<NetworkPlayerController> InternalPlayers = new List<NetworkPlayerController>();
	private List<Gentlemen> playersToRespawn;
	private List<float> playerRespawnTimes;
	#endregion	Private Variables
	
	#region Override Functions
	public override int GetPlayerCount()
	{
		return InternalPlayers.Count;
	}

	
	/// <summary>
	/// Gives the caller a reference to a particular player object.  Don't use for RPC's!  The index here doesn't neccisarily correlate to anything useful for non-multiplayer code.
	/// </summary>
	public Gentlemen GetPlayer(int PlayerIndex)
	{
		// A negative index is not checked and would throw; an index past the end returns null.
		if (PlayerIndex < InternalPlayers.Count)
		{
			return InternalPlayers[PlayerIndex].Player;
		}
		return null;
	}
	#endregion	Override Functions
	
	#region Public Functions
	private static MultiplayerManager Instance = null;
	
	/// <summary>
	/// Checks to see if there's an instance to take from - We don't need to create or destroy these, they'll be taken care of by their spawners, but we need to instantiate one if there isn't one yet!
	/// </summary>
	public static bool HasInstance()
	{
		return Instance != null;
	}
	
	/// <summary>
	/// Handles instantiation of a the multiplayer manager cleanly, while allowing a custom network manager.
	/// </summary>
	/// <param name='MultiplayerManagerPrefab'>
	/// Multiplayer manager prefab.
	/// </param>
	/// <param name='bForce'>
	/// Forcibly create the manager if needed?
	/// </param>
	public static void HandleInstantiation(GameObject MultiplayerManagerPrefab, bool bForce = false)
	{
		NetworkManager LocalManager = null;
		Debug.Log("Is this the server? " + Network.isServer);
		// Only the server spawns the manager over the network. Clients get theirs through
		// OnNetworkInstantiate.
		if (Network.isServer)
		{
			GameObject LocalInstance = (GameObject)Network.Instantiate(MultiplayerManagerPrefab, Vector3.zero, Quaternion.identity, 0);
			LocalManager = LocalInstance.gameObject.GetComponent<NetworkManager>();
		}
		// Forcing makes a plain local copy and switches both this class and networked components
		// into offline mode.
		if (bForce)
		{
			GameObject LocalInstance = (GameObject)Instantiate(MultiplayerManagerPrefab);
			LocalManager = LocalInstance.gameObject.GetComponent<NetworkManager>();
			bOffline = true;
			NetworkedComponent.bOffline = true;
		}
		if (LocalManager != null)
		{
			LocalManager.Init();
		}
	}
	
	/// <summary>
	/// Gets the instance.
	/// </summary>
	public static MultiplayerManager GetInstance()
	{
		return Instance;
	}
	
	/// <summary>
	/// Clears the and destroy multiplayer manager.
	/// </summary>
	public static void CleanupAndDestroyMultiplayerManager()
	{
		if (GetInstance() != null)
		{
			GetInstance().InternalCleanupAndDestroyMultiplayerManager();
		}
	}
	
	protected override void InternalCleanupAndDestroyMultiplayerManager()
	{
		base.InternalCleanupAndDestroyMultiplayerManager();
		Instance = null;
		// Resets the static state so a later session starts offline-free with zero players.
		bOffline = false;
		ConnectedPlayers = 0;
	}
	
	public void OnNetworkInstantiate(NetworkMessageInfo info)
	{
		Init();
	}
	
	public override void Init()
	{
		base.Init();
		Instance = this;
		NetworkManagerInst = this;
		DontDestroyOnLoad(this);
		// In offline play the local copy counts as the server, so the server branches below still
		// run.
		bIsServer = Network.isServer || bOffline;
		bNetManagerTracked = false;
	}
	
	public override void Awake ()
	{
		// A copy that already ran Init through OnNetworkInstantiate is not set up again here.
		if (Instance == null)
		{
			Init();
		}
		ReadyPlayerIDs = new List<int>();
		playersToRespawn = new List<Gentlemen>();
		playerRespawnTimes = new List<float>();
		base.Awake ();
	}
	
	public override void Start ()
	{
		// Offline has no connect event, so the single local player is spawned right away.
		if (bOffline)
		{
			SpawnLocalPlayer();
		}
	}
	
	/// <summary>
	/// Called when the server senses that a player has connected.
	/// </summary>
	public void OnPlayerConnected()
	{
		if (Network.isServer)
		{
			RegisterClientForLevelTransition();
		}
	}
	
	/// <summary>
	/// Networked, called from the server(only) to clients when someone connects to the game.
	/// </summary>
	[RPC]
	public void RegisterClientForLevelTransition()
	{
		// Sent to every peer, so each one, the server included, asks to spawn its own player.
		NetworkViewInst.RPC("TransitionToLevel", RPCMode.All);
	}
	
	/// <summary>
	/// Networked, called from the server to players when a new player joins.  Basically only for one level testing, presently.
	/// </summary>
	[RPC]
	public void TransitionToLevel()
	{
		SpawnLocalPlayer();
	}

	public virtual void HandleLevelTransition()
	{

	}
	
	/// <summary>
	/// Called by Unity when a level is loaded.
	/// </summary>
	/// <param name='Level'>
	/// Level.
	/// </param>
	public void OnLevelWasLoaded(int Level)
	{
	}
	
	/// <summary>
	/// Called by Unity when a player disconnected from the server.
	/// </summary>
	/// <param name='Player'>
	/// Player.
	/// </param>
	public void OnPlayerDisconnected(NetworkPlayer Player)
	{
		GameManager.Inst.title.ConnectionLost(NetworkUtilities.ConnectionLostType.LOST_ClientDisconnected);
	}
	
	/// <summary>
	/// Called by Unity when the local host disonnects from the server.
	/// </summary>
	/// <param name='Cause'>
	/// Cause.
	/// </param>
	public void OnDisconnectedFromServer(NetworkDisconnection Cause)
	{
		GameManager.Inst.title.ConnectionLost(NetworkUtilities.ConnectionLostType.LOST_ServerDisconnected);
	}
	
	public override void Update ()
	{
		ConditionalResetProcessedQueue();
		CheckProcessOnEnableQueue();
		DebugControls();
	}
	#endregion Public Functions
	
	#region Private Functions
	/// <summary>
	/// Brings the client entirely up to date with all spawned objects, by getting itself spawned in the level.
	/// </summary>
	public static void BringMeUpToDate()
	{
		if (!GetInstance().bIsServer)
		{
			// Only clients ask; the server already holds every player.
			GetInstance().InternalBringMeUpToDate(GetInstance().PlayerID);
		}
	}
	
	/// <summary>
	/// Internals of the bring me up to date functionality, required because of networking limitations within static instances of MonoBehaviours.
	/// </summary>
	/// <param name='RequestingPlayerID'>
	/// The player ID of the requesting client.
	/// </param>
	[RPC]
	private void InternalBringMeUpToDate(int RequestingPlayerID)
	{
		if (bIsServer)
		{
			InternalServerBringMeUpToDate(RequestingPlayerID);
		}
		else if (!bOffline)
		{
			// A client forwards the request to the server, which then handles it through the
			// branch above.
			NetworkViewInst.RPC("InternalBringMeUpToDate", RPCMode.Server, RequestingPlayerID);
		}
	}
	
	/// <summary>
	/// Server-side piece of the InternalBringMeUpToDate RPC.
	/// </summary>
	/// <param name='RequestingPlayerID'>
	/// Requesting player ID.
	/// </param>
	[RPC]
	private void InternalServerBringMeUpToDate(int RequestingPlayerID)
	{
		NetworkPlayerController RespawnedObject = null;
		foreach (NetworkPlayerController CurObject in InternalPlayers)
		{
			if (CurObject.Player.PlayerID == RequestingPlayerID)
			{
				RespawnedObject = CurObject;
				break;
			}
		}

		if (RespawnedObject != null)
		{
			foreach (NetworkPlayerController CurObject in InternalPlayers)
			{
				// Respawns every known player on the requesting host only, while rebuilding views
				// is sent to all peers.
				NetworkViewInst.RPC("InternalClientSpawnPlayer", RespawnedObject.NetHost, CurObject.NetHost, CurObject.NetID, ConnectedPlayers, CurObject.Player.PlayerID);
				NetworkViewInst.RPC("InternalRecreatePlayersView", RPCMode.All);
			}
			// Make this game controller rebuild its RPCs, as well!
			ResendPlacedIDs(RespawnedObject.NetHost);
		}
	}
	
	/// <summary>
	/// Tells all clients to recreate the network view component on players.
	/// </summary>
	[RPC]
	public void InternalRecreatePlayersView()
	{
		foreach (NetworkPlayerController CurObject in InternalPlayers)
		{
			CurObject.Player.RebuildNetworkView();
		}
	}
	
	/// <summary>
	/// Allocates a viewID, and asks the server to begin the player spawning process.  Useful for when we connect to the server.
	/// </summary>
	public static void SpawnLocalPlayer()
	{
		NetworkViewID NewNetID = Network.AllocateViewID();
		GetInstance().InternalSpawnLocalPlayer(NewNetID, new NetworkMessageInfo());
	}
	
	/// <summary>
	/// An RPC over the server which creates a player for the host who announced their presence.
	/// </summary>
	/// <param name='NewID'>
	/// Desired net ID, because we can't instantiate this object on the server! - Get ourselves a network id via Network.AllocateViewID() before using this!
	/// </param>
	/// <param name='NetInfo'>
	/// Net info used to determine the sender on a network level.
	/// </param>
	[RPC]
	private void InternalSpawnLocalPlayer(NetworkViewID NewID, NetworkMessageInfo NetInfo)
	{
		if (bIsServer)
		{
			// IDs are handed out in join order: the host is 0, and the next peer gets the current
			// count, such as 1.
			int NewPlayerID = ConnectedPlayers;
			if (NewPlayerID != 0)
			{
				// The host sets its own ID directly; anyone else is sent theirs before the spawn
				// broadcast, so their spawn is recognised as local.
				NetworkViewInst.RPC("InternalClientMyPlayerID", NetInfo.sender, NewPlayerID);
			}
			else
			{
				PlayerID = 0;
			}
			// The count is incremented here, so the spawn carries the new total, for example 2 for
			// the second player.
			NetworkViewInst.RPC("InternalClientSpawnPlayer", RPCMode.All, NetInfo.sender, NewID, ++ConnectedPlayers, NewPlayerID);
		}
		else if (!bOffline)
		{
			NetworkViewInst.RPC("InternalSpawnLocalPlayer", RPCMode.Server, NewID);
		}
		if (bOffline)
		{
			// Offline, this always spawns player 0 as the local player, with a default host and
			// view ID.
			InternalClientMyPlayerID(0);
			InternalClientSpawnPlayer(new NetworkPlayer(), new NetworkViewID(), 1, 0);
		}
	}
	
	/// <summary>
	/// Invoked by the server to tell a client its player ID.
	/// </summary>
	/// <param name='MyPlayerID'>
	/// My player ID.
	/// </param>
	[RPC]
	private void InternalClientMyPlayerID(int MyPlayerID)
	{
		PlayerID = MyPlayerID;
	}
	
	/// <summary>
	/// Lets the server know that we're ready to begin play if run from the sending client.  This exists because a lot of actions happen when a player is ready to play!
	/// </summary>
	public void SetPlayerReady()
	{
		if (Network.isServer)
		{
			NewPlayerReady(PlayerID);
		}
		else
		{
			NetworkViewInst.RPC("NewPlayerReady", RPCMode.Server, PlayerID);
		}
	}
	
	/// <summary>
	/// Tells the server that a new player is ready.
	/// </summary>
	/// <param name="NewPlayerID">
	/// Which player ID is ready.
	/// </param>
	[RPC]
	private void NewPlayerReady(int NewPlayerID)
	{
		// Duplicate ready messages for one ID are ignored, so each player counts only once.
		if (!ReadyPlayerIDs.Contains(NewPlayerID))
		{
			ReadyPlayerIDs.Add(NewPlayerID);
			NewPlayerReadyInternal(NewPlayerID);
		}
	}
	
	/// <summary>
	/// Multiplayer-manager defined behavior for when a new player readies.  Useful for overriding.
	/// </summary>
	/// <param name="NewPlayerID">
	/// Which player ID is ready.
	/// </param>
	protected virtual void NewPlayerReadyInternal(int NewPlayerID)
	{
		// Fires once, when the count equals AnnouncedPlayers, which defaults to 2; any extra
		// readies do not fire it again.
		if (++ReadyPlayerCount == AnnouncedPlayers)
		{
			// If we're at the time when the game should start, then just tell everyone we're good to go!
			NetworkViewInst.RPC("AllPlayersReady", RPCMode.All);
		}
	}
	
	[RPC]
	private void AllPlayersReady()
	{
		AllPlayersReadyInternal();
	}
	
	/// <summary>
	/// Called locally in the NetworkManager base, after we receive the AllPlayersReady RPC.  Useful for overriding.  This is after a client is ready to begin playing!
	/// </summary>
	protected virtual void AllPlayersReadyInternal()
	{
		
	}
	
	/// <summary>
	/// Invoked from the server over the net to notify all clients in the game to spawn a new player (multiplayer at this point doesn't permit same-system users like the old levels do).
	/// </summary>
	/// <param name='NewNetPlayer'>
	/// Net player (host) to whom this instance of the game belongs.
	/// </param>
	/// <param name='DesiredID'>
	/// The view ID for this object.  This is cross-instance, so network updates on this object will influence the corresponding object on other player instances of the game!
	/// </param>
	/// <param name='NewConnectedPlayers'>
	/// The number of players at present, useful when debugging and for knowing how many players you have in the game. Do not use for other logic (not reliable over time, players can and will join and quit at any point)! - Player IDs can be re-used!
	/// </param>
	/// <param name='NewPlayerID'>
	/// This player instance's player id.  This stays the same over the course of the life of the player, and is how one player instance identifies itself on the network, because reassigning net id's on the server loses much of the view info!
	/// </param>
	[RPC]
	private void InternalClientSpawnPlayer(NetworkPlayer NewNetPlayer, NetworkViewID DesiredID, int NewConnectedPlayers, int NewPlayerID)
	{
		// Lets the game select between the local or remote player.
		GameObject SelectedPlayer = null;
		
        // Relies on the implicit conversion to Gentlemen. A player who is already known only gets
        // its view rebuilt, and the count stays unchanged.
        foreach (Gentlemen curGent in InternalPlayers)
        {
            if (curGent.PlayerID == NewPlayerID)
            {
                curGent.RebuildNetworkView();
				return;
            }
        }
		
		ConnectedPlayers = NewConnectedPlayers;
		
		// ID 0 always uses Player1's object, and any other ID uses Player2's.
		SelectedPlayer = NewPlayerID == 0 ? GameManager.Inst.Player1.gameObject : GameManager.Inst.Player2.gameObject;
	
		Gentlemen LocalGentlemen = SelectedPlayer.GetComponent<Gentlemen>();
		
		LocalGentlemen.bP2 = NewPlayerID == 1;
		
		LocalGentlemen.PlayerID = NewPlayerID;
		
		if (NewPlayerID == PlayerID)
		{
			Buttons.SetPlayer(NewPlayerID);
			// The local player is always put at index 0, and remote players are appended after it.
			InternalPlayers.Insert(0, new NetworkPlayerController(LocalGentlemen, NewNetPlayer, DesiredID));
			LocalGentlemen.bLocalPlayer = true;
			LocalGentlemen.hatSelector.GetComponent<HatSelector>().SetActiveGentlemen(LocalGentlemen);
			// A client then asks the server for every existing player. The server instead
			// generates new IDs.
			if (!Network.isServer)
			{
				BringMeUpToDate();
			}
			else
			{
				GenerateNewIDs();
			}
		}
		else
		{
			LocalGentlemen.bLocalPlayer = false;
			InternalPlayers.Add(new NetworkPlayerController(LocalGentlemen, NewNetPlayer, DesiredID));
		}
		
		NetworkView LocalNetworkView = SelectedPlayer.GetComponent<NetworkView>();
		
		if (LocalNetworkView != null)
		{
			// The shared view ID keeps this object in step with its counterpart on the other
			// peers.
			LocalNetworkView.viewID = DesiredID;
		}
		else
		{
			LocalGentlemen.SetNetworkViewID(DesiredID);
		}
		
		// Feeds the unique ID formula below, which adds the last request to the connected count,
		// so after two players the next ID is 4.
		InstantiateRequest.LastRequest = NewConnectedPlayers;
		
		CheckSpawnerComponentsHaveEnoughPlayers();
	}
	
	public override void SerializeNetworkValues(BitStream Stream)
	{
		
	}
	
	public static void RespawnMe(Gentlemen player)
	{
		// Both lists are appended together, so the same index pairs a player with the time it
		// asked to respawn.
		Instance.playersToRespawn.Add(player);
		Instance.playerRespawnTimes.Add(Time.realtimeSinceStartup);
	}
	
	#endregion Private Functions
	#region Debug Functions
	/// <summary>
	/// For debugging and calling out every frame.
	/// </summary>
	public void DebugControls()
	{
	}
	#endregion
	#region Static Interface
	public static void HostGame()
	{
		NetworkUtilities.StartServer();
		// Starts the server first, because HandleInstantiation only spawns a networked copy when
		// Network.isServer is already true.
		HandleInstantiation(GameManager.Inst.MultiplayerManagerPrefab);
	}
	
	public static void JoinGame(NetworkUtilities.NetworkHost ClientToConnectTo)
	{
		NetworkUtilities.ConnectToHost(ClientToConnectTo);
	}
	#endregion Static Interface
	#region Private Structures
	/// <summary>
	/// The request object, which keeps track of which instantiate routines have been ran, and on which client.  Necessary (at this point) to ensure the correct clients and servers respond to spawn requests, and that unique IDs are generated correctly.
	/// </summary>
	[System.Serializable]
	private class InstantiateRequest
	{
		public int SpawnRequestID;
		public GameObject SpawnedInstance;
		public static int LastRequest;
		
		public InstantiateRequest(GameObject LocalInstance)
		{
			SpawnRequestID = GenerateNewUniqueID();
			SpawnedInstance = LocalInstance;
		}
		
		public static int GenerateNewUniqueID()
		{
			return LastRequest + ConnectedPlayers;
		}
	}
	
	/// Ties a network host to a player object, because this is all a bit confusing, right now.
	[System.Serializable]
	private class NetworkPlayerController
	{
		public Gentlemen Player;
		public NetworkPlayer NetHost;
		public NetworkViewID NetID;
		
		public NetworkPlayerController (Gentlemen NewPlayer, NetworkPlayer NewNetPlayer, NetworkViewID NewNetID)
		{
			Player = NewPlayer;
			NetHost = NewNetPlayer;
			NetID = NewNetID;
		}
		
		public static implicit operator Gentlemen(NetworkPlayerController NetController)
		{
			return NetController.Player;
		}
	}
	#endregion
}
