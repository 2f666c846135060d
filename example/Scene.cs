// The game's scene. In Unity the engine loads it and sets each script's fields; here it is built in
// code with the engine stand-in: the managers, the menus and panels, the board with its tile pools,
// and every button wired to the handler it stands for. Art is missing: every sprite is blank.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's objects in code and answers the queries and input that Program uses. The
/// constructor adds the manager components to one object under an inactive root and links their
/// references. It then builds the audio sources, the board with its pooled tiles, and the canvas
/// with menus, level screen and slide-in panels, and finally activates the root. Building also
/// fills three lists: panels start sections in Show, blockers stop buttons under them from being
/// tapped, and marks name images. DrawOrder, InView and Covered read the canvas depth-first, a
/// later object lying over an earlier one. Tap clicks only a button they find visible and
/// uncovered, and Swipe feeds touches a frame at a time.
/// </summary>
public class Scene
{
	/// <summary>
	/// GFM, GM and UIM are components on the managers object, kept here so that Program.Show and
	/// Swipe can reach them.
	/// </summary>
	public GameFlowManager GFM;
	public GameManager GM;
	public UIManager UIM;
	/// <summary>
	/// Swipe projects board cells through this camera to screen points.
	/// </summary>
	public Camera camera;
	/// <summary>
	/// The root of DrawOrder, so only objects under it can be shown, tapped or covered.
	/// </summary>
	public GameObject canvas;
	public ExceptionHandler exceptions;
	/// <summary>The menus and panels, which show names.</summary>
	public List<GameObject> panels = new List<GameObject>();
	/// <summary>What covers the buttons drawn before it: the panels and the blockers.</summary>
	public List<GameObject> blockers = new List<GameObject>();
	/// <summary>Images that show names: locks, badges and stars.</summary>
	public List<GameObject> marks = new List<GameObject>();

	private Sprite blank = new Sprite("blank");

	/// <summary>
	/// Builds the scene inactive, sets the fields, then wakes it as loading a scene does. The
	/// thresholds are the stars that open classic and moving mode.
	/// </summary>
	public Scene(int width = 720, int starsForClassicMode = 21, int starsForMovingMode = 42)
	{
		GameObject root = new GameObject("scene");
		// While the root is inactive, components added under it are not woken, so every field can
		// be set first. Activating the root at the end wakes them all.
		root.SetActive(false);

		camera = Child(root, "camera", false).AddComponent<Camera>();
		camera.transform.localPosition = new Vector3(0, 0, -10);
		camera.pixelWidth = width;
		// A portrait screen by integer division: a width of 720 gives 1280, and 721 gives 11536 /
		// 9, that is 1281.
		camera.pixelHeight = width * 16 / 9;

		// Every manager sits on this one object, and the lines after it link each manager to the
		// others it uses.
		GameObject managers = Child(root, "managers", false);
		GFM = managers.AddComponent<GameFlowManager>();
		GFM.LM = managers.AddComponent<LevelManager>();
		GFM.HM = managers.AddComponent<HintsManager>();
		GFM.UIM = UIM = managers.AddComponent<UIManager>();
		GFM.GM = GM = managers.AddComponent<GameManager>();
		GFM.LcM = managers.AddComponent<LocalizationManager>();
		GFM.RM = managers.AddComponent<ResolutionManager>();
		GFM.AM = managers.AddComponent<AudioManager>();
		GFM.SM = managers.AddComponent<SwipeManager>();
		GFM.LLM = managers.AddComponent<LoadedLevelManager>();
		GFM.CLM = managers.AddComponent<ClassicLevelManager>();
		GFM.SLM = managers.AddComponent<StarLevelManager>();
		GFM.MLM = managers.AddComponent<MovingLevelManager>();
		GFM.CSRS = managers.AddComponent<ScrollRectScript>();
		GFM.SSRS = managers.AddComponent<StarScrollRectScript>();
		GFM.MSRS = managers.AddComponent<MovingScrollRectScript>();
		exceptions = managers.AddComponent<ExceptionHandler>();
		GM.SplineM = managers.AddComponent<BezierSpline>();
		GFM.starsForClassicMode = starsForClassicMode;
		GFM.starsForMovingMode = starsForMovingMode;
		GFM.specialOfferTimeout = 180;
		GFM.interstitialTimeout = 90;
		// The chained assignment gives each of these managers the same GFM.
		GFM.HM.GFM = UIM.GFM = GM.GFM = GFM.LcM.GFM = GFM.AM.GFM = GFM.CLM.GFM = GFM.SLM.GFM = GFM.MLM.GFM = GFM;
		GFM.CSRS.GFM = GFM.SSRS.GFM = GFM.MSRS.GFM = GFM;
		GM.UIM = UIM;
		GM.LLM = GFM.LLM;
		GFM.LLM.GM = GFM.SM.GM = GM.SplineM.GM = GM;

		BuildAudio(managers);
		// The board is built before the UI because BuildGame wires the faster button to the ball's
		// BallScript, which BuildBoard adds.
		BuildBoard(root);
		BuildUI(root);

		root.SetActive(true);
	}

