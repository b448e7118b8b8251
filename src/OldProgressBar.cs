/*
 * Moves a pointer along a 9-unit bar to show how far a gate spawner's waitMin has dropped from its
 * starting value toward goalMin.
 */
using UnityEngine;

public class OldProgressBar : MonoBehaviour
{
    public GateSpawner spawner;

    public Transform pointer;

    private float startMin;
    private float goalMin;

    private float barLength = 9f;

	void Start ()
    {
        if (spawner != null)
        {
            startMin = spawner.waitMin;
            goalMin = spawner.goalMin;
        }
	}
	
	void Update ()
    {
        if (PauseMenu.paused)
            return;

        SetProgress((spawner.waitMin - goalMin) / (startMin - goalMin));
	}

    void SetProgress(float normalizedValue)
    {
        // A normalized value of 1 (waitMin still at its start) puts the pointer at -4.5, and 0
        // (waitMin at the goal) puts it at +4.5. For example, 0.5 gives 0.
        pointer.localPosition = new Vector2(-barLength / 2f + (1f - normalizedValue) * barLength, pointer.localPosition.y);
    }
}
