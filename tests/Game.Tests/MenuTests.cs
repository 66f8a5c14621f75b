/*
 * Drives the title's setup, hat, options and store screens through the host's text commands. It
 * checks the text that "show" prints, the game objects behind it and the PlayerPrefs the screens
 * save. Run sends click, tap, press, release and wait commands in order and returns what they
 * printed. The waits after clicks let screen changes finish before the next click or show is sent.
 * Restart reloads the scene, and tests that call it expect saved prefs to carry over. Tests that
 * end on Assert.Empty(errors) expect the whole command sequence to log no error.
 */
using UnityEngine;
using Xunit;

/// <summary>The setup, options and store screens, by mouse and by keyboard, through the host's commands.</summary>
public class MenuTests : HostTest
{
    /// <summary>
    /// Read through GetInstance on every use instead of being stored, so after a Restart it gives
    /// whatever instance the reloaded scene returns.
    /// </summary>
    static SettingsSF Setup { get { return SettingsSF.GetInstance(); } }

    [Fact]
    public void FirstScoreGameIsSetUpByMouseAndSaved()
    {
        // No played flags are set, so the Score path goes straight to characters with no
        // difficulty step, and player 1's pointer starts on SelectMax.
        string shown = Run("click Settings", "click ModeScore", "wait 70", "show");
        Assert.Contains("P1>SelectMax", shown);
        Assert.DoesNotContain("Difficulty", shown);

        // Gunn is not owned yet, so selecting him shows the store hint and a Buy button where
        // Ready1 would be.
        shown = Run("click SelectGunn", "wait 70", "show");
        Assert.Contains("Gunn | New characters available from the store.", shown);
        Assert.Contains("| Buy", shown);
        Assert.DoesNotContain("Ready1", shown);

        // Barnabas needs no purchase, so Ready1 appears and the store hint is gone.
        shown = Run("click SelectBarnabas", "wait 70", "show");
        Assert.Contains("Ready1 | Barnabas", shown);
        Assert.DoesNotContain("store", shown);

        Run("click Ready1", "wait 2");
        Assert.True(GameManager.Inst.bStarting);
        Assert.Equal(eCharacter.Barnabas, GameManager.Inst.Player1.character);
        // Choosing Barnabas saves LastCharacter as 1, and LastLevel is expected to stay 0 on this
        // path, where no level is picked.
        Assert.Equal(1, PlayerPrefs.GetInt("LastCharacter"));
        Assert.Equal(0, PlayerPrefs.GetInt("LastLevel"));
    }

    [Fact]
    public void ChallengeTakesADifficultyThenALevelAndAHat()
    {
        // With both played flags set, Challenge shows every step: difficulty, then level, then
        // hat.
        GameManager.Inst.playedOnce = GameManager.Inst.playedTwice = true;
        string shown = Run("click Settings", "click ModeChallenge", "click SelectBarnabas", "wait 40", "show");
        // Only the three medal difficulties are offered here; Ultra stays hidden.
        Assert.Contains("DifficultyBronze | DifficultySilver | DifficultyGold | Choose your opponent", shown);
        Assert.DoesNotContain("DifficultyUltra", shown);

        shown = Run("click DifficultySilver", "wait 2", "show");
        // Silver, the second difficulty listed, sets diff 1 on player 2's AI.
        Assert.Equal(1, GameManager.Inst.Player2.GetComponent<AI>().diff);
        // Level5 and Level2 are store levels and Level3 is not shown at all; clicking a store
        // level finds no active button to press.
        Assert.Contains("Level5 | Available from the store", shown);
        Assert.Contains("Level2 | Available from the store", shown);
        Assert.DoesNotContain("Level3", shown);
        Assert.Contains("no active button Level2", Run("click Level2"));

        // Level4 is the Bar level, and after it the hat step offers Hat0 and Hat1 beside Ready3.
        shown = Run("click Level4", "wait 90", "show");
        Assert.Equal(eLevel.Bar, GameManager.Inst.level);
        Assert.Contains("Ready3", shown);
        Assert.Contains("Hat0 | Hat1", shown);
        // The first click on Hat1 selects it, and a second click moves player 1's pointer on to
        // Ready3.
        Assert.Contains("P1>Ready3", Run("click Hat1", "wait 2", "click Hat1", "wait 2", "show"));

        Run("click Ready3", "wait 2");
        Assert.True(GameManager.Inst.bStarting);
        // Level4 is saved as 3, one below the button's number, and the chosen hat as 1.
        Assert.Equal(3, PlayerPrefs.GetInt("LastLevel"));
        Assert.Equal(1, PlayerPrefs.GetInt("LastHat"));
    }

