/*
 * Tests the game's rules through the Play harness. Each test starts a fresh game on a temporary
 * data folder of its own, sometimes with level and hint lines it writes first. It then drives the
 * game with taps, swipes, the back key and waits, and checks manager fields and which panels are
 * shown. Disposing the Play deletes that folder and fails the test if the game logged any error or
 * exception.
 */
using System.Collections;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on.
/// </summary>
public class RuleTests
{
	/// <summary>
	/// A 3x3 classic board of a test's own, three stars for one move, as the second classic level, opened.
	/// </summary>
	private static Play Board(string tiles)
	{
		// The level lines must be written before Start so the game reads them from disk. The
		// custom board becomes the second classic line, behind Classic's five-character header
		// (size 3, one move for three stars). The hints file gains an extra "0040" line so every
		// level keeps a hint line.
		Play play = new Play().WithLevels(Play.Classic + "\n03010" + tiles + "\n" + Play.Star + "\n" + Play.Moving + "\n", "0040\n0040\n1040\n2040421\n").Start();
		// Load goes through GFM.LoadLevel, as the level's menu button does, so the level opens
		// even while it is locked.
		play.Load("classic", 2);
		return play;
	}

	/// <summary>
	/// The first row joins with pathCount 5. Each of the other rows changes one tile's middle
	/// (rotation) character: the second tile from 1 to 0, the first tile from 1 to 3, or the last
	/// tile from 0 to 2.
	/// </summary>
	[Theory]
	[InlineData("210411501" + "000000401" + "000000300", true, 5)]
	[InlineData("210401501" + "000000401" + "000000300", false, 1)]
	[InlineData("230411501" + "000000401" + "000000300", false, 1)]
	[InlineData("210411501" + "000000401" + "000000320", false, 4)]
	public void PathFinder_ReachesTheEndOnlyThroughFacingExits(string tiles, bool joined, int pathCount)
	{
		using (Play play = Board(tiles))
		{
			// PathFinder returns whether the end is reached and sets pathCount as it goes, so
			// pathCount is only checked after the call.
			Assert.Equal(joined, play.GM.PathFinder());
			Assert.Equal(pathCount, play.GM.pathCount);
		}
	}

	[Fact]
	public void PathFinder_StopsWhereThePathLoopsBackToTheBallsTile()
	{
		using (Play play = Board("200000300" + "531501000" + "521511000"))
		{
			// Marking tile (0,0) with a used exit and putting it first among the ball's touching
			// tiles starts the path from the ball's own tile.
			Tiles loop = play.Cell(0, 0).GetComponent<Tiles>();
			loop.usedExit = 1;
			play.GM.ball.GetComponent<BallScript>().touchingTiles[0] = loop;

			Assert.False(play.GM.PathFinder());
			// nextRef is left on the tile where the path came back.
			Assert.Same(loop, play.GM.nextRef);
		}
	}

	[Fact]
	public void LevelAndHintLines_AreRead()
	{
		// A trailing "\r", as lines split from CRLF text keep, must not change what is read.
		OneClassicLevel classic = new OneClassicLevel(Play.Classic + "\r");
		Assert.Equal(3, classic.size);
		Assert.Equal(1, classic.movesForThreeStars);
		Assert.Equal(9, classic.tiles.Count);
		Assert.Equal(1, classic.tiles[0].rotation);
		Assert.True(classic.tiles[4].movable);
		Assert.False(classic.tiles[5].movable);

		OneStarLevel star = new OneStarLevel(Play.Star);
		Assert.True(star.tiles[2].star);
		Assert.False(star.tiles[3].star);
		Assert.Equal(5, star.tiles[2].id);

		// After the type digit, each move takes three characters: two for the tile id and one for
		// the direction. So "121" reads as id 12, move 1.
		Hints hints = new Hints("1053121\r");
		Assert.Equal(1, hints.levelType);
		Assert.Equal(2, hints.moves.Count);
		Assert.Equal(12, hints.moves[1].id);
		Assert.Equal(1, hints.moves[1].move);

		MovingHints moving = new MovingHints("2040423");
		// The second entry reads as a count of 3 with move -1, not as a direction.
		Assert.Equal(0, moving.movingMoves[0].move);
		Assert.Equal(3, moving.movingMoves[1].numberOfMoves);
		Assert.Equal(-1, moving.movingMoves[1].move);
	}

