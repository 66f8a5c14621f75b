using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using static PeerFinder;

public class GameManager : MonoBehaviour {

	public static string RuntimeVersionTextFileNameAndPath = "Assets/Resources/version.txt";

	[System.Serializable]
	public class Instructions {
		public GameObject Controls;
		public GameObject ArcadeControls, ArcadeMove, ArcadeDash;
		public GameObject KeyboardControls, KeyboardMove, KeyboardDash;
		public GameObject ControllerControls, ControllerMove, ControllerDash;
		public GameObject TouchControls;
		public GameObject TouchMoveButtons, TouchDashButtons;
		public GameObject TouchMoveCorners, TouchDashCorners;
		public GameObject TouchMoveDrag, TouchDashDrag;
		public GameObject VersusControls;
		public GameObject KeyboardControlsP1, KeyboardMoveP1, KeyboardDashP1;
		public GameObject KeyboardControlsP2, KeyboardMoveP2, KeyboardDashP2;
		public GameObject ControllerControlsP1, ControllerMoveP1, ControllerDashP1;
		public GameObject ControllerControlsP2, ControllerMoveP2, ControllerDashP2;
		public SpriteText controlsGoalText, controlsSubGoalText, controlsReadyP1Text, controlsReadyP2Text;
		public bool controlsP1Ready, controlsP2Ready;
		public GameObject readyScreenButton;
		public void Reset() { // Turn off all instruction sub-objects.
			ArcadeControls.SetActive(false);
			KeyboardControls.SetActive(false);
			ControllerControls.SetActive(false);
			TouchControls.SetActive(false);
			
			VersusControls.SetActive(false);
			KeyboardControlsP1.SetActive(false);
			ControllerControlsP1.SetActive(false);						
			KeyboardControlsP2.SetActive(false);
			ControllerControlsP2.SetActive(false);

			readyScreenButton.SetActive(false);
		}
		public void Display(bool bShowMovement) {
			if( SettingsSF.GetInstance().bFromMultiLobby == true )
			{
				return;
			}

			Controls.SetActive (true);
			Reset ();
			
			// Display control scheme for input device being used.
#if UNITY_IPHONE || UNITY_IPHONE || UNITY_ANDROID || UNITY_BLACKBERRY
				TouchControls.SetActive (true);
				readyScreenButton.SetActive(true);
				TouchMoveButtons.SetActive (false);
				TouchDashButtons.SetActive (false);
				TouchMoveCorners.SetActive (false);
				TouchDashCorners.SetActive (false);
				TouchMoveDrag.SetActive (false);
				TouchDashDrag.SetActive (false);
				
				if (bShowMovement) {
					if (GameManager.Inst.MoveMode == eMoveType.Buttons) {
						TouchMoveButtons.SetActive (true);
						TouchDashButtons.SetActive (true);
					} else if (GameManager.Inst.MoveMode == eMoveType.Corners) {
						TouchMoveCorners.SetActive (true);
						TouchDashCorners.SetActive (true);
					} else if (GameManager.Inst.MoveMode == eMoveType.Drag) {
						TouchMoveDrag.SetActive (true);
						TouchDashDrag.SetActive (true);
					}
				}
				
				controlsReadyP1Text.gameObject.SetActive(false);
				controlsReadyP2Text.gameObject.SetActive(false);
				controlsP1Ready = false;
				controlsP2Ready = false;				
#else
			if (GameManager.Inst.iCade) {
				ArcadeControls.SetActive (true);
				if (bShowMovement) {
					ArcadeMove.SetActive (true);
				}
				ArcadeDash.SetActive (true);
			} else if (GameManager.Inst.bController) {
				if (GameManager.Inst.numPlayers == 1) {
					ControllerControls.SetActive (true);
					if (bShowMovement) {
						ControllerMove.SetActive (true);
					}
					ControllerDash.SetActive (true);
				} else {
					ControllerControlsP1.SetActive (true);
					ControllerMoveP1.SetActive (bShowMovement);
					ControllerDashP1.SetActive (true);
					
					ControllerControlsP2.SetActive (true);
					ControllerMoveP2.SetActive (bShowMovement);
					ControllerDashP2.SetActive (true);
				}
			} else {
				if (GameManager.Inst.numPlayers == 1) {
					KeyboardControls.SetActive (true);
					if (bShowMovement) {
						KeyboardMove.SetActive (true);
					}
					KeyboardDash.SetActive (true);
				} else {
					KeyboardControlsP1.SetActive (true);
					KeyboardMoveP1.SetActive (bShowMovement);
					KeyboardDashP1.SetActive (true);
					
					KeyboardControlsP2.SetActive (true);
					KeyboardMoveP2.SetActive (bShowMovement);
					KeyboardDashP2.SetActive (true);
				}
			}
			
#endif
				controlsSubGoalText.gameObject.SetActive(false);
				if (GameManager.Inst.gameMode != eGameMode.Score) {
					controlsGoalText.Text = "GOAL: MOST HATS";
					if (!GameManager.Inst.bFancyLevel) {
						controlsSubGoalText.gameObject.SetActive (true);
					}
				} else {
					if (bShowMovement) {
						controlsGoalText.Text = "GOAL: DRINK & STACK HATS";
					} else {
						controlsGoalText.Text = "GOAL: STACK HATS";
					}
				}
		}
		public bool ReadyUp() {
			if(SettingsSF.GetInstance().bFromMultiLobby == true)
			{
				return true;
			}

			controlsReadyP1Text.gameObject.SetActive(true);
			
			if(GameManager.Inst.gameMode == eGameMode.Versus) {
				controlsReadyP2Text.gameObject.SetActive(true);
				
				if(!controlsP1Ready) {
					controlsReadyP1Text.Text = "P1 NOT READY";
				}
				if(!controlsP2Ready) {
					controlsReadyP2Text.Text = "P2 NOT READY";
				}
			} else {
				controlsReadyP1Text.Text = "READY?";
			}
			
			if(GameManager.Inst.gameMode != eGameMode.Versus) {
				if(InputManager.GetInstance().P1A() || InputManager.GetInstance().P1Shift() ) {
					controlsP1Ready = true;
					AudioManager.Instance.Play("UI Confirm");
				}
				return controlsP1Ready;
			} else {
				if (GameManager.Inst.gameMode == eGameMode.Versus){
					if(InputManager.GetInstance().P1A() || InputManager.GetInstance().P1Shift() ) {
						controlsReadyP1Text.Text = "P1 READY";
						controlsP1Ready = true;
						AudioManager.Instance.Play("UI Confirm");
					}
					
					if(InputManager.GetInstance().P2A() || InputManager.GetInstance().P2Shift()) {
						controlsReadyP2Text.Text = "P2 READY";
						controlsP2Ready = true;
						AudioManager.Instance.Play("UI Confirm");
					}
				}
				if(controlsP1Ready && controlsP2Ready) {
					return true;
				}
			}
			return false;
		}
		public void Hide() {
			Controls.SetActive(false);
		}
	}	

	static GameManager instance;
	public static GameManager Inst { get { return instance; } }
	public static bool bArcade;

	public GameObject MultiplayerManagerPrefab = null;

	public Camera UICamera;
	public GameObject wholeButtons;
	public CircleCutout cutout;
	public Instructions instructions;
	public HatInfo currentHatInfo;
	public int currentHatGameStartProgress, collectedHatsThisGame;
	public List<HatInfo> collectedHats;

	// Game State
	public bool bGame;
	public eGameMode gameMode; 
	public bool bFancyLevel;
	public eLevel level;
	public Gentlemen Player1, Player2;
	float gentY;
	public int P1Score, P2Score;
	public int P1Hats, P2Hats;
	public SpriteText[] P1ScoreText;
	public SpriteText[] P2ScoreText;
	public SpriteText[] HighScoreText;
	bool bHighScored;
	public GameObject P1LifeHats, P2LifeHats;
	public GameObject[] P1Life;
	public int P1Lives;
	public SpriteText[] Timer;
	public float gameSeconds;
	float gameRunningTime;
	bool bLoseTransition;
	public int numPlayers = 1, multiWins, multiLosses;
	public string multiErrorMessage;
	public List<string> endMessages;
	public GameObject pauseScreen, pauseButton;
	
	// Settings
	public float spawnBound { get { return (float)Screen.width / (float)Screen.height * Camera.main.orthographicSize; } }
	public float spawnBoundTickDistance = 33.75f;
	public GameObject leftBounds, rightBounds, leftFighters, rightFighters;
	int spawnBreak;
	public float MusicVolume = 0.5f, SFXVolume = 0.5f;

	public float HatSize { get { return 45f * currentHatInfo.hatScale; } }
	public float HatAngle { get { return currentHatInfo.hatAngle; } }
	bool _bController = false;
	public bool bController { get { return bArcade ? true : _bController; } set { _bController = value; } }
	public bool PreciseHatSelection = true;
	public float DragSensitivity = 43f;
	public float ButtonSize = 1.5f;
	
	// SPAWN LEVEL OBJECTS
	public GameObject beer;
	public Bartender bartender;	
	public GameObject bottle, dart, talkyBubble, boomerang;
	public GameObject bird, waveBird, hawk;
	public GameObject carriagePrefab, luggagePrefab, luggageHat;
	public float lHatYOffset;
	public GameObject skyHatPrefab;
	
	// ACTIVE OBJECT LISTS
	public List<ThrownItem> queuedItemsPrimary, activeItemsPrimary;
	public List<ThrownItem> queuedItemsSecondary, activeItemsSecondary;
	public List<ThrownItem> queuedItemsThird, activeItemsThird;
	public List<TalkyBubble> queuedTalky, activeTalky;
	public List<Carriage> queuedCarriage, activeCarriage;
	public List<GameObject> queuedLuggage, activeLuggage;
	public List<GameObject> queuedLuggageHat, activeLuggageHat;
	public List<SkyHat> queuedSkyHat, activeSkyHat;
	
	// TimeDelay Settings
	public float beerSpawnDelay = 6f, simpleHatSpawnDelay = 15f;
	float beerSpawnRandom, lastSimpleSpawn, lastBeerSpawn;
	bool bHasTriedToSpawnACarriageOnce = false;
	bool bP1Hat;
	public bool bSimpleSwapDelay; // Used for score mode.
	
	// SUB CLASSES
	[System.Serializable]
	public class Difficulty {
		public float thrownItemSpawnDelay;
		public float reduceDelayBy;
		public float spawnDelay, lastThrownItemSpawn;
		public Vector2 secondItemScoreRange, thirdItemScoreRange;
		public float secondItemMaxSpawnChance, thirdItemMaxSpawnChance;
		public float secondItemCurrentSpawnChance, thirdItemCurrentSpawnChance;
		public int nextSpawnItem;
		public Vector2 SecondRange { get { return secondItemScoreRange / GameManager.Inst.numPlayers;} }
		public Vector2 ThirdRange { get { return thirdItemScoreRange / GameManager.Inst.numPlayers;} }
		public void NewSpawnDelay(GameManager gm) {
			lastThrownItemSpawn = GameTime;
			switch(nextSpawnItem) {
			default: break;
			case 2: lastThrownItemSpawn += 2; break;
			case 3: lastThrownItemSpawn += 1f; break;
			}
			spawnDelay = Mathf.Max(1f, thrownItemSpawnDelay - ((float)gm.HatNum() / gm.Player1.maxFancyHats * reduceDelayBy));
			
			float best = (float)gm.BestScore();
			if(best > SecondRange.x) { 
				if(nextSpawnItem == 2) { secondItemCurrentSpawnChance = 0f; }
				else if(secondItemCurrentSpawnChance == 0f) { 
					secondItemCurrentSpawnChance = Mathf.Clamp01(gm.BestScore () / SecondRange.y) * secondItemMaxSpawnChance; 
				}
				else { 
					secondItemCurrentSpawnChance = Mathf.Max(
						(secondItemCurrentSpawnChance * 1.2f), 
						(Mathf.Clamp01(gm.BestScore () / SecondRange.y) * secondItemMaxSpawnChance)
					);
				}
			} else { secondItemCurrentSpawnChance = 0f; }
			if(gm.BestScore () > ThirdRange.x) {
				if(nextSpawnItem == 3) { thirdItemCurrentSpawnChance = 0f; }
				else if(thirdItemCurrentSpawnChance == 0f) { 
					thirdItemCurrentSpawnChance = Mathf.Clamp01(gm.BestScore () / ThirdRange.y) * thirdItemMaxSpawnChance;
				}
				else { 
					thirdItemCurrentSpawnChance = Mathf.Max(
						(thirdItemCurrentSpawnChance * 1.2f), 
						(Mathf.Clamp01(gm.BestScore () / ThirdRange.y) * thirdItemMaxSpawnChance)
					);
				}
			} else { thirdItemCurrentSpawnChance = 0f; }
			float decider = UnityEngine.Random.value;
			if( decider <= secondItemCurrentSpawnChance && GameManager.Inst.activeItemsSecondary.Count < 2) {
				if(GameManager.Inst.activeItemsSecondary.Count == 1) {
					// Favor other hat depending on height.
					if(UnityEngine.Random.value > 0.3f) {
						nextSpawnItem = 1;
					} else {
						nextSpawnItem = 2;
					}
				} else {
					nextSpawnItem = 2;
				}
			} else if(decider <= (secondItemCurrentSpawnChance + thirdItemCurrentSpawnChance) && GameManager.Inst.activeItemsThird.Count < 2) {
				if(GameManager.Inst.activeItemsThird.Count == 1) {
					// Favor other hat depending on height.
					if(UnityEngine.Random.value > 0.3f) {
						nextSpawnItem = 1;
					} else {
						nextSpawnItem = 3;
					}
				} else {
					nextSpawnItem = 3;
				}
			} else {
				nextSpawnItem = 1;
			}
			
		}
	}
	public Difficulty difficulty;
	
