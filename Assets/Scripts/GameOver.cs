/*
 * Builds the end-of-match screen. OnEnable picks the result text, score sizes and win/loss
 * counters for one of four cases: a multiplayer lobby game, a non-arcade game, an arcade
 * two-player game or arcade Score mode. A non-arcade Challenge win also records the beaten
 * difficulty. The HatDisplay coroutine then animates any newly unlocked challenge hat, flies hat
 * points into the progress bar (DestroyHat advances the bar) and finally shows the rematch and
 * back buttons or the connection-lost popup. OnEnable sets bLateEnable so the next Update sets up
 * the character sprites, and Update also polls for the input that leaves the screen.
 */
using UnityEngine;
using System.Collections;

public class GameOver : MonoBehaviour
{
    public SpriteText winText;
    public SpriteText Score1;
    public SpriteText Score2;
    public SpriteText wins;
    public SpriteText losses;
    public SpriteText versus;
    public GameObject youStacked;
    public GameObject unlocked;
    public GameObject currentUnlock;
    public GameObject currentUnlockSprite;
    public MyProgressBar progressBar;
    public SpriteText youStackedText;
    public SpriteText unlockedText;
    public SpriteText allUnlocksText;

    public GameObject hatPointPrefab;
    /// <summary>
    /// Hat points that have landed on the bar for the hat being shown. OnEnable seeds it with the
    /// progress at game start, DestroyHat adds one per point, and HatDisplay resets it to zero when
    /// it moves to the next hat.
    /// </summary>
    private int runningTotalHats;

    public PackedSprite p1Sprite;
    public PackedSprite p2Sprite;

    /// <summary>
    /// Character sizes for the two score labels. The winner gets winTextSize and the loser
    /// loseTextSize; on a tie both labels get winTextSize.
    /// </summary>
    public float winTextSize = 200;
    public float loseTextSize = 120;

    public GameObject backButton;
    public GameObject rematchButton;

    public GameObject connectionLostPopup;
    public SpriteText connectionMessage;

    public GameObject logo;

    /// <summary>
    /// Set in OnEnable and cleared by the first Update after it, so the character sprite setup runs
    /// once per enable.
    /// </summary>
    bool bLateEnable = false;

    /// <summary>
    /// True for the first two seconds after enable. Update checks it only on the player-two exit
    /// path, not on the arcade P1A path.
    /// </summary>
    bool delayInput = false;

    /// <summary>
    /// Stays null unless this win beat a challenge difficulty whose digit was still "0". HatDisplay
    /// shows its unlock popup first.
    /// </summary>
    HatInfo unlockedChallengeHat = null;


