/*
 * Drives the title menu by keeping exactly one screen active in currentScreen. Each navigation
 * method hides the current screen, shows its target and records it; only the store path remembers
 * previousScreen so BackFromStore can return. On enable it clears scores, tutorial state and any
 * multiplayer error, and picks between the normal and rate-prompt title objects; in arcade mode it
 * goes straight to Settings. The Rate and Feedback actions open an external URL, mark the game as
 * rated, save settings and close the rate popup.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class Title : MonoBehaviour
{
	public GameObject quitPopup;
	public GameObject ratePopup;

	/// <summary>
	/// Starts as this title object; every navigation method must hide it before replacing it, or
	/// two screens stay active at once.
	/// </summary>
	public GameObject currentScreen;
	public GameObject previousScreen;

	public GameObject options;
	public GameObject settings;
	public GameObject multiplayerLobby;
	public GameObject leaderboardScreen;
	public GameObject endScore;
	public GameObject tutorial;
	public GameObject gameOver;
	public GameObject store;
	public GameObject storeMobile;
	public GameObject credits;
	public GameObject moreGames;
	public GameObject attract;

	public Signs signs;

	public GameObject maxNormal;
	public GameObject maxRate;

	private string iOSAppID = "YOUR_IOS_APP_ID";
	private string AndroidAppID = "YOUR_ANDROID_APP_ID";

	/// <summary>
	/// The first enable always shows maxNormal; later enables show maxRate until rated is set.
	/// </summary>
	private bool bFirst = true;

	[Serializable]
	public class Signs
	{
		public GameObject quitButton;
		public GameObject moreGames;
		public GameObject moreGamesPole;
	}

	public SpriteText version;

	void Awake()
	{
		currentScreen = gameObject;
		
		version.Text = "ver " + GameManager.GetVersionString();
	}
	
	void OnEnable()
	{
		GameManager.Inst.P1Score = 0;
		GameManager.Inst.P2Score = 0;
		GameManager.Inst.multiErrorMessage = string.Empty;
		TutorialManager.SetState(0);
		
		if(GameManager.bArcade)
		{
			Settings();
		}

		if (bFirst || GameManager.Inst.rated)
		{
			maxNormal.SetActive(true);
			maxRate.SetActive(false);
		}
		else
		{
			maxNormal.SetActive(false);
			maxRate.SetActive(true);
		}
		
		bFirst = false;
		
		if(Steamworks.bUsingSteam)
		{
			// Purchases are restored on every enable when Steam is in use.
			IAPManager.RestorePurchases();
		}
	}
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			QuitPrompt();
		}
	}
	
	public void QuitPrompt()
	{
		quitPopup.SetActive(true);
	}
	
	public void RatePrompt()
	{
		ratePopup.SetActive(true);
	}

	public void Quit()
	{
		Application.Quit();
	}
	
	public void CloseQuit()
	{
		quitPopup.SetActive(false);
	}
	
	public void CloseRate()
	{
		ratePopup.SetActive(false);
	}

	public void Rate()
	{
		RateTheGame();
		GameManager.Inst.rated = true;
		GameManager.Inst.SaveSettings();
		
		CloseRate();
	}

	/// <summary>
	/// Strips the "iPhone OS " prefix and parses the digits up to the first dot, so "iPhone OS
	/// 7.1.2" yields 7; float.TryParse sets f to 0 when parsing fails.
	/// </summary>
	public static float iOSVersion
	{
		get
		{
			 float f = -1;
			string str = SystemInfo.operatingSystem.Replace("iPhone OS ",string.Empty);
			int end = str.IndexOf('.');
			if (end < 0)
			{
				end = str.Length;
			}
			 float.TryParse(str.Substring(0,end),out f);
		     return f;
		}
	}

	public void RateTheGame()
	{
		// Always opens the Android store page; RateTheGameiOS is not called from here.
		RateTheGameAndroid();
	}

	public void RateTheGameiOS()
	{
		string URL = "itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=" + iOSAppID;
		// Version 7 or later gets the short app link, and earlier versions get the review-page
		// link.
		if (iOSVersion >= 7f)
		{
			URL = "itms-apps://itunes.apple.com/app/id" + iOSAppID ;
		}

		Application.OpenURL(URL);
	}
	
	public void RateTheGameAndroid()
	{
		string URL = "http://play.google.com/store/apps/details?id=" + AndroidAppID;
		Application.OpenURL(URL);
	}
	
	
	public void Feedback()
	{
		// Marks the game as rated even though only an email is opened, so the rate prompt is not
		// shown again.
		PromptForFeedback();
		GameManager.Inst.rated = true;
		GameManager.Inst.SaveSettings();
		
		CloseRate();
	}
	
	public void PromptForFeedback()
	{
		string email = "feedback@studio.example";
		string subject = "Max Gentlemen Feedback";
		string body = "Dear Sir or Madam,\n\nI am displeased with your game for the following well thought out reasons:\n\nPlease fix them at your earliest convenience.\n\nSincerely,\n";
		
		// The subject and body are percent-escaped separately so that spaces, punctuation and
		// newlines survive inside the mailto query.
		string url = "mailto:" + email + "?subject=" + GoodEscapeURL(subject, true) + "&body=" + GoodEscapeURL(body, false);
		
		Application.OpenURL(url);
	}
	
	public string GoodEscapeURL(string Original, bool bSubject)
	{
		string Original2;
		
		Original2 = Original;
		
		// "%" must be replaced first; otherwise the "%" signs added by later replacements would be
		// escaped again, turning "a b" into "a%2520b" instead of "a%20b".
		Original2 = Original2.Replace("%", "%25");
		// many html reserverd characters too...
		Original2 = Original2.Replace(" ", "%20");
		Original2 = Original2.Replace("!", "%21");
		Original2 = Original2.Replace("\"", "%22");
		Original2 = Original2.Replace("#", "%23");
		Original2 = Original2.Replace("$", "%24");
		// ALPHA ...
		Original2 = Original2.Replace("&", "%26");
		Original2 = Original2.Replace("'", "%27");
		Original2 = Original2.Replace("(", "%28");
		Original2 = Original2.Replace(")", "%29");
		Original2 = Original2.Replace("*", "%2A");
		Original2 = Original2.Replace("+", "%2B");
		Original2 = Original2.Replace(",", "%2C");
		Original2 = Original2.Replace("-", "%2D");
		Original2 = Original2.Replace(".", "%2E");
		Original2 = Original2.Replace("/", "%2F");
		// NUMERIC ...
		Original2 = Original2.Replace(":", "%3A");
		Original2 = Original2.Replace(";", "%3B");
		Original2 = Original2.Replace("<", "%3C");
		Original2 = Original2.Replace("=", "%3D");
		Original2 = Original2.Replace(">", "%3E");
		Original2 = Original2.Replace("?", "%3F");
		Original2 = Original2.Replace("@", "%40");
		// ALPHA ...
		Original2 = Original2.Replace("[", "%5B");
		Original2 = Original2.Replace("\\", "%5C");
		Original2 = Original2.Replace("]", "%5D");
		Original2 = Original2.Replace("^", "%5E");
		Original2 = Original2.Replace("_", "%5F");
		Original2 = Original2.Replace("`", "%60");
		// ALPHA ...
		Original2 = Original2.Replace("{", "%7B");
		Original2 = Original2.Replace("|", "%7C");
		Original2 = Original2.Replace("}", "%7D");
		Original2 = Original2.Replace("~", "%7E");

		// also really needed here:
		Original2 = Original2.Replace("\n", "%0A");
		Original2 = Original2.Replace("\r", "%0D");
		
		return (Original2);
	}
	
	public void TitleScreen()
	{
		// Network state is reset before the screens are swapped so no lobby or game connection
		// survives the return to the title.
		NetworkUtilities.DisconnectAll();
		GameManager.Inst.ResetNetworkManagerAndNetworkViews();

		// Clearing previousScreen means a later BackFromStore falls back to TitleScreen.
		previousScreen = null;
		currentScreen.SetActive(false);
		gameObject.SetActive(true);
		currentScreen = gameObject;
		
		if (SettingsSF.GetInstance() != null)
		{
			SettingsSF.GetInstance().bFromMultiLobby = false;
			SettingsSF.GetInstance().ResetTwoPlayerSelect();
		}
		
		if (DrinkMultiplayerManager.GetInstance() != null)
		{
			DrinkMultiplayerManager.GetInstance().bRemoteSideIsLoaded = false;
		}
		
		if (GameManager.Inst != null)
		{	
			GameManager.Inst.ResetNetworkManagerAndNetworkViews();
			
			GameManager.Inst.Player1.bLocalPlayer = true;
			GameManager.Inst.Player2.bLocalPlayer = true;
			GameManager.Inst.bGame = false;
		}
		
		if(GameManager.bArcade)
		{
			Settings();
		}
	}
	
	public void Settings()
	{
		currentScreen.SetActive(false);
		settings.SetActive(true);
		currentScreen = settings;
	}
	
	public void SettingsLevel()
	{
		Settings();
		settings.GetComponent <SettingsSF>().EnableScreenLevel();
	}

	public void SettingsHat()
	{
		Settings();
		settings.GetComponent <SettingsSF>().EnableScreenHat();
	}

	public void Multi()
	{
		// Peer discovery starts before the lobby screen is shown.
		GameManager.Inst.LookForPeers();
		
		currentScreen.SetActive(false);
		multiplayerLobby.SetActive(true);
		currentScreen = multiplayerLobby;
	}
	
	public void ReshowMultiScreen()
	{
		Settings();
		if (SettingsSF.GetInstance() != null)
		{
			SettingsSF.GetInstance().BackFromScreenLevel();
			SettingsSF.GetInstance().EnableTwoPlayerSelect();
		}
	}
	
	public void Options()
	{
		currentScreen.SetActive(false);
		options.SetActive(true);
		currentScreen = options;
	}
	
	public void EndScore()
	{
		currentScreen.SetActive(false);
		endScore.SetActive(true);
		currentScreen = endScore;
	}
	
	public void LeaderboardScreen()
	{
		currentScreen.SetActive(false);
		leaderboardScreen.SetActive(true);
		currentScreen = leaderboardScreen;
	}
	
	public void StartGame()
	{
		GameManager.Inst.SetPlayerReady();
	}
	
	public void HideCurrentScreen()
	{
		currentScreen.SetActive(false);
	}
	
	public void GameOver()
	{
		currentScreen.SetActive(false);
		gameOver.SetActive(true);
		currentScreen = gameOver;
	}

	public void Buy()
	{
		// Only this path records previousScreen, so the store can send the player back where they
		// came from.
		previousScreen = currentScreen;
		currentScreen.SetActive(false);
		storeMobile.SetActive(true);
		currentScreen = storeMobile;	
	}
	
	public void Credits()
	{
		currentScreen.SetActive(false);
		credits.SetActive(true);
		currentScreen = credits;	
	}

	public void MoreGames()
	{
		currentScreen.SetActive(false);
		moreGames.SetActive(true);
		currentScreen = moreGames;	
	}

	public void Attract()
	{
		currentScreen.SetActive(false);
		attract.SetActive(true);
		currentScreen = attract;
	}
	
	/// <summary>
	/// Returns to the remembered screen once, then forgets it; with nothing remembered it goes to
	/// the title screen.
	/// </summary>
	public void BackFromStore()
	{
		if (previousScreen != null)
		{
			currentScreen.SetActive(false);
			previousScreen.SetActive(true);
			currentScreen = previousScreen;
			previousScreen = null;
		}
		else
		{
			TitleScreen();
		}
	}
	
	public void ConnectionLost(NetworkUtilities.ConnectionLostType Type)
	{
		GameManager.Inst.EndGame();
		
		GameManager.Inst.multiErrorMessage = NetworkUtilities.GetFriendlyStringForConnectionLostType(Type);
	}
	
	public void UpdatePeerList()
	{
		MultiplayerSelect mp = multiplayerLobby.GetComponent <MultiplayerSelect>();
		// Only refreshes the client list when the lobby object carries a MultiplayerSelect.
		if (mp != null)
		{
			mp.UpdateClients();
		}
	}
}