	// Special DLC - "Pickups" : score bonuses for catching items like beers and bottles
	public bool bUsePickups;
	public GameObject pickupPrefab;
	public List<Pickup> queuedPickup;
	public List<Pickup> activePickups;
	public float pickupSpawnDelay;
	public float lastPickupSpawn, pickupSpawnRandom;
	
	// singleplayer - Measure time passage to compute score per second.
	public float scoreDelay, lastScoreTime;
	
	// Misc.
	public AudioSource sfxSource;
	public Title title;
	public Tutorial tutorialScreen;
	public GameObject gameOver;
	public Texture drunkTexture;
	public Material drunkMaterial;
	public GameObject maxHatsMessagePrefab;
	public GameObject highScoreMessagePrefab;	
	public GameObject startMessagePrefab;	

	// Environments
	public GameObject[] envLevels;
	public GameObject fancyEnv;
	
	// Screen
	public Vector2 ScreenSize;
	public Vector2 lastScreenSize;
	public eMoveType MoveMode;	
	public float scale, scaledWidth, scaledHeight, designedScreenWidth, widthScale;
	
	// Settings / Save
	public bool iCade;
	public int Age;
	private int _earningHat = -1;
	public int earningHat { get { if(HatCollection.Instance == null) return _earningHat;
			return ( (HatCollection.Instance.AllEarned() == true ) ? -1 : _earningHat ); } set { _earningHat = value; } }
	public int lastCharacter;
	public int lastLevel;
	public int lastMode;
	public int lastHat;
	public bool playedOnce, playedTwice, rated, hatEarnMsg;
	public int[] levelHighscore;
	public string[] levelChallenges;

	public string[] HighNamesSimple, HighScoresSimple;
	public string[] HighNamesFancy, HighScoresFancy;

	// "Please Support Us" IAP's
	public bool bIsLocalTheDecider = true; // The side that sends out messages about level changes, etc
	public bool plzSupportUs_KickstarterBacker = false;
	public bool plzSupportUs_GentsPack = false;
	public bool plzSupportUs_Clements = false, plzSupportUs_Gunn = false, plzSupportUs_Penny = false;
	public bool plzSupportUs_GentsHats = false;
	public bool plzSupportUs_CannonLevel = false;
	public bool plzSupportUs_AnimalPack = false;
	public bool plzSupportUs_Rami = false, plzSupportUs_Octodad = false, plzSupportUs_Watson = false;
	public bool plzSupportUs_AnimalHats = false;
	public bool plzSupportUs_PicnicLevel = false;
	public bool plzSupportUs_KingPack = false;
	public bool plzSupportUs_Dave = false, plzSupportUs_Alex = false, plzSupportUs_Ben = false, plzSupportUs_Jason = false, plzSupportUs_Ron = false;
	public bool plzSupportUs_KingHats = false;

	public int LastCarriageID;
	public Dictionary<int, Dictionary<int, UnityEngine.Vector3>> CarriageIDToLuggagePosition = new Dictionary<int, Dictionary<int, Vector3>>();
	public void CacheLuggagePos(int CarriageID, int LuggageIndex, UnityEngine.Vector3 LuggagePosition) {
		if( !CarriageIDToLuggagePosition.ContainsKey(CarriageID) ) {
			CarriageIDToLuggagePosition[ CarriageID ] = new Dictionary<int, Vector3>();
		}

		CarriageIDToLuggagePosition[ CarriageID ][ LuggageIndex ] = LuggagePosition;
	}


	public Vector2 OriginalResolution = Vector2.zero;

	// Awake creates a static reference to our GameManager object, which all other classes can access freely.
	void Awake() {
		instance = this;
		
		GameTime = 0;

		// Initialize IAP soon as possible
		IAPManager.Init();

		levelHighscore = new int[6];
		levelChallenges = new string[] {
			"0000","0000","0000","0000","0000","0000"
		};
		StartCoroutine(LoadSettings());
		SetScreenInfo();
		endMessages = new List<string>();
	}
	void Start() {
		AudioManager.Instance.SetMusicVolume(1f);
		AudioManager.Instance.PlayMusic("Menu");
		
		currentHatInfo = HatCollection.Instance.hatInfo[0];
		
		pauseButton.SetActive(false);
		P1ScoreText[0].gameObject.SetActive(false);
		P2ScoreText[0].gameObject.SetActive(false);
		HighScoreText[0].gameObject.SetActive(false);
		
		if(earningHat == -1 && !HatCollection.Instance.AllEarned()) { 
			HatCollection.Instance.FindNextUnavailable(0); 
		}
		
		gentY = Player1.transform.localPosition.y;
	}
	public void SaveSettings() {

		
		PlayerPrefs.SetInt("Settings",1);
		PlayerPrefs.SetFloat("Music",MusicVolume);
		PlayerPrefs.SetFloat("SFX",SFXVolume);
		PlayerPrefs.SetInt("Movement",(int)MoveMode);
		PlayerPrefs.SetInt("PreciseHat",(PreciseHatSelection == true) ? 1 : 0);
		PlayerPrefs.SetFloat("Drag",DragSensitivity);
		PlayerPrefs.SetFloat("Size",ButtonSize);
		PlayerPrefs.SetInt("iCade",(iCade == true) ? 1 : 0);
		PlayerPrefs.SetInt("Age",Age);
		PlayerPrefs.SetInt("Controller",(bController == true) ? 1 : 0);
		PlayerPrefs.SetInt("LastCharacter",lastCharacter);
		PlayerPrefs.SetInt("LastLevel",lastLevel);
		PlayerPrefs.SetInt("LastMode",lastMode);
		PlayerPrefs.SetInt("LastHat",lastHat);
		PlayerPrefs.SetInt("EarningHat",earningHat);
		PlayerPrefs.SetInt("PlayedOnce",(playedOnce == true) ? 1 : 0);
		PlayerPrefs.SetInt("PlayedTwice",(playedTwice == true) ? 1 : 0);
		PlayerPrefs.SetInt("Rated",(rated == true) ? 1 : 0);
		PlayerPrefs.SetInt("HatEarnMsg",(hatEarnMsg == true) ? 1 : 0);
		PlayerPrefs.SetInt("Level1Highscore",levelHighscore[0]);
		PlayerPrefs.SetInt("Level2Highscore",levelHighscore[1]);
		PlayerPrefs.SetInt("Level3Highscore",levelHighscore[2]);
		PlayerPrefs.SetInt("Level4Highscore",levelHighscore[3]);
		PlayerPrefs.SetInt("Level5Highscore",levelHighscore[4]);
		PlayerPrefs.SetInt("Level6Highscore",levelHighscore[5]);
		PlayerPrefs.SetString("Level1Challenges",levelChallenges[0]);
		PlayerPrefs.SetString("Level2Challenges",levelChallenges[1]);
		PlayerPrefs.SetString("Level3Challenges",levelChallenges[2]);
		PlayerPrefs.SetString("Level4Challenges",levelChallenges[3]);
		PlayerPrefs.SetString("Level5Challenges",levelChallenges[4]);
		PlayerPrefs.SetString("Level6Challenges",levelChallenges[5]);

		// IAP's
		PlayerPrefs.SetInt("PleaseSupportUs0", (plzSupportUs_KickstarterBacker == true) ? 1 : 0);
		PlayerPrefs.SetInt("PleaseSupportUsEverything", 0); // Will clear the value if it was there before

		PlayerPrefs.SetInt("PleaseSupportUsA0", (plzSupportUs_GentsPack == true) ? 1 : 0);
		PlayerPrefs.SetInt("PleaseSupportUsA1", (plzSupportUs_Clements == true) ? 1 : 0);
		PlayerPrefs.SetInt("PleaseSupportUsA2", (plzSupportUs_Gunn == true) ? 1 : 0);
		PlayerPrefs.SetInt("PleaseSupportUsA3", (plzSupportUs_Penny == true) ? 1 : 0);
		PlayerPrefs.SetInt("PleaseSupportUsA4", (plzSupportUs_GentsHats == true) ? 1 : 0);
		PlayerPrefs.SetInt("PleaseSupportUsA5", (plzSupportUs_CannonLevel == true) ? 1 : 0);

		PlayerPrefs.SetInt("PleaseSupportUsB0", (plzSupportUs_AnimalPack == true) ? 1 : 0);
		PlayerPrefs.SetInt("PleaseSupportUsB1", (plzSupportUs_Rami == true) ? 1 : 0);
		PlayerPrefs.SetInt("PleaseSupportUsB2", (plzSupportUs_Octodad == true) ? 1 : 0);
		PlayerPrefs.SetInt("PleaseSupportUsB3", (plzSupportUs_Watson == true) ? 1 : 0);
		PlayerPrefs.SetInt("PleaseSupportUsB4", (plzSupportUs_AnimalHats == true) ? 1 : 0);
		PlayerPrefs.SetInt("PleaseSupportUsB5", (plzSupportUs_PicnicLevel == true) ? 1 : 0);

		PlayerPrefs.SetInt("PleaseSupportUsC0", (plzSupportUs_KingPack == true) ? 1 : 0);
		PlayerPrefs.SetInt("PleaseSupportUsC1", (plzSupportUs_Dave == true) ? 1 : 0);
		PlayerPrefs.SetInt("PleaseSupportUsC2", (plzSupportUs_Alex == true) ? 1 : 0);
		PlayerPrefs.SetInt("PleaseSupportUsC3", (plzSupportUs_Ben == true) ? 1 : 0);
		PlayerPrefs.SetInt("PleaseSupportUsC4", (plzSupportUs_Jason == true) ? 1 : 0);
		PlayerPrefs.SetInt("PleaseSupportUsC5", (plzSupportUs_Ron == true) ? 1 : 0);
		PlayerPrefs.SetInt("PleaseSupportUsC6", (plzSupportUs_KingHats == true) ? 1 : 0);
		

		PlayerPrefs.Save();		
		SaveHats();
	}
	public void SaveHats() {
		if (HatCollection.Instance != null) {
			int i=0;
			foreach(HatInfo hi in HatCollection.Instance.hatInfo) {
				PlayerPrefs.SetInt("Hat"+i,hi.hatProgress);
				i++;
			}
			PlayerPrefs.Save();
		}
	}
	
