/*
 * Drives the game's screen-space UI: it switches menu pages, slides overlay panels (level end,
 * quit, pause, rate-us, special and mode offers, lock panels) in from an off-screen park position
 * at x = -1440, and keeps in-level widgets such as move counters, top stars, hint buttons and
 * sound buttons in step with flags read from GFM and the objects it exposes (GM, HM, AM, LcM, LLM,
 * CLM, MLM). Start parks every panel and fills the pressed sprites that the sound toggles later
 * apply. Many animations are coroutines that either step a fixed amount per frame or wait on Tween
 * helpers. Blocker objects stay active while a panel is sliding. Each sound toggle writes its
 * flags back through GFM.SaveOnlySound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour {

	// basic
	public RectTransform quitScreen;
	/// <summary>
	/// UnlockModes waits on the UnlockMe coroutine of these lock animators before it clears the
	/// matching unlock flag and saves.
	/// </summary>
	public LockUnlocking 	classicLock;
	public LockUnlocking 	movingLock;
	/// <summary>
	/// Each lock panel has a button that is switched off while the panel tweens, so it cannot be
	/// pressed mid-move.
	/// </summary>
	public RectTransform 	classicLockPanel;
	public GameObject		classicLockBtn;
	public RectTransform 	movingLockPanel;
	public GameObject 		movingLockBtn;
	[Header ("Special offers in menu")]
	public RectTransform	classicSpecialOffer;
	/// <summary>
	/// Each offer panel has a blocker that is switched on when its slide starts. It is switched off
	/// only after a slide-in has finished.
	/// </summary>
	public GameObject		classicSoButtonsBlocker;
	public RectTransform 	movingSpecialOffer;
	public GameObject 		movingSoButtonsBlocker;

	/// <summary>
	/// Menu pages. ShowMenu leaves only one entry active, and showing index 0 can bring up the mode
	/// offers.
	/// </summary>
	[Header ("MENU objects")]
	public List<GameObject> menuObjects = new List<GameObject>();

	[Header("SPRITES for changing")]
	public Sprite musicOn;
	public Sprite musicOnHover;
	public Sprite musicOff;
	public Sprite musicOffHover;
	public Sprite musicOn_nobg;
	public Sprite musicOnHover_nobg;
	public Sprite musicOff_nobg;
	public Sprite musicOffHover_nobg;
	/// <summary>
	/// Index 0 holds the pressed sprite for the on state and index 1 the one for the off state.
	/// Only pressedSprite is set, and Start fills these arrays.
	/// </summary>
	private SpriteState[] musicSprites = new SpriteState[2];
	private SpriteState[] musicSpritesWithoutBackground = new SpriteState[2];

	/// <summary>
	/// musicButtons[0] is the master switch, which uses the sprites with background; [1] is music
	/// and [2] is sounds, both using the no-background sprites. musicTextOnOff[0] and [1] are the
	/// music and sounds labels.
	/// </summary>
	[Header("BUTTONS for changing sprites, or other stuff")]
	public Button[] musicButtons;
	public Text[] musicTextOnOff;

	[Header("GAME related objects")]
	public GameObject gameUI;
	public GameObject gameBackground;
	public RectTransform[] topStars;
	public RectTransform[] topPanels;
	public RectTransform gameWon;
	public RectTransform pauseGame;
	public RectTransform startPlayingText;
	public RectTransform pathCompleteText;
	public Button 	restartGame;
	public Button 	hintsGame;
	public Text		hintsGamePlus1;
	public Image	hintsIcoHint;
	public Image	hintsIcoAd;
	public Button	faster;
	public Button	stepBack;
	/// <summary>
	/// Index 0 is the dash shown where a value does not apply. Indices 1 and 2 wrap the hint count,
	/// so a count of 3 is written as the Hint text followed by (3).
	/// </summary>
	private string[] stringsUsedInUI = new string[] {"-", "(", ")", "/"};
	public RectTransform overlyOverlayingImage;
	public GameObject bigPanelContent;
	public GameObject bigPanelLogo;
	/// <summary>
	/// Flying copies of the three top stars, indexed by collected stars minus one. topStarsPs holds
	/// the matching particle systems.
	/// </summary>
	public RectTransform[] topStarsForCollection;
	public ParticleSystem[] topStarsPs;
	// hint animation button
	public bool animateHintButton;
	public float animationTime = 0;
	public bool firstOrSecondIco;
	public AnimationCurve sizeAnimation;
	public AnimationCurve colorAnimation;


	[Header("GAME Won / Lost objects")]
	public Text wonPanelHeader;
	public Text solvedInText;
	public Text targetBestText;
	/// <summary>
	/// ShowStars enables the first collectedStars of these stars, and HideGameWon disables all of
	/// them.
	/// </summary>
	public CompleteStar[] wonStars;
	public Button levels;
	public Button home;
	public Button restart;
	public Button next;
	public Button hintsWonPanel;
	/// <summary>
	/// World-space sprite that MoveWithCursor swings toward the home button. ShowHidePauseGame
	/// changes its SpriteRenderer sorting order.
	/// </summary>
	public GameObject cursor;
	/// <summary>
	/// Reset to zero at every level-end slide. It drops to y = -640 when a rewarded ad is ready.
	/// </summary>
	public RectTransform plusHint;
	public Text bottomHint;
	public Text bottomPlusOne;

	[Header("Special offer")]
	public RectTransform	specialOfferPanel;
	public GameObject		specialButtonsBlocker;

	[Header("Rate us")]
	public RectTransform	rateUsPanel;
	public GameObject		rateUsButtonsBlocker;

	[Header("GAME texts")]
	public Text movesCountText;
	public Text targetMovesText;
	public Text bestMovesText;
	public Text levelNumText;

	[Header("Managers")]
	public GameFlowManager GFM;

	/// <summary>
	/// Shows only the first menu page, so menuObjects needs at least one entry, and
	/// topStarsForCollection needs three. Start then builds the sound sprite states and parks every
	/// overlay.
	/// </summary>
	void Start () {
		HideMovingTexts();
		menuObjects[0].SetActive(true);
		for (int i = 1; i < menuObjects.Count; i++) {
			menuObjects[i].SetActive(false);
		}

		musicSprites[0] = new SpriteState();
		musicSprites[0].pressedSprite = musicOnHover;
		musicSprites[1] = new SpriteState();
		musicSprites[1].pressedSprite = musicOffHover;

		musicSpritesWithoutBackground[0] = new SpriteState();
		musicSpritesWithoutBackground[0].pressedSprite = musicOnHover_nobg;
		musicSpritesWithoutBackground[1] = new SpriteState();
		musicSpritesWithoutBackground[1].pressedSprite = musicOffHover_nobg;

		topStarsForCollection[0].gameObject.SetActive(false);
		topStarsForCollection[1].gameObject.SetActive(false);
		topStarsForCollection[2].gameObject.SetActive(false);

		// Forcing gameUI on makes the following TriggerGame take its hide branch. That branch
		// calls GFM.GM.StopPlaying and deactivates the game-won, special-offer and rate-us panels,
		// which the next lines reactivate and park at x = -1440.
		gameUI.SetActive(true);
		TriggerGame();
		gameWon.gameObject.SetActive(true);
		gameWon.anchoredPosition = new Vector2 (-1440, 0);
		specialOfferPanel.gameObject.SetActive(true);
		specialOfferPanel.anchoredPosition = new Vector2 (-1440, 0);
		rateUsPanel.gameObject.SetActive(true);
		rateUsPanel.anchoredPosition = new Vector2 (-1440, 0);
		quitScreen.gameObject.SetActive(true);
		quitScreen.anchoredPosition = new Vector2 (-1440, 0);
		pauseGame.gameObject.SetActive(true);
		pauseGame.anchoredPosition = new Vector2 (-1440, 0);
		overlyOverlayingImage.gameObject.SetActive(false);
		classicLockPanel.anchoredPosition = new Vector2 (-1440, 0);
		classicLockPanel.gameObject.SetActive(true);
		movingLockPanel.anchoredPosition = new Vector2 (-1440, 0);
		movingLockPanel.gameObject.SetActive(true);
		classicSpecialOffer.gameObject.SetActive(true);
		classicSpecialOffer.anchoredPosition = new Vector2 (-1440, 0);
		movingSpecialOffer.gameObject.SetActive(true);
		movingSpecialOffer.anchoredPosition = new Vector2 (-1440, 0);

		bottomHint.gameObject.SetActive(false);
		bottomPlusOne.gameObject.SetActive(false);
		hintsGamePlus1.gameObject.SetActive(false);
	}

	/// <summary>
	/// Parks both banner texts at x = -1440 and hides them, so the next AnimGoOrComplCoroutine
	/// slides in from that point.
	/// </summary>
	private void HideMovingTexts() {
		startPlayingText.gameObject.SetActive(false);
		pathCompleteText.gameObject.SetActive(false);
		startPlayingText.anchoredPosition = new Vector2 (-1440, 0);
		pathCompleteText.anchoredPosition = new Vector2 (-1440, 0);
	}

	/// <summary>
	/// Activates only menuObjects[id]. An id outside the list leaves every page hidden.
	/// </summary>
	public void ShowMenu (int id) {
		for (int i = 0; i < menuObjects.Count; i++) {
			if (i == id) {
				menuObjects[i].SetActive(true);
			} else {
				menuObjects[i].SetActive(false);
			}
		}
		// Returning to the first menu may bring up the mode offers, unless an unlock is pending.
		if (id == 0 && !GFM.unlockClassicMode && !GFM.unlockMovingMode) {
			if (GFM.showClassicOffer || GFM.showMovingOffer) {
				ShowModesOffer();
			}
		}
	}

	public void HideMenus () {
		foreach (GameObject g in menuObjects) {
			g.SetActive(false);
		}
	}

	public void ShowLockPanel (bool classicOrMoving) {
		StartCoroutine (enShowLockPanel(classicOrMoving));
	}
	/// <summary>
	/// True means the classic panel and false the moving one. The panel tweens to the centre over
	/// 0.1 s and is then set to exactly zero, so later checks against x = 0 succeed.
	/// </summary>
	private IEnumerator enShowLockPanel (bool classicOrMoving) {
		if (classicOrMoving) {
			classicLockBtn.SetActive (false);
			yield return StartCoroutine (Tween.MoveToLocalPositionLinear (classicLockPanel, Vector3.zero, 0.1f));
			classicLockPanel.anchoredPosition = Vector3.zero;
			classicLockBtn.SetActive (true);
		} else {
			movingLockBtn.SetActive(false);
			yield return StartCoroutine (Tween.MoveToLocalPositionLinear (movingLockPanel, Vector3.zero, 0.1f));
			movingLockPanel.anchoredPosition = Vector3.zero;
			movingLockBtn.SetActive (true);
		}
	}

	public void HideLockPanel (bool classicOrMoving) {
		StartCoroutine (enHideLockPanel (classicOrMoving));
	}
	/// <summary>
	/// Tweens the panel out to x = +1440, then places it at -1440, so the next show comes in from
	/// the left again. The lock button stays off until the next show re-enables it.
	/// </summary>
	private IEnumerator enHideLockPanel (bool classicOrMoving) {
		if (classicOrMoving) {
			classicLockBtn.SetActive (false);
			yield return StartCoroutine (Tween.MoveToLocalPositionLinear (classicLockPanel, Vector3.right * 1440, 0.1f));
			classicLockPanel.localPosition = Vector3.left * 1440;
		} else {
			movingLockBtn.SetActive(false);
			yield return StartCoroutine (Tween.MoveToLocalPositionLinear (movingLockPanel, Vector3.right * 1440, 0.1f));
			movingLockPanel.localPosition = Vector3.left * 1440;
		}
	}

	/// <summary>
	/// Toggles the in-game UI according to whether gameUI is currently active in the hierarchy. The
	/// hide branch calls GM.StopPlaying before it deactivates anything.
	/// </summary>
	public void TriggerGame() {
		if (gameUI.activeInHierarchy) {
			GFM.GM.StopPlaying();
			gameUI.SetActive(false);
			gameBackground.SetActive(false);
			gameWon.gameObject.SetActive(false);
			specialOfferPanel.gameObject.SetActive(false);
			rateUsPanel.gameObject.SetActive(false);
		} else {
			gameUI.SetActive(true);
			gameBackground.SetActive(true);
			gameWon.gameObject.SetActive(true);
			specialOfferPanel.gameObject.SetActive(true);
			rateUsPanel.gameObject.SetActive(true);
		}
		// This exact comparison holds because the pause slide snaps the panel to exactly 0.
		// Whenever the pause screen is showing, toggling the game also calls PauseGame(false).
		if (pauseGame.anchoredPosition.x == 0) {
			GFM.PauseGame (false);
		}
	}

	/// <summary>
	/// Redraws the three sound buttons from GFM.music, GFM.sounds and GFM.allSounds without
	/// changing any flag. The master-off branch runs last and overrides both channel buttons to
	/// Off. For example, music = true with allSounds = false is shown as music Off.
	/// </summary>
	public void ReloadSoundStates() {
		if (GFM.music) {
			musicButtons[1].image.sprite = musicOn_nobg;
			musicButtons[1].spriteState = musicSpritesWithoutBackground[0];
			musicTextOnOff[0].text = GFM.LcM.On;
		} else {
			musicButtons[1].image.sprite = musicOff_nobg;
			musicButtons[1].spriteState = musicSpritesWithoutBackground[1];
			musicTextOnOff[0].text = GFM.LcM.Off;
		}

		if (GFM.sounds) {
			musicButtons[2].image.sprite = musicOn_nobg;
			musicButtons[2].spriteState = musicSpritesWithoutBackground[0];
			musicTextOnOff[1].text = GFM.LcM.On;
		} else {
			musicButtons[2].image.sprite = musicOff_nobg;
			musicButtons[2].spriteState = musicSpritesWithoutBackground[1];
			musicTextOnOff[1].text = GFM.LcM.Off;
		}

		if (GFM.allSounds) {
			musicButtons[0].image.sprite = musicOn;
			musicButtons[0].spriteState = musicSprites[0];
		} else {
			musicButtons[0].image.sprite = musicOff;
			musicButtons[0].spriteState = musicSprites[1];

			musicButtons[1].image.sprite = musicOff_nobg;
			musicButtons[1].spriteState = musicSpritesWithoutBackground[1];
			musicTextOnOff[0].text = GFM.LcM.Off;

			musicButtons[2].image.sprite = musicOff_nobg;
			musicButtons[2].spriteState = musicSpritesWithoutBackground[1];
			musicTextOnOff[1].text = GFM.LcM.Off;
		}
	}

	/// <summary>
	/// Flips the master switch. Turning it off clears only allSounds and stops both channels
	/// through AM, leaving the music and sounds flags unchanged. Turning it on also forces music
	/// and sounds to true and starts both.
	/// </summary>
	public void AllSoundsTrigger() {
		if (GFM.allSounds) {
			musicButtons[0].image.sprite = musicOff;
			musicButtons[0].spriteState = musicSprites[1];
			musicButtons[1].image.sprite = musicOff_nobg;
			musicButtons[1].spriteState = musicSpritesWithoutBackground[1];
			musicTextOnOff[0].text = GFM.LcM.Off;
			musicButtons[2].image.sprite = musicOff_nobg;
			musicButtons[2].spriteState = musicSpritesWithoutBackground[1];
			musicTextOnOff[1].text = GFM.LcM.Off;

			GFM.allSounds = false;
			GFM.AM.StartOrStopMusic(false);
			GFM.AM.StartOrStopSounds(false);
		} else {
			musicButtons[0].image.sprite = musicOn;
			musicButtons[0].spriteState = musicSprites[0];

			GFM.allSounds = true;
			musicButtons[1].image.sprite = musicOn_nobg;
			musicButtons[1].spriteState = musicSpritesWithoutBackground[0];
			musicTextOnOff[0].text = GFM.LcM.On;
			GFM.music = true;
			GFM.AM.StartOrStopMusic(true);

			musicButtons[2].image.sprite = musicOn_nobg;
			musicButtons[2].spriteState = musicSpritesWithoutBackground[0];
			musicTextOnOff[1].text = GFM.LcM.On;
			GFM.sounds = true;
			GFM.AM.StartOrStopSounds(true);
		}
		GFM.SaveOnlySound();
	}

	/// <summary>
	/// Handles three cases. With the master off, it turns music on and the master on, and sets
	/// sounds to false, so only music plays. With music on, it turns music off, and also turns the
	/// master off if sounds is already off. Otherwise it switches music back on. Example: allSounds
	/// true, music true, sounds false ends as music false, allSounds false.
	/// </summary>
	public void MusicTrigger() {
		if (!GFM.allSounds) {
			musicButtons[1].image.sprite = musicOn_nobg;
			musicButtons[1].spriteState = musicSpritesWithoutBackground[0];
			musicTextOnOff[0].text = GFM.LcM.On;
			GFM.music = true;
			GFM.AM.StartOrStopMusic(true);

			musicButtons[0].image.sprite = musicOn;
			musicButtons[0].spriteState = musicSprites[0];
			GFM.allSounds = true;
			// This branch does not redraw the sounds button, so that button keeps whatever look
			// was last drawn for it.
			GFM.sounds = false;
		} else if (GFM.music) {
			musicButtons[1].image.sprite = musicOff_nobg;
			musicButtons[1].spriteState = musicSpritesWithoutBackground[1];
			musicTextOnOff[0].text = GFM.LcM.Off;
			GFM.music = false;
			GFM.AM.StartOrStopMusic(false);
			if (!GFM.sounds) {
				musicButtons[0].image.sprite = musicOff;
				musicButtons[0].spriteState = musicSprites[1];
				GFM.allSounds = false;
			}
		} else {
			musicButtons[1].image.sprite = musicOn_nobg;
			musicButtons[1].spriteState = musicSpritesWithoutBackground[0];
			musicTextOnOff[0].text = GFM.LcM.On;
			GFM.music = true;
			GFM.AM.StartOrStopMusic(true);
		}
		GFM.SaveOnlySound();
	}

	/// <summary>
	/// Mirrors MusicTrigger for the sounds channel, button index 2 and label index 1. With the
	/// master off, it turns only sounds on and forces music to false. With sounds on, it turns
	/// sounds off, and the master too if music is off. Otherwise it switches sounds back on.
	/// </summary>
	public void SoundsTrigger() {
		if (!GFM.allSounds) {
			musicButtons[2].image.sprite = musicOn_nobg;
			musicButtons[2].spriteState = musicSpritesWithoutBackground[0];
			musicTextOnOff[1].text = GFM.LcM.On;
			GFM.sounds = true;
			GFM.AM.StartOrStopSounds(true);

			musicButtons[0].image.sprite = musicOn;
			musicButtons[0].spriteState = musicSprites[0];
			GFM.allSounds = true;
			GFM.music = false;
		} else if (GFM.sounds) {
			musicButtons[2].image.sprite = musicOff_nobg;
			musicButtons[2].spriteState = musicSpritesWithoutBackground[1];
			musicTextOnOff[1].text = GFM.LcM.Off;
			GFM.sounds = false;
			GFM.AM.StartOrStopSounds(false);
			if (!GFM.music) {
				musicButtons[0].image.sprite = musicOff;
				musicButtons[0].spriteState = musicSprites[1];
				GFM.allSounds = false;
			}
		} else {
			musicButtons[2].image.sprite = musicOn_nobg;
			musicButtons[2].spriteState = musicSpritesWithoutBackground[0];
			musicTextOnOff[1].text = GFM.LcM.On;
			GFM.sounds = true;
			GFM.AM.StartOrStopSounds(true);
		}
		GFM.SaveOnlySound();
	}

	public void EnableDisablingOverlay (bool YN) {
		if (YN) {
			overlyOverlayingImage.gameObject.SetActive(true);
		} else {
			overlyOverlayingImage.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the move count as the length of GM.movesHistory. For level types other than 1, it then
	/// lets DestroyUpperStar drop or restore top stars against the thresholds.
	/// </summary>
	public void RefreshMovesCount() {
		movesCountText.text = GFM.GM.movesHistory.Count.ToString();
		if (GFM.GM.typeOfThisLevel != 1) {
			DestroyUpperStar();
		}
	}

	/// <summary>
	/// Sets each per-level widget from typeOfThisLevel. Type 1 shows dashes and the logo in place
	/// of move numbers and stars. Type 2 swaps the step-back button for the faster button.
	/// topPanels[type] is the one panel left on, and a type outside 0 to 2 leaves topPanels
	/// untouched.
	/// </summary>
	public void SetAllLevelUiObjects() {
		restartGame.interactable = true;
		RefreshHintsCount(); // hint count
		if (GFM.GM.typeOfThisLevel != 1) {
			RefreshMovesCount(); // moves count
			targetMovesText.text = GFM.GM.LLM.movesForThreeStars.ToString();
			bestMovesText.text = GFM.GM.LLM.bestMoves.ToString();
			// Level ids are zero-based, so id 0 is shown as 1.
			levelNumText.text = (GFM.GM.thisLevelID + 1).ToString();
			bigPanelContent.SetActive (true);
			bigPanelLogo.SetActive (false);
			// All three top stars start visible on each level; DestroyUpperStar removes them as
			// the move count passes the targets.
			for (int i = 0; i < 3; i++) {
				topStars[i].gameObject.SetActive(true);
			}
		} else {
			movesCountText.text = stringsUsedInUI[0]; // moves count
			targetMovesText.text = stringsUsedInUI[0];
			bestMovesText.text = stringsUsedInUI[0];
			levelNumText.text = (GFM.GM.thisLevelID + 1).ToString();
			bigPanelContent.SetActive (false);
			bigPanelLogo.SetActive (true);
			for (int i = 0; i < 3; i++) {
				topStars[i].gameObject.SetActive(false);
			}
		}
		if (GFM.GM.typeOfThisLevel != 2) {
			faster.interactable = false;
			faster.gameObject.SetActive (false);
			stepBack.gameObject.SetActive (true);
		} else {
			faster.interactable = true;
			faster.gameObject.SetActive (true);
			stepBack.gameObject.SetActive (false);
		}
		switch (GFM.GM.typeOfThisLevel) {
		case 0:
			topPanels[0].gameObject.SetActive(true);
			topPanels[1].gameObject.SetActive(false);
			topPanels[2].gameObject.SetActive(false);
			break;
		case 1:
			topPanels[0].gameObject.SetActive(false);
			topPanels[1].gameObject.SetActive(true);
			topPanels[2].gameObject.SetActive(false);
			break;
		case 2:
			topPanels[0].gameObject.SetActive(false);
			topPanels[1].gameObject.SetActive(false);
			topPanels[2].gameObject.SetActive(true);
			break;
		}
		// Hides any flying collection stars left over from a previous level.
		for (int i = 0; i < 3; i++) {
			topStarsForCollection[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Updates the hint buttons, then labels both hint buttons with the Hint text, '(', the count
	/// and ')'. While GM.enabledHint is true, the in-game hint button and both icons are forced
	/// off, and CheckIngameHintButton returns early so it cannot re-enable them.
	/// </summary>
	public void RefreshHintsCount() {
		CheckIngameHintButton(); // can use second hint button
		if (GFM.GM.typeOfThisLevel == 2) {
			stepBack.interactable = false;
		} else {
			stepBack.interactable = true;
		}
		if (GFM.GM.enabledHint) {
			hintsGame.interactable = false;
			hintsIcoHint.gameObject.SetActive(false);
			hintsIcoAd.gameObject.SetActive(false);
		}
		hintsGame.GetComponentInChildren<Text>().text = GFM.LcM.Hint + stringsUsedInUI[1] + GFM.HM.currentHintCount.ToString() + stringsUsedInUI[2];
		hintsWonPanel.GetComponentInChildren<Text>().text = GFM.LcM.Hint + stringsUsedInUI[1] + GFM.HM.currentHintCount.ToString() + stringsUsedInUI[2];
	}

	/// <summary>
	/// With hints left, the button is usable and shows a still hint icon, reset to the unpulsed
	/// scale and colour that Update may have changed. With no hints, the button is usable and
	/// pulsing only when a rewarded ad is ready; otherwise it is disabled with both icons hidden.
	/// </summary>
	private void CheckIngameHintButton () {
		if (GFM.GM.enabledHint) {
			return;
		}
		if (GFM.HM.currentHintCount == 0) {
			if (AdManager.RewardIsAvailable() == true) {
				animateHintButton = true;
				hintsGame.interactable = true;
				hintsIcoHint.gameObject.SetActive(true);
				hintsIcoAd.gameObject.SetActive(false);
			} else {
				animateHintButton = false;
				hintsGame.interactable = false;
				hintsIcoHint.gameObject.SetActive(false);
				hintsIcoAd.gameObject.SetActive(false);
			}
		} else {
			animateHintButton = false;
			hintsGame.interactable = true;
			hintsIcoHint.gameObject.SetActive(true);
			hintsIcoHint.rectTransform.localScale = Vector3.one;
			hintsIcoHint.color = Color.white;
			hintsIcoAd.gameObject.SetActive(false);
		}
	}

	// collected star animation
	public void CollectStar(Vector3 pos) {
		StartCoroutine (enCollectStar(pos));
	}
	/// <summary>
	/// The index is collectedStars - 1, so GM.collectedStars must already include this star and be
	/// 1 to 3. The copy starts at the given world position and moves to its slot, (-170,-40),
	/// (0,10) or (170,-40), over 0.25 s while scaling to 2 and back in 0.22 s. Then the particles
	/// play, the real top star grows from zero in 0.1 s, and the copy is hidden.
	/// </summary>
	private IEnumerator enCollectStar (Vector3 position) {
		int collectedPresent = GFM.GM.collectedStars - 1;

		topStarsForCollection[collectedPresent].position = position;
		topStarsForCollection[collectedPresent].localRotation = Quaternion.identity;
		topStarsForCollection[collectedPresent].gameObject.SetActive (true);
		topStarsForCollection[collectedPresent].localScale = Vector3.one;

		if (collectedPresent == 0) {
			StartCoroutine(Tween.MoveToLocalPositionLinear(topStarsForCollection[collectedPresent], new Vector3(-170, -40, 0), 0.25f));
		} else if (collectedPresent == 1) {
			StartCoroutine(Tween.MoveToLocalPositionLinear(topStarsForCollection[collectedPresent], new Vector3(0, 10, 0), 0.25f));
		} else if (collectedPresent == 2) {
			StartCoroutine(Tween.MoveToLocalPositionLinear(topStarsForCollection[collectedPresent], new Vector3(170, -40, 0), 0.25f));
		}
		yield return StartCoroutine(Tween.ScaleToLocalScale(topStarsForCollection[collectedPresent], Vector3.one * 2, 0.1f));
		yield return StartCoroutine(Tween.ScaleToLocalScale(topStarsForCollection[collectedPresent], Vector3.one, 0.12f));

		topStarsPs[collectedPresent].Play();

		topStars[collectedPresent].localScale = Vector3.zero;
		topStars[collectedPresent].gameObject.SetActive(true);
		yield return StartCoroutine(Tween.ScaleToLocalScale(topStars[collectedPresent], Vector3.one, 0.1f));
		topStarsForCollection[collectedPresent].gameObject.SetActive(false);

		yield return null;
	}

	/// <summary>
	/// Checks only the highest visible star against the thresholds. Example with movesForThreeStars
	/// 10 and movesForTwoStars 15: move 11 drops star 2, move 16 drops star 1, stepping back to 15
	/// restores star 1, and stepping back to 10 restores star 2. Star 0 is never removed, and each
	/// call changes at most one star.
	/// </summary>
	public void DestroyUpperStar() {
		if (topStars[2].gameObject.activeInHierarchy) {
			if (GFM.GM.movesHistory.Count > GFM.LLM.movesForThreeStars) {
				StartCoroutine (enDestroyUpperStar(2, true));
			}
		} else if (topStars[1].gameObject.activeInHierarchy) {
			if (GFM.GM.movesHistory.Count > GFM.LLM.movesForTwoStars) {
				StartCoroutine (enDestroyUpperStar(1, true));
			} else if (GFM.GM.movesHistory.Count <= GFM.LLM.movesForThreeStars) {
				StartCoroutine (enDestroyUpperStar(2, false));
			}
		} else if (GFM.GM.movesHistory.Count <= GFM.LLM.movesForTwoStars) {
			StartCoroutine (enDestroyUpperStar(1, false));
		}
	}

	/// <summary>
	/// Does nothing unless the star sits at its home slot, so neither a second drop nor a show can
	/// start while a drop is moving it. A drop moves the star 300 units down, spins it 180 degrees
	/// and fades it over 0.5 s, then waits 0.55 s so all three finish. It then hides the star and
	/// restores its home position, rotation and colour so it can be shown again.
	/// </summary>
	private IEnumerator enDestroyUpperStar (int id, bool destroyOrShow) {
		if (id == 2 && topStars[id].localPosition != new Vector3 (170, -40, 0)) {
			yield break;
		}
		if (id == 1 && topStars[id].localPosition != new Vector3 (0, 10, 0)) {
			yield break;
		}
		if (destroyOrShow) {
			StartCoroutine (
				Tween.MoveToLocalPositionLinear (
					topStars [id], 
					new Vector3 (
						topStars [id].localPosition.x,
						topStars [id].localPosition.y - 300f,
						0
					),
					0.5f
				)
			);
			StartCoroutine (Tween.RotateToLocalRotation (topStars [id], new Vector3 (0f, 0f, 180f), 0.5f));
			StartCoroutine (Tween.ColorLerp (topStars [id].GetComponent<Image>(), Color.white, new Color (1f, 1f, 1f, 0f), 0.5f));

			yield return new WaitForSeconds (0.55f);

			topStars [id].gameObject.SetActive (false);
			if (id == 2) {
				topStars [id].localPosition = new Vector3 (170, -40, 0);
			} else if (id == 1) {
				topStars [id].localPosition = new Vector3 (0, 10, 0);
			}
			topStars [id].localRotation = Quaternion.Euler (Vector3.zero);
			topStars [id].GetComponent<Image> ().color = Color.white;
		} else {
			// A show grows the star from zero to full scale over 0.3 s.
			topStars [id].localScale = Vector3.zero;
			topStars [id].gameObject.SetActive (true);
			StartCoroutine (Tween.ScaleToLocalScale (topStars [id], Vector3.one, 0.3f));
		}
	}

	/// <summary>
	/// Slides the start text (go true) or the path-complete text (go false) in 150-unit steps per
	/// frame. From -1440, 9 steps reach -90, which is within 100 of the centre, so it snaps to 0
	/// and holds for 0.75 s. Ten more steps reach x = 1500, and HideMovingTexts then parks and
	/// hides it.
	/// </summary>
	public IEnumerator AnimGoOrComplCoroutine (bool go) {
		if (go) {
			startPlayingText.gameObject.SetActive(true);
			while (Mathf.Abs(startPlayingText.anchoredPosition.x) > 100f) {
				startPlayingText.anchoredPosition += new Vector2 (150f, 0f);
				yield return null;
			}
			startPlayingText.anchoredPosition = new Vector2 (0f, 0f);
			yield return new WaitForSeconds (0.75f);
			while (Mathf.Abs(startPlayingText.anchoredPosition.x) < 1500f) {
				startPlayingText.anchoredPosition += new Vector2 (150f, 0f);
				yield return null;
			}
			HideMovingTexts();
		} else {
			pathCompleteText.gameObject.SetActive(true);
			while (Mathf.Abs(pathCompleteText.anchoredPosition.x) > 100f) {
				pathCompleteText.anchoredPosition += new Vector2 (150f, 0f);
				yield return null;
			}
			pathCompleteText.anchoredPosition = new Vector2 (0f, 0f);
			yield return new WaitForSeconds (0.75f);
			while (Mathf.Abs(pathCompleteText.anchoredPosition.x) < 1500f) {
				pathCompleteText.anchoredPosition += new Vector2 (150f, 0f);
				yield return null;
			}
			HideMovingTexts();
		}
	}

	/// <summary>
	/// Reuses the level-end panel for a lost level: next is hidden, the hint button is shown, and
	/// try-again texts are set. GM.panelBlockingButtons is released only after the panel has slid
	/// in and the stars have played.
	/// </summary>
	public IEnumerator ShowGameLost () {
		GFM.GM.HideHint();
		home.gameObject.SetActive (false);
		levels.gameObject.SetActive (true);
		next.gameObject.SetActive (false);
		hintsWonPanel.gameObject.SetActive (true);
		restart.interactable = true;

		wonPanelHeader.text = GFM.LcM.Level + " " + (GFM.GM.thisLevelID + 1);
		solvedInText.text = GFM.LcM.TryAgain;
		targetBestText.text = GFM.LcM.OrUseHint;

		AdManager.ShowBanner ();
		yield return StartCoroutine (SlideGameWon(true));
		yield return StartCoroutine (ShowStars());
		GFM.GM.panelBlockingButtons.SetActive(false);
	}

	/// <summary>
	/// home starts hidden at the right slot (300,170). It replaces next only on the last level of
	/// the list for the type: classicLevelsList for 0, starLevelsList for 1, movingLevelsList for
	/// 2.
	/// </summary>
	public IEnumerator ShowGameWon () {
		home.gameObject.SetActive(false);
		home.gameObject.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (300, 170);
		levels.gameObject.SetActive(true);
		next.interactable = true;
		next.gameObject.SetActive (true);
		hintsWonPanel.gameObject.SetActive (false);
		restart.interactable = true;

		wonPanelHeader.text = GFM.LcM.Level + " " + (GFM.GM.thisLevelID + 1);
		if (GFM.GM.typeOfThisLevel != 1) {
			// For example, 12 moves with target 10 and best 9 gives the SolvedInMoves text, 12 and
			// the _moves text, followed by Target: 10 and Best: 9.
			solvedInText.text = GFM.LcM.SolvedInMoves + " " + GFM.GM.movesHistory.Count + " " + GFM.LcM._moves;
			targetBestText.text = GFM.LcM.Target + ": " + GFM.LLM.movesForThreeStars + "   " + GFM.LcM.Best + ": " + GFM.LLM.bestMoves;
		} else {
			solvedInText.text = GFM.LcM.LevelComplete;
			targetBestText.text = GFM.LcM.CollectedStars + ": " + GFM.GM.collectedStars;
		}
		switch (GFM.GM.typeOfThisLevel) {
		case 0:
			if (GFM.GM.thisLevelID == LevelManager.classicLevelsList.Count - 1) {
				next.gameObject.SetActive(false);
				home.gameObject.SetActive (true);
			}
			break;
		case 1:
			if (GFM.GM.thisLevelID == LevelManager.starLevelsList.Count - 1) {
				next.gameObject.SetActive(false);
				home.gameObject.SetActive (true);
			}
			break;
		case 2:
			if (GFM.GM.thisLevelID == LevelManager.movingLevelsList.Count - 1) {
				next.gameObject.SetActive(false);
				home.gameObject.SetActive (true);
			}
			break;
		}
		// With an unlock pending, the started coroutine runs its body up to its first yield at
		// once. So before the slide starts, home moves to the left slot and shows, while levels,
		// hints, next and restart are hidden or disabled.
		if (GFM.unlockClassicMode || GFM.unlockMovingMode) {
			StartCoroutine (ForcePlayerToGoToMenuAndSeeSomeShit());
		}

		yield return StartCoroutine (SlideGameWon(true));
		yield return StartCoroutine (ShowStars());
		GFM.GM.panelBlockingButtons.SetActive(false);

		// The cursor loop runs until cursor is deactivated, for example by HideGameShowMenu, so
		// this coroutine does not end before then.
		if (GFM.unlockClassicMode || GFM.unlockMovingMode) {
			yield return StartCoroutine (MoveWithCursor());
		}
	}

	/// <summary>
	/// A level-end panel within 1 unit of x = 0 counts as on screen, and the bottom animation
	/// plays; otherwise the in-game one plays.
	/// </summary>
	public void HintCollect () {
		if (Mathf.Abs(gameWon.transform.localPosition.x) < 1) {
			StartCoroutine (enEndHintCollect());
		} else {
			StartCoroutine (CollectIngameHint());
		}
	}
	/// <summary>
	/// bottomHint first copies the label with the old count. After 0.5 s, RefreshHintsCount updates
	/// the label and the copy picks up the new count. The +1 then rises 250 units over 1.5 s. From
	/// 0.8 s after the rise starts, the hint text fades over 0.5 s and then the +1 over 0.4 s. Both
	/// are hidden afterwards, and the +1 returns to zero for the next use.
	/// </summary>
	private IEnumerator enEndHintCollect () {
		bottomHint.color = new Color32(223, 190, 121, 255);
		bottomHint.text = hintsGame.GetComponentInChildren<Text>().text;
		bottomHint.gameObject.SetActive(true);
		bottomPlusOne.color = new Color32(223, 190, 121, 255);

		yield return new WaitForSeconds(0.2f);
		bottomHint.GetComponentInChildren<ParticleSystem>().Play();
		yield return new WaitForSeconds(0.3f);

		RefreshHintsCount();
		bottomPlusOne.gameObject.SetActive(true);
		bottomHint.text = hintsGame.GetComponentInChildren<Text>().text;

		// start moving plus 1 to top
		StartCoroutine (Tween.MoveToLocalPositionLinear(bottomPlusOne.rectTransform, Vector3.up * 250, 1.5f));

		yield return new WaitForSeconds(0.8f);
		yield return StartCoroutine (Tween.ColorLerp(bottomHint, new Color32(223, 190, 121, 255), new Color32(223, 190, 121, 0), 0.5f));
		yield return StartCoroutine (Tween.ColorLerp(bottomPlusOne, new Color32(223, 190, 121, 255), new Color32(223, 190, 121, 0), 0.4f));
		bottomHint.gameObject.SetActive(false);
		bottomPlusOne.gameObject.SetActive(false);
		bottomPlusOne.rectTransform.localPosition = Vector3.zero;
	}
	/// <summary>
	/// Shows +3 when GFM.threeHints is set, otherwise +1. RefreshHintsCount runs 0.3 s after the
	/// particle burst. The label then rises 250 units, fades over 0.4 s after 1.2 s, and is hidden
	/// and reset to zero.
	/// </summary>
	private IEnumerator CollectIngameHint () {
		if (GFM.threeHints) {
			hintsGamePlus1.text = "+3";
		} else {
			hintsGamePlus1.text = "+1";
		}
		hintsGamePlus1.color = new Color32(223, 190, 121, 255);
		hintsGamePlus1.gameObject.SetActive(true);
		hintsGame.GetComponentInChildren<ParticleSystem>().Play();

		yield return new WaitForSeconds(0.3f);

		RefreshHintsCount();

		// start moving plus 1 to top
		StartCoroutine (Tween.MoveToLocalPositionLinear(hintsGamePlus1.rectTransform, Vector3.up * 250, 1.5f));

		yield return new WaitForSeconds(1.2f);
		yield return StartCoroutine (Tween.ColorLerp(hintsGamePlus1, new Color32(223, 190, 121, 255), new Color32(223, 190, 121, 0), 0.4f));
		hintsGamePlus1.gameObject.SetActive(false);
		hintsGamePlus1.rectTransform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// The blocker is on only while the panel slides in. HideSpecialOffer switches it on and does
	/// not wait for the slide, so it stays on until a later ShowSpecialOffer finishes.
	/// </summary>
	public IEnumerator ShowSpecialOffer() {
		specialButtonsBlocker.SetActive(true);
		yield return StartCoroutine(SlideSpecialOffer(true));
		specialButtonsBlocker.SetActive(false);
	}

	public void HideSpecialOffer() {
		specialButtonsBlocker.SetActive(true);
		StartCoroutine(SlideSpecialOffer(false));
	}

	/// <summary>
	/// Uses the same blocker pattern as the special offer, so HideRateUs leaves
	/// rateUsButtonsBlocker on.
	/// </summary>
	public IEnumerator ShowRateUs() {
		rateUsButtonsBlocker.SetActive(true);
		yield return StartCoroutine (SlideRateUs(true));
		rateUsButtonsBlocker.SetActive(false);
	}
	public void HideRateUs() {
		rateUsButtonsBlocker.SetActive(true);
		StartCoroutine (SlideRateUs(false));
	}

	private IEnumerator ForcePlayerToGoToMenuAndSeeSomeShit () {
		// Moves home to the left slot and leaves it as the only usable way off the panel, because
		// levels and hints are hidden and next and restart are disabled.
		home.gameObject.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-300, 170);
		home.gameObject.SetActive(true);
		levels.gameObject.SetActive(false);
		hintsWonPanel.gameObject.SetActive (false);
		next.interactable = false;
		restart.interactable = false;

		yield return null;
	}
	/// <summary>
	/// Swings the cursor between home and a point 0.2 world units to the right of and below it.
	/// Each frame closes 7 % of the remaining gap, so the 0.28-unit diagonal drops under 0.01 in
	/// about 46 frames, and the cursor then snaps into place. Deactivation is checked only after
	/// each full round trip.
	/// </summary>
	private IEnumerator MoveWithCursor () {
		Vector3 to = home.transform.position;
		Vector3 from = new Vector3 (to.x + 0.2f, to.y - 0.2f);

		cursor.transform.position = from;
		cursor.SetActive (true);
		cursor.GetComponent<SpriteRenderer>().color = Color.white;

		while (cursor.activeInHierarchy) {
			while (Vector3.Distance(cursor.transform.position, to) > 0.01f) {
				cursor.transform.position = Vector3.Lerp (cursor.transform.position, to, 0.07f);
				yield return null;
			}
			cursor.transform.position = to;
			while (Vector3.Distance(cursor.transform.position, from) > 0.01f) {
				cursor.transform.position = Vector3.Lerp (cursor.transform.position, from, 0.07f);
				yield return null;
			}
			cursor.transform.position = from;
			yield return null;
		}
	}

	/// <summary>
	/// Leaves the level: slides the level-end panel out without waiting, hides the cursor, toggles
	/// the game UI off and shows menu 0. Pending unlocks take priority over offers. The offer
	/// branch starts enShowModesOffer directly, without ShowModesOffer's check for a ready rewarded
	/// ad.
	/// </summary>
	public void HideGameShowMenu () {
		StartCoroutine (HideGameWon());
		cursor.SetActive (false);
		TriggerGame();
		ShowMenu (0);
		if (GFM.unlockClassicMode || GFM.unlockMovingMode) {
			StartCoroutine (UnlockModes());
		} else if (GFM.showClassicOffer || GFM.showMovingOffer) {
			StartCoroutine (enShowModesOffer());
		}
	}
	public void UnlockMenuModes () {
		StartCoroutine (UnlockModes ());
	}
	/// <summary>
	/// Handles classic, then moving, one after the other. For each, it plays clip 0, waits for the
	/// lock animation, clears the unlock flag and calls CheckLockAndBadge. It then reads the save
	/// file, sets that mode's next level from its manager and writes the file back.
	/// </summary>
	private IEnumerator UnlockModes() {
		if (GFM.unlockClassicMode) {
			GFM.AM.PlayAudioClip (0);
			yield return StartCoroutine (classicLock.UnlockMe());
			GFM.unlockClassicMode = false;
			GFM.CLM.CheckLockAndBadge();
			Save temp = SaveManager.ReturnSaveFile();
			temp.nextClassicLevel = GFM.CLM.nextClassicLevel;
			SaveManager.SaveSaveFile(temp);
			// bad bad bad, but I don't want offer to pop-up again if I am to seek immediate unlocking.
			GFM.showClassicOffer = false;
		}
		if (GFM.unlockMovingMode) {
			GFM.AM.PlayAudioClip (0);
			yield return StartCoroutine (movingLock.UnlockMe());
			GFM.unlockMovingMode = false;
			GFM.MLM.CheckLockAndBadge();
			Save temp = SaveManager.ReturnSaveFile();
			temp.nextMovingLevel = GFM.MLM.nextMovingLevel;
			SaveManager.SaveSaveFile(temp);
			GFM.showMovingOffer = false;
		}
	}

	public void ShowModesOffer () {
		// show only if ad is available
		if (!AdManager.RewardIsAvailable()) {
			return;
		}
		StartCoroutine (enShowModesOffer());
	}
	/// <summary>
	/// Shows the classic offer fully before starting the moving one. A mode whose unlock is still
	/// pending is skipped.
	/// </summary>
	private IEnumerator enShowModesOffer() {
		if (GFM.showClassicOffer && !GFM.unlockClassicMode) {
			classicSoButtonsBlocker.SetActive(true);
			yield return StartCoroutine(SlideClassicSpecial(true));
			classicSoButtonsBlocker.SetActive(false);
		}
		if (GFM.showMovingOffer && !GFM.unlockMovingMode) {
			movingSoButtonsBlocker.SetActive(true);
			yield return StartCoroutine(SlideMovingSpecial(true));
			movingSoButtonsBlocker.SetActive(false);
		}
	}

	/// <summary>
	/// Slides out only the offers that are on screen, within 1 unit of x = 0. Their blockers stay
	/// on because the slides are not awaited.
	/// </summary>
	public void HideModesOffer () {
		if (Mathf.Abs (classicSpecialOffer.localPosition.x) < 1) {
			classicSoButtonsBlocker.SetActive(true);
			StartCoroutine(SlideClassicSpecial(false));
		}
		if (Mathf.Abs (movingSpecialOffer.localPosition.x) < 1) {
			movingSoButtonsBlocker.SetActive(true);
			StartCoroutine(SlideMovingSpecial(false));
		}
	}

	/// <summary>
	/// The slide coroutines share one scheme and do nothing while the panel is inactive in the
	/// hierarchy. Sliding in adds 200 per frame until the panel is within 200 of the centre, then
	/// snaps it to 0; from -1440 that takes 7 frames to reach -40. Sliding out keeps moving right
	/// until |x| reaches 1440, which from 0 takes 8 frames to 1600, then jumps back to -1440.
	/// </summary>
	private IEnumerator SlideClassicSpecial (bool inOut) {
		if (!classicSpecialOffer.gameObject.activeInHierarchy) {
			yield break;
		}
		if (inOut) {
			while (Mathf.Abs(classicSpecialOffer.anchoredPosition.x) > 200f) {
				classicSpecialOffer.anchoredPosition += new Vector2 (200f, 0f);
				yield return null;
			}
			classicSpecialOffer.anchoredPosition = new Vector2(0f, 0f);
		} else {
			while (Mathf.Abs(classicSpecialOffer.anchoredPosition.x) < 1440f) {
				classicSpecialOffer.anchoredPosition += new Vector2 (200f, 0f);
				yield return null;
			}
			classicSpecialOffer.anchoredPosition = new Vector2(-1440, 0);
		}
	}

	/// <summary>
	/// Same scheme as SlideClassicSpecial, applied to the moving-mode offer.
	/// </summary>
	private IEnumerator SlideMovingSpecial (bool inOut) {
		if (!movingSpecialOffer.gameObject.activeInHierarchy) {
			yield break;
		}
		if (inOut) {
			while (Mathf.Abs(movingSpecialOffer.anchoredPosition.x) > 200f) {
				movingSpecialOffer.anchoredPosition += new Vector2 (200f, 0f);
				yield return null;
			}
			movingSpecialOffer.anchoredPosition = new Vector2(0f, 0f);
		} else {
			while (Mathf.Abs(movingSpecialOffer.anchoredPosition.x) < 1440f) {
				movingSpecialOffer.anchoredPosition += new Vector2 (200f, 0f);
				yield return null;
			}
			movingSpecialOffer.anchoredPosition = new Vector2(-1440, 0);
		}
	}

	/// <summary>
	/// Waits for the slide-out before hiding the banner and the won stars, so ShowStars can replay
	/// them next time.
	/// </summary>
	public IEnumerator HideGameWon () {
		GFM.GM.HideHint();
		yield return StartCoroutine (SlideGameWon(false));
		AdManager.HideBanner ();
		foreach (CompleteStar s in wonStars) {
			s.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// plusHint is shown and reset to the centre at every slide. On slide-in with a rewarded ad
	/// ready, it drops 40 units per frame: 15 frames reach -600, then it snaps to -640.
	/// </summary>
	private IEnumerator SlideGameWon (bool inOut) {
		if (!gameWon.gameObject.activeInHierarchy) {
			yield break;
		}
		plusHint.gameObject.SetActive (true);
		plusHint.localPosition = Vector3.zero;
		if (inOut) {
			while (Mathf.Abs(gameWon.anchoredPosition.x) > 200f) {
				gameWon.anchoredPosition += new Vector2 (200f, 0f);
				yield return null;
			}
			gameWon.anchoredPosition = new Vector2(0f, 0f);
			// show animation for add of hint
			if (AdManager.RewardIsAvailable()) {
				while (plusHint.localPosition.y > -600) {
					plusHint.localPosition -= Vector3.up * 40;
					yield return null;
				}
				plusHint.localPosition = new Vector3 (0, -640, 0);
			}
		} else {
			while (Mathf.Abs(gameWon.anchoredPosition.x) < 1440f) {
				gameWon.anchoredPosition += new Vector2 (200f, 0f);
				yield return null;
			}
			gameWon.anchoredPosition = new Vector2(-1440, 0);
		}
	}

	/// <summary>
	/// Same slide scheme as the mode offers, applied to the special-offer panel.
	/// </summary>
	private IEnumerator SlideSpecialOffer (bool inOut) {
		if (!specialOfferPanel.gameObject.activeInHierarchy) {
			yield break;
		}
		if (inOut) {
			while (Mathf.Abs(specialOfferPanel.anchoredPosition.x) > 200f) {
				specialOfferPanel.anchoredPosition += new Vector2 (200f, 0f);
				yield return null;
			}
			specialOfferPanel.anchoredPosition = new Vector2(0f, 0f);
		} else {
			while (Mathf.Abs(specialOfferPanel.anchoredPosition.x) < 1440f) {
				specialOfferPanel.anchoredPosition += new Vector2 (200f, 0f);
				yield return null;
			}
			specialOfferPanel.anchoredPosition = new Vector2(-1440, 0);
		}
	}

	/// <summary>
	/// Same slide scheme, applied to the rate-us panel; OnApplicationFocus relies on it snapping to
	/// exactly 0.
	/// </summary>
	private IEnumerator SlideRateUs (bool inOut) {
		if (!rateUsPanel.gameObject.activeInHierarchy) {
			yield break;
		}
		if (inOut) {
			while (Mathf.Abs(rateUsPanel.anchoredPosition.x) > 200f) {
				rateUsPanel.anchoredPosition += new Vector2 (200f, 0f);
				yield return null;
			}
			rateUsPanel.anchoredPosition = new Vector2(0f, 0f);
		} else {
			while (Mathf.Abs(rateUsPanel.anchoredPosition.x) < 1440f) {
				rateUsPanel.anchoredPosition += new Vector2 (200f, 0f);
				yield return null;
			}
			rateUsPanel.anchoredPosition = new Vector2(-1440, 0);
		}
	}

	/// <summary>
	/// Enables and plays one won star per collected star, then plays audio clip 10, 11 or 12 for
	/// it; each star takes 0.45 s. collectedStars must not exceed wonStars.Length.
	/// </summary>
	private IEnumerator ShowStars () {
		for (int i = 0; i < GFM.GM.collectedStars; i++) {
			wonStars[i].gameObject.SetActive(true);
			wonStars[i].ShowStar();
			yield return new WaitForSeconds(0.15f);
			GFM.AM.PlayAudioClip (i + 10);
			yield return new WaitForSeconds(0.3f);
		}
	}

	/// <summary>
	/// True slides the quit screen in and false slides it out, using the shared panel scheme.
	/// </summary>
	public IEnumerator ShowHideQuitGame(bool showHide) {
		if (!quitScreen.gameObject.activeInHierarchy)
		{
			yield break;
		}
		if (showHide) {
			while (Mathf.Abs(quitScreen.anchoredPosition.x) > 200f) {
				quitScreen.anchoredPosition += new Vector2 (200f, 0f);
				yield return null;
			}
			quitScreen.anchoredPosition = new Vector2(0f, 0f);
		} else {
			while (Mathf.Abs(quitScreen.anchoredPosition.x) < 1440f) {
				quitScreen.anchoredPosition += new Vector2 (200f, 0f);
				yield return null;
			}
			quitScreen.anchoredPosition = new Vector2(-1440, 0);
		}
	}

	/// <summary>
	/// Works like the quit slide, but the cursor's sorting order drops to 15 while the pause panel
	/// comes in and returns to 25 when it leaves. This changes which renderers the cursor draws
	/// above.
	/// </summary>
	public IEnumerator ShowHidePauseGame(bool showHide) {
		if (!pauseGame.gameObject.activeInHierarchy)
		{
			yield break;
		}
		if (showHide) {
			cursor.GetComponent<SpriteRenderer> ().sortingOrder = 15;
			while (Mathf.Abs(pauseGame.anchoredPosition.x) > 200f) {
				pauseGame.anchoredPosition += new Vector2 (200f, 0f);
				yield return null;
			}
			pauseGame.anchoredPosition = new Vector2(0f, 0f);
		} else {
			cursor.GetComponent<SpriteRenderer> ().sortingOrder = 25;
			while (Mathf.Abs(pauseGame.anchoredPosition.x) < 1440f) {
				pauseGame.anchoredPosition += new Vector2 (200f, 0f);
				yield return null;
			}
			pauseGame.anchoredPosition = new Vector2(-1440, 0);
		}
	}

	/// <summary>
	/// Pulses the icons only while the game UI is active and animateHintButton is on. Both curves
	/// are sampled at animationTime. Once it passes one second, the other icon takes over and time
	/// restarts at 0, so the hint and ad icons alternate every second.
	/// </summary>
	void Update () {
		if (gameUI.activeInHierarchy) {
			if (animateHintButton) {
				if (firstOrSecondIco) {
					hintsIcoHint.gameObject.SetActive(true);
					hintsIcoAd.gameObject.SetActive(false);
					hintsIcoHint.rectTransform.localScale = Vector3.one * sizeAnimation.Evaluate(animationTime);
					hintsIcoHint.color = new Color(1, 1, 1, colorAnimation.Evaluate(animationTime));
				} else {
					hintsIcoHint.gameObject.SetActive(false);
					hintsIcoAd.gameObject.SetActive(true);
					hintsIcoAd.rectTransform.localScale = Vector3.one * sizeAnimation.Evaluate(animationTime);
					hintsIcoAd.color = new Color(1, 1, 1, colorAnimation.Evaluate(animationTime));
				}
				animationTime += Time.deltaTime;
				if (animationTime > 1) {
					firstOrSecondIco = !firstOrSecondIco;
					animationTime = 0;
				}
			}
		}
	}
	/// <summary>
	/// On regaining focus, restarts only the channels whose flags are on, and only when the master
	/// is on. If the rate-us panel sits at local x = 0, meaning it is on screen,
	/// GFM.ContinueNextLevel is called. On losing focus, the same channels stop without any flag
	/// changing.
	/// </summary>
	private void OnApplicationFocus(bool hasFocus) {
		if (hasFocus) {
			if (GFM.allSounds) {
				if (GFM.sounds) {
					GFM.AM.StartOrStopSounds(true);
				}
				if (GFM.music) {
					GFM.AM.StartOrStopMusic(true);
				}
			}
			if (rateUsPanel.localPosition.x == 0) {
				GFM.ContinueNextLevel();
			}
		} else {
			if (GFM.allSounds) {
				if (GFM.sounds) {
					GFM.AM.StartOrStopSounds(false);
				}
				if (GFM.music) {
					GFM.AM.StartOrStopMusic(false);
				}
			}
		}
	}
}
