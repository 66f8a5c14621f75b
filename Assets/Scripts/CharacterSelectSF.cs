/*
 * Runs one player's character-select panel. The current character's portrait and name slide in
 * from off-screen while the previous ones slide out, the player's selection sprite follows the
 * chosen icon, and locked characters are shown grey with a store prompt. Button handlers call
 * CharacterEvent, which either previews a character through ChangeCharacter or confirms it through
 * Select and ShowSelectionMade; the confirmed character is written into a GameManager player.
 * State is shared with SettingsSF (ready and store buttons, selection sprites, the second panel),
 * and player one's changes are reported to DrinkMultiplayerManager. Player one and player two use
 * the same class, and bP2 mirrors the slide direction.
 */
using UnityEngine;
using System.Collections;

public class CharacterSelectSF : MonoBehaviour
{
	public bool bP2;
    /// <summary>
    /// True only for the player-two panel while not offline; in that case the store prompt is never
    /// shown or hidden for this panel.
    /// </summary>
    public bool bP2Online { get { return bP2 && !MultiplayerManager.bOffline ? true : false; } }

	public SettingsSF settings;

	public GameObject[] CharacterIcons;

	public Vector2 offset;
	public GameObject[] Characters;
	public GameObject[] Names;
	public float nameOffset;

	/// <summary>
	/// Currently shown character. CharacterIcons, Characters and Names are indexed in parallel by
	/// it; 13 is the random slot.
	/// </summary>
	public int index;

	/// <summary>
	/// OnEnable clears this, so the next Update replays Idle on every portrait and re-highlights
	/// once.
	/// </summary>
	private bool bLateEnable;

	public SpriteText[] storeText;
	bool selected;
	bool bNotAvailable;
	public AudioSource audioSource;
	public AudioClip[] selectSounds;

	/// <summary>
	/// Set for two frames after enable when using a controller or coming from the lobby; it blocks
	/// a same-index confirm of the preselected character.
	/// </summary>
	bool bControllerFirstSelection;
	/// <summary>
	/// Off-screen x is -Screen.width * dir. With a 1280-wide screen, player one parks at -1920 and
	/// player two at +1920; names settle at nameOffset * dir.
	/// </summary>
	float dir;
	void OnEnable()
	{
		bLateEnable = false;
		selected = false;
		dir = bP2 ? -1.5f : 1.5f;
		foreach(GameObject g in Characters)
		{
			iTween.Stop(g);
			// Stops leftover tweens and parks every portrait and name off-screen, so every
			// slide-in starts from the same place.
			g.transform.localPosition = new Vector3(-Screen.width * dir, g.transform.localPosition.y, g.transform.localPosition.z);
		}
		foreach(GameObject g in Names)
		{
			iTween.Stop(g);
			g.transform.localPosition = new Vector3(-Screen.width * dir, g.transform.localPosition.y, g.transform.localPosition.z);
		}
		if(!bP2)
		{
			// Player one restores the last character, while player two keeps its serialized index.
			index = GameManager.Inst.lastCharacter;
			if(DrinkMultiplayerManager.GetInstance() != null && SettingsSF.GetInstance() != null && SettingsSF.GetInstance().bFromMultiLobby)
			{
				DrinkMultiplayerManager.GetInstance().UpdateCharacterSelect(index);
			}
		}
		
		bControllerFirstSelection = GameManager.Inst.bController || settings.bFromMultiLobby;
		if(!bP2)
		{
			ButtonManager.Instance.SetCurrentButton(CharacterIcons[index].GetComponent<AutoSpriteControlBase>());
		}
		else
		{
			// Player two sets currentButton2 directly to icon 0 instead of going through
			// SetCurrentButton.
			ButtonManager.Instance.currentButton2 = CharacterIcons[0].GetComponent<ControllerButtons>();
		}
		// Here newIndex equals index, but the portrait is still parked, so the parked-position
		// test in ChangeCharacter slides it in.
		ChangeCharacter(index);
		HighlightCharacter(index);
		StartCoroutine("StupidControllerSelectDelay");
	}
	