	public void SaveController() {
		PlayerPrefs.SetInt("Controller",(bController == true) ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	public IEnumerator LoadSettings() {
#if UNITY_FLASH
		PlayerPrefs.SetInt("Settings",1);
#endif		
		if(!PlayerPrefs.HasKey("Settings")) {
			SaveSettings();
			SaveHats();
		}
		MusicVolume = PlayerPrefs.GetFloat("Music");
		SFXVolume = PlayerPrefs.GetFloat("SFX");
		sfxSource.volume = SFXVolume;
		MoveMode = (eMoveType)PlayerPrefs.GetInt("Movement");
		PreciseHatSelection = PlayerPrefs.GetInt("PreciseHat") == 1 ? true : false;
		DragSensitivity = PlayerPrefs.GetFloat("Drag");
		ButtonSize = PlayerPrefs.GetFloat("Size");
		iCade = (PlayerPrefs.GetInt("iCade") == 1) ? true : false;
		iCadeManager.UseiCadeControls(iCade);
		Age = PlayerPrefs.GetInt("Age");
		bController = (PlayerPrefs.GetInt("Controller") == 1) ? true : false;
		lastCharacter = PlayerPrefs.GetInt("LastCharacter");
		lastLevel = PlayerPrefs.GetInt("LastLevel");
		lastMode = PlayerPrefs.GetInt("LastMode");
		lastHat = PlayerPrefs.GetInt("LastHat");
		earningHat = PlayerPrefs.GetInt("EarningHat");
		playedOnce = (PlayerPrefs.GetInt("PlayedOnce") == 1) ? true : false;
		playedTwice = (PlayerPrefs.GetInt("PlayedTwice") == 1) ? true : false;
		rated = (PlayerPrefs.GetInt("Rated") == 1) ? true : false;
		hatEarnMsg = (PlayerPrefs.GetInt("HatEarnMsg") == 1) ? true : false;
		levelHighscore[0] = PlayerPrefs.GetInt("Level1Highscore");
		levelHighscore[1] = PlayerPrefs.GetInt("Level2Highscore");
		levelHighscore[2] = PlayerPrefs.GetInt("Level3Highscore");
		levelHighscore[3] = PlayerPrefs.GetInt("Level4Highscore");
		levelHighscore[4] = PlayerPrefs.GetInt("Level5Highscore");
		levelHighscore[5] = PlayerPrefs.GetInt("Level6Highscore");
		levelChallenges[0] = PlayerPrefs.GetString("Level1Challenges");
		levelChallenges[1] = PlayerPrefs.GetString("Level2Challenges");
		levelChallenges[2] = PlayerPrefs.GetString("Level3Challenges");
		levelChallenges[3] = PlayerPrefs.GetString("Level4Challenges");
		levelChallenges[4] = PlayerPrefs.GetString("Level5Challenges");
		levelChallenges[5] = PlayerPrefs.GetString("Level6Challenges");

		// IAP's
		plzSupportUs_KickstarterBacker = (PlayerPrefs.GetInt("PleaseSupportUs0") == 1) ? true : false;
		plzSupportUs_GentsPack = (PlayerPrefs.GetInt("PleaseSupportUsA0") == 1) ? true : false;
		plzSupportUs_Clements = (PlayerPrefs.GetInt("PleaseSupportUsA1") == 1) ? true : false;
		plzSupportUs_Gunn = (PlayerPrefs.GetInt("PleaseSupportUsA2") == 1) ? true : false;
		plzSupportUs_Penny = (PlayerPrefs.GetInt("PleaseSupportUsA3") == 1) ? true : false;
		plzSupportUs_GentsHats = (PlayerPrefs.GetInt("PleaseSupportUsA4") == 1) ? true : false;
		plzSupportUs_CannonLevel = (PlayerPrefs.GetInt("PleaseSupportUsA5") == 1) ? true : false;
		plzSupportUs_AnimalPack = (PlayerPrefs.GetInt("PleaseSupportUsB0") == 1) ? true : false;
		plzSupportUs_Rami = (PlayerPrefs.GetInt("PleaseSupportUsB1") == 1) ? true : false;
		plzSupportUs_Octodad = (PlayerPrefs.GetInt("PleaseSupportUsB2") == 1) ? true : false;
		plzSupportUs_Watson = (PlayerPrefs.GetInt("PleaseSupportUsB3") == 1) ? true : false;
		plzSupportUs_AnimalHats = (PlayerPrefs.GetInt("PleaseSupportUsB4") == 1) ? true : false;
		plzSupportUs_PicnicLevel = (PlayerPrefs.GetInt("PleaseSupportUsB5") == 1) ? true : false;
		plzSupportUs_KingPack = (PlayerPrefs.GetInt("PleaseSupportUsC0") == 1) ? true : false;
		plzSupportUs_Dave = (PlayerPrefs.GetInt("PleaseSupportUsC1") == 1) ? true : false;
		plzSupportUs_Alex = (PlayerPrefs.GetInt("PleaseSupportUsC2") == 1) ? true : false;
		plzSupportUs_Ben = (PlayerPrefs.GetInt("PleaseSupportUsC3") == 1) ? true : false;
		plzSupportUs_Jason = (PlayerPrefs.GetInt("PleaseSupportUsC4") == 1) ? true : false;
		plzSupportUs_Ron = (PlayerPrefs.GetInt("PleaseSupportUsC5") == 1) ? true : false;
		plzSupportUs_KingHats = (PlayerPrefs.GetInt("PleaseSupportUsC6") == 1) ? true : false;

#if USING_STEAMWORKS
		if( Steamworks.bUsingSteam == true && PlayerPrefs.HasKey("Name") == false)
		{
			PlayerPrefs.SetString("Name", Steamworks.GetPlayerName() );
			PlayerPrefs.Save();
		}
#endif

		NetworkUtilities.CachedName = PlayerPrefs.GetString("Name");

		yield return null;
		if (HatCollection.Instance != null) {
			int index = 0;
			foreach(HatInfo hi in HatCollection.Instance.hatInfo) {
				hi.hatProgress = PlayerPrefs.GetInt("Hat"+index);
				index++;
			}
		}
	}
	public void SetScreenInfo() {
		scale = 1080f / Screen.height;
		scaledWidth = Screen.width * scale;
		scaledHeight = Screen.height * scale;
		designedScreenWidth = (scaledHeight / 3f) * 4f;
		widthScale = scaledWidth / designedScreenWidth;
		
		ScreenSize = new Vector3(Screen.width *  ( Camera.main.orthographicSize*2 / Screen.height ), Camera.main.orthographicSize*2 );
		lastScreenSize = ScreenSize;
	}
	
	// THIS IS THE LOSE TRANSITION
	void FixedUpdate() {
		if(bLoseTransition) {
			Time.timeScale = Mathf.Max(0,Time.timeScale - 0.02f);
			Time.fixedDeltaTime = 0.02f * Time.timeScale;
			AudioManager.Instance.musicSource.pitch = Time.timeScale;
			GetComponent<GrayscaleEffect>().effectAmount = 1f - Time.timeScale;
		} else {
			// THIS IS TO MANAGE THE TIMER, INDEPENDENT OF TIME.TIMESCALE.
			if(bGame && gameMode != eGameMode.Score) {
				gameRunningTime += Time.fixedDeltaTime;
				
				Timer[0].Text = GetTimerText(gameSeconds - gameRunningTime);
				Timer[1].Text = Timer[0].Text;
				Timer[2].Text = Timer[0].Text;
				Timer[3].Text = Timer[0].Text;
				Timer[4].Text = Timer[0].Text;
				
				if(gameRunningTime+10.5f >= gameSeconds &&  Timer[0].gameObject.GetComponent<iTween>() == null) {
					AudioManager.Instance.Play("Timer");

					iTween.ScaleTo(Timer[0].gameObject,iTween.Hash("scale",2f * Vector3.one,"time",0.5f,"looptype",iTween.LoopType.pingPong));
					iTween.MoveTo(Timer[0].gameObject,iTween.Hash("y", -350f, "time" , 0.5f,"looptype",iTween.LoopType.pingPong,"easetype",iTween.EaseType.easeOutCubic,"islocal",true));
				}
				if(gameRunningTime >= gameSeconds) {
					Timer[0].Text = "0:00";
					Timer[1].Text = Timer[0].Text;
					Timer[2].Text = Timer[0].Text;
					Timer[3].Text = Timer[0].Text;
					Timer[4].Text = Timer[0].Text;
					
					bLoseTransition = true;
					AudioManager.Instance.FadeMusic(0f, 2f);
					StartCoroutine(LoseTransition());
				}
			}
		}
	}
	
	public static float GameTime; // MANUAL Game Timer. Independent of Time.timeScale.

	public float[] LastUpdateTime;
	public bool bResetUpdateTime;
	public bool bWasOverlayVisible;
	public bool bQueuedWaitOnKeyRelease;

	// Ticked by Unity game loop.
	void Update() {
		// Manual Game Timer
		if(bGame && !pauseScreen.activeSelf) {
			GameTime += Time.deltaTime;
		}
		
		// Deal with rotations and stuff on mobile devices, screen size change events, etc
		if( Input.deviceOrientation == DeviceOrientation.FaceUp || Input.deviceOrientation == DeviceOrientation.FaceDown || Input.deviceOrientation == DeviceOrientation.Unknown ) {
			// Flat or unknown: keep the current orientation
			
		} else if( Input.deviceOrientation == DeviceOrientation.LandscapeLeft ) {
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		} else {
			Screen.orientation = ScreenOrientation.LandscapeRight;
		}

		// We need to track resolution change events in editor, unity player, mobile devices, and such
		// first, setup the original resolution per platform / environment, as of first update (for now)
		if( OriginalResolution.x + OriginalResolution.y == 0 ) {

			OriginalResolution.x = Screen.currentResolution.width;
			OriginalResolution.y = Screen.currentResolution.height;

		}

		if( LastUpdateTime == null || LastUpdateTime.Length == 0 || bResetUpdateTime == true ) {
			List<float> tmpList = new List<float>();
			for( int i = 0; i < 200; ++i ) {
				tmpList.Add( 0 );
			}

			LastUpdateTime = tmpList.ToArray();
			bResetUpdateTime = false;
		}

		// Game time between frames
		float TotalUpdateTime = 0;
		bool bDoCheckAgain = false;
		for( int i = 0; i < LastUpdateTime.Length; i++ ) {
			if( LastUpdateTime[i] == 0 ) {
				bDoCheckAgain = true;
			}

			TotalUpdateTime += LastUpdateTime[i];

			if( i < ( LastUpdateTime.Length - 1 ) ) {
				LastUpdateTime[i] = LastUpdateTime[i + 1];
			}
		}
		LastUpdateTime[LastUpdateTime.Length - 1] = Time.deltaTime;


		// first if we're running slow, scale down res to try to get better framerate
		if( bDoCheckAgain == false && ( TotalUpdateTime / LastUpdateTime.Length > 0.05f ) ) {
			Resolution[] AvailableResolutions = Screen.resolutions;
			int resIndex = -1;
			foreach( Resolution res in AvailableResolutions ) {
				Debug.Log( "Current res to test is " + res.width + "x" + res.height );
				if( res.width == Screen.currentResolution.width ) {
					if( res.height == Screen.currentResolution.height ) {
						break;
					}
				}

				resIndex++;
			}

			if( resIndex == -1 ) {
				resIndex = 0;
			}

			Vector2 tmpResolution = new Vector2( 0f, 0f );
			Debug.Log( "Resolutions length is " + AvailableResolutions.Length );
			if( AvailableResolutions.Length < 2 ) {

				Debug.Log( "Current res is " + Screen.currentResolution.width + "x" + Screen.currentResolution.height );
				tmpResolution.x = Screen.currentResolution.width * 0.5f;
				tmpResolution.y = Screen.currentResolution.height * 0.5f;

			} else {

				tmpResolution.x = AvailableResolutions[resIndex].width;
				tmpResolution.y = AvailableResolutions[resIndex].height;

			}

			if( tmpResolution.x < ( OriginalResolution.x * 0.33f ) || tmpResolution.y < ( OriginalResolution.y * 0.33f ) ) {

				Debug.Log( "This device can't play the game at a decent frame rate.  We are already down to 1/4 of the screen size and it's still not able to keep up." );

			} else {

				Debug.Log( "We are running really slow so let's try dropping the screen resolution.  New resolution is " + tmpResolution.x + "x" + tmpResolution.y );
				Screen.SetResolution( (int)tmpResolution.x, (int)tmpResolution.y, true );

			}

			bResetUpdateTime = true;

		}  else if( bDoCheckAgain == false && ( TotalUpdateTime / LastUpdateTime.Length < ( 1f / 60f ) ) ) {
			// else if we're running really fast, let's scale up res if possible to true-up graphics

			Resolution[] AvailableResolutions = Screen.resolutions;
			int resIndex = AvailableResolutions.Length;
			for( int i = AvailableResolutions.Length - 1; i >= 0; i-- ) {
				Resolution res = AvailableResolutions[i];

				if( res.width == Screen.currentResolution.width ) {
					if( res.height == Screen.currentResolution.height ) {
						break;
					}
				}

				resIndex--;
			}

			if( resIndex == AvailableResolutions.Length ) {
				resIndex = AvailableResolutions.Length - 1;
			}

			Vector2 tmpResolution = new Vector2( 0f, 0f );
			if( AvailableResolutions.Length < 2 ) {

				// There's only this available option, so let's try again!
				tmpResolution.x = Screen.currentResolution.width * 2f;
				tmpResolution.y = Screen.currentResolution.height * 2f;

			} else {

				tmpResolution.x = AvailableResolutions[resIndex].width;
				tmpResolution.y = AvailableResolutions[resIndex].height;

			}

			if( tmpResolution.x > OriginalResolution.x || tmpResolution.y > OriginalResolution.y ) {
				// back off, we've hit max resolution for the device!
			} else {
				Debug.Log( "We are running really fast so let's try increasing the screen resolution.  New resolution is " + tmpResolution.x + "x" + tmpResolution.y );
				Screen.SetResolution( (int)tmpResolution.x, (int)tmpResolution.y, true );

				bResetUpdateTime = true;
			}
		}

#if USING_STEAMWORKS
		if( Steamworks.bUsingSteam == true ) {
			// Start polling
			Steamworks.PollForUpdates();
		}
#endif
		InputManager.GetInstance().Update ();

		// Any time that we just closed the overlay...let's trigger IAP restore.  If user bought something just now, then we should see it kick in.
		if( bWasOverlayVisible == true && Steamworks.bOverlayIsVisible == false ) {
			IAPManager.RestorePurchases();
		}

		bWasOverlayVisible = Steamworks.bOverlayIsVisible;

		if(Input.GetKeyDown(KeyCode.M)) {
			bArcade = !bArcade;
			if( bArcade == true )
			{
				title.Settings();
			}
			else
			{
				title.TitleScreen();
			}
			
			Debug.Log("Arcade Mode "+((bArcade)?"On":"Off"));
		}
		if(Debug.isDebugBuild && Input.GetKeyDown(KeyCode.Alpha0)) {
			Leaderboards.ClearHighScores();
			PlayerPrefs.Save();
		}
		if(Input.GetKeyDown(KeyCode.Slash)) {
			Application.LoadLevel("Bar");
		}
		if( Debug.isDebugBuild == true ) {
			if(Input.GetKeyDown(KeyCode.Alpha0)) {
				PlayerPrefs.SetInt("Hat" + earningHat,0);
				HatCollection.Instance.FindHat((eHat)earningHat).hatProgress = 0;
				PlayerPrefs.DeleteKey("Name");
				PlayerPrefs.Save();
				Debug.Log("Clearing High Scores & Hat Progress");
			}
			if(Input.GetKeyDown(KeyCode.E)) {
				if( plzSupportUs_GentsPack == true ) {
					plzSupportUs_GentsPack = false;
					plzSupportUs_AnimalPack = false;
					plzSupportUs_KingPack = false;
					SaveSettings();
					Debug.Log("Clearing Purchases");
				} else {
					plzSupportUs_GentsPack = true;
					plzSupportUs_AnimalPack = true;
					plzSupportUs_KingPack = true;
					SaveSettings();
					Debug.Log("Giving all DLC");
				}

			}
			if(Input.GetKeyDown(KeyCode.G)) {
				bGodMode = !bGodMode;
				Debug.Log("God Mode "+((bGodMode)?"On":"Off"));
			}

			if(Input.GetKeyDown(KeyCode.Alpha1)) {
				bFancyLevel = false;
				P1Score = UnityEngine.Random.Range(50,100);
				title.LeaderboardScreen();
				Debug.Log ("Random Score for Simple Mode");
			}
			if(Input.GetKeyDown(KeyCode.Alpha2)) {
				bFancyLevel = true;
				P1Score = UnityEngine.Random.Range(50,100);
				title.LeaderboardScreen();
				Debug.Log ("Random Score for Fancy Mode");
			}
			if(Input.GetKeyDown(KeyCode.Alpha3)) {
				HatCollection.Instance.Increment(5);
				PlayerPrefs.SetInt("Hat"+earningHat, HatCollection.Instance.FindHat((eHat)earningHat).hatProgress);
				PlayerPrefs.Save ();
				Debug.Log("Hat Progress + 5: " + HatCollection.Instance.FindHat((eHat)earningHat).hatProgress);
			}
			if(Input.GetKeyDown(KeyCode.H)) {
				if(earningHat == -1) {
					foreach(HatInfo hi in HatCollection.Instance.hatInfo) {
						hi.hatProgress = 0;
					}
					earningHat = 1;
					Debug.Log("Wiping All Hat Progress");
				} else {
					foreach(HatInfo hi in HatCollection.Instance.hatInfo) {
						hi.hatProgress = hi.requiredHats;
					}
					earningHat = -1;
					Debug.Log("All Hats Full Progress");
				}
				SaveHats();
			}
			if(Input.GetKeyDown(KeyCode.O)) {
				title.previousScreen = title.currentScreen;
				title.currentScreen.SetActive(false);
				title.storeMobile.SetActive(true);
				title.currentScreen = title.storeMobile;
			}
			if(Input.GetKeyDown(KeyCode.R)) {
				Debug.Log ("Deleting All Save Data");
				PlayerPrefs.DeleteAll();
				Application.LoadLevel(Application.loadedLevel);
			}
			if(Input.GetKeyDown(KeyCode.Quote)) {
				Time.timeScale = Time.timeScale + 0.5f;
				Time.fixedDeltaTime = 0.02f * Time.timeScale;
				Debug.Log("Timescale Increased: " + Time.timeScale);
			}
			if(Input.GetKeyDown(KeyCode.Semicolon)) {
				Time.timeScale = Mathf.Max(0,Time.timeScale - 0.5f);
				Time.fixedDeltaTime = 0.02f * Time.timeScale;
				Debug.Log("Timescale Decreased: " + Time.timeScale);
			}
			if(Input.GetKeyDown(KeyCode.I)) {
				Player2.GetComponent<AI>().diff++;
				if(Player2.GetComponent<AI>().diff > 2) { Player2.GetComponent<AI>().diff = 0; }
				Debug.Log("AI difficulty changed to " + Player2.GetComponent<AI>().diff);
			}
		}
		
		if(bGame && !bLoseTransition) {
			
			if(TutorialManager.tutorialState != 0 && TutorialManager.tutorialState != 5 && TutorialManager.tutorialState != 35) {
				return;
			}
			
			// SPAWN FANCY LEVEL CONVERSATIONS
			if(bFancyLevel && !beer.activeInHierarchy && !bartender.bActive) {
				if(lastBeerSpawn+beerSpawnDelay+beerSpawnRandom < GameTime) {
					SpawnBartender();
				} else if(gameMode != eGameMode.Score && gameRunningTime+10 >= gameSeconds) {
					SpawnBartender();
					if(Player2.bAI) { Player2.GetComponent<AI>().beerNoticeStartTime = GameTime; }
				}
			}
			
			// CHECK FOR SIMPLE LEVEL SPAWNS
			if(TutorialManager.tutorialState != 0 && TutorialManager.tutorialState != 35) {
				return;
			}
			
			if(!bFancyLevel && lastSimpleSpawn + simpleHatSpawnDelay < GameTime ) {
				switch(level) {
				case eLevel.Countryside:
					SpawnCarriage();
					break;
				case eLevel.Cannon:
					if(HatNum() > 0) {
						SpawnSkyHat();
					}
					break;
				}
			}
			
			// SPAWN DIFFICULTY ITEMS
			if(TutorialManager.tutorialState != 0) {
				return;
			}
			if(difficulty.lastThrownItemSpawn + difficulty.spawnDelay < GameTime) {
				// Only try to deal out shit if we actually have any players left.
				// We also want an extra hat before sending items in.
				if(bFancyLevel && HatNum() > 0) {
					switch(difficulty.nextSpawnItem) {
					case 1:SpawnTalkyBubble();break;
					case 2:SpawnBoomerang();break;
					case 3:SpawnDart();break;
					default:break;
					}
				} else if(!bFancyLevel && HatNum() > 1) {
					switch(difficulty.nextSpawnItem) {
					case 1:SpawnBird();break;
					case 2:SpawnWaveBird();break;
					case 3:SpawnHawk();break;
					default:break;
					}
				}
				difficulty.NewSpawnDelay(this);
			}
			
			// Pausing
			if(DrinkMultiplayerManager.bNetworkPaused == true && pauseScreen.activeInHierarchy == false )
			{
				PauseGameInternal();
			}
			else if( pauseScreen.activeInHierarchy == false && pauseButton.activeInHierarchy == false && ( InputManager.GetInstance().P1Pause() || InputManager.GetInstance().P2Pause() ) == true ) {
				bQueuedWaitOnKeyRelease = true;
			}
			else if( bQueuedWaitOnKeyRelease == true ) {
				bQueuedWaitOnKeyRelease = false;
				PauseGame();
			}
			
		}
		
		PeerFinder.Update();
		NetworkUtilities.UpdateNetworkTime();
		TempNetworkTime = NetworkUtilities.NetworkTime;

	}

	public float TempNetworkTime = 0;
	
	public bool bStarting;
	
	public void SetPlayerReady() {
		if(Network.isServer || Network.isClient) {
			DrinkMultiplayerManager.GetInstance().SetPlayerReady();
		} else if(!bStarting) {
			Buttons.SetPlayer(0);
			StartCoroutine("StartGame");
			if(Settings.bTutorial) {
				if(bFancyLevel) {
					TutorialManager.tutorialState = 1;
				} else {
					TutorialManager.tutorialState = 30;
				}
				TutorialManager.SetState(TutorialManager.tutorialState);
			}
		}
	}

	public void TriggerStartGame() {
		StartCoroutine("StartGame");
	}
	
	public IEnumerator StartGame() {

		bStarting = true;
		bP1Hat = UnityEngine.Random.value > 0.5f;
		
		// Initial Player Positions
		Player1.transform.position = new Vector3(-120,gentY,Player1.transform.position.z);
		Player2.transform.position = new Vector3(120,gentY,Player2.transform.position.z);
		
		if(DrinkMultiplayerManager.GetInstance() != null )
		{
			DrinkMultiplayerManager.GetInstance().bRemoteSideIsLoaded = false;
		}

		// UI / Environment
		pauseButton.SetActive(false);
		int PlayersForGame = ((Network.isServer || Network.isClient)) ? 2 : numPlayers;
		cutout.Close();
		AudioManager.Instance.FadeMusic(0f,cutout.time / 2f);
		yield return new WaitForSeconds(cutout.time/2f);
		title.HideCurrentScreen();
		instructions.Display(bFancyLevel);
		TutorialManager.Instance.Reset();
		
		Player1.gameObject.SetActive(true);
		P1ScoreText[0].gameObject.SetActive(true);
		HighScoreText[0].gameObject.SetActive(true);
		
		gameRunningTime = 0;
		bHighScored= false;
		collectedHatsThisGame = 0;
		collectedHats = new List<HatInfo>();
		if(earningHat != -1) {
			currentHatGameStartProgress = HatCollection.Instance.FindHat((eHat)earningHat).hatProgress;
			collectedHats.Add(HatCollection.Instance.FindHat((eHat)earningHat));
		}
		if(gameMode == eGameMode.Score) {
			P1LifeHats.gameObject.SetActive(true);
			foreach(GameObject hat in P1Life) {
				hat.SetActive(true);
			}
			P1Lives = 10;
		} else {
			Timer[0].gameObject.SetActive(true);

			Timer[0].transform.position = new Vector3(0, -457.2394f, 0.9f );
			Timer[0].transform.localScale = Vector3.one;

			Timer[0].Text = GetTimerText(gameSeconds);
			Timer[1].Text = Timer[0].Text;
			Timer[2].Text = Timer[0].Text;
			Timer[3].Text = Timer[0].Text;
			Timer[4].Text = Timer[0].Text;

			if(gameMode == eGameMode.Simple) {
				Player2.bAI = true;
			} else {
				Player2.bAI = false;
			}
			Player2.gameObject.SetActive(true);
				
			HighScoreText[0].gameObject.SetActive(false);
			P1ScoreText[0].gameObject.SetActive(false);
			P2ScoreText[0].gameObject.SetActive(false);
			
			if(bFancyLevel) { 
				Player1.AddHatSilent();
				Player2.AddHatSilent();
			}
		}
		
		
		bool bIsPlayer1InFront = (UnityEngine.Random.value > 0.5f);
		switch(level) {
		case eLevel.Countryside:
			envLevels[0].SetActive(true);
			Player1.AddHatSilent();
			if(PlayersForGame == 2) { 
				Player2.AddHatSilent();

				if( NetworkUtilities.IsInMultiplayerGame() == true && Network.isServer == true )
				{
					Player1.QueueRPCRequest( Player1, "SetCarPosition", RPCMode.All, -1, bIsPlayer1InFront );
					Player2.QueueRPCRequest( Player2, "SetCarPosition", RPCMode.All, -1, ( bIsPlayer1InFront == false ) );
				}
				else if( NetworkUtilities.IsInMultiplayerGame() == false )
				{
					Player1.SetCarPosition( bIsPlayer1InFront );
					Player2.SetCarPosition( ( bIsPlayer1InFront == false ) );
				}
			}
			CameraManager.Instance.ChangeCameraImmediate(2);
			AudioManager.Instance.PlayMusic("Car");
			AudioManager.Instance.Play("Car Start");
			StartCoroutine(AudioManager.Instance.PlayFade("Car Loop",true,0f,0.0f,0.5f,3f,10f));
			break;
		case eLevel.Cannon:
			envLevels[1].SetActive(true);

			if( NetworkUtilities.IsInMultiplayerGame() == true  && Network.isServer == true )
			{
				Player1.QueueRPCRequest( Player1, "SetSkyPosition", RPCMode.All, -1, bIsPlayer1InFront  );
				Player2.QueueRPCRequest( Player2, "SetSkyPosition", RPCMode.All, -1, ( bIsPlayer1InFront == false ) );
			}
			else if( NetworkUtilities.IsInMultiplayerGame() == false )
			{
				Player1.SetSkyPosition( bIsPlayer1InFront );
				Player2.SetSkyPosition( ( bIsPlayer1InFront == false ) );
			}

			CameraManager.Instance.ChangeCameraImmediate(14);
			AudioManager.Instance.PlayMusic("Drumroll");
			break;
		case eLevel.Bar:
			envLevels[3].SetActive(true);
			AudioManager.Instance.PlayMusic("Bar");
			AudioManager.Instance.Play("Bar Loop",true);
			break;
		case eLevel.Picnic:
			envLevels[4].SetActive(true);
			AudioManager.Instance.PlayMusic("Picnic");
			break;
		}
		
		int numItem = 0;
		if(bFancyLevel) {
			fancyEnv.SetActive(true);
			CameraManager.Instance.ChangeCameraImmediate(0);
			if(queuedTalky.Count == 0) {
				numItem = 5;
				while(numItem > 0) {
					GameObject thrownItem = (GameObject)Instantiate(talkyBubble);
					thrownItem.SetActive(false);
					queuedTalky.Add(thrownItem.GetComponent<TalkyBubble>());
					numItem--;
				}
				
				numItem = 8;
				while(numItem > 0) {
					GameObject thrownItem = (GameObject)Instantiate(bottle);
					thrownItem.SetActive(false);
					queuedItemsPrimary.Add(thrownItem.GetComponent<ThrownItem>());
					numItem--;
				}
				
				numItem = 3;
				while(numItem > 0) {
					GameObject thrownItem = (GameObject)Instantiate(boomerang);
					thrownItem.SetActive(false);
					queuedItemsSecondary.Add(thrownItem.GetComponent<ThrownItem>());
					numItem--;
				}
				
				numItem = 3;
				while(numItem > 0) {
					GameObject thrownItem = (GameObject)Instantiate(dart);
					thrownItem.SetActive(false);
					queuedItemsThird.Add(thrownItem.GetComponent<ThrownItem>());
					numItem--;
				}
			}
		} else {
			if(queuedCarriage.Count == 0 && queuedSkyHat.Count == 0) {
				numItem = 5;
				while(numItem > 0) {
					GameObject thrownItem = (GameObject)Instantiate(bird);
					thrownItem.SetActive(false);
					queuedItemsPrimary.Add(thrownItem.GetComponent<ThrownItem>());
					numItem--;
				}
				
				numItem = 3;
				while(numItem > 0) {
					GameObject thrownItem = (GameObject)Instantiate(waveBird);
					thrownItem.SetActive(false);
					queuedItemsSecondary.Add(thrownItem.GetComponent<ThrownItem>());
					numItem--;
				}
				
				numItem = 3;
				while(numItem > 0) {
					GameObject thrownItem = (GameObject)Instantiate(hawk);
					thrownItem.SetActive(false);
					queuedItemsThird.Add(thrownItem.GetComponent<ThrownItem>());
					numItem--;
				}
			}
			if(level == eLevel.Countryside) {
				if(queuedCarriage.Count == 0) {
					numItem = 4; // Max carriages at once.
					while(numItem > 0) {
						GameObject thrownItem = (GameObject)Instantiate(carriagePrefab);
						thrownItem.SetActive(false);
						queuedCarriage.Add(thrownItem.GetComponent<Carriage>());
						numItem--;
					}
					
					numItem = 60; // Max luggage at once.
					while(numItem > 0) {
						GameObject thrownItem = (GameObject)Instantiate(luggagePrefab);
						thrownItem.SetActive(false);
						queuedLuggage.Add(thrownItem);
						numItem--;
					}
					
					numItem = 3; // Max luggagehats at once.
					while(numItem > 0) {
						GameObject thrownItem = (GameObject)Instantiate(luggageHat);
						thrownItem.SetActive(false);
						queuedLuggageHat.Add(thrownItem);
						numItem--;
					}
				}
			} else if(level == eLevel.Cannon) {
				if(queuedSkyHat.Count == 0) {
					numItem = 3;
					while(numItem > 0) {
						GameObject skyhat = (GameObject)Instantiate(skyHatPrefab);
						skyhat.SetActive(false);
						queuedSkyHat.Add(skyhat.GetComponent<SkyHat>());
						numItem--;
					}
				}
			}
		}
		
		UICamera.gameObject.SetActive(true);
		wholeButtons.gameObject.SetActive(true);
		beer.SetActive(false);
		lastScoreTime = GameTime;
		lastBeerSpawn = GameTime - beerSpawnDelay/2;
		lastSimpleSpawn = GameTime - simpleHatSpawnDelay;
		beerSpawnRandom = UnityEngine.Random.Range(-0.5f,0.5f);
		
		difficulty.NewSpawnDelay(this);
		
		ChangeBounds();

		P1Score = P2Score = 0;
		P1ScoreText[0].Text = "Score: 0";
		P2ScoreText[0].Text = "Score: 0";
		P1ScoreText[1].Text = "Score: 0";
		P2ScoreText[1].Text = "Score: 0";
		P1ScoreText[2].Text = "Score: 0";
		P2ScoreText[2].Text = "Score: 0";
		P1ScoreText[3].Text = "Score: 0";
		P2ScoreText[3].Text = "Score: 0";
		P1ScoreText[4].Text = "Score: 0";
		P2ScoreText[4].Text = "Score: 0";
		UpdateHighScore();
		
		endMessages.Clear();
		
		yield return new WaitForSeconds(cutout.time/2f);
		
		float WaitingStartTime = Time.timeSinceLevelLoad;
		bool bQueueQuit = false;

		if( DrinkMultiplayerManager.GetInstance() != null )
		{
			DrinkMultiplayerManager.GetInstance().NotifyLevelLoaded(false);
		}

		// And now we need to check to see if we've got ourselves synched up before allowing either side to start playing
		while( NetworkUtilities.IsInMultiplayerGame() == true && ( ( DrinkMultiplayerManager.GetInstance() != null ) && ( DrinkMultiplayerManager.GetInstance().bRemoteSideIsLoaded == false ) ) ) {
			yield return null;

			// Timeout and cancel
			if( Time.timeSinceLevelLoad - WaitingStartTime > 30f )
			{
				bQueueQuit = true;
				break;
			}
		}

		// Wait for controller input readyup
		while(!instructions.ReadyUp())
			yield return null;
		instructions.Hide();	

		cutout.Open();
		AudioManager.Instance.FadeMusic(1f,0);
		yield return new WaitForSeconds(2.1f);

		Instantiate(startMessagePrefab);

		yield return new WaitForSeconds(2.1f);
		bGame = true;
		pauseButton.SetActive(!bController);
		
		bStarting = false;
		
		if( bQueueQuit ) {
			EndGame();
		} else {
			CameraManager.Instance.Shake(20,0.5f);
		}
	}
	
	public string GetTimerText(float inSeconds) {
		int minutes = Mathf.FloorToInt(inSeconds / 60);
		int seconds = Mathf.FloorToInt(inSeconds - minutes * 60);
		
		string textString = string.Format("{0:0}:{1:00}", minutes, seconds);
		
		return textString;
	}
		
	public bool bGodMode;
	public void Unlock(HatInfo info) {
		endMessages.Add("You've unlocked the " + info.hatName);
		collectedHats.Add(HatCollection.Instance.FindHat((eHat)earningHat) );
	}

	public void EndGame() {
		if(!bGame || bLoseTransition) { return; }

		// Unpause the network since we may not have made a call to do this manually directly when this came in
		if( pauseScreen.activeInHierarchy == true && DrinkMultiplayerManager.bNetworkPaused == true )
		{
			DrinkMultiplayerManager.GetInstance().UnPauseNetwork( 0 );
		}

		// Reset time scale
		GetComponent<GrayscaleEffect>().effectAmount = 0;
		AudioManager.Instance.musicSource.pitch = 1;
		Time.timeScale = 1;
		Time.fixedDeltaTime = 0.02f * Time.timeScale;

		// Set Hats
		P1Hats = Player1.activeHats;
		P2Hats = Player2.activeHats;
		
		ResetGame();

		AudioManager.Instance.Play("UI Needle");
		AudioManager.Instance.PlayMusic("End");
		AudioManager.Instance.FadeMusic(1,1f);

		// Avoid too many messages at end of game - Max one unlock line, etc
		if( endMessages.Count > 1 ) {
			int iNumUnlocks = 0;
			while(endMessages.Count > 0) {
				iNumUnlocks++;
				endMessages.RemoveAt(0);
			}

			endMessages.Add( iNumUnlocks + " new unlocks." );
		}
		else if(endMessages.Count < 1) {
			if(gameMode != eGameMode.Score) {
				if(!HatCollection.Instance.AllEarned()) {
					endMessages.Add( HatCollection.Instance.RequiredHats() + " away from next unlock");
				} else {
					endMessages.Add(string.Empty);
				}
			} else {
				if(bHighScored) {
					endMessages.Add("New High Score!");
				} else {
					if(HatCollection.Instance.AllEarned()) {
						endMessages.Add(GetHighScore()-P1Score + " away from High Score" );
					} else { 
						endMessages.Add( HatCollection.Instance.RequiredHats() + " away from next unlock");
					}
				}
			}
		}
		endMessages.Add("You stacked " + collectedHatsThisGame + " hats!");
		if(gameMode != eGameMode.Score || bArcade) {
			title.GameOver();
		} else {
			title.EndScore();
		}
	}
	
	public void MainMenu() {
		Time.timeScale = 1f;
		Time.fixedDeltaTime = 0.02f * Time.timeScale;
		pauseScreen.SetActive(false);
		ResetGame();
		TitleReturn();
	}
	
	public void ResetGame() {
		bGame = false;
		pauseButton.SetActive(false);
		UICamera.gameObject.SetActive(false);
		wholeButtons.gameObject.SetActive(false);
		
		// Stop Timer iTween and deactivate it.
		iTween.Stop(Timer[0].gameObject,true);
		Timer[0].gameObject.SetActive(false);
		
		// Return Players Positions to sleep position
		Player1.transform.position = new Vector3(-120,Player1.transform.position.y,Player1.transform.position.z);
		Player2.transform.position = new Vector3(120,Player2.transform.position.y,Player2.transform.position.z);
		beer.transform.position = new Vector3(0,beer.transform.position.y, beer.transform.position.z);
		
		CameraManager.Instance.ResetCamera();

        if (!playedOnce && gameMode == eGameMode.Score) {
            HatCollection.Instance.FindNextUnavailable(0);
        } else if (!playedTwice && gameMode == eGameMode.Simple) {
            playedTwice = true;
        }
		SaveSettings();
		
		// HUD
		P1ScoreText[0].gameObject.SetActive(false);
		P2ScoreText[0].gameObject.SetActive(false);
		HighScoreText[0].gameObject.SetActive(false);
		
		// Deactivate spawned items
		DeactivateAll();
		DeleteAllItems();
		
		// Environments
		foreach(GameObject levels in envLevels) { levels.SetActive(false); }
		fancyEnv.SetActive(false);
		
		// Players
		Player1.gameObject.SetActive(false);
		P1LifeHats.gameObject.SetActive(false);
		Player1.ResetHats();
		Player2.gameObject.SetActive(false);
		P2LifeHats.gameObject.SetActive(false);
		Player2.ResetHats();

		// Beer & Bartender
		beer.SetActive(false);
		bHasTriedToSpawnACarriageOnce = false;

		// Tutorial stuff
		TutorialManager.Instance.HideText();
		TutorialManager.Instance.RemoveArrow();

		//Music
		AudioManager.Instance.DecativateAllMusic();
	}

	public void ResetNetworkManagerAndNetworkViews() {
		DrinkMultiplayerManager dMM_instance = DrinkMultiplayerManager.GetInstance();
		if( dMM_instance != null )
		{
			DrinkMultiplayerManager.CleanupAndDestroyMultiplayerManager();
			Destroy( dMM_instance.gameObject );
		}

		numPlayers = 1;
	}
	
	public void Player1Lose() {
		P1LifeHats.gameObject.SetActive(false);
		Player1.Lose();
	}
	
	public void TitleReturn() {
		AudioManager.Instance.PlayMusic("Menu");
		title.TitleScreen();
	}
	
	public bool Ultra() {
		if(bArcade) {
			return true;
		} else {
			foreach(string level in levelChallenges) {
				if(level.Substring(3,1) == "1") { 
					return true;
				}
			}
			if(levelChallenges[0].Substring(0,3) == "111" && levelChallenges[1].Substring(0,3) == "111") { 
				if(levelChallenges[3].Substring(0,3) == "111" || (!Inst.plzSupportUs_CannonLevel && !Inst.plzSupportUs_GentsPack && !Inst.plzSupportUs_KickstarterBacker)) { 
					if(levelChallenges[2].Substring(0,3) == "111" || (!Inst.plzSupportUs_PicnicLevel && !Inst.plzSupportUs_AnimalPack && !Inst.plzSupportUs_KickstarterBacker)) { 
						return true; 
					}
				}
			}
		}
		return false;
	}
	
	public void Score(bool bP2) {
		Score (bP2, (bP2) ? Player2.activeHats : Player1.activeHats);
	}

	public void Score(bool bP2, int amount) {
		if(!bP2){
			P1Score += Player1.activeHats;
		} else {
			P2Score += Player2.activeHats;
		}
		if(gameMode == eGameMode.Score) {
			if(!bP2) { 
				ScorePlusManager.Instance.CreateScore(Player1.transform.position, amount, Color.red);
				P1ScoreText[0].Text = "Score: " + P1Score; 
				P1ScoreText[1].Text = "Score: " + P1Score; 
				P1ScoreText[2].Text = "Score: " + P1Score; 
				P1ScoreText[3].Text = "Score: " + P1Score; 
				P1ScoreText[4].Text = "Score: " + P1Score; 
			}
		} else {
			UpdateHighScore();
		}
	}
	
	public float GetHighScore() {
		if(bFancyLevel && PlayerPrefs.HasKey("HighScoresFancy0")) {
			return 	float.Parse(PlayerPrefs.GetString("HighScoresFancy0"));
		} else if(!bFancyLevel && PlayerPrefs.HasKey("HighScoresSimple0")) {
			return float.Parse(PlayerPrefs.GetString("HighScoresSimple0"));
		}
		return 0;
	}
	
	public void UpdateHighScore() {
		if(gameMode != eGameMode.Score) { return; }
		float highScore = GetHighScore();
		if(highScore == 0) { bHighScored = true; }
		
		if(!bHighScored) {
			if(P1Score > highScore || P2Score > highScore) {
				NewHighScoreMessage();
				bHighScored = true;
			}
		}
		
		if(P1Score > P2Score && P1Score > highScore) {
			highScore = P1Score;
		} else if(P2Score > P1Score && P2Score > highScore) {
			highScore = P2Score;
		}
			
		HighScoreText[0].Text = "High Score: " + highScore; 
		HighScoreText[1].Text = "High Score: " + highScore; 
		HighScoreText[2].Text = "High Score: " + highScore; 
		HighScoreText[3].Text = "High Score: " + highScore; 
		HighScoreText[4].Text = "High Score: " + highScore; 
	}
	
	
	// LOSING LIFE (for P1)
	public void LoseLife(bool bP2) {
		if(gameMode != eGameMode.Score) { return; }
		if(!bP2 && P1Lives > 0) {
			P1Lives--;
			P1Life[P1Lives].SetActive(false);
		}
		if(!bP2 && P1Lives < 1) {
			Player1Lose();
		}
		if(!bFancyLevel && !bP2 && Player1.activeHats < 1) {
			Player1Lose();
			P1Lives = 0;
			foreach(GameObject hat in P1Life) {
				hat.SetActive(false);
			}
		}
		if(P1Lives < 1) {
			bLoseTransition = true;
			CameraManager.Instance.ChangeCamera(((bP2) ? Player2.lastHatKnockedPos : Player1.lastHatKnockedPos ),0);	
			AudioManager.Instance.FadeMusic(0f, 2f);
			StartCoroutine(LoseTransition());
		}
	}

    // Slow the time to 0 then begin the transition to leaderboard screen
    public IEnumerator LoseTransition() {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + 1f && Time.timeScale != 0f) {
            yield return null;
        }
        bLoseTransition = false;
        start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + 1f) {
            yield return null;
        }
        EndGame();
    }
	// GAINING LIFE (for P1)
	public void GainLife(bool bP2) {
		if(!bP2 && P1Lives < 10) {
			P1Life[P1Lives].SetActive(true);
			P1Lives++;
		}
	}
	