	[Fact]
	public void LoadSaveFile_OnAFirstRunGivesEveryLevelAnEntryAndKeepsTheProgress()
	{
		using (Play play = new Play().Start())
		{
			Save save = play.save;
			// Cutting the star entries down to two and saving makes the file on disk shorter than
			// the level list.
			save.starLevelsSave.RemoveRange(2, 8);
			save.starLevelsSave[1].stars = 2;
			save.starLevelsSave[1].locked = 0;
			SaveManager.SaveSaveFile(save);

			// LoadSaveFile returns an enumerator, and MoveNext runs it up to its first yield.
			// Passing false keeps the file as it is, while passing true pads it to 10 entries,
			// keeping level 2's stars and locking the new entries.
			SaveManager.LoadSaveFile(false).MoveNext();
			Assert.Equal(2, play.save.starLevelsSave.Count);
			SaveManager.LoadSaveFile(true).MoveNext();
			Assert.Equal(10, play.save.starLevelsSave.Count);
			Assert.Equal(2, play.save.starLevelsSave[1].stars);
			Assert.Equal(1, play.save.starLevelsSave[2].locked);
		}
	}

	/// <summary>
	/// Rows, with 24 stars required: 5 or 3 stars stay locked, and only 5 brings the offer. At 25
	/// stars with 3 just collected, the mode unlocks and nextClassicLevel moves to 1. At 30 stars,
	/// or with nextClassicLevel already 1, the lock is gone without the unlock flag.
	/// </summary>
	[Theory]
	[InlineData(5, 0, 0, true, false, true, 0)]
	[InlineData(3, 0, 0, true, false, false, 0)]
	[InlineData(25, 3, 0, true, true, false, 1)]
	[InlineData(30, 0, 0, false, false, false, 1)]
	[InlineData(0, 0, 1, false, false, false, 1)]
	public void CheckLockAndBadge_LocksUnlocksAndOffers(int totalStars, int collectedStars, int next, bool locked, bool unlock, bool offer, int nextAfter)
	{
		using (Play play = new Play().Start())
		{
			ClassicLevelManager CLM = play.GFM.CLM;
			play.GM.collectedStars = collectedStars;
			play.GFM.completedClassicLevels = true;
			CLM.totalStars = totalStars;
			CLM.requiredStars = 24;
			CLM.nextClassicLevel = next;

			CLM.CheckLockAndBadge();
			Assert.Equal(locked, CLM.lockPanel.activeSelf);
			Assert.Equal(unlock, play.GFM.unlockClassicMode);
			Assert.Equal(offer, play.GFM.showClassicOffer);
			Assert.Equal(nextAfter, CLM.nextClassicLevel);
			Assert.True(CLM.badge.activeSelf);
			// The lock text is only checked where the mode stays locked.
			if (nextAfter == 0)
				Assert.Equal(totalStars + " / 24", CLM.starsOnLock.text);
		}
	}

	[Fact]
	public void SoundToggles_FollowTheirRulesAndAreSaved()
	{
		using (Play play = new Play().Start())
		{
			GameFlowManager GFM = play.GFM;
			play.Tap("settings");
			play.Tap("all-sounds");
			Assert.False(GFM.AM.musicSource.isPlaying);
			Assert.True(GFM.AM.soundSource.mute);

			// Turning music on by itself turns all sounds back on while sounds stay off. Turning
			// it off again leaves nothing on, so allSounds goes off and is stored as 0.
			play.Tap("music");
			Assert.True(GFM.allSounds && GFM.music && !GFM.sounds);
			Assert.True(GFM.AM.musicSource.isPlaying);
			play.Tap("music");
			Assert.False(GFM.allSounds);
			Assert.Equal(0, PlayerPrefs.GetInt("allSounds"));

			play.Tap("sounds");
			Assert.True(GFM.allSounds && GFM.sounds && !GFM.music);
			Assert.False(GFM.AM.soundSource.mute);
			Assert.Equal("Off", play.UIM.musicTextOnOff[0].text);
			play.Tap("music");
			Assert.True(GFM.music && GFM.sounds);
			Assert.Equal(1, PlayerPrefs.GetInt("music"));
		}
	}