	/// <summary>
	/// Clears the block after two frames, so a press in the first two frames after enable cannot
	/// confirm a character.
	/// </summary>
	public IEnumerator StupidControllerSelectDelay()
	{
		yield return null;
		yield return null;
		bControllerFirstSelection = false;
	}

	public void CharacterEvent(int newIndex)
	{
		// The first controller event after mouse use only clears the flag and is otherwise
		// ignored.
		if(GameManager.Inst.bController && settings.wasMouse)
		{
			settings.wasMouse = false;
			return;
		}
		settings.wasMouse = !GameManager.Inst.bController;
		// In local mouse versus mode, once player one has selected, further clicks go to player
		// two's panel unless coming from the multiplayer lobby.
		if((!GameManager.Inst.bController) && GameManager.Inst.gameMode == eGameMode.Versus && GameManager.Inst.numPlayers == 2 && selected && !bP2)
		{
			if(SettingsSF.GetInstance() == null || !SettingsSF.GetInstance().bFromMultiLobby)
			{
				settings.characterSelect2.CharacterEvent(newIndex);
				Debug.Log("Sent to player 2");
				return;
			}
		}
		if(DrinkMultiplayerManager.GetInstance() != null && !bP2)
		{
			DrinkMultiplayerManager.GetInstance().UpdateCharacterSelect(newIndex);
		}

		if(GameManager.Inst.bController)
		{
			// With a controller, pressing on the character already shown confirms it; moving to
			// another character only previews it.
			if(newIndex == index)
			{
				if(bNotAvailable)
				{
					return;
				}
				else if(bControllerFirstSelection)
				{
					return;
				}
				else
				{
					Select();
					settings.ChooseCharacter(bP2);
				}
			}
			else
			{
				ChangeCharacter(newIndex);
			}
		}
		else
		{
			// With a mouse, one click previews and confirms. In the lobby, confirming is left to
			// ChangeCharacter, which only selects when the same character is clicked again.
			ChangeCharacter(newIndex);
			if(bNotAvailable)
			{
				return;
			}
			if(SettingsSF.GetInstance() == null || !SettingsSF.GetInstance().bFromMultiLobby)
			{
				Select();
			}
			settings.ChooseCharacter(bP2);
		}
	}

	public void ChangeCharacter(int newIndex)
	{
		HighlightCharacter(newIndex);
		bool bSame = false;
		if(newIndex == index)  { bSame = true; }
		
		// If the target portrait is already within 5 world units of offset.x, nothing more happens
		// (index is not updated), although the highlight has already moved.
		if(Mathf.Abs(Characters[newIndex].transform.position.x - offset.x) < 5)
		{
			return;
		}
		if(newIndex != index)
		{
			// Changing character clears the selection in single-player or the lobby; in local
			// two-player the selection is kept.
			if(GameManager.Inst.numPlayers == 1 || (SettingsSF.GetInstance() != null && SettingsSF.GetInstance().bFromMultiLobby)) { selected = false; }
		}
		if(!bSame)
		{
			iTween.MoveTo(Characters[index], iTween.Hash("x", -Screen.width * dir, "time", 1.0f, "islocal", true));
			iTween.MoveTo(Names[index], iTween.Hash("x", -Screen.width * dir, "time", 1.0f, "islocal", true));
			if(Characters[index].GetComponent<SuperSprite>() != null)
			{
				Characters[index].GetComponent<SuperSprite>().PlayAnim("Idle");
			}
		}
		else if(SettingsSF.GetInstance() != null && SettingsSF.GetInstance().bFromMultiLobby && !bControllerFirstSelection)
		{
			Select();
		}
		// The random slot's name label is forced to "Random".
		if(newIndex == 13)
		{
			Names[newIndex].GetComponent<SpriteText>().Text = "Random";
		}
		// Clears the old lock state and hides the store prompt before the new index is checked.
		if(bNotAvailable)
		{
			bNotAvailable = false;
			if(!bP2Online)
			{
				settings.storeButton1.SetActive(false);
				storeText[0].gameObject.SetActive(false);
			}
		}
		index = newIndex;
		CheckAvailable();
		// Slides in when the character changed, or when the same character is still parked exactly
		// at the off-screen x (as after OnEnable).
		if(!bSame || Characters[index].transform.localPosition.x == -Screen.width * dir)
		{
			Characters[index].transform.localPosition = new Vector3(-Screen.width * dir, Characters[index].transform.localPosition.y, Characters[index].transform.localPosition.z);
			Names[index].transform.localPosition = new Vector3(-Screen.width * dir, Names[index].transform.localPosition.y, Names[index].transform.localPosition.z);
			
			iTween.MoveTo(Characters[index], iTween.Hash("x", offset.x, "time", 1.0f, "islocal", true));
			iTween.MoveTo(Names[index], iTween.Hash("x", nameOffset * dir, "time", 1.0f, "islocal", true));
		}
	}