	private void BuildAudio(GameObject managers)
	{
		AudioManager AM = GFM.AM;
		AM.musicSource = Child(managers, "music", false).AddComponent<AudioSource>();
		AM.musicSource.loop = true;
		AM.soundSource = Child(managers, "sounds", false).AddComponent<AudioSource>();
		AM.ballSource = Child(managers, "ball-sound", false).AddComponent<AudioSource>();
		// Sixteen slots, with only 0, 10 to 12 and 15 filled; the rest stay null.
		AM.clips = new AudioClip[16];
		AM.clips[0] = new AudioClip("unlock");
		AM.clips[10] = new AudioClip("star-1");
		AM.clips[11] = new AudioClip("star-2");
		AM.clips[12] = new AudioClip("star-3");
		AM.clips[15] = new AudioClip("win");
		AM.tileCreation = new AudioClip("tile-created");
		AM.tileSwipe = new AudioClip("tile-swiped");
		AM.ballRolling = new AudioClip("ball-rolling");
		AM.songs = new AudioClip[] { new AudioClip("song-1"), new AudioClip("song-2"), new AudioClip("song-3") };
	}

	/// <summary>
	/// The board in world space: start, end, ball, selector, hand and three pools of 25 tiles, each
	/// with a collider and a star.
	/// </summary>
	private void BuildBoard(GameObject root)
	{
		GameObject gameParent = Child(root, "game", false);
		GameObject board = Child(gameParent, "board", false);
		GFM.gameParent = gameParent;
		GFM.RM.gameParent = gameParent.transform;
		// The board is the tile spawner, and Swipe turns its local cell coordinates into world
		// points through its transform.
		GFM.LLM.tileSpawner = board;
		GFM.LLM.SM = board.AddComponent<SizeManager>();

		// Ids 2 and 3 are the ones Cell prints as S and E. The pools below use 1, 4 and 5, which
		// it prints as #, a straight and a corner.
		GM.start = Tile(board, "start", 2, "start");
		GM.end = Tile(board, "end", 3, "end");
		// Named Hint because ShowBoard finds it by that name under the end. It starts hidden.
		GameObject hint = Sprite(GM.end, "Hint");
		hint.AddComponent<Hint>();
		hint.SetActive(false);
		GM.ball = Sprite(board, "ball");
		GM.ball.AddComponent<BallScript>().GM = GM;
		GM.selector = Sprite(board, "selector");
		GM.hand = Sprite(board, "hand");

		GM.empty = Pool<Emptys>(board, "empty", 1);
		GM.straight = Pool<Straights>(board, "straight", 4);
		GM.corner = Pool<Corners>(board, "corner", 5);
	}