    [Fact]
    public void HatShelvesTellHowEachHatIsHad()
    {
        // The first click on Hat5 shows its requirement; once that message is closed, a second
        // click shows the remaining count, and afterwards earningHat is 5.
        Run("click SettingsHat", "wait 90");
        string shown = Run("click Hat5", "wait 2", "show");
        Assert.Contains("Requires 20 hats", shown);
        Assert.Contains("Stack 20 more hats", Run("click CloseHatEarningMessage", "click Hat5", "wait 2", "show"));
        Assert.Equal(5, GameManager.Inst.earningHat);

        // Each NextHats moves one shelf along: Hat30 on the second shelf is won by a challenge,
        // and Hat50 on the third is sold in the store.
        shown = Run("click NextHats", "wait 90", "click Hat30", "wait 2", "show");
        Assert.Contains("Complete Gold challenge on driving level", shown);
        shown = Run("click NextHats", "wait 90", "click Hat50", "wait 2", "show");
        Assert.Contains("Available from the store", shown);
        Assert.DoesNotContain("ModeScore", shown);
        Assert.Contains("| Buy", shown);
    }

    [Fact]
    public void AHatOnTheThirdShelfOpensThatShelfWithItsStar()
    {
        // A last hat of 50 sits on the third shelf, so the hat screen opens at shelf index 2 with
        // the current-hat star visible, and the star hides on any other shelf.
        GameManager.Inst.lastHat = 50;
        GameManager.Inst.earningHat = 45;
        Run("click SettingsHat", "wait 90");
        Assert.Equal(2, Setup.hatScreen);
        Assert.True(Setup.currentStar.activeSelf);
        Run("click PreviousHats", "wait 90");
        Assert.False(Setup.currentStar.activeSelf);
        Assert.Empty(errors.ToString());
    }

    [Fact]
    public void KeyboardMovesThroughTheMenusAndPressesButtons()
    {
        // A movement key switches to controller mode, saves Controller as 1 and shows the pointer
        // on Settings.
        Run("tap W");
        Assert.True(GameManager.Inst.bController);
        Assert.Equal(1, PlayerPrefs.GetInt("Controller"));
        ButtonManager buttons = ButtonManager.Instance;
        UIButton settings = buttons.currentButton.GetComponent<UIButton>();
        Assert.Equal("Settings", settings.name);
        Assert.True(buttons.pointer.activeSelf);

        // D moves right to SettingsLevel, and the highlight moves with it: the old button goes
        // back to NORMAL and the new one is HIGHLIGHTED.
        Run("tap D");
        Assert.Equal("SettingsLevel", buttons.currentButton.name);
        Assert.Equal(UIButton.CONTROL_STATE.NORMAL, settings.controlState);
        Assert.Equal(UIButton.CONTROL_STATE.HIGHLIGHTED, buttons.currentButton.GetComponent<UIButton>().controlState);

        // A moves back to Settings, Space opens it and LeftShift backs out to the title again.
        Run("tap A", "tap Space", "wait 3", "tap LeftShift", "wait 3");
        Assert.Same(Title.gameObject, Title.currentScreen);

        // Space opens Settings and a second Space picks a mode; after that screen change the
        // pointer is expected to be hidden.
        Run("tap Space", "wait 3", "tap Space", "wait 70");
        Assert.False(buttons.pointer.activeSelf);
        // D moves the choice from the default Max to Barnabas, and Space readies him.
        Run("tap D", "wait 70", "tap Space", "wait 60");
        Assert.True(GameManager.Inst.bStarting);
        Assert.Equal(eCharacter.Barnabas, GameManager.Inst.Player1.character);
    }

    [Fact]
    public void BackKeyStillWorksOnAScreenComeBackTo()
    {
        // Going back from the character screen by mouse and then switching to keys with W must
        // still leave LeftShift able to return to the title.
        Run("click Settings", "wait 3", "click ModeScore", "wait 70", "click BackFromScreenCharacter", "wait 3", "tap W", "tap LeftShift", "wait 3");
        Assert.Same(Title.gameObject, Title.currentScreen);
    }

