/*
 * Runs the console for the third encounter. Typed input is normalized, then matched in a fixed
 * order: leaving, the one allowed question after the flashback, a goodbye once asked, keywords
 * that start the flashback, a special phrase, and a fallback. The flashback fades to white, hands
 * off to the screen switcher, and on return sets the flag that unlocks the question.
 */
using UnityEngine;
using System.Collections;

public class SatanFace3 : ConsoleScreen {
	
	protected override void Start () {
		base.Start();
		// The intro lines show only until the flashback has been seen.
		if (GameManager.progressFlags["flashback3Seen"] == false) {
			messageQueue.Add(">>> OUR LAST ENCOUNTER BEFORE THE END");
			messageQueue.Add(">>> ENTER 'BACK' TO LEAVE THIS PLACE");
			messageQueue.Add(">>> OR I MAY SHOW YOU ONE FINAL VISION.");
		}
	}
	
	public override void OnFlashbackReturn () {
		GameManager.progressFlags["flashback3Seen"] = true;
		base.OnFlashbackReturn();
	}
	
	private IEnumerator FlashBackSequence () {
		// While outputDisabled is set, ProcessMessage ignores all input; here that lasts about 4.1
		// s, until the flashback starts.
		outputDisabled = true;
		yield return new WaitForSeconds(3f);
		fadeAnim.Play("purewhite_fadein");
		yield return new WaitForSeconds(1.1f);
		ScreenSwitcher.instance.GoToFlashback();
		outputDisabled = false;
	}
	
	public override void ProcessMessage (string message) {
		if (outputDisabled)
			return;
		
		// For example, ">> Go Back" becomes "goback" and ">> B A C K" becomes "back".
		string simplified = message.Replace(">> ", string.Empty).ToLower().Replace(" ", string.Empty);
		
		// Checked first, so typing back leaves in every state.
		if (simplified == "back") {
			playingAnim = false; // Make it go away immediately
			ScreenEffects.instance.Flash();
			ScreenSwitcher.instance.SwitchToScreen("SecretPathReturn");
			// Clearing the queue leaves no pending lines after the switch.
			messageQueue.Clear();
		}
		else if (GameManager.progressFlags["flashback3Seen"] == true && GameManager.progressFlags["question3Asked"] == false) {
			bool found = false;
			
			// The first id in questionIDs that appears in the input wins. Its answer text is split
			// on '|' into separately queued lines, and the id is saved.
			foreach(string id in questionIDs) {
				if(simplified.Contains(id)) {
					string[] answers = GameStrings.baphometAnswers[id].Split(new char[]{'|'});
					foreach (string answer in answers) {
						messageQueue.Add(answer);
					}
					GameData.savedStrings[GameData.SavedStringID.BaphometQuestion3ID] = id;
					found = true;
					SaveAnswerAndCheckAchievement(id);
					break;
				}
			}
			
			if (found) {
				GameManager.progressFlags["question3Asked"] = true;
			}
			else {
				// question3Asked stays false, so the player can ask again.
				messageQueue.Add(">>> YOU MAY ASK ONLY ONE");
			}
		}
		else if (GameManager.progressFlags["question3Asked"] == true) {
			messageQueue.Add(">>> GOODBYE MORTAL");
			messageQueue.Add(">>> ENTER 'BACK' TO LEAVE");
		}
		else if (message.ToLower().Contains("vision") || message.ToLower().Contains("show") || message.ToLower().Contains("ok") || message.ToLower().Contains("yes")) {
			messageQueue.Add(">>> OPEN YOUR EYES...");
			StartCoroutine(FlashBackSequence());
		}
		else if (simplified.Replace(",", string.Empty) == SATAN_DADDY_PROMPT) {
			messageQueue.Add(">>> DO NOT SPEAK OF HIM");
			messageQueue.Add(">>> HE HEARS YOU ALWAYS");
		}
		else {
			messageQueue.Add(">>> DO NOT JEST");
		}
	}
}