	public TalkyBubble LastBubble;	
	
	// SPAWN METHODS
	public void SpawnTalkyBubble() {
		if(TutorialManager.tutorialState != 0 && TutorialManager.tutorialState != 7 && TutorialManager.tutorialState != 11) {
			return;
		}
		
		if(queuedTalky.Count < 1) { 
			LastBubble = ((GameObject)Instantiate(talkyBubble)).GetComponent<TalkyBubble>();
			activeTalky.Add(LastBubble);
		} else {
			LastBubble = queuedTalky[0];
			queuedTalky.RemoveAt(0);
			activeTalky.Add(LastBubble);
			LastBubble.gameObject.SetActive(true);
		}
		
		LastBubble.GetComponent<TalkyBubble>().bManuallyEnabled = false;
		
		if( !Network.isClient ) {
			float direction = (UnityEngine.Random.Range(0,2) == 0 ? 1 : -1);
			float y = UnityEngine.Random.Range(0,HatNum()) * HatSize;
			
			if( Network.isServer ) {
				DrinkMultiplayerManager.GetInstance().SetBubblePosition(direction, y);
			} else {
				SetBubblePosition(direction, y);
			}
			AudioManager.Instance.Play("Insult",false,direction);
		}
		if(TutorialManager.tutorialState == 7 || TutorialManager.tutorialState == 11) {
			TutorialManager.Step();
		}
	}
	
