/*
 * Coordinates world-map events that arrive by message from buttons, dialogue sequences, collisions
 * and the node puzzle. Presses on map nodes start the quit-panel puzzle or the boat sequence, and
 * finished sequences and puzzles unlock map sections. Several coroutines stage cutscenes by
 * disabling map nodes, playing effects and dialogue, then re-enabling the nodes. Each frame it
 * toggles rain particles by the map's height and honours a debug unlock command, while progress
 * lives in GameManager.progressFlags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WorldMapScreen : MonoBehaviour
{
    public static WorldMapScreen instance;
    [SerializeField] TypedText dialogue;
    [SerializeField] ParticleSystem rainParticles;
    [SerializeField] GameObject coinText;
    [Header ("Keep Reached NIS")]
    [SerializeField] List<SpriteRenderer> screenBlockers;
    private const float RAIN_PARTICLES_Y_POS = -30.5f;

	void Awake()
	{
		instance = this;	
	}

	void Start()
	{
        // For objects active at load, Awake has already set InvisibleNodesPuzzle.instance before
        // any Start runs, so a saved Section9 unlock can restore that puzzle's solved state.
        if (GameManager.progressFlags[GMPart5.UnlockableMapSection.Section9.ToString()])
        {
            InvisibleNodesPuzzle.instance.SetComplete();
        }
	}
    
    void Update()
    {
        if (PauseMenu.paused) return;
        
        if (PIDebug.UnlockCommandPressed())
        {
            // Debug shortcut that activates every map section object without setting any progress
            // flags.
            foreach (var s in WorldMapController.instance.mapSections)
                s.SetActive(true);
        }
        
        if (!WorldMapController.instance.isStartingLevel)
        {
            // Show particles at lower parts of the map
            if (WorldMapController.instance.transform.position.y < RAIN_PARTICLES_Y_POS && !rainParticles.isPlaying)
            { 
                // The flash fires only when the rain starts, because the isPlaying check stops it
                // repeating each frame below y -30.5; at exactly -30.5 neither branch changes the
                // rain.
                ScreenEffects.instance.QuickFlash();
                rainParticles.Play(); 
            }
            else if (WorldMapController.instance.transform.position.y > RAIN_PARTICLES_Y_POS && rainParticles.isPlaying)
                rainParticles.Stop();
        }
    }
    void OnButtonPress(GameObject button)
    {
        // Node buttons are identified by their parent's name, so renaming a node object in the
        // scene breaks its handler.
        if (button.name == "NodeButton" && button.transform.parent != null)
        {
            if (button.transform.parent.name == "MapNodeQuitPanel")
            {
                QuitPanelPuzzle.instance.OnPuzzleStart();
            }
		    if (button.transform.parent.name == "BoatMapNode" && !GameManager.progressFlags["coinSpent"])
            {
                StartCoroutine(BoatNodeSequence(button));
            }
        }
    }
    
    IEnumerator BoatNodeSequence(GameObject boatNode)
    {
        WorldMapController.instance.SetMapNodesEnabled(false);
        yield return new WaitForSeconds(1.5f);
        ScreenEffects.instance.Glitch(0.1f, true);
        // Move the map away, to where the boat will be
        // First, we remove the boat from the map so that it stays still

        // Move the map, change boat parent, set back to normal position
        Vector2 originalMapPos = WorldMapController.instance.transform.position;
        // The boat node is the button's parent; its position and parent are cached so it can be
        // detached and later restored.
        Vector2 originalBoatPos = boatNode.transform.parent.position;
        Transform cachedParent = boatNode.transform.parent.parent;

        // Detaching keeps the boat fixed in world space while the map slides to (50, -1).
        boatNode.transform.parent.parent = null;
        WorldMapController.instance.MoveToPosition(new Vector2(50f, -1f));
        yield return new WaitForSeconds(2f);
        if (!GameManager.progressFlags["coinFound"])
        {
            ScreenEffects.instance.Flash();
            WorldMapController.instance.SetPosition(originalMapPos);
            boatNode.transform.parent.parent = cachedParent;
            boatNode.transform.parent.position = originalBoatPos;
            // Reparenting through transform.parent keeps the world scale, so the local scale is
            // reset to one.
            boatNode.transform.parent.localScale = Vector2.one;
            WorldMapController.instance.SetMapNodesEnabled(true);
            yield return new WaitForEndOfFrame();
            coinText.SetActive(true);
            yield return new WaitForSeconds(0.85f);
            coinText.SetActive(false);
        }
        else
        {
            yield return new WaitForSeconds(5f);
            ScreenEffects.instance.Glitch(0.25f, true);
            GameManager.progressFlags["coinSpent"] = true;
            TicketManager.instance.CheckFindTicket(14);
            // Turning the pony off and on again reruns its OnDisable and OnEnable handlers.
            WorldMapPony.instance.gameObject.SetActive(false);
            WorldMapPony.instance.gameObject.SetActive(true);
            yield return new WaitForSeconds(1f);
            WorldMapController.instance.MoveToPosition(originalMapPos);
            // The boat stays detached for 8 s while the map travels back, and is then restored to
            // its cached parent, position and scale.
            yield return new WaitForSeconds(8f);
            boatNode.transform.parent.parent = cachedParent;
            boatNode.transform.parent.position = originalBoatPos;
            boatNode.transform.parent.localScale = Vector2.one;
            WorldMapController.instance.SetMapNodesEnabled(true);
	    if (ScriptDefines.STEAM_BUILD && AchievementManager.instance)
                AchievementManager.instance.UnlockAchievement(AchievementManager.Achievement.ACH_SECRET_3);
        }
    }

    /// <summary>
    /// Only the WorldMapIntro sequence is handled; it unlocks the first section and starts the
    /// adventure music.
    /// </summary>
    void OnSequenceComplete(string sequenceID)
    {
        if (sequenceID == "WorldMapIntro")
        {
            WorldMapController.instance.UnlockSection(GMPart5.UnlockableMapSection.Section1);
            AudioController.Instance.CrossFadeLoop("adventure", 1f, 0.5f, 1f);
        }
    }
    
    void OnCollisionMessage(GameObject collidedObject)
    {
        // A collided object named Ticket is consumed and counts as ticket 13.
        if (collidedObject.name == "Ticket")
        {
            Destroy (collidedObject);
            TicketManager.instance.CheckFindTicket(13);
        }
    }

    /// <summary>
    /// This matches the message name that InvisibleNodesPuzzle sends on completion, so the spelling
    /// must stay identical.
    /// </summary>
    void OnNodesPuzzleCompete()
    {
        WorldMapController.instance.UnlockSection(GMPart5.UnlockableMapSection.Section9);
    }
    
    public void OnLevel2Exit()
    {
        StartCoroutine(Level2Sequence());
    }

    IEnumerator Level2Sequence()
    {
        AudioController.Instance.CrossFadeLoop("hum", 1f, 0.5f, 1f);
        WorldMapController.instance.SetMapNodesEnabled(false);
        yield return new WaitForSeconds(1f);
        ScreenEffects.instance.Glitch(0.4f, true);
        
        dialogue.TypeMessage("THAT LEVEL IS A LITTLE TRICKY", "satan_voice");
        // Each line is awaited until typing ends and then held briefly, so the three lines show in
        // order.
        while (dialogue.typing)
            yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.75f);

        dialogue.TypeMessage("TRY LEVELLING UP FIRST", "satan_voice");
        while (dialogue.typing)
            yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.8f);

        dialogue.TypeMessage("YOU CAN GRIND FOR EXP OVER HERE", "satan_voice");
        while (dialogue.typing)
            yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.2f);

        // Section3 unlocks after the last line, and the nodes stay disabled for 1.5 s more.
        WorldMapController.instance.UnlockSection(GMPart5.UnlockableMapSection.Section3);

        yield return new WaitForSeconds(1.5f);

        WorldMapController.instance.SetMapNodesEnabled(true);
        dialogue.Clear();
        AudioController.Instance.CrossFadeLoop("adventure", 1f, 0.5f, 1f);
    }

    public void StartKeepReachedSequence()
    {
        AudioController.Instance.CrossFadeLoop("hum", 1f, 0.5f, 1f);
        
        WorldMapController.instance.SetMapNodesEnabled(false);

        // Uses the DialogueSequencer on this object rather than the shared instance; this method
        // leaves the map nodes disabled.
        StartCoroutine(GetComponent<DesignTools.DialogueSequencer>().DoSequence("KeepReachedSequence"));
    }

    void BeginScreenDestroy()
    {
        StartCoroutine(ScreenDestroySequence());
    }

    IEnumerator ScreenDestroySequence()
    {
        // Blockers are enabled one by one in list order, 1.5 to 2.3 s apart, before the switch to
        // BrokenWorld1.
        foreach (SpriteRenderer s in screenBlockers)
        {
            ScreenEffects.instance.Glitch(0.1f, true);
            s.enabled = true;
            yield return new WaitForSeconds(1.5f + Random.value * 0.8f);
        }
        yield return new WaitForSeconds(1f);
        ScreenSwitcher.instance.SwitchToScreen("BrokenWorld1");
        ScreenEffects.instance.Flash();
    }
}