	private T Pool<T>(GameObject board, string kind, int id) where T : TilesPool, new()
	{
		T pool = Child(board, kind + "-pool", false).AddComponent<T>();
		// Each pooled tile starts inactive with a collider and an inactive child named Star, the
		// name Cell looks up, and the Star holds a particle system.
		for (int i = 0; i < 25; i++)
		{
			GameObject tile = Tile(pool.gameObject, kind, id, kind);
			tile.AddComponent<BoxCollider2D>();
			GameObject star = Sprite(tile, "Star");
			star.AddComponent<Star>();
			Child(star, "particles", false).AddComponent<ParticleSystem>();
			star.SetActive(false);
			tile.SetActive(false);
			pool.tiles.Add(tile);
		}
		return pool;
	}

	private GameObject Tile(GameObject parent, string name, int id, string tag)
	{
		GameObject go = Sprite(parent, name);
		// The tags are the kind names: start, end, empty, straight and corner.
		go.tag = tag;
		go.AddComponent<Tiles>().id = id;
		return go;
	}

	private GameObject Sprite(GameObject parent, string name)
	{
		// Board objects are plain children without a RectTransform, each drawn by a
		// SpriteRenderer.
		GameObject go = Child(parent, name, false);
		go.AddComponent<SpriteRenderer>().sprite = blank;
		return go;
	}

	private void BuildUI(GameObject root)
	{
		canvas = Child(root, "canvas");
		UIM.gameBackground = Child(canvas, "game-background");

		// Menus go into panels but not into blockers, so each one begins a section in Show yet
		// hides nothing.
		GameObject main = Menu("main-menu");
		GameObject classicMenu = Menu("classic-menu");
		GameObject starMenu = Menu("star-menu");
		GameObject movingMenu = Menu("moving-menu");
		GameObject settings = Menu("settings-menu");
		GameObject language = Menu("language-menu");
		// The list order gives the numbers ShowMenu takes: 0 main, 2 star, 4 settings and 5
		// language, as the buttons below use.
		UIM.menuObjects = new List<GameObject> { main, classicMenu, starMenu, movingMenu, settings, language };
		GFM.RM.titleLogo = new RectTransform[] { Picture(main, "logo").rectTransform, Picture(settings, "logo").rectTransform, Picture(language, "logo").rectTransform };

		GameObject modes = Child(main, "mode-buttons");
		GFM.RM.mainMenuButtonsParent = (RectTransform)modes.transform;
		// The star button opens its menu directly, while classic and moving go through
		// GameFlowManager handlers.
		Button star = MakeButton(modes, "star", () => UIM.ShowMenu(2), 0, 340);
		Button classic = MakeButton(modes, "classic", GFM.ClickedClassic, 0, 40);
		Button moving = MakeButton(modes, "moving", GFM.ClickedMoving, 0, -260);
		GFM.RM.mainMenuButtons = new RectTransform[] { (RectTransform)star.transform, (RectTransform)classic.transform, (RectTransform)moving.transform };
		MakeButton(main, "settings", () => UIM.ShowMenu(4), -200, -560);
		MakeButton(main, "language", () => UIM.ShowMenu(5), 200, -560);

		// Each mode button carries a star-count label and a badge, and classic and moving also
		// carry a lock overlay. Badges and locks are marks, so Show lists them.
		GFM.SLM.starsInMainMenu = Label(star.gameObject, "star-stars", "");
		GFM.SLM.badge = Mark(star.gameObject, "star-badge");
		GFM.CLM.starsInMainMenu = Label(classic.gameObject, "classic-stars", "");
		GFM.CLM.badge = Mark(classic.gameObject, "classic-badge");
		UIM.classicLock = Lock(classic.gameObject, "classic-lock");
		GFM.CLM.lockPanel = UIM.classicLock.gameObject;
		GFM.CLM.starsOnLock = UIM.classicLock.lockText;
		GFM.MLM.starsInMainMenu = Label(moving.gameObject, "moving-stars", "");
		GFM.MLM.badge = Mark(moving.gameObject, "moving-badge");
		UIM.movingLock = Lock(moving.gameObject, "moving-lock");
		GFM.MLM.lockPanel = UIM.movingLock.gameObject;
		GFM.MLM.starsOnLock = UIM.movingLock.lockText;

		GFM.CLM.twentyLevelParents = LevelMenu(classicMenu, "classic", 0, GFM.CSRS, out GFM.CLM.starsInMenu, out GFM.RM.classicLevelsStuff);
		GFM.SLM.twentyLevelParents = LevelMenu(starMenu, "star", 1, GFM.SSRS, out GFM.SLM.starsInMenu, out GFM.RM.starLevelsStuff);
		GFM.MLM.twentyLevelParents = LevelMenu(movingMenu, "moving", 2, GFM.MSRS, out GFM.MLM.starsInMenu, out GFM.RM.movingLevelsStuff);

		// Index 1 is music and index 2 is sounds, matching the on/off labels added to those
		// buttons next.
		UIM.musicButtons = new Button[]
		{
			MakeButton(settings, "all-sounds", UIM.AllSoundsTrigger, 0, 300),
			MakeButton(settings, "music", UIM.MusicTrigger, 0, 0),
			MakeButton(settings, "sounds", UIM.SoundsTrigger, 0, -300),
		};
		UIM.musicTextOnOff = new Text[] { Label(UIM.musicButtons[1].gameObject, "music-on-off", ""), Label(UIM.musicButtons[2].gameObject, "sounds-on-off", "") };
		UIM.musicOn = UIM.musicOnHover = UIM.musicOff = UIM.musicOffHover = blank;
		UIM.musicOn_nobg = UIM.musicOnHover_nobg = UIM.musicOff_nobg = UIM.musicOffHover_nobg = blank;
		// English is language 1 and Deutsch is language 0.
		MakeButton(language, "english", () => ChooseLanguage(1), 0, 150);
		MakeButton(language, "deutsch", () => ChooseLanguage(0), 0, -150);
		// All five sub-menus get a button named main-menu at the same spot. Tap clicks the first
		// one in draw order that is in view and uncovered.
		foreach (GameObject menu in new GameObject[] { classicMenu, starMenu, movingMenu, settings, language })
			MakeButton(menu, "main-menu", () => UIM.ShowMenu(0), -500, 800);

		// Children drawn later lie over earlier ones, so the level screen is built before the
		// panels, and the splash comes last, over everything.
		BuildGame();
		BuildPanels();

		GFM.splashScreen = Child(canvas, "splash");
		GFM.splashScreen.AddComponent<Image>().sprite = blank;
		panels.Add(GFM.splashScreen);
		// As a blocker drawn last, the splash covers every button while it is in view.
		blockers.Add(GFM.splashScreen);
	}

