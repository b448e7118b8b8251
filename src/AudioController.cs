using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays the sounds and the background loop. Clips load by name from Resources/Sounds. The loop
/// plays on this object's first AudioSource and fades in real time; the old loop fades out on a
/// second one; sounds play on further sources added as needed.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioController : MonoBehaviour
{
	public static AudioController Instance;

	private const string SOUNDS_PATH = "Sounds/";
	private const float DEFAULT_FADE_TIME = 0.5f;

	private AudioSource loopSource;
	private AudioSource fadeSource;
	private readonly List<AudioSource> soundSources = new List<AudioSource>();
	private readonly Dictionary<string, float> lastPlayTimes = new Dictionary<string, float>();

	/// <summary>
	/// The loop's own volume, and the share of it that SetLoopVolume lets through.
	/// </summary>
	private float loopVolume = 1f;
	private float loopVolumeScale = 1f;
	private Coroutine fade;

	void Awake()
	{
		Instance = this;
		loopSource = GetComponent<AudioSource>();
		loopSource.loop = true;
		fadeSource = gameObject.AddComponent<AudioSource>();
		fadeSource.loop = true;
	}

	public void PlaySound(string audioID)
	{
		PlaySoundWithPitch(audioID, 1f, 1f);
	}

	public void PlaySoundWithPitch(string audioID, float pitch, float volume = 1f)
	{
		AudioSource source = soundSources.Find(s => !s.isPlaying);
		if (source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
			soundSources.Add(source);
		}
		source.clip = Resources.Load<AudioClip>(SOUNDS_PATH + audioID);
		source.loop = false;
		source.pitch = pitch;
		source.volume = volume;
		source.Play();
		lastPlayTimes[audioID] = Time.unscaledTime;
	}

	/// <summary>
	/// Plays the sound unless it already played less than minInterval seconds ago.
	/// </summary>
	public void PlaySoundAtLimitedFrequency(string audioID, float minInterval, float pitch = 1f, float volume = 1f)
	{
		float last;
		if (lastPlayTimes.TryGetValue(audioID, out last) && Time.unscaledTime - last < minInterval)
		{
			return;
		}
		PlaySoundWithPitch(audioID, pitch, volume);
	}

	/// <summary>
	/// Fades the current loop out and the named one in over fadeTime seconds.
	/// </summary>
	public void CrossFadeLoop(string audioID, float volume, float fadeTime = DEFAULT_FADE_TIME, float pitch = 1f)
	{
		MoveLoopToFadeSource();
		loopSource.clip = Resources.Load<AudioClip>(SOUNDS_PATH + audioID);
		loopSource.pitch = pitch;
		loopSource.volume = 0f;
		loopSource.Play();
		loopVolume = volume;
		StartFade(fadeTime);
	}

	public void CrossFadeLoopIfNotPlaying(string audioID, float volume, float fadeTime = DEFAULT_FADE_TIME)
	{
		if (!IsLoopPlaying(audioID))
		{
			CrossFadeLoop(audioID, volume, fadeTime);
		}
	}

	/// <summary>
	/// Fades the named loop in at full volume over fadeTime seconds, unless it is already playing.
	/// </summary>
	public void FadeLoopIfNotPlaying(string audioID, float fadeTime)
	{
		if (!IsLoopPlaying(audioID))
		{
			CrossFadeLoop(audioID, 1f, fadeTime);
		}
	}

	public void FadeOutLoop()
	{
		MoveLoopToFadeSource();
		StartFade(DEFAULT_FADE_TIME);
	}

	/// <summary>
	/// Fades the loop out, then starts the named loop after the delay.
	/// </summary>
	public void FadeOutThenPlayAfterDelay(string audioID, float delay)
	{
		FadeOutLoop();
		StartCoroutine(PlayLoopAfterDelay(audioID, delay));
	}

	private IEnumerator PlayLoopAfterDelay(string audioID, float delay)
	{
		yield return new WaitForSeconds(delay);
		CrossFadeLoop(audioID, 1f);
	}

	public void PauseLoop()
	{
		loopSource.Pause();
	}

	public void ResumeLoop()
	{
		loopSource.UnPause();
	}

	/// <summary>
	/// Scales the loop's volume, 1 being the volume it was started with.
	/// </summary>
	public void SetLoopVolume(float volume)
	{
		loopVolumeScale = volume;
		if (fade == null)
		{
			loopSource.volume = loopVolume * loopVolumeScale;
		}
	}

	private bool IsLoopPlaying(string audioID)
	{
		return loopSource.isPlaying && loopSource.clip != null && loopSource.clip.name == audioID;
	}

	private void MoveLoopToFadeSource()
	{
		if (loopSource.isPlaying)
		{
			fadeSource.clip = loopSource.clip;
			fadeSource.pitch = loopSource.pitch;
			fadeSource.volume = loopSource.volume;
			fadeSource.Play();
		}
		loopSource.Stop();
	}

	private void StartFade(float fadeTime)
	{
		if (fade != null)
		{
			StopCoroutine(fade);
		}
		fade = StartCoroutine(Fade(fadeTime));
	}

	private IEnumerator Fade(float fadeTime)
	{
		float fadeOutFrom = fadeSource.volume;
		for (float t = 0f; t < fadeTime; t += Time.unscaledDeltaTime)
		{
			float k = t / fadeTime;
			loopSource.volume = loopVolume * loopVolumeScale * k;
			fadeSource.volume = fadeOutFrom * (1f - k);
			yield return null;
		}
		loopSource.volume = loopVolume * loopVolumeScale;
		fadeSource.Stop();
		fade = null;
	}
}
