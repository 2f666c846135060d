/*
 * Animates a star sprite on a tile. On each enable the star is placed to suit the parent tile's
 * shape, grows in from zero, settles and then pulses. DestroyThisGameObject stops the pulse, plays
 * the child particles, floats and fades the sprite, and disables the object two seconds later.
 */
using UnityEngine;
using System.Collections;

public class Star : MonoBehaviour {

	private bool bouncing;
	private Transform tr;
	private ParticleSystem ps;

	private void Awake()
	{
		tr = this.transform;
		ps = GetComponentInChildren<ParticleSystem> ();
	}

	private void OnEnable()
	{
		InitAndStart ();
	}

	private void InitAndStart()
	{
		// Straight tiles (id 4) centre the star and corner tiles (id 5) shift it by -0.14 on both
		// axes; other ids keep the last position.
		if (GetComponentInParent<Tiles> ().id == 4)
			tr.localPosition = Vector2.zero;
		else if (GetComponentInParent<Tiles> ().id == 5)
			tr.localPosition = new Vector2 (-0.14f, -0.14f);

		tr.localScale = new Vector3 (0, 0);

		this.gameObject.GetComponent<SpriteRenderer> ().color = Color.white;

		StartCoroutine (BounceThisStar ());
	}

	private IEnumerator BounceThisStar()
	{
		bouncing = false;
		yield return StartCoroutine (FirstShowOfStar());

		bouncing = true;
		StartCoroutine (Bounce ());
	}

	/// <summary>
	/// At 2 per second the scale reaches 0.8 in about 0.4 s. It then falls at half that rate to 0.6
	/// in about 0.2 s and is snapped to exactly 0.6.
	/// </summary>
	private IEnumerator FirstShowOfStar()
	{
		int speed = 2;
		while (tr.localScale.x < 0.8)
		{
			tr.localScale += new Vector3 (Time.deltaTime * speed, Time.deltaTime * speed);
			yield return null;
		}

		while (this.transform.localScale.x > 0.6)
		{
			tr.localScale -= new Vector3 (Time.deltaTime * speed/2, Time.deltaTime * speed/2);
			yield return null;
		}

		tr.localScale = new Vector3 (.6f, .6f);

		yield return null;
	}

	/// <summary>
	/// Swings between 0.45 and 0.55 at 0.25 per second. The flag is read only between swings, so a
	/// swing in progress always finishes.
	/// </summary>
	private IEnumerator Bounce()
	{
		float speed = 0.25f;
		bool down = true;

		while (bouncing)
		{
			if (down)
			{
				while (tr.localScale.x > .45f)
				{
					tr.localScale -= new Vector3 (Time.deltaTime * speed, Time.deltaTime * speed);
					yield return null;
				}
				down = false;
			}
			else
			{
				while (tr.localScale.x < .55f)
				{
					this.transform.localScale += new Vector3 (Time.deltaTime * speed, Time.deltaTime * speed);
					yield return null;
				}
				down = true;
			}
		}
	}

	public void DestroyThisGameObject()
	{
		bouncing = false;
		ps.Play ();

		StartCoroutine (DestroyAnimation ());
	}

	private IEnumerator DestroyAnimation()
	{
		float time = 0;
		while (time < 0.2f)
		{
			float delta = Time.deltaTime;
			tr.position += new Vector3 (0, delta * 0.2f);
			// Alpha falls by 6 per second, so it is gone within the 0.2 s; the assignment after
			// the loop makes it exactly zero.
			this.GetComponent <SpriteRenderer> ().color -= new Color (0, 0, 0, delta * 6);

			time += delta;
			yield return new WaitForEndOfFrame ();
		}
		this.GetComponent <SpriteRenderer> ().color = new Color (1, 1, 1, 0);
		yield return new WaitForSeconds (2f);
		this.gameObject.SetActive (false);

		yield return null;
	}
}
