using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace DesignTools
{
	/// <summary>
	/// Plays the designer's screen-effect sequences through ScreenEffects: each entry starts its
	/// effect for its length, sends its message, and the next follows after the length and the
	/// entry's waitTimeAfter.
	/// </summary>
	public class ScreenEffectsSequencer : MonoBehaviour
	{
		public static ScreenEffectsSequencer instance;

		[SerializeField]
		private List<ScreenEffectSequence> sequences = new List<ScreenEffectSequence>();

		void Awake()
		{
			instance = this;
		}

		public IEnumerator DoSequence(string id)
		{
			ScreenEffectSequence sequence = sequences.Find(s => s.sequenceID == id);
			if (sequence == null)
			{
				Debug.LogError("ScreenEffectsSequencer: no sequence " + id);
				yield break;
			}
			foreach (ScreenEffectEntry entry in sequence.sequence)
			{
				if (entry.type == ScreenEffectType.ScreenShake && (entry.startEffect || entry.stopEffect))
				{
					if (entry.startEffect) ScreenEffects.instance.StartScreenShake();
					if (entry.stopEffect) ScreenEffects.instance.EndScreenShake();
				}
				else
				{
					DoEffect(entry.type, entry.length);
				}
				if (!string.IsNullOrEmpty(entry.messageID) && sequence.messageReceiver != null)
				{
					sequence.messageReceiver.SendMessage(entry.messageID, SendMessageOptions.DontRequireReceiver);
				}
				yield return new WaitForSeconds(entry.length + entry.waitTimeAfter);
			}
		}

		/// <summary>
		/// Starts one effect for the given seconds; the flash and the time stop keep their own.
		/// </summary>
		public static void DoEffect(ScreenEffectType type, float length)
		{
			switch (type)
			{
			case ScreenEffectType.QuickFlash: ScreenEffects.instance.QuickFlash(); break;
			case ScreenEffectType.TimeStop: ScreenEffects.instance.TimeStop(); break;
			case ScreenEffectType.StaticFlash: ScreenEffects.instance.StaticFlash(length); break;
			case ScreenEffectType.CamShake: ScreenEffects.instance.CamShake(length); break;
			case ScreenEffectType.ScreenFlip: ScreenEffects.instance.ScreenFlip(length); break;
			case ScreenEffectType.ScreenShake: ScreenEffects.instance.ScreenShake(length); break;
			case ScreenEffectType.Glitch: ScreenEffects.instance.Glitch(length); break;
			case ScreenEffectType.ScreenMelt: ScreenEffects.instance.ScreenMelt(length); break;
			}
		}
	}
}
