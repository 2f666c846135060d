using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The ball. It rolls tile to tile through the open exits, duration seconds a tile. touchingTiles[0]
/// is the tile it is on; tileProgress runs from 0 to 1 across that tile.
/// </summary>
public class BallScript : MonoBehaviour
{
	public GameManager GM;
	public float duration = 2f;
	public float tileProgress;
	public List<Tiles> touchingTiles = new List<Tiles>();
	public bool moving;

	private IEnumerator waitAndRoll;

	/// <summary>
	/// Puts the ball on the start tile and grows it in.
	/// </summary>
	public IEnumerator Init()
	{
		PutOnStart();
		yield return Tween.ScaleToLocalScale(transform, Vector3.one * 0.4f, 0.25f);
	}

	/// <summary>
	/// Moving mode: the ball rolls by itself once the seconds have passed.
	/// </summary>
	public void Init(int seconds)
	{
		PutOnStart();
		waitAndRoll = WaitAndRoll(seconds);
		StartCoroutine(waitAndRoll);
	}

	private void PutOnStart()
	{
		Tiles start = GM.start.GetComponent<Tiles>();
		start.usedExit = -2;
		touchingTiles.Clear();
		touchingTiles.Add(start);
		tileProgress = 0;
		moving = false;
		transform.localPosition = start.transform.localPosition;
	}

	private IEnumerator WaitAndRoll(int seconds)
	{
		yield return new WaitForSeconds(seconds);
		yield return Roll(0);
	}

	/// <summary>
	/// After a win: classic and star roll the path from the start; moving rolls on from where the ball
	/// is, at once, and leaves moving set until the ball stops.
	/// </summary>
	public IEnumerator StartBall()
	{
		GM.SplineM.InitCurve(GM.start.GetComponent<Tiles>());

		if (GM.typeOfThisLevel == 2)
		{
			if (!moving)
			{
				if (waitAndRoll != null)
					StopCoroutine(waitAndRoll);
				StartCoroutine(Roll(0));
			}
			yield break;
		}

		PutOnStart();
		yield return Roll(0);
	}

	public IEnumerator MoveBallSomeTiles(int numberOfTiles)
	{
		yield return Roll(numberOfTiles);
	}

	/// <summary>
	/// The faster button: the rolling ball takes the winning roll's pace.
	/// </summary>
	public void Faster()
	{
		duration = 0.28f;
	}

	/// <summary>
	/// Rolls until it has entered that many tiles (0: as far as the path goes). It stops in the end's
	/// centre, or where the next cell holds no tile open toward it, which loses the level.
	/// </summary>
	private IEnumerator Roll(int tiles)
	{
		moving = true;
		while (gameObject.activeInHierarchy)
		{
			Tiles tile = touchingTiles[0];
			int exit = ExitOf(tile);

			if (Dragged())
				GM.GFM.revertMoveInMovingMode = true;

			tileProgress = Mathf.Min(1f, tileProgress + Time.deltaTime / duration);
			transform.localPosition = GM.SplineM.GetPoint(tile, tile.usedExit, exit, tileProgress);

			if (tileProgress < 1f)
			{
				yield return null;
				continue;
			}
			if (exit == -1)
				break;
			if (!Enter(tile, exit))
			{
				GM.LevelFailed();
				break;
			}
			if (--tiles == 0)
				break;
		}
		moving = false;
	}

	/// <summary>
	/// Whether a finger still on the screen drags a tile the ball has entered off its cell. Such a tile
	/// cannot be moved, so SwipeManager takes the drag back in the next frame.
	/// </summary>
	private bool Dragged()
	{
		Transform dragged = GM.GFM.SM.tileTransform;
		if (dragged == null || dragged.GetComponent<Tiles>().playing)
			return false;
		Vector3 at = dragged.localPosition;
		return Input.touchCount == 1 && Input.GetTouch(0).phase != TouchPhase.Ended
			&& (at.x != Mathf.Round(at.x) || at.y != Mathf.Round(at.y));
	}

	private int ExitOf(Tiles tile)
	{
		for (int i = 0; i < 4; i++)
		{
			if (tile.exits[i] && i != tile.usedExit)
				return i;
		}
		return -1;
	}

	/// <summary>
	/// Takes the step PathFinder takes from the tile. The tile entered can no longer be moved; its star
	/// or the end's hint is collected.
	/// </summary>
	private bool Enter(Tiles from, int exit)
	{
		GM.currentRef = from.gameObject;
		GM.nextExit = from.usedExit;
		if (GM.FindNextExit() == -1)
			return false;

		Tiles tile = GM.currentRef.GetComponent<Tiles>();
		tile.usedExit = (exit + 2) % 4;
		tile.playing = false;
		touchingTiles.Clear();
		touchingTiles.Add(tile);
		tileProgress = 0;

		Star star = tile.star ? tile.GetComponentInChildren<Star>() : null;
		if (star != null)
		{
			star.DestroyThisGameObject();
			GM.collectedStars++;
			GM.UIM.CollectStar(star.transform.position);
		}
		if (tile.hint)
		{
			tile.GetComponentInChildren<Hint>().DestroyThisGameObject();
			GM.GFM.HM.AddHintIfTenthLevel();
		}
		return true;
	}
}
