/*
 * The listed buttons must be pressed in list order, and each correct press plays a higher pitch. A
 * wrong or unlisted button resets progress and flashes the screen, and finishing the list checks
 * ticket 23.
 */
using UnityEngine;
using System.Collections.Generic;

public class GhostButtonsPuzzle : MonoBehaviour {
	
	public List<GenericButton> buttonsInOrder = new List<GenericButton>();
	private int currentProgressIndex = 0;
	
	void OnButtonPress (GameObject button) {
		GenericButton genButton = button.GetComponent<GenericButton>();
		if (currentProgressIndex == buttonsInOrder.IndexOf(genButton)) {
			// Pitch rises by 0.05 per step, so the third press (index 2) plays at 1.0.
			AudioController.Instance.PlaySoundWithPitch("plock", 0.9f + 0.05f * currentProgressIndex);
			currentProgressIndex++;
			if (currentProgressIndex >= buttonsInOrder.Count) {
				OnSuccess();
			}
		}
		else {
			// IndexOf returns -1 for a button not in the list, so such presses land here. After
			// success every press also lands here, because the index has reached Count.
			currentProgressIndex = 0;
			ScreenEffects.instance.Flash();
		}
	}
	
	void OnSuccess () {
		TicketManager.instance.CheckFindTicket(23);
	}
}
