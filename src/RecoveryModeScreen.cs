/*
 * Runs a timed scene. Five seconds after start, it glitches the screen, shows the soul and plays
 * dialogue sequence 0. When that sequence reports "SoulIntroSequence", the dump button appears.
 * Pressing the button starts sequence 1, screen shake and an animated load label. When
 * "ButtonPressedSequence" completes, the screen animation plays and the finale screen is shown.
 */
using System.Collections;
using DesignTools;
using UnityEngine;

public class RecoveryModeScreen : MonoBehaviour
{
	[SerializeField]
	private GameObject hopelessSoul;

	[SerializeField]
	private GameObject pony;

	[SerializeField]
	private GameObject dumpButton;

	[SerializeField]
	private Sprite soulSprite1;

	[SerializeField]
	private Sprite soulSprite2;

	[SerializeField]
	private Animation soulsAnimation;

	[SerializeField]
	private ParticleSystem soulParticles;

	[SerializeField]
	private Animation screenAnimation;

	[SerializeField]
	private PITextMesh loadText;

	/// <summary>
	/// Number of dots after the label; it cycles 1, 2, 3, 4, 0.
	/// </summary>
	private int loadTextCycle;

	private void Start()
	{
		StartCoroutine(WaitThenSoulDialogue());
	}

	private IEnumerator CycleLoadText()
	{
		// Rewrites the label every 0.75 s until the object goes inactive or is destroyed; every
		// fifth pass shows the label with no dots.
		while (true)
		{
			loadTextCycle++;
			if (loadTextCycle > 4)
			{
				loadTextCycle = 0;
			}
			loadText.Text = "COMMENCING DUMP";
			for (int i = 0; i < loadTextCycle; i++)
			{
				loadText.Text += ".";
			}
			yield return new WaitForSeconds(0.75f);
		}
	}

	private IEnumerator WaitThenSoulDialogue()
	{
		yield return new WaitForSeconds(5f);
		ScreenEffects.instance.Glitch(0.2f, true);
		hopelessSoul.SetActive(true);
		StartCoroutine(GetComponent<DialogueSequencer>().DoSequence(0));
	}

	private void OnPonyAppear()
	{
		ScreenEffects.instance.Glitch(0.2f, true);
		pony.SetActive(true);
	}

	private void OnButtonPress(GameObject button)
	{
		if (button.name == "DumpOption")
		{
			// The button is hidden immediately, so a second press can't restart the sequence or
			// start a second text cycler.
			button.SetActive(false);
			AudioController.Instance.PlaySound("escape_intro");
			ScreenEffects.instance.StartScreenShake();
			StartCoroutine(GetComponent<DialogueSequencer>().DoSequence(1));
			loadText.gameObject.SetActive(true);
			StartCoroutine(CycleLoadText());
		}
	}

	private void OnSequenceComplete(string id)
	{
		if (id == "SoulIntroSequence")
		{
			ScreenEffects.instance.Glitch(0.25f, true);
			dumpButton.SetActive(true);
		}
		if (id == "ButtonPressedSequence")
		{
			StartCoroutine(JumpToFinaleScreen());
		}
	}

	private IEnumerator JumpToFinaleScreen()
	{
		// The finale switch happens 0.1 s after the animation starts, and shake is stopped only
		// after the switch.
		screenAnimation.Play();
		yield return new WaitForSeconds(0.1f);
		ScreenSwitcher.instance.SwitchToScreen("Finale");
		ScreenEffects.instance.EndScreenShake();
	}

	private void ChangeSoulSprites()
	{
		DialogueAnimation dialogueAnimation = hopelessSoul.GetComponentInChildren<DialogueAnimation>();
		// Skipped when the soul has no DialogueAnimation child.
		if (dialogueAnimation != null)
		{
			dialogueAnimation.ChangeSprites(soulSprite1, soulSprite2, soulSprite1);
		}
	}

	private void StartSoulParticles()
	{
		soulParticles.Play();
	}

	private void StartSoulsAnimation()
	{
		soulsAnimation.Play();
	}
}