    void OnEnable()
    {
        bLateEnable = true;

        logo.SetActive(false);
        StartCoroutine("StartDelayInput");

        rematchButton.SetActive(false);
        backButton.SetActive(false);

        unlockedChallengeHat = null;

        // Reads entries 1 and 0 of endMessages and then clears the list, so it must hold at least
        // two messages each time the screen is enabled.
        youStackedText.Text = GameManager.Inst.endMessages[1];
        unlockedText.Text = GameManager.Inst.endMessages[0];

        GameManager.Inst.endMessages.Clear();

        // earningHat of -1 skips the bar setup. Otherwise the bar starts at the progress the first
        // hat had when the game began; for example 3 of 10 required gives 0.3.
        if (GameManager.Inst.earningHat != -1)
        {
            runningTotalHats = GameManager.Inst.currentHatGameStartProgress;

            progressBar.value = (float)GameManager.Inst.currentHatGameStartProgress / (float)GameManager.Inst.collectedHats[0].requiredHats;
            // The first hat's frame is set while currentUnlock is active, then the panel is hidden
            // again until HatDisplay shows it.
            currentUnlock.SetActive(true);
            HatCollection.SetCurFrame(currentUnlockSprite, GameManager.Inst.collectedHats[0].animFrame);
            currentUnlock.SetActive(false);
        }

        // Lobby game: each machine must show its own player's count in Score1, so the code first
        // decides whether P1Hats is the local count.
        if (SettingsSF.GetInstance() != null && SettingsSF.GetInstance().bFromMultiLobby)
        {
            // P1Hats belongs to the local player when Player1 is local and not flagged bP2, or
            // remote and flagged bP2. In every other case the counts are swapped.
            if ((GameManager.Inst.Player1.bLocalPlayer && !GameManager.Inst.Player1.bP2)
                || (!GameManager.Inst.Player1.bLocalPlayer && GameManager.Inst.Player1.bP2))
            {
                Score1.Text = GameManager.Inst.P1Hats + " Hats";
                Score2.Text = GameManager.Inst.P2Hats + " Hats";
                if (GameManager.Inst.P1Hats > GameManager.Inst.P2Hats)
                {
                    winText.Text = "YOU HAVE WON!";
                    // multiWins and multiLosses carry across rematches until Quit resets them. A
                    // tie changes neither.
                    GameManager.Inst.multiWins++;

                    Score1.characterSize = winTextSize;
                    Score2.characterSize = loseTextSize;
                }
                else if (GameManager.Inst.P1Hats < GameManager.Inst.P2Hats)
                {
                    winText.Text = "YOU'VE BEEN BESTED";
                    GameManager.Inst.multiLosses++;

                    Score1.characterSize = loseTextSize;
                    Score2.characterSize = winTextSize;
                }
                else
                {
                    winText.Text = "IT'S A TIE";
                    Score1.characterSize = winTextSize;
                    Score2.characterSize = winTextSize;
                }
            }
            else
            {
                Score1.Text = GameManager.Inst.P2Hats + " Hats";
                Score2.Text = GameManager.Inst.P1Hats + " Hats";
                if (GameManager.Inst.P2Hats > GameManager.Inst.P1Hats)
                {
                    winText.Text = "YOU HAVE WON!";
                    GameManager.Inst.multiWins++;

                    Score1.characterSize = winTextSize;
                    Score2.characterSize = loseTextSize;
                }
                else if (GameManager.Inst.P2Hats < GameManager.Inst.P1Hats)
                {
                    winText.Text = "YOU'VE BEEN BESTED";
                    GameManager.Inst.multiLosses++;

                    Score1.characterSize = loseTextSize;
                    Score2.characterSize = winTextSize;
                }
                else
                {
                    winText.Text = "IT'S A TIE";
                    Score1.characterSize = winTextSize;
                    Score2.characterSize = winTextSize;
                }
            }
            // Only lobby games show the running win and loss totals; the other branches blank
            // these labels.
            wins.Text = "Wins: " + GameManager.Inst.multiWins;
            losses.Text = "Losses: " + GameManager.Inst.multiLosses;
            
        }
        else if (!GameManager.bArcade)
        {
            // Each level's challenge string holds one digit per difficulty, in the order Easy,
            // Medium, Hard, Cheater. A win sets that difficulty's digit to "1" and keeps the
            // others. For example, "0100" after beating Hard becomes "0110", and because the old
            // third digit was "0" the hat with index 2 is unlocked. The Substring calls need the
            // string to be at least four characters long.
            if (GameManager.Inst.gameMode == eGameMode.Challenge && GameManager.Inst.P1Hats > GameManager.Inst.P2Hats)
            {
                string levelChallenge = GameManager.Inst.levelChallenges[(int)GameManager.Inst.level];

                if (GameManager.Inst.Player2.GetComponent<AI>().diff == Difficulty.Easy && GameManager.Inst.P1Hats > GameManager.Inst.P2Hats)
                {
                    GameManager.Inst.levelChallenges[(int)GameManager.Inst.level] = "1" + levelChallenge.Substring(1, 3);

                    if (levelChallenge.Substring(0, 1) == "0")
                        unlockedChallengeHat = HatCollection.Instance.FindHat(GameManager.Inst.level, 0);
                }
                else if (GameManager.Inst.Player2.GetComponent<AI>().diff == Difficulty.Medium && GameManager.Inst.P1Hats > GameManager.Inst.P2Hats)
                {
                    GameManager.Inst.levelChallenges[(int)GameManager.Inst.level] = levelChallenge.Substring(0, 1) + "1" + levelChallenge.Substring(2, 2);

                    if (levelChallenge.Substring(1, 1) == "0")
                        unlockedChallengeHat = HatCollection.Instance.FindHat(GameManager.Inst.level, 1);
                }
                else if (GameManager.Inst.Player2.GetComponent<AI>().diff == Difficulty.Hard && GameManager.Inst.P1Hats > GameManager.Inst.P2Hats)
                {
                    GameManager.Inst.levelChallenges[(int)GameManager.Inst.level] = levelChallenge.Substring(0, 2) + "1" + levelChallenge.Substring(3, 1);

                    if (levelChallenge.Substring(2, 1) == "0")
                        unlockedChallengeHat = HatCollection.Instance.FindHat(GameManager.Inst.level, 2);

                }
                else if (GameManager.Inst.Player2.GetComponent<AI>().diff == Difficulty.Cheater && GameManager.Inst.P1Hats > GameManager.Inst.P2Hats)
                {
                    GameManager.Inst.levelChallenges[(int)GameManager.Inst.level] = levelChallenge.Substring(0, 3) + "1";

                    if (levelChallenge.Substring(3, 1) == "0")
                        unlockedChallengeHat = HatCollection.Instance.FindHat(GameManager.Inst.level, 3);
                }

                // This saves after every win by Player1 against the computer, even when the
                // string did not change.
                GameManager.Inst.SaveSettings();
            }

            // Outside the lobby, Score1 always shows Player1, and the banner wording depends on
            // whether the mode is Versus.
            Score1.Text = GameManager.Inst.P1Hats + " Hats";
            Score2.Text = GameManager.Inst.P2Hats + " Hats";
            if (GameManager.Inst.P1Hats > GameManager.Inst.P2Hats)
            {
                if (GameManager.Inst.gameMode == eGameMode.Versus)
                    winText.Text = "PLAYER 1 WINS";
                else
                    winText.Text = "YOU HAVE WON!";
                GameManager.Inst.multiWins++;
                Score1.characterSize = winTextSize;
                Score2.characterSize = loseTextSize;
            }
            else if (GameManager.Inst.P1Hats < GameManager.Inst.P2Hats)
            {
                if (GameManager.Inst.gameMode == eGameMode.Versus)
                    winText.Text = "PLAYER 2 WINS";
                else
                    winText.Text = "YOU'VE BEEN BESTED";
                GameManager.Inst.multiLosses++;
                Score1.characterSize = loseTextSize;
                Score2.characterSize = winTextSize;
            }
            else
            {
                winText.Text = "IT'S A TIE";
                Score1.characterSize = winTextSize;
                Score2.characterSize = winTextSize;
            }

            wins.Text = string.Empty;
            losses.Text = string.Empty;
            versus.Text = "Versus";
        }
        else if (GameManager.Inst.gameMode != eGameMode.Score)
        {
            Score1.Text = GameManager.Inst.P1Hats + " Hats";
            Score2.Text = GameManager.Inst.P2Hats + " Hats";
            if (GameManager.Inst.P1Hats > GameManager.Inst.P2Hats)
            {
                winText.Text = "PLAYER 1 WINS";
                GameManager.Inst.multiWins++;
                Score1.characterSize = winTextSize;
                Score2.characterSize = loseTextSize;
            }
            else if (GameManager.Inst.P1Hats < GameManager.Inst.P2Hats)
            {
                winText.Text = "PLAYER 2 WINS";
                GameManager.Inst.multiLosses++;
                Score1.characterSize = loseTextSize;
                Score2.characterSize = winTextSize;
            }
            else
            {
                winText.Text = "IT'S A TIE";
                Score1.characterSize = winTextSize;
                Score2.characterSize = winTextSize;
            }

            wins.Text = string.Empty;
            losses.Text = string.Empty;
            versus.Text = "Versus";
            logo.SetActive(true);
        }
        else
        {
            Score1.Text = string.Empty;
            Score2.Text = string.Empty;
            winText.Text = "HIGH SCORE\n" + GameManager.Inst.GetHighScore() + "\n\nYOUR SCORE\n" + GameManager.Inst.P1Score;

            wins.Text = string.Empty;
            losses.Text = string.Empty;
            versus.Text = string.Empty;
            logo.SetActive(true);
        }
        
        // Arcade games skip the hat sequence and never show the buttons. The player leaves them
        // through the input check in Update.
        if (!GameManager.bArcade)
            StartCoroutine(HatDisplay());
        else
        {
            rematchButton.SetActive(false);
            backButton.SetActive(false);
        }
    }

