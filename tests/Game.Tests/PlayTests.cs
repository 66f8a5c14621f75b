/*
 * Plays whole games through the host. Start walks the setup screens by mouse and readies the game
 * with Space. DrinkUntil, CatchUntil and StepToBeer then steer a player with short key presses
 * until a condition holds or the frame budget runs out. Assertions read scores, lives and hats
 * from GameManager, the text that show prints, and saved PlayerPrefs. Game reads GameManager.Inst
 * on every use, so it follows the new manager after a reload. Several tests set played flags or
 * award purchases first, to open screens and levels that the first-run path hides.
 */
using UnityEngine;
using Xunit;

/// <summary>Whole games on the Bar scene, started through the setup screens and played with the keys.</summary>
public class PlayTests : HostTest
{
    static GameManager Game { get { return GameManager.Inst; } }

    /// <summary>Sets a game up by mouse after two played games (so every step shows) and readies it with Space.</summary>
    void Start(string mode, string level, string difficulty = null)
    {
        Game.playedOnce = Game.playedTwice = true;
        Run("click Settings", "click " + mode, "click SelectMax", "wait 40");
        // With no difficulty, Ready1 on the character screen leads on to the level step; with one,
        // the difficulty button does. The level and Ready3 follow, then Space readies player 1,
        // and the final wait runs until bGame is checked.
        Run(difficulty == null ? "click Ready1" : "click " + difficulty, "click " + level, "wait 90", "click Ready3", "wait 120", "tap Space", "wait 280");
        Assert.True(Game.bGame);
    }

    /// <summary>Walks player 1 to the beer whenever it is out, until the condition holds or the frames run out.</summary>
    void DrinkUntil(System.Func<bool> done, int frames = 3000)
    {
        // The budget is counted in rounds of ten: the default 3000 gives at most 300 rounds of a
        // 10-frame wait plus a step towards the beer. done is checked before each round, so a
        // condition that is already true runs nothing.
        for (int i = 0; i < frames / 10 && !done(); i++)
        {
            Run("wait 10");
            StepToBeer(Game.Player1, "A", "D");
        }
    }

    /// <summary>If the beer is out, the player takes a few steps towards it with his left and right keys.</summary>
    void StepToBeer(Gentlemen player, string left, string right)
    {
        // Chooses the left key when the beer is left of the player and the right key otherwise;
        // releasing both keys after 6 waits leaves neither held down.
        if (Game.beer.activeSelf)
            Run("press " + (Game.beer.transform.position.x < player.transform.position.x ? left : right), "wait 6", "release " + left, "release " + right);
    }

    /// <summary>Jumps player 1's top hat whenever a hat to catch comes over it.</summary>
    void CatchUntil(System.Func<bool> done, int frames = 3000)
    {
        // Checks every 6 waits, so 3000 gives up to 500 rounds.
        for (int i = 0; i < frames / 6 && !done(); i++)
        {
            Run("wait 6");
            Gentlemen p1 = Game.Player1;
            // The top of the stack is the last hat's position, or the player's own position when
            // he has no hats.
            Vector3 top = p1.hats.Count > 0 ? p1.hats[p1.hats.Count - 1].transform.position : p1.transform.position;
            // Luggage hats and sky hats are joined into one sequence. Any of them within 60 units
            // of the top horizontally triggers Space, but only while the current hat is the top
            // one (index activeHats - 1).
            foreach (Component hat in Game.activeLuggageHat.ConvertAll(h => (Component)h.transform).Concat<Component>(Game.activeSkyHat))
                if (Mathf.Abs(hat.transform.position.x - top.x) < 60f && p1.currentHat == p1.activeHats - 1) Run("tap Space");
            // When the current hat is lower, W moves it up, so a later round can jump with the top
            // hat.
            if (p1.currentHat < p1.activeHats - 1) Run("tap W");
        }
    }

