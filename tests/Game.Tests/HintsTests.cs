using UnityEngine;
using Xunit;

public class HintsTests
{
	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	public void EveryShippedHintWinsItsLevel(int mode)
	{
		using (Play play = new Play().Start())
		{
			for (int level = 1; level <= 10; level++)
			{
				play.GFM.HM.currentHintCount = 10;
				LevelSelectionButton button = play.scene.canvas.transform.Find(new string[] { "classic-menu", "star-menu", "moving-menu" }[mode]).Find("levels").GetChild(0).GetChild(level - 1).GetComponent<LevelSelectionButton>();
				button.id = level;
				play.GFM.LoadLevel(button);
				play.Wait(1f);
				if (level > 1)
					play.Tap("hint");
				play.FollowHint();
				Assert.True(play.Shown(play.UIM.gameWon), "level " + level + "\n" + play.Show());
				Assert.Equal(level == 10 ? "home" : "next", play.UIM.next.gameObject.activeSelf ? "next" : "home");
				Assert.True(play.errors.Count == 0, "level " + level + ": " + string.Join("\n", play.errors));
				play.Tap(play.UIM.levels.gameObject.activeSelf ? "levels" : "home");
			}
		}
	}
}