	public void SetBubblePosition(float direction, float y) {
		if(LastBubble == null) {
			SpawnTalkyBubble ();
		}
		
		LastBubble.ManualEnable(direction, y);

	}

	public void DeactivateTalkyBubble(TalkyBubble tb) {
		tb.gameObject.SetActive(false);
		activeTalky.Remove(tb);
		queuedTalky.Add(tb);
	}

	public void SpawnBird() {
		// Only the authority spawns
		if( !Network.isClient && HatNum() > 0 ) {
			float y = UnityEngine.Random.Range(1,HatNum()) * HatSize;
			if( Network.isServer ) {
				DrinkMultiplayerManager.GetInstance().SpawnBird( y );
			} else {
				SpawnBirdInternal(y);
			}
		}
	}
	public void SpawnBirdInternal(float y) {		
		if(TutorialManager.tutorialState != 0 && TutorialManager.tutorialState != 37 && TutorialManager.tutorialState != 39) {
			return;
		}

		ThrownItem birdObj;

		if(queuedItemsPrimary.Count < 1) { 	
			 birdObj = ((GameObject)Instantiate(bird)).GetComponent<ThrownItem>();
			activeItemsPrimary.Add(birdObj);
		} else {
			birdObj = queuedItemsPrimary[0];
			queuedItemsPrimary.RemoveAt(0);
			activeItemsPrimary.Add(birdObj);
			birdObj.gameObject.SetActive(true);
		}
		birdObj.transform.position = new Vector3(spawnBound*1.5f,-249.22f + y - 15f,birdObj.transform.position.z);
		birdObj.GetComponent<ThrownItem>().Init();
		if(TutorialManager.tutorialState == 37 || TutorialManager.tutorialState == 39) {
			TutorialManager.Step();
		}
		if(TutorialManager.Instance.bLostHatsMsg < 2 && TutorialManager.Instance.bSimpleJumpedHatMsg == 2) {
			TutorialManager.Instance.AttachArrow(birdObj.gameObject, TweenPoint.eDirection.Bottom);
			TutorialManager.Instance.DisplayText("Jump over birds");
			TutorialManager.Instance.bLostHatsMsg = 1;
		}
	}	
	