	private void ChooseLanguage(int language)
	{
		GFM.LcM.ChangeLanguagetTo(language);
		GFM.SaveOnlyLanguage(language);
	}

	private LockUnlocking Lock(GameObject parent, string name)
	{
		// The overlay is a mark whose own Image becomes the lock image. Its star label is named
		// after it with -stars added.
		GameObject overlay = Mark(parent, name);
		LockUnlocking lockUnlocking = overlay.AddComponent<LockUnlocking>();
		lockUnlocking.lockImage = overlay.GetComponent<Image>();
		lockUnlocking.lockText = Label(overlay, name + "-stars", "");
		lockUnlocking.particles = Child(overlay, "particles").AddComponent<ParticleSystem>();
		return lockUnlocking;
	}

	/// <summary>
	/// A mode's menu: its star count and one page of twenty level buttons named mode-1 to mode-20.
	/// </summary>
	private TwentyLevelsManager[] LevelMenu(GameObject menu, string mode, int modeNumber, ScrollRectScript scroll, out Text stars, out GridLayoutGroup[] grids)
	{
		stars = Label(menu, mode + "-menu-stars", "");
		GameObject content = Child(menu, "levels");
		// The scroll script gets the content object that holds the pages, and only one page is
		// built.
		scroll.content = (RectTransform)content.transform;

		GameObject page = Child(content, mode + "-page-1");
		TwentyLevelsManager twenty = page.AddComponent<TwentyLevelsManager>();
		grids = new GridLayoutGroup[] { page.AddComponent<GridLayoutGroup>() };
		for (int i = 0; i < 20; i++)
		{
			// Four columns by five rows: x = -450 + 300 × (i mod 4) and y = 600 - 240 × (i / 4).
			// Level 6, at i = 5, sits at -150, 360.
			Button button = MakeButton(page, mode + "-" + (i + 1), null, -450 + 300 * (i % 4), 600 - 240 * (i / 4));
			LevelSelectionButton level = button.gameObject.AddComponent<LevelSelectionButton>();
			level.GFM = GFM;
			level.mode = modeNumber;
			level.numberText = Label(button.gameObject, "number", "");
			level.lockImage = Picture(button.gameObject, "lock").gameObject;
			level.starImages = new GameObject[] { Picture(button.gameObject, "star").gameObject, Picture(button.gameObject, "star").gameObject, Picture(button.gameObject, "star").gameObject };
			// MakeButton got no handler, so the level's own Clicked is the only listener.
			button.onClick.AddListener(level.Clicked);
			twenty.twentyLevels[i] = level;
		}
		return new TwentyLevelsManager[] { twenty };
	}

