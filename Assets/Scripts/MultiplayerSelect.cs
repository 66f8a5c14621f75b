/*
 * Runs the multiplayer lobby. Peers from PeerFinder sit at random seats as name buttons; tapping
 * one sends a challenge, and a challenge that comes in raises an accept or reject prompt. The
 * NetworkUtilities callbacks set in Awake drive the prompt. Once a connection forms,
 * DrinkHandleHostJoin starts hosting or joining and opens the settings screen for two-player
 * selection.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiplayerSelect : MonoBehaviour {
	
	public Title title;
	
	public PackedSprite[] buttons;
	
	/// <summary>
	/// Five seats, each holding a client list index plus one, with 0 meaning empty. Seat s uses
	/// buttons s*2 and s*2+1.
	/// </summary>
	int[] occupiedSeats = new int[5];
	
	private SpriteText[] buttonText;
	
	public bool bAlreadyHandledHostJoin;
	
	public GameObject prompt;
	
	public AutoSpriteBase promptBox;
	
	public SpriteText promptMessage;
	
	public GameObject[] promptButtons;
	
	private float DelayedStartOfNewHostJoinAttempt;
	
	public void Awake()
	{
		// Gives NetworkUtilities the handlers below: one for a formed connection, one for a
		// challenge that comes in, and one for a denied challenge.
		NetworkUtilities.SetUpGameCallbacks(DrinkHandleHostJoin, ShowPrompt, ConnectionAttemptRejected);
		buttonText = new SpriteText[buttons.Length];
		for (int i = 0; i < buttons.Length; i++)
		{
			buttonText[i] = buttons[i].GetComponentInChildren<SpriteText>();
		}
	}
	
	public void OnEnable()
	{
		prompt.SetActive(false);
		bAlreadyHandledHostJoin = false;
		// Each opening drops existing connections and resets the join guard, so a new match can be
		// handled.
		NetworkUtilities.DisconnectAll();
		ClearClientList();
	}
	
	public void ClearClientList()
	{
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].gameObject.SetActive(false);
			buttonText[i].Text = string.Empty;
		}
		for (int i = 0; i < occupiedSeats.Length; i++)
		{
			occupiedSeats[i] = 0;
		}
	}
	
	public void UpdateClients()
	{
		ClearClientList();
		List<PeerFinder.ClientData> ClientList = PeerFinder.GetClientList();
		// No more clients are seated than there are buttons. PopulateSeat also ignores clients
		// once all five seats are taken.
		for (int i = 0; i < buttons.Length && i < ClientList.Count; i++)
		{
			PopulateSeat(i, ClientList[i].ClientName.Trim());
		}
	}
	
	public void Join(int table)
	{
		// Turns the stored seat value back into a client index, so a value of 3 gives index 2. The
		// list is fetched again at this point.
		int clientindex = occupiedSeats[table] - 1;
		List<PeerFinder.ClientData> ClientList = PeerFinder.GetClientList();
		if (ClientList.Count > clientindex)
		{
			NetworkUtilities.StartGameWithPlayers(ClientList[clientindex].Client);
			ShowWaitingPrompt();
		}
	}
	
	public void ShowWaitingPrompt()
	{
		prompt.SetActive(true);
		promptButtons[2].SetActive(false);
		promptButtons[0].SetActive(false);
		promptButtons[1].SetActive(false);
		promptMessage.transform.localPosition = new Vector3(0, 0, -1);
		promptMessage.Text = "Challenge sent. Awaiting reply...";
		promptBox.height = 400;
	}
	
	public void DrinkHandleHostJoin(NetworkUtilities.NetworkHost Client, bool bLocalIsServer)
	{
		// Only the first call after the screen opens starts a match; later calls are ignored until
		// OnEnable clears the flag.
		if (!bAlreadyHandledHostJoin)
		{
			bAlreadyHandledHostJoin = true;
			GameManager.Inst.bFancyLevel = true;
			NetworkUtilities.StopPeerFinder();
			if (bLocalIsServer)
			{
				DrinkMultiplayerManager.HostGame();
			}
			else
			{
				DrinkMultiplayerManager.JoinGame(Client);
			}

			// Set on the screen's own component, which is there before the screen first wakes, so
			// that opening it shows the match's character screen.
			title.settings.GetComponent<SettingsSF>().bFromMultiLobby = true;
	
			title.Settings();
			// Allows for SettingsSF having no instance at this point.
			if (SettingsSF.GetInstance() != null)
				SettingsSF.GetInstance().EnableTwoPlayerSelect();
		}
	}
	
	public void ShowPrompt(PeerFinder.ClientData Client)
	{
		// Holds back challenge prompts until the cooldown set by Reject has passed.
		if (Time.timeSinceLevelLoad > DelayedStartOfNewHostJoinAttempt)
		{
			prompt.SetActive(true);
			promptButtons[2].SetActive(false);
			promptButtons[0].SetActive(true);
			promptButtons[1].SetActive(true);
			promptMessage.transform.localPosition = new Vector3(0, 100, -1);
			promptMessage.Text = Client.ClientName + " has challenged your honor.";
			promptBox.height = 600;
		}
	}
	
	public void ConnectionAttemptRejected()
	{
		promptButtons[2].SetActive(true);
		promptMessage.transform.localPosition = new Vector3(0, 0, -1);
		promptMessage.Text = "Challenge denied.";
		promptBox.height = 400;
	}
	
	public void Reject()
	{
		prompt.SetActive(false);
		NetworkUtilities.RejectConnectRequest();
		// Sets the time before which ShowPrompt stays silent.
		DelayedStartOfNewHostJoinAttempt = Time.timeSinceLevelLoad + NetworkUtilities.NetworkDelayBeforeAssumingMessageSent;
	}
	
	public void Accept()
	{
		NetworkUtilities.AcceptConnectRequest();
	}
	
	public void ClosePrompt()
	{
		prompt.SetActive(false);
	}
	
	public void PopulateSeat(int multiplayerIndex, string name)
	{
		List<int> freeSeats = new List<int>();
		
		for (int i = 0; i < occupiedSeats.Length; i++)
		{
			if (occupiedSeats[i] == 0)
			{
				freeSeats.Add(i);
			}
		}
		
		if (freeSeats.Count == 0)
		{
			return;
		}
		
		// Picks a random free seat. With seats 1 and 3 free, Random.Range(0, 2) returns 0 or 1
		// (the max is exclusive), which gives seat 1 or 3.
		int seat = freeSeats[Random.Range(0, freeSeats.Count)];
		
		occupiedSeats[seat] = multiplayerIndex + 1;
		
		// Puts the name on one of the seat's two buttons at random and plays a random animation
		// from 0 to 4.
		if (Random.value > 0.5f)
		{
			buttons[seat * 2].gameObject.SetActive(true);
			buttons[seat * 2].PlayAnim(Random.Range(0, 5));
			buttonText[seat * 2].Text = name;
		}
		else
		{
			buttons[seat * 2 + 1].gameObject.SetActive(true);
			buttons[seat * 2 + 1].PlayAnim(Random.Range(0, 5));
			buttonText[seat * 2 + 1].Text = name;
		}

	}
	
	/// <summary>
	/// Fixed-argument wrappers, so each seat button can call Join without a parameter.
	/// </summary>
	public void Join1()
	{
		Join(0);
	}
	public void Join2()
	{
		Join(1);
	}
	public void Join3()
	{
		Join(2);
	}
	public void Join4()
	{
		Join(3);
	}
	public void Join5()
	{
		Join(4);
	}
	
	public void Offline()
	{
		
	}
}
