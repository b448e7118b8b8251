/*
 * Runs the quit-panel puzzle, whose state lives in the quitPanelStarted and quitPanelComplete
 * progress flags. Start restores it: if the puzzle was started but not finished it reopens the
 * panel and locks the map nodes, and once complete it unlocks Section13. The first No press
 * reveals the glitch and the coordinates, moves the button and opens the portal. Later No presses
 * close the panel and unlock Section13 if the puzzle is complete, and otherwise only glitch.
 */
using UnityEngine;
using DesignTools;

public class QuitPanelPuzzle : MonoBehaviour
{
	public static QuitPanelPuzzle instance;
    [SerializeField] GameObject puzzleObject;
    [SerializeField] GameObject noButton;
    [SerializeField] GameObject buttonGlitch;
    [SerializeField] GameObject buttonCoords;

    [SerializeField] PuzzlePortal portal;

    private bool noButtonPressed;

	void Awake()
	{
		instance = this;
	}

	void Start()
    {
        if (GameManager.progressFlags["quitPanelStarted"] && !GameManager.progressFlags["quitPanelComplete"])
        {
            puzzleObject.SetActive(true);
            WorldMapController.instance.SetMapNodesEnabled(false);
        }
        if (GameManager.progressFlags["quitPanelComplete"])
        {
            WorldMapController.instance.UnlockSection(GMPart5.UnlockableMapSection.Section13);
        }
    }

	public void OnPuzzleStart()
    {
        // This guard stops a repeat node press from replaying the dialogue once the flag is set.
        if (!GameManager.progressFlags["quitPanelStarted"])
        {
            AudioController.Instance.CrossFadeLoop("hum", 1f, 0.5f, 1f);
            GameManager.progressFlags["quitPanelStarted"] = true;
            StartCoroutine(DialogueSequencer.instance.DoSequence("QuitPanelPuzzle"));
            WorldMapController.instance.SetMapNodesEnabled(false);
        }
    }

	
	public void OnPuzzleComplete()
	{
		// Puts the No button back at (2, -1) and hides the clue objects that its first press
		// showed.
		noButton.transform.localPosition = new Vector2(2f, -1f);
		buttonGlitch.SetActive(false);
		buttonCoords.SetActive(false);
	}

    void OnButtonPress(GameObject button)
    {
        switch (button.name)
        {
            case "YesButton":
                // Yes quits the application outright; Application.Quit has no effect in the
                // editor.
                Application.Quit();
                break;
            case "NoButton":
                // noButtonPressed is not saved, so after a reload the first No press replays the
                // reveal.
                if (!noButtonPressed)
                {
                    noButtonPressed = true;
                    buttonGlitch.SetActive(true);
                    buttonCoords.SetActive(true);
                    noButton.transform.localPosition = new Vector3(3f, -3f);
                    portal.Open();
                }
                else if (GameManager.progressFlags["quitPanelComplete"])
                {
                    puzzleObject.SetActive(false);
                    WorldMapController.instance.SetMapNodesEnabled(true);
                    WorldMapController.instance.UnlockSection(GMPart5.UnlockableMapSection.Section13);

                }
                else
                    ScreenEffects.instance.Glitch(0.1f, true);
                break;
        }
    }

    /// <summary>
    /// Shows the panel after any dialogue sequence ends, whatever its ID.
    /// </summary>
    void OnSequenceComplete(string ID)
    {
        puzzleObject.SetActive(true);
    }
}
