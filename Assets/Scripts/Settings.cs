/*
 * Drives a selection screen with three rows of mode, level and hat sprites that slide in from the
 * right and out to the left with iTween. OnEnable restores the saved indexes from GameManager and
 * lays out the rows. The Right methods step through the choices, skipping levels the GameManager
 * purchase flags leave locked and showing a store prompt instead. Ready checks the choice, and
 * Select writes the level and hat into GameManager. Update then saves the settings and marks the
 * player ready once CharacterSelect has finished animating.
 */
using UnityEngine;
using System.Collections.Generic;

public class Settings : MonoBehaviour {
	
	/// <summary>
	/// These colliders go off while bOffline is set and the host popup is up, and come back on in
	/// SetIsDecider for the decider.
	/// </summary>
	public BTButton[] multiDisableButtons;
	public GameObject[] multiObjects;
	public GameObject hostPopup;
	public GameObject tutorialButton;
	public GameObject readyButton;
	public GameObject storeButton;
	/// <summary>
	/// Counts requests to show the store button: SetStoreButton adds or takes away one, and
	/// CheckStoreButton shows the button only while the count is above zero.
	/// </summary>
	public int storeButtonState = 0;
	public GameObject textWaiting;
	
	public CharacterSelect characterSelect;
	
	public GameObject[] modes;
	public GameObject[] levels;
	public GameObject[] hats;
	
	public Vector3 modeStartPos;
	public Vector3 levelStartPos;
	public Vector3 hatStartPos;
	/// <summary>
	/// Slide distance for all three rows, read from the first mode sprite in OnEnable.
	/// </summary>
	public float modeSpriteWidth;
	
	/// <summary>
	/// Index of the item shown in each row; these are also the values passed to GameManager.
	/// </summary>
	public int modeIndex = 0;
	public int levelIndex = 0;
	public int hatIndex = 0;
	
	public SpriteText[] levelStoreText;
	public SpriteText[] hatStoreText;

    //FTUE Variables
    public static bool bTutorial = false;
	
	bool bModeNotAvailable = false;
	/// <summary>
	/// Set while the level row shows a locked level picked by LevelRight; Ready will not start
	/// while it is set.
	/// </summary>
	bool bLevelNotAvailable = false;
	bool bHatNotAvailable = false;
	
	bool bLateEnable = false;
	/// <summary>
	/// Set once Select accepts a choice; after that the Right methods move nothing but still send
	/// the indexes to GameManager.
	/// </summary>
	bool selected = false;
	
	/// <summary>
	/// Number of unlocked hats from HatCollection, read again in each OnEnable; a hat at this index
	/// or above cannot be started with.
	/// </summary>
	int hatsAvailable;
	
	void Awake()
	{
		// Element 0 of each row marks where the shown item rests, so each array needs at least one
		// entry or this throws.
		modeStartPos = modes[0].transform.position;
		levelStartPos = levels[0].transform.position;
		hatStartPos = hats[0].transform.position;
	}

    public void Tutorial()
    {
        // The static flag is set before Ready runs so that code reached from Select can see it;
        // Ready clears it again if the choice is refused.
        bTutorial = true;
        Ready();
    }

	public void Ready()
	{
		// Starting needs an unlocked level and a hat below hatsAvailable, and
		// CharacterSelect.Select has the final say.
		if( bLevelNotAvailable == false && hatIndex < hatsAvailable )
		{
			if(characterSelect.Select())
			{
				Select();
			}
            else {
                // Clearing the flag here keeps a refused Tutorial call from leaving it on for
                // later.
                bTutorial = false;
            }
		}
        else {
            bTutorial = false;
        }
	}
	
