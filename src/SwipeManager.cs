/*
 * Turns a one-finger drag on a tile into a one-cell slide on the board. A touch that starts on a
 * corner, straight or empty tile records that tile and its grid cell. The first movement past a
 * small distance fixes one of four directions. The tile then follows the finger on that axis while
 * the next cell is inside the board and null and the tile is movable. Passing half a cell, or
 * releasing past a quarter, runs ExecMove; a shorter drag slides the tile back.
 */
using UnityEngine;
using System.Collections;

public class SwipeManager : MonoBehaviour {

	public GameManager GM;
	private bool check;
	private Vector2 firstPress;
	private Tiles tileScript;
	private GameObject swipedTile;
	private Touch t;
	public Transform tileTransform;
	private Vector2 oldPosition;
	private Vector2 actualTouchPosition;
	private float offset;
	private int oldPosX;
	private int oldPosY;
	/// <summary>
	/// Direction codes are 1 up, 2 right, 3 down and 4 left; 9 means none and matches no case.
	/// </summary>
	private uint direction;
	private bool dirCheck;
	/// <summary>
	/// Set once a move is committed during the drag, so that release does not start a second one.
	/// </summary>
	private bool moving;

	private void Update()
	{
		if (Input.touchCount == 1)
		{
			t = Input.GetTouch (0);
			if (t.phase == TouchPhase.Began)
			{
				RaycastHit2D hit = Physics2D.Raycast (Camera.main.ScreenToWorldPoint(t.position), -Vector2.up);
				if (hit.collider != null)
				{
					if (hit.collider.tag == "corner" || hit.collider.tag == "straight" || hit.collider.tag == "empty")
					{
						firstPress = t.position;

						swipedTile = hit.collider.gameObject;
						tileTransform = swipedTile.transform;
						tileScript = swipedTile.GetComponent<Tiles> ();
						oldPosition = tileTransform.localPosition;
						oldPosX = (int)oldPosition.x;
						oldPosY = (int)oldPosition.y;

						check = true;
					}
				}
			}
			if (check && GM.playing)
			{
				CheckDragging ();
				DragWithFinger ();

				if (t.phase == TouchPhase.Ended)
				{
					// After a committed move, release only resets state. Otherwise a drag of more
					// than 0.25 cells commits, and anything shorter animates back to the start
					// cell.
					if (!moving && GM.playing)
					{
						if (Vector2.Distance(oldPosition, tileTransform.localPosition) > 0.25f)
							StartCoroutine (ExecMove());
						else
							StartCoroutine (tileScript.MoveTowardsTarget (oldPosition, GM));
					}
					moving = false;
					
					check = false;
					dirCheck = false;
					offset = 0;
					direction = 9;
				}
			}

			// When GFM asks for a revert, all drag state is dropped and the last grabbed tile is
			// sent back to its recorded position.
			if (GM.GFM.revertMoveInMovingMode)
			{
				moving = false;

				check = false;
				dirCheck = false;
				offset = 0;
				direction = 9;

				if (tileTransform != null)
					StartCoroutine (tileScript.MoveTowardsTarget (oldPosition, GM));
				GM.GFM.revertMoveInMovingMode = false;
			}
		}
	}

	private void CheckDragging()
	{
		// Direction is fixed once, after the finger moves more than 0.1 world units. The larger
		// screen-space component picks the axis: a delta of (30, -50) pixels gives 3, down.
		if (!dirCheck && Vector2.Distance(Camera.main.ScreenToWorldPoint(t.position), Camera.main.ScreenToWorldPoint(firstPress)) > 0.1f)
		{
			dirCheck = true;
			Vector2 difference = t.position - firstPress;
			if (Mathf.Abs(difference.x) > Mathf.Abs(difference.y))
			{
				if (difference.x > 0)
					direction = 2;
				else
					direction = 4;
			}
			else
			{
				if (difference.y > 0)
					direction = 1;
				else
					direction = 3;
			}
		}
	}

