using UnityEngine;

/// <summary>
/// A star on the won panel.
/// </summary>
public class CompleteStar : MonoBehaviour
{
	public void ShowStar()
	{
		transform.localScale = Vector3.zero;
		StartCoroutine(Tween.ScaleToLocalScale(transform, Vector3.one, 0.15f));
	}
}
