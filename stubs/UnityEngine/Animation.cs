// Stand-in for the Unity engine: animation and particles. Plain state holders; nothing animates.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Keeps the triggers and bools it was given.</summary>
	public class Animator : Behaviour
	{
		public readonly List<string> triggers = new List<string>();
		private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public float speed = 1f;

		public void SetTrigger(string name) { triggers.Add(name); }
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
		/// <summary>Binds the animated objects anew; nothing is bound in the stand-in.</summary>
		public void Rebind() { }
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	/// <summary>Plays a named clip; isPlaying stays true until Stop.</summary>
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public string playing;

		public bool isPlaying { get { return playing != null; } }

		public bool Play()
		{
			playing = clip != null ? clip.name : "";
			return true;
		}

		public bool Play(string animation)
		{
			playing = animation;
			return true;
		}

		public void Stop() { playing = null; }
	}

	/// <summary>Keeps whether it plays; nothing is simulated.</summary>
	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public Color startColor = Color.white;
		public float emissionRate = 10f;

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
