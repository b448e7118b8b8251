using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace DesignTools
{
	/// <summary>
	/// Plays the designer's dialogue sequences entry by entry: types each line, runs its effect,
	/// sends its message, waits, and at the end sends OnSequenceComplete(sequenceID) to the
	/// sequence's receiver (this object when none is set). The playing runs on this component, so
	/// StopCurrentSequence and StopAllCoroutines here end it whoever waits on DoSequence.
	/// </summary>
	public class DialogueSequencer : MonoBehaviour
	{
		public static DialogueSequencer instance;

		/// <summary>
		/// Length of an entry's screen effect, in seconds.
		/// </summary>
		private const float EFFECT_LENGTH = 0.25f;

		[SerializeField]
		private List<DialogueSequence> sequences = new List<DialogueSequence>();

		/// <summary>
		/// The sequence played when this object starts, for screens that only wait for its end.
		/// Empty for none.
		/// </summary>
		[SerializeField]
		private string startSequenceID;

		private Coroutine currentSequence;
		private DialogueEntry currentEntry;

		/// <summary>
		/// The sequencer of the screen shown last is the instance.
		/// </summary>
		void OnEnable()
		{
			instance = this;
		}

		void Start()
		{
			if (!string.IsNullOrEmpty(startSequenceID))
			{
				StartCoroutine(DoSequence(startSequenceID));
			}
		}

		public IEnumerator DoSequence(string id)
		{
			int index = sequences.FindIndex(s => s.sequenceID == id);
			if (index < 0)
			{
				Debug.LogError("DialogueSequencer: no sequence " + id);
				yield break;
			}
			yield return DoSequence(index);
		}

		public IEnumerator DoSequence(int index)
		{
			currentSequence = StartCoroutine(PlaySequence(sequences[index]));
			yield return currentSequence;
		}

		/// <summary>
		/// Stops the sequence playing last, and its line, before it completes.
		/// </summary>
		public void StopCurrentSequence()
		{
			if (currentSequence != null)
			{
				StopCoroutine(currentSequence);
				currentSequence = null;
			}
			if (currentEntry != null && currentEntry.typedText != null)
			{
				currentEntry.typedText.Clear();
			}
			currentEntry = null;
		}

		private IEnumerator PlaySequence(DialogueSequence sequence)
		{
			GameObject receiver = sequence.messageReceiver != null ? sequence.messageReceiver : gameObject;
			yield return new WaitForSeconds(sequence.startDelay);
			foreach (DialogueEntry entry in sequence.sequence)
			{
				currentEntry = entry;
				if (entry.typedText != null)
				{
					entry.typedText.speed = entry.typeSpeed;
					entry.typedText.TypeMessage(entry.dialogueText, entry.soundID);
				}
				if (entry.doScreenEffect)
				{
					ScreenEffectsSequencer.DoEffect(entry.screenEffect, EFFECT_LENGTH);
				}
				if (entry.activateGameObject != null)
				{
					entry.activateGameObject.SetActive(true);
				}
				if (!string.IsNullOrEmpty(entry.messageID))
				{
					receiver.SendMessage(entry.messageID, SendMessageOptions.DontRequireReceiver);
				}
				while (entry.typedText != null && entry.typedText.typing)
				{
					yield return null;
				}
				yield return new WaitForSeconds(entry.waitTime);
				if (entry.clearAfterWait && entry.typedText != null)
				{
					entry.typedText.Clear();
				}
			}
			currentEntry = null;
			receiver.SendMessage("OnSequenceComplete", sequence.sequenceID, SendMessageOptions.DontRequireReceiver);
		}
	}
}
