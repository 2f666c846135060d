using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The curve the ball rolls on: through each tile of the path, a quadratic Bezier from the middle of
/// the side it enters by, bent by the tile's centre, to the middle of the side it leaves by.
/// </summary>
public class BezierSpline : MonoBehaviour
{
	public GameManager GM;
	public List<Tiles> tilesCreatingSpline = new List<Tiles>();

	/// <summary>
	/// Follows the open exits from start as PathFinder does and keeps every tile it joins.
	/// </summary>
	public void InitCurve(Tiles start)
	{
		tilesCreatingSpline.Clear();
		tilesCreatingSpline.Add(start);

		GM.currentRef = start.gameObject;
		GM.nextExit = -2;
		while (GM.nextExit != -1 && GM.nextExit != 9)
		{
			GM.nextExit = GM.FindNextExit();
			if (GM.nextExit != -1)
				tilesCreatingSpline.Add(GM.currentRef.GetComponent<Tiles>());
		}

		GM.DestroyReferences();
	}

	/// <summary>
	/// A point on the tile's part of the curve, progress 0 at the side entered by and 1 at the side
	/// left by. Without an entry (the start) or an exit (the end) that end lies in the centre.
	/// </summary>
	public Vector3 GetPoint(Tiles tile, int entry, int exit, float progress)
	{
		Vector3 centre = tile.transform.localPosition;
		Vector3 from = centre + SideOffset(entry);
		Vector3 to = centre + SideOffset(exit);
		float rest = 1f - progress;

		return rest * rest * from + 2f * progress * rest * centre + progress * progress * to;
	}

	private static Vector3 SideOffset(int side)
	{
		switch (side)
		{
		case 0:
			return Vector3.up / 2f;
		case 1:
			return Vector3.right / 2f;
		case 2:
			return Vector3.down / 2f;
		case 3:
			return Vector3.left / 2f;
		default:
			return Vector3.zero;
		}
	}
}