	public void CheckAvailable()
	{
		CheckAvailable(index);
	}
	
	/// <summary>
	/// Slots 0, 1 and 13 are always unlocked. Slots 2–12 are unlocked by their own flag, their
	/// group flag, a shared flag or arcade mode; any other value is locked. Example: index 5 with
	/// none of those set is locked, so its sprites turn grey and readyButton1 and readyAI are
	/// hidden.
	/// </summary>
	public void CheckAvailable(int inIndex)
	{
		switch(inIndex)
		{
		case 0:
			bNotAvailable = false;
			break;
		case 1:
			bNotAvailable = false;
			break;
		case 2:
			bNotAvailable = !(GameManager.Inst.plzSupportUs_Gunn || GameManager.Inst.plzSupportUs_GentsPack || GameManager.Inst.plzSupportUs_KickstarterBacker || GameManager.bArcade);
			break;
		case 3:
			bNotAvailable = !(GameManager.Inst.plzSupportUs_Penny || GameManager.Inst.plzSupportUs_GentsPack || GameManager.Inst.plzSupportUs_KickstarterBacker || GameManager.bArcade);
			break;
		case 4:
			bNotAvailable = !(GameManager.Inst.plzSupportUs_Clements || GameManager.Inst.plzSupportUs_GentsPack || GameManager.Inst.plzSupportUs_KickstarterBacker || GameManager.bArcade);
			break;
		case 5:
			bNotAvailable = !(GameManager.Inst.plzSupportUs_Watson || GameManager.Inst.plzSupportUs_AnimalPack || GameManager.Inst.plzSupportUs_KickstarterBacker || GameManager.bArcade);
			break;
		case 6:
			bNotAvailable = !(GameManager.Inst.plzSupportUs_Octodad || GameManager.Inst.plzSupportUs_AnimalPack || GameManager.Inst.plzSupportUs_KickstarterBacker || GameManager.bArcade);
			break;
		case 7:
			bNotAvailable = !(GameManager.Inst.plzSupportUs_Rami || GameManager.Inst.plzSupportUs_AnimalPack || GameManager.Inst.plzSupportUs_KickstarterBacker || GameManager.bArcade);
			break;
		case 8:
			bNotAvailable = !(GameManager.Inst.plzSupportUs_Dave || GameManager.Inst.plzSupportUs_KingPack || GameManager.Inst.plzSupportUs_KickstarterBacker || GameManager.bArcade);
			break;
		case 9:
			bNotAvailable = !(GameManager.Inst.plzSupportUs_Alex || GameManager.Inst.plzSupportUs_KingPack || GameManager.Inst.plzSupportUs_KickstarterBacker || GameManager.bArcade);
			break;
		case 10:
			bNotAvailable = !(GameManager.Inst.plzSupportUs_Ben || GameManager.Inst.plzSupportUs_KingPack || GameManager.Inst.plzSupportUs_KickstarterBacker || GameManager.bArcade);
			break;
		case 11:
			bNotAvailable = !(GameManager.Inst.plzSupportUs_Jason || GameManager.Inst.plzSupportUs_KingPack || GameManager.Inst.plzSupportUs_KickstarterBacker || GameManager.bArcade);
			break;
		case 12:
			bNotAvailable = !(GameManager.Inst.plzSupportUs_Ron || GameManager.Inst.plzSupportUs_KingPack || GameManager.Inst.plzSupportUs_KickstarterBacker || GameManager.bArcade);
			break;
		case 13:
			bNotAvailable = false;
			break;
		default:
			bNotAvailable = true;
			break;
		}

		if(bNotAvailable && !bP2Online)
		{
			settings.readyButton1.SetActive(false);
			settings.readyAI.SetActive(false);
			// The message is written to all five storeText entries, but only entry 0's object is
			// toggled.
			if(inIndex <= 12)
			{
				settings.storeButton1.SetActive(true);
				storeText[0].gameObject.SetActive(true);
				string text = "New characters available from the store.";
				storeText[0].Text = text;
				storeText[1].Text = text;
				storeText[2].Text = text;
				storeText[3].Text = text;
				storeText[4].Text = text;
			}
			
			PackedSprite[] sprites = Characters[inIndex].GetComponentsInChildren<PackedSprite>();
			foreach(PackedSprite s in sprites)
			{
				s.Color = Color.grey;
			}
		}
		else
		{
			// This branch only hides the store prompt and restores the white tint; it does not
			// re-enable the ready buttons.
			settings.storeButton1.SetActive(false);
			storeText[0].gameObject.SetActive(false);
			PackedSprite[] sprites = Characters[inIndex].GetComponentsInChildren<PackedSprite>();
			foreach(PackedSprite s in sprites)
			{
				s.Color = Color.white;
			}
		}
	}