	void OnEnable()
	{
        //BEFORE ANYTHING ELSE.
        bTutorial = false;


		// With bOffline set, the host popup covers the screen and the shared choice buttons stay
		// dead until SetIsDecider runs; otherwise they and the tutorial button are live.
		if(MultiplayerManager.bOffline)
		{
			Debug.Log("Multi");
			hostPopup.SetActive( true );
			tutorialButton.SetActive( false );
			
			foreach( BTButton b in multiDisableButtons )
			{
				b.gameObject.collider.enabled = false;
			}
			
			foreach( GameObject go in multiObjects )
			{
				go.SetActive( true );
			}
		}
		else
		{
			Debug.Log("Solo");
			hostPopup.SetActive( false );
			tutorialButton.SetActive( true );
			tutorialButton.collider.enabled = true;
			
			foreach( BTButton b in multiDisableButtons )
			{
				b.gameObject.collider.enabled = true;
			}
			
			foreach( GameObject go in multiObjects )
			{
				go.SetActive( false );
			}
		}
		
		textWaiting.SetActive( false );
		
		readyButton.collider.enabled = true;
		
		// The saved indexes go straight into the arrays below, so each must be within its array's
		// range.
		modeIndex = GameManager.Inst.lastMode;
		levelIndex = GameManager.Inst.lastLevel;
		hatIndex = GameManager.Inst.lastHat;
		
		modes[modeIndex].transform.position = modeStartPos;
		levels[levelIndex].transform.position = levelStartPos;
		hats[hatIndex].transform.position = hatStartPos;

        // Only the width of modes[0]'s sprite is read, and it spaces all three rows.
        modeSpriteWidth = modes[0].GetComponent<PackedSprite>().width;
		bLateEnable = false;
		selected = false;
		
		// Every item not shown is parked one width left of the start spot; for example, start x 0
		// and width 300 puts them at -300.
		for (int i=0; i<modes.Length; i++)
		{
			if (i != modeIndex)
			{
				modes[i].transform.position = new Vector3( modeStartPos.x - modeSpriteWidth , modeStartPos.y, modeStartPos.z);
			}
		}
		
		for (int i=0; i<levels.Length; i++)
		{
			if (i != levelIndex)
			{
				levels[i].transform.position = new Vector3( levelStartPos.x - modeSpriteWidth , levelStartPos.y, levelStartPos.z);
			}
		}

		for (int i=0; i<hats.Length; i++)
		{
			if (i != hatIndex)
			{
				hats[i].transform.position = new Vector3(
					hatStartPos.x - modeSpriteWidth,
					hatStartPos.y,
					hatStartPos.z);
			}
		}

		// When some hats are locked, the first locked one, at index hatsAvailable, shows its
		// unlock text.
		hatsAvailable = HatCollection.Instance.AvailableHats();
		if (hatsAvailable < hats.Length)
		{
			hats[hatsAvailable].GetComponentInChildren<UnlockHatText>().ActivateText();
		}
		
		// Reset here so that the counter matches the hidden store prompt each time the screen
		// opens, on the saved level rather than a locked one previewed before.
		storeButtonState = 0;
		bLevelNotAvailable = false;
		levelStoreText[0].gameObject.SetActive(false);

	}
	
	/// <summary>
	/// Hides the host popup. For the decider only, it turns the choice buttons back on and hides
	/// the extra objects; for anyone else the buttons stay dead.
	/// </summary>
	public void SetIsDecider()
	{
		hostPopup.SetActive( false );
		
		if( GameManager.Inst.bIsLocalTheDecider == true)
		{
			Debug.Log("Decider");
			foreach( BTButton b in multiDisableButtons )
			{
				b.gameObject.collider.enabled = true;
			}
			
			foreach( GameObject go in multiObjects )
			{
				go.SetActive( false );
			}
		}
		else
		{
			Debug.Log("Not Decider");
		}
	}

