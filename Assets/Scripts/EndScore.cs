/*
 * Shows the end-of-game results screen. On a player's first game, OnEnable shows only the
 * FirstTime panel with the score. On later games it fills in the texts and name field, sets the
 * hat progress bar, and starts ScoreDisplay. ScoreDisplay reveals the panels on a timer and flies
 * one hat point per hat to the progress bar. Each DestroyHat coroutine it starts raises the shared
 * runningTotalHats, and each filled hat plays an unlock animation. OnDisable hides the panels
 * again and submits the score under the name in textField.
 */
using System.Collections;
using UnityEngine;

public class EndScore : MonoBehaviour
{
    public Title title;
    public GameObject Messages;
    public GameObject highScore;
    public GameObject yourScore;
    public GameObject nameEntry;
    public GameObject youStacked;
    public GameObject unlocked;

    public GameObject currentUnlock;
    public GameObject currentUnlockSprite;
    public MyProgressBar progressBar;

    public UITextField textField;
    public SpriteText highScoreText;
    public SpriteText yourScoreText;
    public SpriteText youStackedText;
    public SpriteText unlockedText;
    public SpriteText allUnlocksText;
    public SpriteText tapText;
    public GameObject facebookButton;
    public UIButton retryButton;
    public UIButton leaderboardsButton;
    public UIButton mainMenuButton;

    public GameObject FirstTime;
    public SpriteText firstScoreText;
    

    public GameObject hatPointPrefab;
    /// <summary>
    /// The progress count shown for the hat currently being filled. OnEnable seeds it from
    /// currentHatGameStartProgress, each DestroyHat adds one, and it resets to 0 when a hat
    /// unlocks.
    /// </summary>
    private int runningTotalHats;
    
    void OnEnable()
    {
        UIManager.instance.FocusObject = null;
        
        // On the first game, ScoreDisplay is not started, so the retry, leaderboard and menu
        // buttons stay hidden.
        if (!GameManager.Inst.playedOnce)
        {
            GameManager.Inst.playedOnce = true;
            FirstTime.SetActive(true);
            nameEntry.SetActive(false);
            firstScoreText.Text = "Your Score: " + GameManager.Inst.P1Score;
            AudioManager.Instance.Play("Whip", 0.3f);
        }
        else
        {
            FirstTime.SetActive(false);
            highScoreText.Text = "High Score: " + GameManager.Inst.GetHighScore();
            yourScoreText.Text = "Your Score: " + GameManager.Inst.P1Score;
            // Reads endMessages entries 1 and 0, so the list needs at least two entries, and then
            // clears it for the next game.
            youStackedText.Text = GameManager.Inst.endMessages[1];
            unlockedText.Text = GameManager.Inst.endMessages[0];
            GameManager.Inst.endMessages.Clear();

            if (Steamworks.bUsingSteam)
            {
                string steamDisplayName = Steamworks.GetPlayerName();
                // Falls back to the default name when Steam returns an empty name.
                if (steamDisplayName == string.Empty)
                {
                    steamDisplayName = "Gentleperson";
                }
                textField.Text = steamDisplayName;
            }
            else
            {
                if (!PlayerPrefs.HasKey("Name"))
                {
                    textField.Text = "Gentleperson";
                }
                else
                {
                    textField.Text = PlayerPrefs.GetString("Name");
                }
            }

            // With an earningHat of -1, the bar and unlock sprite are left unchanged. Otherwise
            // the bar starts at the earlier progress: for example, 3 of 10 required gives 0.3.
            if (GameManager.Inst.earningHat != -1)
            {
                runningTotalHats = GameManager.Inst.currentHatGameStartProgress;
                progressBar.value = (float)GameManager.Inst.currentHatGameStartProgress / (float)GameManager.Inst.collectedHats[0].requiredHats;
                currentUnlock.SetActive(true);
                HatCollection.SetCurFrame(currentUnlockSprite, GameManager.Inst.collectedHats[0].animFrame);
                // The unlock panel is active only while its frame is set. It stays hidden until
                // ScoreDisplay shows it.
                currentUnlock.SetActive(false);
            }
            StartCoroutine(ScoreDisplay());
        }
    }

