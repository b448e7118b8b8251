using UnityEngine;

[RequireComponent (typeof (SpriteRenderer))]
public class PISpriteRenderer : PIVisibleElement {
    // For some of the more complex Red Blue scripts, pass a sprite to the element instead,
    // because the element might not actually use a spriterenderer, unlike most other components
    // which only need renderers.

    private Sprite sprite;
    /// <summary>
    /// The getter returns the cached sprite. It is null until first set, even if the SpriteRenderer
    /// has one.
    /// </summary>
    public Sprite PSprite { get { return sprite; }
        set
        {
            sprite = value;
            GetComponent<SpriteRenderer>().sprite = sprite;
            if (GetComponent<RedBlueEffect>() != null)
            {
                // Refreshes the red/blue copies so they match the new sprite.
                GetComponent<RedBlueEffect>().UpdateEffect();
            }
        }
    }

    public override Color PColor { get { return GetComponent<SpriteRenderer>().color; }
        set
        {
            GetComponent<SpriteRenderer>().color = value;
        }
    }
}
