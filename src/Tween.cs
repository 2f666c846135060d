using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Linear tweens to run as coroutines: each takes the given seconds of scaled time and ends on its
/// target.
/// </summary>
public static class Tween
{
	public static IEnumerator MoveToLocalPositionLinear(Transform tr, Vector3 target, float seconds)
	{
		Vector3 from = tr.localPosition;
		return Lerp(seconds, t => tr.localPosition = Vector3.Lerp(from, target, t));
	}

	public static IEnumerator ScaleToLocalScale(Transform tr, Vector3 target, float seconds)
	{
		Vector3 from = tr.localScale;
		return Lerp(seconds, t => tr.localScale = Vector3.Lerp(from, target, t));
	}

	public static IEnumerator RotateToLocalRotation(Transform tr, Vector3 euler, float seconds)
	{
		float from = tr.localEulerAngles.z;
		return Lerp(seconds, t => tr.localRotation = Quaternion.Euler(0, 0, Mathf.Lerp(from, euler.z, t)));
	}

	public static IEnumerator ColorLerp(Graphic graphic, Color from, Color to, float seconds)
	{
		return Lerp(seconds, t => graphic.color = Color.Lerp(from, to, t));
	}

	private static IEnumerator Lerp(float seconds, System.Action<float> apply)
	{
		for (float time = 0f; time < seconds; time += Time.deltaTime)
		{
			apply(time / seconds);
			yield return null;
		}
		apply(1f);
	}
}
