/*
 * Checks the title screen's own jobs through the host's commands: the version line and menu music,
 * the quit popup, the rating and feedback prompts, each menu button's screen and its way back, the
 * rolling credits, and the arcade and reload keys. A separate leaderboard test builds its own
 * Player instead of the host, to check score order and separate tables.
 */
using Host;
using UnityEngine;
using Xunit;

/// <summary>The title screen's jobs, driven through the host's commands on the Bar scene it builds.</summary>
public class TitleTests : HostTest
{
    [Fact]
    public void TitleScreenComesUpWithVersionAndMenuMusic()
    {
        // The expected version is read from the version.txt in the test output's Resources folder
        // and must appear after "ver" on the title line.
        string version = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", "version.txt")).Trim();
        Assert.Matches("Title: .*ver " + version, Run("show"));
        Assert.Equal("Menu", AudioManager.Instance.musicSource.clip.name);
        Assert.True(AudioManager.Instance.musicSource.isPlaying);
    }

    [Fact]
    public void EscapeAsksToQuitAndQuitEndsTheProgram()
    {
        Assert.Contains("quitPopup: CloseQuit | Quit", Run("tap Escape", "show"));
        Run("click CloseQuit");
        Assert.False(Title.quitPopup.activeSelf);
        // Quit sets the host player's Quit flag rather than ending the test run.
        Run("tap Escape", "click Quit");
        Assert.True(player.Quit);
    }

    [Fact]
    public void RatingOpensTheStoreAndIsRememberedFeedbackOpensMail()
    {
        Assert.False(Title.maxRate.activeSelf);
        // The rating character appears on the title only after a return from another screen.
        Run("click Credits", "click TitleScreen");
        Assert.True(Title.maxRate.activeSelf);

        Assert.Contains("OpenURL http://play.google.com/store/apps/details?id=", Run("click RatePrompt", "click Rate"));
        // Rating opens the store page and saves Rated as 1, which on the next run shows the normal
        // character instead.
        Assert.Equal(1, PlayerPrefs.GetInt("Rated"));
        string mail = Run("click RatePrompt", "click Feedback");
        // The feedback mail has its subject, body and punctuation percent-encoded.
        Assert.Matches(@"OpenURL mailto:feedback@studio\.example\?subject=\S+%20Feedback&body=Dear%20Sir%20or%20Madam%2C%0A%0A", mail);

        Restart();
        Run("click Credits", "click TitleScreen");
        Assert.True(Title.maxNormal.activeSelf);
        Assert.False(Title.maxRate.activeSelf);
    }

    [Theory]
    [InlineData("Settings", "settings", "TitleScreen", "ModeChallenge | Wifi Versus")]
    [InlineData("Options", "options", "Done", "options: MoveDrag")]
    [InlineData("Credits", "credits", "TitleScreen", " / Special Thanks")]
    [InlineData("MoreGames", "moreGames", "TitleScreen", "moreGames: BringUpOrganTrail")]
    [InlineData("Buy", "storeMobile", "BackFromStore", "storeMobile: ")]
    public void TitleButtonShowsItsScreenAndComesBack(string button, string screen, string back, string shown)
    {
        string text = Run("click " + button, "show");
        Assert.Equal(screen, Title.currentScreen.name);
        Assert.Contains(shown, text);
        Assert.DoesNotContain("Title: ", text);

        Assert.Matches("Title: .*ver ", Run("click " + back, "show"));
        Assert.Same(Title.gameObject, Title.currentScreen);
    }

    [Fact]
    public void CreditsRollAndWrapBackToTheTop()
    {
        string shown = Run("click Credits", "show");
        Assert.Contains("Tobin Marsh", shown);
        Assert.DoesNotContain("Kickstarters", shown);
        shown = Run("wait 600", "show");
        Assert.Contains("Kickstarters", shown);
        Assert.DoesNotContain("Tobin Marsh", shown);
        // A scroll position just past the end shows the last line, and 30 waits later the list has
        // wrapped back to the top.
        Title.credits.GetComponent<Credits>().scrollList.ScrollPosition = 1.014f;
        Assert.Contains("Knight Jonas Altmann", Run("show"));
        Assert.Contains("Tobin Marsh", Run("wait 30", "show"));
    }

    [Fact]
    public void ArcadeKeyTogglesSettingsAndSlashReloadsBar()
    {
        // M toggles arcade mode, opening settings and closing it again; Slash reloads the scene
        // with a new GameManager.
        Run("tap M");
        Assert.True(GameManager.bArcade);
        Assert.Equal("settings", Title.currentScreen.name);
        Run("tap M");
        Assert.False(GameManager.bArcade);
        Assert.Same(Title.gameObject, Title.currentScreen);

        GameManager before = GameManager.Inst;
        Run("tap Slash", "wait 2");
        Assert.NotSame(before, GameManager.Inst);
        Assert.Matches("Title: .*ver ", Run("show"));
    }
}

public class LeaderboardTests
{
    [Fact]
    public void ScoresAreKeptBestFirstPerLevelKindAndShownOnTheLeaderboard()
    {
        // Builds a fresh scene and a Player that writes to its own writer instead of going through
        // the host.
        Fresh.Start();
        var shown = new StringWriter();
        var player = new Player(shown);
        GameManager.Inst.bFancyLevel = true;
        GameManager.Inst.P1Score = 10;
        Leaderboards.Inst.SubmitScore("Fancy");
        GameManager.Inst.bFancyLevel = false;
        foreach (int score in new[] { 30, 80, 50 })
        {
            GameManager.Inst.P1Score = score;
            Leaderboards.Inst.SubmitScore("P" + score);
        }

        // Fancy and simple levels keep separate tables: the simple best is 80, and the single
        // fancy score is 10.
        Assert.Equal(80f, GameManager.Inst.GetHighScore());
        GameManager.Inst.bFancyLevel = true;
        Assert.Equal(10f, GameManager.Inst.GetHighScore());

        GameManager.Inst.bFancyLevel = false;
        GameManager.Inst.title.LeaderboardScreen();
        player.Frame();
        player.Show();
        // The simple table lists names, then scores, best first.
        Assert.Contains("leaderboardScreen: P80 | P50 | P30 | 80 | 50 | 30 | TitleScreen", shown.ToString());

        Leaderboards.ClearHighScores();
        Assert.False(PlayerPrefs.HasKey("HighScoresSimple0"));
    }
}
