/*
 * Adds this game's layer to the MultiplayerManager base class, using Unity's legacy networking
 * RPCs. Init stores a static singleton in Instance, and
 * InternalCleanupAndDestroyMultiplayerManager clears it along with the static pause and character
 * state. Once all players are ready, RequestPlayerEquipment goes out to every peer and each peer
 * replies with its character index. ReceivedPlayerEquipment counts those replies, and when the
 * count reaches AnnouncedPlayers it calls HandleLevelTransition, which starts the game. Most
 * gameplay calls are wrappers that send a matching "…Internal" RPC, which then forwards to
 * GameManager.Inst. Other groups negotiate which side is the decider, sync menu choices, and run a
 * two-sided pause handshake on the static pause fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class DrinkMultiplayerManager : MultiplayerManager
{
    /// <summary>
    /// Set by SetLocalPlayerEquipment and sent to every peer in RequestPlayerEquipment. It is reset
    /// to 0 by cleanup and by InternalRematch.
    /// </summary>
    public static int LocalPlayerCharacterIndex;
    /// <summary>
    /// Counts ReceivedPlayerEquipment replies, including this peer's own reply.
    /// HandleLevelTransition runs when the count equals AnnouncedPlayers. InternalRematch resets it
    /// to 0.
    /// </summary>
    public int PlayerRegistered;
    /// <summary>
    /// Set when the other side's NotifyLevelLoadedInternal arrives. Nothing in this class clears
    /// it.
    /// </summary>
    public bool bRemoteSideIsLoaded;

    /// <summary>
    /// Pause state is static, so it outlives the instance. Cleanup resets all three fields.
    /// </summary>
    public static bool bNetworkPaused;
    public static bool bLocalReadyToUnpause;
    /// <summary>
    /// Counts the unpause requests still needed. On the server, InternalInitiatePause sets it to 2,
    /// and each InternalRequestUnPause lowers it by one.
    /// </summary>
    public static int ReadyToUnpause;
    
    private static DrinkMultiplayerManager Instance = null;

    /// <summary>
    /// Does nothing when no manager exists. Otherwise it runs the override below, which also clears
    /// Instance.
    /// </summary>
    public static void CleanupAndDestroyMultiplayerManager()
    {
        DrinkMultiplayerManager TheInstance = GetInstance();
        if ( TheInstance != null )
        {
            TheInstance.InternalCleanupAndDestroyMultiplayerManager();
        }

    }

    /// <summary>
    /// The base cleanup runs first, and then the statics are reset. Clearing Instance lets the next
    /// Awake call Init again.
    /// </summary>
    protected override void InternalCleanupAndDestroyMultiplayerManager()
    {
        base.InternalCleanupAndDestroyMultiplayerManager();

        bNetworkPaused = false;
        bLocalReadyToUnpause = false;
        ReadyToUnpause = 0;
        LocalPlayerCharacterIndex = 0;
        Instance = null;
    }

    public static bool HasInstance( )
    {
        return Instance != null;
    }
    
    public static DrinkMultiplayerManager GetInstance()
    {
        return Instance;
    }
    
    public override void Init()
    {
        base.Init();
        // Init runs the base setup before it publishes the singleton.
        Instance = this;
    }
    
    public override void Awake()
    {
        // Init runs only if no instance is registered, so a second manager's Awake keeps Instance
        // pointing at the first one.
        if (Instance == null)
            Init();

        base.Awake();

        // Starts the decider negotiation. Only a client actually sends, so on the server this call
        // does nothing.
        SendWasHostLast( GameManager.Inst.bIsLocalTheDecider );
    }

    public static void HandleInstantiation( GameObject MultiplayerManagerPrefab, bool bForce = false )
    {
        MultiplayerManager.HandleInstantiation( MultiplayerManagerPrefab, bForce );
    }

    public static void HostGame()
    {
        MultiplayerManager.HostGame();
    }

    public static void JoinGame(NetworkUtilities.NetworkHost ClientToConnectTo)
    {
        MultiplayerManager.JoinGame( ClientToConnectTo );
    }

    public override void HandleLevelTransition()
    {
        base.HandleLevelTransition();

        // Runs after the base transition. It is reached from ReceivedPlayerEquipment once every
        // player's character is known.
        GameManager.Inst.TriggerStartGame();
    }

    protected override void AllPlayersReadyInternal()
    {
        //Drink has to get this information to set up the two sides of the game. 
        // Then, it calls HandleLevelTransition to actually start the game.
        NetworkViewInst.RPC( "RequestPlayerEquipment", RPCMode.All );
    }

    public static void SetLocalPlayerEquipment( int CharacterIndex )
    {
        LocalPlayerCharacterIndex = CharacterIndex;
    }

    /// <summary>
    /// Runs on every peer because it is broadcast with RPCMode.All. Each peer answers all peers
    /// with its own character and PlayerID, so each peer also receives its own reply.
    /// </summary>
    [RPC] public void RequestPlayerEquipment()
    {
        NetworkViewInst.RPC( "ReceivedPlayerEquipment", RPCMode.All, LocalPlayerCharacterIndex, PlayerID );
    }

    /// <summary>
    /// Stores a peer's character under the local player slot. On a client, index 0 maps to slot 1,
    /// and any other index maps to slot 0. For example, a client receiving (3, 0) sets
    /// GetPlayer(1).character to 3.
    /// </summary>
    [RPC] public void ReceivedPlayerEquipment( int CharacterIndex, int PlayerIndex)
    {
        int RemotePlayerID = PlayerIndex;
        if (Network.isClient)
        {
            RemotePlayerID = ( RemotePlayerID == 0 ? 1 : 0 );
        }
        GetPlayer(RemotePlayerID).character = (eCharacter)CharacterIndex;
        PlayerRegistered++;
        //Don't want to trigger excessive calls to this level transition handling if
        // EveryoneIsReady() gets called more than once.
        if (PlayerRegistered == AnnouncedPlayers)
        {
            // Equality rather than >= means a reply arriving after the count is reached does not
            // start the game again. With AnnouncedPlayers at 2, only the second reply triggers the
            // transition.
            HandleLevelTransition();
        }
    }

    /// <summary>
    /// A guaranteed notice is buffered, so peers that connect later still receive it. Otherwise
    /// only peers already connected receive it.
    /// </summary>
    public void NotifyLevelLoaded( bool bGuaranteed = false )
    {
        QueueRPCRequest(
            this,
            "NotifyLevelLoadedInternal",
            bGuaranteed ? RPCMode.OthersBuffered : RPCMode.Others,
            -1.0f, true );
    }

    /// <summary>
    /// Runs on the remote side and only raises bRemoteSideIsLoaded.
    /// </summary>
    [RPC] public void NotifyLevelLoadedInternal(bool bLoaded)
    {
        Debug.Log("Notify Level Loaded");
        bRemoteSideIsLoaded = true;
    }
    
    /// <summary>
    /// Only the server sends. RPCMode.All runs the spawn on the server and on the clients, so all
    /// sides use the same y. On a client or offline, nothing spawns here.
    /// </summary>
    public void SpawnBird(float y)
    {
        if (Network.isServer)
        {
            QueueRPCRequest( this, "SpawnBirdInternal", RPCMode.All, -1.0f, y );
        }
    }

    [RPC] public void SpawnBirdInternal( float y )
    {
        GameManager.Inst.SpawnBirdInternal(y);
    }

    [RPC] public void SpawnWaveBirdInternal(float y)
    {
        GameManager.Inst.SpawnWaveBirdInternal(y);
    }

    public void SpawnWaveBird(float y)
    {
        if ( Network.isServer )
        {
            QueueRPCRequest( this, "SpawnWaveBirdInternal", RPCMode.All, -1.0f, y );
        }
    }
    
    [RPC] public void SpawnHawkInternal(float y)
    {
        GameManager.Inst.SpawnHawkInternal(y);
    }
    public void SpawnHawk(float y)
    {
        if (Network.isServer)
        {
            QueueRPCRequest( this, "SpawnHawkInternal", RPCMode.All, -1.0f, y );
        }
    }

    /// <summary>
    /// Server-only broadcast, so every side caches the same luggage position the server chose.
    /// </summary>
    public void CacheLuggagePos(int CarriageID, int LuggageIndex, Vector3 LuggagePosition)
    {
        if ( Network.isServer )
        {
            QueueRPCRequest( this, "CacheLuggagePosInternal", RPCMode.All, -1.0f,
                             CarriageID, LuggageIndex, LuggagePosition );
        }
    }
    
    [RPC] public void CacheLuggagePosInternal( int CarriageID, int LuggageIndex, Vector3 LuggagePosition )
    {
        GameManager.Inst.CacheLuggagePos( CarriageID, LuggageIndex, LuggagePosition );
    }

    /// <summary>
    /// Server-only broadcast of the carriage ID and luggage count, which all sides pass to
    /// GameManager.
    /// </summary>
    public void SpawnCarriage(int CarriageID, int NumLuggage)
    {
        if ( Network.isServer )
        {
            QueueRPCRequest( this, "SpawnCarriageInternal", RPCMode.All, -1.0f,
                             CarriageID, NumLuggage );
        }
    }
    
    [RPC] public void SpawnCarriageInternal( int CarriageID, int NumLuggage )
    {
        GameManager.Inst.SpawnCarriageInternal( CarriageID, NumLuggage );
    }

    public void SpawnBartender(float RandomX)
    {
        if ( Network.isServer )
        {
            QueueRPCRequest( this, "SpawnBartenderInternal", RPCMode.All, -1.0f, RandomX );
        }
    }

    public void SpawnBartenderInternal(float RandomX)
    {
        GameManager.Inst.SpawnBartenderInternal( RandomX );
    }

    /// <summary>
    /// Clients ignore this call. A server broadcasts the new x to all sides. With no network at
    /// all, the change is applied locally only.
    /// </summary>
    public void SetBeerPosition(float NewX)
    {
        if ( !Network.isClient )
        {
            if ( Network.isServer )
            {
                QueueRPCRequest( this, "SetBeerPositionInternal", RPCMode.All, -1.0f, NewX );
            }
            else
            {
                SetBeerPositionInternal( NewX );
            }
        }
    }

    [RPC] public void SetBeerPositionInternal(float NewX)
    {
        GameManager.Inst.SetBeerPositionInternal( NewX );
    }

    /// <summary>
    /// A server broadcasts the throw to all sides. A client or an offline game applies it only
    /// locally.
    /// </summary>
    public void ThrowBottle(Vector3 pos)
    {
        if ( Network.isServer )
        {
            QueueRPCRequest( this, "ThrowBottleInternal", RPCMode.All, -1.0f, pos );
        }
        else
        {
            ThrowBottleInternal( pos );
        }
    }

    [RPC] public void ThrowBottleInternal(Vector3 pos)
    {
        GameManager.Inst.ThrowBottleInternal( pos );
    }

    /// <summary>
    /// Same split as ThrowBottle: a server broadcasts, and anyone else runs only the local call.
    /// </summary>
    public void ThrowBoomerang(float dir, Vector3 pos)
    {
        if ( Network.isServer )
        {
            QueueRPCRequest( this, "ThrowBoomerangInternal", RPCMode.All, -1.0f, dir, pos );
        }
        else
        {
            ThrowBoomerangInternal( dir, pos );
        }
    }

    /// <summary>
    /// Only pos is forwarded to GameManager.
    /// </summary>
    [RPC] public void ThrowBoomerangInternal(float dir,Vector3 pos)
    {
        GameManager.Inst.ThrowBoomerangInternal( pos );
    }

    /// <summary>
    /// Server-only broadcast. A client or an offline call spawns nothing.
    /// </summary>
    public void SpawnDart(float direction, Vector3 Position)
    {
        if ( Network.isServer )
        {
            QueueRPCRequest( this, "SpawnDartInternal", RPCMode.All, -1.0f, direction, Position );
        }
    }

    [RPC] public void SpawnDartInternal(float Direction, Vector3 Position)
    {
        GameManager.Inst.SpawnDartInternal( Direction, Position );
    }
    
    /// <summary>
    /// A server broadcasts with a 0.0f argument. A client or an offline game spawns the hat only
    /// locally.
    /// </summary>
    public void SpawnSkyHat()
    {
        if ( Network.isServer )
        {
            QueueRPCRequest( this, "SpawnSkyHatInternal", RPCMode.All, -1.0f, 0.0f );
        }
        else
        {
            SpawnSkyHatInternal( 0.0f );
        }
    }

    [RPC] public void SpawnSkyHatInternal( float DummyValue = 0.0f )
    {
        GameManager.Inst.SpawnSkyHatInternal();
    }

    /// <summary>
    /// A server broadcasts the direction and height. Otherwise the position is set only locally.
    /// </summary>
    public void SetBubblePosition(float direction, float y)
    {
        if ( Network.isServer )
        {
            QueueRPCRequest( this, "SetBubblePositionInternal", RPCMode.All, -1.0f, direction, y );
        }
        else
        {
            SetBubblePositionInternal( direction, y );
        }
    }

    [RPC] public void SetBubblePositionInternal(float direction,float y)
    {
        GameManager.Inst.SetBubblePosition( direction, y );
    }

    /// <summary>
    /// Unlike the spawn wrappers, a client also broadcasts here, so any networked side can start a
    /// fall for all peers. Offline, the fall starts directly.
    /// </summary>
    public void StartFall(int ItemIndex)
    {
        if ( Network.isServer || Network.isClient )
        {
            QueueRPCRequest( this, "StartFallInternal", RPCMode.All, -1.0f, ItemIndex );
        }
        else
        {
            StartFallInternal( ItemIndex );
        }
    }

    [RPC] public void StartFallInternal(int ItemIndex)
    {
        GameManager.Inst.StartFallWithIndex( ItemIndex );
    }
    
    /// <summary>
    /// Same routing as StartFall, for the secondary fall.
    /// </summary>
    public void StartFallSecondary(int ItemIndex)
    {
        if ( Network.isServer || Network.isClient )
        {
            QueueRPCRequest( this, "StartFallSecondaryInternal", RPCMode.All, -1.0f, ItemIndex );
        }
        else
        {
            StartFallSecondaryInternal( ItemIndex );
        }
    }

    [RPC] public void StartFallSecondaryInternal(int ItemIndex)
    {
        GameManager.Inst.StartFallSecondaryWithIndex( ItemIndex );
    }
    
    /// <summary>
    /// Same routing as StartFall, for the third fall.
    /// </summary>
    public void StartFallThird(int ItemIndex)
    {
        if ( Network.isServer || Network.isClient )
        {
            QueueRPCRequest( this, "StartFallThirdInternal", RPCMode.All, -1.0f, ItemIndex );
        }
        else
        {
            StartFallThirdInternal( ItemIndex );
        }
    }

    [RPC] public void StartFallThirdInternal(int ItemIndex)
    {
        GameManager.Inst.StartFallThirdWithIndex( ItemIndex );
    }
    
    /// <summary>
    /// Only a client reports its last decider flag, and it reports it to the server. The server
    /// decides for both sides in InternalSendWasHostLast.
    /// </summary>
    public void SendWasHostLast(bool bWasHostLast)
    {
        if (Network.isClient)
        {
            //I'm a client.
            networkView.RPC("InternalSendWasHostLast", RPCMode.Server, bWasHostLast);
        }
    }

    [RPC]
    protected void InternalSendWasHostLast(bool bWasHostLast)
    {
        // Runs on the server. When both flags match, a coin flip picks the decider.
        // Random.Range(0, 100) yields 0–99, so values under 50 give even odds, and the other side
        // always gets the opposite result.
        if (bWasHostLast == GameManager.Inst.bIsLocalTheDecider) //I'm decided to be the same state. Need to figure out who's really going to get to make the decision.
        {
            //Coin flip
            bool bLocalShouldBeDecider = (UnityEngine.Random.Range(0, 100) < 50);
            networkView.RPC("InternalSetWasHostLast", RPCMode.Others, !bLocalShouldBeDecider);
            InternalSetWasHostLast(bLocalShouldBeDecider);
        }
        else if (bWasHostLast && !GameManager.Inst.bIsLocalTheDecider)
        {
            networkView.RPC("InternalSetWasHostLast", RPCMode.Others, false);
            InternalSetWasHostLast(true);
        }
        else if (!bWasHostLast && GameManager.Inst.bIsLocalTheDecider)
        {
            networkView.RPC("InternalSetWasHostLast", RPCMode.Others, true);
            InternalSetWasHostLast(false);
        }
        
    }

    [RPC]
    protected void InternalSetWasHostLast(bool bShouldBeHost)
    {
        // Runs on both sides, once locally on the server and once through the RPC on the client.
        GameManager.Inst.UpdateShouldBeTheDecider(bShouldBeHost);
    }

    public void UpdateLevelIndex(int NewLevelIndex)
    {
        
        // Only the decider pushes the level choice, so the other side follows it. The null check
        // skips sending when no network view exists.
        if (GameManager.Inst.bIsLocalTheDecider && networkView != null)
        {
            //I'm the authoritative version of the game.
            networkView.RPC("InternalUpdateLevelIndex", RPCMode.Others, NewLevelIndex);
        }
    }

    [RPC]
    protected void InternalUpdateLevelIndex(int NewLevelIndex)
    {
        // Guards against arriving before or after GameManager exists.
        if (GameManager.Inst != null)
        {
            GameManager.Inst.ClientUpdateLevelIndex(NewLevelIndex);
        }
    }

    public void UpdateModeIndex(int NewModeIndex)
    {
        // Same decider-only push as UpdateLevelIndex, for the mode index.
        if (GameManager.Inst.bIsLocalTheDecider && networkView != null)
        {
            //I'm the authoritative version of the game.
            networkView.RPC("InternalUpdateModeIndex", RPCMode.Others, NewModeIndex);
        }
    }

    [RPC]
    protected void InternalUpdateModeIndex(int NewModeIndex)
    {
        if (GameManager.Inst != null)
        {
            GameManager.Inst.ClientUpdateModeIndex(NewModeIndex);
        }
    }

    public void UpdateHatIndex(int NewHatIndex)
    {
        // Same decider-only push, for the hat index.
        if (GameManager.Inst.bIsLocalTheDecider && networkView != null)
        {
            networkView.RPC("InternalUpdateHatIndex", RPCMode.Others, NewHatIndex);
        }
    }

    [RPC] 
    protected void InternalUpdateHatIndex(int NewHatIndex)
    {
        if (GameManager.Inst != null)
        {
            GameManager.Inst.ClientUpdateHatIndex(NewHatIndex);
        }
    }

    /// <summary>
    /// Either side sends its character choice, with no decider check. The receiver shows it on
    /// characterSelect2.
    /// </summary>
    public void UpdateCharacterSelect(int NewCharIndex)
    {
        if (networkView != null)
        {
            networkView.RPC("InternalUpdateCharacterSelect", RPCMode.Others, NewCharIndex);
        }
    }

    [RPC]
    protected void InternalUpdateCharacterSelect(int NewCharIndex)
    {
        if (SettingsSF.GetInstance() != null)
        {
            SettingsSF.GetInstance().characterSelect2.ChangeCharacter(NewCharIndex);
        }
    }

    /// <summary>
    /// Tells the other side that a choice was confirmed, which shows on its characterSelect2.
    /// </summary>
    public void ConfirmCharacterSelection()
    {
        if (networkView != null)
        {
            networkView.RPC("InternalConfirmCharacterSelection", RPCMode.Others);
        }
    }

    [RPC]
    protected void InternalConfirmCharacterSelection()
    {
        if (SettingsSF.GetInstance() != null)
        {
            SettingsSF.GetInstance().characterSelect2.ShowSelectionMade();
        }
    }

    public void InitiatePause()
    {
        // A networked game tells the other side first. Every side then pauses locally on the next
        // line, including offline.
        if ( Network.isServer || Network.isClient )
        {
            int dummy = 0;
            QueueRPCRequest( this, "InternalInitiatePause", RPCMode.Others, -1.0f, dummy );
        }
        
        InternalInitiatePause(0);
    }
    
    /// <summary>
    /// Clears bLocalReadyToUnpause so each side can request an unpause once per pause. Only the
    /// server arms the counter, with 2, which means both sides must ask.
    /// </summary>
    [RPC] public void InternalInitiatePause(int Dummy)
    {
        bNetworkPaused = true;
        bLocalReadyToUnpause = false;
        
        if ( Network.isServer )
        {
            ReadyToUnpause = 2;
        }
    }

    public void RequestUnPause()
    {
        // This guard makes repeated calls count only once until the next pause.
        if ( !bLocalReadyToUnpause )
        {
            if ( Network.isClient )
            {
                int dummy = 0;
                QueueRPCRequest( this, "InternalRequestUnPause", RPCMode.Server, -1.0f, dummy );
            }
            else
            {
                // The server and offline games pass 1 here. A client's RPC arrives at the server
                // with 0, and UnPauseNetwork later uses that difference.
                InternalRequestUnPause( 1 );
            }
            
            bLocalReadyToUnpause = true;
        }
    }

    /// <summary>
    /// Trace with the counter at 2: the server's request brings it to 1, and the client's request
    /// brings it to 0. The server then sends UnPauseNetwork(0) to the client and calls it locally
    /// with the Dummy of whichever request came last. Offline, the counter is not armed, so it
    /// drops to 0 or below on the first call.
    /// </summary>
    [RPC] public void InternalRequestUnPause(int Dummy)
    {
        ReadyToUnpause--;
        Debug.LogError( "In requestunpause " + ReadyToUnpause );
        if ( ReadyToUnpause <= 0 )
        {
            if ( Network.isServer || !Network.isClient )
            {
                Debug.LogError( "We're ready requestunpause " + ReadyToUnpause );
                if ( Network.isServer )
                {
                    QueueRPCRequest( this, "UnPauseNetwork", RPCMode.Others, -1.0f, 0 );
                }
            
                UnPauseNetwork(Dummy);
            }
        }
    }
    
    /// <summary>
    /// Clients always resume the game. On the server, PauseGameInternal runs only when Dummy is 0,
    /// meaning the client's request was the last one. When the server's own request came last, only
    /// bNetworkPaused is cleared.
    /// </summary>
    [RPC] public void UnPauseNetwork(int Dummy)
    {
        Debug.LogError( "And actually unpausing." );
        bNetworkPaused = false;
        if( !Network.isServer || Dummy == 0 )
        {
            if (GameManager.Inst != null)
            {
                GameManager.Inst.PauseGameInternal(false);
            }
        }
    }

    /// <summary>
    /// A server tells the clients and a client tells the server. The local reset then runs on the
    /// calling side as well.
    /// </summary>
    public void Rematch()
    {
        if ( Network.isServer )
        {
            int dummy = 0;
            QueueRPCRequest( this, "InternalRematch", RPCMode.Others, -1.0f, dummy );
        }
        else
        {
            int dummy = 0;
            QueueRPCRequest( this, "InternalRematch", RPCMode.Server, -1.0f, dummy );
        }

        InternalRematch(0);
    }

    /// <summary>
    /// Shows the multiplayer screen again and clears the ready state and equipment counts, so the
    /// next AllPlayersReady handshake starts from zero.
    /// </summary>
    [RPC] public void InternalRematch(int Dummy)
    {
        if ( GameManager.Inst != null && GameManager.Inst.title != null )
        {
            GameManager.Inst.title.ReshowMultiScreen();
        }

        ReadyToUnpause = 0;
        LocalPlayerCharacterIndex = 0;
        if ( GetInstance() != null )
        {
            GetInstance().ReadyPlayerCount = 0;
            GetInstance().PlayerRegistered = 0;
            GetInstance().ReadyPlayerIDs = new List<int>();
        }
    }
}
