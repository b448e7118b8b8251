// Stand-in for the Unity engine: coroutines and what they yield.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator root;
		internal readonly string methodName;
		private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		private object waitingOn;
		private int yieldFrame;
		private float resumeTime;
		private bool yieldedAtEnd;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			root = routine;
			this.methodName = methodName;
			stack.Push(routine);
		}

		/// <summary>Runs the routine up to its next yield.</summary>
		internal void Step()
		{
			while (!done && stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (done) return;
				if (!more)
				{
					stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					stack.Push(nested);
					continue;
				}
				waitingOn = y;
				yieldFrame = Time.frameCount;
				yieldedAtEnd = EngineHost.inEndOfFrame;
				if (y is WaitForSeconds w) resumeTime = Time.time + w.seconds;
				return;
			}
			Stop();
		}

		/// <summary>Resumes the routine if what it waits on is over; endOfFrame is the phase asked.</summary>
		internal void Tick(bool endOfFrame)
		{
			if (done) return;
			bool ready;
			if (waitingOn is WaitForEndOfFrame)
			{
				ready = endOfFrame && !(yieldedAtEnd && yieldFrame == Time.frameCount);
			}
			else if (endOfFrame)
			{
				return;
			}
			else if (waitingOn is WaitForSeconds)
			{
				ready = Time.frameCount > yieldFrame && Time.time >= resumeTime;
			}
			else if (waitingOn is Coroutine c)
			{
				ready = c.done;
			}
			else if (waitingOn is AsyncOperation op)
			{
				ready = op.isDone;
			}
			else
			{
				ready = Time.frameCount > yieldFrame;
			}
			if (ready) Step();
		}

		internal void Stop()
		{
			done = true;
			owner.coroutines.Remove(this);
		}
	}
}
