/*
 * Scrolls a ground spike left each unpaused frame and, once it has shrunk, spawns the next spike
 * 0.75 units to its left under the same parent, so spikes chain leftward; growing can flash the
 * screen.
 */
using UnityEngine;

public class BeelzebubGroundSpike : MonoBehaviour 
{
    [SerializeField] GameObject spikePrefab;
    [SerializeField] bool doFlash = true;
    private const float SPIKE_SPACING = -0.75f;
    private const float SPIKE_X_STOPPING_POINT = -10f;

    void OnSpikeGrown()
    {
        if (doFlash)
            ScreenEffects.instance.QuickFlash();
    }

    void OnSpikeShrunken()
    {
        // A spike at x = -9.5 still spawns one at -10.25, which fails this check and ends the
        // chain.
        if (transform.position.x > SPIKE_X_STOPPING_POINT)
        {
            GameObject spike = (GameObject)Instantiate(spikePrefab);
            spike.transform.position = (Vector2)transform.position + new Vector2(SPIKE_SPACING, 0f);
            spike.transform.parent = transform.parent;
        }
    }

    void Update()
    {
        if (PauseMenu.paused) return;
        transform.position = (Vector2)transform.position + new Vector2(Time.deltaTime * -2f, 0f);
    }
}
