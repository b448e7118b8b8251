using UnityEngine;

public class PIVisibleElement : MonoBehaviour {
    // Interface for elements that are visible; add more as necessary.

    public bool alwaysShowRedBlue;

    /// <summary>
    /// The base returns white and ignores sets. Subclasses override both.
    /// </summary>
    public virtual Color PColor
    {
        get { return Color.white; }
        set { }
    }

    void OnEnable()
    {
        // Control if red blue effects supported
        RedBlueEffect rbEffect = GetComponent<RedBlueEffect>();
        if (rbEffect != null)
        {
            rbEffect.Show();
        }
    }

    void OnDisable()
    {
        RedBlueEffect rbEffect = GetComponent<RedBlueEffect>();
        // alwaysShowRedBlue keeps the copies visible while this element is disabled.
        if (rbEffect != null && !alwaysShowRedBlue)
        {
            rbEffect.Hide();
        }
    }
}