    /// <summary>
    /// Moves to the next mode, wrapping at the end, and resets the level row to that mode's first
    /// level.
    /// </summary>
    public void ModeRight()
    {
        if (selected == false)
        {
            //Set this one offscreen.
            iTween.MoveTo(modes[modeIndex], new Vector3(modeStartPos.x - modeSpriteWidth, modeStartPos.y, modeStartPos.z), 1.0f);

            //Set up new index
            modeIndex += 1;
            if (modeIndex >= modes.Length)
            {
                modeIndex = 0;
            }

            //Set new one at off screen right
            modes[modeIndex].transform.position = new Vector3(levelStartPos.x + modeSpriteWidth, modes[modeIndex].transform.position.y, modes[modeIndex].transform.position.z);

            //Move new one to start position
            iTween.MoveTo(modes[modeIndex], modeStartPos, 1.0f);

            // Mode 0 uses levels 0 to 2 and mode 1 uses levels 3 to 5, so a mode change jumps to
            // the first level of its block; other mode indexes keep the current level.
            if (modeIndex == 0)
            {
                SetLevelToIndex(0);
            }
            else if (modeIndex == 1)
            {
                SetLevelToIndex(3);
            }
        }

        // These calls run even when selected is set, so GameManager always has the current
        // indexes.
        GameManager.Inst.UpdateModeIndex(modeIndex);
        GameManager.Inst.UpdateLevelIndex(levelIndex);
    }

    /// <summary>
    /// Jumps to a given mode with the slide reversed, old item out to the right and new one in from
    /// the left; it does not check the range or change the level row.
    /// </summary>
    public void SetModeToIndex(int NewIndex)
    {
        //Set old one offscreen
        iTween.MoveTo(modes[modeIndex], new Vector3(modeStartPos.x + modeSpriteWidth, modeStartPos.y, modeStartPos.z), 1.0f);

        //Set up new index
        modeIndex = NewIndex;

        //Position new one at off screen left
        modes[modeIndex].transform.position = new Vector3(levelStartPos.x - modeSpriteWidth, modes[modeIndex].transform.position.y, modes[modeIndex].transform.position.z);

        //Move new one to start position
        iTween.MoveTo(modes[modeIndex], modeStartPos, 1.0f);
    }

