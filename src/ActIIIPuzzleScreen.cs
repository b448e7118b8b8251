/*
 * Watches each line the code program processes and, on the first Switch line, starts dialogue
 * sequence 0. The other handlers hide the speech bubble, enable the program, and reveal the split
 * block with a sound. Only an object named "Puzzle3Screen" subscribes to the static event, and
 * OnDisable uses the same name check to unsubscribe.
 */
using UnityEngine;
using DesignTools;

public class ActIIIPuzzleScreen : MonoBehaviour {
	[SerializeField]
	private GameObject speechBubble;
	[SerializeField]
	private CodeProgram program;
	[SerializeField]
	private GameObject splitBlock;
	
	private bool splitBlockRevealed = false;
	
	void OnEnable () {
		if (gameObject.name == "Puzzle3Screen")
			CodeProgram.OnProgramProcessLine += OnProcessLine;
	}
	
	void OnDisable () {
		if (gameObject.name == "Puzzle3Screen")
			CodeProgram.OnProgramProcessLine -= OnProcessLine;
	}
	
	void OnSequenceComplete () {
		speechBubble.SetActive(false);
	}
	
	void OnPuzzleReady () {
		program.enabled = true;
	}
	
	void RevealSplitBlock () {
		AudioController.Instance.PlaySound("plock");
		splitBlock.SetActive(true);
	}
	
	void OnProcessLine (CodeLine line) {
		// First switch: reveal the split block!
		if (line.type == CodeLine.LineType.Switch && !splitBlockRevealed) {
			// The flag is set before the sequence starts, so later Switch lines never replay it.
			splitBlockRevealed = true;

			StartCoroutine(GetComponent<DialogueSequencer>().DoSequence(0));
		}
	}
}