    /// <summary>
    /// Runs as one timeline: optional challenge hat popup, hat points flying to the bar with unlock
    /// popups between hats, then the end buttons or the connection popup.
    /// </summary>
    public IEnumerator HatDisplay()
    {
        yield return new WaitForSeconds(2.0f);

        if (unlockedChallengeHat != null)
        {
            AudioManager.Instance.Play("UI Piano");
            // The copy is placed at z -101 and moved to (0, 175) at three times its size while it
            // fades to white, then removed after 2.5 seconds.
            Vector3 pos = new Vector3(currentUnlockSprite.transform.position.x, currentUnlockSprite.transform.position.y, -101);
            GameObject hatCopy = (GameObject)Instantiate(currentUnlockSprite.gameObject, pos, Quaternion.identity);
            HatCollection.SetCurFrame(hatCopy, unlockedChallengeHat.animFrame);
            pos = new Vector3(0, 175 ,-101);
            iTween.MoveTo(hatCopy, iTween.Hash("position", pos, "time", 1.0f));
            iTween.ScaleTo(hatCopy, iTween.Hash("scale", Vector3.one * 3, "time", 1.0f));
            iTween.ColorTo(hatCopy.GetComponentInChildren<PackedSprite>().gameObject, Color.white, 0.5f);
            hatCopy.GetComponentInChildren<SpriteText>().Text = unlockedChallengeHat.hatName + " Unlocked!";
            yield return new WaitForSeconds(2.5f);
            Destroy(hatCopy);
        }

        youStacked.SetActive(true);
        AudioManager.Instance.Play("Whip", .30f);
        // When every hat is earned there is no progress to show, so the point animation is
        // skipped.
        if (!HatCollection.Instance.AllEarned())
        {
            currentUnlock.SetActive(true);
            yield return new WaitForSeconds(0.5f);
            Vector3 startPos = new Vector3(youStacked.transform.position.x, youStacked.transform.position.y, hatPointPrefab.transform.position.z);
            Vector3 endPos = new Vector3(progressBar.transform.position.x, progressBar.transform.position.y, hatPointPrefab.transform.position.z);

            for (int i = 0; i < GameManager.Inst.collectedHats.Count; ++i)
            {
                HatCollection.SetCurFrame(currentUnlockSprite, GameManager.Inst.collectedHats[i].animFrame);
                int earnedTowardsCurrentHat;
                // The first hat continues from its starting progress, while later hats start at
                // zero. For example, with a start of 3, 10 required and 12 collected, the first
                // hat gets min(12, 7) = 7 points. After its unlock, collectedHatsThisGame drops to
                // 5, so a next hat needing 10 gets min(5, 10) = 5.
                if (i == 0)
                    earnedTowardsCurrentHat = Mathf.Min(GameManager.Inst.collectedHatsThisGame, GameManager.Inst.collectedHats[i].requiredHats - GameManager.Inst.currentHatGameStartProgress);
                else
                    earnedTowardsCurrentHat = Mathf.Min(GameManager.Inst.collectedHatsThisGame, GameManager.Inst.collectedHats[i].requiredHats);

                // Points spawn 0.1 seconds apart and each travels for 0.5 seconds, so several can
                // be in flight at once. Each one advances the bar only when its DestroyHat runs.
                for (int c = 0; c < earnedTowardsCurrentHat; ++c)
                {
                    GameObject go = (GameObject)Instantiate(hatPointPrefab, startPos, Quaternion.identity);
                    iTween.MoveTo(go, iTween.Hash("position", endPos, "time", 0.5f, "easetype", iTween.EaseType.easeOutCirc));

                    // Passes this hat's requirement so that DestroyHat divides by the correct
                    // total, even if the bar has already moved on to the next hat.
                    StartCoroutine(DestroyHat(go, GameManager.Inst.collectedHats[i].requiredHats));
                    yield return new WaitForSeconds(0.1f);
                }

                // The last point spawns 0.1 seconds before this wait starts, so its 0.5-second
                // DestroyHat finishes before any unlock popup resets the bar.
                yield return new WaitForSeconds(0.5f);

                // Only hats before the last entry get an unlock popup. The last entry stays as the
                // hat in progress on the bar.
                if (i + 1 < GameManager.Inst.collectedHats.Count)
                {
                    AudioManager.Instance.Play("UI Piano");
                    Vector3 pos = new Vector3(currentUnlockSprite.transform.position.x, currentUnlockSprite.transform.position.y, -101);
                    GameObject hatCopy = (GameObject)Instantiate(currentUnlockSprite.gameObject, pos, Quaternion.identity);
                    HatCollection.SetCurFrame(hatCopy, GameManager.Inst.collectedHats[i].animFrame);
                    pos = new Vector3(0, 175, -101);
                    iTween.MoveTo(hatCopy, iTween.Hash("position", pos, "time", 1.0f));
                    iTween.ScaleTo(hatCopy, iTween.Hash("scale", Vector3.one * 3, "time", 1.0f));
                    iTween.ColorTo(hatCopy.GetComponentInChildren<PackedSprite>().gameObject,Color.white, 0.5f);
                    hatCopy.GetComponentInChildren<SpriteText>().Text = GameManager.Inst.collectedHats[i].hatName + " Unlocked!";
                    yield return new WaitForSeconds(2.5f);
                    Destroy(hatCopy);

                    // Clears the bar for the next hat and removes the points this hat used from
                    // the game's total, which limits the next hat's count.
                    runningTotalHats = 0;
                    progressBar.value = 0;
                    GameManager.Inst.collectedHatsThisGame -= earnedTowardsCurrentHat;
                    HatCollection.SetCurFrame(currentUnlockSprite, GameManager.Inst.collectedHats[i + 1].animFrame);
                }
            }
        }

        yield return new WaitForSeconds(0.5f);

        unlocked.SetActive(true);
        AudioManager.Instance.Play("Whip", .30f);

        // A non-empty multiErrorMessage means the connection dropped. Rematch stays hidden and the
        // popup is shown. ConnectionDroppedOkay shows the back button once the popup is dismissed.
        if (!string.IsNullOrEmpty(GameManager.Inst.multiErrorMessage))
        {
            rematchButton.SetActive(false);

            connectionLostPopup.SetActive(true);
            connectionMessage.Text = GameManager.Inst.multiErrorMessage;
        }
        else
        {
            rematchButton.SetActive(true);
            backButton.SetActive(true);
        }
    }