    [Fact]
    public void ReturnPressesTheStartButtonAndAClickGoesBackToTheMouse()
    {
        // Opening the hat screen by mouse leaves controller mode off.
        Run("click SettingsHat", "wait 90");
        Assert.False(GameManager.Inst.bController);
        // W switches to keys, and Return then starts the game from the hat screen.
        Run("tap W", "tap Return", "wait 2");
        Assert.True(GameManager.Inst.bStarting);

        // Before the restart, W had saved Controller as 1; after it, a single click turns
        // controller mode off and saves 0.
        Restart();
        Run("click Options");
        Assert.False(GameManager.Inst.bController);
        Assert.Equal(0, PlayerPrefs.GetInt("Controller"));
    }

    [Fact]
    public void SecondPlayerJoinsOnTheSameKeyboard()
    {
        // M opens the arcade settings and J joins player 2 on the same keyboard, which gives two
        // players in Versus mode.
        Run("tap M", "wait 70", "tap J", "wait 5");
        Assert.Equal(2, GameManager.Inst.numPlayers);
        Assert.Equal(eGameMode.Versus, GameManager.Inst.gameMode);

        // L moves player 2's choice and RightShift confirms it, then Space confirms player 1's
        // default Max, and both go on to the level screen.
        Run("tap L", "wait 70", "tap RightShift", "tap Space", "wait 70");
        Assert.Equal(eCharacter.Max, GameManager.Inst.Player1.character);
        // An index of -1 would mean player 2 chose nothing; the chosen index maps straight onto
        // eCharacter.
        Assert.NotEqual(-1, Setup.characterSelect2.index);
        Assert.Equal((eCharacter)Setup.characterSelect2.index, GameManager.Inst.Player2.character);
        Assert.True(Setup.ScreenLevel.activeSelf);
    }

    [Fact]
    public void OptionsAreKeptAcrossARestart()
    {
        // MoveCorners is set by mouse, then W switches to keys so the music slider can be pointed
        // at and driven.
        Run("click Options", "wait 2", "click MoveCorners", "tap W");
        Options options = Title.options.GetComponent<Options>();
        ButtonManager.Instance.SetCurrentButton(options.music);
        Assert.Equal(0.5f, options.music.Value);
        // Space takes hold of the slider, and holding A for 15 waits lowers it from 0.5 into the
        // range 0.2 to 0.3.
        Run("tap Space", "press A", "wait 15", "release A");
        Assert.InRange(options.music.Value, 0.2f, 0.3f);
        // The music source plays at half the slider's value (for example 0.25 gives 0.125),
        // compared to three decimal places.
        Assert.Equal(options.music.Value / 2f, AudioManager.Instance.musicSource.volume, 3);

        // Setting iCade, closing with Done and then driving D must log no error, and by then the
        // music value is saved as a float under Music.
        Run("click SetICade", "click Done", "tap W", "press D", "wait 5", "release D");
        Assert.Empty(errors.ToString());
        Assert.Equal(options.music.Value, PlayerPrefs.GetFloat("Music"));
        Restart();
        // After the restart, move mode, the corner toggle and the music volume all come back from
        // the saved prefs.
        Assert.Equal(eMoveType.Corners, GameManager.Inst.MoveMode);
        Run("click Options", "wait 2");
        Assert.True(Title.options.GetComponent<Options>().moveCorners.Value);
        Assert.InRange(GameManager.Inst.MusicVolume, 0.2f, 0.3f);
        Run("click Done");
        Assert.True(GameManager.Inst.iCade);
        Assert.Equal(1, PlayerPrefs.GetInt("iCade"));
    }

    [Fact]
    public void AKeptResolutionReloadsTheGame()
    {
        // NextRes picks the second listed resolution, and ApplyRes starts a countdown that would
        // revert it unless it is kept.
        Run("click Options", "click NextRes", "click ApplyRes", "wait 2");
        Assert.Contains("Screen settings will revert in", Run("show"));
        GameManager before = GameManager.Inst;
        // Keep holds the choice and Done reloads the game, so a new GameManager replaces the old
        // one and the width matches resolutions[1].
        Run("click Keep", "click Done", "wait 3");
        Assert.Equal(Screen.resolutions[1].width, Screen.width);
        Assert.NotSame(before, GameManager.Inst);
        Assert.Matches("Title: .*ver ", Run("show"));
    }

