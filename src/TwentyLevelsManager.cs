/*
 * Shows a page of up to twenty level buttons: all are hidden first, then the first wantedTiles are
 * shown, numbered from startingIndex and locked past lastUnlockedTile.
 */
using UnityEngine;

[System.Serializable]
public class OneSaveLevel
{
    public int stars;
    public int moves;
    public int locked;

    public OneSaveLevel()
    {
         stars=0;
         moves=0;
         // A new save record starts locked, with no stars or moves.
         locked=1;
    }
}


public class TwentyLevelsManager : MonoBehaviour
{
    public int startingIndex = 0;
    public int lastUnlockedTile = 0;
    public int wantedTiles;
    public LevelSelectionButton[] twentyLevels = new LevelSelectionButton[20];

    public void Awake ()
    {
        // Refresh only shows buttons, so Init must hide them first.
        Init();
        Refresh();
    }

    public void Init()
    {
        for (int i=0; i<20; i++)
        {
            twentyLevels[i].gameObject.SetActive(false);
        }
    }

    public void Refresh()
    {
        if (wantedTiles>20)
        {
            wantedTiles=20;
        }
        for (int i=0; i<wantedTiles; i++)
        {
            twentyLevels[i].gameObject.SetActive(true);            
            twentyLevels[i].id = i + startingIndex;
            // With startingIndex 20 and lastUnlockedTile 24, buttons 0 to 4 unlock.
            if (i + startingIndex <= lastUnlockedTile)
            {
                twentyLevels[i].locked = false;
            }
            else
            {
                twentyLevels[i].locked = true;
            }
            twentyLevels[i].RefreshButton();
        }
    }
    
}
