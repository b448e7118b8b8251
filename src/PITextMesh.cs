/*
 * Wraps a TextMesh so that its text and color pass through this component, and each text change
 * also refreshes an attached RedBlueEffect.
 */
using UnityEngine;

[RequireComponent (typeof (TextMesh))]
public class PITextMesh : PIVisibleElement {
    [HideInInspector]
    public int sortingLayerIndex;

    /// <summary>
    /// The getter returns the last value set through Text, not what the TextMesh shows, and it is
    /// null until the first set.
    /// </summary>
    private string text;
    public string Text
    {
        get { return text; }
        set
        {
            text = value;
            GetComponent<TextMesh>().text = text;
            if (GetComponent<RedBlueEffect>() != null)
            {
                GetComponent<RedBlueEffect>().UpdateEffect();
            }
        }
    }

    public override Color PColor
    {
        get { return GetComponent<TextMesh>().color; }
        set
        {
            GetComponent<TextMesh>().color = value;
        }
    }
}
