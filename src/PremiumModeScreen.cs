/*
 * Pressing the ticket button hides it, so it works once, and checks ticket 20.
 */
using UnityEngine;

public class PremiumModeScreen : MonoBehaviour {
	
	private void OnButtonPress (GameObject button) {
		if (button.name == "TicketButton") {
			button.SetActive(false);
			TicketManager.instance.CheckFindTicket(20);
		}
	}
}
