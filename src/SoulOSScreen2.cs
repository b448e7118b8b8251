/*
 * Drives a desktop-style screen with a chat window and a portal tool. Start rewrites the saved
 * chat labels and skips the intro if the recycling bin is already unlocked. The first message
 * plays a scripted sequence that unlocks the bin. Later messages get keyword replies. The portal
 * tool shortcut arms a targeting cursor, and Update turns the next click into a short portal
 * effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DesignTools;

public class SoulOSScreen2 : OSScreenBase
{
	[SerializeField]
	private GameObject portalToolPortal;

	[SerializeField]
	private GameObject recyclingBinIcon;

	[SerializeField]
	private GameObject recyclingBinWindow;

	[SerializeField]
	private GameObject chatWindow;

	/// <summary>
	/// Set by the shortcut press and cleared as soon as a click places the portal, so each press
	/// gives one placement.
	/// </summary>
	private bool portalToolActive;

	/// <summary>
	/// Reset to 0 when the tool is armed. It is still counted every frame while unpaused, even when
	/// the tool is not armed.
	/// </summary>
	private float portalToolActiveTimer;

	/// <summary>
	/// 0 waits for the first message, 1 ignores input while the intro sequence plays, and 2 gives
	/// keyword replies.
	/// </summary>
	private int messageProgress = 0;

	void Start()
	{
		targetChatBox.DisplaySavedLines();

		// Two label swaps, in this order: the guest's ">>" lines become "<Guest>", then the soul's
		// name becomes ">>". In the reverse order, the lines just changed to ">>" would also
		// become "<Guest>".
		for (int i = 0; i < targetChatBox.messages.Count; i++) {
			targetChatBox.messages[i] = targetChatBox.messages[i].Replace(">>", "<Guest>");
			targetChatBox.messages[i] = targetChatBox.messages[i].Replace(GameStrings.soulUserName, ">>");
		}

		targetChatBox.DisplayMessages();

		// If the bin was unlocked earlier, this skips the intro sequence and restores the windows
		// it would have shown.
		if (GameManager.progressFlags["recyclingBinEnabled"])
		{
			messageProgress = 2;

			recyclingBinIcon.SetActive(true);
			recyclingBinWindow.SetActive(true);
			chatWindow.SetActive(true);
		}
	}

	void OnButtonPress(GameObject button)
	{
		if (button.name == "Shortcut_Portal_Tool")
		{
			Cursor.instance.SetCursorType(Cursor.CursorType.Targeting);
			portalToolActive = true;
			portalToolActiveTimer = 0;
		}
	}

	void Update()
	{
		// While paused, neither the timer nor click checks run, so the half-second guard is frozen
		// too.
		if (PauseMenu.paused)
			return;
		
		portalToolActiveTimer += Time.deltaTime;
		// The 0.5-second guard means a held button or a click in the first half-second after
		// arming does not place the portal. Input.GetMouseButton reads a held button, so any held
		// mouse button places it once the guard is up.
		if (Input.GetMouseButton(0) && portalToolActive && portalToolActiveTimer > 0.5f)
		{
			portalToolActive = false;
			StartCoroutine(PortalToolActivate());
		}
	}
	
	IEnumerator PortalToolActivate()
	{
		Cursor.instance.SetCursorType(Cursor.CursorType.Default);
		portalToolPortal.SetActive(true);
		// Places the portal where the custom cursor is at the time of the click.
		portalToolPortal.transform.position = Cursor.instance.transform.position;
		portalToolPortal.GetComponentInChildren<PuzzlePortal>().Open();
		
		yield return new WaitForSeconds(0.25f);
		
		ScreenEffects.instance.Glitch(0.1f, true);
		portalToolPortal.transform.FindChild("ExceptionText").GetComponent<PITextMesh>().Text = "SECURITY__\nEXCEPTION_";
		
		yield return new WaitForSeconds(0.5f);
		
		// Clears the exception text before hiding the portal, so the next placement starts with no
		// text.
		portalToolPortal.transform.FindChild("ExceptionText").GetComponent<PITextMesh>().Text = string.Empty;
		portalToolPortal.SetActive(false);
	}
	
	protected override void ProcessMessage(string message)
	{
		// Case 1 is missing on purpose so that input is ignored during the sequence, which itself
		// sets the state to 2 at its end.
		switch (messageProgress)
		{
			// Start intro sequence
		case 0:
			messageProgress++;
			StartCoroutine(MessageSequence1());
			break;

			// Respond to messages
		case 2:
			// Keywords are checked in order and the first match wins. For example, "how many
			// years" gets the "how" reply, not the "years" one.
			if (message.ToLower().Contains("prophet"))
			{
				StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "Do not speak of prophets.", 0.2f, "soul_voice"));
			}
			else if (message.ToLower().Contains("where") || message.ToLower().Contains("how"))
			{
				StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "Choose one of the old games and enter it. I will place a portal wherever I can.", 0.4f, "soul_voice"));
			}
			else if (message.ToLower().Contains("years"))
			{
				StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "It was the gas that caused you to sleep. But time here is not as it was in your life.", 0.8f, "soul_voice"));
			}
			else if (message.ToLower().Contains("error"))
			{
				StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "ASDIJOIAS001AKJS0:L", 0.4f, "satan_voice"));
			}
			else
			{
				StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "I think I made myself clear.", 0.4f, "soul_voice"));
			}
			break;
		}
	}
	
	IEnumerator MessageSequence1()
	{
		// Each line is yielded in turn, so the delays add up: the second line appears 2 seconds
		// after the first, about 6 seconds in.
		yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "331.", 4f, "soul_voice"));
		yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "331 years.", 2f, "soul_voice"));
		yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "You've slept for centuries.", 4f, "soul_voice"));
		yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "I have a truth to tell you.", 4f, "soul_voice"));
		yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "You are not the only trapped soul. There are thousands.", 5f, "soul_voice"));
		yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "Like you, they did not surrender to Lucifer and fall screaming into Hell.", 4f, "soul_voice"));
		yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "But they are stuck all the same.", 5f, "soul_voice"));
		yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "Perhaps on a puzzle, perhaps on a level.", 4f, "soul_voice"));
		yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "You have destroyed 2 of the 3 CORE FILES. If you are still resolved, I will help you find the third.", 4f, "soul_voice"));

		yield return new WaitForSeconds(6f);

		ScreenEffects.instance.Glitch(0.1f, true);
		recyclingBinIcon.SetActive(true);
		// The flag is saved here, partway through the sequence, so a later Start restores the bin
		// even if this sequence does not finish.
		GameManager.progressFlags["recyclingBinEnabled"] = true;

		yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "That is the Recycling Bin.", 3f, "soul_voice"));
		yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "In there you can find the Pony Islands of old.", 4f, "soul_voice"));
		yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "Versions of the game that HE created and then discarded.", 4f, "soul_voice"));
		yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "Search through the discarded games.", 4f, "soul_voice"));
		yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "Find me a place where I can place a portal to the final CORE FILE.", 4f, "soul_voice"));

		// Moves from 1 to 2 only after the last line, which opens keyword replies.
		messageProgress++;
	}
}