    /// <summary>
    /// Reveals the high score, your score with name entry, and the stacked message, at 0.2 s, 0.7 s
    /// and 1.7 s after start.
    /// </summary>
    public IEnumerator ScoreDisplay()
    {
        yield return new WaitForSeconds(0.2f);
        highScore.SetActive(true);
        AudioManager.Instance.Play("Whip", 0.3f);
        yield return new WaitForSeconds(0.5f);
        yourScore.SetActive(true);
        nameEntry.SetActive(true);
        AudioManager.Instance.Play("Whip", 0.3f);
        yield return new WaitForSeconds(1);
        youStacked.SetActive(true);
        AudioManager.Instance.Play("Whip", 0.3f);

        // When every hat is already earned, the hat animation is skipped and the screen goes
        // straight to the unlock text and buttons.
        if (!HatCollection.Instance.AllEarned())
        {
            currentUnlock.SetActive(true);

            yield return new WaitForSeconds(0.5f);
            Vector3 startPos = new Vector3(youStacked.transform.position.x, youStacked.transform.position.y, hatPointPrefab.transform.position.z);
            Vector3 endPos = new Vector3(progressBar.transform.position.x, progressBar.transform.position.y, hatPointPrefab.transform.position.z);
            // The hats still to count towards the hats in turn; the game's own total stays whole
            // for the posts below.
            int hatsLeft = GameManager.Inst.collectedHatsThisGame;

            // Trace with 12 hats this game, a start progress of 3, and hat 0 needing 10: hat 0
            // gets min(12, 7) = 7 points and unlocks, leaving 5. If hat 1 needs 8, it gets min(5,
            // 8) = 5. As the last entry it does not play an unlock.
            for (int i = 0; i < GameManager.Inst.collectedHats.Count; i++)
            {
                HatCollection.SetCurFrame(currentUnlockSprite, GameManager.Inst.collectedHats[i].animFrame);

                int earnedTowardsCurrentHat = 0;
                
                if ( i == 0 )
                {
                    earnedTowardsCurrentHat = Mathf.Min(
                        hatsLeft,
                        GameManager.Inst.collectedHats[i].requiredHats - GameManager.Inst.currentHatGameStartProgress );
                }
                else
                {
                    earnedTowardsCurrentHat = Mathf.Min(
                        hatsLeft,
                        GameManager.Inst.collectedHats[i].requiredHats );
                }
                
                for (int j = 0; j < earnedTowardsCurrentHat; j++)
                {
                    // Each point flies for 0.5 s, and points start 0.1 s apart. DestroyHat also
                    // waits 0.5 s, so the bar ticks as each point lands.
                    GameObject go = Instantiate(hatPointPrefab, startPos, Quaternion.identity) as GameObject;
                    iTween.MoveTo(go, iTween.Hash("position", endPos, "time", 0.5f, "easetype", iTween.EaseType.easeOutCirc));
                    // Passes this hat's requirement so the bar fraction uses the hat being filled.
                    StartCoroutine(DestroyHat(go, GameManager.Inst.collectedHats[i].requiredHats));
                    yield return new WaitForSeconds(0.1f);
                }

                // The 0.1 s after the last point plus this 0.5 s exceeds DestroyHat's 0.5 s, so
                // every tick has landed before the reset below.
                yield return new WaitForSeconds(0.5f);

                // Only entries with a successor play the unlock. The last entry is the hat still
                // being filled.
                if (i + 1 < GameManager.Inst.collectedHats.Count)
                {
                    AudioManager.Instance.Play("UI Piano");

                    Vector3 pos = new Vector3(currentUnlockSprite.transform.position.x, currentUnlockSprite.transform.position.y, -101f);
                    GameObject hatCopy = Instantiate(currentUnlockSprite.gameObject, pos, Quaternion.identity) as GameObject;
                    HatCollection.SetCurFrame(hatCopy, GameManager.Inst.collectedHats[i].animFrame);
                    pos = new Vector3(0f, 175f, -101f);
                    iTween.MoveTo(hatCopy, iTween.Hash("position", pos, "time", 1f));
                    iTween.ScaleTo(hatCopy, iTween.Hash("scale", Vector3.one * 3f, "time", 1f));
                    iTween.ColorTo(hatCopy.GetComponentInChildren<PackedSprite>().gameObject, Color.white, 0.5f);
                    hatCopy.GetComponentInChildren<SpriteText>().Text = GameManager.Inst.collectedHats[i].hatName + " Unlocked!";
                    yield return new WaitForSeconds(2.5f);
                    // The enlarged copy is removed after 2.5 s, while the original sprite moves on
                    // to the next hat.
                    Destroy(hatCopy);

                    runningTotalHats = 0;
                    progressBar.value = 0f;
                    // The hats spent on the unlocked hat are taken away, so the next hat counts
                    // only the rest.
                    hatsLeft -= earnedTowardsCurrentHat;
                    HatCollection.SetCurFrame(currentUnlockSprite, GameManager.Inst.collectedHats[i + 1].animFrame);
                }
            }
        }

        yield return new WaitForSeconds(0.5f);
        unlocked.SetActive(true);
        AudioManager.Instance.Play("Whip", 0.3f);
        yield return new WaitForSeconds(0.5f);

        retryButton.gameObject.SetActive(true);
        leaderboardsButton.gameObject.SetActive(true);
        mainMenuButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Runs alongside ScoreDisplay and changes the shared runningTotalHats. For example, the fourth
    /// landing with req 10 sets the bar to 0.4.
    /// </summary>
    public IEnumerator DestroyHat(GameObject go, int req)
    {
        yield return new WaitForSeconds(0.5f);
        runningTotalHats++;
        progressBar.value = (float)runningTotalHats / (float)req;
        AudioManager.Instance.Play("Hat Gain");
        Destroy(go);
    }

    public void Retry()
    {
        GameManager.Inst.SetPlayerReady();
    }

    public void LeaderboardScreen()
    {
        title.LeaderboardScreen();
    }

    public void MainMenu()
    {
        AudioManager.Instance.PlayMusic("Menu");
        title.TitleScreen();
    }

    public void Tweet()
    {
        // EscapeURL encodes the message so that spaces and the # survive in the query string.
        string desc = "I challenge you to a duel! I just stacked " + GameManager.Inst.collectedHatsThisGame + " hats and scored " + GameManager.Inst.P1Score + " in #MaxGentlemen. Beat that you " + RandomInsult();
        Application.OpenURL("http://twitter.com/intent/tweet?source=webclient&text=" + WWW.EscapeURL(desc));
    }

    public void Facebook()
    {
        string desc = "I challenge you to a duel! I just stacked " + GameManager.Inst.collectedHatsThisGame + " hats and scored " + GameManager.Inst.P1Score + " in #MaxGentlemen. Beat that you " + RandomInsult();

        FacebookInterface.PostOnWall("Max Gentlemen", desc, "The Men Who Wear Many Hats", "http://studio.example/faceicon_maxgentlemen.png");
    }

    public string RandomInsult()
    {
        // The integer Range excludes 25, giving 0–24. Every value has a case, so the returned
        // string is never empty.
        int rand = UnityEngine.Random.Range(0, 25);
        string s = string.Empty;

        switch (rand)
        {
            case 0:
                s = "neerdowell!";
                break;
            case 1:
                s = "cad!";
                break;
            case 2:
                s = "foppish fool!";
                break;
            case 3:
                s = "dim witted louse!";
                break;
            case 4:
                s = "uncouth ladybird!";
                break;
            case 5:
                s = "ditch digging deviant!";
                break;
            case 6:
                s = "lush guzzling glock!";
                break;
            case 7:
                s = "dullard!";
                break;
            case 8:
                s = "beetle browed gullion!";
                break;
            case 9:
                s = "mountebank!";
                break;
            case 10:
                s = "bounder!";
                break;
            case 11:
                s = "buffoon!";
                break;
            case 12:
                s = "popinjay!";
                break;
            case 13:
                s = "cadswallop!";
                break;
            case 14:
                s = "muddy mettled rascal!";
                break;
            case 15:
                s = "fishmoger!";
                break;
            case 16:
                s = "loose moralled gentlemen!";
                break;
            case 17:
                s = "imbecile!";
                break;
            case 18:
                s = "lobcock!";
                break;
            case 19:
                s = "tea-tottler!";
                break;
            case 20:
                s = "strumpet!";
                break;
            case 21:
                s = "hooligan!";
                break;
            case 22:
                s = "gutternsnipe!";
                break;
            case 23:
                s = "pissant!";
                break;
            case 24:
                s = "beef-witted applejohn!";
                break;
        }

        return s;
    }

    /// <summary>
    /// Hides the panels so the next ScoreDisplay reveals them again. It submits textField.Text even
    /// after a first game, when the name entry was never shown.
    /// </summary>
    public void OnDisable()
    {
        highScore.SetActive(false);
        yourScore.SetActive(false);
        nameEntry.SetActive(false);
        youStacked.SetActive(false);
        unlocked.SetActive(false);
        currentUnlock.SetActive(false);
        AudioManager.Instance.Play("UI Piano");
        Leaderboards.Inst.SubmitScore(textField.Text);
    }
}
