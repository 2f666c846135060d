using UnityEngine;

/// <summary>
/// Sits on the board's parent. Scales the board so that size x size cells fill most of the view's
/// width, and centres it.
/// </summary>
public class SizeManager : MonoBehaviour
{
	public float widthUsed = 0.9f;

	public void SetSize(int size)
	{
		Camera view = Camera.main;
		float width = 2f * view.orthographicSize * view.pixelWidth / view.pixelHeight;
		float scale = width * widthUsed / size;

		transform.localScale = new Vector3(scale, scale, 1f);
		transform.localPosition = new Vector3(-(size - 1) * scale / 2f, -(size - 1) * scale / 2f);
	}
}