    [Fact]
    public void RunningFastStepsUpToTheHighestResolutionAndTheKeysStillMove()
    {
        // After four resolution steps, keeping the last one and waiting 400, the keys must still
        // move the pointer from one button to another.
        Run("click Options", "click NextRes", "click NextRes", "click NextRes", "click NextRes", "click ApplyRes", "wait 2", "click Keep", "click Done", "wait 400", "tap W");
        ButtonManager buttons = ButtonManager.Instance;
        ControllerButtons first = buttons.currentButton;
        Run("tap S");
        Assert.NotSame(first, buttons.currentButton);
        // With OriginalResolution set to 1920x1080, the loop records the width once at the start
        // and again each time it changes over 1000 single waits. The assert then checks that it
        // steps 800, 1024, 1280, 1920, in that order, with none skipped or repeated.
        GameManager.Inst.OriginalResolution = new Vector2(1920f, 1080f);
        var widths = new List<int> { Screen.width };
        for (int i = 0; i < 1000; i++)
        {
            Run("wait 1");
            if (Screen.width != widths.Last()) widths.Add(Screen.width);
        }
        Assert.Equal(new[] { 800, 1024, 1280, 1920 }, widths);
        Assert.Empty(errors.ToString());
    }

    [Fact]
    public void RadiosTakeClicksAndKeysPressEveryOptionsControlTheyReach()
    {
        Run("click Options", "wait 2", "click MoveCorners", "tap W");
        Assert.Equal(eMoveType.Corners, GameManager.Inst.MoveMode);
        // ToArray loops over a copy, so anything a press does to the buttons list does not disturb
        // the loop; each control is pointed at and pressed twice with Space.
        foreach (AutoSpriteControlBase control in ButtonManager.Instance.buttons.ToArray())
        {
            ButtonManager.Instance.SetCurrentButton(control);
            Run("tap Space", "tap Space");
        }
        Assert.Empty(errors.ToString());
    }

    [Fact]
    public void StoreSellsNothingUntilAPurchaseIsAwarded()
    {
        // Before any purchase, the store lists characters to buy. Buying or restoring without
        // payment prints "not paid" and leaves the Gunn flag off.
        string shown = Run("click Buy", "wait 2", "show");
        Assert.Contains("storeMobile: BuyGunn | BuyPenny", shown);
        Assert.Contains("not paid", Run("click BuyGunn", "click Restore", "wait 2"));
        Assert.False(GameManager.Inst.plzSupportUs_Gunn);

        Assert.Contains("BuyPicnicLevel", Run("click Levels", "wait 2", "show"));
        // Awarding the purchase directly makes the Gents tab show OWNED and drop BuyGunn.
        GameManager.Inst.AwardPurchase(IAPManager.EProductNames.IAP_Gunn);
        shown = Run("click Gents", "wait 2", "show");
        Assert.Contains("BuyRon | OWNED", shown);
        Assert.DoesNotContain("BuyGunn", shown);

        // Gunn can now be readied the same way as a free character.
        shown = Run("click BackFromStore", "click Settings", "click ModeScore", "click SelectGunn", "wait 70", "show");
        Assert.Contains("Ready1 | Gunn", shown);
        Assert.DoesNotContain("store", shown);
    }

    [Fact]
    public void TheEndScoreScreenOpensTheLeaderboardAndZeroClearsItInADebugBuildOnly()
    {
        // A score of 40 submitted under a name appears on the leaderboard opened from the end
        // score screen.
        GameManager.Inst.P1Score = 40;
        Leaderboards.Inst.SubmitScore("Ada");
        Title.endScore.GetComponent<EndScore>().LeaderboardScreen();
        Assert.Contains("leaderboardScreen: Ada | 40", Run("wait 2", "show"));
        // Outside a debug build, Alpha0 leaves the saved high scores alone; with isDebugBuild set
        // it clears them, and the finally block turns the flag off again for later tests.
        Run("click TitleScreen", "tap Alpha0");
        Assert.True(PlayerPrefs.HasKey("HighScoresSimple0"));
        Debug.isDebugBuild = true;
        try { Run("tap Alpha0"); } finally { Debug.isDebugBuild = false; }
        Assert.False(PlayerPrefs.HasKey("HighScoresSimple0"));
    }
}
