/// <summary>
/// The moving mode's level menu, lock, offer and badge: the classic mode's rules on the moving mode's
/// totals and flags.
/// </summary>
public class MovingLevelManager : ClassicLevelManager
{
	public int totalMovingStars { get { return totalClassicStars; } set { totalClassicStars = value; } }
	public int totalMovingLevels { get { return totalClassicLevels; } set { totalClassicLevels = value; } }
	public int nextMovingLevel { get { return nextClassicLevel; } set { nextClassicLevel = value; } }

	protected override bool UnlockMode { get { return GFM.unlockMovingMode; } set { GFM.unlockMovingMode = value; } }
	protected override bool ShowOffer { get { return GFM.showMovingOffer; } set { GFM.showMovingOffer = value; } }
	protected override bool Completed { get { return GFM.completedMovingLevels; } }
}