    /// <summary>
    /// Waits 0.5 seconds to match the MoveTo time, then counts the point and sets the bar to
    /// runningTotalHats / req. For example, a total of 6 becomes 7 and the bar reads 0.7 when req
    /// is 10.
    /// </summary>
    public IEnumerator DestroyHat(GameObject go, int req)
    {
        yield return new WaitForSeconds(.5f);
        runningTotalHats++;
        progressBar.value = (float)runningTotalHats / (float)req;
        AudioManager.Instance.Play("Hat Gain");
        Destroy(go);
    }

    public void Update()
    {
        if(bLateEnable)
        {
            bLateEnable = false;

            // The second character is hidden only in arcade Score mode, which has no opponent.
            if (GameManager.bArcade && GameManager.Inst.gameMode == eGameMode.Score)
            {
                p2Sprite.gameObject.SetActive(false);
            }
            else
            {
                p2Sprite.gameObject.SetActive(true);
            }

            // The winner plays animation 0 and the loser plays animation 1. On a tie both sides
            // play animation 0.
            if (GameManager.Inst.P1Hats > GameManager.Inst.P2Hats)
            {
                p1Sprite.PlayAnim(0);
                p2Sprite.PlayAnim(1);
            }
            else if (GameManager.Inst.P1Hats < GameManager.Inst.P2Hats)
            {
                p1Sprite.PlayAnim(1);
                p2Sprite.PlayAnim(0);
            }
            else
            {
                p1Sprite.PlayAnim(0);
                p2Sprite.PlayAnim(0);
            }

            // Each sprite's frame is taken from the character enum value of its player.
            p1Sprite.SetCurFrame((int)GameManager.Inst.Player1.character);
            p2Sprite.SetCurFrame((int)GameManager.Inst.Player2.character);
        }

        // Leaves the screen when an arcade player presses A at any time, or, in a two-player game,
        // when player two presses any button after the two-second delay. The score is submitted
        // under "Arcade Player" before the screen returns to the title and loads the "Bar" scene.
        if ((GameManager.bArcade && InputManager.GetInstance().P1A()) || (GameManager.Inst.numPlayers == 2 && InputManager.GetInstance().P2Any() && !delayInput))
        {
            Leaderboards.Inst.SubmitScore("Arcade Player");
            GameManager.Inst.TitleReturn();
            Application.LoadLevel("Bar");
        }
    }

