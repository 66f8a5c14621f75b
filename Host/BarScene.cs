/*
 * Builds the Bar scene by reflection, starting from a fixed set of singleton components. Bar
 * creates the managers, cameras, players and title screens through Single, which records each
 * component in singles and toWire. The wiring loop then fills each empty scene field: Make reuses
 * a single, a camera or a player where one fits, and otherwise builds a button, a prefab or a
 * plain child object. Add wires each new game component in turn, down to a fixed depth. After
 * that, Buttons adds the method buttons, a few screens are built by hand, Place reparents parts
 * into their holders, and Layout positions every navigable button. The order matters, because each
 * step reads objects and fields that the earlier steps created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Builds the Bar scene in code, as its scene file would have loaded it: the managers, cameras,
    /// players, the title and each screen it switches to, and every object and prefab that their
    /// fields name (created by Wire), with blank placeholder art. Screens that start hidden start
    /// inactive. Each method that only an EZ GUI button invokes gets a button named after it, which
    /// the ButtonManager navigates.
    /// </summary>
    public static class BarScene
    {
        /// <summary>
        /// Each call uses a new Builder, so singles, toWire and added start empty; a second call
        /// creates a second, separate set of every object.
        /// </summary>
        public static void Build() { new Builder().Bar(); }

        /// <summary>
        /// Only creates one object with a ResolutionLoader on it; none of the Builder's tables or
        /// wiring are involved.
        /// </summary>
        public static void BuildResolutionLoad() { new GameObject("ResolutionLoader", typeof(ResolutionLoader)); }
    }

    partial class Builder
    {
        /// <summary>How many elements an array field gets; others get DefaultSize.</summary>
        static readonly Dictionary<string, int> Sizes = new Dictionary<string, int>
        {
            { "GameManager.P1Life", 10 }, { "GameManager.P2Life", 10 }, { "SettingsSF.hatShelves", 3 },
            { "HatCollection.hatInfo", Enum.GetValues(typeof(eHat)).Length }, { "SettingsSF.multiDisableButtons", 6 },
            { "SettingsSF.multiObjects", 6 }, { "SettingsSF.levelStoreText", 6 }, { "CharacterSelectSF.Characters", 14 },
            { "CharacterSelectSF.Names", 14 }, { "CharacterSelectSF.storeText", 5 }, { "StoreMobile.gentsBuyButtons", 11 },
            { "StoreMobile.gentsOwnedBanners", 11 }, { "StoreMobile.gentsPriceLabels", 11 }, { "StoreMobile.hatsBuyButtons", 3 },
            { "StoreMobile.hatsOwnedBanners", 3 }, { "StoreMobile.hatsPriceLabels", 3 }, { "StoreMobile.levelsBuyButtons", 2 },
            { "StoreMobile.levelsOwnedBanners", 2 }, { "StoreMobile.levelsPriceLabels", 2 }, { "StoreMobile.packBuyButtons", 6 },
            { "StoreMobile.packsPriceLabels", 3 }, { "StoreMobile.packPage", 3 }, { "StoreMobile.packOwnedBanners", 3 },
            { "StoreMobile.ownedBanners", 3 }, { "StoreMobile.packs", 3 }, { "Store.packBuyButtons", 6 }, { "Store.packPage", 3 },
            { "Store.packOwnedBanners", 3 }, { "Store.ownedBanners", 3 }, { "Store.packs", 3 }, { "GameManager.P1ScoreText", 5 },
            { "GameManager.P2ScoreText", 5 }, { "GameManager.HighScoreText", 5 }, { "GameManager.Timer", 5 }, { "GameManager.envLevels", 5 },
            { "MultiplayerSelect.buttons", 10 }, { "MultiplayerSelect.promptButtons", 3 }, { "Settings.modes", 2 }, { "Settings.levels", 6 }, { "Settings.hats", 60 }, { "Settings.multiDisableButtons", 6 }, { "Settings.multiObjects", 6 },
            { "Settings.levelStoreText", 6 }, { "CharacterSelect.Characters", 13 }, { "CharacterSelect.Names", 13 }, { "CharacterSelect.storeText", 5 },
            { "CharacterSelect.selectSounds", 13 }, { "CharacterSelectSF.selectSounds", 14 },
        };

        /// <summary>Text arrays whose first text is the one read; the others are its shadows, inside it.</summary>
        static readonly HashSet<string> Shadowed = new HashSet<string>
        {
            "GameManager.P1ScoreText", "GameManager.P2ScoreText", "GameManager.HighScoreText", "GameManager.Timer", "CharacterSelectSF.storeText",
        };
        /// <summary>
        /// Used by Wire for any object or art array field that Sizes does not list: an unlisted
        /// GameObject[] field gets twelve elements, named after the field with 0 to 11 appended.
        /// </summary>
        const int DefaultSize = 12;

        /// <summary>Fields that the game sets itself and that start empty in the scene.</summary>
        static readonly HashSet<string> Empty = new HashSet<string>
        {
            "ButtonManager.startButton", "ButtonManager.backButton", "ButtonManager.startButton2", "ButtonManager.backButton2",
            "ButtonManager.popupStartButton", "ButtonManager.popupBackButton",
            "ButtonManager.currentButton", "ButtonManager.currentButton2", "GameManager.LastBubble", "Gentlemen.lastHatJumped",
            "HatSelector.lastHat", "Title.currentScreen", "Title.previousScreen",
            "UIButton.scriptWithMethodToInvoke", "ControllerButtons.Left", "ControllerButtons.Right", "ControllerButtons.Up", "ControllerButtons.Down",
            "CharacterSelectSF.CharacterIcons", "CharacterIcons.parentObject", "CharacterIcons.gunn", "CharacterIcons.clements", "CharacterIcons.penny",
            "CharacterIcons.watson", "CharacterIcons.octodad", "CharacterIcons.rami", "CharacterIcons.king1", "CharacterIcons.king2",
            "CharacterIcons.king3", "CharacterIcons.king4", "CharacterIcons.king5", "SettingsSF.localVersusButton",
        };

        /// <summary>Fields (or array elements, field[i]) that are a method's button: the component that has it, the method.</summary>
        static readonly Dictionary<string, (Type target, string method)> FieldButtons = new Dictionary<string, (Type, string)>
        {
            { "Signs.quitButton", (typeof(Title), "QuitPrompt") }, { "Signs.moreGames", (typeof(Title), "MoreGames") },
            { "SettingsSF.challengeModeButton", (typeof(SettingsSF), "ModeChallenge") }, { "SettingsSF.versusModeButton", (typeof(SettingsSF), "ModeVersus") },
            { "SettingsSF.scoreModeButton", (typeof(SettingsSF), "ModeScore") }, { "SettingsSF.backButton1", (typeof(SettingsSF), "BackFromScreenCharacter") },
            { "SettingsSF.readyButton1", (typeof(SettingsSF), "Ready1") }, { "SettingsSF.readyButton3", (typeof(SettingsSF), "Ready3") },
            { "SettingsSF.bronzeButton", (typeof(SettingsSF), "DifficultyBronze") }, { "SettingsSF.silverButton", (typeof(SettingsSF), "DifficultySilver") },
            { "SettingsSF.goldButton", (typeof(SettingsSF), "DifficultyGold") }, { "SettingsSF.ultraButton", (typeof(SettingsSF), "DifficultyUltra") },
            { "SettingsSF.moreHatsButton", (typeof(SettingsSF), "NextHats") }, { "SettingsSF.prevHatsButton", (typeof(SettingsSF), "PreviousHats") },
            { "SettingsSF.storeButton1", (typeof(Title), "Buy") }, { "SettingsSF.storeButton2", (typeof(Title), "Buy") },
            { "SettingsSF.storeButton3", (typeof(Title), "Buy") }, { "SettingsSF.multiDisableButtons[0]", (typeof(SettingsSF), "Level1") },
            { "SettingsSF.multiDisableButtons[1]", (typeof(SettingsSF), "Level2") }, { "SettingsSF.multiDisableButtons[3]", (typeof(SettingsSF), "Level4") },
            { "SettingsSF.multiDisableButtons[4]", (typeof(SettingsSF), "Level5") },
            { "Options.moveDrag", (typeof(Options), "MoveDrag") }, { "Options.moveButtons", (typeof(Options), "MoveButtons") },
            { "Options.moveCorners", (typeof(Options), "MoveCorners") }, { "Options.selectButton", (typeof(Options), "SelectPrecise") },
            { "Options.selectDrag", (typeof(Options), "SelectDrag") }, { "Options.iCade", (typeof(Options), "SetICade") },
            { "Options.applyButton", (typeof(Options), "ApplyRes") }, { "Options.music", (typeof(Options), "") }, { "Options.SFX", (typeof(Options), "") },
            { "Options.sensitivity", (typeof(Options), "") }, { "Options.buttonSize", (typeof(Options), "") },
            { "StoreMobile.gentsBtn", (typeof(StoreMobile), "Gents") }, { "StoreMobile.hatsBtn", (typeof(StoreMobile), "Hats") },
            { "StoreMobile.levelsBtn", (typeof(StoreMobile), "Levels") }, { "StoreMobile.bundlesBtn", (typeof(StoreMobile), "Bundles") },
            { "StoreMobile.restoreButton", (typeof(StoreMobile), "Restore") }, { "Store.restoreButton", (typeof(Store), "Restore") },
            { "GameManager.pauseButton", (typeof(GameManager), "PauseGame") }, { "EndScore.retryButton", (typeof(EndScore), "Retry") },
            { "EndScore.leaderboardsButton", (typeof(EndScore), "LeaderboardScreen") }, { "EndScore.mainMenuButton", (typeof(EndScore), "MainMenu") },
            { "EndScore.facebookButton", (typeof(EndScore), "Facebook") }, { "GameOver.backButton", (typeof(GameOver), "Quit") },
            { "GameOver.rematchButton", (typeof(GameOver), "Rematch") }, { "Settings.tutorialButton", (typeof(Settings), "Tutorial") },
            { "Settings.readyButton", (typeof(Settings), "Ready") },
        };

        /// <summary>Fields that name the same object as another component's field.</summary>
        static readonly Dictionary<string, (Type owner, string field)> SameAs = new Dictionary<string, (Type, string)>
        {
            { "Options.musicSource", (typeof(AudioManager), "musicSource") }, { "Options.sfxSource", (typeof(GameManager), "sfxSource") },
        };

        /// <summary>Array fields whose elements are buttons of these methods, in order.</summary>
        static readonly Dictionary<string, string[]> ElementButtons = new Dictionary<string, string[]>
        {
            { "StoreMobile.gentsBuyButtons", new[] { "BuyGunn", "BuyPenny", "BuyClements", "BuyOctodad", "BuyRami", "BuyWatson", "BuyDave", "BuyAlex", "BuyBen", "BuyJason", "BuyRon" } },
            { "StoreMobile.hatsBuyButtons", new[] { "BuyGentsHats", "BuyAnimalHats", "BuyKingHats" } },
            { "StoreMobile.levelsBuyButtons", new[] { "BuyCannonLevel", "BuyPicnicLevel" } },
            { "StoreMobile.packBuyButtons", new[] { "BuyPack1", "BuyPack1", "BuyPack2", "BuyPack2", "BuyPack3", "BuyPack3" } },
            { "Store.packBuyButtons", new[] { "BuyPack1", "BuyPack1", "BuyPack2", "BuyPack2", "BuyPack3", "BuyPack3" } },
            { "MultiplayerSelect.promptButtons", new[] { "Accept", "Reject", "ClosePrompt" } },
        };

        /// <summary>Texts that the scene gives a field's object, where the code does not write them.</summary>
        static readonly Dictionary<string, string> SceneTexts = new Dictionary<string, string>
        {
            { "SettingsSF.levelStoreText", "Available from the store" }, { "SettingsSF.earningMessage", "Stack hats in your games to earn the starred hat." },
            { "SettingsSF.p2JoinController", "Player 2: press a key to join" }, { "SettingsSF.opponentChoice2", "Opponent's Choice..." },
            { "SettingsSF.aiText", "Choose your opponent" }, { "Store.instructionsText", "Tap a pack to see what it holds." },
            { "StoreMobile.gentsOwnedBanners", "" }, { "StoreMobile.hatsOwnedBanners", "" }, { "StoreMobile.levelsOwnedBanners", "" },
            { "EndScore.textField", "" }, { "GameManager.pauseScreen", "Paused" }, { "Instructions.KeyboardMove", "A D: move" },
            { "Instructions.KeyboardDash", "W S: choose a hat, SPACE: jump it, SHIFT: dash" }, { "Instructions.KeyboardMoveP1", "P1 A D: move" },
            { "Instructions.KeyboardDashP1", "P1 W S: choose a hat, SPACE: jump it" }, { "Instructions.KeyboardMoveP2", "P2 J L: move" },
            { "Instructions.KeyboardDashP2", "P2 I K: choose a hat, RIGHT SHIFT: jump it" }, { "Instructions.ControllerMove", "Stick: move" },
            { "Instructions.ControllerDash", "Up Down: choose a hat, A: jump it" }, { "Instructions.ControllerMoveP1", "P1 stick: move" },
            { "Instructions.ControllerDashP1", "P1 up down: choose a hat, A: jump it" }, { "Instructions.ControllerMoveP2", "P2 stick: move" },
            { "Instructions.ControllerDashP2", "P2 up down: choose a hat, A: jump it" },
        };

        /// <summary>The button that takes the focus when its screen part opens, by method.</summary>
        static readonly HashSet<string> FirstButtons = new HashSet<string>
        {
            "Settings", "ModeScore", "DifficultyBronze", "ArcadeModeScore", "Level1", "Level4", "Ready3", "SetICade", "ControlsDone", "Keep", "CloseQuit",
            "Rate", "CloseHatEarningMessage", "Gents", "Pack1", "Retry", "Rematch", "PauseGame",
        };
        /// <summary>Buttons that Start (Return) and Shift (LeftShift) press, by method.</summary>
        static readonly HashSet<string> StartButtons = new HashSet<string> { "Ready1", "Ready3", "Keep", "ControlsDone", "Retry" };
        /// <summary>
        /// Methods whose buttons get bBackButton set when Button creates them.
        /// </summary>
        static readonly HashSet<string> BackButtons = new HashSet<string>
        {
            "BackFromScreenCharacter", "BackFromScreenLevel", "BackFromScreenHat", "TitleScreen", "BackFromStore", "Done", "CloseQuit", "CloseRate", "Revert",
        };
        /// <summary>Parts whose buttons are popup buttons, which the ButtonManager alone navigates while they show.</summary>
        static readonly HashSet<string> Popups = new HashSet<string> { "quitPopup", "ratePopup", "controlsPopup", "resPopup", "earningMessage" };

        /// <summary>Game objects named by a field that carry a component of the game.</summary>
        static readonly Dictionary<string, Type> Parts = new Dictionary<string, Type>
        {
            { "Title.settings", typeof(SettingsSF) }, { "Title.options", typeof(Options) }, { "Title.multiplayerLobby", typeof(MultiplayerSelect) },
            { "Title.endScore", typeof(EndScore) }, { "Title.tutorial", typeof(Tutorial) }, { "Title.gameOver", typeof(GameOver) },
            { "Title.store", typeof(Store) }, { "Title.storeMobile", typeof(StoreMobile) }, { "Title.credits", typeof(Credits) },
            { "Title.moreGames", typeof(MoreGames) },
        };

        /// <summary>Buttons whose method lives on another screen's component: screen field, target type, method.</summary>
        static readonly (string screen, Type target, string method)[] CrossButtons =
        {
            ("quitPopup", typeof(Title), "CloseQuit"), ("quitPopup", typeof(Title), "Quit"),
            ("ratePopup", typeof(Title), "Rate"), ("ratePopup", typeof(Title), "Feedback"), ("ratePopup", typeof(Title), "CloseRate"),
            ("maxRate", typeof(Title), "RatePrompt"),
            ("credits", typeof(Title), "TitleScreen"), ("moreGames", typeof(Title), "TitleScreen"), ("leaderboardScreen", typeof(Title), "TitleScreen"),
            ("storeMobile", typeof(Title), "BackFromStore"), ("store", typeof(Title), "BackFromStore"), ("settings", typeof(Title), "TitleScreen"),
            ("multiplayerLobby", typeof(Title), "TitleScreen"),
        };

        /// <summary>Methods that only a button invokes, by the component that has them.</summary>
        static readonly Dictionary<Type, string[]> ButtonMethods = new Dictionary<Type, string[]>
        {
            { typeof(Title), new[] { "Settings", "SettingsLevel", "SettingsHat", "Multi", "Options", "Buy", "Credits" } },
            { typeof(Options), new[] { "Done", "NextRes", "PrevRes", "Keep", "Revert", "OpenControls",
                "RemapP1Up", "RemapP1Down", "RemapP1Left", "RemapP1Right", "RemapP1Jump", "RemapP1Quick", "RemapP1Dash", "RemapP1QuickUp", "RemapP1QuickDown", "RemapP1Start",
                "RemapP2Up", "RemapP2Down", "RemapP2Left", "RemapP2Right", "RemapP2Jump", "RemapP2Quick", "RemapP2Dash", "RemapP2QuickUp", "RemapP2QuickDown", "RemapP2Start",
                "ControlsDone", "Default" } },
            { typeof(SettingsSF), new[] { "ArcadeModeScore", "ArcadeModeChallenge", "BackFromScreenLevel", "BackFromScreenHat", "CloseHatEarningMessage" } },
            { typeof(EndScore), new[] { "Tweet" } },
            { typeof(GameManager), new[] { "PauseGame", "MainMenu" } },
            { typeof(Settings), new[] { "ModeRight", "LevelRight", "HatRight" } },
            { typeof(GameOver), new[] { "ConnectionDroppedOkay" } },
            { typeof(MoreGames), new[] { "BringUpOrganTrail" } },
            { typeof(MultiplayerSelect), new[] { "Join1", "Join2", "Join3", "Join4", "Join5", "Offline" } },
            { typeof(Store), new[] { "Pack1", "Pack2", "Pack3", "Back" } },
            { typeof(StoreMobile), new[] { "Pack1", "Pack2", "Pack3", "Back" } },
        };

        /// <summary>Prefabs that no name ending in Prefab marks.</summary>
        static readonly HashSet<string> PrefabNames = new HashSet<string> { "bird", "waveBird", "hawk", "bottle", "dart", "boomerang", "talkyBubble", "luggageHat", "item" };

        /// <summary>What a prefab holds beside its root: root components, then children's.</summary>
        static readonly Dictionary<string, Type[][]> PrefabParts = new Dictionary<string, Type[][]>
        {
            { "creditPrefab", new[] { new[] { typeof(UIListItemContainer) }, new[] { typeof(SpriteText) } } },
            { "creditPrefabPicture", new[] { new[] { typeof(UIListItemContainer) }, new[] { typeof(SpriteText) }, new[] { typeof(MeshRenderer), typeof(PackedSprite) } } },
        };

        /// <summary>What a game object named by such a field holds, as its code reads it: its own components, its child's.</summary>
        static readonly Dictionary<string, (Type[] own, Type[] child)> Holds = new Dictionary<string, (Type[], Type[])>
        {
            { "newArrow", (new[] { typeof(TweenPoint) }, null) }, { "hatSelector", (new[] { typeof(HatSelector) }, null) }, { "readyAI", (new[] { typeof(PackedSprite) }, null) },
            { "readyButton3", (new[] { typeof(UIButton) }, null) }, { "bronzeButton", (new[] { typeof(UIButton) }, null) },
            { "silverButton", (new[] { typeof(UIButton) }, null) }, { "goldButton", (new[] { typeof(UIButton) }, null) },
            { "ultraButton", (new[] { typeof(UIButton) }, null) }, { "hatShelves", (new[] { typeof(HatShelves) }, null) },
            { "ControllerP1", (null, new[] { typeof(SpriteText) }) }, { "ControllerP2", (null, new[] { typeof(SpriteText) }) },
            { "gunn", (null, new[] { typeof(IconButton) }) }, { "clements", (null, new[] { typeof(IconButton) }) },
            { "penny", (null, new[] { typeof(IconButton) }) }, { "watson", (null, new[] { typeof(IconButton) }) },
            { "octodad", (null, new[] { typeof(IconButton) }) }, { "rami", (null, new[] { typeof(IconButton) }) },
            { "king1", (null, new[] { typeof(IconButton) }) }, { "king2", (null, new[] { typeof(IconButton) }) },
            { "king3", (null, new[] { typeof(IconButton) }) }, { "king4", (null, new[] { typeof(IconButton) }) },
            { "king5", (null, new[] { typeof(IconButton) }) }, { "hats", (new[] { typeof(PackedSprite) }, new[] { typeof(UnlockHatText) }) },
            { "levels", (new[] { typeof(PackedSprite) }, null) }, { "modes", (new[] { typeof(PackedSprite) }, null) },
            { "multiDisableButtons", (null, new[] { typeof(PackedSprite) }) }, { "pointer", (null, new[] { typeof(PackedSprite) }) },
            { "pointer2", (null, new[] { typeof(PackedSprite) }) }, { "pauseButton", (new[] { typeof(BoxCollider) }, null) },
            { "Names", (new[] { typeof(SpriteText) }, null) }, { "Characters", (new[] { typeof(SuperSprite) }, null) },
            { "opponentChoice3", (new[] { typeof(SpriteText) }, null) }, { "progress", (new[] { typeof(MyProgressBar) }, null) },
            { "currentUnlockSprite", (new[] { typeof(PackedSprite) }, new[] { typeof(SpriteText) }) }, { "arrow1", (new[] { typeof(TweenPoint) }, null) },
            { "arrow2", (new[] { typeof(TweenPoint) }, null) },
        };

        /// <summary>Objects (or array fields) that the code shows when their time comes: they start hidden.</summary>
        static readonly HashSet<string> StartHidden = new HashSet<string>
        {
            "FirstTime", "Logo", "ScreenCharacter", "ScreenHat", "ScreenLevel", "arcadeModeButtons", "backButton", "beer", "blockButtonSize",
            "blockMove", "blockSelect", "blockSensitivity", "bundleGroup", "connectionLostPopup", "controlsPopup", "currentStar", "currentUnlock",
            "earningMessage", "fancyEnv", "hat", "hatsGroup", "highScore", "levelGroup", "logo", "moreHatsButton", "nameEntry", "newArrow",
            "opponentChoice2", "opponentChoice3", "p2Join", "p2JoinController", "p2JoinWifi", "pauseScreen", "pointer", "prevHatsButton",
            "prompt", "readyAI", "readyButton1", "readyButton3", "readyScreenButton", "rematchButton", "resPopup", "restoreButton",
            "selectedSign", "selectedStar", "storeButton", "storeButton1", "storeButton2", "storeButton3", "textWaiting", "ultraButton",
            "unlocked", "youStacked", "yourScore", "gentsOwnedBanners", "hatsOwnedBanners", "levelsOwnedBanners", "packOwnedBanners",
            "ownedBanners", "packPage", "levelStoreText", "retryButton", "leaderboardsButton", "mainMenuButton", "Controls", "KeyboardMove",
            "ArcadeMove", "ControllerMove",
        };

        /// <summary>Parts that sit inside another part of their screen: field (or field[i]) → the field that holds it (an array holds element by element).</summary>
        static readonly Dictionary<string, string> Inside = new Dictionary<string, string>
        {
            { "SettingsSF.challengeModeButton", "ScreenMode" }, { "SettingsSF.versusModeButton", "ScreenMode" }, { "SettingsSF.scoreModeButton", "ScreenMode" },
            { "SettingsSF.backButton1", "ScreenCharacter" }, { "SettingsSF.storeButton1", "ScreenCharacter" }, { "SettingsSF.readyButton1", "ScreenCharacter" },
            { "SettingsSF.readyAI", "ScreenCharacter" }, { "SettingsSF.arcadeModeButtons", "ScreenCharacter" }, { "SettingsSF.characterSelect1", "ScreenCharacter" },
            { "SettingsSF.characterSelect2", "ScreenCharacter" }, { "SettingsSF.p1SelectSprite", "ScreenCharacter" }, { "SettingsSF.p2SelectSprite", "ScreenCharacter" },
            { "SettingsSF.p2Join", "ScreenCharacter" }, { "SettingsSF.p2JoinWifi", "ScreenCharacter" }, { "SettingsSF.p2JoinController", "ScreenCharacter" },
            { "SettingsSF.p2JoinBoth", "ScreenCharacter" }, { "SettingsSF.ControllerP1", "ScreenCharacter" }, { "SettingsSF.ControllerP2", "ScreenCharacter" },
            { "SettingsSF.challengeButtons", "readyAI" }, { "SettingsSF.aiText", "readyAI" }, { "SettingsSF.bronzeButton", "challengeButtons" },
            { "SettingsSF.silverButton", "challengeButtons" }, { "SettingsSF.goldButton", "challengeButtons" }, { "SettingsSF.ultraButton", "challengeButtons" },
            { "SettingsSF.fancyLevelsObj", "ScreenLevel" }, { "SettingsSF.simpleLevelsObj", "ScreenLevel" }, { "SettingsSF.storeButton2", "ScreenLevel" },
            { "SettingsSF.opponentChoice2", "ScreenLevel" }, { "SettingsSF.multiLevelText", "ScreenLevel" },
            { "SettingsSF.multiDisableButtons[0]", "simpleLevelsObj" }, { "SettingsSF.multiDisableButtons[1]", "simpleLevelsObj" },
            { "SettingsSF.multiDisableButtons[2]", "simpleLevelsObj" }, { "SettingsSF.multiDisableButtons[3]", "fancyLevelsObj" },
            { "SettingsSF.multiDisableButtons[4]", "fancyLevelsObj" }, { "SettingsSF.multiDisableButtons[5]", "fancyLevelsObj" },
            { "SettingsSF.multiObjects", "multiDisableButtons" }, { "SettingsSF.levelStoreText", "multiDisableButtons" },
            { "SettingsSF.storeButton3", "ScreenHat" }, { "SettingsSF.readyButton3", "ScreenHat" }, { "SettingsSF.currentStar", "ScreenHat" },
            { "SettingsSF.selectedProgressBar", "ScreenHat" }, { "SettingsSF.selectedStar", "ScreenHat" }, { "SettingsSF.selectedSign", "ScreenHat" },
            { "SettingsSF.manniquin", "ScreenHat" }, { "SettingsSF.moreHatsButton", "ScreenHat" }, { "SettingsSF.prevHatsButton", "ScreenHat" },
            { "SettingsSF.hatTransitionParent", "ScreenHat" }, { "SettingsSF.earningMessage", "ScreenHat" }, { "SettingsSF.hatSelected", "ScreenHat" },
            { "SettingsSF.opponentChoice3", "ScreenHat" }, { "SettingsSF.selectedText", "selectedSign" }, { "SettingsSF.hatShelves", "hatTransitionParent" },
            { "Options.moveDrag", "leftSidePC" }, { "Options.moveButtons", "leftSidePC" }, { "Options.moveCorners", "leftSidePC" },
            { "Options.selectButton", "rightSide" }, { "Options.selectDrag", "rightSide" }, { "Options.resCountdownText", "resPopup" },
            { "Options.P1Keyboard", "controlsPopup" }, { "Options.P1Up", "controlsPopup" }, { "Options.P1Down", "controlsPopup" },
            { "Options.P1Left", "controlsPopup" }, { "Options.P1Right", "controlsPopup" }, { "Options.P1Jump", "controlsPopup" },
            { "Options.P1Quick", "controlsPopup" }, { "Options.P1Dash", "controlsPopup" }, { "Options.P1QuickUp", "controlsPopup" },
            { "Options.P1QuickDown", "controlsPopup" }, { "Options.P1Start", "controlsPopup" }, { "Options.P2Keyboard", "controlsPopup" },
            { "Options.P2Up", "controlsPopup" }, { "Options.P2Down", "controlsPopup" }, { "Options.P2Left", "controlsPopup" },
            { "Options.P2Right", "controlsPopup" }, { "Options.P2Jump", "controlsPopup" }, { "Options.P2Quick", "controlsPopup" },
            { "Options.P2Dash", "controlsPopup" }, { "Options.P2QuickUp", "controlsPopup" }, { "Options.P2QuickDown", "controlsPopup" },
            { "Options.P2Start", "controlsPopup" }, { "Options.P2PressAnyText", "controlsPopup" },
            { "StoreMobile.gentsBuyButtons", "gentsGroup" }, { "StoreMobile.gentsOwnedBanners", "gentsGroup" }, { "StoreMobile.gentsPriceLabels", "gentsBuyButtons" },
            { "StoreMobile.hatsBuyButtons", "hatsGroup" }, { "StoreMobile.hatsOwnedBanners", "hatsGroup" }, { "StoreMobile.hatsPriceLabels", "hatsBuyButtons" },
            { "StoreMobile.levelsBuyButtons", "levelGroup" }, { "StoreMobile.levelsOwnedBanners", "levelGroup" }, { "StoreMobile.levelsPriceLabels", "levelsBuyButtons" },
            { "StoreMobile.packBuyButtons[0]", "bundleGroup" }, { "StoreMobile.packBuyButtons[2]", "bundleGroup" }, { "StoreMobile.packBuyButtons[4]", "bundleGroup" },
            { "StoreMobile.packBuyButtons[1]", "packPage[0]" }, { "StoreMobile.packBuyButtons[3]", "packPage[1]" }, { "StoreMobile.packBuyButtons[5]", "packPage[2]" },
            { "StoreMobile.ownedBanners", "bundleGroup" }, { "StoreMobile.packsPriceLabels", "bundleGroup" }, { "StoreMobile.packOwnedBanners", "packPage" },
            { "Store.packBuyButtons[1]", "packPage[0]" }, { "Store.packBuyButtons[3]", "packPage[1]" }, { "Store.packBuyButtons[5]", "packPage[2]" },
            { "Store.packOwnedBanners", "packPage" }, { "GameManager.P1Life", "P1LifeHats" },
            { "EndScore.highScoreText", "highScore" }, { "EndScore.yourScoreText", "yourScore" }, { "EndScore.youStackedText", "youStacked" },
            { "EndScore.unlockedText", "unlocked" }, { "EndScore.textField", "nameEntry" }, { "EndScore.firstScoreText", "FirstTime" },
            { "EndScore.currentUnlockSprite", "currentUnlock" }, { "EndScore.progressBar", "currentUnlock" }, { "GameOver.youStackedText", "youStacked" },
            { "GameOver.unlockedText", "unlocked" }, { "GameOver.currentUnlockSprite", "currentUnlock" }, { "GameOver.progressBar", "currentUnlock" },
            { "GameOver.connectionMessage", "connectionLostPopup" }, { "MultiplayerSelect.promptButtons", "prompt" },
            { "MultiplayerSelect.promptMessage", "prompt" }, { "MultiplayerSelect.promptBox", "prompt" },
        };

        /// <summary>Where a method's button sits inside its screen, by the field that names the part.</summary>
        static readonly Dictionary<string, string> ButtonPlaces = new Dictionary<string, string>
        {
            { "ArcadeModeScore", "arcadeModeButtons" }, { "ArcadeModeChallenge", "arcadeModeButtons" }, { "BackFromScreenLevel", "ScreenLevel" },
            { "BackFromScreenHat", "ScreenHat" }, { "CloseHatEarningMessage", "earningMessage" }, { "TitleScreen", "ScreenMode" },
            { "ControlsDone", "controlsPopup" }, { "Default", "controlsPopup" }, { "Keep", "resPopup" }, { "Revert", "resPopup" },
            { "Pack1", "bundleGroup" }, { "Pack2", "bundleGroup" }, { "Pack3", "bundleGroup" }, { "Remap", "controlsPopup" },
            { "PauseGame", "pauseScreen" }, { "MainMenu", "pauseScreen" }, { "ConnectionDroppedOkay", "connectionLostPopup" },
        };

        /// <summary>Field types that the builder leaves alone: the assets' own internals.</summary>
        static readonly Type[] AssetTypes =
        {
            typeof(SpriteRoot), typeof(SpriteBase), typeof(AutoSpriteBase), typeof(PackedSprite), typeof(SuperSprite), typeof(AutoSpriteControlBase),
            typeof(UIButton), typeof(UIScrollKnob), typeof(UIRadioBtn), typeof(UIStateToggleBtn), typeof(UISlider), typeof(UITextField),
            typeof(SpriteText), typeof(iTween), typeof(UIScrollList), typeof(UIListItemContainer), typeof(UIManager),
        };

        /// <summary>
        /// One component per type. Make returns the entry for any field of that type, so every
        /// GameManager field points at the one GameManager. Owner finds entries by type name, and a
        /// later Single of the same type replaces the earlier entry.
        /// </summary>
        readonly Dictionary<Type, Component> singles = new Dictionary<Type, Component>();
        /// <summary>
        /// toWire holds the components whose fields Bar's wiring loop fills; added holds every
        /// component that Add creates. Place scans both lists for shadowed text arrays.
        /// </summary>
        readonly List<Component> toWire = new List<Component>(), added = new List<Component>();
        /// <summary>
        /// Make gives a Camera field uiCamera when its name contains "ui" or "button" (in any
        /// case), and mainCamera otherwise.
        /// </summary>
        Camera mainCamera, uiCamera;
        /// <summary>
        /// Make gives a Gentlemen field player2 when its name contains "2", and player1 for any
        /// other name.
        /// </summary>
        Gentlemen player1, player2;

        T Single<T>(string name, bool active = true, params Type[] extra) where T : Component
        {
            // Typed front for the Single below; extra lists component types that the new object is
            // created with.
            return (T)Single(typeof(T), name, active, extra);
        }

        Component Single(Type type, string name, bool active, params Type[] extra)
        {
            // The extra types are added by the GameObject constructor, before the main component.
            GameObject go = new GameObject(name, extra);
            // Deactivating before AddComponent means that a screen which starts hidden does not
            // run its component's Awake until something activates it.
            go.SetActive(active);
            Component c = go.AddComponent(type);
            // Overwrites any earlier single of the same type, so Make and Owner then see only the
            // newest one.
            singles[type] = c;
            toWire.Add(c);
            return c;
        }

        public void Bar()
        {
            // GrayscaleEffect sits on the same object as GameManager.
            Single<GameManager>("GameManager", true, typeof(GrayscaleEffect));
            mainCamera = new GameObject("Main Camera", typeof(Camera)).GetComponent<Camera>();
            // The tag lets Camera.main find this camera.
            mainCamera.tag = "MainCamera";
            // An orthographic half-height of 540 gives a view 1080 units tall. The camera at z
            // -100 looks toward the content at z 0.
            mainCamera.orthographicSize = 540f;
            mainCamera.transform.position = new Vector3(0, 0, -100);
            uiCamera = new GameObject("UI Camera", typeof(Camera)).GetComponent<Camera>();
            // A half-height of 384 gives the UI view 768 units tall.
            uiCamera.orthographicSize = 384f;
            Single<AudioManager>("AudioManager");
            Single<UIManager>("UIManager");
            HatCollection hats = Single<HatCollection>("HatCollection");
            // One HatInfo for each eHat value, in enum order, built by Hat below; the array is
            // filled before the wiring loop runs.
            hats.hatInfo = Enum.GetValues(typeof(eHat)).Cast<eHat>().Select(Hat).ToArray();
            Single<CameraManager>("CameraManager");
            Single<TutorialManager>("TutorialManager");
            Single<ScorePlusManager>("ScorePlusManager");
            Single<ButtonManager>("ButtonManager");
            // Both players must exist before the wiring loop, because Make returns player1 or
            // player2 for every Gentlemen field instead of creating a new one.
            player1 = Player("Player1", false);
            player2 = Player("Player2", true);
            Title title = Single<Title>("Title");
            foreach (var part in Parts)
            {
                // A key such as "Title.options" yields the field name "options", which also names
                // the new object.
                string field = part.Key.Split('.')[1];
                // Each screen is an inactive single of its component type, and its GameObject goes
                // into the Title field of that name. Make later returns the same object for that
                // key, so the Title field is never replaced.
                typeof(Title).GetField(field).SetValue(title, Single(part.Value, field, false).gameObject);
            }
            // The older setup screen shares the tutorial screen; only its Tutorial button starts the tutorial.
            Component older = title.tutorial.AddComponent<Settings>();
            // Registered as the Settings single, so that Buttons, Make and Owner find it on the
            // tutorial screen's object.
            singles[typeof(Settings)] = older;
            // Added to toWire so the wiring loop fills its fields along with the other singles.
            toWire.Add(older);
            foreach (string popup in new[] { "quitPopup", "ratePopup", "attract", "leaderboardScreen" })
                typeof(Title).GetField(popup).SetValue(title, Hidden(popup));
            // The tables live on an object that is always there; their texts are on the leaderboard screen.
            Leaderboards boards = Single<Leaderboards>("Leaderboards");
            // Ten texts each (TableSize), named name0 to name9 and score0 to score9, all children
            // of the leaderboard screen. Leaderboards.Show fills them in order.
            boards.names = Texts(title.leaderboardScreen, "name", Leaderboards.TableSize);
            // The score texts pair with the name texts above by index.
            boards.scores = Texts(title.leaderboardScreen, "score", Leaderboards.TableSize);
            // The wiring loop walks toWire by index, wiring each component's fields under that
            // component's own object, starting at depth 0.
            for (int i = 0; i < toWire.Count; i++) Wire(toWire[i], toWire[i].gameObject, 0);
            // Runs after wiring, because Place(owner, method) reads fields such as
            // arcadeModeButtons or resPopup, which must already hold their objects.
            Buttons(title);
            SettingsSF settings = (SettingsSF)singles[typeof(SettingsSF)];
            // The only SettingsSF value set by hand; everything else on it comes from the wiring
            // loop.
            settings.attractModeDelay = 60f;
            // The credits roll through a window a little smaller than the screen, a full pass in about three minutes.
            Credits credits = (Credits)singles[typeof(Credits)];
            (credits.speed, credits.scrollList.viewableArea) = (5f, new Vector2(1600f, 900f));
            // Each credit prefab has a SpriteText child from PrefabParts. The true argument
            // includes inactive children, and [0] is the first text found.
            foreach (GameObject prefab in new[] { credits.creditPrefab, credits.creditPrefabPicture }) prefab.GetComponentsInChildren<SpriteText>(true)[0].SetCharacterSize(40f);
            // These hand-built parts all read fields that the wiring loop filled, such as
            // characterSelect1, hatShelves, MultiplayerSelect.buttons and the Join buttons, so
            // they must come after it.
            Characters(settings);
            Gameplay((GameManager)singles[typeof(GameManager)]);
            Shelves(settings);
            Lobby((MultiplayerSelect)singles[typeof(MultiplayerSelect)]);
            // Reparenting waits until every object exists, because Inside names parts that come
            // from the wiring loop, from Buttons and from the hand-built steps.
            Place();
            // Layout goes over the distinct root transforms after Place, so each hierarchy is laid
            // out once, with its final parents. The three Title popups are added because they are
            // plain objects with no single of their own.
            Layout(singles.Values.Select(c => c.transform.root).Concat(new[] { title.quitPopup, title.ratePopup, title.leaderboardScreen }.Select(g => g.transform)).Distinct());
        }

        /// <summary>
        /// The character screen: one row of icon buttons that both players' pickers share (player 2's
        /// presses go to his picker), each with its lock icon, and the fighters' names.
        /// </summary>
        void Characters(SettingsSF settings)
        {
            // Fourteen select methods, one icon each. The indices below into icons follow this
            // order; for example, icons[2] is the SelectGunn button.
            string[] methods = { "SelectMax", "SelectBarnabas", "SelectGunn", "SelectPenny", "SelectClements", "SelectWatson", "SelectOctodad",
                "SelectBear", "SelectKing1", "SelectKing2", "SelectKing3", "SelectKing4", "SelectKing5", "SelectRandom" };
            // Both pickers come from SettingsSF fields that the wiring loop created.
            CharacterSelectSF one = settings.characterSelect1, two = settings.characterSelect2;
            // Marks the second picker as player 2's.
            two.bP2 = true;
            // One shared row under the character screen holds all fourteen icons.
            GameObject row = new GameObject("CharacterIcons");
            row.transform.parent = settings.ScreenCharacter.transform;
            GameObject[] icons = methods.Select(m =>
            {
                // Player 1's picker is the main target of each icon.
                IconButton icon = (IconButton)Button(row.transform, one, m, typeof(IconButton));
                // The second target gets the same press for player 2's picker.
                icon.scriptWithMethodToInvoke2 = two;
                // Each icon's lock sprite gets its own child object, and its MeshRenderer is added
                // at construction.
                icon.icon = new GameObject("lock", typeof(MeshRenderer), typeof(PackedSprite)).GetComponent<PackedSprite>();
                icon.icon.transform.parent = icon.transform;
                return icon.gameObject;
            }).ToArray();
            // Both pickers share the one array, so an index means the same character to each.
            one.CharacterIcons = two.CharacterIcons = icons;
            SettingsSF.CharacterIcons parts = settings.characterIcons;
            // The named icon fields below take icons by their index in methods.
            parts.parentObject = row;
            (parts.gunn, parts.penny, parts.clements, parts.watson, parts.octodad, parts.rami) = (icons[2], icons[3], icons[4], icons[5], icons[6], icons[7]);
            (parts.king1, parts.king2, parts.king3, parts.king4, parts.king5) = (icons[8], icons[9], icons[10], icons[11], icons[12]);
            // Only indices 0 to 12 are named, from eCharacter values in order. Index 13 (the
            // random pick) keeps whatever text Make gave it. Each name's SpriteText comes from the
            // Names entry in Holds.
            foreach (CharacterSelectSF picker in new[] { one, two })
                for (int i = 0; i < 13; i++) picker.Names[i].GetComponent<SpriteText>().Text = ((eCharacter)i).ToString();
            // The first SpriteText under the versus button is the label that Button or Label
            // attached to it.
            settings.localVersusButton = settings.versusModeButton.GetComponentsInChildren<SpriteText>(true)[0];
        }

        /// <summary>
        /// The hat catalogue: hats 0-1 are free, 2-27 are earned by stacking 5 more hats each, 28-43 are
        /// the challenge hats (four difficulties of each level) and 44-59 come with the three hat packs.
        /// </summary>
        static HatInfo Hat(eHat hat)
        {
            // The enum value gives both the animation frame and the catalogue ranges.
            int i = (int)hat;
            // Earned hats need 5 × (i − 1) stacked hats: hat 2 needs 5 and hat 27 needs 130. Hats
            // 0 and 1, and every hat from 28 on, need 0.
            var info = new HatInfo { hatName = hat.ToString(), hatType = hat, animFrame = i, requiredHats = i >= 2 && i < 28 ? 5 * (i - 1) : 0 };
            // Each level has four difficulties in a row. For hat 33, 33 − 28 = 5, which gives
            // level 5 / 4 = 1 (Bar) and difficulty 5 % 4 = 1 (Medium).
            if (i >= 28 && i < 44) (info.bLevelLocked, info.levelUnlock, info.levelUnlockDifficulty) = (true, (eLevel)((i - 28) / 4), (i - 28) % 4);
            // Hats 44 to 48 are pack 1, hats 49 to 53 are pack 2, and hats 54 and above are pack
            // 3.
            if (i >= 44) info.DLCPack = i < 49 ? 1 : i < 54 ? 2 : 3;
            return info;
        }

        Gentlemen Player(string name, bool ai)
        {
            // SuperSprite and Rigidbody are added at construction, so they are already there when
            // Gentlemen is added.
            GameObject go = new GameObject(name, typeof(SuperSprite), typeof(Rigidbody));
            // The player starts inactive, so Gentlemen and AI do not run Awake until the game
            // activates the player.
            go.SetActive(false);
            // Gravity is switched off on the body.
            go.rigidbody.useGravity = false;
            Gentlemen g = go.AddComponent<Gentlemen>();
            // bP2 marks the second player; that is the same player that gets the AI component.
            g.bP2 = ai;
            if (ai) go.AddComponent<AI>();
            // Queued for the wiring loop. Make does not create players; it only hands these two
            // out.
            toWire.Add(g);
            // The returned player becomes player1 or player2, which Make gives out for Gentlemen
            // fields.
            return g;
        }

        /// <summary>
        /// The lobby's five tables, each a Join button with its two seats, where a peer's name shows;
        /// and the match's manager, which the server creates over the network.
        /// </summary>
        void Lobby(MultiplayerSelect lobby)
        {
            // Buttons pair up two per table. Buttons 0 and 1 go under Join1, buttons 8 and 9 under
            // Join5. The Join objects are the MultiplayerSelect method buttons made in Buttons, so
            // Lobby must run after Buttons.
            for (int i = 0; i < lobby.buttons.Length; i++)
            {
                // If no child of that name exists, Find returns null and the button becomes a root
                // object.
                lobby.buttons[i].transform.parent = lobby.transform.Find("Join" + (i / 2 + 1));
                // An empty label gives the seat its own text child.
                Label(lobby.buttons[i].gameObject, "");
            }
            // The manager prefab holds a NetworkView, which it gets before DrinkMultiplayerManager
            // is added.
            GameObject manager = Engine.Prefab(new GameObject("MultiplayerManager", typeof(NetworkView)));
            manager.AddComponent<DrinkMultiplayerManager>();
            ((GameManager)singles[typeof(GameManager)]).MultiplayerManagerPrefab = manager;
        }

        /// <summary>Each hat shelf holds 20 hat buttons, Hat0 to Hat59 in eHat order.</summary>
        static void Shelves(SettingsSF settings)
        {
            // One progress bar prefab is shared by every hat button.
            GameObject progressPrefab = Engine.Prefab(new GameObject("progressPrefab", typeof(MyProgressBar)));
            // Sizes gives hatShelves three elements. With twenty hats each, that covers hats 0 to
            // 59.
            for (int shelf = 0; shelf < settings.hatShelves.Length; shelf++)
                for (int i = 0; i < 20; i++)
                {
                    // The hat's number is shelf × 20 + i: shelf 2, slot 5 is hat 45.
                    eHat hat = (eHat)(shelf * 20 + i);
                    // The target is null, so only methodToInvoke is set. The button is named after
                    // the hat rather than the method.
                    GameObject go = Button(settings.hatShelves[shelf].transform, null, "SelectHat", typeof(UIButton), hat.ToString()).gameObject;
                    // The renderer is added by hand, because these buttons are not created through
                    // Add.
                    go.AddComponent<MeshRenderer>();
                    MenuHat menuHat = go.AddComponent<MenuHat>();
                    // Each MenuHat knows its hat and the shared progress prefab.
                    menuHat.hat = hat;
                    menuHat.progressPrefab = progressPrefab;
                }
        }

        static SpriteText[] Texts(GameObject parent, string name, int count)
        {
            // Creates count texts, each on its own object with a MeshRenderer, named name followed
            // by its index.
            return Enumerable.Range(0, count).Select(i =>
            {
                GameObject go = new GameObject(name + i, typeof(MeshRenderer), typeof(SpriteText));
                go.transform.parent = parent.transform;
                return go.GetComponent<SpriteText>();
            }).ToArray();
        }

        static GameObject Hidden(string name)
        {
            // A plain inactive object with no component, which the Title fields use for their
            // popups.
            GameObject go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        void Buttons(Title title)
        {
            foreach (var entry in ButtonMethods)
            {
                // Each key of ButtonMethods must have a single, or the lookup throws.
                Component owner = singles[entry.Key];
                // Each method button goes under the part that ButtonPlaces names for it, or under
                // the owner's own object if none is named.
                foreach (string method in entry.Value) Button(Place(owner.transform, method), (MonoBehaviour)owner, method);
            }
            // These buttons call Title methods but sit on other screens, so they show and hide
            // with those screens.
            foreach (var (screen, target, method) in CrossButtons)
            {
                // The screen is read by reflection from the Title field of that name, which must
                // already hold an object.
                GameObject parent = (GameObject)typeof(Title).GetField(screen).GetValue(title);
                Button(Place(parent.transform, method), (MonoBehaviour)singles[target], method);
            }
            // The first play's score panel has the end screen's way back to the title, and it takes the focus.
            EndScore end = (EndScore)singles[typeof(EndScore)];
            // bFirstButton is set by hand here. MainMenu is not in FirstButtons, so Button left it
            // false.
            Button(end.FirstTime.transform, end, "MainMenu").GetComponent<ControllerButtons>().bFirstButton = true;
        }

        /// <summary>The part of the screen where a method's button sits, if ButtonPlaces names one.</summary>
        static Transform Place(Transform screen, string method)
        {
            // All Remap methods share the key "Remap" and so sit in controlsPopup. A method with
            // no entry stays on the screen itself.
            if (!ButtonPlaces.TryGetValue(method.StartsWith("Remap") ? "Remap" : method, out string part)) return screen;
            // GetField finds public fields only. The first MonoBehaviour on the screen that
            // declares a field of that name is used.
            MonoBehaviour owner = screen.GetComponents<MonoBehaviour>().FirstOrDefault(c => c.GetType().GetField(part) != null);
            // For example, Keep on the Options screen goes under Options.resPopup. If that field
            // is missing or is not a GameObject, the button stays on the screen itself.
            return owner?.GetType().GetField(part).GetValue(owner) is GameObject holder ? holder.transform : screen;
        }

        /// <summary>A control that invokes the method on target, named after the method and labelled with it, which the ButtonManager navigates.</summary>
        static AutoSpriteControlBase Button(Transform parent, MonoBehaviour target, string method, Type control = null, string name = null)
        {
            // With no name given, the object and its label take the method's name.
            name = name ?? method;
            GameObject go = new GameObject(name);
            go.transform.parent = parent;
            // The control type defaults to UIButton. A field whose type is itself a control, such
            // as UISlider, keeps that type.
            var button = (AutoSpriteControlBase)go.AddComponent(control ?? typeof(UIButton));
            // The ButtonManager navigates only the controls that it can press or slide; a radio is the mouse's alone.
            if (!(button is UIRadioBtn))
            {
                // The ControllerButtons flags come from the method's membership in the three sets.
                ControllerButtons buttons = go.AddComponent<ControllerButtons>();
                buttons.bFirstButton = FirstButtons.Contains(method);
                buttons.bStartButton = StartButtons.Contains(method);
                buttons.bBackButton = BackButtons.Contains(method);
            }
            // The button invokes the method by name on this target.
            button.scriptWithMethodToInvoke = target;
            button.methodToInvoke = method;
            // The collider gives the control a shape that the pointer can hit.
            go.AddComponent<BoxCollider>();
            // Sliders get a knob child.
            if (button is UISlider) new GameObject("knob", typeof(UIScrollKnob)).transform.parent = go.transform;
            // Every control gets a SpriteText label child carrying its name.
            Label(go, name);
            return button;
        }

        /// <summary>Moves each part that sits inside another into it, and each text's shadows into it.</summary>
        void Place()
        {
            // All components, whether singles or added ones, are checked for fields listed in
            // Shadowed, matching on their type name.
            foreach (var owner in toWire.Concat(added).OfType<MonoBehaviour>().Distinct())
                foreach (string key in Shadowed.Where(k => k.StartsWith(owner.GetType().Name + ".")))
                {
                    var texts = (SpriteText[])owner.GetType().GetField(key.Split('.')[1]).GetValue(owner);
                    // Element 0 is the text that is read; elements 1 to n become its children.
                    // GameManager.P1ScoreText has five elements, so four shadows go under the
                    // first.
                    for (int i = 1; i < texts.Length; i++) texts[i].transform.parent = texts[0].transform;
                }
            foreach (var entry in Inside)
            {
                // A key such as "StoreMobile.packBuyButtons[1]" splits into the owner's type name
                // and the field spec.
                string[] key = entry.Key.Split('.');
                // The owner must be a single of that type name, and the holder field is looked up
                // on the same owner.
                Component owner = Owner(key[0]);
                object value = owner.GetType().GetField(key[1].Split('[')[0]).GetValue(owner);
                // The key names either one element or, with -1, the whole field.
                int only = Index(key[1]);
                // Each element i goes under the holder's element i. "SettingsSF.multiObjects" puts
                // multiObjects[3] under multiDisableButtons[3]. A fixed index on either side
                // overrides i: packBuyButtons[1] goes under packPage[0].
                for (int i = 0; i < (value is Array array ? array.Length : 1); i++)
                    if (only < 0 || only == i) Of(Element(owner, key[1], i)).parent = Of(Element(owner, entry.Value, i));
            }
        }

        /// <summary>
        /// Throws if no single has that type name.
        /// </summary>
        Component Owner(string typeName) { return singles.Values.First(c => c.GetType().Name == typeName); }

        /// <summary>The element that a field spec names (field[i]), or -1 for the whole field.</summary>
        static int Index(string spec) { return spec.Contains("[") ? int.Parse(spec.Split('[')[1].TrimEnd(']')) : -1; }

        /// <summary>The field's value, or its element i (the spec's own index, where it names one).</summary>
        static object Element(Component owner, string spec, int i)
        {
            // The field is found by its name without the index.
            object value = owner.GetType().GetField(spec.Split('[')[0]).GetValue(owner);
            // A fixed index in the spec wins over i. A field that is not an array returns itself
            // for every i.
            return value is Array array ? array.GetValue(Index(spec) >= 0 ? Index(spec) : i) : value;
        }

        /// <summary>
        /// Parts are either GameObjects or components, and both reduce to their transform.
        /// </summary>
        static Transform Of(object part) { return part is GameObject go ? go.transform : ((Component)part).transform; }

        /// <summary>
        /// Lays each top-level object's buttons out in rows, in the order they stand, so that the
        /// ButtonManager finds their neighbours; buttons inside a popup are popup buttons.
        /// </summary>
        static void Layout(IEnumerable<Transform> roots)
        {
            // The count k restarts for each root, so different roots reuse the same positions.
            foreach (Transform root in roots)
            {
                int k = 0;
                // The true argument includes inactive buttons, so hidden screens are laid out too.
                foreach (ControllerButtons button in root.GetComponentsInChildren<ControllerButtons>(true))
                {
                    // Six columns 200 apart from x −500, and rows 60 apart downward from y 320.
                    // The eighth button (k = 7) lands at (−300, 260).
                    button.transform.position = new Vector3(-500f + k % 6 * 200f, 320f - k / 6 * 60f, 0f);
                    k++;
                    // A button is a popup button if it or any ancestor is named in Popups, so
                    // everything under controlsPopup gets the flag.
                    for (Transform t = button.transform; t != null; t = t.parent) button.bPopupButton |= Popups.Contains(t.name);
                }
            }
        }

        static void Label(GameObject go, string text)
        {
            // The label is always named "Text" and sits under the control.
            GameObject label = new GameObject("Text", typeof(SpriteText));
            label.transform.parent = go.transform;
            label.GetComponent<SpriteText>().Text = text;
        }

        static void Prefab(GameObject go, string name)
        {
            // The object becomes a prefab, and prefabs are never parented to an owner.
            Engine.Prefab(go);
            // Only names listed in PrefabParts get extra parts.
            if (!PrefabParts.TryGetValue(name, out Type[][] parts)) return;
            // The first array goes onto the prefab's root. Each later array becomes one child,
            // named after its last type. For creditPrefabPicture, that makes a "PackedSprite"
            // child with a MeshRenderer.
            foreach (Type t in parts[0]) go.AddComponent(t);
            foreach (Type[] child in parts.Skip(1)) new GameObject(child.Last().Name, child).transform.parent = go.transform;
        }

        /// <summary>
        /// This is an exact match, so a subclass such as IconButton is not an asset type itself.
        /// </summary>
        static bool IsAsset(Type t) { return AssetTypes.Contains(t); }

        static IEnumerable<FieldInfo> SceneFields(Type type)
        {
            // The walk goes from the type up through its base classes, stopping at MonoBehaviour.
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                // Reaching an asset type ends the walk. IconButton's own icon field is kept, but
                // nothing from UIButton or its bases is.
                if (IsAsset(t)) yield break;
                // Only fields declared on each level are taken, so each is yielded once.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                        yield return f;
            }
        }

        /// <summary>Gives every empty field that names a scene object one, under owner.</summary>
        void Wire(object target, GameObject owner, int depth)
        {
            // Bar wires at depth 0, and each component that Add creates, or each nested
            // serializable value, is wired one level deeper. Anything past depth 3 is left as it
            // is, which ends chains of components that create more components.
            if (depth > 3) return;
            foreach (FieldInfo f in SceneFields(target.GetType()))
            {
                // Keys use the declaring type, so an inherited field keeps its base class's name,
                // as "UIButton.scriptWithMethodToInvoke" does in Empty.
                string key = f.DeclaringType.Name + "." + f.Name;
                // Fields that the game fills at run time stay empty.
                if (Empty.Contains(key)) continue;
                Type t = f.FieldType;
                object value = f.GetValue(target);
                if (t.IsArray && (t.GetElementType() == typeof(GameObject) || typeof(Component).IsAssignableFrom(t.GetElementType())))
                {
                    // An array that already has elements is kept as it is.
                    if (((Array)value).Length > 0) continue;
                    int size = Sizes.TryGetValue(key, out int n) ? n : DefaultSize;
                    Array items = Array.CreateInstance(t.GetElementType(), size);
                    // Each element is made with the name field + i and the key field[i], so the
                    // per-element tables (FieldButtons, ElementButtons, Inside) can match single
                    // elements.
                    for (int i = 0; i < size; i++) items.SetValue(Make(t.GetElementType(), f.Name + i, owner, depth, key + "[" + i + "]"), i);
                    f.SetValue(target, items);
                }
                else if (IsArt(t) && value == null) f.SetValue(target, Art(t, f.Name));
                else if (t.IsArray && IsArt(t.GetElementType()) && ((Array)value).Length == 0)
                {
                    Array items = Array.CreateInstance(t.GetElementType(), Sizes.TryGetValue(key, out int n) ? n : DefaultSize);
                    for (int i = 0; i < items.Length; i++) items.SetValue(Art(t.GetElementType(), f.Name + i), i);
                    f.SetValue(target, items);
                }
                else if ((t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) && value as UnityEngine.Object == null)
                    f.SetValue(target, Make(t, f.Name, owner, depth, key));
                else if (value != null && t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsArray && !(value is IList) && t != typeof(HatInfo))
                    Wire(value, owner, depth + 1);
            }
        }

        /// <summary>
        /// Only materials, textures and audio clips count as art.
        /// </summary>
        static bool IsArt(Type t) { return t == typeof(Material) || t == typeof(Texture) || t == typeof(AudioClip); }

        /// <summary>A blank placeholder of an art asset.</summary>
        static UnityEngine.Object Art(Type t, string name)
        {
            // The asset is created with its parameterless constructor and named after the field.
            var asset = (UnityEngine.Object)Activator.CreateInstance(t);
            asset.name = name;
            return asset;
        }

        object Make(Type type, string name, GameObject owner, int depth, string key = "")
        {
            // A field named "uiCamera", or anything containing "button", gets the UI camera.
            if (type == typeof(Camera)) return name.ToLower().Contains("ui") || name.ToLower().Contains("button") ? uiCamera : mainCamera;
            // A field named "player2", or any other name containing "2", gets player2.
            if (type == typeof(Gentlemen)) return name.Contains("2") ? player2 : player1;
            // A field of any single's type gets that single, so no second manager is ever made.
            if (singles.TryGetValue(type, out Component single)) return single;
            // The other owner's field is read as it stands at that moment. AudioManager and
            // GameManager come ahead of Options in toWire, so their sources already exist.
            if (SameAs.TryGetValue(key, out var same)) return same.owner.GetField(same.field).GetValue(singles[same.owner]);
            // A Parts key returns its screen's object, which was made in Bar.
            if (type == typeof(GameObject) && Parts.ContainsKey(key)) return singles[Parts[key]].gameObject;
            // The key "StoreMobile.hatsBuyButtons[1]" becomes the field
            // "StoreMobile.hatsBuyButtons".
            string field = key.Split('[')[0];
            GameObject go;
            // An exact key, with or without an index, is looked up first.
            bool button = FieldButtons.TryGetValue(key, out var made);
            if (!button && ElementButtons.TryGetValue(field, out string[] methods))
            {
                // An element takes the method at its own index: hatsBuyButtons[1] calls
                // BuyAnimalHats on the StoreMobile single.
                made = (Owner(field.Split('.')[0]).GetType(), methods[Index(key)]);
                button = true;
            }
            if (button)
            {
                // A field whose type is a control gets that control; any other field gets a
                // UIButton.
                Type control = typeof(AutoSpriteControlBase).IsAssignableFrom(type) ? type : typeof(UIButton);
                // An empty method name, as the Options sliders have, makes the control take the
                // field's name.
                go = Button(owner.transform, (MonoBehaviour)singles[made.target], made.method, control, made.method == "" ? name : null).gameObject;
            }
            else
            {
                go = new GameObject(name);
                // Names containing "Prefab" or "prefab", and those in PrefabNames, become prefabs
                // with no parent. Every other object goes under owner.
                if (name.Contains("Prefab") || name.Contains("prefab") || PrefabNames.Contains(name)) Prefab(go, name);
                else go.transform.parent = owner.transform;
                // Plain objects named like buttons get a collider and an empty label, but no
                // control.
                if (name.Contains("Button") || name.Contains("button"))
                {
                    go.AddComponent<BoxCollider>();
                    Label(go, "");
                }
            }
            // From here on, field is the bare field name. With no key, it comes from the object's
            // name with trailing digits removed: "hats12" gives "hats".
            field = field == "" ? name.TrimEnd("0123456789".ToCharArray()) : field.Split('.')[1];
            // Matching works on either the element's name or the bare field name, so every element
            // of a listed array starts hidden.
            if (StartHidden.Contains(name) || StartHidden.Contains(field)) go.SetActive(false);
            // Holds is keyed by the bare field name, so every owner's field of that name gets
            // these extras.
            if (Holds.TryGetValue(field, out var holds))
            {
                // Components added here go through Add with depth 0, so their own wiring starts
                // again at depth 1.
                foreach (Type t in holds.own ?? new Type[0]) Add(go, t);
                if (holds.child != null)
                {
                    // Only the first type of the child list is used, on one child named after that
                    // type.
                    GameObject child = new GameObject(holds.child[0].Name);
                    child.transform.parent = go.transform;
                    Add(child, holds.child[0], depth);
                }
            }
            // GameObject and Transform fields get the object or its transform.
            object result = type == typeof(GameObject) ? go : type == typeof(Transform) ? go.transform
                : type == typeof(Component) || type == typeof(MonoBehaviour) || type.IsAbstract ? null : go.GetComponent(type) ?? Add(go, type, depth);
            // The text is looked up by field without index, so every element of an array gets the
            // same text.
            if (SceneTexts.TryGetValue(key.Split('[')[0], out string text))
            {
                // A SpriteText on the object gets the text directly; otherwise a label child
                // carries it.
                if (go.GetComponent<SpriteText>() != null) go.GetComponent<SpriteText>().Text = text;
                else Label(go, text);
            }
            return result;
        }

        /// <summary>Adds a component, with the renderer that a sprite needs, and wires a game component's fields.</summary>
        Component Add(GameObject go, Type type, int depth = 0)
        {
            // Sprite types and SpriteText get a MeshRenderer first, unless a renderer is already
            // present.
            if ((typeof(SpriteRoot).IsAssignableFrom(type) || type == typeof(SpriteText)) && go.GetComponent<Renderer>() == null) go.AddComponent<MeshRenderer>();
            Component c = go.AddComponent(type);
            // Recorded so that Place can find shadowed text arrays on added components.
            added.Add(c);
            // Only game components are wired; asset types and non-MonoBehaviour components keep
            // their own defaults.
            if (c is MonoBehaviour && !IsAsset(type)) Wire(c, go, depth + 1);
            return c;
        }
    }
}
