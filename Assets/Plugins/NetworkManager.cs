/*
 * Keeps a registry of networked game objects and hands each one a NetworkViewID. TrackGameObject
 * gives a flagged component a local counter ID and puts its record in NewNetObjects. On the
 * server, GenerateNewIDs allocates a view ID for each waiting record and broadcasts it through the
 * GeneratedID RPC. On every peer, that RPC applies the ID and moves the record into AllNetObjects.
 * Spawner components registered while no manager exists wait in a static queue until EmptyQueued
 * runs. All lists and the counter are static and shared, and the cleanup method resets them.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class NetworkManager : NetworkedComponent
{
	/// <summary>
	/// Record made by TrackGameObject: the counter ID that GeneratedID matches on, the component,
	/// object and view it refers to, and whether the object was active in the hierarchy and the
	/// component enabled at tracking time.
	/// </summary>
	public class GameObjectNetworkState
	{
		public int NetManagerID;
		public GameObject OriginalGameObject;
		public NetworkedComponent NetComponent;
		public NetworkView NetView;
		public bool bActive;
		public bool bEnabled;
	}

	protected static NetworkManager NetworkManagerInst = null;
	public static List<NetworkedSpawnerComponent> QueuedSpawnerComponents = new List<NetworkedSpawnerComponent>();
	public static List< GameObjectNetworkState > NewNetObjects = new List<GameObjectNetworkState>();
	/// <summary>
	/// Counter IDs the server has already broadcast but not yet seen applied. Without it, each call
	/// to GenerateNewIDs would allocate a second view ID for an object still waiting in
	/// NewNetObjects. GeneratedID removes an entry on the server once it has been applied.
	/// </summary>
	public static List<int> SentNewNetObjects = new List<int>();
	public static List< GameObjectNetworkState > AllNetObjects = new List<GameObjectNetworkState>();

	/// <summary>
	/// Pre-incremented before use, so the first tracked object gets 1 and a tracked object never
	/// has 0.
	/// </summary>
	protected static int LastManagerID = 0;

	public static bool bTimeSyncDone = false;

	public List<NetworkedSpawnerComponent> SpawnerComponents = new List<NetworkedSpawnerComponent>();
	protected int ClientsReportedBack = 0;
	protected int RequestsFilled = 0;

	public virtual void Init()
	{
		this.NetworkViewInst = this.networkView;
	}

	public override void Awake()
	{
		// Init runs only when NetworkViewInst is still unset, so a value set earlier is kept, and
		// it runs before base.Awake.
		if( this.NetworkViewInst == null )
		{
			Init();
		}
		
		base.Awake();
	}

	public static void CleanupAndDestroyMultiplayerManager()
	{
		if( NetworkManagerInst != null )
		{
			NetworkManagerInst.InternalCleanupAndDestroyMultiplayerManager();
		}
	}

	protected virtual void InternalCleanupAndDestroyMultiplayerManager()
	{
		// Only records in AllNetObjects lose their NetworkView component and have their component
		// reset; records still in NewNetObjects are only dropped when the lists are cleared.
		for( int i = 0; i < AllNetObjects.Count; i++ )
		{
			NetworkView NetView = AllNetObjects[i].OriginalGameObject.GetComponent<NetworkView>();
			if( NetView != null )
			{
				GameObject.Destroy( NetView );
			}
			NetworkedComponent NetComponent = AllNetObjects[i].OriginalGameObject.GetComponent<NetworkedComponent>();
			if( NetComponent != null )
			{
				NetComponent.ResetState();
			}
		}

		LastManagerID = 0;
		QueuedSpawnerComponents.Clear();
		NewNetObjects.Clear();
		SentNewNetObjects.Clear();
		AllNetObjects.Clear();
		bTimeSyncDone = false;

		NetworkManagerInst = null;
		NetworkUtilities.StopServer();
		NetworkUtilities.CleanupGlobalState();
	}

	public static GameObjectNetworkState TrackGameObject( NetworkedComponent NetComponent )
	{
		if( NetComponent.bNetManagerTracked == true )
		{
			GameObjectNetworkState NewState = new GameObjectNetworkState();
			NewState.NetComponent = NetComponent;
			NewState.OriginalGameObject = NetComponent.gameObject;
			NewState.NetView = NetComponent.networkView;
			NewState.bActive = NetComponent.gameObject.activeInHierarchy;
			NewState.bEnabled = NetComponent.enabled;
			// Peers look the object up by this value when GeneratedID arrives, so it resolves to
			// the same object only where peers track objects in the same order.
			NewState.NetManagerID = ++LastManagerID;
			NetComponent.GameObjectNetState = NewState;
			NewNetObjects.Add( NewState );
			GenerateNewIDsIfActive();

			return NewState;
		}

		return null;
	}

	public static void GenerateNewIDsIfActive()
	{
		if( GetNetworkManager() != null )
		{
			GetNetworkManager().GenerateNewIDs();
		}
	}

	public void GenerateNewIDs()
	{
		if( Network.isServer )
		{
			for( int i = 0; i < NewNetObjects.Count; i++ )
			{
				if( SentNewNetObjects.Contains( NewNetObjects[i].NetManagerID ) == false )
				{
					SentNewNetObjects.Add( NewNetObjects[i].NetManagerID );

					NetworkViewID NewID = Network.AllocateViewID();

					// Sent with RPCMode.All, so the server's own GeneratedID also runs and moves
					// the record into AllNetObjects.
					networkView.RPC( "GeneratedID", RPCMode.All, NewID, NewNetObjects[i].NetManagerID );
				}
			}
		}
	}

	public void ResendPlacedIDs( NetworkPlayer ToPlayer )
	{
		if( Network.isServer )
		{
			for( int i = 0; i < AllNetObjects.Count; i++ )
			{
				// Every placed object goes out to all connections again with its current view ID;
				// the reply lands in the AllNetObjects branch of GeneratedID.
				if( AllNetObjects[i].NetManagerID != 0 )
				{
					networkView.RPC( "GeneratedID", RPCMode.All, AllNetObjects[i].NetView.viewID, AllNetObjects[i].NetManagerID );
				}
			}
		}
	}

	[RPC]
	public void GeneratedID( NetworkViewID NewID, int Index )
	{
		bool bFoundIt = false;
		// The loop breaks right after Remove, so the enumerator is never advanced over the changed
		// list.
		foreach( GameObjectNetworkState State in NewNetObjects )
		{
			if( State.NetManagerID == Index )
			{
				State.NetComponent.SetNetworkViewID( NewID );
				AllNetObjects.Add( State );
				NewNetObjects.Remove( State );

				if( Network.isServer )
				{
					SentNewNetObjects.Remove( State.NetManagerID );
				}			

				bFoundIt = true;
				break;
			}
		}

		// No waiting record matched, so this is a resend for an object already placed, and the ID
		// is applied again in place.
		if( bFoundIt == false )
		{
			foreach( GameObjectNetworkState State in AllNetObjects )
			{
				if( State.NetManagerID == Index )
				{
					State.NetComponent.SetNetworkViewID( NewID );
					break;
				}
			}
		}
	}

	public static void AddSpawnerComponent( NetworkedSpawnerComponent NewSpawner )
	{
		// With no manager yet the spawner waits in the static queue; EmptyQueued later copies the
		// queue into SpawnerComponents.
		if( GetNetworkManager() == null )
		{
			QueuedSpawnerComponents.Add( NewSpawner );
		}
		else
		{
			GetNetworkManager().InternalAddSpawnerComponent( NewSpawner );
		}
	}

	private void InternalAddSpawnerComponent( NetworkedSpawnerComponent NewSpawner )
	{
		SpawnerComponents.Add( NewSpawner );
	}

	public void CheckSpawnerComponentsHaveEnoughPlayers()
	{
		foreach( NetworkedSpawnerComponent Spawner in SpawnerComponents )
		{
			Spawner.CheckEnoughPlayers();
		}
	}

	public static NetworkManager GetNetworkManager()
	{
		return NetworkManagerInst;
	}

	public void EmptyQueued()
	{
		foreach( NetworkedSpawnerComponent NewSpawner in QueuedSpawnerComponents )
		{
			SpawnerComponents.Add( NewSpawner );
		}
		CheckSpawnerComponentsHaveEnoughPlayers();
	}

	public virtual int GetPlayerCount()
	{
		return 0;
	}

	public static void TimeSyncDone()
	{
		bTimeSyncDone = true;
		NetworkUtilities.bNetworkTimeIsReady = true;
	}

	public void CheckTimeSyncDone()
	{
		// Runs on each UpdateNetworkTime call. It stops time sync here and on every other peer,
		// and keeps firing for as long as TimeSync.bKeepSyncing stays true.
		if( bTimeSyncDone && TimeSync.bKeepSyncing == true )
		{
			InternalTimeSyncDone();
			networkView.RPC( "InternalTimeSyncDone", RPCMode.Others );
		}
	}

	[RPC]
	public void InternalTimeSyncDone()
	{
		TimeSync.Stop( false );
	}
}
