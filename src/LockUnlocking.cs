/*
 * Plays the particles, fades the lock image and text toward transparent white while they play,
 * then hides the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LockUnlocking : MonoBehaviour {
	public Text lockText;
	public Image lockImage;
	public ParticleSystem particles;

	public IEnumerator UnlockMe () {
		particles.Play ();

		while (particles.isPlaying) {
			// Alpha drops by one third per second.
			lockImage.color = new Color(1, 1, 1, lockImage.color.a - Time.deltaTime / 3);
			lockText.color = new Color(1, 1, 1, lockText.color.a - Time.deltaTime / 3);
			yield return null;
		}
		gameObject.SetActive (false);

		yield return null;
	}
}
