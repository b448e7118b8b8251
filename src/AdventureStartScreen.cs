/*
 * Drives the scripted start-screen scene around the adventure-mode menu item, reacting to button
 * presses routed to OnButtonPress. Pressing the adventure item plays a short interrupting dialogue
 * and locks that item. Pressing any other button knocks the decoy buttons loose, hides the listed
 * objects one by one, switches off the rainbow text, and plays a longer dialogue before
 * re-enabling the adventure item's collider. Both sequences share one TypedText and the animated
 * devil face. Each one polls dialogue.typing every frame so a line finishes before the next is
 * typed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AdventureStartScreen : MonoBehaviour
{
	[SerializeField]
	private GameObject adventureModeItem;
	[SerializeField]
	private GameObject falseButtons;
	[SerializeField]
	private ParticleSystem leftParticles;
	[SerializeField]
	private ParticleSystem rightParticles;
	[SerializeField]
	private TypedText dialogue;
	[SerializeField]
	private List<GameObject> objectsToDeactivate;
	[SerializeField]
	private GameObject staticDevilFace;
	[SerializeField]
	private PISpriteRenderer devilFace;
	[SerializeField]
	private Rigidbody2D adventureModePointer;

	[SerializeField]
	private PuzzlePortal portal;

	/// <summary>
	/// Dispatch is by GameObject name. Only "AdventureMode" starts the clicked sequence, and any
	/// other button name starts the reveal.
	/// </summary>
	void OnButtonPress(GameObject button)
	{
		if (button.name == "AdventureMode")
		{
			StartCoroutine(AdventureClickedSequence());
		}
		else
		{
			leftParticles.Play();
			rightParticles.Play();
			// Turning off isKinematic hands the decoy buttons' Rigidbody2D to physics so they
			// fall. Their child colliders are then disabled so the falling buttons can't be
			// pressed again.
			falseButtons.GetComponent<Rigidbody2D>().isKinematic = false;
			AudioController.Instance.PlaySound("yay");
			foreach (BoxCollider2D c in falseButtons.GetComponentsInChildren<BoxCollider2D>())
			{
				c.enabled = false;
			}
			// The lookup is checked first because the static face may have no PuzzlePortal child.
			// The face's own collider is then disabled so it stops taking presses during the
			// reveal.
			if (staticDevilFace.GetComponentInChildren<PuzzlePortal>())
				staticDevilFace.GetComponentInChildren<PuzzlePortal>().enabled = false;
			staticDevilFace.GetComponent<BoxCollider2D>().enabled = false;
			StartCoroutine(AdventureRevealSequence());
		}
	}

	IEnumerator AdventureClickedSequence()
	{
		// Releasing the pointer lets it fall. Disabling both the collider and the MenuItem stops
		// the adventure item from being pressed again while the dialogue runs.
		adventureModePointer.isKinematic = false;
		adventureModeItem.GetComponent<BoxCollider2D>().enabled = false;
		adventureModeItem.GetComponent<MenuGeneric.MenuItem>().enabled = false;

		portal.Open();
		ScreenEffects.instance.Glitch(0.2f, true);
		devilFace.gameObject.SetActive(true);
		// Speed is set before each TypeMessage because both coroutines share this TypedText and
		// change its speed. Each following while loop waits, one frame at a time, until typing
		// ends.
		dialogue.speed = 0.135f;
		dialogue.TypeMessage("YOU'VE GOTTA BE", "satan_voice");
		while (dialogue.typing)
			yield return new WaitForEndOfFrame();
		ScreenEffects.instance.Glitch(0.1f, true);
		dialogue.speed = 0.15f;
		dialogue.TypeMessage("JUST A MINOR BUG. LET ME FIX IT.", "satan_voice");
		while (dialogue.typing)
			yield return new WaitForEndOfFrame();
		// A short pause keeps the last line readable before Clear removes it and the animated face
		// is hidden.
		yield return new WaitForSeconds(0.3f);
		dialogue.Clear();
		devilFace.gameObject.SetActive(false);
	}

	IEnumerator AdventureRevealSequence()
	{
		// The 1.5 s delay lets the decoy buttons fall before objects start vanishing. Each listed
		// object then goes with a sound and flash, 0.6 s apart, so a list of 4 takes 2.4 s.
		yield return new WaitForSeconds(1.5f);
		foreach (GameObject g in objectsToDeactivate)
		{
			g.SetActive(false);
			AudioController.Instance.PlaySound("negate1");
			ScreenEffects.instance.QuickFlash();
			yield return new WaitForSeconds(0.6f);
		}

		// The rainbow effect on the adventure item is reset and switched off before the static
		// face is swapped for the animated one.
		adventureModeItem.GetComponent<RainbowText>().Reset();
		adventureModeItem.GetComponent<RainbowText>().enabled = false;
		
		ScreenEffects.instance.Glitch(0.1f, true);
		staticDevilFace.SetActive(false);
		devilFace.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.2f);

		ScreenEffects.instance.Glitch(0.3f, true);
		// Every line below waits for typing to finish and then pauses 0.6 s. Speed 0.2 applies to
		// the first two lines and 0.15 to the rest.
		dialogue.speed = 0.2f;
		dialogue.TypeMessage("YOU HAVE BEEN BUSY", "satan_voice");
		while (dialogue.typing)
			yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(0.6f);

		ScreenEffects.instance.Glitch(0.3f, true);
		dialogue.TypeMessage("SO HAVE I", "satan_voice");
		while (dialogue.typing)
			yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(0.6f);

		dialogue.speed = 0.15f;
		dialogue.TypeMessage("I HAVE MADE SOME CHANGES TO PONY ISLAND", "satan_voice");
		while (dialogue.typing)
			yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(0.6f);

		dialogue.TypeMessage("ADVENTURE MODE IS A GAME DESIGN REVOLUTION", "satan_voice");
		while (dialogue.typing)
			yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(0.6f);

		dialogue.TypeMessage("PLEASE REFRAIN FROM CHEATING THIS TIME", "satan_voice");
		while (dialogue.typing)
			yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(0.6f);

		dialogue.Clear();
		devilFace.gameObject.SetActive(false);
		// Once the dialogue is done, presses on the adventure item are possible again. Its button
		// name then routes to AdventureClickedSequence.
		adventureModeItem.GetComponent<BoxCollider2D>().enabled = true;
	}
}
