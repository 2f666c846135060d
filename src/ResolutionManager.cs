/*
 * Rearranges the menu, the level-select grids and the game area for narrow screens.
 * CheckResolution picks a layout from the main camera's pixel width. Each layout coroutine writes
 * fixed positions, scales, spacing and padding before its only yield, so the changes apply as soon
 * as it starts. Both layouts index title logos and menu buttons 0 to 2, so each of those arrays
 * needs three entries.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ResolutionManager : MonoBehaviour {

	[Header("Basic stuff")]
	public RectTransform[] titleLogo;
	public RectTransform[] mainMenuButtons;
	public RectTransform mainMenuButtonsParent;

	[Header("Levels stuff")]
	public GridLayoutGroup[] starLevelsStuff;
	public GridLayoutGroup[] classicLevelsStuff;
	public GridLayoutGroup[] movingLevelsStuff;

	[Header("Game parent")]
	public Transform gameParent;

	public IEnumerator CheckResolution () {
		int deviceScreenWidth = Camera.main.pixelWidth;

		// A width of 300 takes the 240 layout, 400 takes the 320 layout, and 480 or more changes
		// nothing.
		if (deviceScreenWidth < 320) {
			StartCoroutine (SetObjectsFor240px ());
		} else if (deviceScreenWidth < 480 ) {
			StartCoroutine (SetObjectsFor320px ());
		}

		yield return null;
	}

	/// <summary>
	/// Only positions, spacing and padding change here; no UI element is rescaled, unlike in the
	/// 240 layout.
	/// </summary>
	private IEnumerator SetObjectsFor320px () {

		titleLogo[0].anchoredPosition = new Vector2 (0, -65);
		titleLogo [1].anchoredPosition = new Vector2 (0, -65);
		titleLogo [2].anchoredPosition = new Vector2 (0, -65);

		mainMenuButtons [0].anchoredPosition = new Vector2 (0, 310);
		mainMenuButtons [1].anchoredPosition = new Vector2 (0, 15);
		mainMenuButtons [2].anchoredPosition = new Vector2 (0, -280);

		// All three grid arrays get identical settings, and an empty array is skipped.
		for (int i = 0; i < starLevelsStuff.Length; i++) {
			starLevelsStuff [i].spacing = new Vector2 (20, 20);
			starLevelsStuff [i].padding.top = 160;
		}

		for (int i = 0; i < classicLevelsStuff.Length; i++) {
			classicLevelsStuff [i].spacing = new Vector2 (20, 20);
			classicLevelsStuff [i].padding.top = 160;
		}

		for (int i = 0; i < movingLevelsStuff.Length; i++) {
			movingLevelsStuff [i].spacing = new Vector2 (20, 20);
			movingLevelsStuff [i].padding.top = 160;
		}

		gameParent.position = new Vector3 (0, -0.3f, 0);
		gameParent.localScale = new Vector3 (0.95f, 0.95f);

		yield return null;
	}

	private IEnumerator SetObjectsFor240px () {

		for (int i = 0; i < 3; i++) {
			titleLogo [i].anchoredPosition = new Vector2 (0, -5);
			titleLogo [i].localScale = new Vector3 (0.9f, 0.9f);
		}

		// The buttons parent is scaled and moved as a group, and each child button is then placed
		// relative to it.
		mainMenuButtonsParent.localScale = new Vector3 (0.9f, 0.9f);
		mainMenuButtonsParent.anchoredPosition = new Vector2 (0, -140);

		mainMenuButtons [0].anchoredPosition = new Vector2 (0, 310);
		mainMenuButtons [1].anchoredPosition = new Vector2 (0, 15);
		mainMenuButtons [2].anchoredPosition = new Vector2 (0, -280);

		for (int i = 0; i < starLevelsStuff.Length; i++) {
			starLevelsStuff [i].spacing = new Vector2 (30, 30);
			starLevelsStuff [i].padding.top = 135;
			// The grids also shrink to 0.8 through their RectTransform, on top of spacing 30 and
			// top padding 135.
			starLevelsStuff [i].GetComponent<RectTransform> ().localScale = new Vector3 (0.8f, 0.8f);
		}

		for (int i = 0; i < classicLevelsStuff.Length; i++) {
			classicLevelsStuff [i].spacing = new Vector2 (30, 30);
			classicLevelsStuff [i].padding.top = 135;
			classicLevelsStuff [i].GetComponent<RectTransform> ().localScale = new Vector3 (0.8f, 0.8f);
		}

		for (int i = 0; i < movingLevelsStuff.Length; i++) {
			movingLevelsStuff [i].spacing = new Vector2 (30, 30);
			movingLevelsStuff [i].padding.top = 135;
			movingLevelsStuff [i].GetComponent<RectTransform> ().localScale = new Vector3 (0.8f, 0.8f);
		}

		// gameParent is placed by world position and sits lower and smaller than in the 320 layout
		// (-0.35 and 0.85 against -0.3 and 0.95).
		gameParent.position = new Vector3 (0, -0.35f, 0);
		gameParent.localScale = new Vector3 (0.85f, 0.85f);
		
		yield return null;
	}
}