    /// <summary>
    /// Steps to the next level the purchase flags allow inside the current mode's block. When none
    /// is left it shows a locked level in grey with the store prompt.
    /// </summary>
    public void LevelRight()
    {
        if (selected == false)
        {
            //Set this one offscreen to left
            iTween.MoveTo(levels[levelIndex], new Vector3(levelStartPos.x - modeSpriteWidth, levelStartPos.y, levelStartPos.z), 1.0f);

            // Leaving a locked preview always restarts at index 0 and takes back one store-button
            // request.
            if (bLevelNotAvailable == true)
            {
                levelIndex = 0;
                bLevelNotAvailable = false;
                SetStoreButton(false);
                levelStoreText[0].gameObject.SetActive(false);
            }
            else
            {
                //Set up new index
                levelIndex += 1;
            }
            if (levelIndex >= levels.Length)
            {
                levelIndex = 0;
            }

            // Brings the index into the mode's block; in mode 0, indexes 3 to 5 become 6, which
            // the loop below turns into -1.
            if (modeIndex == 0)//Fun
            {
                //Skip fancy levels in fun mode
                if (levelIndex == 3 || levelIndex == 4 || levelIndex == 5)
                {
                    levelIndex = 6;
                }
            }
            else if (modeIndex == 1)//FancyModes
            {
                //Skip normal levels in fancy mode
                if (levelIndex == 0 || levelIndex == 1 || levelIndex == 2)
                {
                    levelIndex = 3;
                }
            }

            // Walks forward past locked levels, and -1 means the block ran out. For example, in
            // mode 0 from index 0 with no cannon flags, 1 is locked so 2 is tried; with no picnic
            // flags either, the result is -1.
            bool bFoundLevel = false;

            while (bFoundLevel == false)
            {
                switch (levelIndex)
                {
                    case 0: //LEVEL 1 - Free Level
                        {
                            bFoundLevel = true;
                            break;
                        }
                    case 1: //LEVEL 2 - Cannon Level
                        {
                            if (GameManager.Inst.plzSupportUs_CannonLevel ||
                                GameManager.Inst.plzSupportUs_GentsPack ||
                                GameManager.Inst.plzSupportUs_KickstarterBacker)
                            {
                                bFoundLevel = true;
                            }
                            else
                            {
                                levelIndex = 2;
                            }
                            break;
                        }
                    case 2: //LEVEL 3 - Picnic Level
                        {
                            if (GameManager.Inst.plzSupportUs_PicnicLevel ||
                                GameManager.Inst.plzSupportUs_AnimalPack ||
                                GameManager.Inst.plzSupportUs_KickstarterBacker)
                            {
                                bFoundLevel = true;
                            }
                            else
                            {
                                // Index 2 is the last level of mode 0's block, so moving past it
                                // ends the search.
                                levelIndex = -1;
                            }
                            break;
                        }
                    case 3: //LEVEL 4 - Fancy Free Level
                        {
                            bFoundLevel = true;
                            break;
                        }
                    case 4: //LEVEL 5 - Fancy Cannon Level
                        {
                            if (GameManager.Inst.plzSupportUs_CannonLevel ||
                                GameManager.Inst.plzSupportUs_GentsPack ||
                                GameManager.Inst.plzSupportUs_KickstarterBacker)
                            {
                                bFoundLevel = true;
                            }
                            else
                            {
                                levelIndex = 5;
                            }
                            break;
                        }
                    case 5: //LEVEL 6 - Fancy Picnic Level
                        {
                            if (GameManager.Inst.plzSupportUs_PicnicLevel ||
                                GameManager.Inst.plzSupportUs_AnimalPack ||
                                GameManager.Inst.plzSupportUs_KickstarterBacker)
                            {
                                bFoundLevel = true;
                            }
                            else
                            {
                                // Index 5 is the last level of mode 1's block, so moving past it
                                // ends the search.
                                levelIndex = -1;
                            }
                            break;
                        }
                    // Any index from 6 up ends the search, which is how mode 0 gets past its
                    // block.
                    default:
                        {
                            levelIndex = -1;
                            break;
                        }
                }
                if (levelIndex == -1)
                {
                    bFoundLevel = true;
                }
            }

            //you didnt find a level
            if (levelIndex == -1)
            {
                // A locked level is shown in its place so the store can be offered.
                bLevelNotAvailable = true;

                //list of levels you dont have yet, until you have used the store.
                List<int> lockedLevels = new List<int>();

                // Index 2 is added when all three cannon-related flags are false, and index 5 when
                // all three picnic-related flags are false.
                if (GameManager.Inst.plzSupportUs_CannonLevel == false &&
                    GameManager.Inst.plzSupportUs_GentsPack == false &&
                    GameManager.Inst.plzSupportUs_KickstarterBacker == false)
                {
                    lockedLevels.Add(2);
                }
                
                if (GameManager.Inst.plzSupportUs_PicnicLevel == false &&
                    GameManager.Inst.plzSupportUs_AnimalPack == false &&
                    GameManager.Inst.plzSupportUs_KickstarterBacker == false)
                {
                    lockedLevels.Add(5);
                }
                
                //nothing is locked, fall back to the last level.
                if (lockedLevels.Count == 0)
                {
                    // With nothing locked, the last level is shown, still marked as not available,
                    // and no store request is added.
                    levelIndex = levels.Length - 1;
                }
                else //randomly pick from the list.
                {
                    // The int overload of Random.Range leaves out the upper bound, so one listed
                    // index is picked.
                    levelIndex = lockedLevels[Random.Range(0, lockedLevels.Count)];
                    SetStoreButton(true);
                    levelStoreText[0].gameObject.SetActive(true);
                    // levelStoreText needs at least five entries; all five get the text, but only
                    // the first is switched on.
                    levelStoreText[0].Text = lockedLevels.Count + " new levels available from the store.";
                    levelStoreText[1].Text = lockedLevels.Count + " new levels available from the store.";
                    levelStoreText[2].Text = lockedLevels.Count + " new levels available from the store.";
                    levelStoreText[3].Text = lockedLevels.Count + " new levels available from the store.";
                    levelStoreText[4].Text = lockedLevels.Count + " new levels available from the store.";
                }
            }

            // Grey marks a level Ready will refuse; white marks a playable one.
            if (bLevelNotAvailable == true)
            {
                ((PackedSprite)levels[levelIndex].GetComponent<PackedSprite>()).Color = Color.grey;
            }
            else
            {
                ((PackedSprite)levels[levelIndex].GetComponent<PackedSprite>()).Color = Color.white;
            }

            //Set new one at off screen right
            levels[levelIndex].transform.position = new Vector3(levelStartPos.x + modeSpriteWidth, levels[levelIndex].transform.position.y, levels[levelIndex].transform.position.z);

            //Move new one to start position
            iTween.MoveTo(levels[levelIndex], levelStartPos, 1.0f);
        }

        // A locked index is passed to GameManager as well.
        GameManager.Inst.UpdateLevelIndex(levelIndex);
    }

