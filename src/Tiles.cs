using UnityEngine;
using System.Collections;

/// <summary>
/// A tile on the board, start and end included. Exits: 0 up, 1 right, 2 down, 3 left. gameId is the
/// tile's index in its level's list, which hints and the move history name it by.
/// </summary>
public class Tiles : MonoBehaviour
{
	public int id;
	public int rotation;
	public bool movable;
	public bool hint;
	public bool star;
	public int gameId;
	public bool playing;
	public bool[] exits = new bool[4];
	// the side the tile was entered by, on the ball's way or PathFinder's
	public int usedExit;

	/// <summary>
	/// Exits at rotation 0: straight up and down, corner down and left, start and end up, empty none.
	/// Each rotation step turns them, and the tile, a quarter turn clockwise.
	/// </summary>
	public void CheckEverything()
	{
		bool[] unturned = new bool[4];
		switch (id)
		{
		case 2:
		case 3:
			unturned[0] = true;
			break;
		case 4:
			unturned[0] = true;
			unturned[2] = true;
			break;
		case 5:
			unturned[2] = true;
			unturned[3] = true;
			break;
		}

		for (int i = 0; i < 4; i++)
		{
			exits[(i + rotation) % 4] = unturned[i];
		}
		transform.localRotation = Quaternion.Euler(0, 0, -90 * rotation);

		Transform starChild = transform.Find("Star");
		if (starChild != null)
			starChild.gameObject.SetActive(star);
		Transform hintChild = transform.Find("Hint");
		if (hintChild != null)
			hintChild.gameObject.SetActive(hint);
	}

	public void ShowTile()
	{
		gameObject.SetActive(true);
		transform.localScale = Vector3.zero;
		StartCoroutine(Tween.ScaleToLocalScale(transform, Vector3.one, 0.2f));
	}

	public void DestroyTile()
	{
		playing = false;
		StartCoroutine(HideTile());
	}

	private IEnumerator HideTile()
	{
		yield return StartCoroutine(Tween.ScaleToLocalScale(transform, Vector3.zero, 0.2f));
		gameObject.SetActive(false);
	}

	public IEnumerator MoveTowardsTarget(Vector2 localTarget, GameManager GM)
	{
		yield return Tween.MoveToLocalPositionLinear(transform, localTarget, 0.1f);
	}

	/// <summary>
	/// The undo of a move: the tile slides one cell and the grid follows at once. Nothing is added to
	/// the history.
	/// </summary>
	public void MoveMe(Vector2 direction, bool removingMove, GameManager GM)
	{
		Vector2 from = transform.localPosition;
		Vector2 to = from + direction;

		GM.gameTiles[(int)from.x, (int)from.y] = null;
		GM.gameTiles[(int)to.x, (int)to.y] = gameObject;

		StartCoroutine(MoveTowardsTarget(to, GM));

		if (GM.typeOfThisLevel != 1)
		{
			GM.UIM.RefreshMovesCount();
		}
	}
}
