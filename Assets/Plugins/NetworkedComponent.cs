/*
 * Gives a Unity object replicated position and rotation, plus a scheme for delayed RPCs that are
 * acknowledged and resent, built on the legacy NetworkView API. Awake creates a NetworkView that
 * observes this component and registers it with NetworkManager. After that, each Update does one
 * of two things: on the authoritative side it runs LocalUpdate, and on remote copies it
 * extrapolates position from a short Vector3History that OnSerializeNetworkView keeps filled.
 * Outgoing QueueRPCRequest calls are held in QueueForEnabled until 0.2 seconds of network time
 * after enabling, then sent to a typed receiver chosen by the runtime types of the parameters.
 * Every send is also kept in QueueForResend and sent again each Update until a MarkReceived reply
 * removes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NetworkedComponent : MonoBehaviour
{
    /// <summary>
    /// Static, so one flag covers every instance; when set, SetLocalUpdate treats the object as
    /// authoritative even while connected as a client.
    /// </summary>
    protected static bool bOffline = false;
    
    //PROPERTIES WITH REPLICATION
    protected UnityEngine.NetworkView NetworkViewInst;
    /// <summary>
    /// On the authoritative side Update clears this every frame before LocalUpdate. On remote
    /// copies it holds whatever the last received stream carried, and while it is false the
    /// position history is padded each frame.
    /// </summary>
    protected bool bNetChange;

    /// <summary>
    /// Null until CreateNetHelpers registers with NetworkManager, and that null check is the only
    /// thing that stops CreateNetHelpers from repeating its setup; ResetState sets it back to null.
    /// </summary>
    public NetworkManager.GameObjectNetworkState GameObjectNetState;

    //NORMAL PROPERTIES    
    private bool bFromOnEnableQueue;
    /// <summary>
    /// Network time after which the deferred queue may be flushed. It stays 0 until the first
    /// reset, which is why CheckProcessOnEnableQueue requires it to be above 0.1.
    /// </summary>
    private float TimeToProcessOnEnableQueue;
    /// <summary>
    /// While false, every QueueRPCRequest call is parked in QueueForEnabled instead of being sent,
    /// and AttemptResends does nothing.
    /// </summary>
    private bool bHasProcessedOnEnableQueue;
    /// <summary>
    /// Set by OnEnable and kept set until network time is ready, so the reset can take effect on a
    /// later frame.
    /// </summary>
    private bool bPendingResetOnEnableQueue;

    /// <summary>
    /// Selects between LocalUpdate and the remote interpolation path in Update.
    /// </summary>
    protected bool bLocalUpdate = true;
    public bool bNetManagerTracked = true;
    
    /// <summary>
    /// Calls made before the deferred queue was flushed. Their time has already been converted to
    /// network time, and their RequestID is left at the default 0.
    /// </summary>
    public List<RPCQueueForEnabledEntry> QueueForEnabled = new List<RPCQueueForEnabledEntry>();
    /// <summary>
    /// Calls that were sent but not yet acknowledged. Each keeps the RequestID it went out with,
    /// which MarkReceived matches to remove it.
    /// </summary>
    public List<RPCQueueForEnabledEntry> QueueForResend = new List<RPCQueueForEnabledEntry>();

    /// <summary>
    /// Seeded at the origin; SerializeNetworkValues and Pad add samples, and RemoteUpdate reads
    /// them.
    /// </summary>
    protected Vector3History PositionHistory = new Vector3History(Vector3.zero);

    //UNITY FUNCTIONS
    public virtual void Awake()
    {
        // Building the helpers here means the NetworkView and the NetworkManager entry exist
        // before any Start or Update uses them.
        CreateNetHelpers();
    }

    //CONTINUE NETWORK CODE
    public virtual void CreateNetHelpers()
    {
        // Because of this null check, repeated calls do nothing, which lets SetNetworkViewID and
        // RebuildNetworkView call it just to make sure NetworkViewInst and GameObjectNetState are
        // set.
        if(GameObjectNetState == null)                                                //We want to do this because the person may have already loaded the scene, but the ID won't be set for the first few frames of their computer while their computer gets their number
        {
            // Authority is decided once, from the network state at this moment; a later connect or
            // disconnect does not change it unless SetLocalUpdate is called again.
            SetLocalUpdate();
            
            NetworkViewInst = GetComponent<NetworkView>();            
            if (NetworkViewInst == null)
            {
                NetworkViewInst = gameObject.AddComponent<NetworkView>();
            }
            // Observing this component makes Unity route state synchronization through
            // OnSerializeNetworkView below.
            NetworkViewInst.observed = this;

            GameObjectNetState = NetworkManager.TrackGameObject(this);      //This assumes we need this to be tracked from the start.  If we don't, someone is getting a ton of network objects they don't need
        }
    }
    public virtual void SetLocalUpdate()
    {
        // Example: a connected client with bOffline false gets false and follows the server's
        // stream; a server, or a session with no connection at all, gets true.
        bLocalUpdate = Network.isServer || bOffline || Network.isClient == false;        //If we are offline, that means we are in an updatable state even though we are a client
    }

    public virtual void Start() { }

    public virtual void OnEnable()
    {
        // OnEnable may run before network time is available, so the reset is only flagged here,
        // and Update keeps retrying it every frame until it succeeds.
        bPendingResetOnEnableQueue = true;
        ConditionalResetProcessedQueue();
    }
    public virtual void ConditionalResetProcessedQueue()
    {
        if (bPendingResetOnEnableQueue && NetworkUtilities.bNetworkTimeIsReady)
        {
            UnityEngine.Debug.LogError("Resetting onenable queue for " + gameObject.name + " at nettime + " + NetworkUtilities.NetworkTime);
            // Clearing this sends later QueueRPCRequest calls back into QueueForEnabled until the
            // delay passes. Example: if the reset happens at network time 12.0, calls are held
            // until the first Update after 12.2.
            bHasProcessedOnEnableQueue = false;
            TimeToProcessOnEnableQueue = NetworkUtilities.NetworkTime + 0.2f;      //We want to have the message queue for a little bit of time to make sure we get any firings that have latency.
            bPendingResetOnEnableQueue = false;
        }
    }

    //MAIN FUNCTIONS
    public virtual void Update()
    {
        // The order matters. The reset must come before the flush check, and resends run only
        // after the flush, so on the frame the queue is flushed, the calls just replayed into
        // QueueForResend are also sent a second time.
        ConditionalResetProcessedQueue();
        CheckProcessOnEnableQueue();
        // Every unacknowledged call goes out again on each frame until its MarkReceived arrives,
        // so one call can be sent many times, always under the same RequestID.
        AttemptResends();

        if (bLocalUpdate)
        {
            // Cleared before LocalUpdate so a subclass can set it during this frame and have it
            // written by the next serialization.
            bNetChange = false;
            LocalUpdate();
        }
        else
        {
            // Without a flagged change, the newest position is repeated at the current time, which
            // flattens the extrapolation over the next few frames.
            if(!bNetChange)
                PositionHistory.Pad(NetworkUtilities.NetworkTime);        //Moving us to a fixed position makes us expire eventually
            RemoteUpdate();
        }
    }

    public virtual void CheckProcessOnEnableQueue()
    {
        //See if we're ready to process our calls we couldn't process the first time
        if (bHasProcessedOnEnableQueue == false && TimeToProcessOnEnableQueue > 0.1f && NetworkUtilities.NetworkTime > TimeToProcessOnEnableQueue)
        {
            UnityEngine.Debug.Log("Processed onenablequeue for " + gameObject.name);
            // The flag is set before processing because the replayed calls go back through
            // QueueRPCRequest, which would otherwise park them in QueueForEnabled again.
            bHasProcessedOnEnableQueue = true;
            ProcessOnEnableQueue();
        }        
    }

    public virtual void ResetState()
    {
        // Once this has run, the next CreateNetHelpers call repeats the full setup, since its only
        // guard is GameObjectNetState being null. Only the reference is dropped; the NetworkView
        // component stays on the object.
        NetworkViewInst = null;
        bLocalUpdate = true;
        bNetChange = false;
        GameObjectNetState = null;
        bNetManagerTracked = true;
    }

    //NETWORK CODE
    public void OnSerializeNetworkView( BitStream Stream, NetworkMessageInfo Info)
    {
        // BitStream.Serialize writes when sending and reads when receiving, so one call sequence
        // handles both directions; the order of position, rotation and bNetChange must match on
        // both ends.
        SerializeNetworkValues(Stream);
    }
    public virtual void SerializeNetworkValues(BitStream Stream)
    {
        // The position is converted to network form before Serialize and converted back after it.
        // When writing, this leaves the transform where it was; when reading, the received value
        // becomes the local position.
        Vector3 NetTransformPosition = NetworkTransformPosition(transform.position, true);
        Stream.Serialize(ref NetTransformPosition);
        transform.position = NetworkTransformPosition(NetTransformPosition, false);
        // Runs on both sender and receiver, and stamps each sample with the local network time at
        // serialization rather than any time carried in the stream.
        PositionHistory.AddNewValue(transform.position, NetworkUtilities.NetworkTime);

        Quaternion NetTransformRotation = transform.rotation;
        Stream.Serialize(ref NetTransformRotation);
        transform.rotation = NetTransformRotation;

        Stream.Serialize(ref bNetChange);
    }

    /// <summary>
    /// Returns the position unchanged here. An override must make the false direction undo the true
    /// direction, or every write would move the sender's own object.
    /// </summary>
    public virtual Vector3 NetworkTransformPosition(Vector3 InPosition, bool bLocalToNetwork)
    {
        return InPosition;
    }
    
    public virtual void LocalUpdate() { }
    public virtual void RemoteUpdate()
    {
        // Sets the position every frame from the extrapolation, so on remote copies any other
        // change to the position is overwritten.
        transform.position = InterpolateValue(PositionHistory);
    }

    //NETWORKING
    public Vector3 InterpolateValue(Vector3History History)
    {
        return History.ProjectNewValue(NetworkUtilities.NetworkTime);
    }

    //RPC WRAPPER
    public void CallRPC(string RPCName, RPCMode Mode, params object[] args)
    {
        // With no connection, the call is made directly on this component by reflection, so
        // RPCName must name a public method of this type whose parameters fit args, and Mode is
        // not used.
        if (Network.isClient || Network.isServer)
        {
            networkView.RPC(RPCName, Mode, args);
        }
        else
        {
            GetType().GetMethod(RPCName).Invoke(this, args);
        }
    }
    

    //QUEUE RPC    
    public void SetNetworkViewID(NetworkViewID NewID)
    {
        // CreateNetHelpers runs first so NetworkViewInst and GameObjectNetState are set even if
        // this arrives before the usual setup; the log below reads GameObjectNetState.
        CreateNetHelpers();
        UnityEngine.Debug.Log("Got network ID for " + gameObject.name + " and NetManagerID " + GameObjectNetState.NetManagerID + " with ID " + NewID.ToString());
        NetworkView NewNetworkView = NetworkViewInst;

        // To change the viewID, a second NetworkView is created with the new ID, and the observed
        // target and sync mode are copied onto it. Unity defers Destroy to the end of the frame,
        // so both views exist briefly.
        NetworkView NetworkViewB = (NetworkView)gameObject.AddComponent(typeof(NetworkView));
        NetworkViewB.observed = NewNetworkView.observed;
        NetworkViewB.stateSynchronization = NewNetworkView.stateSynchronization;
        NetworkViewB.viewID = NewID;

        Destroy(NewNetworkView);

        NetworkViewInst = NetworkViewB;
        // NetworkManager's record is pointed at the new view so it does not keep using the
        // destroyed one.
        GameObjectNetState.NetView = NetworkViewB;
    }

    public void RebuildNetworkView()
    {
        // Performs the same swap as SetNetworkViewID but keeps the current viewID, leaving a fresh
        // NetworkView component with identical settings.
        CreateNetHelpers();
        NetworkView OldView = NetworkViewInst;

        NetworkView NewView = (NetworkView)gameObject.AddComponent(typeof(NetworkView));
        NewView.observed = OldView.observed;
        NewView.stateSynchronization = OldView.stateSynchronization;
        NewView.viewID = OldView.viewID;

        Destroy(OldView);

        NetworkViewInst = NewView;
        GameObjectNetState.NetView = NewView;
    }

    //QUEUE RESEND
    public void AttemptResends()
    {
        //Until the enable queue is processed a resend would be queued there again without its ID
        if (bHasProcessedOnEnableQueue == false)
            return;
        // The old value is saved and restored around the loop. Setting it makes each stored
        // NetworkTimeToMakeTheCall go out unchanged instead of being read as a delay.
        bool OldFromOnEnable = bFromOnEnableQueue;
        bFromOnEnableQueue = true;
        //We went without hearing back about these messages, so send them again
        foreach (RPCQueueForEnabledEntry Entry in QueueForResend)
        {
            UnityEngine.Debug.Log("Attempting to resend ID " + Entry.RequestID + " for function " + Entry.RPCFunction + " and " + bHasProcessedOnEnableQueue);
            // Passing the stored RequestID, never -1 here, keeps QueueRPCRequestWithID from adding
            // a new resend entry, which would change QueueForResend while this foreach walks it.
            // Entries with any other NumParams are passed over.
            switch (Entry.NumParams)
            {
                case 1:
                    QueueRPCRequestWithID(Entry.CallingObject, Entry.RPCFunction, Entry.ModeToUse, Entry.NetworkTimeToMakeTheCall, Entry.RequestID, Entry.FirstParam);
                    break;
                case 2:
                    QueueRPCRequestWithID(Entry.CallingObject, Entry.RPCFunction, Entry.ModeToUse, Entry.NetworkTimeToMakeTheCall, Entry.RequestID, Entry.FirstParam, Entry.SecondParam);
                    break;
                case 3:
                    QueueRPCRequestWithID(Entry.CallingObject, Entry.RPCFunction, Entry.ModeToUse, Entry.NetworkTimeToMakeTheCall, Entry.RequestID, Entry.FirstParam, Entry.SecondParam, Entry.ThirdParam);
                    break;
            }
        }
        bFromOnEnableQueue = OldFromOnEnable;
    }
    public void ReceivedRequestID(NetworkPlayer Sender, int RequestID)
    {
        if (Sender != Network.player)       //No reason to tell someone their own request has been heard
        {
            // This is broadcast to all other peers, so only the peer whose QueueForResend holds
            // this RequestID removes anything. It is sent on every receipt, including each
            // repeated resend.
            networkView.RPC("MarkReceived", RPCMode.Others, RequestID);
        }
    }

    //RECEIVERS
    [RPC]
    public void MarkReceived(int RequestID)
    {
        //Take it off our list
        foreach (RPCQueueForEnabledEntry Entry in QueueForResend)
        {
            if (Entry.RequestID == RequestID)
            {
                UnityEngine.Debug.Log("Message was received for ID " + Entry.RequestID + " and function " + Entry.RPCFunction + " and time " + Entry.NetworkTimeToMakeTheCall + " with current immediate " + NetworkUtilities.CalculateDelayForRPCRequest(-1));
                // Breaking right after Remove ends the foreach before it touches the changed list,
                // so only the first matching entry is removed.
                QueueForResend.Remove(Entry);
                break;
            }
        }
    }







    //QUEUE LOCALLY FOR ENABLED
    public void QueueLocallyForEnabled(NetworkedComponent CallingObject, string RPCFunction, RPCMode RPCModeToUse, float DelayBeforeCalling, object FirstParam)
    {
        // The one- and two-parameter forms pad with nulls and pass the count, which
        // ProcessOnEnableQueue later uses to pick the matching overload.
        QueueLocallyForEnabled(CallingObject, RPCFunction, RPCModeToUse, DelayBeforeCalling, FirstParam, null, null, 1);
    }
    public void QueueLocallyForEnabled(NetworkedComponent CallingObject, string RPCFunction, RPCMode RPCModeToUse, float DelayBeforeCalling, object FirstParam, object SecondParam)
    {
        QueueLocallyForEnabled(CallingObject, RPCFunction, RPCModeToUse, DelayBeforeCalling, FirstParam, SecondParam, null, 2);
    }
    public void QueueLocallyForEnabled(NetworkedComponent CallingObject, string RPCFunction, RPCMode RPCModeToUse, float DelayBeforeCalling, object FirstParam, object SecondParam, object ThirdParam, int NumParams = 3)
    {
        RPCQueueForEnabledEntry NewEntry = new RPCQueueForEnabledEntry();
        NewEntry.CallingObject = CallingObject;
        NewEntry.RPCFunction = RPCFunction;
        NewEntry.ModeToUse = RPCModeToUse;
        // The delay becomes an absolute network time now, so the time spent waiting in this queue
        // does not push the call later.
        NewEntry.NetworkTimeToMakeTheCall = NetworkUtilities.CalculateDelayForRPCRequest(DelayBeforeCalling);
        NewEntry.FirstParam = FirstParam;
        NewEntry.SecondParam = SecondParam;
        NewEntry.ThirdParam = ThirdParam;
        NewEntry.NumParams = NumParams;
        UnityEngine.Debug.Log("Queued locally for enable " + NewEntry.RequestID + " function " + NewEntry.RPCFunction + " and " + bHasProcessedOnEnableQueue);
        QueueForEnabled.Add(NewEntry);
    }

    //QUEUE LOCALLY FOR RESEND
    public int QueueLocallyForResend(NetworkedComponent CallingObject, string RPCFunction, RPCMode RPCModeToUse, float DelayBeforeCalling, object FirstParam)
    {
        return QueueLocallyForResend(CallingObject, RPCFunction, RPCModeToUse, DelayBeforeCalling, FirstParam, null, null, 1);
    }
    public int QueueLocallyForResend(NetworkedComponent CallingObject, string RPCFunction, RPCMode RPCModeToUse, float DelayBeforeCalling, object FirstParam, object SecondParam)
    {
        return QueueLocallyForResend(CallingObject, RPCFunction, RPCModeToUse, DelayBeforeCalling, FirstParam, SecondParam, null, 2);
    }
    public int QueueLocallyForResend(NetworkedComponent CallingObject, string RPCFunction, RPCMode RPCModeToUse, float DelayBeforeCalling, object FirstParam, object SecondParam, object ThirdParam, int NumParams = 3)
    {
        RPCQueueForEnabledEntry NewEntry = new RPCQueueForEnabledEntry();
        // This ID goes out with the RPC and comes back in MarkReceived to clear the entry.
        NewEntry.RequestID = NetworkUtilities.GetNextRequestID();
        NewEntry.CallingObject = CallingObject;
        NewEntry.RPCFunction = RPCFunction;
        NewEntry.ModeToUse = RPCModeToUse;
        NewEntry.NetworkTimeToMakeTheCall = bFromOnEnableQueue ? DelayBeforeCalling : NetworkUtilities.CalculateDelayForRPCRequest(DelayBeforeCalling);       //From the enable queue the delay is already a network time
        NewEntry.FirstParam = FirstParam;
        NewEntry.SecondParam = SecondParam;
        NewEntry.ThirdParam = ThirdParam;
        NewEntry.NumParams = NumParams;
        UnityEngine.Debug.Log("Queuing local for resend " + NewEntry.RequestID + " function " + NewEntry.RPCFunction + " and " + bHasProcessedOnEnableQueue);
        QueueForResend.Add(NewEntry);

        // Returned so QueueRPCRequestWithID sends the call under the same ID it is tracked by.
        return NewEntry.RequestID;
    }
    
    //PROCESS QUEUE
    public void ProcessOnEnableQueue()
    {
        // Every entry is replayed with its stored network time. Because CheckProcessOnEnableQueue
        // set bHasProcessedOnEnableQueue first, each call takes the sending branch of the
        // overloads.
        bFromOnEnableQueue = true;
        // The index never advances: each pass handles QueueForEnabled[0] and removes it, so the
        // loop ends once the list is empty, and entries with an unsupported count are dropped
        // after the error.
        for( int i = 0; i < QueueForEnabled.Count; )
        {
            RPCQueueForEnabledEntry Entry = QueueForEnabled[i];
            switch (Entry.NumParams)
            {
                case 1:
                    QueueRPCRequest(Entry.CallingObject, Entry.RPCFunction, Entry.ModeToUse, Entry.NetworkTimeToMakeTheCall, Entry.FirstParam);
                    break;
                case 2:
                    QueueRPCRequest(Entry.CallingObject, Entry.RPCFunction, Entry.ModeToUse, Entry.NetworkTimeToMakeTheCall, Entry.FirstParam, Entry.SecondParam);
                    break;
                case 3:
                    QueueRPCRequest(Entry.CallingObject, Entry.RPCFunction, Entry.ModeToUse, Entry.NetworkTimeToMakeTheCall, Entry.FirstParam, Entry.SecondParam, Entry.ThirdParam);
                    break;
                default:
                    UnityEngine.Debug.LogError("Someone tried to queue an RPC call with " + Entry.NumParams + " parameters which is not supported.");
                    break;

            }
            QueueForEnabled.RemoveAt(i);
        }
        bFromOnEnableQueue = false;
    }

    //TYPED RPC FUNCTIONS
    //One
    public void QueueRPCRequest(NetworkedComponent CallingObject, string RPCFunction, RPCMode RPCModeToUse, float DelayBeforeCalling, object FirstParam)
    {
        // -1 marks a first send, which makes QueueRPCRequestWithID register a new resend entry and
        // get a fresh ID.
        QueueRPCRequestWithID(CallingObject, RPCFunction, RPCModeToUse, DelayBeforeCalling, -1, FirstParam);
    }
    public void QueueRPCRequestWithID(NetworkedComponent CallingObject, string RPCFunction, RPCMode RPCModeToUse, float DelayBeforeCalling, int OriginalRequestID, object FirstParam)
    {
        //If we haven't processed our queue yet, add ourselves to the queue instead
        if(bHasProcessedOnEnableQueue == false)
        {
            QueueLocallyForEnabled(CallingObject, RPCFunction, RPCModeToUse, DelayBeforeCalling, FirstParam);
        }
        else
        {
            if (CallingObject.networkView == null)
            {
                UnityEngine.Debug.LogError("This should have a network view.  Not calling " + RPCFunction + "() since we don't have a network view to use.");
                return;
            }

            //Find the RPC for the specified kind
            Type First = FirstParam.GetType();

            // The receiver's name comes from the last dotted segment of the runtime type's name.
            // An int is System.Int32, giving "Int32"; a float gives "Single". These select
            // QueueRPCRequestInternalInt32 or QueueRPCRequestInternalSingle.
            string[] TypeParsedName = First.ToString().Split(new char[] { '.' });
            string FunctionToGetByType = "QueueRPCRequestInternal" + TypeParsedName[TypeParsedName.Length-1];        //WE WANT THE LAST PART OF WHAT YOU PASS IN
            // The check looks only at this component's type, while the RPC goes out on
            // CallingObject's view.
            System.Reflection.MethodInfo ActualFunction = GetType().GetMethod(FunctionToGetByType);

            if (ActualFunction == null)
            {
                UnityEngine.Debug.LogError("You're using a type that hasn't been set up (or isn't supported) for RPC.  Please tell Jordan to add a new function call for " + TypeParsedName[TypeParsedName.Length - 1]);
                return;
            }

            //See if we're trying to send a call before our number is up
            float NewTime = bFromOnEnableQueue ? DelayBeforeCalling : NetworkUtilities.CalculateDelayForRPCRequest(DelayBeforeCalling);
            int NewRequestID = OriginalRequestID;
            if (NewRequestID == -1)
            {
                // The original DelayBeforeCalling is passed on, and QueueLocallyForResend converts
                // it under the same bFromOnEnableQueue rule as NewTime, so the stored time matches
                // what is sent.
                NewRequestID = QueueLocallyForResend(CallingObject, RPCFunction, RPCModeToUse, DelayBeforeCalling, FirstParam);
            }
            
            // On the receiving side Unity appends a NetworkMessageInfo, so each receiver takes the
            // sent arguments followed by that.
            CallingObject.networkView.RPC( FunctionToGetByType, RPCModeToUse, RPCFunction, NewTime, NewRequestID, FirstParam);
        }
    }
    [RPC]
    public void QueueRPCRequestInternalBoolean(string RPCFunction, float NetworkTimeToMakeTheCall, int RequestID, bool FirstParam, NetworkMessageInfo MessageInfo)
    {
        // Every receiver acknowledges first, even for an ID it has already seen, then hands the
        // call, its target network time, the sender and the ID to NetworkUtilities for scheduling.
        ReceivedRequestID(MessageInfo.sender, RequestID);
        NetworkUtilities.QueueRPCRequestInternal(this, RPCFunction, NetworkTimeToMakeTheCall, MessageInfo.sender, RequestID, FirstParam);
    }
    [RPC]
    public void QueueRPCRequestInternalInt32(string RPCFunction, float NetworkTimeToMakeTheCall, int RequestID, int FirstParam, NetworkMessageInfo MessageInfo)
    {
        ReceivedRequestID(MessageInfo.sender, RequestID);
        NetworkUtilities.QueueRPCRequestInternal(this, RPCFunction, NetworkTimeToMakeTheCall, MessageInfo.sender, RequestID, FirstParam);
    }
    [RPC]
    public void QueueRPCRequestInternalSingle(string RPCFunction, float NetworkTimeToMakeTheCall, int RequestID, Single FirstParam, NetworkMessageInfo MessageInfo)
    {
        ReceivedRequestID(MessageInfo.sender, RequestID);
        NetworkUtilities.QueueRPCRequestInternal(this, RPCFunction, NetworkTimeToMakeTheCall, MessageInfo.sender, RequestID, FirstParam);
    }
    [RPC]
    public void QueueRPCRequestInternalString(string RPCFunction, float NetworkTimeToMakeTheCall, int RequestID, string FirstParam, NetworkMessageInfo MessageInfo)
    {
        ReceivedRequestID(MessageInfo.sender, RequestID);
        NetworkUtilities.QueueRPCRequestInternal(this, RPCFunction, NetworkTimeToMakeTheCall, MessageInfo.sender, RequestID, FirstParam);
    }
    [RPC]
    public void QueueRPCRequestInternalVector3(string RPCFunction, float NetworkTimeToMakeTheCall, int RequestID, Vector3 FirstParam, NetworkMessageInfo MessageInfo)
    {
        ReceivedRequestID(MessageInfo.sender, RequestID);
        NetworkUtilities.QueueRPCRequestInternal(this, RPCFunction, NetworkTimeToMakeTheCall, MessageInfo.sender, RequestID, FirstParam);
    }

    //Two
    public void QueueRPCRequest(NetworkedComponent CallingObject, string RPCFunction, RPCMode RPCModeToUse, float DelayBeforeCalling, object FirstParam, object SecondParam)
    {
        QueueRPCRequestWithID(CallingObject, RPCFunction, RPCModeToUse, DelayBeforeCalling, -1, FirstParam, SecondParam);
    }
    public void QueueRPCRequestWithID(NetworkedComponent CallingObject, string RPCFunction, RPCMode RPCModeToUse, float DelayBeforeCalling, int OriginalRequestID, object FirstParam, object SecondParam)
    {
        //If we haven't processed our queue yet, add ourselves to the queue instead
        if (bHasProcessedOnEnableQueue == false)
        {
            QueueLocallyForEnabled(CallingObject, RPCFunction, RPCModeToUse, DelayBeforeCalling, FirstParam, SecondParam);
        }
        else
        {
            if (CallingObject.networkView == null)
            {
                UnityEngine.Debug.LogError("This should have a network view.  Not calling " + RPCFunction + "() since we don't have a network view to use.");
                return;
            }

            //Find the RPC for the specified kind
            Type First = FirstParam.GetType();
            Type Second = SecondParam.GetType();

            string[] FirstParsedName = First.ToString().Split(new char[] { '.' });
            string[] SecondParsedName = Second.ToString().Split(new char[] { '.' });
            // Example: (2.5f, Vector3.up) yields "SingleVector3". Order matters, so (int, bool)
            // finds QueueRPCRequestInternalInt32Boolean, while (bool, int) has no receiver and is
            // rejected with the error below.
            string FunctionToGetByType = "QueueRPCRequestInternal" + FirstParsedName[FirstParsedName.Length-1] + SecondParsedName[SecondParsedName.Length-1];        //WE WANT THE LAST PART OF WHAT YOU PASS IN
            System.Reflection.MethodInfo ActualFunction = GetType().GetMethod(FunctionToGetByType);

            if (ActualFunction == null)
            {
                UnityEngine.Debug.LogError("You're using a type that hasn't been set up (or isn't supported) for RPC.  Please tell Jordan to add a new function call for " + FirstParsedName[FirstParsedName.Length-1] + ", " + SecondParsedName[SecondParsedName.Length-1]);
                return;
            }

            //See if we're trying to send a call before our number is up
            float NewTime = bFromOnEnableQueue ? DelayBeforeCalling : NetworkUtilities.CalculateDelayForRPCRequest(DelayBeforeCalling);
            int NewRequestID = OriginalRequestID;
            if (NewRequestID == -1)
            {
                // Only the first send registers; resends arrive with their original ID and skip
                // this.
                NewRequestID = QueueLocallyForResend(CallingObject, RPCFunction, RPCModeToUse, DelayBeforeCalling, FirstParam, SecondParam);
            }

            CallingObject.networkView.RPC(FunctionToGetByType, RPCModeToUse, RPCFunction, NewTime, NewRequestID, FirstParam, SecondParam);
        }
    }
    [RPC]
    public void QueueRPCRequestInternalSingleSingle(string RPCFunction, float NetworkTimeToMakeTheCall, int RequestID, Single FirstParam, Single SecondParam, NetworkMessageInfo MessageInfo)
    {
        ReceivedRequestID(MessageInfo.sender, RequestID);
        NetworkUtilities.QueueRPCRequestInternal(this, RPCFunction, NetworkTimeToMakeTheCall, MessageInfo.sender, RequestID, FirstParam, SecondParam);
    }
    [RPC]
    public void QueueRPCRequestInternalSingleVector3(string RPCFunction, float NetworkTimeToMakeTheCall, int RequestID, Single FirstParam, Vector3 SecondParam, NetworkMessageInfo MessageInfo)
    {
        ReceivedRequestID(MessageInfo.sender, RequestID);
        NetworkUtilities.QueueRPCRequestInternal(this, RPCFunction, NetworkTimeToMakeTheCall, MessageInfo.sender, RequestID, FirstParam, SecondParam);
    }
    [RPC]
    public void QueueRPCRequestInternalInt32Boolean(string RPCFunction, float NetworkTimeToMakeTheCall, int RequestID, int FirstParam, bool SecondParam, NetworkMessageInfo MessageInfo)
    {
        ReceivedRequestID(MessageInfo.sender, RequestID);
        NetworkUtilities.QueueRPCRequestInternal(this, RPCFunction, NetworkTimeToMakeTheCall, MessageInfo.sender, RequestID, FirstParam, SecondParam);
    }
    [RPC]
    public void QueueRPCRequestInternalInt32Int32(string RPCFunction, float NetworkTimeToMakeTheCall, int RequestID, int FirstParam, int SecondParam, NetworkMessageInfo MessageInfo)
    {
        ReceivedRequestID(MessageInfo.sender, RequestID);
        NetworkUtilities.QueueRPCRequestInternal(this, RPCFunction, NetworkTimeToMakeTheCall, MessageInfo.sender, RequestID, FirstParam, SecondParam);
    }
    [RPC]
    public void QueueRPCRequestInternalVector3Boolean(string RPCFunction, float NetworkTimeToMakeTheCall, int RequestID, Vector3 FirstParam, bool SecondParam, NetworkMessageInfo MessageInfo)
    {
        ReceivedRequestID(MessageInfo.sender, RequestID);
        NetworkUtilities.QueueRPCRequestInternal(this, RPCFunction, NetworkTimeToMakeTheCall, MessageInfo.sender, RequestID, FirstParam, SecondParam);
    }


    //Three
    public void QueueRPCRequest(NetworkedComponent CallingObject, string RPCFunction, RPCMode RPCModeToUse, float DelayBeforeCalling, object FirstParam, object SecondParam, object ThirdParam)
    {
        QueueRPCRequestWithID(CallingObject, RPCFunction, RPCModeToUse, DelayBeforeCalling, -1, FirstParam, SecondParam, ThirdParam);
    }
    public void QueueRPCRequestWithID(NetworkedComponent CallingObject, string RPCFunction, RPCMode RPCModeToUse, float DelayBeforeCalling, int OriginalRequestID, object FirstParam, object SecondParam, object ThirdParam)
    {
        //If we haven't processed our queue yet, add ourselves to the queue instead
        if (bHasProcessedOnEnableQueue == false)
        {
            QueueLocallyForEnabled(CallingObject, RPCFunction, RPCModeToUse, DelayBeforeCalling, FirstParam, SecondParam, ThirdParam);
        }
        else
        {
            if (CallingObject.networkView == null)
            {
                UnityEngine.Debug.LogError("This should have a network view.  Not calling " + RPCFunction + "() since we don't have a network view to use.");
                return;
            }

            //Find the RPC for the specified kind
            Type First = FirstParam.GetType();
            Type Second = SecondParam.GetType();
            Type Third = ThirdParam.GetType();

            string[] FirstParsedName = First.ToString().Split(new char[] { '.' });
            string[] SecondParsedName = Second.ToString().Split(new char[] { '.' });
            string[] ThirdParsedName = Third.ToString().Split(new char[] { '.' });
            // Example: (3, 7, Vector3.zero) yields QueueRPCRequestInternalInt32Int32Vector3, the
            // only three-parameter receiver here.
            string FunctionToGetByType = "QueueRPCRequestInternal" + FirstParsedName[FirstParsedName.Length-1] + SecondParsedName[SecondParsedName.Length-1] + ThirdParsedName[ThirdParsedName.Length - 1];        //WE WANT THE LAST PART OF WHAT YOU PASS IN
            System.Reflection.MethodInfo ActualFunction = GetType().GetMethod(FunctionToGetByType);

            if (ActualFunction == null)
            {
                UnityEngine.Debug.LogError("You're using a type that hasn't been set up (or isn't supported) for RPC.  Please tell Jordan to add a new function call for " + FirstParsedName[FirstParsedName.Length-1] + ", " + SecondParsedName[SecondParsedName.Length-1] + ", " + ThirdParsedName[ThirdParsedName.Length-1]);
                return;
            }

            //See if we're trying to send a call before our number is up
            float NewTime = bFromOnEnableQueue ? DelayBeforeCalling : NetworkUtilities.CalculateDelayForRPCRequest(DelayBeforeCalling);
            int NewRequestID = OriginalRequestID;
            if (NewRequestID == -1)
            {
                NewRequestID = QueueLocallyForResend(CallingObject, RPCFunction, RPCModeToUse, DelayBeforeCalling, FirstParam, SecondParam, ThirdParam);
            }

            CallingObject.networkView.RPC(FunctionToGetByType, RPCModeToUse, RPCFunction, NewTime, NewRequestID, FirstParam, SecondParam, ThirdParam);
        }
    }
    [RPC]
    public void QueueRPCRequestInternalInt32Int32Vector3(string RPCFunction, float NetworkTimeToMakeTheCall, int RequestID, int FirstParam, int SecondParam, Vector3 ThirdParam, NetworkMessageInfo MessageInfo)
    {
        ReceivedRequestID(MessageInfo.sender, RequestID);
        NetworkUtilities.QueueRPCRequestInternal(this, RPCFunction, NetworkTimeToMakeTheCall, MessageInfo.sender, RequestID, FirstParam, SecondParam, ThirdParam);
    }

    //LOCAL RPC HELPER STRUCT
    public class RPCQueueForEnabledEntry
    {
        /// <summary>
        /// 0 for entries in QueueForEnabled; an ID from NetworkUtilities for entries in
        /// QueueForResend.
        /// </summary>
        public int RequestID;
        public NetworkedComponent CallingObject;
        public string RPCFunction;
        public RPCMode ModeToUse;
        /// <summary>
        /// Holds an absolute network time, not a delay, even though replay passes it through
        /// DelayBeforeCalling parameters.
        /// </summary>
        public float NetworkTimeToMakeTheCall;
        public object FirstParam;
        public object SecondParam;
        public object ThirdParam;
        /// <summary>
        /// Ranges from 1 to 3 and selects which overload AttemptResends and ProcessOnEnableQueue
        /// call; the unused Param fields are null.
        /// </summary>
        public int NumParams;
    }
    
    //VECTOR HELPERS
    public class Vector3History
    {
        /// <summary>
        /// Index 0 is the newest sample. Each new time shifts every entry one slot back and drops
        /// index 4.
        /// </summary>
        public Vector3[] Vectors = new Vector3[5];
        public float[] Times = new float[5];

        public Vector3History(Vector3 SeedValue)
        {
            Vectors[0] = Vectors[1] = Vectors[2] = Vectors[3] = Vectors[4] = SeedValue;
            // The differing seed times give an average step of (1 - 0) / 4 = 0.25 before any real
            // sample. ProjectNewValue therefore does not divide by zero, and it returns the seed
            // because all five vectors are equal.
            Times[0] = 1.0f;
            Times[1] = 0.0f;
        }

        //Stretch the last position since we don't know what it should be
        public void Pad(float NewTime)
        {
            // Called every frame on remote copies with no flagged change. Each new frame time
            // repeats the newest vector, so after four such frames all five entries match,
            // VectorDelta is zero and the projection stops moving.
            if (NewTime != Times[0])
            {
                AddNewValue(Vectors[0], NewTime);
            }
        }
        public void AddNewValue(Vector3 NewVector, float NewTime)
        {
            // Only Times[0] is compared, so a sample with an older time than the newest still
            // shifts in as the newest.
            if (NewTime != Times[0])
            {
                //Move our history back when times are different
                Vectors[4] = Vectors[3];
                Vectors[3] = Vectors[2];
                Vectors[2] = Vectors[1];
                Vectors[1] = Vectors[0];
                Times[4] = Times[3];
                Times[3] = Times[2];
                Times[2] = Times[1];
                Times[1] = Times[0];
                Vectors[0] = NewVector;
                Times[0] = NewTime;
            }
            else
            {
                //Time is the same, so just replace the value
                Vectors[0] = NewVector;
            }
        }
        public Vector3 GetVectorAverage()
        {
            // A plain mean of the five entries, which includes copies of the seed until five
            // distinct times have arrived.
            return (Vectors[0] + Vectors[1] + Vectors[2] + Vectors[3] + Vectors[4]) / 5.0f;
        }
        public Vector3 GetVectorAverageFromPosition(Vector3 FromPosition)
        {
            // Equals GetVectorAverage() minus FromPosition.
            return ((Vectors[0]-FromPosition) + (Vectors[1]-FromPosition) + (Vectors[2]-FromPosition) + (Vectors[3]-FromPosition) + (Vectors[4]-FromPosition)) / 5.0f;
        }
        public Vector3 ProjectNewValue(float CurrentTime)
        {
            Vector3 VectorDelta = new Vector3(0.0f, 0.0f, 0.0f);
            float TimeDelta = 0.0f;
            
            for (int i = 0; i < 4; ++i)
            {
                //This well probably have the same result as dividing by 4 in the end, but do it this way just in case we have more than 5
                VectorDelta += Vectors[i] - Vectors[i+1];
                // The sums telescope: VectorDelta ends as (Vectors[0] - Vectors[4]) / 4 and
                // TimeDelta as (Times[0] - Times[4]) / 4, the mean change per sample.
                TimeDelta += Times[i] - Times[i+1];
            }
            VectorDelta /= 4.0f;
            TimeDelta /= 4.0f;
            // Example: x values 4, 3, 2, 1, 0 at times 2.0, 1.9, 1.8, 1.7, 1.6 give a step of 1
            // per 0.1 seconds; at time 2.05, Pct is 0.5 and the result is x = 4.5. Past Times[0]
            // it extrapolates linearly with no limit.
            float Pct = (CurrentTime - Times[0]) / TimeDelta;
            return Vectors[0] + (VectorDelta * Pct);
        }
    }
}
