/*
 * Drives one hat-carrying character that moves sideways, keeps a stack of hats following it, and
 * lets the player pick a hat in the stack and make it jump. Input arrives from InputManager keys
 * each frame and from TouchManager drags through the GetDrag callback. Selection, jumps, hat gains
 * and knocks go out as RPCs through Unity's legacy networking, and SerializeNetworkValues carries
 * position and movement flags. Hats move between three lists: hats (the stack, index 0 at the
 * bottom), fallingHats (knocked off) and queuedHats (inactive objects reused on the next gain).
 * LocalUpdate runs the owner's input, RemoteUpdate interpolates other copies, FixedUpdate makes
 * each hat trail the one below, and LateUpdate turns a short touch into a speed boost.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Each value is mapped to animation names by the switches in Update and AddHatInternal, so a new
/// value needs a case in each; AddHatInternal logs an error for an unmapped one.
/// </summary>
public enum eCharacter {
    Max,
    Barnabas,
    Gunn,
    Penny,
    Clements,
    Watson,
    Octodad,
    Rami,
    King1,
    King2,
    King3,
    King4,
    King5
};

/// <summary>
/// One character and its hat stack; the same component serves as the local player, an AI opponent
/// or a remote copy, chosen by bLocalPlayer, bAI and the base class's bLocalUpdate.
/// </summary>
public class Gentlemen : Entity {
    public bool bAI;
    public int AILevel;

	/// <summary>
	/// Base sideways speed; MoveSpeed adds bonusMoveSpeed and scales the sum by the level's
	/// widthScale.
	/// </summary>
	public float moveSpeed;
    public float powerupMoveSpeed;
    /// <summary>
    /// Temporary extra speed, set to bonusMoveSpeedMax by SetBonusMoveSpeed and lowered by
    /// bonusMoveSpeedDegrade on every physics step until it reaches zero.
    /// </summary>
    public float bonusMoveSpeed;
    public float bonusMoveSpeedMax;
    public float bonusMoveSpeedDegrade;
    /// <summary>
    /// Movement flags received from the other side in SerializeNetworkValues; the control routines
    /// treat them like held keys.
    /// </summary>
    private bool bMovingRight;
    private bool bMovingLeft;
    /// <summary>
    /// Set whenever this copy moved itself this frame, cleared at the start of each control
    /// routine, and written to the stream for the other side's bMovingLeft and bMovingRight.
    /// </summary>
    private bool bLocalPlayerMovingLeft;
    private bool bLocalPlayerMovingRight;
    /// <summary>
    /// When set, the next stream read takes the base class's full read and runs RemoteUpdate at
    /// once instead of the light position read.
    /// </summary>
    private bool bQueuedFullSync;
    
    /// <summary>
    /// Counted down by RemoteUpdate; saved and restored around the extra RemoteUpdate of a full
    /// sync.
    /// </summary>
    private float TimeTillNextSync;
	
	public eCharacter character;
	/// <summary>
	/// Picks Player2Controls over Player1Controls and the blue selection colour over the red one.
	/// </summary>
	public bool bP2;
	public int PlayerID = -1;
	public bool bLocalPlayer = true;
    /// <summary>
    /// Set by Lose; while set LocalUpdate returns early. Cleared again only in OnEnable.
    /// </summary>
    private bool bBlockInput = false;


    /// <summary>
    /// Flipped by the move methods; tilts and spaces the hats differently in fancy levels and picks
    /// the direction TouchBoosting keeps pushing.
    /// </summary>
    private bool bFacingRight = true;

	public float jumpHeight;
    public float powerupJumpHeight;
	/// <summary>
	/// Index into hats of the selected hat, or -1 when none is selected.
	/// </summary>
	public int currentHat = -1;

	/// <summary>
	/// Gain of the follow motion in FixedUpdate; the bottom hat uses twice this value.
	/// </summary>
	public float hatSpeed;
	public float hatTime;
	public float hatAngleDelta;

	public float hatYOffset;

	public float hatXOffset;
	public float hatBaseXOffset;

	public float hatMovingXOffset;
	public float hatMovingAngle;
    /// <summary>
    /// AddHat accepts at most one gain per 0.2 s of game time; lastHatGain starts far in the past
    /// so the first gain always passes.
    /// </summary>
    private float hatGainDelay = 0.2f;
    private float lastHatGain = -100.0f;

	/// <summary>
	/// Force and torque applied to a knocked hat, signed by the knock direction.
	/// </summary>
	public float knockSpeed;
	public float knockTorque;
	
	/// <summary>
	/// The hat that jumped last; P1Jump and P2Jump ignore a second jump while the same hat is
	/// selected. Cleared once the stack is empty.
	/// </summary>
	public GameObject lastHatJumped;
	
	public GameObject hatPrefab;
	public GameObject hatParent;
	
	/// <summary>
	/// Stacked hats in order from the bottom; activeHats is kept equal to its count by
	/// AddHatInternal and KnockHatInternal.
	/// </summary>
	public List<GameObject> hats;
	public List<GameObject> fallingHats;
	/// <summary>
	/// Pool of inactive hat objects; AddHatInternal takes from it before instantiating hatPrefab.
	/// </summary>
	public List<GameObject> queuedHats;
	
	public int activeHats = 0;
	
	/// <summary>
	/// Stack cap in fancy and in simple levels; gains past the cap still score but add no hat.
	/// </summary>
	public int maxFancyHats = 16;
	public int maxSimpleHats = 16;

    public Vector3 lastHatKnockedPos;

    /// <summary>
    /// Spacing factor for upper hats, copied from the current hat info on the first Update after
    /// enabling; it is zero until then.
    /// </summary>
    private float hatScale;

    private SuperSprite superSprite;

    public Camera UICamera;

    /// <summary>
    /// Viewport start of the swipe being tracked for hat selection; a swipe is recognised again by
    /// comparing its start to this.
    /// </summary>
    public Vector2 startDrag;
    /// <summary>
    /// TouchManager id of the swipe controlling hat selection, or -1; reset whenever a LocalUpdate
    /// passes with no hat drag.
    /// </summary>
    private int trackedTouchID = -1;
    /// <summary>
    /// Cleared just before TouchManager.Update in LocalUpdate and read just after, so they record
    /// whether GetDrag reported a hat drag or a move drag in that window.
    /// </summary>
    private bool wasHatDrag = false;
    private bool wasMoveDrag = false;
    /// <summary>
    /// Last vertical swipe delta seen and the not yet spent part of the change since, in viewport
    /// units; one hat step is taken per adjustedSensitivity of accumulated movement.
    /// </summary>
    public float lastDragDelta = 0.0f;
    public float yDiff = 0.0f;
    /// <summary>
    /// Game time the current movement touch began, or -1; LateUpdate uses it to tell a short tap
    /// from a hold.
    /// </summary>
    public float touchStartTime = -1;
    /// <summary>
    /// DragSensitivity divided by the screen height at Awake, so the step size is a fraction of the
    /// viewport height.
    /// </summary>
    private float adjustedSensitivity;
    public BoxCollider[] buttons;
    /// <summary>
    /// Screen rectangles where a touch starts movement, packed as left, top, right, bottom in
    /// viewport fractions; built by CalcButtonZones.
    /// </summary>
    public List<Vector4> buttonZones;
    public float touchBoostDelay;
    /// <summary>
    /// Set by TouchBoost on each frame a touch moves the character and cleared in every LateUpdate,
    /// so it is true only in frames where touch movement happened.
    /// </summary>
    public bool bTouchBoost = false;
    /// <summary>
    /// Set with every bonus speed; while it holds and bonus speed lasts, TouchBoosting keeps the
    /// character moving in the direction it faces.
    /// </summary>
    public bool bForcedTouchMove = false;
    /// <summary>
    /// False while a precise-selection drag is in progress and true otherwise; it is streamed, and
    /// the change back to true triggers one jump on each side.
    /// </summary>
    public bool bPreciseJumped = true;
    private bool bRemotePreciseDrag;

    /// <summary>
    /// Viewport position of the touch that drives movement, or (-1, -1) after enabling.
    /// </summary>
    public Vector2 moveTouchPos;

    /// <summary>
    /// OnEnable sets lateEnable so the next Update picks the level animation; that step sets
    /// doubleLateEnable so the following LocalUpdate builds the button zones.
    /// </summary>
    bool lateEnable = false;
    bool doubleLateEnable = false;

    /// <summary>
    /// An all -1 value means no network target has arrived yet; RemoteUpdate skips interpolation
    /// while it holds.
    /// </summary>
    private Vector3 RemoteTargetPosition = new Vector3( -1.0f, -1.0f, -1.0f );
    private Vector3 RemoteInterpTarget = Vector3.zero;
    private Vector3 RemoteInterpStart = Vector3.zero;
    private Vector3 RemoteInterpAdded = Vector3.zero;
    /// <summary>
    /// Seconds left in the 0.1 s glide towards RemoteInterpTarget; the glide is done once it is
    /// zero or below.
    /// </summary>
    private float RemoteInterpTime = 0.1f;

    /// <summary>
    /// Start times are pushed back by one duration in Awake, so each powerup reads as expired from
    /// the outset.
    /// </summary>
    public float powerupSpeedDuration;

    [HideInInspector]
    public float powerupSpeedStartTime;

    public float powerupJumpDuration;

    [HideInInspector]
    public float powerupJumpStartTime;

    /// <summary>
    /// Whether the character is in the front slot; Drive and SkySwap toggle it and move to the
    /// other slot.
    /// </summary>
    public bool bInFront;

    /// <summary>
    /// KnockHat ignores knocks for half a second after this game time.
    /// </summary>
    public float lostSimpleHatStarTime;

    /// <summary>
    /// Marker shown at the finger's height during a precise-selection drag; hidden at the start of
    /// each LocalUpdate and shown again by GetDrag only while the drag continues.
    /// </summary>
    public GameObject hatSelector;

    /// <summary>
    /// Makes the max-hats message appear once per enable.
    /// </summary>
    bool bMaxedOut = false;

    private int AnimIndex {
        get {
            return ( int )character * 2;
        }
    }
    private float startScale;
    private Vector3 startPos;
	/// <summary>
	/// Records the start scale that OnDisable restores, and registers GetDrag with TouchManager so
	/// swipes reach this object.
	/// </summary>
	public override void Awake() {
        base.Awake();
        startScale = transform.localScale.x;
        startPos = this.transform.position;
        superSprite = GetComponent<SuperSprite>();
        powerupSpeedStartTime = -powerupSpeedDuration;
        powerupJumpStartTime = -powerupJumpDuration;
        TouchManager.GetInstance().TrackAllTouches();
        TouchManager.GetInstance().AddDragMonitor( new TouchManager.DragDelta( this.GetDrag ), 0.0f );
        adjustedSensitivity = GameManager.Inst.DragSensitivity / Screen.height;
        buttonZones = new List<Vector4>();
        touchStartTime = -1;
	}
	
    /// <summary>
    /// Resets per-round input state; lateEnable defers the animation choice to the next Update.
    /// </summary>
    public override void OnEnable() {
        base.OnEnable();
        lateEnable = true;
        bMaxedOut = false;
        bBlockInput = false;

        moveTouchPos = Vector2.one * -1;

        RemoteTargetPosition = new Vector3( -1.0f, -1.0f, -1.0f );
    }

    [RPC]
    public void SetCarPosition( bool bFront ) {
        if ( bFront ) {
            bInFront = true;
            transform.localPosition = new Vector3( -50.0f, transform.localPosition.y, transform.localPosition.z );
        } else {
            bInFront = false;
            transform.localPosition = new Vector3( -200.0f, transform.localPosition.y, transform.localPosition.z );
        }
    }

    [RPC]
    public void SetSkyPosition( bool bFront ) {
        if ( bFront ) {
            bInFront = true;
        } else {
            bInFront = false;
        }
    }

    /// <summary>
    /// In a network game only the object that is player 0's transform runs local updates; offline,
    /// every instance does.
    /// </summary>
    public override void SetLocalUpdate() {
        if ( Network.isServer || Network.isClient ) {
            if ( DrinkMultiplayerManager.GetInstance().GetPlayer( 0 ).transform == transform ) {
                bLocalUpdate = true;
            } else {
                bLocalUpdate = false;
            }
        } else {
            bLocalUpdate = true;
        }
    }

    /// <summary>
    /// Rebuilds buttonZones from the pause button and each active menu button; it runs once, on the
    /// LocalUpdate after the level animation is chosen.
    /// </summary>
    public void CalcButtonZones() {
        
        buttonZones.Clear();
        //Gameplay Pause
        float camSize = Camera.main.orthographicSize * 2;
        // World width seen by the main camera: orthographic height times the aspect ratio.
        float screenWidth = ( camSize / Screen.height ) * Screen.width;
        float height = 1080;
        float scale;
        BoxCollider button = GameManager.Inst.pauseButton.GetComponent<BoxCollider>();
        scale = Mathf.Abs( button.transform.lossyScale.x );
        // x is mapped to a viewport fraction by shifting by half the width; y uses the local
        // position over a fixed 1080 height plus 0.5. For a button at x 0, 100 wide, on a 1920
        // wide view, left is (0 - 50 + 960) / 1920 = 0.474 and right 0.526; at local y -500 and 80
        // high, top is -460 / 1080 + 0.5 = 0.074 and bottom 0.
        buttonZones.Add( new Vector4(
           ( button.transform.position.x - scale * button.size.x / 2 + screenWidth / 2 ) / screenWidth,
            ( button.transform.localPosition.y + button.size.y / 2 ) / height + ( 0.5f ),
           ( button.transform.position.x + scale * button.size.x / 2 + screenWidth / 2 ) / screenWidth,
           ( button.transform.localPosition.y - button.size.y / 2 ) / height + ( 0.5f )
           ) );

        //Menu Controls
        camSize = UICamera.orthographicSize * 2;
        screenWidth = ( camSize / Screen.height ) * Screen.width;

        for ( int i = 0; i < buttons.Length; ++i ) {
            if ( buttons[ i ].gameObject.activeInHierarchy ) {
                scale = Mathf.Abs( buttons[ i ].transform.localScale.x );
                // Left and bottom are 0, so each menu button's zone runs from the screen's left
                // and bottom edges up to the button's right and top edges.
                buttonZones.Add( new Vector4(
                   0,
                   ( buttons[ i ].transform.position.y + scale * buttons[ i ].size.y / 2 + camSize / 2 ) / camSize,
                   ( buttons[ i ].transform.position.x + scale * buttons[ i ].size.x / 2 + screenWidth / 2 ) / screenWidth,
                   0
                   ) );
            }
        }
    }

	
    /// <summary>
    /// Receives each swipe report from TouchManager: it may start movement, and it moves the hat
    /// selector or steps the selection. Ignored for remote copies, AI, paused or non-running games.
    /// </summary>
    public void GetDrag( Vector2 SwipeStart, Vector2 SwipeDelta, int TouchID ) {
        if ( !bLocalPlayer || !GameManager.Inst.bGame || bAI || GameManager.Inst.pauseScreen.activeSelf) {
            return;
        }
        if ( GameManager.Inst.MoveMode == eMoveType.Touch ) {
            //If touch move is on
            foreach ( Vector4 v in buttonZones ) {
                // The swipe counts when it begins strictly inside a zone: between left and right,
                // and below top but above bottom.
                if ( SwipeStart.x > v.x && SwipeStart.x < v.z && SwipeStart.y < v.y && SwipeStart.y > v.w ) {
                    TouchManager.GetInstance().GetTouchPosition( TouchID, ref moveTouchPos );
                }

            }
        } else {
            //If drag move is on
            Vector3 touchStart = Camera.main.ViewportToWorldPoint( Vector3.up * SwipeStart.y );

            // In drag mode a swipe that starts below world y -334 drives movement rather than hat
            // selection.
            if ( touchStart.y < -334 ) {
                wasMoveDrag = true;
                TouchManager.GetInstance().GetTouchPosition( TouchID, ref moveTouchPos );
            }
        }
        if ( GameManager.Inst.PreciseHatSelection ) {
            // The first swipe seen becomes the tracked one and clears bPreciseJumped; LocalUpdate
            // fires the jump once the selector stops being shown.
            if ( trackedTouchID == -1 ) {
                trackedTouchID = TouchID;
                startDrag = SwipeStart;
                bPreciseJumped = false;
            }
            if ( startDrag == SwipeStart ) {
                wasHatDrag = true;
                hatSelector.SetActive( true );
                // The selector keeps its x and z and follows the finger's current height converted
                // to world y.
                hatSelector.transform.position = new Vector3( hatSelector.transform.position.x, Camera.main.ViewportToWorldPoint( Vector3.up * ( SwipeStart.y + SwipeDelta.y ) ).y, hatSelector.transform.position.z );
            }
        } else {
            // A new swipe is adopted only once its vertical delta passes one step, so small
            // jitters do not take over selection.
            if ( startDrag != SwipeStart && trackedTouchID == -1 ) {
                if ( SwipeDelta.y > adjustedSensitivity || SwipeDelta.y < -adjustedSensitivity ) {
                    startDrag = SwipeStart;
                    trackedTouchID = TouchID;
                }
            }
            if ( trackedTouchID == TouchID ) {
                wasHatDrag = true;
                // yDiff grows by how far the delta fell since the last report. With a step of 0.05
                // and the delta going from 0 to -0.12, yDiff is 0.12, so two P1MoveDown calls fire
                // and 0.02 carries over.
                yDiff += ( lastDragDelta - SwipeDelta.y );
                lastDragDelta = SwipeDelta.y;
                while ( yDiff > adjustedSensitivity ) {
                    trackedTouchID = TouchID;
                    yDiff -= adjustedSensitivity;
                    CallRPC( "P1MoveDown", RPCMode.All );
                }
                while ( yDiff < -adjustedSensitivity ) {
                    trackedTouchID = TouchID;
                    yDiff += adjustedSensitivity;
                    CallRPC( "P1MoveUp", RPCMode.All );
                }
            }
        }
        
    }
    
    /// <summary>
    /// Stops all further input until the object is enabled again.
    /// </summary>
    public void Lose() {
        bBlockInput = true;
    }

    /// <summary>
    /// Returns every stacked hat to the pool and clears the selection; hats already in fallingHats
    /// are left as they are.
    /// </summary>
    public void ResetHats() {
        currentHat = -1;
        activeHats = 0;
        
        while ( hats.Count > 0 ) {
            hats[0].SetActive( false );
            queuedHats.Add( hats[0] );
            hats.RemoveAt( 0 );
        }
        foreach ( GameObject go in queuedHats ) {
            go.SetActive( false );
        }
    }

    /// <summary>
    /// The reading and writing branches must match call for call: the writer's base values line up
    /// with the reader's position, rotation and bNetChange, and the writer's local movement flags
    /// land in the reader's bMovingLeft and bMovingRight, before bPreciseJumped on both sides.
    /// </summary>
    public override void SerializeNetworkValues( BitStream Stream ) {
        if ( Stream.isReading ) {
            if ( bQueuedFullSync ) {
                base.SerializeNetworkValues( Stream );
                // The countdown is saved and put back so this extra RemoteUpdate does not use up
                // the sync countdown.
                float TempCooldown = TimeTillNextSync;
                TimeTillNextSync = -1.0f;
                RemoteUpdate();
                TimeTillNextSync = TempCooldown;
                bQueuedFullSync = false;
            } else {
                // Seeding the value with the current position means that if the read does not
                // change it, the inequality test in RemoteUpdate finds nothing to interpolate. x
                // travels as a fraction of spawnBound, as the writer's base values send it.
                RemoteTargetPosition = NetworkTransformPosition( transform.position, true );
                Stream.Serialize( ref RemoteTargetPosition );
                RemoteTargetPosition = NetworkTransformPosition( RemoteTargetPosition, false );
                // The rotation is read to keep the stream aligned; the value is not applied.
                Quaternion RotValue = transform.rotation;
                Stream.Serialize( ref RotValue );
                Stream.Serialize( ref bNetChange );
            }

            Stream.Serialize( ref bMovingLeft );
            Stream.Serialize( ref bMovingRight );
        } else {
            base.SerializeNetworkValues( Stream );
            Stream.Serialize( ref bLocalPlayerMovingLeft );
            Stream.Serialize( ref bLocalPlayerMovingRight );
        }
        Stream.Serialize( ref bPreciseJumped );
    }
	
	/// <summary>
	/// Glides remote copies towards the latest received x, watches bPreciseJumped for a finished
	/// drag, then runs the control routine so received movement flags move this copy too.
	/// </summary>
	public override void RemoteUpdate() {
        if ( RemoteInterpTime > 0 ) {
            // RemoteInterpAdded holds the offset already applied, so each frame only the
            // difference is added. For example, if 2 has been applied and the new target is 3, x
            // moves by 1. The offset grows from none to the whole distance over the 0.1 s. Only x
            // is driven; y and z stay local.
            RemoteInterpTime -= Time.deltaTime;
            // Lerp clamps its factor, so once the time goes below zero the offset is the full
            // distance. From x 0 to target 10, after 0.06 s the factor is 0.6 and x becomes 6; the
            // next frame past 0.1 s adds 10 - 6 = 4, ending at 10.
            Vector3 CurTarget = Vector3.Lerp( Vector3.zero, RemoteInterpTarget - RemoteInterpStart, 1f - RemoteInterpTime / 0.1f );
            Vector3 NewPosition = transform.position - RemoteInterpAdded + CurTarget;
            transform.position = new Vector3( NewPosition.x, transform.position.y, transform.position.z );
            RemoteInterpAdded = CurTarget;
        }

        if ( RemoteTargetPosition.x != -1 || RemoteTargetPosition.y != -1 || RemoteTargetPosition.z != -1 ) {
            // Any difference, including in y or z, restarts the glide from the current position,
            // so a target arriving mid-glide replaces the old one.
            if ( RemoteTargetPosition != transform.position ) {
                RemoteInterpStart = transform.position;
                RemoteInterpTarget = RemoteTargetPosition;
                RemoteInterpAdded = Vector3.zero;
                RemoteInterpTime = 0.1f;
            }
        }

        TimeTillNextSync -= Time.deltaTime;

        // This copy's selector is never shown: the other side's drag clears bPreciseJumped, and
        // its release, which sets it again, fires the jump here exactly once.
        if ( !bPreciseJumped ) {
            bRemotePreciseDrag = true;
        } else if ( bRemotePreciseDrag ) {
            bRemotePreciseDrag = false;
            P1Jump();
        }

        if ( !bP2 ) {
            Player1Controls();
        } else {
            Player2Controls();
        }
	}

    public override Vector3 NetworkTransformPosition( Vector3 InPosition, bool bLocalToNetwork ) {
        // x is sent as a fraction of the sender's spawnBound and scaled back by the receiver's
        // own. With spawnBound 400, x 200 goes out as 0.5 and arrives as 300 where the bound is
        // 600.
        if ( bLocalToNetwork ) {
            return new Vector3( InPosition.x / GameManager.Inst.spawnBound, InPosition.y, InPosition.z );
        } else {
            return new Vector3( InPosition.x * GameManager.Inst.spawnBound, InPosition.y, InPosition.z );
        }
    }
		
	// Update is called once per frame
	public override void Update () {
        // The first branch runs once after each enable, choosing idle in fancy levels, driving
        // with a looping punch tween on Countryside, and cannon poses on Cannon; other simple
        // levels get no animation here.
        base.Update();

        // Start dumb workaround
        if ( lateEnable ) {
            lateEnable = false;
            if ( GameManager.Inst.bFancyLevel ) {
                switch ( character ) {
                    case eCharacter.Max:
                        superSprite.PlayAnim( "Max Idle" );
                        break;
                    case eCharacter.Barnabas:
                        superSprite.PlayAnim( "Barnabas Idle" );
                        break;
                    case eCharacter.Gunn:
                        superSprite.PlayAnim( "Gunn Idle" );
                        break;
                    case eCharacter.Penny:
                        superSprite.PlayAnim( "Penny Idle" );
                        break;
                    case eCharacter.Clements:
                        superSprite.PlayAnim( "Clements Idle" );
                        break;
                    case eCharacter.Watson:
                        superSprite.PlayAnim( "Watson Idle" );
                        break;
                    case eCharacter.Octodad:
                        superSprite.PlayAnim( "Octodad Idle" );
                        break;
                    case eCharacter.Rami:
                        superSprite.PlayAnim( "Rami Idle" );
                        break;
                    case eCharacter.King1:
                        superSprite.PlayAnim( "Dave Idle" );
                        break;
                    case eCharacter.King2:
                        superSprite.PlayAnim( "Alex Idle" );
                        break;
                    case eCharacter.King3:
                        superSprite.PlayAnim( "Ben Idle" );
                        break;
                    case eCharacter.King4:
                        superSprite.PlayAnim( "Jason Idle" );
                        break;
                    case eCharacter.King5:
                        superSprite.PlayAnim( "Ron Idle" );
                        break;
                }
            } else {
                if ( GameManager.Inst.level == eLevel.Countryside ) {
                    switch ( character ) {
                        case eCharacter.Max:
                            superSprite.PlayAnim( "Max Drive" );
                            break;
                        case eCharacter.Barnabas:
                            superSprite.PlayAnim( "Barnabas Drive" );
                            break;
                        case eCharacter.Gunn:
                            superSprite.PlayAnim( "Gunn Drive" );
                            break;
                        case eCharacter.Penny:
                            superSprite.PlayAnim( "Penny Drive" );
                            break;
                        case eCharacter.Clements:
                            superSprite.PlayAnim( "Clements Drive" );
                            break;
                        case eCharacter.Watson:
                            superSprite.PlayAnim( "Watson Drive" );
                            break;
                        case eCharacter.Octodad:
                            superSprite.PlayAnim( "Octodad Drive" );
                            break;
                        case eCharacter.Rami:
                            superSprite.PlayAnim( "Rami Drive" );
                            break;
                        case eCharacter.King1:
                            superSprite.PlayAnim( "Dave Drive" );
                            break;
                        case eCharacter.King2:
                            superSprite.PlayAnim( "Alex Drive" );
                            break;
                        case eCharacter.King3:
                            superSprite.PlayAnim( "Ben Drive" );
                            break;
                        case eCharacter.King4:
                            superSprite.PlayAnim( "Jason Drive" );
                            break;
                        case eCharacter.King5:
                            superSprite.PlayAnim( "Ron Drive" );
                            break;
                    }
                    iTween.PunchPosition( this.gameObject, iTween.Hash( "looptype", iTween.LoopType.loop, "amount", new Vector3( 0.5f, 3f, 0.0f ), "time", 0.5f ) );
                } else {
                    if ( GameManager.Inst.level == eLevel.Cannon ) {
                        switch ( character ) {
                            case eCharacter.Max:
                                superSprite.PlayAnim( "Max Cannon" );
                                break;
                            case eCharacter.Barnabas:
                                superSprite.PlayAnim( "Barnabas Cannon" );
                                break;
                            case eCharacter.Gunn:
                                superSprite.PlayAnim( "Gunn Cannon" );
                                break;
                            case eCharacter.Penny:
                                superSprite.PlayAnim( "Penny Cannon" );
                                break;
                            case eCharacter.Clements:
                                superSprite.PlayAnim( "Clements Cannon" );
                                break;
                            case eCharacter.Watson:
                                superSprite.PlayAnim( "Watson Cannon" );
                                break;
                            case eCharacter.Octodad:
                                superSprite.PlayAnim( "Octodad Cannon" );
                                break;
                            case eCharacter.Rami:
                                superSprite.PlayAnim( "Rami Cannon" );
                                break;
                            case eCharacter.King1:
                                superSprite.PlayAnim( "Dave Cannon" );
                                break;
                            case eCharacter.King2:
                                superSprite.PlayAnim( "Alex Cannon" );
                                break;
                            case eCharacter.King3:
                                // King3 starts with its launch animation; the coroutine replays it
                                // once the game is running.
                                superSprite.PlayAnim( "Ben Launch" );
                                StartCoroutine( BenCannonTransition() );
                                break;
                            case eCharacter.King4:
                                superSprite.PlayAnim( "Jason Cannon" );
                                break;
                            case eCharacter.King5:
                                superSprite.PlayAnim( "Ron Cannon" );
                                break;
                        }
                    }
                }
            }
            doubleLateEnable = true;
            // Hats spawned before this point are spaced with a zero hatScale.
            hatScale = GameManager.Inst.currentHatInfo.hatScale;
            
        }
        // In simple levels outside Score mode, a character with no hats picks up the first luggage
        // or sky hat of its own side that is behind it and within 10 units. A second pickup in the
        // same frame is refused by AddHat's 0.2 s delay.
        if ( !GameManager.Inst.bFancyLevel && GameManager.Inst.gameMode != eGameMode.Score ) {
            if ( hats.Count < 1 ) {
                foreach ( GameObject go in GameManager.Inst.activeLuggageHat ) {
                    if ( go.GetComponent<LuggageHat>().bP1Hat != bP2 ) {
                        if ( go.transform.position.x < transform.position.x ) {
                            if ( Mathf.Abs( go.transform.position.x - transform.position.x ) < 10.0f ) {
                                GameManager.Inst.DeactivateLuggageHat( go );
                                AddHat( go.transform.position );
                                break;
                            }
                        }
                    }
                }
                foreach ( SkyHat skyHat in GameManager.Inst.activeSkyHat ) {
                    if ( skyHat.bP1Hat != bP2 ) {
                        if ( skyHat.transform.position.x < transform.position.x ) {
                            if ( Mathf.Abs( skyHat.transform.position.x - transform.position.x ) < 10.0f ) {
                                GameManager.Inst.DeactivateSkyHat( skyHat );
                                AddHat( skyHat.transform.position );
                                break;
                            }
                        }
                    }
                }
            }
        }
	}

    /// <summary>
    /// Waits for the game to start, checking once per frame, then plays the launch animation again.
    /// </summary>
    public IEnumerator BenCannonTransition() {
        while ( !GameManager.Inst.bGame ) {
            yield return null;
        }
        superSprite.PlayAnim( "Ben Launch" );
        Debug.Log( "CHANGED" );
    }
		
	/// <summary>
	/// Runs the owner's input each frame: deferred setup, precise jump on release, touch move,
	/// controls and debug keys. When input is blocked or the game is not running, bPreciseJumped is
	/// forced true so no jump waits for a later release.
	/// </summary>
	public override void LocalUpdate() {
        if ( bBlockInput || !GameManager.Inst.bGame ) {
            bPreciseJumped = true;
            return;
        }
        // Runs every frame on the localplayer implementations

        base.LocalUpdate();

        // Button zones are built here, a frame after the level animation is set, rather than in
        // OnEnable.
        if ( doubleLateEnable ) {
            doubleLateEnable = false;
            CalcButtonZones();
            if ( TutorialManager.tutorialState == 1 ) {
                TutorialManager.Step();
            }
        }

        
        // The selector is still shown only if GetDrag showed it during the previous frame's
        // TouchManager.Update; if it is hidden while a drag was open, the finger was lifted, so
        // the jump fires once.
        if ( !hatSelector.activeSelf && !bPreciseJumped ) {
            bPreciseJumped = true;
            P1Jump();
        }
        
    
        hatSelector.SetActive( false );
        wasHatDrag = false;
        wasMoveDrag = false;
        TouchManager.GetInstance().Update();
        //If not dragging, reset all touch info
        if ( !wasHatDrag ) {
            trackedTouchID = -1;
            lastDragDelta = 0;
            yDiff = 0;
        }
        // Moves towards the finger only when it is more than 5 world units from the character's x
        // plus hatMovingXOffset, so the character does not jitter at the target.
        if ( GameManager.Inst.MoveMode == eMoveType.Drag && wasMoveDrag ) {
            float posX = Camera.main.ViewportToWorldPoint( moveTouchPos ).x;
            if ( Mathf.Abs( transform.position.x + hatMovingXOffset - posX ) > 5 ) {
                if ( posX > ( transform.position.x + hatMovingXOffset ) ) {
                    P1MoveRightTouch();
                } else {
                    P1MoveLeftTouch();
                }
            }
        }
        if ( !bP2 ) {
            Player1Controls();
        } else {
            Player2Controls();
        }

        if ( lastHatJumped != null ) {
            if ( activeHats < 1 ) {
                lastHatJumped = null;
            }
        }

        // Debug builds only: equals adds a hat, minus knocks the top one, and the brackets cycle
        // the hat type and update each stacked hat's frame.
        if ( Debug.isDebugBuild ) {
            if ( Input.GetKeyDown( KeyCode.Equals ) ) {
                if ( !bAI ) {
                    AddHat();
                }
            }
            if ( Input.GetKeyDown( KeyCode.Minus ) ) {
                if ( activeHats > 0 ) {
                    SubtractHat();
                }
            }
            if ( Input.GetKeyDown( KeyCode.RightBracket ) ) {
                HatCollection.Instance.NextHat();
                foreach ( GameObject go in hats ) {
                    HatCollection.SetCurFrame( go, GameManager.Inst.currentHatInfo.animFrame );
                }
            }
            if ( Input.GetKeyDown( KeyCode.LeftBracket ) ) {
                HatCollection.Instance.PrevHat();
                foreach ( GameObject go in hats ) {
                    HatCollection.SetCurFrame( go, GameManager.Inst.currentHatInfo.animFrame );
                }
            }
        }

	}

	
	/// <summary>
	/// Bonus speed falls by a fixed amount per physics step; from 10 with a degrade of 0.5 it lasts
	/// 20 steps.
	/// </summary>
	void FixedUpdate() {

        
        if ( bonusMoveSpeed > 0.0f ) {
            bonusMoveSpeed = Mathf.Max( 0.0f, bonusMoveSpeed - bonusMoveSpeedDegrade );
        }
        if ( hats.Count > 0 ) {
            // Horizontal distance of the bottom hat from its rest spot at the character's x plus
            // hatBaseXOffset; each step closes a fixed share of it. With xDist 10, hatSpeed 5 and
            // a step of 0.02 s, the hat moves 2 units, leaving 8.
            float xDist = hats[ 0 ].transform.position.x - transform.position.x - GameManager.Inst.currentHatInfo.hatBaseXOffset;
            hats[ 0 ].transform.Translate( Vector3.left * xDist * ( hatSpeed * 2 ) * Time.fixedDeltaTime, Space.World );
            if ( GameManager.Inst.bFancyLevel ) {
                float targetAngle = GameManager.Inst.HatAngle;
                if ( !bFacingRight ) {
                    targetAngle += -7.0f;
                }
                // In fancy levels the bottom hat tilts by the level angle, by 7 degrees more when
                // facing left, and by half of hatAngleDelta per unit it lags.
                hats[ 0 ].transform.eulerAngles = Vector3.forward * targetAngle + Vector3.forward * xDist * hatAngleDelta / 2;
            } else {
                hats[ 0 ].transform.eulerAngles = Vector3.forward * hatMovingAngle * hatAngleDelta;
            }
            // New hats spawn with their collider off, so they cannot collide while flying in; it
            // turns on once they are within 5 units of their spot.
            if ( hats[ 0 ].collider.enabled == false ) {
                if ( Mathf.Abs( xDist ) < 5 ) {
                    hats[ 0 ].collider.enabled = true;
                }
            }
        }
        for ( int i = 1; i < hats.Count; ++i ) {
            float xPos;
            if ( GameManager.Inst.bFancyLevel ) {
                // Each upper hat rests xPos to the left of the hat below; in fancy levels the
                // offset is halved when facing left, and it is multiplied by hatScale.
                xPos = bFacingRight ? GameManager.Inst.currentHatInfo.hatXOffset : GameManager.Inst.currentHatInfo.hatXOffset / 2;
            } else {
                xPos = GameManager.Inst.currentHatInfo.hatXOffset - hatMovingXOffset;
            }
            xPos *= hatScale;
            float xDist = hats[ i ].transform.position.x - hats[ i - 1 ].transform.position.x + xPos;
            // Upper hats follow at hatSpeed, half the bottom hat's rate, so a stack sways with
            // each hat trailing the one below.
            hats[ i ].transform.Translate( Vector3.left * xDist * hatSpeed * Time.fixedDeltaTime, Space.World );
            if ( GameManager.Inst.bFancyLevel ) {
                float targetAngle = GameManager.Inst.HatAngle;
                if ( !bFacingRight ) {
                    targetAngle += -15.0f;
                }
                hats[ i ].transform.eulerAngles = Vector3.forward * targetAngle + Vector3.forward * xDist * hatAngleDelta;
            } else {
                hats[ i ].transform.eulerAngles = Vector3.forward * hatMovingAngle * hatAngleDelta;
            }
            if ( hats[ i ].collider.enabled == false ) {
                if ( Mathf.Abs( xDist ) < 5 ) {
                    hats[ i ].collider.enabled = true;
                }
            }
        }
	}
    /// <summary>
    /// Gives a bonus when a movement touch that began on an earlier frame ends within
    /// touchBoostDelay. With a delay of 0.2, a touch from 5.0 that last moved at 5.1 is checked at
    /// 5.12 and earns the boost; one held until 5.3 earns none.
    /// </summary>
    public void LateUpdate() {
        if ( !bTouchBoost && touchStartTime != -1 && touchStartTime != GameManager.GameTime ) {
            if ( touchStartTime + touchBoostDelay > GameManager.GameTime ) {
                SetBonusMoveSpeed( bonusMoveSpeedMax );
            }
            touchStartTime = -1;
        }
        bTouchBoost = false;
    }

    /// <summary>
    /// In multiplayer the new value is also queued for the other copies, so all sides decay the
    /// same bonus.
    /// </summary>
    public void SetBonusMoveSpeed(float NewBonusSpeed) {
        if( NetworkUtilities.IsInMultiplayerGame() ) {
            QueueRPCRequest( this, "InternalSetBonusMoveSpeed", RPCMode.Others, -1.0f, NewBonusSpeed );
        }
        InternalSetBonusMoveSpeed( NewBonusSpeed );
    }

    [RPC]
    public void InternalSetBonusMoveSpeed( float NewBonusSpeed ) {
        // Any bonus, from touch or from the shift key, also sets bForcedTouchMove, so the
        // character keeps moving in the direction it faces until the bonus runs out.
        bonusMoveSpeed = NewBonusSpeed;
        bForcedTouchMove = true;
    }

    public float MoveSpeed() {
        return ( moveSpeed + bonusMoveSpeed ) * GameManager.Inst.widthScale;
    }

    /// <summary>
    /// The powerup height applies while game time is within the duration after its start; with
    /// start 10 and duration 5 it applies up to time 15.
    /// </summary>
    public float JumpHeight() {
        if ( powerupJumpStartTime + powerupJumpDuration < GameManager.GameTime ) {
            return jumpHeight;
        } else {
            return powerupJumpHeight;
        }
    }

    /// <summary>
    /// Returns true only for the direction the character faces, and clears bForcedTouchMove once
    /// bonus speed has decayed to zero or below.
    /// </summary>
    public bool TouchBoosting(string facing) {
        if ( bForcedTouchMove ) {
            if ( bonusMoveSpeed <= 0 ) {
                bForcedTouchMove = false;
                return false;
            }
            if ( bFacingRight && facing == "right" && bForcedTouchMove ) {
                return true;
            } else if ( !bFacingRight && facing == "left" && bForcedTouchMove ) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Reads player-one keys for the local copy; remote copies reach this through RemoteUpdate and
    /// move only by received flags or a forced boost.
    /// </summary>
    public void Player1Controls() {
        bLocalPlayerMovingLeft = false;
        bLocalPlayerMovingRight = false;

        if ( bLocalPlayer ) {
            // Shift gives the bonus only while a direction is held.
            if ( InputManager.GetInstance().P1RightHold() || InputManager.GetInstance().P1LeftHold() ) {
                if ( InputManager.GetInstance().P1Shift() ) {
                    SetBonusMoveSpeed( bonusMoveSpeedMax );
                }
            }
        }

        if ( ( bLocalPlayer && InputManager.GetInstance().P1LeftHold() ) || ( bMovingLeft || TouchBoosting( "left" ) ) ) {
            bNetChange = true;
            P1MoveLeft();
        }
        if ( ( bLocalPlayer && InputManager.GetInstance().P1RightHold() ) || ( bMovingRight || TouchBoosting( "right" ) ) ) {
            bNetChange = true;
            P1MoveRight();
        }
        if ( bLocalPlayer ) {
            if ( InputManager.GetInstance().P1Up() ) {
                CallRPC( "P1MoveUp", RPCMode.All );
            }
            if ( InputManager.GetInstance().P1Down() ) {
                CallRPC( "P1MoveDown", RPCMode.All );
            }
            if ( InputManager.GetInstance().P1A() ) {
                CallRPC( "P1Jump", RPCMode.All );
            }
        }
    }

    /// <summary>
    /// Assumes i is a valid index into hats; the previous selection goes back to black first.
    /// </summary>
    public void SelectHat( int i ) {

        if(currentHat != -1) {
            hats[ currentHat ].GetComponent<PackedSprite>().Color = Color.black;
        }

        currentHat = i;
        hats[ currentHat ].GetComponent<PackedSprite>().Color = SelectionColor();
    }

    /// <summary>
    /// Moves and marks the touch so LateUpdate can turn a quick tap into a boost.
    /// </summary>
    public void P1MoveLeftTouch() {
            P1MoveLeft();
            TouchBoost();
    }

    public void P1MoveRightTouch() {
            P1MoveRight();
            TouchBoost();
    }

    /// <summary>
    /// Only the first frame of a touch sets the start time; LateUpdate clears it when the touch
    /// ends.
    /// </summary>
    public void TouchBoost() {
        bTouchBoost = true;
        if ( touchStartTime == -1 ) {
            touchStartTime = GameManager.GameTime;
        }
    }

    /// <summary>
    /// Moves only in fancy levels; the bound is checked before the step, so the character can pass
    /// spawnBound by at most one frame's movement.
    /// </summary>
    public void P1MoveLeft() {
        if(bLocalPlayer) {
            bLocalPlayerMovingLeft = true;
        }
        if ( transform.position.x > -GameManager.Inst.spawnBound && GameManager.Inst.bFancyLevel ) {
            transform.Translate( Vector3.left * MoveSpeed() * Time.smoothDeltaTime, Space.World );
            if ( bFacingRight ) {
                bFacingRight = false;
            }
        }
        if ( TutorialManager.tutorialState == 2 ) {
            TutorialManager.bMovedLeft = true;
        }
    }

	public void P1MoveRight() {
        if ( bLocalPlayer ) {
            bLocalPlayerMovingRight = true;
        }
        if ( transform.position.x < GameManager.Inst.spawnBound && GameManager.Inst.bFancyLevel ) {
            transform.Translate( Vector3.right * MoveSpeed() * Time.smoothDeltaTime, Space.World );
            if ( !bFacingRight ) {
                bFacingRight = true;
            }
        }
        if ( TutorialManager.tutorialState == 2 ) {
            TutorialManager.bMovedRight = true;
        }
	}
	
	[RPC]
	public void P1MoveUp() {
        if ( TutorialManager.tutorialState != 0 && TutorialManager.tutorialState != 14 && TutorialManager.tutorialState != 15 && TutorialManager.tutorialState != 42 && TutorialManager.tutorialState != 43 ) {
            return;
        }
        
        if ( TutorialManager.tutorialState == 14 || TutorialManager.tutorialState == 42 ) {
            TutorialManager.movedUp++;
        }
		// Compared against activeHats, so the selection stops at the top of the stack.
		if(currentHat < activeHats - 1) {
            AudioManager.Instance.Play( "Hat Change" );
			SelectHat(currentHat + 1);
		}
	}
	
	[RPC]
	public void P1MoveDown() {
        if ( TutorialManager.tutorialState != 0 && TutorialManager.tutorialState != 14 && TutorialManager.tutorialState != 15 && TutorialManager.tutorialState != 42 && TutorialManager.tutorialState != 43 ) {
            return;
        }
        
        if ( TutorialManager.tutorialState == 14 || TutorialManager.tutorialState == 42 ) {
            TutorialManager.movedDown++;
        }
		if(currentHat > 0) {
			AudioManager.Instance.Play( "Hat Change" );
			SelectHat(currentHat - 1);
		}
	}

    /// <summary>
    /// Selects one step towards the given hat: with hat 2 selected and hat 5 touched, hat 3 becomes
    /// selected. A hat not in the stack leaves the index at the count with found false, so nothing
    /// happens.
    /// </summary>
    public void MoveHat( Hat hat ) {
        bool found = false;
        int hatIndex = 0;
        foreach ( GameObject h in hats ) {
            if ( h.transform == hat.transform ) {
                found = true;
                break;
            }
            ++hatIndex;
        }

        if ( hatIndex > currentHat ) {
            hatIndex = currentHat + 1;
        } else if ( hatIndex < currentHat ) {
            hatIndex = currentHat - 1;
        }

        if ( found == true && hatIndex != currentHat ) {
            if ( !Network.isClient && !Network.isServer ) {
                SetHatInternal( hatIndex );
            } else {
                List<object> MessageParams = new List<object>();
                MessageParams.Add( hatIndex );
                networkView.RPC( "SetHatInternal", RPCMode.All, MessageParams.ToArray() );
            }
        }
    }

    /// <summary>
    /// Selects the given hat directly, with no one-step limit; hats not in the stack are ignored.
    /// </summary>
    public void SetHat( Hat hat ) {
        bool found = false;
        int hatIndex = 0;
        foreach ( GameObject h in hats ) {
            if ( h.transform == hat.transform ) {
                found = true;
                break;
            }
            ++hatIndex;
        }

        if ( found == true ) {
            if ( !Network.isClient && !Network.isServer ) {
                SetHatInternal( hatIndex );
            } else {
                List<object> MessageParams = new List<object>();
                MessageParams.Add( hatIndex );
                networkView.RPC( "SetHatInternal", RPCMode.All, MessageParams.ToArray() );
            }
        }
    }

    [RPC]
    public void SetHatInternal( int HatIndex ) {
        if ( HatIndex >= 0 && HatIndex < hats.Count ) {

            if ( currentHat != -1 ) {
                hats[ currentHat ].GetComponent<PackedSprite>().Color = Color.black;
            }

            currentHat = HatIndex;
            AudioManager.Instance.Play( "Hat Change" );
            hats[ currentHat ].GetComponent<PackedSprite>().Color = SelectionColor();
        }
    }
	
	[RPC]
	public void P1Jump() {
        if ( TutorialManager.tutorialState != 0 && TutorialManager.tutorialState != 10 && TutorialManager.tutorialState != 13 &&
        TutorialManager.tutorialState != 14 && TutorialManager.tutorialState != 15 && TutorialManager.tutorialState != 30 && TutorialManager.tutorialState != 33
         && TutorialManager.tutorialState != 35 && TutorialManager.tutorialState != 41 ) {
            return;
        }
        
        if ( TutorialManager.tutorialState == 13 || TutorialManager.tutorialState == 33 || TutorialManager.tutorialState == 41 ) {
            TutorialManager.Step();
        }
        if ( activeHats > 0 ) {
            // The same selected hat cannot jump twice in a row; another hat must jump first or the
            // stack must empty.
            if ( lastHatJumped != null ) {
                if ( lastHatJumped == hats[ currentHat ] ) {
                    return;
                }
            }
            lastHatJumped = hats[ currentHat ];
            AudioManager.Instance.Play( "Hat Jump" );
            for ( int i = 0; i < hats.Count; ++i ) {
                if ( i < currentHat ) {
                    hats[ i ].GetComponent<Hat>().PushedDown();
                } else {
                    hats[ i ].GetComponent<Hat>().Jump();
                    break;
                }
            }
            if ( !bAI && GameManager.Inst.gameMode != eGameMode.Versus ) {
                // bLostAboveThirdHatMsg: 0 before the hint, 1 while KnockHatInternal's move hint
                // is shown, 2 once it is no longer needed. Jumping with the third hat or higher
                // before the hint, or any hat but the bottom one while it shows, ends it.
                if ( TutorialManager.Instance.bLostAboveThirdHatMsg == 0 && currentHat >= 2 ) {
                    // Zeroth
                    TutorialManager.Instance.bLostAboveThirdHatMsg = 2;
                }
                if ( TutorialManager.Instance.bLostAboveThirdHatMsg == 1 && currentHat >= 1 ) {
                    //First :D
                    TutorialManager.Instance.bLostAboveThirdHatMsg = 2;
                    TutorialManager.Instance.HideText();
                }
            }
        }
	}
	
	/// <summary>
	/// Second player's controls; an AI still gets the shift boost check but returns before movement
	/// and actions.
	/// </summary>
	public void Player2Controls() {
        
        bLocalPlayerMovingLeft = false;
        bLocalPlayerMovingRight = false;

        if ( bLocalPlayer ) {
            if ( InputManager.GetInstance().P2RightHold() || InputManager.GetInstance().P2LeftHold() ) {
                if ( InputManager.GetInstance().P2Shift() ) {
                    SetBonusMoveSpeed( bonusMoveSpeedMax );
                }
            }
        }
		if(bAI) {
			return;
		}
		
        // In a network game each machine drives its own character with player-one keys, so a P2
        // character reads P1 inputs there and P2 inputs only offline.
        if ( ( bLocalPlayer && ( ( NetworkUtilities.IsInMultiplayerGame() && InputManager.GetInstance().P1LeftHold() ) || ( !NetworkUtilities.IsInMultiplayerGame() && InputManager.GetInstance().P2LeftHold() ) ) ) || ( bMovingLeft || TouchBoosting( "left" ) ) ) {
            bNetChange = true;
            P2MoveLeft();
        }
        if ( ( bLocalPlayer && ( ( NetworkUtilities.IsInMultiplayerGame() && InputManager.GetInstance().P1RightHold() ) || ( !NetworkUtilities.IsInMultiplayerGame() && InputManager.GetInstance().P2RightHold() ) ) ) || ( bMovingRight || TouchBoosting( "right" ) ) ) {
            bNetChange = true;
            P2MoveRight();
        }
        if ( bLocalPlayer ) {
            if ( ( NetworkUtilities.IsInMultiplayerGame() && InputManager.GetInstance().P1Up() ) || ( !NetworkUtilities.IsInMultiplayerGame() && InputManager.GetInstance().P2Up() ) ) {
                CallRPC( "P2MoveUp", RPCMode.All );
            }
            if ( ( NetworkUtilities.IsInMultiplayerGame() && InputManager.GetInstance().P1Down() ) || ( !NetworkUtilities.IsInMultiplayerGame() && InputManager.GetInstance().P2Down() ) ) {
                CallRPC( "P2MoveDown", RPCMode.All );
            }
            if ( ( NetworkUtilities.IsInMultiplayerGame() && InputManager.GetInstance().P1A() ) || ( !NetworkUtilities.IsInMultiplayerGame() && InputManager.GetInstance().P2A() ) ) {
                CallRPC( "P2Jump", RPCMode.All );
            }
        }
	}
	
	/// <summary>
	/// Same bounds and facing rules as P1MoveLeft, without the tutorial flags.
	/// </summary>
	public void P2MoveLeft() {
        if(bLocalPlayer) {
            bLocalPlayerMovingLeft = true;
        }
        if ( transform.position.x > -GameManager.Inst.spawnBound && GameManager.Inst.bFancyLevel ) {
            transform.Translate( Vector3.left * MoveSpeed() * Time.smoothDeltaTime, Space.World );
            if ( bFacingRight ) {
                bFacingRight = false;
            }
        }
	}
	
	public void P2MoveRight() {
        if ( bLocalPlayer ) {
            bLocalPlayerMovingRight = true;
        }
        if ( transform.position.x < GameManager.Inst.spawnBound && GameManager.Inst.bFancyLevel ) {
            transform.Translate( Vector3.right * MoveSpeed() * Time.smoothDeltaTime, Space.World );
            if ( !bFacingRight ) {
                bFacingRight = true;
            }
        }
	}
	
	[RPC]
	public void P2MoveUp() {
		if(currentHat < activeHats - 1) {
            AudioManager.Instance.Play( "Hat Change", 0.0f, bAI ? 0.5f : 1.0f );
			SelectHat(currentHat + 1);
		}
	}
	
	[RPC]
	public void P2MoveDown() {
		if(currentHat > 0) {
            AudioManager.Instance.Play( "Hat Change", 0.0f, bAI ? 0.3f : 1.0f );
			SelectHat(currentHat - 1);
		}
	}
	
	[RPC]
	public void P2Jump() {
		if(activeHats > 0) {
            if ( lastHatJumped != null ) {
                if ( lastHatJumped == hats[ currentHat ] ) {
                    return;
                }
            }
			lastHatJumped = hats[currentHat];
            AudioManager.Instance.Play( "Hat Jump", 0.0f, bAI ? 0.3f : 1.0f );
			for(int i = 0; i < hats.Count; ++i) {
				if(i < currentHat) {
					hats[i].GetComponent<Hat>().PushedDown();
				} else {
					hats[i].GetComponent<Hat>().Jump();	
				}
			}
		}
	}
	
	public float HatYOffset() {
		return hatYOffset;
	}

	public void AddHatSilent() {
		// Vector3.one * 99999 is the no-position value; AddHatInternal then spawns the hat past
		// the right bound at the top of the stack.
		AddHat(Vector3.one * 99999, true);
	}
		
	public void AddHat() {
		AddHat(Vector3.one * 99999, false);
	}
		
	public void AddHat(Vector3 pos) {
		AddHat(pos, false);
	}
	
	public void AddHat(Vector3 pos, bool bSilent) {
        
        // The collection count grows in Score mode, for player one in single play, and for player
        // one or an offline game in versus, even when the gain delay refuses the hat.
        if ( GameManager.Inst.gameMode == eGameMode.Score || ( ( GameManager.Inst.gameMode == eGameMode.Single && !bP2 ) || ( GameManager.Inst.gameMode == eGameMode.Versus && ( MultiplayerManager.bOffline || !bP2 ) ) ) ) {
            HatCollection.Instance.Increment();
        }
        if ( hatGainDelay + lastHatGain < GameManager.GameTime ) {
            // Only the owner adds; in a network game the add goes as an RPC to everyone. The gain
            // time is stamped even for other copies, so their delay still applies.
            if ( bLocalPlayer ) {
                if ( Network.isServer || Network.isClient ) {
                    QueueRPCRequest( this, "AddHatInternal", RPCMode.All, -1.0f, pos, bSilent );
                } else {
                    AddHatInternal( pos, bSilent );
                }
            }
            lastHatGain = GameManager.GameTime;
        }
	}
	
	/// <summary>
	/// Plays the drink animation and gain sound, adds a hat below the cap, and always scores and
	/// syncs the count. The hat comes from the pool when possible.
	/// </summary>
	public void AddHatInternal(Vector3 pos, bool bSilent) {
        if ( GameManager.Inst.bFancyLevel ) {
            switch ( character ) {
                case eCharacter.Max:
                    superSprite.PlayAnim( "Max Drink" );
                    break;
                case eCharacter.Barnabas:
                    superSprite.PlayAnim( "Barnabas Drink" );
                    break;
                case eCharacter.Gunn:
                    superSprite.PlayAnim( "Gunn Drink" );
                    break;
                case eCharacter.Penny:
                    superSprite.PlayAnim( "Penny Drink" );
                    break;
                case eCharacter.Clements:
                    superSprite.PlayAnim( "Clements Drink" );
                    break;
                case eCharacter.Watson:
                    superSprite.PlayAnim( "Watson Drink" );
                    break;
                case eCharacter.Octodad:
                    superSprite.PlayAnim( "Octodad Drink" );
                    break;
                case eCharacter.Rami:
                    superSprite.PlayAnim( "Rami Drink" );
                    break;
                case eCharacter.King1:
                    superSprite.PlayAnim( "Dave Drink" );
                    break;
                case eCharacter.King2:
                    superSprite.PlayAnim( "Alex Drink" );
                    break;
                case eCharacter.King3:
                    superSprite.PlayAnim( "Ben Drink" );
                    break;
                case eCharacter.King4:
                    superSprite.PlayAnim( "Jason Drink" );
                    break;
                case eCharacter.King5:
                    superSprite.PlayAnim( "Ron Drink" );
                    break;
                default:
                    Debug.LogError( "Character ID set to " + character );
                    break;
            }
        }
        if ( !bSilent ) {
            AudioManager.Instance.Play( "Hat Gain", 0.0f, bAI ? 0.3f : 1.0f );
        }
		if(activeHats < (GameManager.Inst.bFancyLevel ? maxFancyHats : maxSimpleHats)) {
            Vector3 newPos;
            if ( pos != Vector3.one * 99999 ) {
                // z starts at -49 and grows by one per hat, giving each stacked hat its own depth.
                newPos = new Vector3( pos.x, pos.y, -49 + activeHats );
            } else {
                newPos = new Vector3( GameManager.Inst.spawnBound * 1.2f, HatYOffset() + activeHats * GameManager.Inst.HatSize, -49 + activeHats );
            }
            GameObject hat;
            if ( queuedHats.Count < 1 ) {
                hat = (GameObject)Instantiate( hatPrefab, newPos, Quaternion.identity );
                hats.Add( hat );
            } else {
                hat = queuedHats[ 0 ];
                queuedHats.RemoveAt( 0 );
                hat.collider.enabled = true;
                hats.Add( hat );
                hat.transform.position = newPos;
                hat.SetActive( true );
            }
			Hat hatComp = hat.GetComponent<Hat>();
            // From the third hat on, a new hat copies verticalMovement from the hat below it.
            if ( hats.Count > 2 ) {
                hatComp.verticalMovement = hats[ hats.Count - 2 ].GetComponent<Hat>().verticalMovement;
            }
            hat.transform.parent = hatParent.transform;
            hatComp.owner = this;
            hatComp.stackPos = activeHats;
            // The collider stays off until FixedUpdate brings the hat within 5 units of its spot.
            hat.collider.enabled = false;
            activeHats++;
			// belowHat and aboveHat form a doubly linked chain parallel to the list order;
			// KnockHatInternal unlinks a hat from it.
			if(activeHats > 1) {
				hatComp.belowHat = hats[activeHats - 2].GetComponent<Hat>();
				hatComp.belowHat.aboveHat = hatComp;
			}
			CameraManager.Instance.ChangeCamera();
			GameManager.Inst.ChangeBounds();
            // The first hat gained becomes the selection when nothing was selected.
            if ( currentHat == -1 ) {
                currentHat = 0;
                hats[ currentHat ].GetComponent<PackedSprite>().Color = SelectionColor();
			}
            if ( !bMaxedOut ) {
                if ( activeHats == ( GameManager.Inst.bFancyLevel ? maxFancyHats : maxSimpleHats ) ) {
                    GameManager.Inst.MaxHatsMessage();
                    bMaxedOut = true;
                }
            }
		}
        // Score and beer count run even when the stack is at its cap.
        GameManager.Inst.Score( bP2 );
        GameManager.Inst.GotBeer();
        SyncHatCount();
	}
	
	/// <summary>
	/// Knocks the top hat to the left; with no hats the index is -1, so callers check activeHats
	/// first.
	/// </summary>
	public void SubtractHat() {
        KnockHat( hats[ activeHats - 1 ], true );
	}
		

    /// <summary>
    /// Disables the hat's collider right away so it cannot be knocked twice, finds its index and
    /// sends the knock to all copies in a network game. A hat not in the stack gets the count as
    /// index, which KnockHatInternal rejects.
    /// </summary>
    public void KnockHat(GameObject hat, bool bLeft) {
        // guests just need to send a knock to the host successfully, they don'tneed to worry about changing their logic
        if ( lostSimpleHatStarTime + 0.5f > GameManager.GameTime ) {
            return;
        }
        hat.collider.enabled = false;
        int hatIndex = 0;
        foreach ( GameObject h in hats ) {
            if ( h.transform == hat.transform ) {
                break;
            }
            ++hatIndex;
        }

        if ( Network.isServer || Network.isClient ) {
            QueueRPCRequest( this, "KnockHatInternal", RPCMode.All, -1.0f, hatIndex, bLeft );
        } else {
            KnockHatInternal( hatIndex, bLeft );
        }

    }

    
    [RPC]
    public void KnockHatInternal( int HatIndex, bool bLeft ) {
        if ( HatIndex < 0 || HatIndex >= hats.Count ) {
            return;
        }
        GameObject hat = hats[ HatIndex ];

        lastHatKnockedPos = hat.transform.position;
        AudioManager.Instance.Play( "Hat Lose", 0.0f, bAI ? 0.3f : 1.0f );
        for ( int i = HatIndex + 1; i < activeHats; ++i ) {
            hats[ i ].GetComponent<Hat>().Drop();
        }
        hats[ HatIndex ].GetComponent<PackedSprite>().Color = Color.black;
        hats[ currentHat ].GetComponent<PackedSprite>().Color = Color.black;
        fallingHats.Add( hats[ HatIndex ] );
        hats.RemoveAt( HatIndex );
        activeHats--;


        // The selection stays if it is still in range, otherwise it moves to the new top. With
        // four hats, hat 3 selected and hat 1 knocked, three remain and the selection becomes 2;
        // an empty stack gives -1.
        if ( currentHat >= hats.Count - 1 ) {
            currentHat = hats.Count - 1;
        }

        if ( hats.Count != 0 ) {
		    hats[currentHat].GetComponent<PackedSprite>().Color = SelectionColor();
        }
		
		Hat hatComp = hat.GetComponent<Hat>();
		// A middle hat joins its neighbours to each other; an end hat clears the one link pointing
		// at it.
		if(hatComp.belowHat != null && hatComp.aboveHat != null) {
			hatComp.belowHat.aboveHat = hatComp.aboveHat;
			hatComp.aboveHat.belowHat = hatComp.belowHat;
		} else {
			if(hatComp.belowHat == null && hatComp.aboveHat != null) {
				hatComp.aboveHat.belowHat = null;	
			}
			if(hatComp.aboveHat == null && hatComp.belowHat != null) {
				hatComp.belowHat.aboveHat = null;
			}
		}
		hatComp.aboveHat = null;
		hatComp.belowHat = null;
		
		hatComp.bKnocked = true;
		// bLeft sends the hat and its spin in the negative x direction; otherwise positive.
		float sign = bLeft? -1 : 1;
        hat.rigidbody.useGravity = true;
        hat.rigidbody.AddForce( new Vector3( knockSpeed * sign, 0, 0 ) );
        hat.rigidbody.AddTorque( new Vector3( 0, 0, knockTorque * sign ) );
		CameraManager.Instance.ChangeCamera();
        GameManager.Inst.ChangeBounds();
        GameManager.Inst.LoseLife( bP2 );

        SyncHatCount();

        //tutorial 
        if ( !bAI && GameManager.Inst.gameMode != eGameMode.Versus ) {
            if ( TutorialManager.Instance.bLostHatsMsg == 0 && GameManager.Inst.bFancyLevel ) {
                TutorialManager.Instance.lostHats++;
                if ( TutorialManager.Instance.lostHats >= 2 ) {
                    TutorialManager.Instance.bLostHatsMsg = 1;
                    TutorialManager.Instance.ShowJumpText();
                }
            }
            if ( TutorialManager.Instance.bLostAboveThirdHatMsg == 0 && hats.Count > 2 ) {
                TutorialManager.Instance.lostAboveThirdHat++;
                if ( TutorialManager.Instance.lostAboveThirdHat >= 2 ) {
                    TutorialManager.Instance.bLostAboveThirdHatMsg = 1;
                    TutorialManager.Instance.ShowMoveText();
                }
            }
        }
	}

    /// <summary>
    /// Sends only the number of hats to the other copies; they rebuild the stack by count.
    /// </summary>
    public void SyncHatCount() {
        // guests CAN keep track of what they need to track in this regard, so do so, then communicate changes
        if ( bLocalPlayer ) {
            if ( Network.isServer || Network.isClient ) {
                QueueRPCRequest( this, "SyncHatCountInternal", RPCMode.Others, -1.0f, activeHats );
            }
        }
    }

    [RPC]
    public void SyncHatCountInternal(int HatCount) {
        int targetCount = Mathf.Clamp( HatCount, 0, GameManager.Inst.bFancyLevel ? maxFancyHats : maxSimpleHats );
        while ( activeHats < targetCount ) {
            int previousCount = activeHats;
            AddHatInternal( Vector3.one * 99999, false );
            // Stops if an add made no hat, so the loop cannot spin.
            if ( activeHats == previousCount ) {
                break;
            }
        }
        while ( activeHats > targetCount && hats.Count > 0 ) {
            KnockHatInternal( 0, true );
        }
    }

    /// <summary>
    /// Returns a hat to the pool from whichever list holds it; the Contains check keeps the pool
    /// free of duplicates when called twice.
    /// </summary>
    public void DeactivateHat(GameObject hat) {
        if(fallingHats.Contains(hat)) {
            fallingHats.Remove(hat);
        }
        hat.SetActive(false);
        if(hats.Contains(hat)) {
            hats.Remove(hat);
        }
        if (!queuedHats.Contains(hat)) {
            queuedHats.Add(hat);
        }
    }
    
    public void DeactivateHats() {
        // Always takes index 0 because DeactivateHat removes the hat from the list it was in.
        while(fallingHats.Count > 0) {
            DeactivateHat(fallingHats[0]);
        }
        while(hats.Count > 0) {
            DeactivateHat(hats[0]);
        }
    }

    /// <summary>
    /// Tweens between the back slot at local x -200 and the front slot at -50, shifting z by 0.75
    /// to swap depth order; moving forward takes 80% of the time. Offline Score games do not swap.
    /// </summary>
    public void Drive( float time ) {
        if ( NetworkUtilities.IsInMultiplayerGame() || GameManager.Inst.gameMode != eGameMode.Score ) {
            if ( bInFront ) {
                iTween.MoveTo( this.gameObject, iTween.Hash( "position", new Vector3( -200.0f, transform.localPosition.y, transform.localPosition.z + 0.75f ), "time", time, "easetype", iTween.EaseType.easeInOutQuad, "islocal", true ) );
            } else {
                iTween.MoveTo( this.gameObject, iTween.Hash( "position", new Vector3( -50.0f, transform.localPosition.y, transform.localPosition.z - 0.75f ), "time", time * 0.8f, "easetype", iTween.EaseType.easeInOutQuad, "islocal", true ) );
            }
            bInFront = !bInFront;
        }
    }

    /// <summary>
    /// Same swap as Drive in world coordinates, with a z shift of 1.
    /// </summary>
    public void SkySwap( float time ) {
        if ( NetworkUtilities.IsInMultiplayerGame() || GameManager.Inst.gameMode != eGameMode.Score ) {
            if ( bInFront ) {
                iTween.MoveTo( this.gameObject, iTween.Hash( "position", new Vector3( -200.0f, transform.position.y, transform.position.z + 1.0f ), "time", time, "easetype", iTween.EaseType.easeInOutQuad, "islocal", false ) );
            } else {
                iTween.MoveTo( this.gameObject, iTween.Hash( "position", new Vector3( -50.0f, transform.position.y, transform.position.z - 1.0f ), "time", time * 0.8f, "easetype", iTween.EaseType.easeInOutQuad, "islocal", false ) );
            }
            bInFront = !bInFront;
        }
    }

    /// <summary>
    /// Grey in Score mode, otherwise reddish for player one and bluish for player two; every
    /// deselected hat goes back to black.
    /// </summary>
    public Color SelectionColor()
    {
        if ( GameManager.Inst.gameMode == eGameMode.Score )
        {
            return Color.grey;
        }
        if ( !bP2 ) {
            return new Color32( 180, 80, 80, 255 );
        } else {
            return new Color32( 80, 80, 180, 255 );
        }
    }

    /// <summary>
    /// Restores rotation and scale, stops tweens and pools the stacked hats, so the next enable
    /// starts from a clean pose.
    /// </summary>
    public void OnDisable() {
        if ( hatSelector ) {
            hatSelector.SetActive( false );
        }
        transform.rotation = Quaternion.identity;
        transform.localScale = Vector3.one * startScale;
        iTween.Stop( this.gameObject );
        ResetHats();
    }
}
