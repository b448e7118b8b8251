/*
 * Runs a hidden-node hunt in which the nodes must be found in list order by hovering the mouse
 * near each one. Each frame the cursor is focused on the current node, and the mouse's distance
 * from it sets the hint's scale, the camera jitter and the volume. Hovering within 0.5 units for
 * over 0.25 s reveals the node's first child and moves to the next node. After the last node it
 * disables itself and sends OnNodesPuzzleCompete to the receiver; SetComplete shows every node at
 * once for a puzzle already solved.
 */
using UnityEngine;
using System.Collections.Generic;

public class InvisibleNodesPuzzle : MonoBehaviour
{
	private const string VISUAL_HINT_NAME = "VisualHint";
	public static InvisibleNodesPuzzle instance;
	[SerializeField] bool shakeCamera;
	[SerializeField] bool changeVolume;
    [SerializeField] GameObject onPuzzleCompleteReceiver;
    private float hoverTime = 0.25f;
	[SerializeField] List<Transform> nodes = new List<Transform>();
	private int currentNodeIndex;
	private float hoverTimer;
	
	void Awake ()
	{
		instance = this;	
	}
	
	public void Enable()
	{
		this.enabled = true;
	}
	
	public void Disable()
	{
		this.enabled = false;
	}

	public void SetComplete()
	{
		foreach (Transform t in nodes)
		{
			// Index 0 of GetComponentsInChildren is the node itself, so index 1 is its first
			// descendant, which is included even when inactive.
			t.GetComponentsInChildren<Transform>(true)[1].gameObject.SetActive(true);
		}
        enabled = false;
        Cursor.instance.ClearFocusPoint();
	}
	
	void Update ()
	{
		if (PauseMenu.paused) return;
		
		Vector2 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		Transform target = null;
		if (currentNodeIndex < nodes.Count)
		{
			target = nodes[currentNodeIndex];
			Cursor.instance.SetFocusPoint(target.position);
		}
		
		if (target != null)
		{
			Debug.DrawLine(p, target.position);
			
			float d = Vector2.Distance(p, target.position);
			// Worked: d = 0 gives 10, d = 0.25 gives 9, d = 1 gives about 7.17, and closeness
			// reaches 0 beyond about 5.39 units.
			float closeness = Mathf.Clamp(10f - Mathf.Pow(d * 4f, 0.75f), 0f, 10f);
			
			if (target.FindChild(VISUAL_HINT_NAME))
				target.FindChild(VISUAL_HINT_NAME).localScale = new Vector2(closeness * 0.1f, closeness * 0.1f);
			
			if (shakeCamera)
			{
				ScreenEffects.instance.SetJitterMagnitude(closeness);
			}
			if (changeVolume)
			{
                GetComponent<AudioSource>().volume = closeness / 10f;
			}
			
			
			if (d < 0.5f) // Within hover area
			{
				hoverTimer += Time.deltaTime;
				if (hoverTimer > hoverTime)
				{
					target.GetComponentsInChildren<Transform>(true)[1].gameObject.SetActive(true);
					ScreenEffects.instance.Glitch(0.1f, true);
					ScreenEffects.instance.ResetJitterMagnitude();
					
					if (target.FindChild(VISUAL_HINT_NAME))
						Destroy(target.FindChild(VISUAL_HINT_NAME).gameObject);
					
					currentNodeIndex++;
					
					if (currentNodeIndex >= nodes.Count)
					{
                        enabled = false;
                        Cursor.instance.ClearFocusPoint();
                        onPuzzleCompleteReceiver.SendMessage("OnNodesPuzzleCompete");
					}
				}
			}
			else
			{
				hoverTimer = 0f;
			}
		}
	}
}
