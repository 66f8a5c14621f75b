/*
 * Estimates the clock offset between this device and one peer over UDP, then shifts
 * NetworkUtilities.NetworkTime on the client side by that offset. Start launches a background
 * thread whose loop calls SendNecessaryInfo to resend the packet for the current stage. It then
 * calls HandleSocketCommunication, which waits briefly for a packet from the peer and moves the
 * stage on through the Record methods. Each round gathers four timestamps: server send, client
 * receive, client send and server receive. The client keeps each completed round and, after
 * SyncRounds of them, averages their offsets and applies the result. All state is static and
 * shared between the calling thread and the sync thread.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

public class TimeSync {
   
	/// <summary>
	/// Every socket binds to this as its local port, and it is also the destination port on the
	/// peer, so both ends must use the same value.
	/// </summary>
	public static int AppPort;

	/// <summary>
	/// Each packet begins with one of these four-byte prefixes. They differ only in the last byte,
	/// so a packet matches at most one.
	/// </summary>
	private static byte[] ServerTimeMagic = { 250, 125, 101, 20 };
	private static byte[] ClientTimeMagic = { 250, 125, 101, 21 };
	private static byte[] ServerFollowupMagic = { 250, 125, 101, 22 };
	private static byte[] RetryMagic = { 250, 125, 101, 23 };

	// Number of times to run the timestamp sync before checking results
	private static int SyncRounds = 10;
	
	// Stored list of records that resulted from syncing
	private static List<SendRecord> SyncRecords = new List<SendRecord>();

	// Record being computed but not applied yet
	private static SendRecord CurrentRecord = null;

	// Different stages of timestamp sending
	enum SyncStage
	{
		/// <summary>
		/// Server path: Waiting, SendingServerTime, WaitingOnSuccessFail, then back to
		/// SendingServerTime when a retry packet arrives. Client path: Waiting, SendingClientTime,
		/// then Waiting again after each follow-up.
		/// </summary>
		Stage_Waiting = 0,
		Stage_SendingServerTime = 1,
		Stage_SendingClientTime = 2,
		Stage_WaitingOnSuccessFail=3
	};

	// socket packets to be sent
	enum PacketType
	{
		Packet_None = 0,
		Packet_ServerTime = 1,
		Packet_ClientTime = 2,
		Packet_ServerFollowup = 3,
		Packet_Retry = 4,
		Packet_SyncSuccess = 5
	};
	

	/// <summary>
	/// The sync thread reads bKeepSyncing on every pass. The thread sets bFinished when it leaves
	/// its loop, and Stop polls it.
	/// </summary>
	public static bool bKeepSyncing = false;
	public static bool bFinished = false;

	public static NetworkUtilities.NetworkHost OtherPeer;

	/// <summary>
	/// Holds one round's timestamps. The two server fields come from the server's clock and the two
	/// client fields from the client's clock.
	/// </summary>
	private class SendRecord
	{
		public float ServerSentTime = 0f;
		public float ClientRecvTime = 0f;
		public float ClientSentTime = 0f;
		public float ServerRecvTime = 0f;

		public float GetEstimatedOffset()
		{
			// Computes ((ClientRecv - ServerSent) - (ServerRecv - ClientSent)) / 2, which assumes
			// equal delay in each direction. Example: the server sends at 10.0, the client
			// receives at 15.1 and replies at 15.2, and the server receives at 10.3. That gives
			// (5.1 - (-4.9)) / 2 = 5.0, so the client clock runs 5.0 ahead.
			return ((ClientRecvTime - ServerSentTime - ServerRecvTime + ClientSentTime) / 2f);
		}
	};

	public static int CurrentRound = 0;
	/// <summary>
	/// Holds the offset already applied to NetworkTime. RecordServerFollowUp subtracts only the
	/// change from this value.
	/// </summary>
	public static float CalculatedOffset = 0f;
	static SyncStage CurrentStage = SyncStage.Stage_Waiting;

	public static void Log(string StringToLog)
	{
		UnityEngine.Debug.Log(StringToLog);
	}
	
	public static void ResetRound()
	{
		Log("Resetting round");
		CurrentRound = 0;
		CurrentStage = SyncStage.Stage_Waiting;
		Log("Setting stage to Waiting");
		// reset array each round 
		SyncRecords = new List<SendRecord>();
		// A value of -1 marks a timestamp that has not been filled in yet.
		CurrentRecord = new SendRecord();
		CurrentRecord.ServerSentTime = -1f;
		CurrentRecord.ClientRecvTime = -1f;
		CurrentRecord.ClientSentTime = -1f;
		CurrentRecord.ServerRecvTime = -1f;

		CalculatedOffset = 0f;
	}

	public static void ResetTimeSyncData()
	{
		bKeepSyncing = false;
		bFinished = false;
		ResetRound ();

		// Unlike ResetRound, this also zeroes the shared clock.
		NetworkUtilities.NetworkTime = 0f;
	}

	public static void Start(int PortToUse, NetworkUtilities.NetworkHost PeerToSyncWith)
	{
		Log("Starting TimeSync");

		// already running: the earlier thread is stopped, and waited for, before the reset below
		if(bKeepSyncing)
		{
			Stop(true);
		}

		ResetTimeSyncData ();

		NetworkUtilities.GetIP ();

        NetworkUtilities.GetDeviceName ();
		
		AppPort = PortToUse;
		OtherPeer = PeerToSyncWith;
		
		// start up net loop in case it wasn't already running
		bKeepSyncing = true;
		Log("Starting TimeSync Thread");
		// ThreadedLoop runs until Stop clears bKeepSyncing. This method returns without waiting
		// for the thread.
		new Thread(() => {
			ThreadedLoop();
		}).Start();
		Log("TimeSync Running");
	}
	
	public static void Stop(bool bBlock = false)
	{
		Log("Stopping TimeSync");
		
		bKeepSyncing = false;
		// With bBlock set, this polls every 100 ms until the thread sets bFinished, which can take
		// up to one receive timeout. Without bBlock, it returns while the thread may still be in
		// its last pass.
		while(!bFinished && bBlock)
		{
			Thread.Sleep(100);
		}
		
		Log("TimeSync Stopped");
	}
	
	public static void ThreadedLoop()
	{
		bFinished = false;

		Log("TimeSync Thread Started");

		// continuing to sync.
		while(bKeepSyncing)
		{
			// Each pass first resends the current stage's packet, then handles at most one
			// incoming packet. Any exception is logged and the loop keeps going.
			try
			{
				// do we need to send any UDP packets that we haven't?
				SendNecessaryInfo ();
				// Process class defined socket communication
				HandleSocketCommunication();
			}
			catch(Exception e)
			{
				UnityEngine.Debug.LogError("Exception thrown " + e.ToString());
			}

		}

		bFinished = true;

		Log("TimeSync done syncing.");
	}

	static void SendUDPPacket(ref IPEndPoint Destination, string StringData, ref byte[] MagicBytes)
	{
		try
		{
			byte[] SentBytes = System.Text.Encoding.UTF8.GetBytes(StringData);
			// The layout is the magic prefix followed by the UTF-8 payload. A retry packet has an
			// empty payload, so it is just the four magic bytes.
			byte[] AllBytes = new byte[MagicBytes.Length + SentBytes.Length];
			System.Buffer.BlockCopy(MagicBytes, 0, AllBytes, 0, MagicBytes.Length);
			System.Buffer.BlockCopy(SentBytes, 0, AllBytes, MagicBytes.Length, SentBytes.Length);

			// This socket also binds AppPort locally, so the peer sees AppPort as the source port.
			// The receive socket is already closed by now, because sending and receiving take
			// turns on the sync thread.
			UdpClient client = new UdpClient(AppPort, AddressFamily.InterNetwork);
			client.Connect(Destination);
			// Send packet
			client.Send(AllBytes, AllBytes.Length);

			client.Close();
		}
		// catch socket exception
		catch(SocketException e)
		{
			// Socket errors are dropped here, and the next pass sends again.
			e.ToString();
		}
	}

	// compare magic bytes
	static bool CheckMagicMatchesMagic(ref byte[] RawBytes, ref byte[] MagicBytes)
	{
		bool bMagicCheck = false;
		// does the packet contain the right magic?
		if(RawBytes.Length >= MagicBytes.Length)
		{
			bMagicCheck = true;
			// compare bytes for the magic
			for(int i = 0; i < MagicBytes.Length; i++)
			{
				if(RawBytes[i] != MagicBytes[i])
				{
					bMagicCheck  = false;
				}
			}
		}

		return bMagicCheck;
	}

	// check for sent data, returns the type of packet that was handled
	static PacketType HandleSocketCommunication()
	{
			PacketType FoundPacketType = PacketType.Packet_None;
			IPEndPoint e = new IPEndPoint(IPAddress.Any, 0);
			// A new socket is bound on each call. With the 100 ms ReceiveTimeout, Receive throws a
			// SocketException when nothing arrives; the catch below absorbs it and Packet_None is
			// returned.
			UdpClient client = new UdpClient(AppPort);
			client.Client.ReceiveTimeout = 100;
			
			try
			{
				// Blocks until a message returns on this socket from a remote host.
				Byte[] receiveBytes = client.Receive(ref e);
				client.Close();

				// only packets from the peer we are syncing with take part in the exchange
				IPAddress PeerAddress;
				// Only the address is compared, not the source port. If OtherPeer is null or its
				// IP does not parse, every packet is dropped.
				if(OtherPeer == null || !IPAddress.TryParse(OtherPeer.IP, out PeerAddress) || !PeerAddress.Equals(e.Address))
				{
					return FoundPacketType;
				}

				// check all magics
				if(CheckMagicMatchesMagic(ref receiveBytes, ref ServerTimeMagic))
				{
					FoundPacketType = PacketType.Packet_ServerTime;
				}
				if(CheckMagicMatchesMagic(ref receiveBytes, ref ClientTimeMagic))
				{
					FoundPacketType = PacketType.Packet_ClientTime;
				}
				if(CheckMagicMatchesMagic(ref receiveBytes, ref ServerFollowupMagic))
				{
					FoundPacketType = PacketType.Packet_ServerFollowup;
				}
				if(CheckMagicMatchesMagic(ref receiveBytes, ref RetryMagic))
				{
					// A retry packet sets the stage directly, whatever the stage was, and leaves
					// FoundPacketType at Packet_None. On the server, this restarts the sending of
					// server time after a follow-up.
					CurrentStage = SyncStage.Stage_SendingServerTime;
				}

				// use packet type to handle packet accordingly
				if(FoundPacketType == PacketType.Packet_ServerTime)
				{
					// The payload is the server's NetworkTime as text. It is recorded only if it
					// parses.
					string ReceivedString = System.Text.Encoding.ASCII.GetString(receiveBytes, ServerTimeMagic.Length, receiveBytes.Length - ServerTimeMagic.Length);
					float ServerSendTime = 0f;
					if(float.TryParse(ReceivedString, out ServerSendTime))
					{
						RecordServerTime(ServerSendTime);
					}
				}
				else if(FoundPacketType == PacketType.Packet_ClientTime)
				{
					string ReceivedString = System.Text.Encoding.ASCII.GetString(receiveBytes, ClientTimeMagic.Length, receiveBytes.Length - ClientTimeMagic.Length);
					float InnerServerSendTime = 0f;
					float InnerClientRecvTime = 0f;
					float InnerClientSendTime = 0f;
					// Splitting with a limit of 3 keeps any extra ';' in the last field. Fewer
					// than three fields, or any number that fails to parse, drops the packet.
					string[] Fields = ReceivedString.Split(new char[] { ';' }, 3);
					if(Fields.Length == 3)
					{
						string SendString = Fields[0];
						string RecvString = Fields[1];
						string LastSendString = Fields[2];
						
						if(float.TryParse(SendString, out InnerServerSendTime) && float.TryParse(RecvString, out InnerClientRecvTime)
						   && float.TryParse (LastSendString, out InnerClientSendTime))
						{
							RecordClientTime(InnerServerSendTime, InnerClientRecvTime, InnerClientSendTime);
						}
					}
				}
				else if(FoundPacketType == PacketType.Packet_ServerFollowup)
				{
					string ReceivedString = System.Text.Encoding.ASCII.GetString(receiveBytes, ServerFollowupMagic.Length, receiveBytes.Length - ServerFollowupMagic.Length);
					float InnerServerSendTime = 0f;
					float InnerClientRecvTime = 0f;
					float InnerClientSendTime = 0f;
					float InnerServerRecvTime = 0f;
					// The same rule applies here with four fields, in the order ServerSent,
					// ClientRecv, ClientSent, ServerRecv.
					string[] Fields = ReceivedString.Split(new char[] { ';' }, 4);
					if(Fields.Length == 4)
					{
						string SendString = Fields[0];
						string RecvString = Fields[1];
						string LastSendString = Fields[2];
						string LastRecvString = Fields[3];
						
						UnityEngine.Debug.LogError("Followup with " + SendString + " " + LastRecvString + " " + LastSendString + " " + RecvString + " current " + CurrentStage + " " + CurrentRound + " " + SyncRounds);

						if(float.TryParse(SendString, out InnerServerSendTime) && float.TryParse(RecvString, out InnerClientRecvTime)
						   && float.TryParse (LastSendString, out InnerClientSendTime) && float.TryParse (LastRecvString, out InnerServerRecvTime))
						{
							RecordServerFollowUp(InnerServerSendTime, InnerClientRecvTime, InnerClientSendTime, InnerServerRecvTime);
						}
					}
				}
			}
			// catch socket exception
			catch(SocketException e2)
			{
				e2.ToString();
			}
			finally
			{
				try
				{
					client.Close();
				}
				catch(SocketException e3)
				{
					e3.ToString();
				}
			}
		return FoundPacketType;
	}

	// function to call over and over again.
	public static void SendNecessaryInfo()
	{
		// The server leaves Waiting on its first pass. The client stays in Waiting and sends empty
		// retry packets until a server-time packet arrives.
		if(CurrentStage == SyncStage.Stage_Waiting)
		{
            if (NetworkUtilities.bIsServer)
            {
                Log("Setting stage to SendingServerTime");
                CurrentStage = SyncStage.Stage_SendingServerTime;
            }
            else
            {
				IPEndPoint e = new IPEndPoint(IPAddress.Parse(OtherPeer.IP), AppPort);
				// send message to other peer letting them know we're ready to send the first packet
				SendUDPPacket(ref e , string.Empty, ref RetryMagic);
            }
		}
		else if(CurrentStage == SyncStage.Stage_SendingServerTime)
		{
			IPEndPoint e = new IPEndPoint(IPAddress.Parse(OtherPeer.IP), AppPort);
			// This is sent on every pass, and each copy carries the NetworkTime at that send, so
			// whichever copy the client accepts holds its own send time.
			string ServerSendTime = NetworkUtilities.NetworkTime.ToString();
			
			SendUDPPacket(ref e , ServerSendTime, ref ServerTimeMagic);
		}
		else if(CurrentStage == SyncStage.Stage_SendingClientTime)
		{
			IPEndPoint e = new IPEndPoint(IPAddress.Parse(OtherPeer.IP), AppPort);
			// Echoes the server's time and the client's receive time, and appends the client's
			// current time as its send time.
			string ClientInfoString = CurrentRecord.ServerSentTime.ToString() + ";" + CurrentRecord.ClientRecvTime.ToString() + ";" + NetworkUtilities.NetworkTime.ToString();
			
			SendUDPPacket(ref e , ClientInfoString, ref ClientTimeMagic);
		}
		else if(CurrentStage == SyncStage.Stage_WaitingOnSuccessFail)
		{
			IPEndPoint e = new IPEndPoint(IPAddress.Parse(OtherPeer.IP), AppPort);
			// Keeps resending all four timestamps until the client's next retry packet puts this
			// side back in SendingServerTime.
			string ServerFollowup = CurrentRecord.ServerSentTime.ToString() + ";" + CurrentRecord.ClientRecvTime.ToString() + ";" + CurrentRecord.ClientSentTime.ToString() + ";" + CurrentRecord.ServerRecvTime.ToString();
			
			SendUDPPacket(ref e , ServerFollowup, ref ServerFollowupMagic);
		}
	}

	// record server's time, continue sending
	public static void RecordServerTime(float ServerSentTime)
	{
        // Acts only in Waiting, so copies of the server-time packet after the first are ignored.
        // ClientRecvTime is this side's clock at the moment of receipt.
        if (CurrentStage == SyncStage.Stage_Waiting)
		{
			CurrentRecord.ServerSentTime = ServerSentTime;
			CurrentRecord.ClientRecvTime = NetworkUtilities.NetworkTime;
			
			CurrentStage = SyncStage.Stage_SendingClientTime;
			Log("Setting stage to SendingClientTime");
		}
	}

	// used as server
	// record all times recieved from client, send final statement
	public static void RecordClientTime(float ServerSentTime, float ClientRecvTime, float ClientSentTime)
	{
		// Acts only while server time is being sent, so repeated client packets for the same round
		// are ignored once a record is taken.
		if(CurrentStage == SyncStage.Stage_SendingServerTime)
		{
			CurrentRecord.ServerSentTime = ServerSentTime;
			CurrentRecord.ClientRecvTime = ClientRecvTime;
			CurrentRecord.ClientSentTime = ClientSentTime;
			CurrentRecord.ServerRecvTime = NetworkUtilities.NetworkTime;

            CurrentStage = SyncStage.Stage_WaitingOnSuccessFail;
			Log("Setting stage to WaitingOnSuccessFail");

		}
	}

	// used as client
	// complete timestemp, check current round, or calculate offset if we're on our last round.
	public static void RecordServerFollowUp(float ServerSentTime, float ClientRecvTime, float ClientSentTime, float ServerRecvTime)
	{
		// Acts only in SendingClientTime, so each round is stored once even though the server
		// keeps repeating its follow-up.
		if(CurrentStage == SyncStage.Stage_SendingClientTime)
		{
			CurrentRecord.ServerSentTime = ServerSentTime;
			CurrentRecord.ClientRecvTime = ClientRecvTime;
			CurrentRecord.ClientSentTime = ClientSentTime;
			CurrentRecord.ServerRecvTime = ServerRecvTime;

			SyncRecords.Add (CurrentRecord);
			CurrentRound++;
			
			// we've run enough rounds, check if we meet distribution criteria and apply offset
			if(CurrentRound >= SyncRounds)
			{
				// Once NetworkManager.bTimeSyncDone is set, reaching this point again changes
				// nothing. Only the change from OldOffset is subtracted: with OldOffset 0 and a
				// new offset of 5.0, NetworkTime drops by 5.0.
				if(MeetsDistributionCriteria() && !NetworkManager.bTimeSyncDone)
				{
				float OldOffset = CalculatedOffset;
					// find offset
					CalculateOffset();
					
					Log("Estimated offset at " + CalculatedOffset + ".  Adjusting NetworkTime appropriately.");
					NetworkUtilities.NetworkTime -= (CalculatedOffset - OldOffset);

					UnityEngine.Debug.LogError("Adjusting nettime to new value of " + NetworkUtilities.NetworkTime);

				NetworkManager.TimeSyncDone();
				}
				else if(!NetworkManager.bTimeSyncDone)
				{
					// A rejected set discards all records and starts the count again from zero.
					ResetRound();
				}
			}
			// otherwise, reset round and set stage back to waiting
			else
			{
				// A new object is needed here because the filled one now sits in SyncRecords.
				CurrentRecord = new SendRecord();
				CurrentRecord.ServerSentTime = -1f;
				CurrentRecord.ClientRecvTime = -1f;
				CurrentRecord.ClientSentTime = -1f;
				CurrentRecord.ServerRecvTime = -1f;

				CurrentStage = SyncStage.Stage_Waiting;
			}
		}
	}
	// check variance, etc.
	public static bool MeetsDistributionCriteria()
	{
		Log("Meets distribution criteria");
		// Returns true on every call, so the averaged offset is accepted after SyncRounds rounds.
		bool bMeetsCriteria = true;
		return bMeetsCriteria;
	}
	// find average of estimated offsets
	public static void CalculateOffset()
	{
		// Takes the plain mean of the per-round estimates. When called from RecordServerFollowUp,
		// the list holds at least SyncRounds records; an empty list would give NaN from the float
		// division 0f / 0.
		float OffsetSum = 0;

		for(int i = 0; i < SyncRecords.Count; i++)
		{
			OffsetSum += SyncRecords[i].GetEstimatedOffset();
		}

		CalculatedOffset = OffsetSum / SyncRecords.Count;
	}
}
