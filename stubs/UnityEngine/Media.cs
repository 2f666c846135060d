// A stand-in for the Unity engine: sprites, particles and audio. Nothing is drawn or heard; what is
// played is recorded.
namespace UnityEngine
{
	public class Sprite : Object
	{
		public Sprite(string name)
		{
			this.name = name;
		}
	}

	public class SpriteRenderer : Component
	{
		public Color color = Color.white;
		public int sortingOrder;
		public Sprite sprite;
	}

	/// <summary>Plays for its duration in scaled time, 1 s unless set.</summary>
	public class ParticleSystem : Component
	{
		public float duration = 1f;
		private double startedAt = double.MinValue;

		public void Play()
		{
			startedAt = Engine.time;
		}

		public bool isPlaying { get { return Engine.time < startedAt + duration; } }
	}

	public class AudioClip : Object
	{
		public AudioClip(string name)
		{
			this.name = name;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;
		/// <summary>Kept for the host: the last clip PlayOneShot was given.</summary>
		public AudioClip lastOneShot;
		private bool playing;

		public bool isPlaying { get { return playing; } }

		public void Play() { playing = true; }

		public void Stop() { playing = false; }

		public void PlayOneShot(AudioClip oneShot) { lastOneShot = oneShot; }
	}
}