	/// <summary>
	/// -1 hides this player's selection sprite. Any other index moves the sprite to that icon's x
	/// and y while keeping the sprite's own z.
	/// </summary>
	public void HighlightCharacter(int inIndex)
	{
		if(inIndex == -1)
		{
			if(!bP2)
			{
				settings.p1SelectSprite.gameObject.SetActive(false);
			}
			else
			{
				settings.p2SelectSprite.gameObject.SetActive(false);
			}
		}
		else
		{
			if(!bP2)
			{
				settings.p1SelectSprite.gameObject.SetActive(true);
				settings.p1SelectSprite.transform.position = new Vector3(CharacterIcons[inIndex].transform.position.x, CharacterIcons[inIndex].transform.position.y, settings.p1SelectSprite.transform.position.z);
			}
			else
			{
				settings.p2SelectSprite.gameObject.SetActive(true);
				settings.p2SelectSprite.transform.position = new Vector3(CharacterIcons[inIndex].transform.position.x, CharacterIcons[inIndex].transform.position.y, settings.p2SelectSprite.transform.position.z);
			}
		}
	}

	/// <summary>
	/// Returns false if already selected, if settings is missing, or for the player-two panel in
	/// the lobby. A player-one confirm also notifies DrinkMultiplayerManager.
	/// </summary>
	public bool Select()
	{
		if(!selected && settings != null)
		{
			if(!settings.bFromMultiLobby || !bP2)
			{
				if(DrinkMultiplayerManager.GetInstance() != null)
				{
					DrinkMultiplayerManager.GetInstance().ConfirmCharacterSelection();
				}
				ShowSelectionMade();
				return true;
			}
		}
		return false;
	}