	[Fact]
	public void TopStars_FallPastTheirMoveCountsAndComeBackOnAStepBack()
	{
		using (Play play = Board(Play.Classic.Substring(5)))
		{
			RectTransform[] stars = play.UIM.topStars;
			// The board is won in one move. The first swipe keeps the third star, but the second
			// move drops it once its fall has had 0.2 seconds.
			play.Swipe(0, 1, "down");
			Assert.True(stars[2].gameObject.activeSelf);
			play.Swipe(0, 0, "up");
			play.Wait(0.2f);
			Assert.False(stars[2].gameObject.activeSelf);
			play.Tap("step-back");
			Assert.True(stars[2].gameObject.activeSelf);

			// After the step back, these swipes make moves two to four, and the second star lasts.
			// The fifth move takes it and leaves the first.
			play.Swipe(0, 0, "up");
			play.Swipe(0, 1, "down");
			play.Swipe(0, 0, "up");
			Assert.True(stars[1].gameObject.activeSelf);
			play.Swipe(0, 1, "down");
			play.Wait(0.2f);
			Assert.False(stars[1].gameObject.activeSelf);
			Assert.True(stars[0].gameObject.activeSelf);
		}
	}

	[Theory]
	[InlineData(true, true, true, true, "special")]
	[InlineData(true, false, true, true, "interstitial")]
	[InlineData(false, true, false, true, "rate")]
	[InlineData(false, true, false, false, "next")]
	public void LoadNext_OffersThenInterstitialThenRatingThenTheNextLevel(bool specialDue, bool rewardAvailable, bool interstitialDue, bool rateUs, string expected)
	{
		using (Play play = new Play().Start())
		{
			play.Open("star", 1);
			play.FollowHint();
			// A timeout of 0 makes the offer or the advert due, and 1000 keeps it away.
			play.GFM.specialOfferTimeout = specialDue ? 0 : 1000;
			play.GFM.interstitialTimeout = interstitialDue ? 0 : 1000;
			AdManager.rewardAvailable = rewardAvailable;
			play.GFM.showRateUs = rateUs;

			// The special offer needs a reward to be available. Without it, or when it is not due,
			// the interstitial comes next, then the rating, then the next level.
			play.Tap("next");
			play.Wait(1f);
			Assert.Equal(expected == "special", play.Shown(play.UIM.specialOfferPanel));
			Assert.Equal(expected == "rate", play.Shown(play.UIM.rateUsPanel));
			Assert.Equal(expected == "interstitial", play.GFM.lastInterstitial > 0f);
			Assert.Equal(expected == "interstitial" || expected == "next", play.GM.thisLevelID == 1 && play.GM.playing);
		}
	}

	[Fact]
	public void BackKey_ClosesWhatIsInFrontBeforeAskingToQuit()
	{
		// With 20 stars required for classic mode, the classic offer is open at launch.
		using (Play play = new Play().Start(starsForClassicMode: 20))
		{
			Assert.True(play.Shown(play.UIM.classicSpecialOffer));
			play.Back();
			Assert.False(play.Shown(play.UIM.classicSpecialOffer));
			Assert.False(play.Shown(play.UIM.quitScreen));

			play.Tap("classic");
			play.Back();
			Assert.False(play.Shown(play.UIM.classicLockPanel));
			Assert.False(play.Shown(play.UIM.quitScreen));

			// With nothing left in front, the back key opens the quit screen, and the next press
			// closes it.
			play.Back();
			Assert.True(play.Shown(play.UIM.quitScreen));
			play.Back();
			Assert.False(play.Shown(play.UIM.quitScreen));
		}
	}

	[Fact]
	public void SessionCount_OffersTheRatingFromTheThirdLaunchUntilShown()
	{
		// The same Play starts again and again on one data folder, so each Start counts as a new
		// launch.
		using (Play play = new Play())
		{
			Assert.False(play.Start().GFM.showRateUs);
			Assert.False(play.Start().GFM.showRateUs);
			Assert.True(play.Start().GFM.showRateUs);
			Assert.True(play.Start().GFM.showRateUs);

			PlayerPrefs.SetInt("rateShowed", 1);
			Assert.False(play.Start().GFM.showRateUs);
			Assert.Equal(4, PlayerPrefs.GetInt("runs"));
		}
	}
}
