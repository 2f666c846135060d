using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    [Header("Managers")]
    public GameFlowManager GFM;
    public UIManager UIM;
    public LoadedLevelManager LLM;
    public BezierSpline SplineM;


    [Header("Objects and their parents")]
    public GameObject[,] gameTiles;
    public GameObject start;
    public GameObject end, ball;
    public Emptys empty;
    public Straights straight;
    public Corners corner;


    [Header("Tag strings")]
    public string endTag = "end", startTag = "start", emptyTag = "empty";


    [Header("Game stuff")]
    public int tileID;
    public int thisLevelID;
    public int typeOfThisLevel;
    public int collectedStars = 0;
    public GameObject panelBlockingButtons;


    [Header("Tutorial and hints stuff")]
    public GameObject selector;
    public GameObject hand;

    public bool playing;
    public bool hintMove;
    public bool enabledHint = false;

    //history of moves to allow backup
    public List<MovesHistory> movesHistory = new List<MovesHistory>();
    public MovesHistory move;

    public MovingMovesHistory movingMove;

    //check for the level end
    public GameObject currentRef;
    public Tiles firstRef, nextRef;
    public List<int> path = new List<int>();
    public int pathCount = 0;
    public int nextExit;


    void Start()
    {
        HideAll();
    }

    void HideAll()
    {
        start.SetActive(false);
        end.SetActive(false);
        ball.SetActive(false);
        selector.SetActive(false);
        hand.SetActive(false);
    }

    //called when path is correct
    public void LevelWon()
    {
        playing = false;
        enabledHint = false;

        UIM.EnableDisablingOverlay(true);

        ImobilizeEveryTile();

        StartCoroutine(LevelWonCoroutine());
    }

    //called when path breaks/is incomplete
    public void LevelFailed()
    {
        playing = false;
        enabledHint = false;

        GFM.revertMoveInMovingMode = false;

        ImobilizeEveryTile();

        StartCoroutine(UIM.ShowGameLost());
    }

    IEnumerator LevelWonCoroutine()
    {
        HideHint();

        panelBlockingButtons.SetActive(true);

        StartCoroutine(UIM.AnimGoOrComplCoroutine(false));

        GFM.AM.PlayAudioClip(15);

        //the "2f/pathCount" is needed so that, with "for" loops, the win animation doesn't take a ridiculous amount of time
        float time = 1f;
        // Moving levels keep a fixed per-tile duration, while others spread about two seconds over
        // the path, so a 10-tile path gives 0.2 per tile.
        ball.GetComponent<BallScript>().duration = 0.28f;
        if (typeOfThisLevel != 2)
        {
            time = pathCount;
            ball.GetComponent<BallScript>().duration = 2f/time;
        }

        AdManager.ShowBanner();
        
        yield return StartCoroutine(ball.GetComponent<BallScript>().StartBall());

        yield return new WaitForEndOfFrame();

        // In moving mode the ball may still be rolling after StartBall returns, so wait until it
        // stops before judging stars.
        if (typeOfThisLevel == 2)
        {
            while (ball.GetComponent<BallScript>().moving)
                yield return null;
        }

        // A star level whose path never touched the star counts as a loss even though the path
        // reached the end.
        if (typeOfThisLevel == 1 && collectedStars == 0)
        {
            UIM.EnableDisablingOverlay(false);
            LevelFailed();
            yield break;
        }

        foreach (GameObject go in gameTiles)
        {
            if (go == null)
                continue;

            bool can = true;
            // Tiles on the spline, plus start and end, are kept; every other tile, empty ones
            // included, is cleared one by one.
            if (go.tag != emptyTag)
            {
                foreach (Tiles t in SplineM.tilesCreatingSpline)
                    if (go.GetComponent<Tiles>() == t || go.tag == startTag || go.tag == endTag)
                    {
                        can = false;
                        break;
                    }
            }
            if (can)
            {
                go.GetComponent<Tiles>().DestroyTile();
                yield return new WaitForSeconds(0.05f);
            }
        }

        // Star mode caps the collected count at three before saving.
        if (collectedStars > 3)
            collectedStars = 3;

        if(typeOfThisLevel !=1)
        {
            // Non-star modes rate by move count, so the thresholds must satisfy three-star moves
            // at most two-star moves.
            if(movesHistory.Count() <= LLM.movesForThreeStars)
            {
                collectedStars = 3;
            }
            else if (movesHistory.Count() <= LLM.movesForTwoStars)
            {
                collectedStars = 2;
            }
            else
            {
                collectedStars = 1;
            }
            

            yield return new WaitForEndOfFrame();

            if (typeOfThisLevel == 0)
            {
                yield return StartCoroutine(GFM.SaveClassic());
            }
            else if (typeOfThisLevel == 2)
            {
                yield return StartCoroutine(GFM.SaveMoving());
            }
        }
        else
        {
            yield return StartCoroutine(GFM.SaveStar());
        }

        yield return new WaitForSeconds(0.15f);

        DestroyReferences();

        UIM.EnableDisablingOverlay(false);

        yield return StartCoroutine(GFM.ReloadLevelMenus());

        StartCoroutine(UIM.ShowGameWon());
    }

    //called to populate the 2D array of gameObjects with Tiles (including end and start)
    //receives the Id of the level and its type, from which it will do the appropriate loading and creating
    //type: 0 -> classic, 1 -> star, 2 -> moving
    public void InitiateLevel(int type, int id)
    {
        movesHistory.Clear();
        collectedStars = 0;
        switch (type)
        {
            case 0:
                typeOfThisLevel = 0;
                tileID = -1;
                LLM.LoadClassicLevel(id);
                // The grid must exist before Create fills it, and its size comes from the level
                // just loaded.
                gameTiles = new GameObject[LLM.sizeOfGame, LLM.sizeOfGame];
                LLM.CreateClassicLevel();
                break;
            case 1:
                typeOfThisLevel = 1;
                tileID = -1;
                LLM.LoadStarLevel(id);
                gameTiles = new GameObject[LLM.sizeOfGame, LLM.sizeOfGame];
                LLM.CreateStarLevel();
                break;
            case 2:
                typeOfThisLevel = 2;
                tileID = -1;
                LLM.LoadMovingLevel(id);
                gameTiles = new GameObject[LLM.sizeOfGame, LLM.sizeOfGame];
                LLM.CreateMovingLevel();
                break;
            default:
                break;
        }

        playing = true;

        UIM.SetAllLevelUiObjects();

        // Every fifth level, counting from one, switches the playing song.
        if((thisLevelID + 1) % 5 == 0)
        {
            StartCoroutine(GFM.AM.ChangePlayingSong());
        }

        StartCoroutine(InitiateTilesAndBall());
    }

    public void RestartLevel()
    {
        HideHint();

        movesHistory.Clear();
        collectedStars = 0;
        playing = true;

        UIM.SetAllLevelUiObjects();

        StartCoroutine(InitiateTilesAndBall());
    }

    public void StopPlaying()
    {
        HideAll();

        StartCoroutine(LLM.DestroyLevel());

        playing = false;
        tileID = -1;
    }

    //receives information about the start or end, their position and rotation, as well as their movability
    //it must also set the hint depending on the current level
    public void CreateStartEnd(bool startend, int x, int y, int rotation, bool movable)
    {
        if (startend)
        {
            start.SetActive(true);
            start.transform.localPosition = new Vector3(x, y);
            start.GetComponent<Tiles>().movable = movable;
            start.GetComponent<Tiles>().rotation = rotation;

            gameTiles[x, y] = start;
        }
        else
        {
            end.SetActive(true);
            end.transform.localPosition = new Vector3(x, y);
            end.GetComponent<Tiles>().hint = false;

            // Only every tenth level can carry a hint pickup, and only if the player has not yet
            // collected that many hints in this mode; level index 19 is the second.
            if ((thisLevelID + 1) % 10 == 0)
            {
                switch (typeOfThisLevel)
                {
                    case 0:
                        if((thisLevelID + 1)/10 > SaveManager.ReturnSaveFile().classicHintsCollected)
                            end.GetComponent<Tiles>().hint = true;
                        else
                            end.GetComponent<Tiles>().hint = false;
                        
                        break;
                    case 1:
                        if ((thisLevelID + 1) / 10 > SaveManager.ReturnSaveFile().starHintsCollected)
                            end.GetComponent<Tiles>().hint = true;
                        else
                            end.GetComponent<Tiles>().hint = false;
                        break;
                    case 2:
                        if ((thisLevelID + 1) / 10 > SaveManager.ReturnSaveFile().movingHintsCollected)
                            end.GetComponent<Tiles>().hint = true;
                        else
                            end.GetComponent<Tiles>().hint = false;
                        break;
                    default:
                        end.GetComponent<Tiles>().hint = false;
                        break;
                }

            }
            else
                end.GetComponent<Tiles>().hint = false;
                
            end.GetComponent<Tiles>().movable = movable;
            end.GetComponent<Tiles>().rotation = rotation;
            gameTiles[x, y] = end;
        }

        // The start and end take the current tileID as their id, so hint and undo lookups depend
        // on that counter.
        gameTiles[x, y].GetComponent<Tiles>().gameId = tileID;
        gameTiles[x, y].GetComponent<Tiles>().CheckEverything();
    }

    //not necessary a coroutine for the tiles to show, as well as for the ball initialization, but bundled together are together source of problems
    IEnumerator InitiateTilesAndBall()
    {
        ball.transform.localScale = Vector3.zero;

        yield return new WaitForEndOfFrame();

        yield return StartCoroutine(ShowTiles());

        yield return new WaitForEndOfFrame();

        SplineM.InitCurve(start.GetComponent<Tiles>());

        ball.SetActive(true);

        yield return new WaitForEndOfFrame();

        ball.GetComponent<BallScript>().duration = 2f;
        ball.GetComponent<BallScript>().tileProgress = 0;
        ball.GetComponent<BallScript>().touchingTiles.Clear();

        yield return StartCoroutine(ball.GetComponent<BallScript>().Init());

        // Init leaves references set during the ball's first checks; they are cleared so
        // PathFinder starts fresh.
        DestroyReferences();

        if(thisLevelID == 0)
        {
            GFM.ShowHint();
        }

        yield return new WaitForEndOfFrame();

        // Levels with a start delay re-init the ball with that delay and run PathFinder once to
        // set up the used exits.
        if (LLM.timeToStart != 0)
        {
            ball.GetComponent<BallScript>().touchingTiles.Clear();
            ball.GetComponent<BallScript>().Init(LLM.timeToStart);
            yield return new WaitForEndOfFrame();
            PathFinder();
        }

        GFM.rewardInThisGame = false;
        GFM.levelFullyLoaded = true;
    }

    //function which starts the coroutine of moving all the created objects to their position
    //just creates a stopped time between each object's movement
    IEnumerator ShowTiles()
    {
        // Enumerating a 2D array walks it in row-major order, so tiles appear in column-by-column
        // x order.
        foreach (GameObject go in gameTiles)
        {
            if (go != null)
            {
                go.GetComponent<Tiles>().ShowTile();
                GFM.AM.PlayTileCreationSound();
                yield return new WaitForSeconds(0.025f);
            }
        }

        yield return new WaitForEndOfFrame();
    }

    //important to freeze every tile after winning/losing a level
    public void ImobilizeEveryTile()
    {
        foreach (GameObject go in gameTiles)
        {
            if (go != null)
            {
                go.GetComponent<Tiles>().playing = false;
            }
        }
    }

    //function which receives a gameId and goes through every tile until it finds the respective one, returning it in the form of a gameObject
    public GameObject FindGameObjectFromID(int id)
    {
        foreach (GameObject go in gameTiles)
        {
            if (go != null)
            {
                if (id == go.GetComponent<Tiles>().gameId)
                    return go;
            }
        }
        return null;
    }

    //flow of functions for when a hint is requested
    public IEnumerator PositionHintObjects()
    {
        if (typeOfThisLevel != 2)
            yield return StartCoroutine(PositionClassicHint());
        else
            yield return StartCoroutine(PositionMovingHint());
    }

    //gets the hint information for classic and star modes, follows the information and plays
    public IEnumerator PositionClassicHint()
    {
        enabledHint = true;

        yield return new WaitForEndOfFrame();

        Hints thisLevelHint;

        if (typeOfThisLevel == 0)
            thisLevelHint = GFM.HM.classicHintList[thisLevelID];
        else
            thisLevelHint = GFM.HM.starHintList[thisLevelID];

        yield return null;

        //gets the position of the gameObject, then the respective selector, which is the one that moves above other tiles
        for (int i = 0; i < thisLevelHint.moves.Count(); i++)
        {
            if (!enabledHint)
                yield break;
            
            move = thisLevelHint.moves[i];
            yield return StartCoroutine(WaitForMove(thisLevelHint.moves[i].id, thisLevelHint.moves[i].move));
        }

        if (!enabledHint)
            yield break;

        //triggers PathFinder() after some time, to save the star if we are in star mode and the tiles' position is correct
        PathFinder();

        // After the last move the path is traced once, which can pick up the star in star mode,
        // then the level is declared won.
        yield return new WaitForEndOfFrame();

        LevelWon();

        yield break;
    }

    //gets the hint information for moving mode, follows the information and plays
    //different than classic/star because it allows for more freedom, as well as longer moves
    public IEnumerator PositionMovingHint()
    {
        enabledHint = true;

        yield return new WaitForEndOfFrame();

        MovingHints thisLevelHint = GFM.HM.movingHintList[thisLevelID];
        
        int i = 0;
        ball.GetComponent<BallScript>().tileProgress = 0;
        ball.GetComponent<BallScript>().duration = 0.25f;

        yield return new WaitForEndOfFrame();

        for (int j = 0; j < thisLevelHint.movingMoves.Count; j++)
        {
            if (!enabledHint)
                yield break;

            // The path is rechecked before each step so the ball's used exits match the board.
            PathFinder();
            movingMove = thisLevelHint.movingMoves[j];

            if (movingMove.id == 42)
                yield return StartCoroutine(WaitForBall(movingMove.numberOfMoves));
            else
                yield return StartCoroutine(WaitForMove(thisLevelHint.movingMoves[i].id, thisLevelHint.movingMoves[i].move));

            i++;
        }

        if (!enabledHint)
            yield break;

        DestroyReferences();

        yield return null;

        // In moving mode the hint can still lead to a failed path, so the result is checked rather
        // than assumed.
        if (PathFinder())
        {
            LevelWon();
        }
        else
            LevelFailed();
    }

    //when the hint is ended in some form, the selector and hand are hidden again
    public void HideHint()
    {
        enabledHint = false;
        hand.SetActive(false);
        selector.SetActive(false);
    }

    //function which waits until the player follows what was asked from the hint
    //the setting of the selector to the right position and the rotation of both the selector and the hand are done right here
    //if at any moment the player is not doing what is supposed to, call HideHint()
    IEnumerator WaitForMove(int id, int move)
    {
        int x = 0, y = 0;
        // Direction codes 0 up, 1 right, 2 down, 3 left become a unit grid offset; other codes
        // leave it at zero.
        switch (move)
        {
            case 0:
                y = 1;
                break;
            case 1:
                x = 1;
                break;
            case 2:
                y = -1;
                break;
            case 3:
                x = -1;
                break;
        }

        // Throws if no tile has this id, because the lookup returns null.
        Vector3 pos = FindGameObjectFromID(id).transform.localPosition;
        
        selector.transform.localPosition = new Vector3(pos.x + x, pos.y + y);
        selector.SetActive(true);

        StartCoroutine(RotateWithSelector());
        
        yield return new WaitForEndOfFrame();
        
        hand.transform.localPosition = pos;
        
        yield return new WaitForEndOfFrame();
        
        var coroutine = MoveWithHand(pos, new Vector3(pos.x + x, pos.y + y));

        hand.SetActive(true);
        StartCoroutine(coroutine);
        // hintMove is set elsewhere when the player makes the expected move; it is reset here so
        // the next step waits again.
        while (!hintMove && enabledHint)
        {
            yield return null;
        }
        hand.SetActive(false);
        StopCoroutine(coroutine);
        hintMove = false;
    }

    //simpler for the ball
    //basically so that the ball makes its moves in between the player's moves
    IEnumerator WaitForBall(int numberOfTiles)
    {
        GFM.AM.PlayBallSound(false);
        selector.SetActive(false);
        yield return StartCoroutine(ball.GetComponent<BallScript>().MoveBallSomeTiles(numberOfTiles));
        yield return null;
        selector.SetActive(true);
        GFM.AM.StopBallSound();
    }

    //rotation of the selector is meant to make it cross visually what it is expected that the player does
    IEnumerator RotateWithSelector()
    {
        while (selector.activeInHierarchy)
        {
            // Turns a quarter step every 0.15 seconds while shown, so stopping happens by hiding
            // the selector.
            selector.transform.localRotation = Quaternion.Euler(0, 0, selector.transform.localEulerAngles.z - 90);
            yield return new WaitForSeconds(0.15f);
        }
    }

    //lerping of the hand between two points, necessary to hint the player
    IEnumerator MoveWithHand(Vector3 from, Vector3 to)
    {
        while (hand.activeInHierarchy)
        {
            hand.GetComponent<SpriteRenderer>().color = Color.white;

            while (Vector3.Distance(hand.transform.localPosition, to) > 0.15f)
            {
                hand.transform.localPosition = Vector3.Lerp(hand.transform.localPosition, to, 3 * Time.deltaTime);
                // The hand fades as it nears the target; it is reset to opaque white each time it
                // jumps back.
                hand.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, hand.GetComponent<SpriteRenderer>().color.a - 2 * Time.deltaTime);
                yield return null;
            }

            hand.transform.localPosition = from;

            yield return null;
        }
    }

    //this is done using the history of moves
    //the tile with the 'move' id is detected, and the function acts upon it the opposite way it did when it was first executed
    public void BackupFromMove()
    {
        // Undo works only during play and does nothing with an empty history.
        if (!playing)
            return;

        if (movesHistory.Count == 0)
            return;

        GameObject movingTile = null;
        // If more than one tile matched, the last one in the grid would win; if none did,
        // movingTile stays null.
        foreach (GameObject go in gameTiles)
        {
            if (go != null)
            {
                if (go.GetComponent<Tiles>().gameId == movesHistory.Last().id)
                {
                    movingTile = go;
                }
            }
        }

        // The last move is removed and then replayed in the opposite direction, and the flag
        // passed as true marks it as an undo.
        switch (movesHistory.Last().move)
        {
            case 0:
                movesHistory.Remove(movesHistory.Last());
                movingTile.GetComponent<Tiles>().MoveMe(Vector2.down, true, this);
                break;
            case 1:
                movesHistory.Remove(movesHistory.Last());
                movingTile.GetComponent<Tiles>().MoveMe(Vector2.left, true, this);
                break;
            case 2:
                movesHistory.Remove(movesHistory.Last());
                movingTile.GetComponent<Tiles>().MoveMe(Vector2.up, true, this);
                break;
            case 3:
                movesHistory.Remove(movesHistory.Last());
                movingTile.GetComponent<Tiles>().MoveMe(Vector2.right, true, this);
                break;
        }
    }

    //sets or resets references to null 
    public void DestroyReferences()
    {
        currentRef = null;
        firstRef = null;
        nextRef = null;
    }

    //pathfinding algorithm, started at the starting point and tries to get to the end point
    //returns true if able to, false if stuck
    public bool PathFinder()
    {
        // Minus two means no exit is skipped yet, so the start tile may leave by any of its open
        // exits.
        nextExit = -2;

        if (ball.GetComponent<BallScript>().touchingTiles.Count == 0)
            currentRef = start;
        else
            currentRef = ball.GetComponent<BallScript>().touchingTiles[0].gameObject;

        firstRef = currentRef.GetComponent<Tiles>();

        nextRef = null;
        pathCount = 1;
        
        // When the ball is already on a tile, tracing resumes from that tile using the exit it
        // last used.
        if(currentRef != start)
        {
            nextExit = currentRef.GetComponent<Tiles>().usedExit;
        }

        // The loop stops on a dead end or when it comes back to the first tile, which ends a loop
        // path.
        while (nextExit != -1 && nextRef != firstRef)
        {
            nextExit = FindNextExit();

            // Nine is a sentinel meaning the end tile was reached.
            if (nextExit == 9)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Moves currentRef one tile forward and returns the new tile's entry side, 9 on reaching the
    /// end, or -1 if blocked.
    /// </summary>
    public int FindNextExit()
    {
        //checkExit checks the tiles available exits from where it is standing and positions accordingly
        int temp = CheckExit(nextExit);

        // Records the exit this tile was entered by, which resumed tracing later reads back.
        currentRef.GetComponent<Tiles>().usedExit = nextExit;

        if (temp != -1)
        {
            switch (temp)
            {
                case 0:
                    if (currentRef.transform.localPosition.y < LLM.sizeOfGame - 1)
                    {
                        if (gameTiles[(int)currentRef.transform.localPosition.x, (int)currentRef.transform.localPosition.y + 1] != null)
                        {
                            nextRef = gameTiles[(int)currentRef.transform.localPosition.x,
                                                (int)currentRef.transform.localPosition.y + 1].GetComponent<Tiles>();

                            // The neighbour must be open on the facing side: an exit up at 0 needs
                            // the tile above open down at 2.
                            if (nextRef.exits[(temp + 2) % 4])
                            {
                                currentRef = nextRef.gameObject;

                                pathCount++;

                                if (currentRef.tag == endTag)
                                    return 9;

                                temp = (temp + 2) % 4;

                                return temp;
                            }
                        }
                    }
                    break;
                case 1:
                    if (currentRef.transform.localPosition.x < LLM.sizeOfGame - 1)
                    {
                        if (gameTiles[(int)currentRef.transform.localPosition.x + 1, (int)currentRef.transform.localPosition.y] != null)
                        {
                            nextRef = gameTiles[(int)currentRef.transform.localPosition.x + 1,
                                                (int)currentRef.transform.localPosition.y].GetComponent<Tiles>();

                            if (nextRef.exits[(temp + 2) % 4])
                            {
                                currentRef = nextRef.gameObject;

                                pathCount++;

                                if (currentRef.tag == endTag)
                                    return 9;

                                temp = (temp + 2) % 4;

                                return temp;
                            }
                        }
                    }
                    break;
                case 2:
                    if (currentRef.transform.localPosition.y > 0)
                    {
                        if (gameTiles[(int)currentRef.transform.localPosition.x,
                                    (int)currentRef.transform.localPosition.y - 1] != null)
                        {
                            nextRef = gameTiles[(int)currentRef.transform.localPosition.x,
                                                (int)currentRef.transform.localPosition.y - 1].GetComponent<Tiles>();

                            // Adding four keeps the result non-negative, so a down exit at 2 maps
                            // to 0 and a left exit at 3 maps to 1.
                            if (nextRef.exits[(4 + temp - 2) % 4])
                            {
                                currentRef = nextRef.gameObject;

                                pathCount++;

                                if (currentRef.tag == endTag)
                                    return 9;

                                temp = (4 + temp - 2) % 4;

                                return temp;
                            }
                        }
                    }
                    break;
                case 3:
                    if (currentRef.transform.localPosition.x > 0)
                    {
                        if (gameTiles[(int)currentRef.transform.localPosition.x - 1,
                                    (int)currentRef.transform.localPosition.y] != null)
                        {
                            nextRef = gameTiles[(int)currentRef.transform.localPosition.x - 1,
                                                (int)currentRef.transform.localPosition.y].GetComponent<Tiles>();

                            if (nextRef.exits[(4 + temp - 2) % 4])
                            {
                                currentRef = nextRef.gameObject;

                                pathCount++;

                                if (currentRef.tag == endTag)
                                    return 9;

                                temp = (4 + temp - 2) % 4;

                                return temp;
                            }
                        }
                    }
                    break;
            }
        }
        return -1;
    }

    int CheckExit(int jumpOverThisExit)
    {
        // Returns the lowest open exit other than the entry side, so each tile is expected to have
        // at most two exits.
        for (int i = 0; i < 4; i++)
        {
            if (currentRef.GetComponent<Tiles>().exits[i] && i != jumpOverThisExit)
            {
                return i;
            }
        }

        return -1;
    }
}