    [Fact]
    public void ScoreGameOnTheBarEndsOnTheScoreScreen()
    {
        Start("ModeScore", "Level4");
        Assert.Equal(eLevel.Bar, Game.level);
        Assert.Equal("Bar", AudioManager.Instance.musicSource.clip.name);
        // One drink puts on a hat and scores 1.
        DrinkUntil(() => Game.Player1.activeHats > 0);
        Assert.Equal(1, Game.P1Score);
        Assert.Contains("Score: 1", Run("show"));

        // Play continues until the first life is lost, and by then items must be active or queued.
        DrinkUntil(() => Game.P1Lives < 10);
        Assert.True(Game.activeItemsPrimary.Count + Game.queuedItemsPrimary.Count > 0);
        // With one life left, the next loss ends the game; the budget is doubled to 6000 to leave
        // time for it.
        Game.P1Lives = 1;
        DrinkUntil(() => !Game.bGame, 6000);
        string shown = Run("wait 300", "show");
        // There was no earlier high score, so the panel shows 0 and marks this score as a new
        // high.
        Assert.Contains("endScore: High Score: 0 | Your Score: " + Game.P1Score + " | Gentleperson", shown);
        Assert.Contains("You stacked " + Game.collectedHatsThisGame + " hats! | New High Score!", shown);

        // Tweet opens a prefilled post address, while Facebook only reports what it would post.
        Assert.Contains("OpenURL http://twitter.com/intent/tweet?source=webclient&text=I+challenge+you", Run("click Tweet"));
        Assert.Contains("Facebook: would post", Run("click Facebook"));
        int score = Game.P1Score;
        Run("click MainMenu", "wait 2");
        // Going to MainMenu saves the score as text in slot 0 of the Fancy table, with the default
        // name beside it, so the Bar counts as a fancy level here.
        Assert.Equal(score.ToString(), PlayerPrefs.GetString("HighScoresFancy0"));
        Assert.Equal("Gentleperson", PlayerPrefs.GetString("HighNamesFancy0"));
        Assert.Same(Title.gameObject, Title.currentScreen);
    }

    [Fact]
    public void FirstGameEndsOnAScorePanelWhoseMainMenuLeadsToChallenge()
    {
        // With no played flags, SelectMax leads straight to Ready1; LoseLife(false) on the last
        // life then ends the game.
        Run("click Settings", "click ModeScore", "click SelectMax", "click Ready1", "wait 120", "tap Space", "wait 280");
        Game.P1Lives = 1;
        Game.LoseLife(false);
        // The first game's end panel puts player 1's pointer on MainMenu.
        Assert.Contains("endScore: Facebook | P1>MainMenu | Your Score: 0", Run("wait 300", "show"));
        Run("tap W", "tap Space", "wait 3");
        Assert.Same(Title.gameObject, Title.currentScreen);
        Run("click Settings", "wait 3");
        // After that first game, the tutorial's new arrow is parented to the challenge mode
        // button.
        Assert.Same(SettingsSF.GetInstance().challengeModeButton.transform, TutorialManager.Instance.newArrow.transform.parent);
    }

    [Fact]
    public void BoughtPicnicLevelPlays()
    {
        // Level5 is the Picnic level, which needs its purchase and shows the fancy environment.
        Game.AwardPurchase(IAPManager.EProductNames.IAP_PicnicLevel);
        Start("ModeScore", "Level5");
        Assert.Equal(eLevel.Picnic, Game.level);
        Assert.True(Game.fancyEnv.activeSelf);
        DrinkUntil(() => Game.Player1.activeHats > 0);
    }

    [Fact]
    public void CountrysideCarriagesBringHatsAndBirdsKnockThemOff()
    {
        // Level1 is the Countryside; the player starts with one hat, catching a second one brings
        // the score to 2, and a knocked-off hat costs one of 10 lives.
        Start("ModeScore", "Level1");
        Assert.Equal(eLevel.Countryside, Game.level);
        Assert.Equal(1, Game.Player1.activeHats);
        CatchUntil(() => Game.Player1.activeHats > 1);
        Assert.Equal(2, Game.P1Score);
        CatchUntil(() => Game.P1Lives < 10);
        Assert.Equal(9, Game.P1Lives);
    }

    [Fact]
    public void CannonShootsThePlayerInAndSkyHatsAreCaught()
    {
        // The Cannon level is Level2 and needs its purchase; after 420 waits the player has landed
        // at (-50, -394, 0) with one hat on.
        Game.AwardPurchase(IAPManager.EProductNames.IAP_CannonLevel);
        Start("ModeScore", "Level2");
        Assert.Equal(eLevel.Cannon, Game.level);
        Run("wait 420");
        Assert.Equal(new Vector3(-50f, -394f, 0f), Game.Player1.transform.position);
        Assert.Equal(1, Game.Player1.activeHats);
        CatchUntil(() => Game.Player1.activeHats > 1);
        Assert.Equal(3, Game.P1Score);
    }

