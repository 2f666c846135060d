using System.Collections.Generic;

/// <summary>
/// The player's progress: one OneSaveLevel a level in each mode, the star totals, the next level of
/// each mode (0: the mode is locked), the hints left and the tenth-level hints collected.
/// </summary>
[System.Serializable]
public class Save
{
	public int numberOfHints;

	public int totalClassicStars;
	public int totalStarStars;
	public int totalMovingStars;

	public int nextClassicLevel;
	public int nextStarLevel;
	public int nextMovingLevel;

	public List<OneSaveLevel> classicLevelsSave = new List<OneSaveLevel>();
	public List<OneSaveLevel> starLevelsSave = new List<OneSaveLevel>();
	public List<OneSaveLevel> movingLevelsSave = new List<OneSaveLevel>();

	public int classicHintsCollected;
	public int starHintsCollected;
	public int movingHintsCollected;
}
