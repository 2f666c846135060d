/*
 * Turns stored level data into a tile grid on the GameManager and clears it again. A Load method
 * for the level kind runs first. It copies the size, star limits, start time and tile list into
 * fields, sizes the board through SM, stores the 0-based id on GM and reads the best stars and
 * moves from the save file. The matching Create method then walks that tile list and places each
 * tile in GM.gameTiles. DestroyLevel later hands the pieces back and empties the grid.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class LoadedLevelManager : MonoBehaviour {

	/// <summary>
	/// Board width and height in cells; the Create methods place this many tiles per row.
	/// </summary>
	public int sizeOfGame;
	public int movesForThreeStars;
	public int movesForTwoStars;
	public int bestStars;
	public int bestMoves;
	/// <summary>
	/// Start time comes from the level data, except in moving levels, which always get 6.
	/// </summary>
	public int timeToStart;
    public GameObject tileSpawner;
	public GameManager GM;
	public SizeManager SM;


	/// <summary>
	/// Tile lists are in row order, top row first, and each list is filled only by its own Load
	/// method.
	/// </summary>
	public List<ClassicLevelTile> loadedClassicTiles;
	public List<StarLevelTile> loadedStarTiles;
	public List<ClassicLevelTile> loadedMovingTiles;

	public void LoadClassicLevel(int id)
	{
		// Ids arrive 1-based; from here on id is the index into both the level list and the save
		// arrays.
		id -= 1;

		if (LevelManager.classicLevelsList == null || id == LevelManager.classicLevelsList.Count || 
			    LevelManager.classicLevelsList[id] == null)
			throw new Exception("LEVEL WITH ID " + id + ". DOESN'T EXIST!");

		OneClassicLevel level = LevelManager.classicLevelsList[id];
		this.sizeOfGame = level.size;
		SM.SetSize (sizeOfGame);
		this.movesForThreeStars = level.movesForThreeStars;
		// The two-star limit is three moves looser than the three-star one: 10 moves for three
		// stars gives 13 for two.
		this.movesForTwoStars = level.movesForThreeStars + 3;
		this.loadedClassicTiles = level.tiles;
		this.timeToStart = level.timeToStart;
		GM.thisLevelID = id;

		// Best results are read at the same index, so the save arrays must line up with the level
		// list.
		Save save = SaveManager.ReturnSaveFile ();
		this.bestStars = save.classicLevelsSave [id].stars;
		this.bestMoves = save.classicLevelsSave [id].moves;
	}

	public void LoadStarLevel(int id)
	{
		id -= 1;

		if (LevelManager.starLevelsList == null || id == LevelManager.starLevelsList.Count || 
			LevelManager.starLevelsList[id] == null)
			throw new Exception("LEVEL WITH ID " + id + ". DOESN'T EXIST!");

		OneStarLevel level = LevelManager.starLevelsList[id];
		this.sizeOfGame = level.size;
		SM.SetSize (sizeOfGame);
		this.loadedStarTiles = level.tiles;
		this.timeToStart = level.timeToStart;
		GM.thisLevelID = id;

		Save save = SaveManager.ReturnSaveFile ();
		this.bestStars = save.starLevelsSave [id].stars;
		this.bestMoves = save.starLevelsSave [id].moves;
	}

	public void LoadMovingLevel(int id)
	{
		id -= 1;

		if (LevelManager.movingLevelsList == null || id == LevelManager.movingLevelsList.Count || 
			LevelManager.movingLevelsList[id] == null)
			throw new Exception("LEVEL WITH ID " + id + ". DOESN'T EXIST!");

		OneMovingLevel level = LevelManager.movingLevelsList[id];
		this.sizeOfGame = level.size;
		SM.SetSize (sizeOfGame);
		this.movesForThreeStars = level.movesForThreeStars;
		this.movesForTwoStars = level.movesForThreeStars + 3;
		this.loadedMovingTiles = level.tiles;
		this.timeToStart = 6;
		GM.thisLevelID = id;

		Save save = SaveManager.ReturnSaveFile ();
		this.bestStars = save.movingLevelsSave [id].stars;
		this.bestMoves = save.movingLevelsSave [id].moves;
	}

	public void CreateClassicLevel()
	{
		if (loadedClassicTiles == null || loadedClassicTiles.Count == 0)
			throw new Exception("CLASSIC LEVEL WAS NOT LOADED!");

		// Tiles fill the grid row by row from the top-left. With size 3 the first tile goes to
		// (0,2), the fourth to (0,1) and the ninth to (2,0).
		int x = 0;
		int y = sizeOfGame-1;
		foreach (ClassicLevelTile tile in loadedClassicTiles)
		{
			// The counter rises for every entry, empty cells included, and each placed piece takes
			// the running count as its gameId.
			GM.tileID++;
			CreateSpecificTile (tile, x, y);
			x++;
			if (x == sizeOfGame)
			{
				x = 0;
				y--;
			}
		}
	}

	public void CreateStarLevel()
	{
		if (loadedStarTiles == null || loadedStarTiles.Count == 0)
			throw new Exception("STAR LEVEL WAS NOT LOADED!");

		int x = 0;
		int y = sizeOfGame-1;
		foreach (StarLevelTile tile in loadedStarTiles)
		{
			GM.tileID++;
			CreateSpecificTile (tile, x, y);
			x++;
			if (x == sizeOfGame)
			{
				x = 0;
				y--;
			}
		}
	}

	public void CreateMovingLevel()
	{
		if (loadedMovingTiles == null || loadedMovingTiles.Count == 0)
			throw new Exception("MOVING LEVEL WAS NOT LOADED!");

		// Reloads the same level, since the +1 undoes the -1 inside LoadMovingLevel. This sets
		// timeToStart back to 6 and refreshes the tile list and best results before the layout
		// starts.
		if (timeToStart == 0 && !GM.enabledHint)
			LoadMovingLevel (GM.thisLevelID + 1);

		int x = 0;
		int y = sizeOfGame - 1;
		foreach (ClassicLevelTile tile in loadedMovingTiles) {
			GM.tileID++;
			CreateSpecificTile (tile, x, y);
			x++;
			if (x == sizeOfGame) {
				x = 0;
				y--;
			}
		}
	}

	/// <summary>
	/// Code 0 leaves the cell null. Codes 1, 4 and 5 take a piece from the empty, straight or
	/// corner source on GM, and codes 2 and 3 go to GM.CreateStartEnd with true or false.
	/// </summary>
	private void CreateSpecificTile(ClassicLevelTile tile, int x, int y)
	{
		switch (tile.id)
		{
		case 0:
			break;
		case 1:
			GM.gameTiles [x, y] = GM.empty.CreateTile (x, y, tile.rotation, tile.movable);
			GM.gameTiles [x, y].transform.parent = tileSpawner.transform;
			GM.gameTiles [x, y].GetComponent<Tiles> ().gameId = GM.tileID;
			GM.gameTiles [x, y].GetComponent<Tiles> ().star = false;
			// Id and star flag must be set before CheckEverything runs; playing is set only after
			// it.
			GM.gameTiles [x, y].GetComponent<Tiles> ().CheckEverything ();
			GM.gameTiles [x, y].GetComponent<Tiles> ().playing = true;
			break;
		case 2:
			GM.CreateStartEnd (true, x, y, tile.rotation, tile.movable);
			break;
		case 3:
			GM.CreateStartEnd (false, x, y, tile.rotation, tile.movable);
			break;
		case 4:
			GM.gameTiles [x, y] = GM.straight.CreateTile (x, y, tile.rotation, tile.movable);
			GM.gameTiles [x, y].transform.parent = tileSpawner.transform;
			GM.gameTiles [x, y].GetComponent<Tiles> ().gameId = GM.tileID;
			GM.gameTiles [x, y].GetComponent<Tiles> ().star = false;
			GM.gameTiles [x, y].GetComponent<Tiles> ().CheckEverything ();
			GM.gameTiles [x, y].GetComponent<Tiles> ().playing = true;
			break;
		case 5:
			GM.gameTiles [x, y] = GM.corner.CreateTile (x, y, tile.rotation, tile.movable);
			GM.gameTiles [x, y].transform.parent = tileSpawner.transform;
			GM.gameTiles [x, y].GetComponent<Tiles> ().gameId = GM.tileID;
			GM.gameTiles [x, y].GetComponent<Tiles> ().star = false;
			GM.gameTiles [x, y].GetComponent<Tiles> ().CheckEverything ();
			GM.gameTiles [x, y].GetComponent<Tiles> ().playing = true;
			break;
		}
	}

	/// <summary>
	/// Uses the same code mapping as the classic overload, but the star flag comes from the tile
	/// data and no parent is set here.
	/// </summary>
	private void CreateSpecificTile(StarLevelTile tile, int x, int y)
	{
		switch (tile.id)
		{
		case 0:
			break;
		case 1:
			GM.gameTiles [x, y] = GM.empty.CreateTile (x, y, tile.rotation, tile.movable);
			GM.gameTiles [x, y].GetComponent<Tiles> ().gameId = GM.tileID;
			GM.gameTiles [x, y].GetComponent<Tiles> ().star = tile.star;
			GM.gameTiles [x, y].GetComponent<Tiles> ().CheckEverything ();
			GM.gameTiles [x, y].GetComponent<Tiles> ().playing = true;
			break;
		case 2:
			GM.CreateStartEnd (true, x, y, tile.rotation, tile.movable);
			break;
		case 3:
			GM.CreateStartEnd (false, x, y, tile.rotation, tile.movable);
			break;
		case 4:
			GM.gameTiles [x, y] = GM.straight.CreateTile (x, y, tile.rotation, tile.movable);
			GM.gameTiles [x, y].GetComponent<Tiles> ().gameId = GM.tileID;
			GM.gameTiles [x, y].GetComponent<Tiles> ().star = tile.star;
			GM.gameTiles [x, y].GetComponent<Tiles> ().CheckEverything ();
			GM.gameTiles [x, y].GetComponent<Tiles> ().playing = true;
			break;
		case 5:
			GM.gameTiles [x, y] = GM.corner.CreateTile (x, y, tile.rotation, tile.movable);
			GM.gameTiles [x, y].GetComponent<Tiles> ().gameId = GM.tileID;
			GM.gameTiles [x, y].GetComponent<Tiles> ().star = tile.star;
			GM.gameTiles [x, y].GetComponent<Tiles> ().CheckEverything ();
			GM.gameTiles [x, y].GetComponent<Tiles> ().playing = true;
			break;
		}
	}

	/// <summary>
	/// Does all its work in the first step of the coroutine and yields once at the end.
	/// </summary>
	public IEnumerator DestroyLevel()
	{
		if (GM.gameTiles == null)
			yield break;
		
		foreach (var obj in GM.gameTiles)
		{
			if (obj != null)
			{
				// Each piece goes back through the source that made it; start and end are only
				// hidden.
				switch (obj.GetComponent <Tiles> ().id)
				{
				case 1:
					GM.empty.ResetTile (obj);
					break;
				case 2:
					GM.start.SetActive (false);
					break;
				case 3:
					GM.end.SetActive (false);
					break;
				case 4:
					GM.straight.ResetTile (obj);
					break;
				case 5:
					GM.corner.ResetTile (obj);
					break;
				}
				// The cell is found from the piece's local position, so pieces must sit at their
				// integer grid coordinates.
				GM.gameTiles [(int)obj.transform.localPosition.x, (int)obj.transform.localPosition.y] = null;
			}
		}

		// Afterwards every cell is null, whatever the loop reached.
		Array.Clear (GM.gameTiles, 0, GM.gameTiles.Length);

		yield return null;
	}
}