	public void SpawnWaveBird() {
		if( !Network.isClient && HatNum() > 0 ) {
			float y = UnityEngine.Random.Range(1,HatNum()) * HatSize;
			
			if( Network.isServer ) {
				DrinkMultiplayerManager.GetInstance().SpawnWaveBird( y );
			} else {
				SpawnWaveBirdInternal(y);
			}
		}
	}
	public void SpawnWaveBirdInternal(float y) {
		ThrownItem birdObj;

		if(queuedItemsSecondary.Count < 1) { 	
			birdObj = ((GameObject)Instantiate(waveBird)).GetComponent<ThrownItem>();
			activeItemsSecondary.Add(birdObj);
		} else {
			birdObj = queuedItemsSecondary[0];
			queuedItemsSecondary.RemoveAt(0);
			activeItemsSecondary.Add(birdObj);
			birdObj.gameObject.SetActive(true);
		}
		birdObj.transform.position = new Vector3(spawnBound*1.5f,-249.22f + y - 15f,birdObj.transform.position.z);
		birdObj.GetComponent<ThrownItem>().Init();
	}
	
	public void SpawnHawk() {
		if( !Network.isClient && HatNum() > 0 ) {
			float y = UnityEngine.Random.Range(1,HatNum()) * HatSize;
			
			if( Network.isServer ) {
				DrinkMultiplayerManager.GetInstance().SpawnHawk( y );
			} else {
				SpawnHawkInternal(y);
			}
		}
	}

	public void SpawnTestTrails() {
		for( int i = 0; i < HatNum(); i++ ) {
			if( bFancyLevel == true ) {
				ThrownItem HatBird = ((GameObject)Instantiate(dart)).GetComponent<ThrownItem>();
				HatBird.transform.position = new Vector3(spawnBound*1.5f, -500f + ( i + 1 ) * HatSize ,HatBird.transform.position.z);
				HatBird.GetComponent<Dart>().Preline();
			} else {
				ThrownItem HatBird = ((GameObject)Instantiate(hawk)).GetComponent<ThrownItem>();
				HatBird.transform.position = new Vector3(spawnBound*1.5f, 200f + ( i + 1 ) * HatSize ,HatBird.transform.position.z);
				HatBird.GetComponent<Hawk>().Preline();
			}
		}
	}

	public void SpawnHawkInternal(float y) {
		ThrownItem hawkObj;

		if(queuedItemsThird.Count < 1) { 	
			hawkObj = ((GameObject)Instantiate(hawk)).GetComponent<ThrownItem>();
			activeItemsThird.Add(hawkObj);
		} else {
			hawkObj = queuedItemsThird[0];
			queuedItemsThird.RemoveAt(0);
			activeItemsThird.Add(hawkObj);
			hawkObj.gameObject.SetActive(true);
		}
		hawkObj.transform.position = new Vector3(spawnBound*1.5f, 200f + y,hawkObj.transform.position.z);
		hawkObj.GetComponent<ThrownItem>().Init();
		AudioManager.Instance.Play("Throw Dart",false,1,0.5f);
        Vector3 dartPos = hawkObj.transform.position;

        if(queuedItemsThird.Count < 1) {
            hawkObj = ((GameObject)Instantiate(hawk)).GetComponent<ThrownItem>();
            activeItemsThird.Add(hawkObj);
        } else {
            hawkObj = queuedItemsThird[0];
            queuedItemsThird.RemoveAt(0);
            activeItemsThird.Add(hawkObj);
            hawkObj.gameObject.SetActive(true);
        }
        hawkObj.transform.position = dartPos;
		hawkObj.GetComponent<Hawk>().Preline();
		AudioManager.Instance.Play("Dart Path",false,1);
	}
	public void SpawnCarriage() {
		// Client, but not the server, bail
		if( !Network.isClient && HatNum() > 0 ) {
			LastCarriageID++;
			for(int i=0; i< HatNum() ; i++) {
				Vector3 LuggagePosition = GetRandomLuggagePosition( i );
				if( Network.isServer == true ) {
					DrinkMultiplayerManager.GetInstance().CacheLuggagePos( LastCarriageID, i, LuggagePosition );
				} else {
					CacheLuggagePos( LastCarriageID, i, LuggagePosition );
				}
			}
			
			if( Network.isServer == true ) {
				DrinkMultiplayerManager.GetInstance().SpawnCarriage( LastCarriageID, HatNumSimple() );
			} else {
				SpawnCarriageInternal(LastCarriageID, HatNumSimple());
			}
		}
	}
	
	public void SpawnCarriageInternal(int CarriageID, int NumLuggage) {
		NumLuggage++; // Hat Delineator
		if(TutorialManager.tutorialState != 0 && TutorialManager.tutorialState != 31 && TutorialManager.tutorialState != 35) {
			return;
		}
				
		lastSimpleSpawn = GameTime;
		if(!bHasTriedToSpawnACarriageOnce) {
			lastSimpleSpawn = GameTime - (simpleHatSpawnDelay/2f);
			bHasTriedToSpawnACarriageOnce = true;
			return;
		}

		// Dynamically instantiate new Carriages if need be.
		Carriage carriage;
		if(queuedCarriage.Count < 1) { 	
			carriage = ((GameObject)Instantiate(carriagePrefab)).GetComponent<Carriage>();
			activeCarriage.Add(carriage);
		} else {
			carriage = queuedCarriage[0];
			queuedCarriage.RemoveAt(0);
			activeCarriage.Add(carriage);
			carriage.gameObject.SetActive(true);
		}
		
		float carY = Player1.transform.position.y;
		
		carriage.transform.position = new Vector3(spawnBound+ carriage.Width ,carY,carriage.transform.position.z);
		carriage.GetComponent<Carriage>().Init();
		StartCoroutine(AudioManager.Instance.PlayAttachedPan("Horse", carriage.gameObject, true, 0f) );
		
		// Luggages.
		for(int i=0; i<NumLuggage ; i++) {
			Vector3 PositionVector = GetRandomLuggagePosition( i );

			// If the lookup table has it, then use that data...otherwise roll with the random from above
			if( CarriageIDToLuggagePosition.ContainsKey(CarriageID) == true && CarriageIDToLuggagePosition[CarriageID].ContainsKey(i) == true )
			{
				PositionVector = CarriageIDToLuggagePosition[CarriageID][i];
			}

			SpawnLuggage(carriage.transform,new Vector3(carriage.transform.position.x+PositionVector.x, carriage.transform.position.y + PositionVector.y, carriage.transform.position.z+ PositionVector.z ));
		}
		
		// Hat Delineator
		SpawnLuggageHat( carriage.gameObject, NumLuggage );

		if(gameMode != eGameMode.Score && bSimpleSwapDelay) {
			bSimpleSwapDelay = false;
			Player1.Drive(((beerSpawnDelay + beerSpawnRandom) * 2f));
			Player2.Drive(((beerSpawnDelay + beerSpawnRandom) * 2f));
		} else {
			bSimpleSwapDelay = true;
		}
		
		if(TutorialManager.tutorialState == 31) {
			TutorialManager.Step ();
			TutorialManager.Instance.tutorialGroup[14].arrow1Parent = luggageHat;
		}
	}

	public Vector3 GetRandomLuggagePosition(int LuggageIndex)
	{
		return new Vector3( ( -240f + UnityEngine.Random.Range(-20f, 20.0f) ), 132f + LuggageIndex * HatSize, LuggageIndex + 1 );
	}
	
	public void SpawnLuggageHat(GameObject carriage,int NumLuggage) {
		// Instantiate New
		GameObject thisLHat;
		if(queuedLuggageHat.Count < 1) {
			thisLHat = (GameObject)Instantiate(luggageHat);
			activeLuggageHat.Add(thisLHat);
		} else {
			thisLHat = queuedLuggageHat[0];
			queuedLuggageHat.RemoveAt(0);
			activeLuggageHat.Add(thisLHat);
			thisLHat.gameObject.SetActive(true);
		}
		
		HatCollection.SetCurFrame(thisLHat,currentHatInfo.animFrame);
		thisLHat.transform.parent = carriage.transform;
		carriage.GetComponent<Carriage>().luggageHat = thisLHat;
		thisLHat.transform.position = new Vector3(carriage.transform.position.x-240,carriage.transform.position.y+lHatYOffset + (NumLuggage * HatSize), carriage.transform.position.z + NumLuggage + 1);
		
		if(gameMode != eGameMode.Score) {
			if(bP1Hat) {
				thisLHat.GetComponent<LuggageHat>().bP1Hat = true;
				thisLHat.GetComponent<PackedSprite>().Color = new Color32(120,0,0,255);
			} else {
				thisLHat.GetComponent<LuggageHat>().bP1Hat = false;
				thisLHat.GetComponent<PackedSprite>().Color = new Color32(0,0,120,255);
			}
			bP1Hat = !bP1Hat;
		} else {
			thisLHat.GetComponent<PackedSprite>().Color = Color.black;
		}
		
		if(HatNum() <= 1) {
			TutorialManager.Instance.MissedHat();
		}
		
		if(TutorialManager.Instance.simpleMissedHats >= 3 && Inst.gameMode != eGameMode.Versus) {	
			if(TutorialManager.Instance.bSimpleJumpedHatMsg == 0 && !TutorialManager.Instance.bSimpleJumpedHat) {
				TutorialManager.Instance.ShowJumpText();
				TutorialManager.Instance.bSimpleJumpedHatMsg = 1;
			}
			
			if(TutorialManager.Instance.bSimpleMissedHatMsg < 2) {
				TutorialManager.Instance.AttachArrow(thisLHat, TweenPoint.eDirection.Top);
				TutorialManager.Instance.bSimpleMissedHatMsg = 1;
			}
		}
	}
	