    /// <summary>
    /// Jumps to a given level, old item out to the left and new one in from the right, and clears
    /// any locked-level prompt; ModeRight uses it to reset the row.
    /// </summary>
    public void SetLevelToIndex(int NewIndex)
    {
        //Set old one offscreen
        iTween.MoveTo(levels[levelIndex], new Vector3(levelStartPos.x - modeSpriteWidth, levelStartPos.y, levelStartPos.z), 1.0f);

        //Set up new index
        levelIndex = NewIndex;

        //Position new one at off screen right
        levels[levelIndex].transform.position = new Vector3(levelStartPos.x + modeSpriteWidth, levels[levelIndex].transform.position.y, levels[levelIndex].transform.position.z);

        //Turn off the store unlock prompt.
        if (bLevelNotAvailable == true)
        {
            bLevelNotAvailable = false;
            SetStoreButton(false);
            levelStoreText[0].gameObject.SetActive(false);
        }

        //Move new one to start position
        iTween.MoveTo(levels[levelIndex], levelStartPos, 1.0f);
    }

    /// <summary>
    /// Steps to the next hat and wraps to 0 only after passing hatsAvailable, so the first locked
    /// hat can still be shown. With 3 unlocked hats the cycle is 0, 1, 2, 3, 0, and Ready refuses
    /// 3.
    /// </summary>
    public void HatRight()
    {
        if (selected == false)
        {
            //Set this one offscreen to left
            iTween.MoveTo(hats[hatIndex], new Vector3(
                hatStartPos.x - modeSpriteWidth,
                hatStartPos.y,
                hatStartPos.z), 1.0f);

            //Set up new index
            hatIndex += 1;
            if (hatIndex >= hats.Length)
            {
                hatIndex = 0;
            }

            if (hatIndex > hatsAvailable)
            {
                hatIndex = 0;
            }

            //Set new one at off screen right
            hats[hatIndex].transform.position = new Vector3(hatStartPos.x + modeSpriteWidth,
                hats[hatIndex].transform.position.y,
                hats[hatIndex].transform.position.z);

            //Move new one to start position
            iTween.MoveTo(hats[hatIndex], hatStartPos, 1.0f);
        }

        GameManager.Inst.UpdateHatIndex(hatIndex);
    }

    /// <summary>
    /// Jumps to a given hat, old item out to the right and new one in from the left; unlike
    /// HatRight it does not check hatsAvailable.
    /// </summary>
    public void SetHatToIndex(int NewIndex)
    {
        //Set old one offscreen
        iTween.MoveTo(hats[hatIndex], new Vector3(
            hatStartPos.x + modeSpriteWidth,
            hatStartPos.y,
            hatStartPos.z), 1.0f);

        //Set up new index
        hatIndex = NewIndex;

        //Position new one at off screen left
        hats[hatIndex].transform.position = new Vector3(hatStartPos.x - modeSpriteWidth,
            hats[hatIndex].transform.position.y,
            hats[hatIndex].transform.position.z);

        //Move new one to start position
        iTween.MoveTo(hats[hatIndex], hatStartPos, 1.0f);
    }

