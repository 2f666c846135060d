/// <summary>
/// The star mode's level menu and badge, as the classic mode's on the star mode's totals. Star mode
/// has no lock; its badge is refreshed with its menu.
/// </summary>
public class StarLevelManager : ClassicLevelManager
{
	public int totalStarStars { get { return totalClassicStars; } set { totalClassicStars = value; } }
	public int totalStarLevels { get { return totalClassicLevels; } set { totalClassicLevels = value; } }
	public int nextStarLevel { get { return nextClassicLevel; } set { nextClassicLevel = value; } }

	protected override bool Completed { get { return GFM.completedStarLevels; } }

	public override void Refresh()
	{
		base.Refresh();
		badge.SetActive(Completed);
	}
}