	public void SpawnLuggage(Transform parent, Vector3 pos) {

		// Dynamically instantiate new Luggages if need be.
		GameObject luggageItem;
		if(queuedLuggage.Count < 1) { 	
			luggageItem = (GameObject)Instantiate(luggagePrefab);
			activeLuggage.Add(luggageItem);
		} else {
			luggageItem = queuedLuggage[0];
			queuedLuggage.RemoveAt(0);
			activeLuggage.Add(luggageItem);
			luggageItem.gameObject.SetActive(true);
		}
		
		luggageItem.transform.parent = parent;
		luggageItem.transform.localScale = luggagePrefab.transform.localScale * currentHatInfo.hatScale; 
		luggageItem.transform.position = pos;
		
		if(gameMode == eGameMode.Score || bP1Hat) {
			luggageItem.GetComponent<PackedSprite>().PlayAnim(UnityEngine.Random.Range(0,6));
		} else {
			luggageItem.GetComponent<PackedSprite>().PlayAnim(UnityEngine.Random.Range(6,12));
		}
		
		luggageItem.gameObject.SetActive(true);
	}
	
	public void SpawnSkyHatInternal() {
		lastSimpleSpawn = GameTime;

		// Dynamically Instantiate if need be.
		SkyHat skyhat;
		if(queuedSkyHat.Count < 1) { 	
			skyhat = ((GameObject)Instantiate(skyHatPrefab)).GetComponent<SkyHat>();
			activeSkyHat.Add(skyhat);
		} else {
			skyhat = queuedSkyHat[0];
			queuedSkyHat.RemoveAt(0);
			activeSkyHat.Add(skyhat);
			skyhat.gameObject.SetActive(true);
		}
		
		if(gameMode != eGameMode.Score && bSimpleSwapDelay) {
			bSimpleSwapDelay = false;
			Player1.SkySwap(((beerSpawnDelay + beerSpawnRandom) * 2f));
			Player2.SkySwap(((beerSpawnDelay + beerSpawnRandom) * 2f));
		} else {
			bSimpleSwapDelay = true;
		}

						
		skyhat.transform.position = new Vector3(spawnBound * 1.5f,(HatNumSimple() + 1) * HatSize - 256,skyhat.transform.position.z);
		
		if(gameMode != eGameMode.Score) {
			if(bP1Hat) {
				skyhat.GetComponent<SkyHat>().bP1Hat = true;
				skyhat.GetComponent<PackedSprite>().Color = new Color32(120,0,0,255);
			} else {
				skyhat.GetComponent<SkyHat>().bP1Hat = false;
				skyhat.GetComponent<PackedSprite>().Color = new Color32(0,0,120,255);
			}
			bP1Hat = !bP1Hat;
		} else {
			skyhat.GetComponent<PackedSprite>().Color = Color.black;
		}
	}
	
	public void ThrowBottleInternal(Vector3 pos) {

		// Dynamically Instantiate if need be.
		ThrownItem thrownBottle;
		if(queuedItemsPrimary.Count < 1) { 	
			thrownBottle = ((GameObject)Instantiate(bottle)).GetComponent<ThrownItem>();
			activeItemsPrimary.Add(thrownBottle);
		} else {
			thrownBottle = queuedItemsPrimary[0];
			queuedItemsPrimary.RemoveAt(0);
			activeItemsPrimary.Add(thrownBottle);
			thrownBottle.gameObject.SetActive(true);
		}
		
		float direction = (pos.x > 0 ? 1 : -1);
		thrownBottle.transform.position = new Vector3(spawnBound*1.5f*direction,pos.y,thrownBottle.transform.position.z);
		thrownBottle.GetComponent<ThrownItem>().Init();
		if(TutorialManager.tutorialState == 8) {
			TutorialManager.Instance.tutorialGroup[9].arrow1Parent = thrownBottle.gameObject;
			TutorialManager.Step();
		}
	}	
	
	/// <summary>
	/// Throws the boomerang in server-side context (not taking into account the client-side / remote context)
	/// </summary>
	/// <param name="pos"></param>
	public void ThrowBoomerangInternal(Vector3 pos) {

		// Dynamically Instantiate if need be.
		ThrownItem boomerang;
		if(queuedItemsSecondary.Count < 1) { 	
			boomerang = ((GameObject)Instantiate(this.boomerang)).GetComponent<ThrownItem>();
			activeItemsSecondary.Add(boomerang);
		} else {
			boomerang = queuedItemsSecondary[0];
			queuedItemsSecondary.RemoveAt(0);
			activeItemsSecondary.Add(boomerang);
			boomerang.gameObject.SetActive(true);
		}
		
		boomerang.transform.position = new Vector3(pos.x,pos.y,pos.z+boomerang.transform.position.z);
		boomerang.GetComponent<ThrownItem>().Init();
	}
	
	public void SpawnDartInternal(float direction, Vector3 Position) {
		ThrownItem withObject;
		if(queuedItemsThird.Count < 1) { 	
			withObject = ((GameObject)Instantiate(dart)).GetComponent<ThrownItem>();
			activeItemsThird.Add(withObject);
		} else {
			withObject = queuedItemsThird[0];
			queuedItemsThird.RemoveAt(0);
			activeItemsThird.Add(withObject);
			withObject.gameObject.SetActive(true);
		}
		 
		withObject.transform.position = new Vector3(Position.x, Position.y, Position.z+withObject.transform.position.z);
		withObject.GetComponent<ThrownItem>().Init();
		AudioManager.Instance.Play("Throw Dart",false,direction);
		
		Vector3 dartPos = withObject.transform.position;
		if(queuedItemsThird.Count < 1) { 	
			withObject = ((GameObject)Instantiate(dart)).GetComponent<ThrownItem>();
			activeItemsThird.Add(withObject);
		} else {
			withObject = queuedItemsThird[0];
			queuedItemsThird.RemoveAt(0);
			activeItemsThird.Add(withObject);
			withObject.gameObject.SetActive(true);
		}
		withObject.transform.position = dartPos;
		withObject.GetComponent<Dart>().Preline();
		AudioManager.Instance.Play("Dart Path",false,direction);
	}
	
	public void DeactivateItem(ThrownItem item) {
		item.gameObject.SetActive(false);
		activeItemsPrimary.Remove(item);
		queuedItemsPrimary.Add(item);
	}
	
	public void DeactivateSecondaryItem(ThrownItem item) {
		item.gameObject.SetActive(false);
		activeItemsSecondary.Remove(item);
		queuedItemsSecondary.Add(item);
	}
	
	public void DeactivateThirdItem(ThrownItem item) {
		item.gameObject.SetActive(false);
		activeItemsThird.Remove(item);
		queuedItemsThird.Add(item);
	}
	
	public void DeactivateSkyHat(SkyHat skyHat) {
		skyHat.gameObject.SetActive(false);
		activeSkyHat.Remove(skyHat);
		queuedSkyHat.Add(skyHat);
	}
	
	public void DeactivateCarriage(Carriage carriage) {
		foreach(Transform child in carriage.transform) {
			if(child.gameObject.GetComponent<Luggage>()) {
				DeactivateLuggage(child.gameObject);
			}
		}
		carriage.gameObject.SetActive(false);
		activeCarriage.Remove(carriage);
		queuedCarriage.Add(carriage);
	}
	
	public void DeactivateLuggage(GameObject luggage) {
		luggage.SetActive(false);
		activeLuggage.Remove(luggage);
		queuedLuggage.Add(luggage);
	}
	
	public void DeactivateLuggageHat(GameObject lHat) {
		if(lHat.activeSelf) {
			lHat.SetActive(false);
			activeLuggageHat.Remove(lHat);
			queuedLuggageHat.Add(lHat);
		}
	}
	
	// PICKUPS
	public void SpawnPickup() {
		Pickup thisPickup;
		if(queuedPickup.Count < 1) { 	
			thisPickup = ((GameObject)Instantiate(pickupPrefab)).GetComponent<Pickup>();
			activePickups.Add(thisPickup);
		} else {
			thisPickup = queuedPickup[0];
			queuedPickup.RemoveAt(0);
			activePickups.Add(thisPickup);
			thisPickup.gameObject.SetActive(true);
		}
		
		thisPickup.transform.position = new Vector3(UnityEngine.Random.Range(-spawnBound,spawnBound), -264.22f+UnityEngine.Random.Range(0,HatNum()) * HatSize,thisPickup.transform.position.z);
		thisPickup.GetComponent<Pickup>().Init();
	}
	
	public void DeactivatePickup(Pickup pickup) {
		pickup.gameObject.SetActive(false);
		activePickups.Remove(pickup);
		queuedPickup.Add(pickup);
	}
	
	public void DeactivateAll() {
		while(activeItemsPrimary.Count > 0) {
			DeactivateItem(activeItemsPrimary[0]);
		}
		while(activeItemsSecondary.Count > 0) {
			DeactivateSecondaryItem(activeItemsSecondary[0]);
		}
		while(activeItemsThird.Count > 0) {
			DeactivateThirdItem(activeItemsThird[0]);
		}
		while(activeCarriage.Count > 0) {
			DeactivateCarriage(activeCarriage[0]);
		}
		while(activeLuggageHat.Count > 0) {
			DeactivateLuggageHat(activeLuggageHat[0]);
		}
		while(activeTalky.Count > 0) {
			DeactivateTalkyBubble(activeTalky[0]);
		}
		while(activeSkyHat.Count > 0) {
			DeactivateSkyHat(activeSkyHat[0]);
		}
		
		// to correct for premature ending (loses)
		Player1.DeactivateHats();
		Player2.DeactivateHats();
	}
	
	// For use on GameOver / MainMenu to thwart memory leaks while idle
	public void DeleteAllItems() {
		while(queuedItemsPrimary.Count > 0) {
			Destroy(queuedItemsPrimary[0].gameObject);
			queuedItemsPrimary.RemoveAt(0);
		}
		while(queuedItemsSecondary.Count > 0) {
			Destroy(queuedItemsSecondary[0].gameObject);
			queuedItemsSecondary.RemoveAt(0);
		}
		while(queuedItemsThird.Count > 0) {
			Destroy(queuedItemsThird[0].gameObject);
			queuedItemsThird.RemoveAt(0);
		}
	}
	
	public void GotBeer() {
		beer.SetActive(false);
		lastBeerSpawn = GameTime;
	}
	
	public void SpawnBartender() {
		bool bTryAgain = true;
		float ranBound = 0f;
		while(bTryAgain && spawnBreak < 500) {
			ranBound = UnityEngine.Random.Range(-spawnBound*0.8f, spawnBound*0.8f);
			if(Mathf.Abs(Player1.transform.position.x - 45f - ranBound) < 100f 
			|| (Player2.gameObject.activeInHierarchy && Mathf.Abs(Player2.transform.position.x - 55f - ranBound) < 100f)) {
				spawnBreak++;
			} else {
				bTryAgain = false;
			}
		}
		spawnBreak = 0;

		if( !Network.isClient ) {
			if( Network.isServer ) {
				DrinkMultiplayerManager.GetInstance().SpawnBartender(ranBound);
			} else {
				SpawnBartenderInternal(ranBound);
			}
		}
	}
	
	public void SpawnBartenderInternal(float randomX) {
		bartender.Popup(randomX);
	}
	
	public void SpawnBeer(float x) {
		if(TutorialManager.tutorialState != 0) {
			if(TutorialManager.tutorialState < 3 || TutorialManager.tutorialState == 4 || TutorialManager.tutorialState > 5) {
				return;
			}
		}

		beerSpawnRandom = UnityEngine.Random.Range(-0.5f,0.5f);

		lastBeerSpawn = GameTime;

		if( !Network.isClient ) {
			if( Network.isServer ) {
				DrinkMultiplayerManager.GetInstance().SetBeerPosition(x);
			} else {
				SetBeerPositionInternal(x);
			}
		}
		if(TutorialManager.tutorialState == 3) {
			TutorialManager.Instance.tutorialGroup[1].arrow1Parent = beer;
		}
	}
	public void SetBeerPositionInternal(float NewX) {
			beer.transform.position = new Vector3(NewX,beer.transform.position.y,beer.transform.position.z);
			beer.SetActive(true);
	}
	
	public void SetLastBeerSpawn(float time) {
		lastBeerSpawn = time;
	}
	
	public void SpawnSkyHat() {
		if( Network.isServer ) {
			DrinkMultiplayerManager.GetInstance().SpawnSkyHat();
		} else if(!Network.isClient) {
			SpawnSkyHatInternal();
		}
	}
	
	public void ThrowBottle(Vector3 pos) {
		if( Network.isServer ) {
			DrinkMultiplayerManager.GetInstance().ThrowBottle(pos);
		} else if(!Network.isClient) {
			ThrowBottleInternal(pos);
		}
	}
	