    /// <summary>
    /// Copies the chosen level and hat into GameManager and locks the screen: it sets selected,
    /// turns off both buttons' colliders and drops the buttons off screen.
    /// </summary>
    public void Select()
    {
        if (selected == false)
        {
            //Set game manager level here.
            if (modeIndex == 0) //Free play
            {
                // A level index outside the mode's block matches no case and leaves
                // GameManager.Inst.level as it was.
                GameManager.Inst.bFancyLevel = false;

                //Normal Mode In Particular?
                switch (levelIndex) // Non-Fancy modes
                {
                case 0: // countryside
                    {
                        GameManager.Inst.level = eLevel.Countryside;
                        break;
                    }
                case 1: // Cannon
                    {
                        GameManager.Inst.level = eLevel.Cannon;
                        break;
                    }
                case 2: // Picnic
                    {
                        GameManager.Inst.level = eLevel.Picnic;
                        break;
                    }
                }

            }
            else    //Fancy Play
            {
                GameManager.Inst.bFancyLevel = true;

                //Fancy Mode In Particular?
                switch (levelIndex) // Fancy modes
                {
                case 3: // Bar
                    {
                        GameManager.Inst.level = eLevel.Bar;
                        break;
                    }
                case 4: // Cannon
                    {
                        GameManager.Inst.level = eLevel.Cannon;
                        break;
                    }
                case 5: // Picnic
                    {
                        GameManager.Inst.level = eLevel.Picnic;
                        break;
                    }
                }
            }

            //Set hat
            GameManager.Inst.currentHatInfo = HatCollection.Instance.hatInfo[hatIndex];

            // From here the Right methods stop moving items, and Update can hand off once the
            // character has finished.
            selected = true;
            tutorialButton.collider.enabled = false;
            readyButton.collider.enabled = false;

            // Any tween still running on the buttons is removed first so it cannot fight the drop.
            if (tutorialButton.GetComponent<iTween>() != null)
            {
                Destroy(tutorialButton.GetComponent<iTween>());
            }

            if (readyButton.GetComponent<iTween>() != null)
            {
                Destroy(readyButton.GetComponent<iTween>());
            }

            // A local y of -2000 takes each button far below the screen in half a second.
            iTween.MoveTo(tutorialButton, iTween.Hash(
                "y", -2000,
                "time", 0.5f,
                "easetype", iTween.EaseType.easeInCubic,
                "islocal", true));

            iTween.MoveTo(readyButton, iTween.Hash(
                "y", -2000,
                "time", 0.5f,
                "easetype", iTween.EaseType.easeInCubic,
                "islocal", true));
        }
    }

    /// <summary>
    /// Once Select has run and CharacterSelect reports it is done, this writes the indexes and
    /// character to GameManager, saves, and marks the player ready. It repeats on every frame while
    /// both stay true.
    /// </summary>
    void Update()
    {
        if (bLateEnable == false)
        {
            bLateEnable = true;
        }

        if (characterSelect.DoneAnimating == true && selected == true)
        {
            GameManager.Inst.lastLevel = levelIndex;
            GameManager.Inst.lastMode = modeIndex;
            GameManager.Inst.lastHat = hatIndex;
            GameManager.Inst.lastCharacter = characterSelect.index;

            GameManager.Inst.SaveSettings();

            GameManager.Inst.SetPlayerReady();
            // When bOffline is false, the waiting text is shown as well.
            if (!MultiplayerManager.bOffline)
            {
                textWaiting.SetActive(true);
            }
        }
    }

	/// <summary>
	/// Counts requests rather than setting a flag, so on and off calls must pair for the button to
	/// go away; OnEnable sets the count back to 0.
	/// </summary>
	public void SetStoreButton(bool bOn)
	{
		if(bOn)
		{
			storeButtonState += 1;
		}
		else
		{
			storeButtonState -= 1;
		}
	
		CheckStoreButton();
	}
	
	public void CheckStoreButton()
	{
		// With bOffline false, the store button stays hidden whatever the count.
		if(MultiplayerManager.bOffline)
		{
			if(storeButtonState > 0)
			{
                storeButton.SetActive(true);
			}
			else
			{
				storeButton.SetActive(false);
			}
		}
		else
		{
			Debug.Log("Online");
			storeButton.SetActive(false);
		}
	}
}
