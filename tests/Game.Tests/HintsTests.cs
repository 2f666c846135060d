/*
 * Checks the shipped hints: each of the ten levels of the classic, star and moving modes is played
 * by following its hint and must end on the won panel. The next button must be offered on every
 * level before the tenth.
 */
using Xunit;

public class HintsTests
{
	[Theory]
	[InlineData("classic")]
	[InlineData("star")]
	[InlineData("moving")]
	public void EveryShippedHintWinsItsLevel(string mode)
	{
		using (Play play = new Play().Start())
		{
			for (int level = 1; level <= 10; level++)
			{
				play.GFM.HM.currentHintCount = 1;
				play.Load(mode, level);
				if (level > 1)
					play.Tap("hint");
				play.FollowHint();

				Assert.True(play.Shown(play.UIM.gameWon), mode + " " + level + "\n" + play.Show());
				Assert.Equal(level < 10, play.UIM.next.gameObject.activeSelf);
				play.Tap(level < 10 && play.UIM.levels.gameObject.activeSelf ? "levels" : "home");
			}
		}
	}
}
