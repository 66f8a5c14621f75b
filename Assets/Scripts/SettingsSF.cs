/*
 * Runs a four-screen front-end menu (mode, character, level, hat) by switching which screen object
 * is active, and writes each choice into GameManager.Inst: game mode, player count, level, hat and
 * AI difficulty. OnEnable picks the entry screen: character select on the arcade cabinet or when
 * returning from the multiplayer lobby, and the mode screen otherwise. The usual path is a mode
 * button, then ChooseCharacter, then Ready1 (save the character, open the level screen or force a
 * level), then SetLevel, then the hat screen or Ready3 (save level and hat, report the player
 * ready). In a lobby match only the side where bIsLocalTheDecider is true picks level and hat; the
 * other side gets disabled controls and an opponent's-choice message. The fields p1Ready, p2Ready,
 * levelIndex, hatIndex, hatScreen and bFromMultiLobby carry state between these steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Awake stores each instance in the static Instance, so GetInstance returns whichever copy ran
/// Awake last, and null before any has.
/// </summary>
public class SettingsSF : MonoBehaviour
{
    private static SettingsSF Instance = null;

    public static SettingsSF GetInstance() 
    {
        return Instance;
    }

    /// <summary>
    /// Icon objects for each selectable character; OnEnable moves and scales parentObject as one
    /// group to switch between cabinet and console layouts.
    /// </summary>
    [Serializable]
    public class CharacterIcons {
        public GameObject parentObject;
        public GameObject gunn;
        public GameObject clements;
        public GameObject penny;
        public GameObject watson;
        public GameObject octodad;
        public GameObject rami;
        public GameObject king1;
        public GameObject king2;
        public GameObject king3;
        public GameObject king4;
        public GameObject king5;
    }

    public GameObject ScreenMode;
    public GameObject ScreenCharacter;
    public GameObject ScreenLevel;
    public GameObject ScreenHat;
    public GameObject Logo;

    /// <summary>
    /// Relabelled in Awake only when it is assigned in the inspector.
    /// </summary>
    public SpriteText localVersusButton;

    /// <summary>
    /// Indexed by level index (for example 1, 3 and 4 in SetLevelBought), together with
    /// multiObjects and levelStoreText at the same index, so the three arrays must line up entry
    /// for entry.
    /// </summary>
    public BTButton[] multiDisableButtons;
    public GameObject[] multiObjects;
    public GameObject opponentChoice2;
    public GameObject opponentChoice3;

    public GameObject p2Join;
    public GameObject p2JoinWifi;
    public GameObject p2JoinController;
    public GameObject p2JoinBoth;

    public PackedSprite ControllerP1;
    public PackedSprite ControllerP2;

    /// <summary>
    /// Cleared on every enable; Update only auto-advances from character select while this is
    /// false.
    /// </summary>
    bool arcadeStart = false;
    /// <summary>
    /// Seconds of cabinet idle time before the attract loop starts; compared against
    /// Time.realtimeSinceStartup, so pausing or scaling game time does not stretch it.
    /// </summary>
    public float attractModeDelay;
    public float attractModeStartTime;

    public bool wasMouse;
    /// <summary>
    /// In single-player challenge or score, InitSinglePlayerSelect sets p2Ready true up front, so
    /// player 1's choice alone makes this true.
    /// </summary>
    private bool bReady { get{ return p1Ready && p2Ready;}}

    public CharacterIcons characterIcons;

    public GameObject backButton1;
    public GameObject storeButton1;
    public GameObject storeButton2;
    public GameObject storeButton3;

    public GameObject readyButton1;
    public GameObject readyAI;
    public GameObject challengeButtons;
    public GameObject bronzeButton;
    public GameObject silverButton;
    public GameObject goldButton;
    public GameObject ultraButton;
    public GameObject readyButton3;

    public int storeButtonState;

    public SpriteText aiText; 

    public GameObject arcadeModeButtons; 

    public UIButton challengeModeButton;
    public UIButton versusModeButton;
    public UIButton scoreModeButton;

    /// <summary>
    /// Per-player character pickers; Update waits on their DoneAnimating before auto-advancing, and
    /// Ready1 saves characterSelect1.index.
    /// </summary>
    public CharacterSelectSF characterSelect1;
    public CharacterSelectSF characterSelect2;

    public PackedSprite p1SelectSprite;
    public PackedSprite p2SelectSprite;

    public GameObject currentStar;

    public MyProgressBar selectedProgressBar;
    public GameObject selectedStar;
    public SpriteText selectedText;
    public GameObject selectedSign;

    public GameObject manniquin;

    public GameObject moreHatsButton;
    public GameObject prevHatsButton;

    /// <summary>
    /// Visible hat shelf, 0 to 2; ChangeHatShelves sets it, SetCurrentEarning compares against it,
    /// and NextHats and PreviousHats read the old value before the swap.
    /// </summary>
    public int hatScreen;

    public GameObject[] hatShelves;
    public GameObject hatTransitionParent;

    public GameObject earningMessage;

    /// <summary>
    /// Level button index; SetLevel maps 0, 1, 3 and 4 to levels and SetLevelMode turns 0 to 5 into
    /// the fancy-level flag.
    /// </summary>
    public int levelIndex;
    public int hatIndex;

    /// <summary>
    /// Store captions per level index; SetLevelBought shows the caption when a level is locked and
    /// hides it when available.
    /// </summary>
    public SpriteText[] levelStoreText;
    public GameObject fancyLevelsObj;
    public GameObject simpleLevelsObj;

    public SpriteText multiLevelText;

    private void Awake()
    {
        Instance = this;
        // Created here so PopulateHatList can Clear it on the first shelf swap.
        hats = new List<MenuHat>();

        // Ping-pong loops run without end, fading each selection sprite toward red or blue and
        // back, one second per leg.
        iTween.ColorTo(p1SelectSprite.gameObject, iTween.Hash("color", Color.red, "looptype", iTween.LoopType.pingPong, "time", 1f));
        iTween.ColorTo(p2SelectSprite.gameObject, iTween.Hash("color", Color.blue, "looptype", iTween.LoopType.pingPong, "time", 1f));

        if (localVersusButton != null)
        {
            localVersusButton.Text = "Wifi Versus";
        }
    }

    /// <summary>
    /// Holds only the MenuHat components of the shelf on screen, so FindMenuHat cannot find hats on
    /// other shelves.
    /// </summary>
    public List<MenuHat> hats;

    public PackedSprite hatSelected;

    /// <summary>
    /// Cleared when the character screen opens and set again on the next Update.
    /// </summary>
    private bool bLateEnable;

    /// <summary>
    /// Static, so it is shared by all instances and reset every time this menu is enabled.
    /// </summary>
    public static bool bTutorial;

    /// <summary>
    /// Chooses the entry screen first, then applies the cabinet or console layout.
    /// </summary>
    private void OnEnable()
    {
        bTutorial = false;
        arcadeStart = false;

        if (GameManager.bArcade)
        {
            // The cabinet always starts in challenge mode and skips the mode screen.
            GameManager.Inst.gameMode = eGameMode.Challenge;
            EnableScreenCharacter();
        }
        else if (bFromMultiLobby)
        {
            // Returning from the multiplayer lobby goes straight to character select in versus
            // mode.
            GameManager.Inst.gameMode = eGameMode.Versus;
            EnableScreenCharacter();
        }
        else
        {
            EnableScreenMode();
        }

        // The icon row's y acts as a marker of the applied layout (130 for cabinet, 430 for
        // console), so each branch only runs when the other layout is in place, not on every
        // enable.
        if (GameManager.bArcade && characterIcons.parentObject.transform.position.y != 130f)
        {
            // Arcade configuration
            Logo.SetActive(true);
            characterIcons.parentObject.transform.position = new Vector3(characterIcons.parentObject.transform.position.x, 130f, characterIcons.parentObject.transform.position.z);
            // Icons and both selection highlights shrink to 0.8 together so the highlights still
            // frame the smaller icons.
            characterIcons.parentObject.transform.localScale = Vector3.one * 0.8f;
            p1SelectSprite.transform.localScale = Vector3.one * 0.8f;
            p2SelectSprite.transform.localScale = Vector3.one * 0.8f;

            characterSelect1.transform.position = new Vector3(characterSelect1.transform.position.x, -180f, characterSelect1.transform.position.z);
            characterSelect2.transform.position = new Vector3(characterSelect2.transform.position.x, -180f, characterSelect2.transform.position.z);

            foreach (GameObject name in characterSelect1.Names)
            {
                name.transform.localPosition = new Vector3(name.transform.localPosition.x, -320f, name.transform.localPosition.z);
            }

            foreach (GameObject name in characterSelect2.Names)
            {
                name.transform.localPosition = new Vector3(name.transform.localPosition.x, -320f, name.transform.localPosition.z);
            }

            p2Join.transform.position = new Vector3(p2Join.transform.position.x, -215f, p2Join.transform.position.z);
        }
        else if (!GameManager.bArcade && characterIcons.parentObject.transform.position.y != 430f)
        {
            // Console configuration
            Logo.SetActive(false);
            characterIcons.parentObject.transform.position = new Vector3(characterIcons.parentObject.transform.position.x, 430f, characterIcons.parentObject.transform.position.z);
            // The five king icons are reactivated in the console layout; the cabinet branch does
            // not touch them.
            characterIcons.king1.SetActive(true);
            characterIcons.king2.SetActive(true);
            characterIcons.king3.SetActive(true);
            characterIcons.king4.SetActive(true);
            characterIcons.king5.SetActive(true);

            characterSelect1.transform.position = new Vector3(characterSelect1.transform.position.x, 0, characterSelect1.transform.position.z);
            characterSelect2.transform.position = new Vector3(characterSelect2.transform.position.x, 0, characterSelect2.transform.position.z);

            foreach (GameObject name in characterSelect1.Names)
            {
                name.transform.localPosition = new Vector3(name.transform.localPosition.x, 478.31f, name.transform.localPosition.z);
            }

            foreach (GameObject name in characterSelect2.Names)
            {
                name.transform.localPosition = new Vector3(name.transform.localPosition.x, 478.31f, name.transform.localPosition.z);
            }

            // Writing -0 gives the same float as 0.
            p2Join.transform.position = new Vector3(p2Join.transform.position.x, -0, p2Join.transform.position.z);
        }
    }

    /// <summary>
    /// Shows the mode screen and returns to a plain local session: lobby flag cleared, one player,
    /// remote side marked unloaded, network state reset, both players local with Player2 as P2.
    /// </summary>
    void EnableScreenMode()
    {
        ScreenMode.SetActive(true);
        ScreenCharacter.SetActive(false);
        ScreenLevel.SetActive(false);
        ScreenHat.SetActive(false);

        bFromMultiLobby = false;

        ResetTwoPlayerSelect();

        if (DrinkMultiplayerManager.GetInstance() != null)
        {
            DrinkMultiplayerManager.GetInstance().bRemoteSideIsLoaded = false;
        }

        if (GameManager.Inst != null)
        {
            GameManager.Inst.ResetNetworkManagerAndNetworkViews();

            GameManager.Inst.Player1.bLocalPlayer = true;
            GameManager.Inst.Player2.bLocalPlayer = true;
            GameManager.Inst.Player1.bP2 = false;
            GameManager.Inst.Player2.bP2 = true;
            GameManager.Inst.bGame = false;
        }

        if (!GameManager.Inst.playedTwice)
        {
            // Versus is only dimmed to half alpha until two plays are done; unlike the challenge
            // button below, its collider is not touched here.
            versusModeButton.Color = new Color(1f, 1f, 1f, 0.5f);
            versusModeButton.GetComponentInChildren<SpriteText>().Color = new Color(1f, 1f, 1f, 0.5f);
            // After one play, a tutorial arrow points at challenge mode.
            if(GameManager.Inst.playedOnce)
                TutorialManager.Instance.AttachArrow(challengeModeButton.gameObject, TweenPoint.eDirection.Left, 400f);
        }
        else
        {
            versusModeButton.Color = Color.white;
            versusModeButton.GetComponentInChildren<SpriteText>().Color = Color.white;
        }

        if (!GameManager.Inst.playedOnce)
        {
            // Challenge stays locked and dimmed until one play is done, and the tutorial arrow
            // points at score mode instead.
            challengeModeButton.collider.enabled = false;
            challengeModeButton.Color = new Color(1f, 1f, 1f, 0.5f);
            challengeModeButton.GetComponentInChildren<SpriteText>().Color = new Color(1f, 1f, 1f, 0.5f);
            TutorialManager.Instance.AttachArrow(scoreModeButton.gameObject, TweenPoint.eDirection.Left, 400f);
        }
        else
        {
            challengeModeButton.collider.enabled = true;
            challengeModeButton.Color = Color.white;
            challengeModeButton.GetComponentInChildren<SpriteText>().Color = Color.white;
        }
    }

    /// <summary>
    /// Shows character select with every follow-up control hidden; ChooseCharacter and Update
    /// reveal them once players have picked.
    /// </summary>
    void EnableScreenCharacter()
    {
        ScreenMode.SetActive(false);
        ScreenCharacter.SetActive(true);
        ScreenLevel.SetActive(false);
        ScreenHat.SetActive(false);

        // There is no back button on the cabinet.
        backButton1.SetActive(!GameManager.bArcade);
        readyButton1.SetActive(false);
        readyAI.SetActive(false);
        storeButton1.SetActive(false);

        arcadeModeButtons.SetActive(false);

        p1SelectSprite.gameObject.SetActive(false);
        p2SelectSprite.gameObject.SetActive(false);
        p2JoinWifi.SetActive(false);
        p2JoinController.SetActive(false);
        p2JoinBoth.SetActive(false);
        TutorialManager.Instance.RemoveArrow();
        // wasMouse is simply the opposite of the controller flag at the moment the screen opens.
        wasMouse = !GameManager.Inst.bController;

        SetCharacterIcons();

        // Coming from the lobby, the ready flags are left as they were.
        if (bFromMultiLobby)
        {
        }
        else
        {
            p1Ready = false;
            // One player or challenge mode uses the single-picker layout; otherwise both pickers
            // are shown and player 2 must pick again.
            if (GameManager.Inst.numPlayers == 1 || GameManager.Inst.gameMode == eGameMode.Challenge)
            {
                InitSinglePlayerSelect();
            }
            else
            {
                p2Ready = false;
                characterSelect2.gameObject.SetActive(true);
            }
        }

        bLateEnable = false;
        ControllerP1.gameObject.SetActive(false);
        ControllerP2.gameObject.SetActive(false);

        if (GameManager.bArcade)
        {
            // Opening the screen restarts the cabinet idle timer checked in Update.
            attractModeStartTime = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// Hides player 2's picker and shows the join prompt: the controller prompt on the cabinet, the
    /// wifi prompt in versus, otherwise only the plain p2Join object.
    /// </summary>
    public void InitSinglePlayerSelect()
    {
        if (GameManager.Inst.gameMode == eGameMode.Versus)
        {
            // In versus player 2 still has to join, so bReady stays false; in other modes player 2
            // counts as ready, so player 1 alone completes the selection.
            p2Ready = false;
        }
        else
        {
            p2Ready = true;
        }
        p2SelectSprite.gameObject.SetActive(false);
        characterSelect2.gameObject.SetActive(false);
        p2Join.SetActive(true);
        p2JoinBoth.SetActive(false);
        p2JoinController.SetActive(false);
        p2JoinWifi.SetActive(false);
        ControllerP2.gameObject.SetActive(false);
        if (GameManager.bArcade)
        {
            p2JoinController.SetActive(true);
        }
        else if (GameManager.Inst.gameMode == eGameMode.Versus)
        {
            p2JoinWifi.SetActive(true);
        }
    }

    /// <summary>
    /// Set by ChooseCharacter and cleared each time the character screen opens outside a lobby
    /// match.
    /// </summary>
    public bool p1Ready = false;
    public bool p2Ready = false;

    bool hatPicked;

    /// <summary>
    /// True while the menu runs for an online match; EnableScreenMode clears it.
    /// </summary>
    public bool bFromMultiLobby;

    /// <summary>
    /// For each character, hides the icon object under its IconButton when its own unlock flag, its
    /// pack flag, the shared backer flag or the cabinet flag is set. Nothing here turns an icon
    /// back on, so once hidden it stays hidden for the rest of this method's effects.
    /// </summary>
    public void SetCharacterIcons()
    {
        if(GameManager.Inst.plzSupportUs_Gunn || GameManager.Inst.plzSupportUs_GentsPack || GameManager.Inst.plzSupportUs_KickstarterBacker || GameManager.bArcade)
        {
            characterIcons.gunn.GetComponentInChildren<IconButton>().GetIcon().gameObject.SetActive(false);              
        }
        
        if(GameManager.Inst.plzSupportUs_Clements || GameManager.Inst.plzSupportUs_GentsPack || GameManager.Inst.plzSupportUs_KickstarterBacker || GameManager.bArcade)
        {
            characterIcons.clements.GetComponentInChildren<IconButton>().GetIcon().gameObject.SetActive(false);
        }
        
        if(GameManager.Inst.plzSupportUs_Penny || GameManager.Inst.plzSupportUs_GentsPack || GameManager.Inst.plzSupportUs_KickstarterBacker || GameManager.bArcade)
        {
            characterIcons.penny.GetComponentInChildren<IconButton>().GetIcon().gameObject.SetActive(false);
        }
        
        if(GameManager.Inst.plzSupportUs_Watson || GameManager.Inst.plzSupportUs_AnimalPack || GameManager.Inst.plzSupportUs_KickstarterBacker || GameManager.bArcade)
        {
            characterIcons.watson.GetComponentInChildren<IconButton>().GetIcon().gameObject.SetActive(false);
        }
        
        if(GameManager.Inst.plzSupportUs_Octodad || GameManager.Inst.plzSupportUs_AnimalPack || GameManager.Inst.plzSupportUs_KickstarterBacker || GameManager.bArcade)
        {
            characterIcons.octodad.GetComponentInChildren<IconButton>().GetIcon().gameObject.SetActive(false);
        }
        
        if(GameManager.Inst.plzSupportUs_Rami || GameManager.Inst.plzSupportUs_AnimalPack || GameManager.Inst.plzSupportUs_KickstarterBacker || GameManager.bArcade)
        {
            characterIcons.rami.GetComponentInChildren<IconButton>().GetIcon().gameObject.SetActive(false);
        }
        
        if(GameManager.Inst.plzSupportUs_Dave || GameManager.Inst.plzSupportUs_KingPack || GameManager.Inst.plzSupportUs_KickstarterBacker || GameManager.bArcade)
        {
            characterIcons.king1.GetComponentInChildren<IconButton>().GetIcon().gameObject.SetActive(false);
        }
        
        if(GameManager.Inst.plzSupportUs_Alex || GameManager.Inst.plzSupportUs_KingPack || GameManager.Inst.plzSupportUs_KickstarterBacker || GameManager.bArcade)
        {
            characterIcons.king2.GetComponentInChildren<IconButton>().GetIcon().gameObject.SetActive(false);
        }
        
        if(GameManager.Inst.plzSupportUs_Ben || GameManager.Inst.plzSupportUs_KingPack || GameManager.Inst.plzSupportUs_KickstarterBacker || GameManager.bArcade)
        {
            characterIcons.king3.GetComponentInChildren<IconButton>().GetIcon().gameObject.SetActive(false);
        }
        
        if(GameManager.Inst.plzSupportUs_Jason || GameManager.Inst.plzSupportUs_KingPack || GameManager.Inst.plzSupportUs_KickstarterBacker || GameManager.bArcade)
        {
            characterIcons.king4.GetComponentInChildren<IconButton>().GetIcon().gameObject.SetActive(false);
        }
        
        if( GameManager.Inst.plzSupportUs_Ron || GameManager.Inst.plzSupportUs_KingPack || GameManager.Inst.plzSupportUs_KickstarterBacker || GameManager.bArcade)
        {
            characterIcons.king5.GetComponentInChildren<IconButton>().GetIcon().gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Restores levelIndex from the saved last level; storeButton2 starts hidden and SetLevelBought
    /// shows it again for any locked level.
    /// </summary>
    public void EnableScreenLevel()
    {
        ScreenMode.SetActive(false);
        ScreenCharacter.SetActive(false);
        ScreenLevel.SetActive(true);
        ScreenHat.SetActive(false);

        levelIndex = GameManager.Inst.lastLevel;

        storeButton2.SetActive(false);

        // On the cabinet every level button is enabled, levels 3 and 4 are forced available, the
        // simple row is hidden and the fancy row is moved into its place.
        if(GameManager.bArcade)
        {
            opponentChoice2.SetActive(false);
            foreach(BTButton button in multiDisableButtons)
            {
                button.collider.enabled = true;
                button.GetComponentInChildren<PackedSprite>().Color = new Color(1f, 1f, 1f);
            }
            foreach(GameObject gameObject in multiObjects)
            {
                gameObject.SetActive(false);
            }
            SetLevelBought(3, true);
            SetLevelBought(4, true);
            simpleLevelsObj.SetActive(false);
            fancyLevelsObj.transform.position = new Vector3(0f, -216.6244f, 0f);
        }
        else if (bFromMultiLobby && !GameManager.Inst.bIsLocalTheDecider)
        {
            opponentChoice2.SetActive(true);
            foreach (BTButton button in multiDisableButtons)
            {
                button.collider.enabled = false;
            }
            foreach (GameObject gameObject in multiObjects)
            {
                gameObject.SetActive(true);
            }
            readyButton3.SetActive(false);
            Ready3();
        }
        else
        {
            // Local play: first unlock every button and hide every overlay, then SetLevelBought
            // locks what is not owned. This order matters because SetLevelBought's available
            // branch does not restore colliders or overlays itself.
            opponentChoice2.SetActive(false);
            foreach(BTButton button in multiDisableButtons)
            {
                button.collider.enabled = true;
                button.GetComponentInChildren<PackedSprite>().Color = new Color(1f, 1f, 1f);
            }
            foreach(GameObject gameObject in multiObjects)
            {
                gameObject.SetActive(false);
            }
            // Level 3 opens after one play or in versus; levels 1 and 4 depend on their purchase
            // or pack flags.
            SetLevelBought(3, GameManager.Inst.playedOnce || GameManager.Inst.gameMode == eGameMode.Versus || GameManager.bArcade);
            SetLevelBought(1, GameManager.Inst.plzSupportUs_CannonLevel || GameManager.Inst.plzSupportUs_GentsPack || GameManager.Inst.plzSupportUs_KickstarterBacker || GameManager.bArcade);
            SetLevelBought(4, GameManager.Inst.plzSupportUs_PicnicLevel || GameManager.Inst.plzSupportUs_AnimalPack || GameManager.Inst.plzSupportUs_KickstarterBacker || GameManager.bArcade);
            readyButton3.SetActive(true);
        }
    }

    /// <summary>
    /// Does nothing while the button is inactive in the hierarchy. A locked level loses its
    /// collider, shows its overlay and store caption, turns grey and reveals storeButton2; an
    /// available one only hides the caption and resets the tint.
    /// </summary>
    private void SetLevelBought(int inIndex, bool bAvailable)
    {
        if(multiDisableButtons[inIndex].gameObject.activeInHierarchy)
        {
            if(bAvailable)
            {
                levelStoreText[inIndex].gameObject.SetActive(false);
                multiDisableButtons[inIndex].GetComponentInChildren<PackedSprite>().Color = new Color(1f, 1f, 1f);
            }
            else
            {
                storeButton2.SetActive(true);
                multiDisableButtons[inIndex].gameObject.collider.enabled = false;
                multiObjects[inIndex].SetActive(true);
                levelStoreText[inIndex].gameObject.SetActive(true);
                multiDisableButtons[inIndex].GetComponentInChildren<PackedSprite>().Color = Color.grey;
            }
        }
    }

    /// <summary>
    /// Locks a level like SetLevelBought's locked branch but without the store caption and with a
    /// white tint.
    /// </summary>
    private void SetLevelUnavailable(int inIndex)
    {
        multiDisableButtons[inIndex].gameObject.collider.enabled = false;
        multiObjects[inIndex].SetActive(true);
        levelStoreText[inIndex].gameObject.SetActive(false);
        multiDisableButtons[inIndex].GetComponentInChildren<PackedSprite>().Color = new Color(1f, 1f, 1f);
    }

    /// <summary>
    /// Opens the hat screen on the shelf holding the last hat, plays the shelf and selection
    /// slide-in, selects that hat, and sets the ready button or opponent message by lobby role.
    /// </summary>
    public void EnableScreenHat()
    {
        ScreenMode.SetActive(false);
        ScreenCharacter.SetActive(false);
        ScreenLevel.SetActive(false);
        ScreenHat.SetActive(true);

        storeButton3.SetActive(false);
        readyButton3.collider.enabled = true;

        hatIndex = GameManager.Inst.lastHat;

        // There are 20 hats per shelf, for example hat 27 opens shelf 1.
        if (hatIndex < 20) hatScreen = 0;
        else if (hatIndex < 40) hatScreen = 1;
        else hatScreen = 2;

        // Translate is relative, so the shelves jump 1200 units below wherever they are; the tween
        // below brings them back to y 0 after 0.5 s.
        hatTransitionParent.transform.Translate(Vector3.up * -1200f); 
        
        iTween.MoveTo(hatSelected.gameObject, iTween.Hash(
            "y", 200f,
            "time", 0.65f,
            "easetype", iTween.EaseType.easeInCubic));

        // A zero-delay swap shows the right shelf while it is still off screen.
        StartCoroutine(ChangeHatShelves(hatScreen, 0f));
        iTween.MoveTo(hatTransitionParent, iTween.Hash(
            "y", 0f,
            "time", 0.5f,
            "delay", 0.5f ));
        
        // hatSelected first sinks to y 200, then springs back to 416.33 starting at 0.65 s, just
        // after its 0.65 s drop ends.
        iTween.MoveTo(hatSelected.gameObject, iTween.Hash(
            "y", 416.3299,
            "time", 0.35f,
            "delay", 0.65f,
            "easetype", iTween.EaseType.spring));

        moreHatsButton.collider.enabled = true;
        prevHatsButton.collider.enabled = true;

        // SetHat ignores this call on the non-deciding side of a lobby match.
        SetHat((eHat)hatIndex);

        if (bFromMultiLobby && !GameManager.Inst.bIsLocalTheDecider)
        {
            // The non-deciding side sees a fixed message and gets no ready button.
            opponentChoice3.SetActive(true);
            opponentChoice3.GetComponent<SpriteText>().Text = "Opponent's Choice...";
            readyButton3.SetActive(false);
        }
        else
        {
            opponentChoice3.SetActive(false);
            readyButton3.SetActive(true);
        }
    }

    /// <summary>
    /// Setting hatEarnMsg stops InternalSetHat from showing the earning message again.
    /// </summary>
    public void CloseHatEarningMessage()
    {
        earningMessage.SetActive(false);
        GameManager.Inst.hatEarnMsg = true;
    }

    /// <summary>
    /// Always clears the list first; if the object has no HatShelves component the list stays empty
    /// and FindMenuHat returns null for every hat. Each hat gets true from SetState only on the
    /// non-deciding side of a lobby match.
    /// </summary>
    public void PopulateHatList(GameObject hatIcons)
    {
        hats.Clear();
        if (hatIcons.GetComponent<HatShelves>() != null)
        {
            MenuHat[] found = hatIcons.GetComponent<HatShelves>().GetHats();

            foreach (MenuHat hat in found)
            {
                hats.Add(hat);
                hat.SetState(bFromMultiLobby && !GameManager.Inst.bIsLocalTheDecider);
            }
        }
    }

    /// <summary>
    /// Only the deciding side is changed: level buttons get their colliders back and overlays are
    /// hidden. The other side is only logged.
    /// </summary>
    public void SetIsDecider() {
        if (GameManager.Inst.bIsLocalTheDecider)
        {
            Debug.Log("Decider");
            foreach (BTButton button in multiDisableButtons)
            {
                button.collider.enabled = true;
            }
            foreach (GameObject gameObject in multiObjects)
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            Debug.Log("Not Decider");
        }
    }

    /// <summary>
    /// Stores and saves the level index, maps it to a level, sets the fancy flag, picks a challenge
    /// rival for player 2, then moves to the hat screen or straight to Ready3.
    /// </summary>
    public void SetLevel(int NewIndex)
    {
        levelIndex = NewIndex;
        GameManager.Inst.UpdateLevelIndex(levelIndex);

        // Indices without a case, such as 2 and 5, leave GameManager.Inst.level as it was.
        switch (levelIndex)
        {
            case 0:
                GameManager.Inst.level = eLevel.Countryside;
                break;
            case 1:
                GameManager.Inst.level = eLevel.Cannon;
                break;
            case 3:
                GameManager.Inst.level = eLevel.Bar;
                break;
            case 4:
                GameManager.Inst.level = eLevel.Picnic;
                break;
        }

        SetLevelMode();

        if (GameManager.Inst.gameMode == eGameMode.Challenge)
        {
            // Copying player 1's character first makes the loop run at least once, so player 2
            // always ends up with a different character. Random.Range with integers excludes the
            // upper bound: the pool is 0–1 for levels 0 and 3, 2–4 for level 1, 5–7 for level 4
            // and the other levels, and 0–7 on the cabinet.
            GameManager.Inst.Player2.character = GameManager.Inst.Player1.character;
            while (GameManager.Inst.Player2.character == GameManager.Inst.Player1.character)
            {
                if (!GameManager.bArcade)
                {
                    if (levelIndex == 0 || levelIndex == 3)
                    {
                        GameManager.Inst.Player2.character = (eCharacter)UnityEngine.Random.Range(0, 2);
                    }
                    else if (levelIndex == 1)
                    {
                        GameManager.Inst.Player2.character = (eCharacter)UnityEngine.Random.Range(2, 5);
                    }
                    else
                    {
                        GameManager.Inst.Player2.character = (eCharacter)UnityEngine.Random.Range(5, 8);
                    }
                }
                else
                {
                    GameManager.Inst.Player2.character = (eCharacter)UnityEngine.Random.Range(0, 8);
                }
            }
        }

        // Continues unless this is a lobby match still on character select. After two plays or in
        // the lobby, the console goes on to hat choice and the cabinet goes straight to ready;
        // early local plays skip hats. For example, a first local score play runs Ready1,
        // SetLevel(0), then Ready3.
        if (!bFromMultiLobby || !ScreenCharacter.activeSelf)
        {
            if (GameManager.Inst.playedTwice || bFromMultiLobby)
            {
                if (!GameManager.bArcade)
                {
                    EnableScreenHat();
                }
                else
                {
                    Ready3();
                }
            }
            else
            {
                Ready3();
            }
        }
    }

    /// <summary>
    /// Indices 3 to 5 set the fancy flag and 0 to 2 clear it; any other index leaves it unchanged.
    /// </summary>
    public void SetLevelMode()
    {
        if(levelIndex == 3 || levelIndex == 4 || levelIndex == 5)
        {
            GameManager.Inst.bFancyLevel = true;
        }
        else if(levelIndex == 0 || levelIndex == 1 || levelIndex == 2)
        {
            GameManager.Inst.bFancyLevel = false;
        }
    }

    /// <summary>
    /// Starts InternalSetHat directly, without the lobby check that SetHat applies.
    /// </summary>
    public void SetHatToIndex(int HatIndex)
    {
        StartCoroutine(InternalSetHat((eHat)HatIndex));
    }

    /// <summary>
    /// The argument is not read; it only reapplies SetLevelMode for the current levelIndex.
    /// </summary>
    public void SetModeToIndex(int NewModeIndex)
    {
        SetLevelMode();
    }

    public void SetHat(eHat hat)
    {
        if (!bFromMultiLobby || GameManager.Inst.bIsLocalTheDecider)
        {
            StartCoroutine(InternalSetHat(hat));
        }
    }

    /// <summary>
    /// Shows the hat and then one of four outcomes: accept it, point to the store, name the
    /// challenge that unlocks it, or show stacking progress toward earning it.
    /// </summary>
    public IEnumerator InternalSetHat(eHat hat)
    {
        yield return null;
        // Recording the frame before the new hat is applied shows whether the pick changed
        // anything; an unchanged frame means the shown hat was picked again, which confirms it
        // below.
        int startFrame = hatSelected.GetCurFrame();
        selectedProgressBar.gameObject.SetActive(false);
        selectedStar.SetActive(false);
        selectedSign.SetActive(false);

        HatInfo info = HatCollection.Instance.FindHat(hat);

        HatCollection.SetCurFrame(hatSelected.gameObject, info.animFrame);

        // The non-deciding lobby side accepts any hat, since its choice comes from the other
        // player.
        if (HatCollection.Instance.Available(hat) || (bFromMultiLobby && GameManager.Inst != null && !GameManager.Inst.bIsLocalTheDecider))
        {
            if (startFrame == hatSelected.GetCurFrame())
            {
                // A second pick of an accepted hat moves button focus to the ready button.
                ButtonManager.Instance.SetCurrentButton(readyButton3.GetComponent<AutoSpriteControlBase>());
            }
            storeButton3.SetActive(false);

            GameManager.Inst.currentHatInfo = info;

            // The saved hat index is the hat's animation frame, which is also what EnableScreenHat
            // casts back to eHat.
            hatIndex = info.animFrame;
            GameManager.Inst.UpdateHatIndex(hatIndex);
        }
        else
        {
            if (!HatCollection.Instance.CheckBought(hat))
            {
                selectedSign.SetActive(true);
                int pack = HatCollection.Instance.FindHat(hat).DLCPack;
                selectedText.Text = " \nAvailable from the store";
                storeButton3.SetActive(true);
            }
            else if (HatCollection.Instance.FindHat(hat).bLevelLocked)
            {
                selectedSign.SetActive(true);
                string lvl = string.Empty;
                string rank = string.Empty;
                // Builds the unlock hint from the level and rank; values without a case leave an
                // empty word. For example, Bar with difficulty 2 gives "Complete Gold challenge on
                // bar level", and Countryside reads as "driving".
                switch(HatCollection.Instance.FindHat(hat).levelUnlock)
                {
                    case eLevel.Bar:
                        lvl = "bar";
                        break;
                    case eLevel.Picnic:
                        lvl = "picnic";
                        break;
                    case eLevel.Countryside:
                        lvl = "driving";
                        break;
                    case eLevel.Cannon:
                        lvl = "cannon";
                        break;
                }
    
                switch (HatCollection.Instance.FindHat(hat).levelUnlockDifficulty)
                {
                    case 0:
                        rank = "Bronze";
                        break;
                    case 1:
                        rank = "Silver";
                        break;
                    case 2:
                        rank = "Gold";
                        break;
                    case 3:
                        rank = "Ultra";
                        break;
                }
                selectedText.Text = " \nComplete " + rank + " challenge on " + lvl + " level";
            }
            else
            {
                // A second pick of a hat that can be earned makes it the hat being earned and
                // moves the star onto it.
                if (startFrame == hatSelected.GetCurFrame())
                {
                    GameManager.Inst.earningHat = (int)info.hatType;
                    SetCurrentEarning(GameManager.Inst.earningHat);
                }
                storeButton3.SetActive(false);
                selectedSign.SetActive(true);
                selectedProgressBar.gameObject.SetActive(true);
                // The float casts stop integer division: 3 of 10 hats gives 0.3 instead of 0.
                selectedProgressBar.value = (float)info.hatProgress / (float)info.requiredHats;
                if (GameManager.Inst.earningHat == (int)info.hatType)
                {
                    selectedStar.SetActive(true);
                    selectedText.Text = "Stack " + HatCollection.Instance.RequiredHats(info) + " more hats";
                }
                else
                {
                    selectedText.Text = "Requires " + HatCollection.Instance.RequiredHats(info) + " hats";
                }

                // The earning message keeps showing on these picks until CloseHatEarningMessage
                // sets hatEarnMsg.
                if (!GameManager.Inst.hatEarnMsg)
                {
                    earningMessage.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// A value of -1 means nothing is being earned. The star only appears when the earned hat is on
    /// the shelf being shown: 0–19 on shelf 0, 20–39 on shelf 1, 40 and up on shelf 2.
    /// </summary>
    public void SetCurrentEarning(int inHat)
    {
        if(inHat == -1 || HatCollection.Instance.AllEarned())
        {
            currentStar.SetActive(false);
            return;
        }
        else
        {
            if((inHat < 20 && hatScreen != 0) || (inHat >= 20 && inHat < 40 && hatScreen != 1) || (inHat >= 40 && hatScreen != 2))
            {
                currentStar.SetActive(false);
                return;
            }

            HatInfo info = HatCollection.Instance.FindHat((eHat)inHat);
            currentStar.SetActive(true);
            // The shelf check above keeps this search to the shelf on screen, whose hats fill the
            // list; the star sits 50 units left of the hat and 20 above it.
            Vector3 pos = FindMenuHat(info.hatType).transform.position;
            currentStar.transform.position = new Vector3(pos.x - 50f, pos.y + 20f, currentStar.transform.position.z);
        }
    }

    /// <summary>
    /// Linear search of the current shelf's hats; returns null when the hat is not on it.
    /// </summary>
    public GameObject FindMenuHat(eHat hatType)
    {
        foreach (MenuHat hat in hats)
        {
            if (hat.hat == hatType)
            {
                return hat.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Marks the player ready, then reveals the next control. Mouse or keyboard outside challenge
    /// gets the ready button once the needed players are ready, the cabinet gets the arcade mode
    /// buttons, and challenge gets the difficulty buttons. With a controller outside challenge
    /// nothing is shown, because Update advances on its own.
    /// </summary>
    public void ChooseCharacter(bool bP2)
    {
        if (!bP2)
        {
            p1Ready = true;
        }
        else
        {
            p2Ready = true;
        }

        if (!GameManager.Inst.bController && !readyButton1.activeSelf && GameManager.Inst.gameMode != eGameMode.Challenge
            && ((GameManager.Inst.numPlayers == 1 && GameManager.Inst.gameMode != eGameMode.Versus)
                || bFromMultiLobby
                || (GameManager.Inst.numPlayers == 2 && p1Ready && p2Ready)))
        {
            readyButton1.SetActive(true);
        }
        else if (GameManager.bArcade && GameManager.Inst.gameMode != eGameMode.Versus)
        {
            arcadeModeButtons.SetActive(true);
            p2JoinController.SetActive(false);
        }
        else if (GameManager.Inst.gameMode == eGameMode.Challenge)
        {
            // When ultra is unlocked its button appears and the row is raised 70 units to make
            // room.
            if (GameManager.Inst.Ultra())
            {
                ultraButton.SetActive(true);
                challengeButtons.transform.localPosition = Vector3.up * 70f;
            }
            readyAI.SetActive(true);
            // Before two plays, silver and gold are faded to a quarter alpha and unclickable, and
            // the tutorial arrow points at bronze.
            if (!GameManager.Inst.playedTwice)
            {
                goldButton.collider.enabled = false;
                goldButton.GetComponent<UIButton>().Color = new Color(1f, 1f, 1f, 0.25f);
                goldButton.GetComponentInChildren<SpriteText>().Color = new Color(1f, 1f, 1f, 0.25f);
                silverButton.collider.enabled = false;
                silverButton.GetComponent<UIButton>().Color = new Color(1f, 1f, 1f, 0.25f);
                silverButton.GetComponentInChildren<SpriteText>().Color = new Color(1f, 1f, 1f, 0.25f);
                TutorialManager.Instance.AttachArrow(bronzeButton, TweenPoint.eDirection.Bottom, 100f);
            }
            else
            {
                goldButton.collider.enabled = true;
                goldButton.GetComponent<UIButton>().Color = Color.white;
                goldButton.GetComponentInChildren<SpriteText>().Color = Color.white;
                silverButton.collider.enabled = true;
                silverButton.GetComponent<UIButton>().Color = Color.white;
                silverButton.GetComponentInChildren<SpriteText>().Color = Color.white;
            }
        }

    }

    /// <summary>
    /// On the cabinet the difficulty panel always includes ultra; readyAI is moved down, stretched
    /// to 700 high and has its text hidden to fit the larger row.
    /// </summary>
    public void ArcadeDiffSelect()
    {
        arcadeModeButtons.SetActive(false);
        readyAI.transform.position = new Vector3(readyAI.transform.position.x, -175f, readyAI.transform.position.z);
        readyAI.GetComponent<AutoSpriteBase>().height = 700f;
        ultraButton.SetActive(true);
        challengeButtons.transform.localPosition = Vector3.up * 135f;
        aiText.gameObject.SetActive(false);
        readyAI.SetActive(true);
    }

    private void Update()
    {
        // since we lack an Awake order call we must forcefully init late.
        if (!bLateEnable)
        {
            bLateEnable = true;
        }

        if (GameManager.bArcade)
        {
            // Any input from either player restarts the idle timer; for example, with a 30 s delay
            // and the last input at 100 s, attract starts once real time passes 130 s unless both
            // players are ready.
            if (InputManager.GetInstance().P1Any() || InputManager.GetInstance().P2Any())
            {
                attractModeStartTime = Time.realtimeSinceStartup;
            }

            if (!bReady && attractModeStartTime + attractModeDelay < Time.realtimeSinceStartup)
            {
                GameManager.Inst.title.Attract();
            }

            // Player 2's shift button drops a joined player 2 and returns to single-player
            // challenge, showing the mode buttons if player 1 already picked and the join prompt
            // otherwise.
            if (GameManager.Inst.numPlayers == 2 && InputManager.GetInstance().P2Shift())
            {
                ResetTwoPlayerSelect();
                GameManager.Inst.gameMode = eGameMode.Challenge;
                if (p1Ready)
                {
                    arcadeModeButtons.SetActive(true);
                }
                else
                {
                    p2JoinController.SetActive(true);
                }
            }
            else if (GameManager.Inst.numPlayers == 1 && InputManager.GetInstance().P2Any())
            {
                EnableTwoPlayerSelect();
                readyAI.SetActive(false);
                arcadeModeButtons.SetActive(false);
                p2JoinController.SetActive(false);
                GameManager.Inst.gameMode = eGameMode.Versus;
            }
        }
        else if (ScreenCharacter.activeSelf)
        {
            // On the console, player 2 can join a local versus game by pressing anything.
            if (GameManager.Inst.gameMode == eGameMode.Versus && GameManager.Inst.numPlayers == 1 && InputManager.GetInstance().P2Any())
            {
                EnableTwoPlayerSelect();
            }
            if (ControllerP1.gameObject.activeSelf)
            {
                // Each controller badge follows the last device used: animation 0 with no label
                // for keyboard and mouse, otherwise animation 1 labelled with the player number.
                if (InputManager.GetInstance().GetLastInputDeviceType(0) == InputManager.InputDeviceType.KeyboardAndMouse)
                {
                    ControllerP1.PlayAnim(0);
                    ControllerP1.GetComponentInChildren<SpriteText>().Text = string.Empty;
                }
                else
                {
                    ControllerP1.PlayAnim(1);
                    ControllerP1.GetComponentInChildren<SpriteText>().Text = "1";
                }
            }
            if (ControllerP2.gameObject.activeSelf)
            {
                if(InputManager.GetInstance().GetLastInputDeviceType(1) == InputManager.InputDeviceType.KeyboardAndMouse)
                {
                    ControllerP2.PlayAnim(0);
                    ControllerP2.GetComponentInChildren<SpriteText>().Text = string.Empty;
                }
                else
                {
                    ControllerP2.PlayAnim(1);
                    ControllerP2.GetComponentInChildren<SpriteText>().Text = "2";
                }
            }
        }

        // Controller players advance once the picker animations finish and both players are ready,
        // or in the lobby once player 1 is. Challenge waits for a difficulty button instead. When
        // Ready1 opens the level screen, the character screen is hidden and this check stops.
        if (ScreenCharacter.activeSelf && !arcadeStart && ((characterSelect1.DoneAnimating && characterSelect2.DoneAnimating && bReady)
            || (bFromMultiLobby && characterSelect1.DoneAnimating && p1Ready)))
        {
            if (GameManager.Inst.bController && GameManager.Inst.gameMode != eGameMode.Challenge)
            {
                Ready1();
            }
        }
    }

    /// <summary>
    /// Adds the second local player, who must pick again, and hides the join prompts.
    /// </summary>
    public void EnableTwoPlayerSelect()
    {
        GameManager.Inst.numPlayers = 2;
        p2Ready = false;
        p2JoinBoth.SetActive(false);
        p2Join.SetActive(false);
        characterSelect2.gameObject.SetActive(true);
    }
    
    /// <summary>
    /// Back to one player with the single-picker layout, which also resets p2Ready for the current
    /// mode.
    /// </summary>
    public void ResetTwoPlayerSelect()
    {
        GameManager.Inst.numPlayers = 1; 
        InitSinglePlayerSelect();
    }
    
    /// <summary>
    /// Saves player 1's character, then opens the level screen after two plays, in the lobby, on
    /// the cabinet or in versus. Earlier plays are forced onto a level: score uses level 0 and
    /// challenge uses level 3, which EnableScreenLevel also unlocks after one play.
    /// </summary>
    public void Ready1()
    {
        GameManager.Inst.lastCharacter = characterSelect1.index;
        GameManager.Inst.SaveSettings();
        if (GameManager.Inst.playedTwice || bFromMultiLobby || GameManager.bArcade || GameManager.Inst.gameMode == eGameMode.Versus)
        {
            EnableScreenLevel();
        }
        else if (GameManager.Inst.gameMode == eGameMode.Score)
        {
            SetLevel(0);
        }
        else if (GameManager.Inst.gameMode == eGameMode.Challenge)
        {
            SetLevel(3);
        }
        else
        {
            Debug.LogError("THIS SHOULD NOT HAPPEN");
        }
    }

    public void Ready3()
    {
        NetworkManager.TimeSyncDone();

        // Turning off the collider stops a second press from reporting ready twice.
        readyButton3.collider.enabled = false;

        // Level and hat are copied into the saved fields before SaveSettings so they persist.
        GameManager.Inst.lastLevel = levelIndex;
        GameManager.Inst.lastHat = hatIndex;

        GameManager.Inst.SetPlayerReady();
        GameManager.Inst.SaveSettings();

        // Display waiting message for decider in multiplayer challenge
        if (bFromMultiLobby && GameManager.Inst.bIsLocalTheDecider)
        {
            opponentChoice3.SetActive(true);
            opponentChoice3.GetComponent<SpriteText>().Text = "Waiting on Opponent...";
            readyButton3.SetActive(false);
        }
    }

    /// <summary>
    /// hatScreen still holds the old shelf here because ChangeHatShelves changes it 0.2 s later, so
    /// case 0 means moving to shelf 1 and case 1 means moving to the last shelf, 2.
    /// </summary>
    public void NextHats()
    {
        TransitionOutHatShelves(hatScreen + 1);

        switch (hatScreen)
        {
            case 0:
                moreHatsButton.collider.enabled = true;
                prevHatsButton.collider.enabled = true;
                break;
            case 1:
                moreHatsButton.collider.enabled = false;
                prevHatsButton.collider.enabled = true;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// As in NextHats, the switch reads the shelf being left: 1 means moving to the first shelf, 2
    /// means moving to shelf 1.
    /// </summary>
    public void PreviousHats()
    {
        TransitionOutHatShelves(hatScreen - 1);

        switch (hatScreen)
        {
            case 1:
                moreHatsButton.collider.enabled = true;
                prevHatsButton.collider.enabled = false;
                break;
            case 2:
                moreHatsButton.collider.enabled = true;
                prevHatsButton.collider.enabled = true;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The shelves slide down 1200 units over 0.5 s, the content swaps at 0.2 s while off screen,
    /// and they slide back from 0.5 s; hatSelected repeats the drop and spring used in
    /// EnableScreenHat.
    /// </summary>
    public void TransitionOutHatShelves(int shelveIndex)
    {
        iTween.MoveTo(hatTransitionParent, iTween.Hash(
            "y", -1200f,
            "time", 0.5f));

        iTween.MoveTo(hatSelected.gameObject, iTween.Hash(
            "y", 200f,
            "time", 0.65f,
            "easetype", iTween.EaseType.easeInCubic));

        StartCoroutine(ChangeHatShelves(shelveIndex, 0.2f));
        iTween.MoveTo(hatTransitionParent, iTween.Hash(
            "y", 0f,
            "time", 0.5f,
            "delay", 0.5f ));
        
        iTween.MoveTo(hatSelected.gameObject, iTween.Hash(
            "y", 416.3299,
            "time", 0.35f,
            "delay", 0.65f,
            "easetype", iTween.EaseType.spring));
    }

    /// <summary>
    /// hatShelves needs an entry for every index used here (0 to 2), or the indexing throws. The
    /// hat list must be refilled before SetCurrentEarning, because it finds the star's target
    /// through FindMenuHat.
    /// </summary>
    public IEnumerator ChangeHatShelves(int shelvesIndex, float time)
    {
        yield return new WaitForSeconds(time);

        foreach (GameObject shelves in hatShelves)
        {
            shelves.SetActive(false);
        }

        moreHatsButton.SetActive(false);
        prevHatsButton.SetActive(false);

        hatScreen = shelvesIndex;
        hatShelves[hatScreen].SetActive(true);
        PopulateHatList(hatShelves[hatScreen]);
        // Arrows match the shelf's position: the first shelf only has next, the last only
        // previous, the middle both.
        switch (hatScreen)
        {
            case 0:
                moreHatsButton.SetActive(true);
                break;
            case 1:
                moreHatsButton.SetActive(true);
                prevHatsButton.SetActive(true);
                break;
            case 2:
                prevHatsButton.SetActive(true);
                break;
            default:
                break;
        }
        SetCurrentEarning(GameManager.Inst.earningHat);

        // Recalculate the buttons for the Hats menu
        yield return new WaitForSeconds(0.5f);
        // Button navigation is rebuilt half a second later, after the new shelf's buttons have
        // been enabled.
        ButtonManager.Instance.ReCalculate();
    }

    public void BackFromScreenCharacter()
    {
        // Drops any second player before the mode screen, which resets the session again.
        ResetTwoPlayerSelect();
        EnableScreenMode();
    }

    public void BackFromScreenLevel()
    {
        // Reopening the character screen clears the ready flags outside a lobby match, so players
        // pick again.
        EnableScreenCharacter();
    }

    public void BackFromScreenHat()
    {
        EnableScreenLevel();
    }

    /// <summary>
    /// Each LevelN button passes the zero-based index N - 1 to SetLevel.
    /// </summary>
    public void Level1()
    {
        SetLevel(0);
    }

    public void Level2()
    {
        SetLevel(1);
    }

    public void Level3()
    {
        SetLevel(2);
    }

    public void Level4()
    {
        SetLevel(3);
    }

    public void Level5()
    {
        SetLevel(4);
    }

    public void Level6()
    {
        SetLevel(5);
    }

    public void ModeChallenge()
    {
        GameManager.Inst.gameMode = eGameMode.Challenge;
        EnableScreenCharacter();
    }

    /// <summary>
    /// Outside a lobby, versus hands off to the title's Multi flow instead of opening character
    /// select here; inside a lobby it only sets the mode.
    /// </summary>
    public void ModeVersus()
    {
        GameManager.Inst.gameMode = eGameMode.Versus;
        if (!bFromMultiLobby)
        {
            GameManager.Inst.title.Multi();
        }
    }

    public void ModeScore()
    {
        GameManager.Inst.gameMode = eGameMode.Score;
        EnableScreenCharacter();
    }

    /// <summary>
    /// Each difficulty button sets the AI component on Player2 (bronze Easy, silver Medium, gold
    /// Hard, ultra Cheater) and then continues through DifficultyReady.
    /// </summary>
    public void DifficultyBronze()
    {
        GameManager.Inst.Player2.GetComponent<AI>().diff = Difficulty.Easy;
        DifficultyReady();
    }

    public void DifficultySilver()
    {
        GameManager.Inst.Player2.GetComponent<AI>().diff = Difficulty.Medium;
        DifficultyReady();
    }

    public void DifficultyGold()
    {
        GameManager.Inst.Player2.GetComponent<AI>().diff = Difficulty.Hard;
        DifficultyReady();
    }

    public void DifficultyUltra()
    {
        GameManager.Inst.Player2.GetComponent<AI>().diff = Difficulty.Cheater;
        DifficultyReady();
    }

    /// <summary>
    /// Sets two players before continuing as the ready button would through Ready1.
    /// </summary>
    void DifficultyReady()
    {
        GameManager.Inst.numPlayers = 2;
        Ready1();
    }

    /// <summary>
    /// Score mode on the cabinet goes straight to Ready1; challenge first opens the difficulty
    /// panel through ArcadeDiffSelect.
    /// </summary>
    public void ArcadeModeScore()
    {
        GameManager.Inst.gameMode = eGameMode.Score;
        Ready1();
    }

    public void ArcadeModeChallenge()
    {
        GameManager.Inst.gameMode = eGameMode.Challenge;
        ArcadeDiffSelect();
    }
}
