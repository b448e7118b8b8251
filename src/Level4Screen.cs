/*
 * When the pony reaches the glitched flag, the music pauses and the background layers are removed
 * one by one with flashes. Then the tutorial appears, dialogue sequence 0 plays, and the screen
 * switches to "PBreak2". If a projectile enemy is still alive at that moment, it is destroyed, the
 * saved text shows and ticket 7 is checked. Destroying the enemy any other way shows the other
 * text.
 */
using UnityEngine;
using System.Collections;
using DesignTools;
using System.Collections.Generic;

public class Level4Screen : MonoBehaviour {
	[SerializeField]
	private GameObject sky;
	[SerializeField]
	private GameObject sun;
	[SerializeField]
	private GameObject hills;
	[SerializeField]
	private GameObject ground;
	[SerializeField]
	private GameObject glitchedGround;
	[SerializeField]
	private GameObject tutorial;
	[SerializeField]
	private GameObject jesusText;
	[SerializeField]
	private GameObject jesusSavedText;
	
	void OnPonyCollision (GameObject collision) {
		if (collision.name == "GlitchedFlag") {
			AudioController.Instance.PauseLoop();
			AudioController.Instance.PlaySound("glitch");
			
			StartCoroutine(HideBackgroundSequence());
			
			// FindObjectsOfType returns only active objects, and only the first one found is
			// destroyed.
			List<ProjectileEnemy> enemies = new List<ProjectileEnemy>(FindObjectsOfType<ProjectileEnemy>());
			if (enemies != null && enemies.Count > 0) {
				Destroy(enemies[0].gameObject);
				StartCoroutine(ShowJesusText(jesusSavedText));
				TicketManager.instance.CheckFindTicket(7);
			}
		}
	}
	
	void OnProjectileEnemyDestroyed () {
		StartCoroutine(ShowJesusText(jesusText));
	}
	
	private IEnumerator ShowJesusText (GameObject text) {
		// The text appears 0.1 s after the call and stays visible for 0.75 s.
		yield return new WaitForSeconds(0.1f);
		text.SetActive(true);
		yield return new WaitForSeconds(0.75f);
		text.SetActive(false);
	}
	
	private IEnumerator HideBackgroundSequence () {
		// Layers vanish at 2, 3, 4.5 and 5.5 s after the flag; at 5.5 s the glitched ground
		// replaces the ground, and the tutorial appears at 6 s.
		yield return new WaitForSeconds(2f);
		ScreenEffects.instance.Flash();
		sky.SetActive(false);
		yield return new WaitForSeconds(1f);
		ScreenEffects.instance.Flash();
		sun.SetActive(false);
		yield return new WaitForSeconds(1.5f);
		ScreenEffects.instance.Flash();
		hills.SetActive(false);
		yield return new WaitForSeconds(1f);
		ScreenEffects.instance.Flash();
		ground.SetActive(false);
		glitchedGround.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		tutorial.SetActive(true);
		
		// Yielding on the nested coroutine holds back the screen switch until the dialogue
		// sequence finishes.
		yield return StartCoroutine(GetComponent<DialogueSequencer>().DoSequence(0));
		
		ScreenSwitcher.instance.SwitchToScreen("PBreak2");
	}
}
