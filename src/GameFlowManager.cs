/*
 * Runs the game's top-level flow: startup, loading, restarting and advancing levels, recording
 * results per mode, hints and rewarded ads, sound and language settings in PlayerPrefs, and the
 * Escape key. Start launches Initialization and the splash fade side by side, and the fade waits
 * on gameStarted, which Initialization sets last. levelFullyLoaded is cleared while a level is
 * built or torn down, and the in-game actions check it before acting. Each save step reads the
 * current Save from SaveManager, changes it and writes it back.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameFlowManager : MonoBehaviour
{
	[Header("Basic managers")]

	public LevelManager LM;
	public HintsManager HM;
	public UIManager UIM;
	public GameManager GM;
	public LocalizationManager LcM;
	public ResolutionManager RM;
	public AudioManager AM;
	public SwipeManager SM;

	[Header("Level managers")]

	public LoadedLevelManager LLM;
	public ClassicLevelManager CLM;
	public StarLevelManager SLM;
	public MovingLevelManager MLM;

	public ScrollRectScript CSRS;
	public StarScrollRectScript SSRS;
	public MovingScrollRectScript MSRS;

	public GameObject splashScreen;
	public GameObject gameParent;

	/// <summary>
	/// Stars needed to open the classic and moving modes; CheckLocksAndBadges copies them into the
	/// mode managers.
	/// </summary>
	public int starsForClassicMode;
	public int starsForMovingMode;
	public int totalStars;

	/// <summary>
	/// Set when a mode's stored stars equal three per level; nothing here resets them to false.
	/// </summary>
	public bool completedClassicLevels;
	public bool completedStarLevels;
	public bool completedMovingLevels;

	public bool unlockClassicMode;
	public bool unlockMovingMode;
	public bool revertMoveInMovingMode;

	/// <summary>
	/// Cleared at the start of LoadLevel, RestartLevel and LoadNextLevel. ShowLevelsMenu, Restart
	/// and the in-game Escape branch do nothing while it is false.
	/// </summary>
	public bool levelFullyLoaded;
	public bool showClassicOffer;
	public bool showMovingOffer;

    [Header("Ads")]

	public float lastInterstitial;
	public float lastSpecialOffer;
	public int specialOfferTimeout;
	/// <summary>
	/// Set by ShowRewardVideo, ShowSpecialRewardVideo and ShowModesRewardVideo before an ad, and
	/// read by RewardVideoComplete to pick the reward.
	/// </summary>
	public bool hintReward;
	public bool threeHints;

	public bool showRateUs;
	/// <summary>
	/// Once a reward has been earned, LoadNext skips both the special offer and the interstitial.
	/// </summary>
	public bool rewardInThisGame;

    [Header("Other stuff")]
	
	public bool allSounds = true;
	public bool music = true;
	public bool sounds = true;

	private string key1 = "allSounds";
	private string key2 = "music";
	private string key3 = "sounds";
	private string key4 = "language";
	private string key5 = "firstRun";
	private string keyCount = "runs";
	private string keyRate = "rateShowed";
	/// <summary>
	/// Stored under key5. A stored value lower than this makes CheckFirstRun report a first run, so
	/// the level file is copied again.
	/// </summary>
	private int version = 7;

	/// <summary>
	/// Seconds between interstitials; a hint reward drops it to 60 and the next interstitial
	/// restores 90.
	/// </summary>
	public int interstitialTimeout = 90;

	void Start()
	{
        Application.targetFrameRate = 60;

		splashScreen.SetActive (true);
		gameStarted = false;

		gameParent.SetActive (true); 

		// Both coroutines start in the same frame; SplashHideAfterGameLoading polls gameStarted
		// every frame until Initialization finishes.
		StartCoroutine(Initialization());
		StartCoroutine (SplashHideAfterGameLoading ());
	}

	public void LoadLevel(LevelSelectionButton btn)
	{
		levelFullyLoaded = false;
		StartCoroutine(LoadLevelCoroutine(btn));
	}

	private IEnumerator LoadLevelCoroutine(LevelSelectionButton btn)
	{
		UIM.TriggerGame ();
		UIM.HideMenus ();
		
		GM.InitiateLevel (btn.mode, btn.id); 
		yield return new WaitForEndOfFrame ();
		
		yield return StartCoroutine(UIM.AnimGoOrComplCoroutine (true));

		levelFullyLoaded = true;
	}

	private bool gameStarted;

    IEnumerator Initialization()
    {
		// Runs before anything else and writes the version at once, so a later launch is not
		// treated as first even if this startup stops part way.
		bool firstRun = CheckFirstRun ();

		yield return StartCoroutine (RM.CheckResolution ());

        LcM.Init();
		CheckIfSoundExists ();
		CheckSessionCount ();

		// CheckIfLanguageExists stores a default of 1 when the key is missing and returns false,
		// so LcM.FirstStart runs only on that launch.
		if (!CheckIfLanguageExists ())
		{
			LcM.FirstStart ();
		}
		else
		{
			LoadLanguage ();
		}

		if (firstRun)
		{
			// On a first run the packaged level file is copied into local storage before it is
			// parsed; LoadLevels throws if the file is missing.
			yield return StartCoroutine(LM.FirstStart ());
			LM.LoadLevels ();

			yield return StartCoroutine (HM.FirstStart ());
			HM.LoadHints ();
		}
		else
		{
			LM.LoadLevels ();
			HM.LoadHints ();
		}

		yield return StartCoroutine (SaveManager.CreateSaveFile ());
		yield return StartCoroutine (SaveManager.LoadSaveFile (firstRun));

		Save temp = SaveManager.ReturnSaveFile ();
		HM.currentHintCount = temp.numberOfHints;

		// Relies on CheckIfSoundExists having written defaults earlier, since an unset key would
		// read as 0 and turn the sound off.
		LoadSoundStates ();
		yield return StartCoroutine (ReloadLevelMenus ());

		yield return StartCoroutine (AM.InitializeSoundsAndMusic ());

		gameStarted = true;
		UIM.ShowModesOffer ();
	}

	/// <summary>
	/// A missing key, or a stored number below version (say 6 against 7), stores version and
	/// returns true. An equal or higher number returns false.
	/// </summary>
	private bool CheckFirstRun()
	{
		if (!PlayerPrefs.HasKey(key5))
		{
			PlayerPrefs.SetInt(key5, version);
			return true;
		}
		else
		{
			if (PlayerPrefs.GetInt (key5) < version)
			{
				PlayerPrefs.SetInt (key5, version);
				return true;
			}
			else
			{
				return false;
			}
		}
	}

	/// <summary>
	/// The first launch starts the count at 1 and marks rate-us as not shown. Later launches count
	/// up only while keyRate is not 1, and showRateUs turns true from the third launch, when the
	/// stored 2 becomes 3 and 3 &gt;= 3. Once keyRate is 1 the count stops and showRateUs keeps its
	/// default false.
	/// </summary>
	private void CheckSessionCount()
	{
		if (!PlayerPrefs.HasKey (keyCount))
		{
			PlayerPrefs.SetInt (keyCount, 1);
			PlayerPrefs.SetInt (keyRate, 0);
			showRateUs = false;
		}
		else
		{
			if (PlayerPrefs.GetInt (keyRate) != 1)
			{
				PlayerPrefs.SetInt (keyCount, PlayerPrefs.GetInt (keyCount) + 1);
				
				if (PlayerPrefs.GetInt (keyCount) >= 3)
				{
					showRateUs = true;
				}
				else
				{
					showRateUs = false;
				}
			}
		}
	}

	IEnumerator SplashHideAfterGameLoading()
	{
		while (!gameStarted)
		{
			yield return null;
		}

		// t runs for about one second while alpha drops at twice that rate. A fully opaque splash
		// is therefore transparent after about half a second, and it is deactivated after about
		// one.
		for (float t = 0f; t < 1f; t += Time.deltaTime * 1f)
		{
			Image splashTransparency = splashScreen.GetComponent<Image>();
			splashTransparency.color -= new Color(0f, 0f, 0f, Time.deltaTime * 2f);

			yield return null;
		}

		splashScreen.SetActive (false);
	}

    public IEnumerator ReloadLevelMenus()
    {
		// All three modes are loaded before CheckLocksAndBadges, because the lock checks use the
		// star totals of every mode.
		Save tempSave = SaveManager.ReturnSaveFile();

		LoadAndCheckStarLevels (tempSave);
		LoadAndCheckClassicLevels (tempSave);
		LoadAndCheckMovingLevels (tempSave);

		SaveOnlySound();

		HM.currentHintCount = tempSave.numberOfHints;

		yield return new WaitForEndOfFrame();

		CheckLocksAndBadges ();

		yield return null;

		SaveManager.SaveSaveFile (tempSave);
	}

	private void LoadSoundStates()
	{
        if (PlayerPrefs.GetInt(key1) == 1)
        {
            allSounds = true;
        }
        else
        {
            allSounds = false;
        }
        if (PlayerPrefs.GetInt(key2) == 1)
        {
            music = true;
        }
        else
        {
            music = false;
        }
        if (PlayerPrefs.GetInt(key3) == 1)
        {
            sounds = true;
        }
        else
        {
            sounds = false;
        }

		UIM.ReloadSoundStates ();
	}

	private void CheckIfSoundExists()
	{
		if (!PlayerPrefs.HasKey (key1))
		{
			PlayerPrefs.SetInt(key1, 1);
		}
		if (!PlayerPrefs.HasKey (key2))
		{
			PlayerPrefs.SetInt (key2, 1);
		}
		if (!PlayerPrefs.HasKey (key3))
		{
			PlayerPrefs.SetInt(key3, 1);
		}
	}

    public void SaveOnlySound()
    {
        if (allSounds)
        {
            PlayerPrefs.SetInt(key1, 1);
        }
        else
        {
            PlayerPrefs.SetInt(key1, 0);
        }
        if (music)
        {
            PlayerPrefs.SetInt(key2, 1);
        }
        else
        {
            PlayerPrefs.SetInt(key2, 0);
        }
        if (sounds)
        {
            PlayerPrefs.SetInt(key3, 1);
        }
        else
        {
            PlayerPrefs.SetInt(key3, 0);
        }

		// PlayerPrefs.Save writes every pending key, including a language stored by
		// SaveOnlyLanguage.
		PlayerPrefs.Save ();
    }

    private void LoadLanguage()
    {
        LcM.ChangeLanguagetTo(PlayerPrefs.GetInt(key4));
    }

    public void SaveOnlyLanguage(int language)
    {
        // Does not call PlayerPrefs.Save; the value is written with the next save of PlayerPrefs.
        PlayerPrefs.SetInt(key4, language);
    }

    private bool CheckIfLanguageExists()
    {
        if (!PlayerPrefs.HasKey(key4))
        {
            PlayerPrefs.SetInt(key4, 1);
            return false;
        }
        else
        {
            return true;
        }
    }

    private void LoadAndCheckClassicLevels(Save tempSave)
    {
		// Order matters: the counts and the saved list go in before Init hides the pages and
		// Refresh shows the needed ones. With 60 levels, 180 saved stars mark the mode as
		// completed.
		int tot = LevelManager.classicLevelsList.Count;
		CLM.totalClassicLevels = tot;
		CLM.totalClassicStars = tempSave.totalClassicStars;
		CLM.nextClassicLevel = tempSave.nextClassicLevel;
		CLM.SetLevels (tempSave.classicLevelsSave);
		CLM.Init ();
		CLM.Refresh();

		if (tot * 3 == CLM.totalClassicStars)
		{
			completedClassicLevels = true;
		}

		CSRS.InitEverything ();
	}

    private void LoadAndCheckStarLevels(Save tempSave)
    {
		// Same steps as the classic mode, for the star levels.
		int tot = LevelManager.starLevelsList.Count;
		SLM.totalStarLevels = tot;
		SLM.totalStarStars = tempSave.totalStarStars;
		SLM.nextStarLevel = tempSave.nextStarLevel;
		SLM.SetLevels (tempSave.starLevelsSave);
		SLM.Init ();
		SLM.Refresh();
		
		if (tot * 3 == SLM.totalStarStars)
		{
			completedStarLevels = true;
		}

		SSRS.InitEverything ();
	}

	private void LoadAndCheckMovingLevels(Save tempSave)
	{
		int tot = LevelManager.movingLevelsList.Count;
		MLM.totalMovingLevels = tot;
		MLM.totalMovingStars = tempSave.totalMovingStars;
		MLM.nextMovingLevel = tempSave.nextMovingLevel;
		MLM.SetLevels (tempSave.movingLevelsSave);
		MLM.Init ();
		MLM.Refresh();
		
		if (tot * 3 == MLM.totalMovingStars)
		{
			completedMovingLevels = true;
		}

		MSRS.InitEverything ();
	}
    
	private void CheckLocksAndBadges()
	{
		// Both lockable modes compare the sum of stars from all three modes against their own
		// requirement. The star mode has no lock here and is only refreshed.
		CLM.totalStars = CLM.totalClassicStars + SLM.totalStarStars + MLM.totalMovingStars;
		CLM.requiredStars = starsForClassicMode;
		CLM.CheckLockAndBadge ();

		MLM.totalStars = CLM.totalClassicStars + SLM.totalStarStars + MLM.totalMovingStars;
		MLM.requiredStars = starsForMovingMode;
		MLM.CheckLockAndBadge ();

		SLM.Refresh ();
	}

	public void HideModesSpecialOffer()
	{
		UIM.HideModesOffer ();
	}

	public void ShowLevelsMenu()
	{
		if (!levelFullyLoaded)
		{
			return;
		}

		StartCoroutine (UIM.HideGameWon ());
		// typeOfThisLevel 0, 1 and 2 map to menus 1, 2 and 3, the numbering ClickedClassic and
		// ClickedMoving also use.
		UIM.ShowMenu(GM.typeOfThisLevel + 1);
		UIM.TriggerGame();
	}

	public void Restart()
	{
		if (!levelFullyLoaded)
		{
			return;
		}

		StartCoroutine (RestartLevel ());
	}

	public void ShowHint()
	{
		// Level ID 0 gets a hint without spending one and without a restart. Any other level
		// spends one hint, saves the count and restarts the level with the hint.
		if (GM.enabledHint == false)
		{
			if (HM.currentHintCount > 0 || GM.thisLevelID == 0)
			{
				LLM.timeToStart = 0;
				GM.enabledHint = true;
				
				if (GM.thisLevelID != 0)
				{
					HM.currentHintCount--;
					SaveHintsCount ();
					
					StartCoroutine (Hint ());
				}
				else
				{
					StartCoroutine (GM.PositionHintObjects ());
				}
			}
		}
		// Runs after the block above, so spending the last hint in this call does not also start a
		// video, because enabledHint is already true.
		if (GM.enabledHint == false && HM.currentHintCount == 0 && GM.thisLevelID != 0)
		{
			ShowRewardVideo();
		}
	}

	public void ShowRewardVideo()
	{
		hintReward = true;
		threeHints = false;

		AdManager.ShowRewarded ();
	}

	public void ShowSpecialRewardVideo()
	{
		hintReward = true;
		threeHints = true;

		AdManager.ShowRewarded ();
	}

	public void ShowModesRewardVideo()
	{
		hintReward = false;
		threeHints = false;

		AdManager.ShowRewarded ();
	}

	/// <summary>
	/// Outside the game UI, the reward unlocks whichever mode offer is pending and sets that mode's
	/// next level to 1 so the mode opens. In a game it adds one hint, or three hints plus a move on
	/// to the next level. It then resets the interstitial timer with a 60-second timeout and sets
	/// rewardInThisGame.
	/// </summary>
	public void RewardVideoComplete()
	{
		if (!UIM.gameUI.activeInHierarchy)
		{
			if (showClassicOffer)
			{
				unlockClassicMode = true;
				showClassicOffer = false;

				if (CLM.nextClassicLevel == 0)
				{
					CLM.nextClassicLevel = 1;
				}
				
				UIM.UnlockMenuModes ();
				
				HideModesSpecialOffer ();
			}
			if (showMovingOffer)
			{
				unlockMovingMode = true;
				showMovingOffer = false;

				if (MLM.nextMovingLevel == 0)
				{
					MLM.nextMovingLevel = 1;
				}
				
				UIM.UnlockMenuModes ();
				
				HideModesSpecialOffer ();
			}
		}
		else
		{
			if (hintReward)
			{
				if (threeHints)
				{
					HM.currentHintCount += 3;
					ContinueNextLevel();
				}
				else
				{
					HM.currentHintCount += 1;
				}

				SaveHintsCount ();
				
				UIM.HintCollect ();
				UIM.plusHint.gameObject.SetActive(false);

				lastInterstitial = Time.realtimeSinceStartup;
				interstitialTimeout = 60;

				hintReward = false;
				rewardInThisGame = true;
				threeHints = false;
			}
		}
	}

	IEnumerator Hint()
	{
		UIM.EnableDisablingOverlay (true);
		
		yield return StartCoroutine (RestartLevel ());
		
		// After the restart the hint, restart and step-back controls are disabled while the hint
		// is placed.
		UIM.hintsGame.interactable = false;
		UIM.hintsIcoHint.gameObject.SetActive(false);
		UIM.hintsIcoAd.gameObject.SetActive(false);
		UIM.restartGame.interactable = false;
		UIM.stepBack.interactable = false;
		
		StartCoroutine (GM.PositionHintObjects ());
		
		UIM.EnableDisablingOverlay (false);
	}

	IEnumerator RestartLevel()
	{
		levelFullyLoaded = false;
		GM.StopPlaying();
		yield return new WaitForEndOfFrame();

		yield return StartCoroutine (LLM.DestroyLevel ());

		yield return new WaitForEndOfFrame ();
		// 0 builds a classic level, 1 a star level and 2 a moving level; any other value builds
		// nothing.
		switch (GM.typeOfThisLevel)
		{
			case 0:
				LLM.CreateClassicLevel();
				break;
			case 1:
				LLM.CreateStarLevel();
				break;
			case 2:
				LLM.CreateMovingLevel();
				break;
		}

		GM.RestartLevel ();

		yield return new WaitForEndOfFrame ();

		yield return StartCoroutine (UIM.HideGameWon ());

        yield return StartCoroutine(UIM.AnimGoOrComplCoroutine(true));
	}

    public IEnumerator SaveClassic()
    {
        Save temporarySave = SaveManager.ReturnSaveFile();
		int thisLevelID = GM.thisLevelID;
		int tempMoves = GM.movesHistory.Count;

        int previousStarsOnThisLevel = temporarySave.classicLevelsSave[GM.thisLevelID].stars;
		// A record is replaced when none exists yet (0 moves) or the new run needs no more moves,
		// and the stars are stored with the moves. With 12 moves and 2 stars stored, a 10-move run
		// with 3 stars replaces both.
		if (temporarySave.classicLevelsSave[thisLevelID].moves == 0 || temporarySave.classicLevelsSave[thisLevelID].moves >= tempMoves)
        {
			temporarySave.classicLevelsSave[thisLevelID].moves = tempMoves;
			temporarySave.classicLevelsSave[thisLevelID].stars = GM.collectedStars;
        }

        // The total changes by the difference: the level's old stars are taken off and its stored
        // stars added back, so the example above adds 1.
        temporarySave.totalClassicStars -= previousStarsOnThisLevel;
        temporarySave.totalClassicStars += temporarySave.classicLevelsSave[GM.thisLevelID].stars;
        
        yield return null;

		// thisLevelID is a zero-based index into the save list while nextClassicLevel is
		// one-based, so finishing index 4 unlocks index 5 and stores 6. Finishing the last index
		// checks for full completion instead.
		if (temporarySave.classicLevelsSave.Count == thisLevelID + 1)
        {
            if (temporarySave.totalClassicStars == temporarySave.classicLevelsSave.Count * 3)
            {
                completedClassicLevels = true;
            }
        }
        else
        {
			if (temporarySave.classicLevelsSave[thisLevelID + 1].locked == 1)
			{
				temporarySave.classicLevelsSave[thisLevelID + 1].locked = 0;
				temporarySave.nextClassicLevel = thisLevelID + 2;
			}
        }
        
        yield return null;

		LLM.bestMoves = temporarySave.classicLevelsSave[thisLevelID].moves;

		temporarySave.numberOfHints = HM.currentHintCount;

        SaveManager.SaveSaveFile(temporarySave);
    }

	public IEnumerator SaveStar()
	{
		Save temporarySave = SaveManager.ReturnSaveFile();
		int thisLevelID = GM.thisLevelID;
		int tempMoves = GM.movesHistory.Count;
		
		int previousStarsOnThisLevel = temporarySave.starLevelsSave[GM.thisLevelID].stars;
		// Unlike the other modes, moves and stars are kept apart here: the fewest moves and the
		// most stars. With 8 moves and 2 stars stored, a 10-move run with 3 stars keeps 8 moves
		// and stores 3 stars.
		if (temporarySave.starLevelsSave[thisLevelID].moves == 0 || temporarySave.starLevelsSave[thisLevelID].moves >= tempMoves)
		{
			temporarySave.starLevelsSave[thisLevelID].moves = tempMoves;
		}
		if (temporarySave.starLevelsSave[thisLevelID].stars <= GM.collectedStars)
		{
			temporarySave.starLevelsSave[thisLevelID].stars = GM.collectedStars;
		}

		temporarySave.totalStarStars -= previousStarsOnThisLevel;
		temporarySave.totalStarStars += temporarySave.starLevelsSave[thisLevelID].stars;
		
		yield return null;
		
		if (temporarySave.starLevelsSave.Count == thisLevelID + 1)
		{
			if (temporarySave.totalStarStars == temporarySave.starLevelsSave.Count * 3)
			{
				completedStarLevels = true;
			}
		}
		else
		{
			if (temporarySave.starLevelsSave[thisLevelID + 1].locked == 1)
			{
				temporarySave.starLevelsSave[thisLevelID + 1].locked = 0;
				
				temporarySave.nextStarLevel = thisLevelID + 2; 
			}
		}
		
		yield return null;

		LLM.bestMoves = temporarySave.starLevelsSave[thisLevelID].moves;

		temporarySave.numberOfHints = HM.currentHintCount;

		SaveManager.SaveSaveFile(temporarySave);
	}

	public IEnumerator SaveMoving()
	{
		Save temporarySave = SaveManager.ReturnSaveFile();
		int thisLevelID = GM.thisLevelID;
		int tempMoves = GM.movesHistory.Count;

		int previousStarsOnThisLevel = temporarySave.movingLevelsSave[thisLevelID].stars;
		// Same rules as SaveClassic: moves and stars are replaced together.
		if (temporarySave.movingLevelsSave[thisLevelID].moves == 0 || temporarySave.movingLevelsSave[thisLevelID].moves >= tempMoves)
		{
			temporarySave.movingLevelsSave[thisLevelID].moves = tempMoves;
			temporarySave.movingLevelsSave[thisLevelID].stars = GM.collectedStars;
		}

		temporarySave.totalMovingStars -= previousStarsOnThisLevel;
		temporarySave.totalMovingStars += temporarySave.movingLevelsSave[thisLevelID].stars;
		
		yield return null;
		
		if (temporarySave.movingLevelsSave.Count == thisLevelID + 1)
		{
			if (temporarySave.totalMovingStars == temporarySave.movingLevelsSave.Count * 3)
			{
				completedMovingLevels = true;
			}
		}
		else
		{
			if (temporarySave.movingLevelsSave[thisLevelID + 1].locked == 1)
			{
				temporarySave.movingLevelsSave[thisLevelID + 1].locked = 0;
				temporarySave.nextMovingLevel = thisLevelID + 2;
			}
		}
		
		yield return null;

		LLM.bestMoves = temporarySave.movingLevelsSave[thisLevelID].moves;

		temporarySave.numberOfHints = HM.currentHintCount;

		SaveManager.SaveSaveFile(temporarySave);
	}

    public void SaveHintsCount()
    {   
		Save tempSave = SaveManager.ReturnSaveFile();
        tempSave.numberOfHints = HM.currentHintCount;
        SaveManager.SaveSaveFile(tempSave);
    }

	public void LoadNextLevel()
	{
		levelFullyLoaded = false;
		StartCoroutine (LoadNext ());
	}

	private IEnumerator LoadNext()
	{
		GM.StopPlaying ();
		yield return new WaitForEndOfFrame ();

		yield return StartCoroutine (LLM.DestroyLevel ());

		yield return new WaitForEndOfFrame ();

		// After teardown exactly one of four things follows, in priority: a special offer, an
		// interstitial, the rate-us panel, or going straight on. With lastInterstitial at 100, the
		// time now at 195 and a 90-second timeout, 95 > 90 shows an interstitial. Only the last
		// branch starts the next level here; the offer and rate-us paths wait for
		// ContinueNextLevel.
		if (Time.realtimeSinceStartup - lastSpecialOffer > specialOfferTimeout && AdManager.RewardIsAvailable() && !rewardInThisGame)
		{
			StartCoroutine(UIM.HideGameWon ());
			StartCoroutine (UIM.ShowSpecialOffer());
			lastSpecialOffer = Time.realtimeSinceStartup;
		}
		else
		{
			if (Time.realtimeSinceStartup - lastInterstitial > interstitialTimeout && !rewardInThisGame)
			{
				yield return StartCoroutine(UIM.HideGameWon ());

				// A 60-second timeout set by a reward lasts for one interstitial only.
				if (interstitialTimeout == 60)
				{
					interstitialTimeout = 90;
				}

				lastInterstitial = Time.realtimeSinceStartup;
				
				AdManager.ShowInterstitial();
			}
			else
			{
				if (showRateUs)
				{
					StartCoroutine(UIM.HideGameWon ());
					StartCoroutine (UIM.ShowRateUs());
					// Marking keyRate as 1 stops CheckSessionCount from raising showRateUs on
					// later launches.
					PlayerPrefs.SetInt(keyRate, 1);
					showRateUs = false;
				}
				else
				{
					yield return StartCoroutine(UIM.HideGameWon ());
					StartCoroutine (LoadNextContinue ());
				}
			}
		}
	}

	public void ContinueNextLevel()
	{
		// A panel at x = 0 is treated as the one on screen.
		if (UIM.specialOfferPanel.localPosition.x == 0f)
		{
			UIM.HideSpecialOffer();
		}
		else if (UIM.rateUsPanel.localPosition.x == 0f)
		{
			UIM.HideRateUs();
		}
		StartCoroutine (LoadNextContinue ());
	}

	private IEnumerator LoadNextContinue()
	{
		// Uses the same thisLevelID + 2 that the save methods store as the next level.
		GM.InitiateLevel(GM.typeOfThisLevel, GM.thisLevelID + 2);
		yield return new WaitForEndOfFrame ();
		
		yield return StartCoroutine(UIM.AnimGoOrComplCoroutine (true));
	}

    public void PauseGame(bool pauseUnpause)
    {
		StartCoroutine (Pause (pauseUnpause));

        if (pauseUnpause)
        {
            // A timeScale of 0 stops updates driven by scaled Time.deltaTime; resuming restores 1.
            Time.timeScale = 0;
            SM.enabled = false;
        }
        else
        {
            Time.timeScale = 1f;
            SM.enabled = true;
        }
    }

    public void OpenPlay()
    {
        Application.OpenURL("market://details?id=sk.dallefen.rollthatball");
    }

	IEnumerator Pause(bool pauseUnpause)
	{
		yield return StartCoroutine(UIM.ShowHidePauseGame (pauseUnpause));
	}

	public void QuitButton(bool sH)
	{
		StartCoroutine (UIM.ShowHideQuitGame (sH));
	}

	public void ClickedClassic()
	{
		// A nextClassicLevel of 0 means locked, so the lock panel opens instead of the level menu.
		if (CLM.nextClassicLevel == 0)
		{
			UIM.ShowLockPanel(true);
		}
		else
		{
			UIM.ShowMenu (1);
		}
	}

	public void ClickedMoving()
	{
		if (MLM.nextMovingLevel == 0)
		{
			UIM.ShowLockPanel (false);
		}
		else
		{
			UIM.ShowMenu (3);
		}
	}

	public void ClickedLockPanel()
	{
		// A panel within 1 unit of x = 0 counts as open.
		if (Mathf.Abs(UIM.classicLockPanel.anchoredPosition.x) < 1f)
		{
			UIM.HideLockPanel(true);
		}
		else if (Mathf.Abs(UIM.movingLockPanel.anchoredPosition.x) < 1f)
		{
			UIM.HideLockPanel(false);
		}
	}

	public void ExitApplication()
	{
		Save tempSave = SaveManager.ReturnSaveFile();

		SaveManager.SaveSaveFile (tempSave);
		Application.Quit ();
	}

	void Update()
	{
		// Escape is handled in priority order, and only the first matching case runs. In order, it
		// resumes a paused game, leaves a loaded level for its menu, returns from a submenu to the
		// main menu, closes a mode offer, closes a lock panel, closes the quit screen, or opens
		// that screen from the main menu.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (UIM.pauseGame.anchoredPosition.x == 0f)
			{
				PauseGame(false);
            }
            else if (UIM.gameUI.activeInHierarchy && !UIM.overlyOverlayingImage.gameObject.activeInHierarchy && levelFullyLoaded)
            {
                ShowLevelsMenu();
            }
            else if (UIM.menuObjects[1].activeInHierarchy || UIM.menuObjects[2].activeInHierarchy || UIM.menuObjects[3].activeInHierarchy
                || UIM.menuObjects[4].activeInHierarchy || UIM.menuObjects[5].activeInHierarchy)
            {
                UIM.ShowMenu(0);
            }

			else if (Mathf.Abs(UIM.classicSpecialOffer.anchoredPosition.x) < 1f || Mathf.Abs(UIM.movingSpecialOffer.anchoredPosition.x) < 1f)
			{
				UIM.HideModesOffer();
			}
			else if (Mathf.Abs (UIM.classicLockPanel.anchoredPosition.x) < 1f)
			{
				UIM.HideLockPanel (true);
			}
			else if (Mathf.Abs (UIM.movingLockPanel.anchoredPosition.x) < 1f)
			{
				UIM.HideLockPanel (false);
			}

			else if (UIM.quitScreen.anchoredPosition.x == 0f)
			{
				QuitButton(false);
			}
			else if (UIM.menuObjects[0].activeInHierarchy)
			{
				QuitButton(true);
			}
		}
	}
}