    [Fact]
    public void BeatingTheComputerUnlocksItsChallengeHat()
    {
        // A Bronze challenge on the Bar puts the AI in player 2, and the timer starts at 0:28 or
        // 0:29.
        Start("ModeChallenge", "Level4", "DifficultyBronze");
        Assert.True(Game.Player2.bAI);
        Assert.Matches("^0:2[89]$", Game.Timer[0].Text);
        // Drinks until an iTween is attached to the timer, which the next assert expects at 0:10
        // or 0:09; the game is then played out within 1000 more frames.
        DrinkUntil(() => Game.Timer[0].GetComponent<iTween>() != null, 4000);
        Assert.Matches("0:(10|09)", Game.Timer[0].Text);
        DrinkUntil(() => !Game.bGame, 1000);
        Assert.True(Game.P1Hats > Game.P2Hats);

        string shown = Run("wait 200", "show");
        Assert.Contains("gameOver: YOU HAVE WON! | " + Game.P1Hats + " Hats | " + Game.P2Hats + " Hats", shown);
        // The win is saved as the string under Level2Challenges, and the Bar's first challenge hat
        // becomes available.
        Assert.Equal("1000", PlayerPrefs.GetString("Level2Challenges"));
        Assert.True(HatCollection.Instance.Available(HatCollection.Instance.FindHat(eLevel.Bar, 0).hatType));

        // Once the win screen settles, Rematch must be pressable and must start a new game.
        Assert.DoesNotContain("no active button", Run("wait 500", "click Rematch", "wait 120"));
        Assert.True(Game.bStarting || Game.bGame);
        Run("tap Space", "wait 280", "click PauseGame", "wait 30", "click MainMenu", "wait 30");
        Assert.Same(Title.gameObject, Title.currentScreen);
    }

    [Fact]
    public void TwoPlayersShareTheKeyboard()
    {
        // Uses the same keys as the arcade test in the menu tests, then Space carries on past the
        // level screen to the ready screen.
        Run("tap M", "wait 70", "tap J", "wait 5", "tap L", "wait 70", "tap RightShift", "tap Space", "wait 70", "tap Space", "wait 150");
        Assert.Equal(eGameMode.Versus, Game.gameMode);
        Assert.Contains("P1 NOT READY | P2 NOT READY", Run("show"));
        // Space readies player 1 only; RightShift then readies player 2 and the game starts.
        Assert.Contains("P1 READY | P2 NOT READY", Run("tap Space", "wait 2", "show"));
        Run("tap RightShift", "wait 280");
        Assert.True(Game.bGame);
        // Only player 2 is steered, with J and L, so he is expected to end with more hats and win.
        for (int i = 0; i < 400 && Game.bGame; i++)
        {
            Run("wait 10");
            StepToBeer(Game.Player2, "J", "L");
        }
        Assert.True(Game.P2Hats > Game.P1Hats);
        Assert.Contains("gameOver: PLAYER 2 WINS", Run("wait 200", "show"));
    }

    [Fact]
    public void StackedHatsEarnTheHatBeingEarned()
    {
        HatInfo earning = HatCollection.Instance.FindHat((eHat)Game.earningHat);
        Game.playedOnce = true;
        // Progress is set one short of the requirement, so a single stacked hat completes it.
        earning.hatProgress = earning.requiredHats - 1;
        Assert.False(HatCollection.Instance.AllEarned());
        Start("ModeScore", "Level4");
        DrinkUntil(() => Game.collectedHatsThisGame > 1, 6000);
        Game.P1Lives = 1;
        DrinkUntil(() => !Game.bGame, 6000);
        int stacked = Game.collectedHatsThisGame;
        Assert.Contains("You've unlocked the " + earning.hatName, Run("wait 500", "show"));
        // The progress saved under "Hat" plus the hat's number equals the requirement, and
        // earningHat has moved on to another hat.
        Assert.Equal(earning.requiredHats, PlayerPrefs.GetInt("Hat" + (int)earning.hatType));
        Assert.NotEqual((int)earning.hatType, Game.earningHat);
        Assert.True(HatCollection.Instance.Available(earning.hatType));
        // The tweet text carries the number of hats stacked.
        Assert.Contains("stacked+" + stacked + "+hats", Run("click Tweet"));
    }

    [Fact]
    public void ProgressPastTheRequirementGoesOnToTheNextHat()
    {
        HatInfo earning = HatCollection.Instance.FindHat((eHat)Game.earningHat);
        Game.playedOnce = true;
        // Two short, then Alpha3 in a debug build: the earned hat stops at its requirement, and
        // the next hat is expected at 3 with exactly one end message.
        earning.hatProgress = earning.requiredHats - 2;
        Debug.isDebugBuild = true;
        try { Run("tap Alpha3"); } finally { Debug.isDebugBuild = false; }
        HatInfo next = HatCollection.Instance.FindHat((eHat)Game.earningHat);
        Assert.NotSame(earning, next);
        Assert.Equal(earning.requiredHats, earning.hatProgress);
        Assert.Equal(3, next.hatProgress);
        Assert.Single(Game.endMessages);
    }