    /// <summary>
    /// Clears the running win and loss totals so the next session starts counting from zero, then
    /// returns to the title.
    /// </summary>
    public void Quit()
    {
        GameManager.Inst.multiWins = 0;
        GameManager.Inst.multiLosses = 0;

        GameManager.Inst.TitleReturn();
    }

    public IEnumerator StartDelayInput()
    {
        delayInput = true;
        yield return new WaitForSeconds(2.0f);
        delayInput = false;
    }

    public void Rematch()
    {
        // The lobby rematch is used only when the settings and multiplayer manager instances both
        // exist. A local Versus or Challenge game marks the player ready instead. Score mode
        // does nothing here.
        if (SettingsSF.GetInstance() != null && SettingsSF.GetInstance().bFromMultiLobby && DrinkMultiplayerManager.GetInstance() != null)
            DrinkMultiplayerManager.GetInstance().Rematch();
        else if (GameManager.Inst.gameMode == eGameMode.Versus || GameManager.Inst.gameMode == eGameMode.Challenge)
            GameManager.Inst.SetPlayerReady();
    }

    /// <summary>
    /// Closes the connection-lost popup and offers only the back button, since a rematch needs the
    /// dropped connection.
    /// </summary>
    public void ConnectionDroppedOkay()
    {
        connectionLostPopup.SetActive(false);
        rematchButton.SetActive(false);
        backButton.SetActive(true);
    }

    /// <summary>
    /// Hides the result panels so that on the next enable they stay hidden until HatDisplay
    /// activates them again.
    /// </summary>
    public void OnDisable()
    {
        youStacked.SetActive(false);
        unlocked.SetActive(false);
        currentUnlock.SetActive(false);

        AudioManager.Instance.Play("UI Piano");

    }
}
