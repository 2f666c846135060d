/*
 * Lays the classic levels out as pages of up to twenty tiles and decides whether the mode is
 * locked, offered for unlock or marked completed with a badge. GameFlowManager sets the counts and
 * then calls three methods in order: SetLevels pushes each saved level into its tile, Init hides
 * every page and Refresh shows the pages needed. Later it sets the star totals and calls
 * CheckLockAndBadge, which ends by calling Refresh again. A nextClassicLevel of 0 means the mode
 * is still locked.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ClassicLevelManager : MonoBehaviour
{
	public GameFlowManager GFM;
	/// <summary>
	/// Page x holds levels x*20+1 to x*20+20; SetLevels and Refresh both rely on this fixed page
	/// size of twenty.
	/// </summary>
	public TwentyLevelsManager[] twentyLevelParents;
	public int totalClassicStars; 

	public int totalClassicLevels; 
	public int nextClassicLevel; 
	public int usedPanels;

	public Text starsInMenu;
	public Text starsInMainMenu;

	public GameObject lockPanel;
	public GameObject badge;

    public int totalStars;
    public int requiredStars;

    public Text starsOnLock;

	// This mode's flags in GFM. The other modes' managers share these rules and read their own.
	protected virtual bool UnlockMode { get { return GFM.unlockClassicMode; } set { GFM.unlockClassicMode = value; } }
	protected virtual bool ShowOffer { get { return GFM.showClassicOffer; } set { GFM.showClassicOffer = value; } }
	protected virtual bool Completed { get { return GFM.completedClassicLevels; } }

    public void Init()
    {
		foreach (TwentyLevelsManager oneParent in twentyLevelParents)
        {
			oneParent.gameObject.SetActive(false); 
        }
    }

    public virtual void Refresh()
    {
        int tempTotalLevels = totalClassicLevels;

        int tempLastUnlockedTile = nextClassicLevel;

        int x = 0;

        // Walks the levels twenty at a time. For example, 45 levels give pages of 20, 20 and 5
        // tiles starting at 1, 21 and 41, and usedPanels becomes 3. Zero levels activate no page.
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

		starsInMenu.text = totalClassicStars.ToString();
		
		starsInMainMenu.text = totalClassicStars.ToString() + " / " + (totalClassicLevels * 3).ToString(); 

		usedPanels = x;
    }

    public void CheckLockAndBadge()
    {
		// The mode stays locked while nextClassicLevel is 0 and the stars across all modes fall
		// short of the requirement or are zero.
		if (((totalStars < requiredStars) || (totalStars == 0)) && nextClassicLevel == 0)
        {
            lockPanel.SetActive(true);

            starsOnLock.text = totalStars.ToString() + " / " + requiredStars.ToString();
        }
        else
        {
			// Subtracting this level's collectedStars tests whether the requirement was only just
			// reached. With 30 required, 32 in total and 3 just collected, 29 < 30 sets
			// UnlockMode.
			if (totalStars - GFM.GM.collectedStars < requiredStars && nextClassicLevel == 0)
			{
				UnlockMode = true;
			}
			else
			{
				lockPanel.SetActive(false);
			}

            //unlock and pre - next on current level
            if (nextClassicLevel == 0)
            {
                nextClassicLevel = 1;
            }
        }

		// Only reachable with nextClassicLevel still 0, that is, when the lock branch ran. Holding
		// 15 of 30 stars is within 20, so the offer flag is raised.
		if (Mathf.Abs(totalStars - requiredStars) <= 20 && nextClassicLevel == 0 && !UnlockMode)
		{
			ShowOffer = true;
		}

		if (Completed)
		{
			badge.SetActive(true);
		}
		else
		{
			badge.SetActive(false);
		}

		Refresh ();
    }
    
	public void SetLevels(List<OneSaveLevel> savedLevels)
	{
		int x = 0;

		for (int i = 0; i < savedLevels.Count; i++)
		{
			// Save index i maps to page i/20 and tile i%20; for example, index 45 is tile 5 on
			// page 2.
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
