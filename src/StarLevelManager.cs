using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class StarLevelManager : MonoBehaviour
{
	public GameFlowManager GFM;
	public TwentyLevelsManager[] twentyLevelParents;
	public int totalStarStars;

	public int totalStarLevels;
	public int nextStarLevel;
	public int usedPanels;

	public Text starsInMenu;
	public Text starsInMainMenu;

	public GameObject badge;

	public void Init()
	{
		foreach (TwentyLevelsManager oneParent in twentyLevelParents)
		{
			oneParent.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Levels are split into panels of 20. For example, 45 levels give three panels of 20, 20 and 5
	/// tiles, starting at 1, 21 and 41. Every panel needs a non-null entry in twentyLevelParents,
	/// or this throws.
	/// </summary>
	public void Refresh()
	{
		int tempTotalLevels = totalStarLevels;

		int tempLastUnlockedTile = nextStarLevel;

		int x = 0;

		while (tempTotalLevels > 0)
		{
			if (twentyLevelParents[x] == null)
			{
				throw new System.Exception("MISSING TWENTY LEVELS PARENT GAMEOBJECT!");
			}

			int tempTiles;
			if (tempTotalLevels > 20)
			{
				tempTiles = 20;
			}
			else
			{
				tempTiles = tempTotalLevels;
			}

			twentyLevelParents[x].gameObject.SetActive(true);
			twentyLevelParents[x].startingIndex = x * 20 + 1;
			twentyLevelParents[x].lastUnlockedTile = tempLastUnlockedTile;
			twentyLevelParents[x].wantedTiles = tempTiles;

			twentyLevelParents[x].Refresh();

			x++;

			tempTotalLevels -= 20;
		}

		starsInMenu.text = totalStarStars.ToString();

		starsInMainMenu.text = totalStarStars.ToString() + " / " + (totalStarLevels * 3).ToString();

		usedPanels = x;

		// Star mode has no lock; its badge is refreshed with its panels.
		badge.SetActive(GFM.completedStarLevels);
	}

	/// <summary>
	/// Save index i goes to panel i / 20, tile i % 20 (i = 47 gives panel 2, tile 7). Stars are
	/// capped at 3 in the save list itself, so completion checks against 3 per level hold.
	/// </summary>
	public void SetLevels(List<OneSaveLevel> savedLevels)
	{
		int x = 0;

		for (int i = 0; i < savedLevels.Count; i++)
		{
			if (i > 0 && i%20 == 0)
			{
				x++;
			}

			bool lockValue;

			if (savedLevels[i].locked == 1)
			{
				lockValue = true;
			}
			else
			{
				lockValue = false;
			}

			// for completion purposes (if hack)
			if (savedLevels[i].stars > 3)
			{
				savedLevels[i].stars = 3;
			}

			twentyLevelParents[x].twentyLevels[i - 20*x].SetParameters(savedLevels[i].stars, 0, lockValue);
		}
	}
}