	public void SpawnDart() {
		float direction = (UnityEngine.Random.value > 0.5f ? 1 : -1);
		Vector3 SpawnPos = new Vector3(spawnBound*1.5f*direction,-500f+UnityEngine.Random.Range(1,HatNum()) * HatSize,0);
		
		if( !Network.isClient ) {
			if( Network.isServer ) {
				DrinkMultiplayerManager.GetInstance().SpawnDart(direction, SpawnPos);
			} else {
				SpawnDartInternal(direction, SpawnPos);
			}
		}
	}

	public void SpawnBoomerang() {
		float direction = (UnityEngine.Random.value > 0.5f ? 1 : -1);
		Vector3 SpawnPos = new Vector3(spawnBound*1.5f*direction,-290f + UnityEngine.Random.Range(1,HatNum()) * HatSize,0);
		
		if( !Network.isClient ) {
			if( Network.isServer ) {
				DrinkMultiplayerManager.GetInstance().ThrowBoomerang(direction, SpawnPos);
			} else {
				ThrowBoomerangInternal(SpawnPos);
			}
		}
	}
	
	/// <summary>
	/// Supposed to be triggered from the boomerang from its fall animation
	/// </summary>
	/// <param name="Item">Item.</param>
	public void StartFall(ThrownItem Item) {
		int index = 0;
		
		if(Item.itemType == ThrownItem.eItemType.Primary) {
			foreach(ThrownItem item in activeItemsPrimary) {
				if(item.transform == Item.transform) {
					break;
				}		
				index++;
			}
			
			if(Network.isServer || Network.isClient) {
				DrinkMultiplayerManager.GetInstance().StartFall(index);
			} else {
				StartFallWithIndex(index);
			}
		} else if(Item.itemType == ThrownItem.eItemType.Secondary) {
			foreach(ThrownItem item in activeItemsSecondary) {
				if(item.transform == Item.transform) {
					break;
				}		
				index++;
			}
			
			if(Network.isServer || Network.isClient) {
				DrinkMultiplayerManager.GetInstance().StartFallSecondary(index);
			} else {
				StartFallSecondaryWithIndex(index);
			}
		} else if(Item.itemType == ThrownItem.eItemType.Third) {		
			foreach(ThrownItem item in activeItemsThird) {
				if(item.transform == Item.transform) {
					break;
				}		
				index++;
			}
			
			if(Network.isServer || Network.isClient) {
				DrinkMultiplayerManager.GetInstance().StartFallThird(index);
			} else {
				StartFallThirdWithIndex(index);
			}
		}
	}
	
	public void StartFallWithIndex(int Index) {		
		if(activeItemsPrimary.Count > Index) {
			activeItemsPrimary[Index].StartFall();	
		}
	}
	
	public void StartFallSecondaryWithIndex(int Index) {		
		if(activeItemsSecondary.Count > Index) {
			activeItemsSecondary[Index].StartFall();	
		}
	}
	
	public void StartFallThirdWithIndex(int Index) {		
		if(activeItemsThird.Count > Index) {
			activeItemsThird[Index].StartFall();	
		}
	}
		
	public void ChangeBounds() {
		leftFighters.transform.position = new Vector3(-spawnBound - 30f, leftFighters.transform.position.y, leftFighters.transform.position.z);
		rightFighters.transform.position = new Vector3(spawnBound + 30f, rightFighters.transform.position.y, rightFighters.transform.position.z);
	}
	
	public int HatNum() {
		if(Player2.gameObject.activeSelf) {
			if(Player1.gameObject.activeSelf) {
				return Mathf.Max(Player1.activeHats,Player2.activeHats);
			} else {
				return Player2.activeHats; 
			}
		} else {
			return Player1.activeHats; 
		}
	}
	
	// Only used in SimpleMode.
	public int HatNumSimple() {
		if(gameMode != eGameMode.Score) {
			if(bP1Hat) {
				return Player1.activeHats;
			} else {
				return Player2.activeHats;
			}
		} else {
			return Player1.activeHats;
		}
	}
	
	public int BestScore() {
		// Used for difficulty.
		if(Player2.gameObject.activeSelf) {
			if(Player1.gameObject.activeSelf) {
				return P1Score + P2Score;
			} else {
				return P2Score;
			}
		} else {
			return P1Score;
		}
	}
	
	public void PauseGame() {
		PauseGameInternal(true);
	}

	public void PauseGameInternal( bool bWithButton = false )
	{
		if(bLoseTransition) { return; }

		bool bUsingNetworkPause = false;
		if( SettingsSF.GetInstance() != null && SettingsSF.GetInstance().bFromMultiLobby == true && DrinkMultiplayerManager.GetInstance() != null ) {
			bUsingNetworkPause = true;

			if( bWithButton == true )
			{
				if( pauseScreen.activeInHierarchy == false )
				{
					DrinkMultiplayerManager.GetInstance().InitiatePause();
				}
				else
				{
					DrinkMultiplayerManager.GetInstance().RequestUnPause();
				}
			}
		}

		if(Time.timeScale == 1 && !pauseScreen.activeInHierarchy) {
			Time.timeScale = 0f;
			Time.fixedDeltaTime = 0.02f * Time.timeScale;
			pauseScreen.SetActive(true);
			
			UICamera.gameObject.SetActive(false);
		} else if(Time.timeScale != 1 && pauseScreen.activeInHierarchy) {

			if( bUsingNetworkPause == false || DrinkMultiplayerManager.bNetworkPaused == false )
			{	
				Time.timeScale = 1f;
				Time.fixedDeltaTime = 0.02f * Time.timeScale;
				pauseScreen.SetActive(false);

				//Only show these elements while we're playing.
				UICamera.gameObject.SetActive(true);
			}
		}
	}
	public void MaxHatsMessage() {
		Instantiate(maxHatsMessagePrefab);
	}
	public void NewHighScoreMessage() {
		Instantiate(highScoreMessagePrefab);
	}

	public void OnConnectedToServer()
	{
		NetworkUtilities.PlayerJoined();
		DrinkMultiplayerManager.HandleInstantiation( Inst.MultiplayerManagerPrefab, false );
	}

	public virtual void LookForPeers()
	{
		NetworkUtilities.StartPeerFinder( FoundPeerInternal, LostPeerInternal );
	}
	private void FoundPeerInternal( ClientData NewPeer )
	{
		FoundPeer( NewPeer );
	}
	public virtual void FoundPeer( ClientData NewPeer )
	{
		title.UpdatePeerList();
	}

	private void LostPeerInternal( ClientData PeerLost )
	{
		LostPeer( PeerLost );
	}
	public virtual void LostPeer( ClientData PeerLost )
	{
		title.UpdatePeerList();
	}
	public void OnPlayerConnected()
	{
		NetworkUtilities.PlayerJoined();
	}

	public void UpdateShouldBeTheDecider( bool bShouldDecideThings )
	{
		bIsLocalTheDecider = bShouldDecideThings;

		if( Inst.title.settings.GetComponent<SettingsSF>() != null )
		{
			Inst.title.settings.GetComponent<SettingsSF>().SetIsDecider();
		}
	}

	public void UpdateLevelIndex( int NewLevelIndex )
	{
		if( DrinkMultiplayerManager.GetInstance() != null )
		{
			DrinkMultiplayerManager.GetInstance().UpdateLevelIndex( NewLevelIndex );
		}
	}
	public void UpdateModeIndex( int NewModeIndex )
	{
		if( DrinkMultiplayerManager.GetInstance() != null )
		{
			DrinkMultiplayerManager.GetInstance().UpdateModeIndex( NewModeIndex );
		}
	}
	public void UpdateHatIndex( int NewHatIndex )
	{
		if( DrinkMultiplayerManager.GetInstance() != null )
		{
			DrinkMultiplayerManager.GetInstance().UpdateHatIndex( NewHatIndex );
		}
	}

	public void ClientUpdateLevelIndex( int NewLevelIndex )
	{
		if( SettingsSF.GetInstance() != null )
		{
			SettingsSF.GetInstance().SetLevel( NewLevelIndex );
		}
	}
	public void ClientUpdateModeIndex( int NewModeIndex )
	{
		if( SettingsSF.GetInstance() != null )
		{
			SettingsSF.GetInstance().SetModeToIndex( NewModeIndex );
		}
	}
	public void ClientUpdateHatIndex( int NewHatIndex )
	{
		if( SettingsSF.GetInstance() != null )
		{
			SettingsSF.GetInstance().SetHatToIndex( NewHatIndex );
		}
	}

	// For IAP events
	public void ProductPurchased( string Product ) {
		Debug.LogError( "Product purchased C# " + Product );
		PeerFinder.IAPIntegration.ProductPurchased( Product );
	}
	public void ProductFailedPurchase( string Product ) {
		PeerFinder.IAPIntegration.ProductFailedPurchase( Product );
	}
	public void IAPIsSupported( string IsSupported ) {
		PeerFinder.IAPIntegration.IAPIsSupported( IsSupported );
	}
	public void AwardPurchase( IAPManager.EProductNames Product ) {
		switch( Product ) {
		case IAPManager.EProductNames.IAP_TrueGentlemen:
			plzSupportUs_GentsPack = true;
			SaveSettings();
			break;
		case IAPManager.EProductNames.IAP_Clements:
			plzSupportUs_Clements = true;
			SaveSettings();
			break;
		case IAPManager.EProductNames.IAP_Gunn:
			plzSupportUs_Gunn = true;
			SaveSettings();
			break;
		case IAPManager.EProductNames.IAP_Penny:
			plzSupportUs_Penny = true;
			SaveSettings();
			break;
		case IAPManager.EProductNames.IAP_GentsHats:
			plzSupportUs_GentsHats = true;
			SaveSettings();
			break;
		case IAPManager.EProductNames.IAP_CannonLevel:
			plzSupportUs_CannonLevel = true;
			SaveSettings();
			break;
		case IAPManager.EProductNames.IAP_Animal:
			plzSupportUs_AnimalPack = true;
			SaveSettings();
			break;
		case IAPManager.EProductNames.IAP_Rami:
			plzSupportUs_Rami = true;
			SaveSettings();
			break;
		case IAPManager.EProductNames.IAP_Octodad:
			plzSupportUs_Octodad = true;
			SaveSettings();
			break;
		case IAPManager.EProductNames.IAP_Watson:
			plzSupportUs_Watson = true;
			SaveSettings();
			break;
		case IAPManager.EProductNames.IAP_AnimalHats:
			plzSupportUs_AnimalHats = true;
			SaveSettings();
			break;
		case IAPManager.EProductNames.IAP_PicnicLevel:
			plzSupportUs_PicnicLevel = true;
			SaveSettings();
			break;
		case IAPManager.EProductNames.IAP_King:
			plzSupportUs_KingPack = true;
			SaveSettings();
			break;
		case IAPManager.EProductNames.IAP_Dave:
			plzSupportUs_Dave = true;
			SaveSettings();
			break;
		case IAPManager.EProductNames.IAP_Alex:
			plzSupportUs_Alex = true;
			SaveSettings();
			break;
		case IAPManager.EProductNames.IAP_Ben:
			plzSupportUs_Ben = true;
			SaveSettings();
			break;
		case IAPManager.EProductNames.IAP_Jason:
			plzSupportUs_Jason = true;
			SaveSettings();
			break;
		case IAPManager.EProductNames.IAP_Ron:
			plzSupportUs_Ron = true;
			SaveSettings();
			break;
		case IAPManager.EProductNames.IAP_KingHats:
			plzSupportUs_KingHats = true;
			SaveSettings();
			break;
		}

		if( Store.Instance != null ) {
			Store.Instance.UpdatePacks();
		}
	}

	public void TouchReady()
	{
		instructions.controlsP1Ready = true;
		AudioManager.Instance.Play("UI Confirm");
	}

	public static string GetVersionString()
	{
		return LoadTextFromResourceFile( RuntimeVersionTextFileNameAndPath );
	}

	public static string LoadTextFromResourceFile(string FullFilePath)
	{
		string CompleteFilePath = FullFilePath.Substring("Assets/Resources/".Length);
		CompleteFilePath = CompleteFilePath.Substring(0, CompleteFilePath.Length - 4);

		TextAsset tmpAsset = (TextAsset)Resources.Load(CompleteFilePath, typeof(TextAsset));
		
		if(tmpAsset != null) {
			return tmpAsset.text;
		}
		
		Debug.LogError("Failed to load XML from resource file with name " + CompleteFilePath);
		return string.Empty;
	}

	public void CallbackGooglePlayAuthenticated( string bValidAuthentication )
	{
		Debug.LogError( "Google play is authenticated " + bValidAuthentication );
		if( Leaderboards.Inst != null )
		{
			Leaderboards.Inst.GooglePlayAuthenticated( bValidAuthentication == "true" );
		}
	}

	public void ProductPriceString( string ProductIDAndPrice )
	{
		Debug.LogError( "Product found with id and price " + ProductIDAndPrice );
		
		if( ProductIDAndPrice != null && ProductIDAndPrice != string.Empty && ProductIDAndPrice.IndexOf( ':' ) >= 0 ) {
			int IndexOfSplitter = ProductIDAndPrice.IndexOf(':');
			string ProductID = ProductIDAndPrice.Substring( 0, IndexOfSplitter );
			string PriceString = ProductIDAndPrice.Substring( IndexOfSplitter + 1 );
			IAPManager.SetProductPriceString( ProductID, PriceString );
		}
	}
	
	public void StoreInitialized(string Dummy)
	{
		Debug.Log( "Store initialized." );
		IAPIntegration.LookupProducts();
	}
}