	public void ShowSelectionMade()
	{
		if(!bP2)
		{
			DrinkMultiplayerManager.SetLocalPlayerEquipment(index);
		}
		int characterIndex = index;
		// Random.Range(0, 13) yields 0–12 and repeats until CheckAvailable finds an unlocked slot;
		// slots 0 and 1 are always unlocked, so the loop ends. Each roll also retints the rolled
		// portrait and the shared buttons.
		if(index == 13)
		{
			bNotAvailable = true;
			while(bNotAvailable)
			{
				characterIndex = Random.Range(0, 13);
				CheckAvailable(characterIndex);
			}
			Debug.Log("Randomized Character: " + (eCharacter)characterIndex);
		}
		// In the lobby, the player slot depends on network role (server writes Player1, client
		// writes Player2), not on bP2.
		if(settings.bFromMultiLobby)
		{
			if(Network.isServer)
			{
				GameManager.Inst.Player1.character = (eCharacter)characterIndex;
			}
			else
			{
				GameManager.Inst.Player2.character = (eCharacter)characterIndex;
			}
		}
		else
		{
			if(bP2)
			{
				GameManager.Inst.Player2.character = (eCharacter)characterIndex;
			}
			else
			{
				GameManager.Inst.Player1.character = (eCharacter)characterIndex;
			}
		}

		selected = true;
		
		// The Flex animation and the sound use index (13 for random), not the rolled character.
		if(Characters[index].GetComponent<SuperSprite>())
		{
			Characters[index].GetComponent<SuperSprite>().PlayAnim("Flex");
		}

		// Plays only when selectSounds has an entry for index, and Stop cuts off any earlier clip
		// first.
		if(selectSounds.Length > index)
		{
			audioSource.Stop();
			audioSource.PlayOneShot(selectSounds[index]);
		}
	}

	void Update()
	{
		if(!bLateEnable)
		{
			bLateEnable = true;
			foreach(GameObject g in Characters)
			{
				SuperSprite s = g.GetComponent<SuperSprite>();
				if(s != null)
				{
					s.PlayAnim("Idle");
				}
			}
			HighlightCharacter(index);
		}
	}

	/// <summary>
	/// True when the panel is inactive or the portrait has no SuperSprite; otherwise true only once
	/// selected and its animation has finished.
	/// </summary>
	public bool DoneAnimating
	{
		get
		{
			if(!gameObject.activeSelf)
			{
				return true;
			}
			if(Characters[index].GetComponent<SuperSprite>())
			{
				return (selected && !Characters[index].GetComponent<SuperSprite>().IsAnimating() );
			}
			return true;
		}
	}

	void OnDisable()
	{
		foreach(GameObject g in Characters)
		{
			iTween.Stop(g);
			g.transform.localPosition = new Vector3(-Screen.width * dir, g.transform.localPosition.y, g.transform.localPosition.z);
		}
		foreach(GameObject g in Names)
		{
			iTween.Stop(g);
			g.transform.localPosition = new Vector3(-Screen.width * dir, g.transform.localPosition.y, g.transform.localPosition.z);
		}
	}
	
	/// <summary>
	/// Fixed-index wrappers for UI buttons; SelectRandom passes the random slot, 13.
	/// </summary>
	public void SelectMax()
	{
		CharacterEvent(0);
	}
	public void SelectBarnabas()
	{
		CharacterEvent(1);
	}
	public void SelectGunn()
	{
		CharacterEvent(2);
	}
	public void SelectPenny()
	{
		CharacterEvent(3);
	}
	public void SelectClements()
	{
		CharacterEvent(4);
	}
	public void SelectWatson()
	{
		CharacterEvent(5);
	}
	public void SelectOctodad()
	{
		CharacterEvent(6);
	}
	public void SelectBear()
	{
		CharacterEvent(7);
	}
	public void SelectKing1()
	{
		CharacterEvent(8);
	}
	public void SelectKing2()
	{
		CharacterEvent(9);
	}
	public void SelectKing3()
	{
		CharacterEvent(10);
	}
	public void SelectKing4()
	{
		CharacterEvent(11);
	}
	public void SelectKing5()
	{
		CharacterEvent(12);
	}
	public void SelectRandom()
	{
		CharacterEvent(13);
	}
}