    [Fact]
    public void APlayerSeenOverTheNetworkGoesWhereTheOtherSideSaysHeIs()
    {
        Start("ModeScore", "Level4");
        Gentlemen other = Game.Player1, seen = Game.Player2;
        // Player 1 is placed 60 units to the right of player 2, and his values are written into a
        // stream. Setting isReading by reflection makes the same stream read into player 2, as a
        // received update would.
        other.transform.position = seen.transform.position + new Vector3(60f, 0f, 0f);
        var stream = new BitStream();
        other.SerializeNetworkValues(stream);
        typeof(BitStream).GetProperty("isReading").SetValue(stream, true);
        seen.SerializeNetworkValues(stream);
        // Sixty remote updates move player 2 to the received x, checked to one decimal place.
        for (int i = 0; i < 60; i++) seen.RemoteUpdate();
        Assert.Equal(other.transform.position.x, seen.transform.position.x, 1);
    }

    [Fact]
    public void TheOlderSetupScreenStartsTheLevelItShows()
    {
        Game.AwardPurchase(IAPManager.EProductNames.IAP_CannonLevel);
        OpenOlderSetupScreen();
        // Two LevelRight steps reach a store level and the hint shows; switching the tutorial
        // object off and on hides the hint again.
        Assert.Contains("new levels available from the store", Run("click LevelRight", "wait 70", "click LevelRight", "wait 70", "show"));
        Title.tutorial.SetActive(false);
        Title.tutorial.SetActive(true);
        Assert.DoesNotContain("new levels available from the store", Run("wait 2", "show"));
        Run("click Ready", "wait 120");
        Assert.True(Game.bStarting || Game.bGame);

        Restart();
        OpenOlderSetupScreen();
        // After the restart, ModeRight picks the fancy mode and one LevelRight picks the Cannon
        // level.
        Run("click ModeRight", "wait 70", "click LevelRight", "wait 70", "click Ready", "wait 120");
        Assert.True(Game.bFancyLevel);
        Assert.Equal(eLevel.Cannon, Game.level);
    }

    /// <summary>The older setup screen, hidden on the tutorial object: no screen of the title opens it.</summary>
    void OpenOlderSetupScreen()
    {
        // Settings then TitleScreen brings the title back; it is then hidden, and the tutorial
        // object is shown and set as the current screen for later commands.
        Run("click Settings", "click TitleScreen");
        Title.currentScreen.SetActive(false);
        Title.tutorial.SetActive(true);
        Title.currentScreen = Title.tutorial;
    }

    [Fact]
    public void EscapePausesTheGameAndTheMenuEndsIt()
    {
        Game.playedOnce = Game.playedTwice = true;
        // The whole setup done by keys: W, then Space on each screen, with a wait for each screen
        // change.
        Run("tap W", "tap Space", "wait 3", "tap Space", "wait 70", "tap Space", "wait 60", "tap Space", "wait 90", "tap Space", "wait 120", "tap Space", "wait 280");
        Assert.True(Game.bGame);
        // While paused, less than 0.1 of game time passes in 60 waits; after Space resumes, more
        // than 0.5 has passed.
        float time = GameManager.GameTime;
        Assert.Contains("Paused | P1>PauseGame | MainMenu", Run("tap Escape", "wait 60", "show"));
        Assert.True(GameManager.GameTime - time < 0.1f);
        Run("tap Space", "wait 60");
        Assert.False(Game.pauseScreen.activeSelf);
        Assert.True(GameManager.GameTime - time > 0.5f);
        Run("tap Escape", "wait 10", "click MainMenu", "wait 10");
        Assert.False(Game.bGame);
        Assert.Same(Title.gameObject, Title.currentScreen);
    }

    [Theory]
    [InlineData(false, 1, "A and D walk you left and right.")]
    [InlineData(true, 31, "A carriage brings luggage, and a hat on top.")]
    public void TutorialStepsThroughItsTextsAndEnds(bool simple, int firstState, string text)
    {
        OpenOlderSetupScreen();
        // The simple run stays on the default mode and starts the tutorial at state 30; the other
        // presses ModeRight and starts at 1.
        Run(simple ? "wait 1" : "click ModeRight", "wait 70", "click Tutorial", "wait 120");
        Assert.Equal(simple ? 30 : 1, TutorialManager.tutorialState);
        Run("tap Space", "wait 300");
        Assert.True(TutorialManager.tutorialState >= firstState);
        string seen = "";
        // Up to 400 rounds, each collecting the shown text, jumping every fifth round once a hat
        // is on and stepping to the beer, until the state returns to 0.
        for (int i = 0; i < 400 && TutorialManager.tutorialState != 0; i++)
        {
            seen += Run("wait 10", "show");
            if (Game.Player1.activeHats > 0 && i % 5 == 0) Run("tap Space");
            StepToBeer(Game.Player1, "A", "D");
        }
        Assert.Contains("TutorialManager: " + text, seen);
        Assert.Contains("Good luck!", seen);
        Assert.Equal(0, TutorialManager.tutorialState);
    }
}
