/*
 * Plays the game through the Play helper as a player would, one job per test: the first start and
 * later starts, level menus and locks, the classic, star and moving modes, undo and restart, hints
 * and the video that gives one, the rating offer, mode locks and badges, sounds, language, pause
 * and back, screen sizes, songs and the exception handler. Each test builds its own Play inside
 * using. Some reach an open level through StarLevelTwo or MovingLevelTwo and finish star level 2
 * through WinStarLevelTwo. A further Start on the same Play is followed by checks of what the
 * earlier run left behind: progress, toggles and language.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job, each played from the start as a player would.
/// </summary>
public class JobTests
{
	[Fact]
	public void Start_CopiesTheFilesAndKeepsProgressSoundsAndLanguage()
	{
		using (Play play = new Play().Start())
		{
			Assert.True(File.Exists(LevelManager.GetPath("Levels.dat")) && File.Exists(LevelManager.GetPath("Save.dat")));
			Assert.Equal(10, LevelManager.movingLevelsList.Count);
			Assert.Equal(10, play.GFM.HM.starHintList.Count);
			Assert.False(play.GFM.splashScreen.activeSelf);
			Assert.Contains("[main-menu]", play.Show());
			// Nothing is won yet, so the first number is 0; after star level 1 is won with three
			// stars it reads 3 / 30.
			Assert.Equal("0 / 30", play.GFM.SLM.starsInMainMenu.text);

			play.Open("star", 1);
			play.FollowHint();
			play.Tap("levels");
			play.Tap("main-menu");
			play.Tap("no-thanks");
			play.Tap("settings");
			play.Tap("music");
			play.Tap("main-menu");
			play.Tap("no-thanks");
			play.Tap("language");
			play.Tap("deutsch");

			// Starting again over the files and prefs of the first run must keep the three stars,
			// the music turned off and the German texts.
			play.Start();
			Assert.Equal("3 / 30", play.GFM.SLM.starsInMainMenu.text);
			Assert.False(play.GFM.music);
			Assert.Equal("Aus", play.UIM.musicTextOnOff[0].text);

			// With the hints file emptied and firstRun set, the next start must give back ten
			// classic hints while keeping the star level's three stars.
			File.WriteAllText(LevelManager.GetPath("Hints.dat"), "");
			PlayerPrefs.SetInt("firstRun", 6);
			play.Start();
			Assert.Equal(10, play.GFM.HM.classicHintList.Count);
			Assert.Equal(3, play.save.starLevelsSave[0].stars);
		}
	}

	[Fact]
	public void LevelMenu_ListsItsLevelsLockedBeyondTheNextOne()
	{
		using (Play play = new Play().Start())
		{
			play.Tap("star");
			Assert.False(play.Button("star-1").locked);
			Assert.True(play.Button("star-2").locked);
			// Tapping a locked level button must do nothing; scene.Tap reports false.
			Assert.False(play.scene.Tap("star-2"));

			play.Tap("star-1");
			play.FollowHint();
			play.Tap("levels");
			Assert.Equal(3, play.Button("star-1").stars);
			Assert.False(play.Button("star-2").locked);
			Assert.True(play.Button("star-3").locked);
		}
	}

	[Fact]
	public void ClassicLevel_StarsFollowTheMovesAndAWinIsSaved()
	{
		// The classic mode opens at 20 stars here, more than a new game holds, so it is opened by
		// the video at 983.
		using (Play play = new Play().Start(starsForClassicMode: 20))
		{
			play.Tap("open-for-video");
			play.Wait(2f);
			play.Open("classic", 1);
			play.FollowHint();
			play.Tap("next");
			play.Wait(1f);

			// Three swipes against a target of two moves (see 1005): the count reads 3 and the
			// third top star is already gone while the second stays.
			play.Swipe(1, 0, "up");
			play.Swipe(1, 1, "down");
			play.Swipe(0, 1, "right");
			play.Wait(0.5f);
			Assert.Equal("3", play.UIM.movesCountText.text);
			Assert.False(play.UIM.topStars[2].gameObject.activeSelf);
			Assert.True(play.UIM.topStars[1].gameObject.activeSelf);
			play.Swipe(0, 2, "down");
			play.Wait(4f);

			// The fourth swipe finishes the path, giving Solved in 4 moves and 2 stars, saved at
			// index 1. Index 2, the third level, is unlocked and becomes the next classic level.
			Assert.True(play.Shown(play.UIM.gameWon));
			Assert.Equal(play.GM.end.transform.localPosition, play.GM.ball.transform.localPosition);
			Assert.False(play.Cell(2, 2).activeSelf);
			Assert.Equal("Level 2", play.UIM.wonPanelHeader.text);
			Assert.Equal("Solved in 4 moves", play.UIM.solvedInText.text);
			Assert.Equal("Target: 2   Best: 4", play.UIM.targetBestText.text);
			Assert.Equal(2, play.save.classicLevelsSave[1].stars);
			Assert.Equal(0, play.save.classicLevelsSave[2].locked);
			Assert.Equal(3, play.save.nextClassicLevel);
		}
	}

	/// <summary>
	/// Star level 1 plays its hint; next opens level 2.
	/// </summary>
	private static Play StarLevelTwo()
	{
		Play play = new Play().Start();
		play.Open("star", 1);
		play.FollowHint();
		play.Tap("next");
		play.Wait(1f);
		return play;
	}

	[Fact]
	public void StarLevel_CountsTheStarsOnThePathAndLosesWithoutOne()
	{
		using (Play play = StarLevelTwo())
		{

			// A path to the end that passes no star must lose with Try again.
			play.Swipe(1, 0, "right");
			play.Swipe(1, 1, "down");
			play.Swipe(0, 1, "right");
			play.Wait(5f);
			Assert.Equal("Try again", play.UIM.solvedInText.text);

			play.Tap("restart");
			play.Wait(1f);
			WinStarLevelTwo(play);
		}
	}

	/// <summary>
	/// The path through star level 2's three stars.
	/// </summary>
	private static void WinStarLevelTwo(Play play)
	{
		// The four swipes lead the ball over all three stars, so the level is saved with 3 stars.
		play.Swipe(2, 1, "down");
		play.Swipe(1, 1, "right");
		play.Swipe(1, 0, "up");
		play.Swipe(0, 0, "right");
		play.Wait(5f);
		Assert.Equal("Collected stars: 3", play.UIM.targetBestText.text);
		Assert.Equal(3, play.save.starLevelsSave[1].stars);
	}

	/// <summary>
	/// Moving mode opens for a video; level 1 plays its hint, level 2 is played against the ball.
	/// </summary>
	private static Play MovingLevelTwo()
	{
		// As in the classic test, the moving mode needs more stars than a new game holds, so the
		// video opens it.
		Play play = new Play().Start(starsForMovingMode: 20);
		play.Tap("open-for-video");
		play.Wait(2f);
		play.Open("moving", 1);
		play.FollowHint();
		play.Tap("next");
		return play;
	}

	[Fact]
	public void MovingLevel_TheBallRollsAfterSixSecondsAndAPathFinishedAheadWins()
	{
		using (Play play = MovingLevelTwo())
		{
			// Level 2 is already running since next; 4.5 s in, the ball must still be waiting, and
			// three swipes finished before it rolls must win with 3 moves and 3 stars.
			play.Wait(4.5f);
			Assert.False(play.GM.ball.GetComponent<BallScript>().moving);
			play.Swipe(1, 1, "left");
			play.Swipe(2, 0, "left");
			play.Swipe(1, 0, "up");
			play.Wait(4f);

			Assert.Equal("Solved in 3 moves", play.UIM.solvedInText.text);
			Assert.Equal(3, play.save.movingLevelsSave[1].stars);
		}
	}

	[Fact]
	public void MovingLevel_TheTileUnderTheBallStaysAndABallRunningOffLoses()
	{
		using (Play play = MovingLevelTwo())
		{
			BallScript ball = play.GM.ball.GetComponent<BallScript>();
			GameObject tile = play.Cell(1, 1);
			// Waits in 0.1 s steps, up to 20 s, until the ball is on the tile at (1, 1).
			for (int i = 0; i < 200 && (ball.touchingTiles.Count == 0 || ball.touchingTiles[0].gameObject != tile); i++)
				play.Wait(0.1f);
			Assert.True(ball.moving);

			// The tile under the ball must refuse the swipe and stay the same object at (1, 1),
			// while a tile elsewhere may still move into (0, 1).
			play.Swipe(1, 1, "left");
			Assert.Same(tile, play.Cell(1, 1));
			Assert.Equal(new Vector3(1, 1), tile.transform.localPosition);
			play.Swipe(0, 0, "up");
			Assert.NotNull(play.Cell(0, 1));
			// Faster shortens the ball's duration to 0.28, so within 2 s the ball runs off the
			// board and the level is lost.
			play.Tap("faster");
			Assert.Equal(0.28f, ball.duration);
			play.Wait(2f);
			Assert.Equal("Try again", play.UIM.solvedInText.text);
		}
	}

	[Fact]
	public void MovingLevel_AfterARestartDuringTheRollAFinishedPathWinsAtOnce()
	{
		using (Play play = MovingLevelTwo())
		{
			// Seven seconds lets the ball start rolling, so the restart happens during the roll.
			play.Wait(7f);
			Assert.True(play.GM.ball.GetComponent<BallScript>().moving);
			play.Tap("restart");
			play.Wait(1f);
			play.Swipe(1, 1, "left");
			play.Swipe(2, 0, "left");
			play.Swipe(1, 0, "up");
			// After the restart, the same three swipes must win within 2 s with Solved in 3 moves.
			play.Wait(2f);

			Assert.Equal("Solved in 3 moves", play.UIM.solvedInText.text);
		}
	}

	[Fact]
	public void MovingLevel_ASwipeOfAPassedTileIsRefusedAndTheNextOneCounts()
	{
		using (Play play = new Play().Start())
		{
			play.Load("moving", 6);
			play.Swipe(2, 2, "down");
			play.Swipe(1, 2, "right");
			play.Swipe(2, 2, "up");
			play.Swipe(2, 1, "up");
			play.Swipe(1, 1, "right");
			BallScript ball = play.GM.ball.GetComponent<BallScript>();
			GameObject passed = play.Cell(2, 2), last = play.Cell(2, 1);
			// Waits until the ball touches the last placed tile, at (2, 1), so the tile at (2, 2)
			// has been passed.
			for (int i = 0; i < 200 && ball.touchingTiles[0].gameObject != last; i++)
				play.Wait(0.1f);

			// The swipe of the passed tile is refused and not counted: five earlier moves plus the
			// one at 1147 give Solved in 6 moves.
			play.Swipe(2, 2, "left");
			Assert.Same(passed, play.Cell(2, 2));
			play.Swipe(1, 0, "up");
			play.Wait(3f);
			Assert.Equal("Solved in 6 moves", play.UIM.solvedInText.text);
		}
	}

	[Fact]
	public void StepBack_UndoesTheLastMove()
	{
		using (Play play = StarLevelTwo())
		{
			GameObject tile = play.Cell(2, 1);

			// A down swipe moves the tile from (2, 1) to (2, 0).
			play.Swipe(2, 1, "down");
			Assert.Same(tile, play.Cell(2, 0));
			// Step back must put the same tile at (2, 1), clear (2, 0) and leave the history
			// empty.
			play.Tap("step-back");
			Assert.Same(tile, play.Cell(2, 1));
			Assert.Null(play.Cell(2, 0));
			Assert.Equal(new Vector3(2, 1), tile.transform.localPosition);
			Assert.Empty(play.GM.movesHistory);
		}
	}

	[Fact]
	public void Restart_StartsTheLevelAgainFromItsLayout()
	{
		using (Play play = StarLevelTwo())
		{
			play.Swipe(2, 1, "down");

			// Restart must rebuild (2, 1) with the layout's tile id 5, leave (2, 0) empty and play
			// again.
			play.Tap("restart");
			play.Wait(1f);
			Assert.Null(play.Cell(2, 0));
			Assert.Equal(5, play.Cell(2, 1).GetComponent<Tiles>().id);
			Assert.True(play.GM.playing);
		}
	}

	[Fact]
	public void Hint_SpendsOneTakesBackAWrongMoveAndWins()
	{
		using (Play play = new Play().Start())
		{
			play.Open("star", 1);
			// The hand shows on star level 1, whose hint is followed without a tap and leaves the
			// count at 3.
			Assert.True(play.GM.hand.activeSelf);
			play.FollowHint();
			Assert.Equal(3, play.GFM.HM.currentHintCount);
			play.Tap("next");
			play.Wait(1f);

			// On level 2 the tap spends one hint, so the button reads Hint(2) and the save holds
			// 2.
			play.Tap("hint");
			play.Wait(2f);
			Assert.Equal("Hint(2)", play.UIM.hintsGame.GetComponentInChildren<UnityEngine.UI.Text>().text);
			Assert.Equal(2, play.save.numberOfHints);
			Assert.True(play.GM.selector.activeSelf);
			GameObject tile = play.Cell(1, 0);
			// A swipe off the hint's path is taken back within 0.5 s, leaving the same tile at (1,
			// 0); following the hint then still wins with 3 stars.
			play.Swipe(1, 0, "right");
			play.Wait(0.5f);
			Assert.Same(tile, play.Cell(1, 0));

			play.FollowHint();
			Assert.Equal("Collected stars: 3", play.UIM.targetBestText.text);
		}
	}

	[Fact]
	public void NoHintsLeft_TheVideoGivesOneHint()
	{
		using (Play play = StarLevelTwo())
		{
			// Each round spends a hint, leaves through the levels menu and reopens star level 2,
			// so three rounds use all 3.
			for (int spent = 0; spent < 3; spent++)
			{
				play.Tap("hint");
				play.Wait(2f);
				play.Tap("levels");
				play.Tap("star-2");
				play.Wait(1f);
			}
			Assert.Equal(0, play.GFM.HM.currentHintCount);

			// With no hints left, the tap gives one at once, both in the count and in the save.
			play.Tap("hint");
			Assert.Equal(1, play.GFM.HM.currentHintCount);
			Assert.Equal(1, play.save.numberOfHints);
		}
	}

	[Fact]
	public void TenthLevel_ItsEndCarriesAHintCollectedOnce()
	{
		using (Play play = new Play().Start())
		{
			play.Load("star", 10);
			Assert.True(play.GM.end.GetComponent<Tiles>().hint);
			// The tap spends one hint and the hint on the end gives one back, so the count is 3
			// again and one star hint is counted as collected.
			play.Tap("hint");
			play.FollowHint();
			Assert.Equal(3, play.GFM.HM.currentHintCount);
			Assert.Equal(1, play.save.starHintsCollected);

			play.Tap("home");
			// A collected hint must not come back on the same level.
			play.Load("star", 10);
			Assert.False(play.GM.end.GetComponent<Tiles>().hint);

			// The same end carries the classic mode's hint, shown again as it was before its spin.
			play.Load("classic", 10);
			Transform hint = play.GM.end.transform.Find("Hint");
			Assert.True(hint.gameObject.activeSelf);
			Assert.Equal(0f, hint.localEulerAngles.z);
			Assert.True(hint.localPosition == Vector3.zero);
		}
	}

	[Fact]
	public void Next_OffersTheRatingOnTheThirdLaunchAndGoesOn()
	{
		using (Play play = new Play().Start())
		{
			// With the first Start, this makes three launches, and the rating panel appears on
			// next after a won level.
			play.Start();
			play.Start();
			play.Open("star", 1);
			play.FollowHint();
			play.Tap("next");
			Assert.True(play.Shown(play.UIM.rateUsPanel));

			// Rate opens a market address; later closes the panel and the next level loads and
			// plays, with the offer no longer pending.
			play.Tap("rate");
			Assert.StartsWith("market://details?id=", Application.openedURL);
			play.Tap("later");
			play.Wait(1f);
			Assert.Equal(1, play.GM.thisLevelID);
			Assert.True(play.GM.playing);
			Assert.False(play.GFM.showRateUs);
		}
	}

	[Fact]
	public void WonPanel_LevelsGoesToTheMenuAndHomeEndsTheLastLevel()
	{
		using (Play play = new Play().Start())
		{
			play.Open("star", 1);
			play.FollowHint();
			play.Tap("levels");
			Assert.True(play.UIM.menuObjects[2].activeSelf);

			play.Load("star", 10);
			play.Tap("hint");
			play.FollowHint();
			Assert.False(play.UIM.next.gameObject.activeSelf);
			play.Tap("home");
			Assert.True(play.UIM.menuObjects[0].activeSelf);
			Assert.False(play.UIM.gameUI.activeSelf);
		}
	}

	[Fact]
	public void ModeLock_OpensWhenTheStarsReachItsThreshold()
	{
		using (Play play = new Play().Start(starsForClassicMode: 3))
		{
			// A threshold of 3 stars makes the classic special offer appear at start, and the lock
			// panel reads 0 / 3.
			Assert.True(play.Shown(play.UIM.classicSpecialOffer));
			play.Tap("no-thanks");
			play.Tap("classic");
			Assert.True(play.Shown(play.UIM.classicLockPanel));
			Assert.Equal("0 / 3", play.GFM.CLM.starsOnLock.text);
			play.Tap("ok");

			play.Tap("star");
			play.Tap("star-1");
			play.FollowHint();
			// Winning star level 1 with 3 stars reaches the threshold, and the levels button is
			// hidden on the won panel.
			Assert.False(play.UIM.levels.gameObject.activeSelf);
			play.Tap("home");
			// Two seconds after home, the lock panel must be gone and classic's next level is 1,
			// so the tap opens the classic levels menu.
			play.Wait(2f);

			Assert.False(play.GFM.CLM.lockPanel.activeSelf);
			Assert.Equal(1, play.save.nextClassicLevel);
			play.Tap("classic");
			Assert.True(play.UIM.menuObjects[1].activeSelf);
		}
	}

	[Fact]
	public void Badge_ShowsWhenEveryLevelOfAModeHoldsThreeStars()
	{
		using (Play play = new Play().WithLevels().Start())
		{
			// The star badge is hidden at first; after star level 1 is won it must show, while the
			// classic badge stays hidden.
			Assert.False(play.GFM.SLM.badge.activeSelf);
			play.Open("star", 1);
			play.FollowHint();
			play.Tap("home");
			Assert.True(play.GFM.SLM.badge.activeInHierarchy);
			Assert.False(play.GFM.CLM.badge.activeSelf);
		}
	}

	[Fact]
	public void Sounds_FollowTheirTogglesAndFocus()
	{
		using (Play play = new Play().Start())
		{
			AudioSource music = play.GFM.AM.musicSource;
			// Losing focus stops the music and regaining it starts it again.
			play.Focus(false);
			Assert.False(music.isPlaying);
			play.Focus(true);
			Assert.True(music.isPlaying);

			play.Tap("settings");
			play.Tap("music");
			Assert.False(music.isPlaying);
			// Turning sounds off mutes the sound source and clears allSounds.
			play.Tap("sounds");
			Assert.True(play.GFM.AM.soundSource.mute);
			Assert.False(play.GFM.allSounds);

			// After a new start, all three toggles must still be off and the music silent until
			// all-sounds turns both back on.
			play.Start();
			Assert.False(play.GFM.allSounds || play.GFM.music || play.GFM.sounds);
			Assert.False(music.isPlaying);
			play.Tap("settings");
			play.Tap("all-sounds");
			Assert.True(play.GFM.AM.musicSource.isPlaying);
			Assert.False(play.GFM.AM.soundSource.mute);
		}
	}

	[Fact]
	public void Language_FollowsTheDeviceThenTheChoiceAndIsKept()
	{
		// Set to German for this test only and put back to English in finally, so other tests see
		// the default.
		Application.systemLanguage = SystemLanguage.German;
		try
		{
			using (Play play = new Play().Start())
			{
				play.Tap("settings");
				Assert.Equal("Ein", play.UIM.musicTextOnOff[0].text);
				play.Tap("main-menu");
				play.Tap("language");
				play.Tap("english");
				Assert.Equal("On", play.UIM.musicTextOnOff[0].text);

				// English chosen in the menu outlasts a new start even though the device still
				// reports German.
				play.Start();
				play.Open("star", 1);
				Assert.Equal("Hint(3)", play.UIM.hintsGame.GetComponentInChildren<UnityEngine.UI.Text>().text);
			}
		}
		finally
		{
			Application.systemLanguage = SystemLanguage.English;
		}
	}

	[Fact]
	public void PauseBackAndQuit()
	{
		using (Play play = new Play().Start())
		{
			play.Open("star", 1);
			// Pause stops time with timeScale 0; each back then steps out by one: closing the
			// pause and restoring timeScale, leaving for the levels menu, then the main menu, then
			// the quit screen.
			play.Tap("pause");
			Assert.Equal(0f, Time.timeScale);
			Assert.True(play.Shown(play.UIM.pauseGame));
			play.Back();
			Assert.Equal(1f, Time.timeScale);
			play.Back();
			Assert.True(play.UIM.menuObjects[2].activeSelf);
			play.Back();
			Assert.True(play.UIM.menuObjects[0].activeSelf);
			play.Back();
			Assert.True(play.Shown(play.UIM.quitScreen));

			// With the save file deleted, quitting must write it again before Application.Quit is
			// recorded.
			File.Delete(LevelManager.GetPath("Save.dat"));
			play.Tap("quit-yes");
			Assert.True(Application.quitCalled);
			Assert.True(File.Exists(LevelManager.GetPath("Save.dat")));
		}
	}

	[Theory]
	[InlineData(400, 310f, 1f, 0.95f)]
	[InlineData(300, 310f, 0.9f, 0.85f)]
	[InlineData(720, 340f, 1f, 1f)]
	public void SmallScreens_GetTheirLayoutAndThePlayersSwipes(int width, float firstButtonY, float buttonsScale, float boardScale)
	{
		using (Play play = new Play().Start(width))
		{
			// Each width gives its own first-button height and scales for the menu buttons and the
			// board; at 720 nothing is scaled.
			Assert.Equal(firstButtonY, play.GFM.RM.mainMenuButtons[0].anchoredPosition.y);
			Assert.Equal(buttonsScale, play.GFM.RM.mainMenuButtonsParent.localScale.x);
			Assert.Equal(boardScale, play.GFM.gameParent.transform.localScale.x);
			play.Open("star", 1);
			play.FollowHint();
			play.Tap("levels");
			play.Tap("star-2");
			play.Wait(1f);
			WinStarLevelTwo(play);

			play.Tap("levels");
			play.Back();
			play.Tap("open-for-video");
			play.Wait(2f);
			play.Open("classic", 1);
			// On the smaller layouts a single swipe must still be read at the right cell, solving
			// classic level 1 in one move.
			play.Swipe(2, 0, "left");
			play.Wait(4f);
			Assert.Equal("Solved in 1 moves", play.UIM.solvedInText.text);
		}
	}

	[Fact]
	public void EveryFifthLevel_ChangesTheSong()
	{
		using (Play play = new Play().Start())
		{
			// Star level 4 plays song-1 and level 5 switches to song-2, which keeps playing.
			play.Load("star", 4);
			Assert.Equal("song-1", play.GFM.AM.musicSource.clip.name);
			play.Load("star", 5);
			Assert.Equal("song-2", play.GFM.AM.musicSource.clip.name);
			Assert.True(play.GFM.AM.musicSource.isPlaying);
		}
	}

	[Fact]
	public void ExceptionHandler_KeepsTheLastMessageAndFlagsAnException()
	{
		using (Play play = new Play().Start())
		{
			// A plain log becomes the handler's output without the exception flag.
			Debug.Log("a message");
			Assert.Equal("a message", play.scene.exceptions.output);
			Assert.False(play.scene.exceptions.isException);

			// There are ten star levels, so loading the eleventh must raise the flag with a
			// message containing DOESN'T EXIST.
			play.Load("star", 11);
			Assert.True(play.scene.exceptions.isException);
			Assert.Contains("DOESN'T EXIST", play.scene.exceptions.output);
			play.errors.Clear();
		}
	}
}
