/*
 * A hidden button that shows itself only while hovered and advances a counter on each press of
 * this button. At count 0 the gate sprite is closed and SatanFace.jerusalemOpened is false; at any
 * other count the gate is open and the flag is true.
 */
using UnityEngine;

public class SecretGateButton : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer gate;

    [SerializeField]
    private Sprite gateClosedSprite;
    [SerializeField]
    private Sprite gateOpenSprite;

    private int spriteIndex;

    [SerializeField]
    private SatanFace satanFace;

    void Start()
    {
        ToggleShow(false);
    }
    
    void OnButtonStartHover()
    {
        ToggleShow(true);
    }

    void OnButtonStopHover()
    {
        ToggleShow(false);
    }
    
    void ToggleShow(bool on)
    {
        GetComponent<PIVisibleElement>().enabled = on;
        GetComponent<Renderer>().enabled = on;
    }

    void OnButtonPress(GameObject button)
    {
        if (button == gameObject)
        {
            spriteIndex++;
            
            // The counter runs 0 through 8 and then wraps. The first press opens the gate, and the
            // ninth press closes it again (8, then 9, then 0).
            if (spriteIndex > 8)
                spriteIndex = 0;

            if (spriteIndex == 0)
            {
                gate.sprite = gateClosedSprite;
                satanFace.jerusalemOpened = false;
            }
            else
            {
                gate.sprite = gateOpenSprite;
                satanFace.jerusalemOpened = true;
            }
        }

        // The blip plays for any button press that reaches this handler, not only presses of this
        // button.
        AudioController.Instance.PlaySound("blip1");
    }
}
