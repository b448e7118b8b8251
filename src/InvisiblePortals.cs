/*
 * Guides the player's mouse toward a sequence of hidden portals. Each frame it focuses the cursor
 * on the current portal, and scales screen jitter, this object's audio volume and an optional
 * child hint by how close the mouse is; it can also scale the background loop volume. Hovering
 * within 0.5 units for more than 0.25 seconds opens that portal's PuzzlePortal. OnPuzzleComplete
 * advances to the next portal; after the last one it disables the component and restores the
 * cursor focus and loop volume.
 */
using UnityEngine;
using System.Collections.Generic;

public class InvisiblePortals : MonoBehaviour
{
    public static InvisiblePortals instance;

    private const string VISUAL_HINT_NAME = "VisualHint";

    /// <summary>
    /// This is the index into portals. Once it reaches portals.Count, Update no longer selects a
    /// portal and all proximity effects stop.
    /// </summary>
    private int currentPortalIndex;
    
    public List<Transform> portals = new List<Transform>();

    private float hoverTimer;
    private float hoverTime = 0.25f;

    [SerializeField]
    private bool decreaseBGMVolume;

    void Awake()
    {
        instance = this;
    }

    public void Enable()
    {
        enabled = true;
    }

    public void Disable()
    {
        enabled = false;
    }

    /// <summary>
    /// Restores the loop volume whenever the component is switched off, since Update may have
    /// lowered it through decreaseBGMVolume.
    /// </summary>
    void OnDisable()
    {
        AudioController.Instance.SetLoopVolume(1f);
    }

    public void OnPuzzleComplete()
    {
        currentPortalIndex++;

        if (currentPortalIndex >= portals.Count)
        {
            enabled = false;
            Cursor.instance.ClearFocusPoint();
            AudioController.Instance.SetLoopVolume(1f);
        }
    }
	
	void Update ()
    {
        if (PauseMenu.paused)
            return;

        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        Transform currentPortal = null;

        if (currentPortalIndex < portals.Count)
        {
            currentPortal = portals[currentPortalIndex];
            Cursor.instance.SetFocusPoint(currentPortal.position);
        }
	
        if (currentPortal != null)
        {
            Debug.DrawLine(mousePos, currentPortal.position);
        
            float dist = Vector2.Distance(mousePos, currentPortal.position);

            // Jitter falls from 10 at the portal to 0 further away. At distance 1, pow(4, 0.75) is
            // about 2.83, so jitter is about 7.17. Jitter reaches 0 at a distance of about 5.39,
            // where dist*4 is about 21.5 and the power term hits 10.
            float jitter = Mathf.Clamp(10f - Mathf.Pow(dist * 4f, 0.75f), 0, 10f);
        
            ScreenEffects.instance.SetJitterMagnitude(jitter);
            GetComponent<AudioSource>().volume = jitter / 10f;

            if (decreaseBGMVolume)
            {
                AudioController.Instance.SetLoopVolume(1f - jitter / 10f);
            }
        
            if (currentPortal.FindChild(VISUAL_HINT_NAME))
            {
                currentPortal.FindChild(VISUAL_HINT_NAME).localScale = new Vector2(jitter * 0.1f, jitter * 0.1f);
            }
        
            const float hoverCutoff = 0.5f;
        
            if (dist < hoverCutoff)
            {
                hoverTimer += Time.deltaTime;

                // Once past hoverTime, this branch runs again on each following frame that the
                // mouse stays within the cutoff.
                if (hoverTimer > hoverTime)
                {
                
                    // Trigger the mini-game
                    currentPortal.GetComponentInChildren<PuzzlePortal>().Open();
                    ScreenEffects.instance.ResetJitterMagnitude();

                    if (currentPortal.FindChild(VISUAL_HINT_NAME))
                    {
                        Destroy(currentPortal.FindChild(VISUAL_HINT_NAME).gameObject);
                    }
                }
            }
            else
            {
                // Leaving the cutoff radius resets the dwell, so the 0.25 seconds must be spent
                // continuously inside it.
                hoverTimer = 0f;
            }
        }
	}
}
