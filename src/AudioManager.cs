using UnityEngine;
using System.Collections;

/// <summary>
/// Plays the game's audio. Sounds play only while GFM.allSounds and GFM.sounds hold, music only while
/// GFM.allSounds and GFM.music hold; the callers of StartOrStop have checked those already.
/// </summary>
public class AudioManager : MonoBehaviour
{
	public GameFlowManager GFM;
	public AudioSource musicSource;
	public AudioSource soundSource;
	public AudioSource ballSource;

	// by id: 0 unlock, 10 to 12 the won panel's stars, 15 win
	public AudioClip[] clips;
	public AudioClip tileCreation;
	public AudioClip tileSwipe;
	public AudioClip ballRolling;
	public AudioClip[] songs;
	public int currentSong;

	private bool SoundsOn()
	{
		return GFM.allSounds && GFM.sounds;
	}

	private bool MusicOn()
	{
		return GFM.allSounds && GFM.music;
	}

	public void PlayAudioClip(int id)
	{
		if (SoundsOn())
			soundSource.PlayOneShot(clips[id]);
	}

	public void PlayTileCreationSound()
	{
		if (SoundsOn())
			soundSource.PlayOneShot(tileCreation);
	}

	public void PlayTileSwipeSound()
	{
		if (SoundsOn())
			soundSource.PlayOneShot(tileSwipe);
	}

	public void PlayBallSound(bool loop)
	{
		if (!SoundsOn())
			return;
		ballSource.clip = ballRolling;
		ballSource.loop = loop;
		ballSource.Play();
	}

	public void StopBallSound()
	{
		ballSource.Stop();
	}

	public void StartOrStopMusic(bool start)
	{
		if (start)
		{
			musicSource.clip = songs[currentSong];
			musicSource.Play();
		}
		else
		{
			musicSource.Stop();
		}
	}

	public void StartOrStopSounds(bool start)
	{
		soundSource.mute = !start;
		ballSource.mute = !start;
		if (!start)
			StopBallSound();
	}

	public IEnumerator InitializeSoundsAndMusic()
	{
		StartOrStopSounds(SoundsOn());
		StartOrStopMusic(MusicOn());
		yield return null;
	}

	/// <summary>
	/// Moves on to the next song, which plays where music is on.
	/// </summary>
	public IEnumerator ChangePlayingSong()
	{
		currentSong = (currentSong + 1) % songs.Length;
		if (MusicOn())
			StartOrStopMusic(true);
		yield return null;
	}
}