	/// <summary>
	/// The level's screen: the top bar with the moves and stars, and the buttons under the board.
	/// </summary>
	private void BuildGame()
	{
		GameObject game = UIM.gameUI = Child(canvas, "game-ui");
		// The level screen is a panel but not a blocker.
		panels.Add(game);
		UIM.topPanels = new RectTransform[] { Child(game, "classic-top").GetComponent<RectTransform>(), Child(game, "star-top").GetComponent<RectTransform>(), Child(game, "moving-top").GetComponent<RectTransform>() };
		UIM.levelNumText = Label(game, "level", "");
		UIM.bigPanelContent = Child(game, "moves-panel");
		UIM.movesCountText = Label(UIM.bigPanelContent, "moves", "");
		UIM.targetMovesText = Label(UIM.bigPanelContent, "target", "");
		UIM.bestMovesText = Label(UIM.bigPanelContent, "best", "");
		UIM.bigPanelLogo = Picture(game, "star-logo").gameObject;

		GameObject topStars = Child(game, "top-stars");
		UIM.topStars = new RectTransform[3];
		UIM.topStarsForCollection = new RectTransform[3];
		UIM.topStarsPs = new ParticleSystem[3];
		// Rest spots for the three top stars, with the middle one raised.
		Vector2[] rest = { new Vector2(-170, -40), new Vector2(0, 10), new Vector2(170, -40) };
		for (int i = 0; i < 3; i++)
		{
			UIM.topStars[i] = (RectTransform)Mark(topStars, "top-star-" + (i + 1)).transform;
			UIM.topStars[i].anchoredPosition = rest[i];
			UIM.topStarsForCollection[i] = Picture(topStars, "collected-star-" + (i + 1)).rectTransform;
			UIM.topStarsPs[i] = Child(topStars, "collected-burst-" + (i + 1)).AddComponent<ParticleSystem>();
		}
		// The size curve rises from 1 to 1.2 at the halfway key and back. The colour curve dips
		// from 1 to 0.5 and back.
		UIM.sizeAnimation = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 1.2f), new Keyframe(1f, 1f));
		UIM.colorAnimation = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 0.5f), new Keyframe(1f, 1f));

		UIM.restartGame = MakeButton(game, "restart", GFM.Restart, -450, -800);
		UIM.hintsGame = MakeButton(game, "hint", GFM.ShowHint, -150, -800);
		Label(UIM.hintsGame.gameObject, "hint-count", "");
		UIM.hintsIcoHint = Picture(UIM.hintsGame.gameObject, "hint-icon");
		UIM.hintsIcoAd = Picture(UIM.hintsGame.gameObject, "video-icon");
		Child(UIM.hintsGame.gameObject, "hint-burst").AddComponent<ParticleSystem>();
		UIM.hintsGamePlus1 = Label(game, "hint-plus", "");
		UIM.stepBack = MakeButton(game, "step-back", GM.BackupFromMove, 150, -800);
		// Step back and faster share one position. Tap finds either one by name while it is active
		// and interactable.
		UIM.faster = MakeButton(game, "faster", GM.ball.GetComponent<BallScript>().Faster, 150, -800);
		MakeButton(game, "pause", () => GFM.PauseGame(true), 450, -800);
		MakeButton(game, "levels", GFM.ShowLevelsMenu, -450, 800);
		UIM.startPlayingText = Label(game, "go", "Go!").rectTransform;
		UIM.pathCompleteText = Label(game, "path-complete", "Path complete!").rectTransform;
	}

	/// <summary>
	/// The panels that slide in over the screen, parked at x -1440, in the order they are drawn.
	/// </summary>
	private void BuildPanels()
	{
		// Panels are built in drawing order, so a later one, such as the quit dialog, lies over
		// the won panel.
		GameObject won = Panel("won-panel", out UIM.gameWon);
		UIM.wonPanelHeader = Label(won, "header", "");
		UIM.solvedInText = Label(won, "solved", "");
		UIM.targetBestText = Label(won, "target-best", "");
		UIM.wonStars = new CompleteStar[3];
		for (int i = 0; i < 3; i++)
		{
			UIM.wonStars[i] = Mark(won, "won-star-" + (i + 1)).AddComponent<CompleteStar>();
			UIM.wonStars[i].gameObject.SetActive(false);
		}
		UIM.levels = MakeButton(won, "levels", GFM.ShowLevelsMenu, -300, -300);
		UIM.home = MakeButton(won, "home", UIM.HideGameShowMenu, 300, 170);
		UIM.restart = MakeButton(won, "restart", GFM.Restart, 0, -300);
		UIM.next = MakeButton(won, "next", GFM.LoadNextLevel, 300, -300);
		UIM.hintsWonPanel = MakeButton(won, "hint", GFM.ShowHint, 0, -550);
		Label(UIM.hintsWonPanel.gameObject, "hint-count", "");
		UIM.plusHint = Picture(won, "video-hint").rectTransform;
		UIM.bottomHint = Label(won, "hint-collected", "");
		Child(UIM.bottomHint.gameObject, "burst").AddComponent<ParticleSystem>();
		UIM.bottomPlusOne = Label(won, "plus-one", "+1");
		// This blocker is added to the canvas after the won panel. While active and in view, it
		// covers the buttons of the level screen, the menus and the won panel, but not those of
		// the panels built after it.
		GM.panelBlockingButtons = Blocker(canvas, "buttons-blocker");
		UIM.cursor = Sprite(canvas, "cursor");
		UIM.cursor.SetActive(false);
		marks.Add(UIM.cursor);

		// Offer returns the panel's inner blocker, which UIM keeps next to the panel.
		UIM.specialButtonsBlocker = Offer("special-offer", out UIM.specialOfferPanel, "Three hints for a video?",
			"watch-video", GFM.ShowSpecialRewardVideo, "continue", GFM.ContinueNextLevel);
		UIM.rateUsButtonsBlocker = Offer("rate-us", out UIM.rateUsPanel, "Do you like the game? Rate it!",
			"rate", GFM.OpenPlay, "later", GFM.ContinueNextLevel);

		GameObject pause = Panel("pause-panel", out UIM.pauseGame);
		MakeButton(pause, "resume", () => GFM.PauseGame(false), 0, 0);

		RectTransform lockPanel;
		// lockPanel is reused for both locked panels, and each value is copied to UIM before the
		// next call.
		GameObject classicLocked = Panel("classic-locked", out lockPanel);
		UIM.classicLockPanel = lockPanel;
		Label(classicLocked, "explanation", "Collect more stars to open classic mode.");
		UIM.classicLockBtn = MakeButton(classicLocked, "ok", GFM.ClickedLockPanel, 0, -300).gameObject;
		GameObject movingLocked = Panel("moving-locked", out lockPanel);
		UIM.movingLockPanel = lockPanel;
		Label(movingLocked, "explanation", "Collect more stars to open moving mode.");
		UIM.movingLockBtn = MakeButton(movingLocked, "ok", GFM.ClickedLockPanel, 0, -300).gameObject;

		UIM.classicSoButtonsBlocker = Offer("classic-offer", out UIM.classicSpecialOffer, "Open classic mode now for a video?",
			"open-for-video", GFM.ShowModesRewardVideo, "no-thanks", GFM.HideModesSpecialOffer);
		UIM.movingSoButtonsBlocker = Offer("moving-offer", out UIM.movingSpecialOffer, "Open moving mode now for a video?",
			"open-for-video", GFM.ShowModesRewardVideo, "no-thanks", GFM.HideModesSpecialOffer);

		GameObject quit = Panel("quit-dialog", out UIM.quitScreen);
		Label(quit, "question", "Quit the game?");
		MakeButton(quit, "quit-yes", GFM.ExitApplication, -200, -200);
		MakeButton(quit, "quit-no", () => GFM.QuitButton(false), 200, -200);

		// The overlay is the last blocker built before the splash, so when active it lies over the
		// buttons of every panel.
		UIM.overlyOverlayingImage = (RectTransform)Blocker(canvas, "overlay").transform;
	}

	private static GameObject Child(GameObject parent, string name, bool rect = true)
	{
		// UI objects get a RectTransform, while board and camera objects pass rect false.
		GameObject go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	private GameObject Menu(string name)
	{
		GameObject menu = Child(canvas, name);
		panels.Add(menu);
		return menu;
	}

	private GameObject Panel(string name, out RectTransform rect)
	{
		GameObject panel = Picture(canvas, name).gameObject;
		// Parked at local x -1440, beyond the 720 that InView allows, so a panel stays out of view
		// until something moves it in.
		panel.transform.localPosition = new Vector3(-1440, 0);
		panels.Add(panel);
		blockers.Add(panel);
		rect = (RectTransform)panel.transform;
		return panel;
	}

	/// <summary>
	/// A panel that asks, with its two buttons and the blocker that covers them while it slides.
	/// </summary>
	private GameObject Offer(string name, out RectTransform rect, string question, string yes, Action onYes, string no, Action onNo)
	{
		GameObject panel = Panel(name, out rect);
		Label(panel, "question", question);
		MakeButton(panel, yes, onYes, 0, -200);
		MakeButton(panel, no, onNo, 0, -500);
		// The blocker is the panel's last child, so when active it lies over both buttons. It is
		// not their ancestor, so they count as covered.
		return Blocker(panel, "blocker");
	}

	private GameObject Blocker(GameObject parent, string name)
	{
		GameObject blocker = Picture(parent, name).gameObject;
		// Blockers start inactive and cover nothing until something activates them.
		blocker.SetActive(false);
		blockers.Add(blocker);
		return blocker;
	}

	private GameObject Mark(GameObject parent, string name)
	{
		GameObject mark = Picture(parent, name).gameObject;
		marks.Add(mark);
		return mark;
	}

	private Text Label(GameObject parent, string name, string text)
	{
		Text label = Child(parent, name).AddComponent<Text>();
		label.text = text;
		return label;
	}

	private Image Picture(GameObject parent, string name)
	{
		Image image = Child(parent, name).AddComponent<Image>();
		image.sprite = blank;
		return image;
	}

	private Button MakeButton(GameObject parent, string name, Action click, float x, float y)
	{
		Image image = Picture(parent, name);
		image.transform.localPosition = new Vector3(x, y);
		Button button = image.gameObject.AddComponent<Button>();
		if (click != null)
			button.onClick.AddListener(click);
		return button;
	}

	/// <summary>
	/// In view: active and not slid off the 1440-unit-wide canvas.
	/// </summary>
	public static bool InView(GameObject go)
	{
		// Uses world x, so an object is out of view once its position is 720 or more from x = 0. A
		// panel parked at -1440 fails this test.
		return go.activeInHierarchy && Mathf.Abs(go.transform.position.x) < 720f;
	}

	/// <summary>
	/// The canvas's objects in the order they are drawn: a later one lies over an earlier one.
	/// </summary>
	public List<GameObject> DrawOrder()
	{
		List<GameObject> order = new List<GameObject>();
		Walk(canvas.transform, order);
		return order;
	}

	private static void Walk(Transform t, List<GameObject> order)
	{
		// Preorder, parent first and then children by index, so each object follows its parent and
		// the whole subtrees of its earlier siblings.
		order.Add(t.gameObject);
		for (int i = 0; i < t.childCount; i++)
			Walk(t.GetChild(i), order);
	}

	/// <summary>
	/// Whether a blocker in view is drawn over the object; with byPanel, only a panel, which hides it.
	/// </summary>
	public bool Covered(GameObject go, List<GameObject> order, bool byPanel = false)
	{
		int index = order.IndexOf(go);
		// With byPanel the candidates are panels, but each must also be a blocker, so menus and
		// the level screen never hide anything.
		foreach (GameObject blocker in byPanel ? panels : blockers)
		{
			// A blocker counts only if it is in view, later in the draw order and not an ancestor
			// of the object. So a panel never covers its own buttons, while an offer's inner
			// blocker, a sibling of those buttons, does.
			if (blockers.Contains(blocker) && InView(blocker) && order.IndexOf(blocker) > index && !IsUnder(go, blocker))
				return true;
		}
		return false;
	}

	private static bool IsUnder(GameObject go, GameObject ancestor)
	{
		// The walk starts at the object itself, so an object counts as under itself.
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			if (t == ancestor.transform)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Clicks the button of that name that is in view, clickable and not covered. False when there is
	/// none.
	/// </summary>
	public bool Tap(string name)
	{
		List<GameObject> order = DrawOrder();
		foreach (GameObject go in order)
		{
			// Matching by name, the first button in draw order that passes the checks is the one
			// clicked, and only that one is clicked.
			Button button = go.name == name ? go.GetComponent<Button>() : null;
			if (button == null || !InView(go) || !button.interactable || Covered(go, order))
				continue;
			// An exception from a handler is logged instead of thrown, and the tap still counts as
			// made.
			try
			{
				button.onClick.Invoke();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Drags the tile in board cell x, y one cell and a bit that way, a frame a step, as a finger would.
	/// </summary>
	public void Swipe(int x, int y, string direction)
	{
		Vector2 way;
		switch (direction)
		{
		case "up":
			way = Vector2.up;
			break;
		case "down":
			way = Vector2.down;
			break;
		case "left":
			way = Vector2.left;
			break;
		case "right":
			way = Vector2.right;
			break;
		default:
			throw new ArgumentException("a direction is up, down, left or right");
		}
		Transform board = GFM.LLM.tileSpawner.transform;
		// Cell x, y is the board-local point (x, y). The board's transform carries it to world
		// space, and the camera carries it on to the screen.
		Vector2 from = camera.WorldToScreenPoint(board.TransformPoint(new Vector3(x, y)));
		// The screen offset from this cell to its neighbour in that direction, so the swipe's
		// length follows the board's scale and position.
		Vector2 cell = (Vector2)camera.WorldToScreenPoint(board.TransformPoint(new Vector3(x + way.x, y + way.y))) - from;

		// The touch begins and is held for one frame before it moves.
		Engine.Touch(from, TouchPhase.Began);
		Engine.Frame();
		// Steps 1 to 5 move a fifth of a cell each and reach one full cell. Step 6 ends at 6/5,
		// which is 1.2 cells, for seven frames in all.
		for (int i = 1; i <= 6; i++)
		{
			Engine.Touch(from + cell * (i / 5f), i < 6 ? TouchPhase.Moved : TouchPhase.Ended);
			Engine.Frame();
		}
	}
}
