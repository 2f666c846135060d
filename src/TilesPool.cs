using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A pool of one kind of tile object, which the scene fills. A handed-out tile stays out until it is
/// reset.
/// </summary>
public class TilesPool : MonoBehaviour
{
	public List<GameObject> tiles = new List<GameObject>();

	private List<GameObject> handedOut = new List<GameObject>();

	/// <summary>
	/// Hands out an inactive tile at local (x, y); ShowTile brings it in.
	/// </summary>
	public GameObject CreateTile(int x, int y, int rotation, bool movable)
	{
		foreach (GameObject go in tiles)
		{
			if (handedOut.Contains(go))
				continue;

			handedOut.Add(go);
			go.SetActive(false);
			go.transform.localPosition = new Vector3(x, y);

			Tiles tile = go.GetComponent<Tiles>();
			tile.rotation = rotation;
			tile.movable = movable;
			return go;
		}

		throw new System.Exception("NO FREE TILE LEFT IN " + gameObject.name + "!");
	}

	public void ResetTile(GameObject obj)
	{
		obj.SetActive(false);
		obj.transform.parent = transform;
		handedOut.Remove(obj);
	}
}
