// Stand-in for the Unity engine: sound. Plain state holders; nothing is heard.
namespace UnityEngine
{
	/// <summary>Blank placeholder sound, a second long.</summary>
	public class AudioClip : Object
	{
		public float length = 1f;
	}

	/// <summary>Plays its clip: playing until stopped, or until a clip that does not loop has run its length.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		private float sourceVolume = 1f;
		public float pitch = 1f;
		public bool loop;
		private bool playing;
		private float startTime;

		/// <summary>From 0 to 1, as the engine clamps it.</summary>
		public float volume
		{
			get { return sourceVolume; }
			set { sourceVolume = Mathf.Clamp01(value); }
		}

		public bool isPlaying
		{
			get { return playing && (loop || clip == null || Time.unscaledTime - startTime < clip.length); }
		}

		public void Play()
		{
			playing = true;
			startTime = Time.unscaledTime;
		}

		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
		public void UnPause() { playing = true; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