	private void DragWithFinger()
	{
		switch (direction)
		{
		case 1:
			if (oldPosY < GM.LLM.sizeOfGame - 1 && GM.gameTiles[oldPosX, oldPosY+1] == null && tileScript.movable)
			{
				actualTouchPosition = Camera.main.ScreenToWorldPoint (t.position);
				actualTouchPosition.x = tileTransform.position.x;
				// The grab offset is stored on the first drag frame, so the tile keeps its place
				// under the finger instead of jumping to it.
				if (offset == 0)
					offset = actualTouchPosition.y - tileTransform.position.y;
				actualTouchPosition.y -= offset;
				tileTransform.position = actualTouchPosition;

				// Dragging back past the start cell snaps the tile home and ends this drag.
				if (tileTransform.localPosition.y < oldPosY)
				{
					tileTransform.localPosition = oldPosition;
					check = false;
					dirCheck = false;
					offset = 0;
					direction = 9;
				}
			}
			break;
		case 2:
			if (oldPosX < GM.LLM.sizeOfGame - 1 && GM.gameTiles[oldPosX + 1, oldPosY] == null && tileScript.movable)
			{
				actualTouchPosition = Camera.main.ScreenToWorldPoint (t.position);
				actualTouchPosition.y = tileTransform.position.y;
				if (offset == 0)
					offset = actualTouchPosition.x - tileTransform.position.x;
				actualTouchPosition.x -= offset;
				tileTransform.position = actualTouchPosition;

				if (tileTransform.localPosition.x < oldPosX)
				{
					tileTransform.localPosition = oldPosition;
					check = false;
					dirCheck = false;
					offset = 0;
					direction = 9;
				}
			}
			break;
		case 3:
			if (oldPosY > 0 && GM.gameTiles[oldPosX, oldPosY-1] == null && tileScript.movable)
			{
				actualTouchPosition = Camera.main.ScreenToWorldPoint (t.position);
				actualTouchPosition.x = tileTransform.position.x;
				if (offset == 0)
					offset = actualTouchPosition.y - tileTransform.position.y;
				actualTouchPosition.y -= offset;
				tileTransform.position = actualTouchPosition;

				if (tileTransform.localPosition.y > oldPosY)
				{
					tileTransform.localPosition = oldPosition;
					check = false;
					dirCheck = false;
					offset = 0;
					direction = 9;
				}
			}
			break;
		case 4:
			if (oldPosX > 0 && GM.gameTiles[oldPosX - 1, oldPosY] == null && tileScript.movable)
			{
				actualTouchPosition = Camera.main.ScreenToWorldPoint (t.position);
				actualTouchPosition.y = tileTransform.position.y;
				if (offset == 0)
					offset = actualTouchPosition.x - tileTransform.position.x;
				actualTouchPosition.x -= offset;
				tileTransform.position = actualTouchPosition;

				if (tileTransform.localPosition.x > oldPosX)
				{
					tileTransform.localPosition = oldPosition;
					check = false;
					dirCheck = false;
					offset = 0;
					direction = 9;
				}
			}
			break;
		}
		// Past half a cell the move commits without waiting for release. moving is set even when
		// the tile is not playing, and that also stops the release from committing.
		if (Vector2.Distance(oldPosition, tileTransform.localPosition) > 0.5 && !moving)
		{
			if (tileScript.playing)
				StartCoroutine (ExecMove());
			moving = true;
			check = false;
			dirCheck = false;
			offset = 0;
		}
	}

	private IEnumerator ExecMove()
	{
		Vector2 placeToGo = Vector2.zero;

		// Directions 1 to 4 become history codes 0 to 3: right (2) is stored as 1.
		int executedMove = (int)direction-1;
		bool foundPath = false;
		bool removingMove = false;

		GM.GFM.AM.PlayTileSwipeSound ();

		switch (direction)
		{
		case 1:
			placeToGo = Vector2.up;
			break;
		case 2:
			placeToGo = Vector2.right;
			break;
		case 3:
			placeToGo = Vector2.down;
			break;
		case 4:
			placeToGo = Vector2.left;
			break;
		default:
			placeToGo = Vector2.zero;
			break;
		}

		// The grid changes only after the slide animation ends, so the old cell stays occupied
		// during the slide.
		yield return StartCoroutine (tileScript.MoveTowardsTarget (oldPosition + placeToGo, GM));

		GM.gameTiles [oldPosX, oldPosY] = null;
		oldPosX += (int)placeToGo.x;
		oldPosY += (int)placeToGo.y;
		GM.gameTiles [oldPosX, oldPosY] = swipedTile;

		if (!removingMove && GM.playing)
		{
			GM.movesHistory.Add (new MovesHistory (tileScript.gameId, executedMove));
			if (!GM.enabledHint)
				foundPath = GM.PathFinder ();
		}

		if (GM.enabledHint && !removingMove)
		{
			// Compares the last recorded move with the expected one: GM.movingMove for level type
			// 2, GM.move otherwise. A mismatch calls BackupFromMove; a match hides the hand and
			// sets hintMove.
			if (GM.typeOfThisLevel != 2)
			{
				if (GM.movesHistory [GM.movesHistory.Count - 1].id != GM.move.id
				    || GM.movesHistory [GM.movesHistory.Count - 1].move != GM.move.move)
				{
					GM.BackupFromMove ();
				}
				else
				{
					GM.hand.SetActive (false);
					GM.hintMove = true;
				}
			}
			else
			{
				if (GM.movesHistory [GM.movesHistory.Count - 1].id != GM.movingMove.id
				         || GM.movesHistory [GM.movesHistory.Count - 1].move != GM.movingMove.move)
				{
					GM.BackupFromMove ();
				} 
				else
				{
					GM.hand.SetActive (false);
					GM.hintMove = true;
				}
			}
		}

		if (GM.typeOfThisLevel != 1)
		{
			GM.UIM.RefreshMovesCount ();
		}

		if (foundPath && GM.playing)
		{
			GM.LevelWon();
		}

		// Clearing these lets the next touch start a fresh drag.
		moving = false;
		direction = 9;

		yield return null;
	}
}
