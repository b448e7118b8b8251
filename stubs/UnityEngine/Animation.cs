// Stand-in for the Unity engine: animation and particles. Plain state holders; nothing animates.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Keeps the triggers, bools, floats and ints it was given, and the last state played.</summary>
	public class Animator : Behaviour
	{
		public readonly List<string> triggers = new List<string>();
		private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		private readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public float speed = 1f;
		public string playedState;

		public void SetTrigger(string name) { triggers.Add(name); }
		public void ResetTrigger(string name) { triggers.Remove(name); }
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
		public void SetInteger(string name, int value) { ints[name] = value; }
		public int GetInteger(string name) { return ints.TryGetValue(name, out int v) ? v : 0; }
		public void Play(string stateName) { playedState = stateName; }
		public void Play(string stateName, int layer) { playedState = stateName; }
		public void Play(string stateName, int layer, float normalizedTime) { playedState = stateName; }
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
		public bool playAutomatically = true;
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

		public bool IsPlaying(string animation) { return playing == animation; }
		public void Stop() { playing = null; }
	}

	/// <summary>Counts what it was asked to emit; nothing is simulated.</summary>
	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public int emitted;
		public Color startColor = Color.white;
		public bool loop = true;
		public float emissionRate = 10f;

		public void Play() { isPlaying = true; }
		public void Play(bool withChildren) { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void Clear() { emitted = 0; }
		public void Emit(int count) { emitted += count; }
	}
}
