/*
 * Forwards laser contact on this trigger zone to the DaemonBeelzebub found on this object or its
 * nearest ancestor, which is resolved once in Awake.
 */
using UnityEngine;

public class BeelzebubHitzone : MonoBehaviour
{
    public GameObject activeObject;
    public ParticleSystem particles;

    DaemonBeelzebub main;

    void Awake()
    {
        main = GetMainComponent(transform);
    }

    void OnTriggerStay2D(Collider2D col)
    {
        if (col.name.Contains("laser"))
            main.OnHitzoneTriggerStay(this);
    }

    /// <summary>
    /// Checks the given transform first, then recurses up through its parents, returning null once
    /// it passes the root.
    /// </summary>
    private DaemonBeelzebub GetMainComponent(Transform t)
    {
        if (t.GetComponent<DaemonBeelzebub>())
            return t.GetComponent<DaemonBeelzebub>();
        else if (t.parent != null)
            return GetMainComponent(t.parent);
        else
            return null;
    }
}
