/*
 * A portal that plays an open animation and reacts to the mouse: hovering sets the animator's
 * mouseover flag, and a left click notifies the game manager and, when specifiedDestination is
 * set, glitches the screen and switches to destinationScreen by name.
 */
using UnityEngine;

public class PuzzlePortal : MonoBehaviour
{
    /// <summary>
    /// A click only acts while openProgress is greater than this value.
    /// </summary>
    const int FULLY_OPEN = -1;
    Animator anim;
    bool hovering = false;
    int openProgress = 0;

    public bool startOpen = false;
    public bool specifiedDestination = false;
    [HideInInspector]
    public int destinationScreenIndex;
    [HideInInspector]
    public string destinationScreen;

    void Start()
    {
        anim = GetComponentInChildren<Animator>();
        if(startOpen) anim.SetTrigger("open");
    }

    void OnEnable()
    {
        // On the first enable OnEnable runs before Start, while anim is still unassigned, hence
        // the check; later re-enables trigger "open" again.
        if (startOpen && anim) anim.SetTrigger("open");
    }

    public void Open()
    {
        GetComponentInChildren<Animator>().SetTrigger("open");
    }

    void Update()
    {
        if (PauseMenu.paused) return;

        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // The mouse is turned into world space and tested against this object's 2D collider.
        bool mouseOver = GetComponent<Collider2D>().OverlapPoint(mousePos);

        if (mouseOver)
        {
            // The animator flag changes only when the pointer enters or leaves, not on every frame
            // of hovering.
            if (!hovering)
            {
                anim.SetBool("mouseover", true);
            }
            hovering = true;

            if (Input.GetMouseButtonDown((int)MouseButton.LeftMouse))
            {
                // Clicks count only once the animated child's x scale is above 0.5.
                if (anim.transform.localScale.x > 0.5f)
                {
                    switch(openProgress)
                    {
                        case 1:
                            // openProgress values 1 to 3 squash or stretch this transform: case 1
                            // turns a scale of (1,1) into (1.5,0.5).
                            transform.localScale = new Vector2(transform.localScale.x * 1.5f, transform.localScale.y * 0.5f);
                            break;
                        case 2:
                            transform.localScale = new Vector2(transform.localScale.x * 0.75f * 1.15f, transform.localScale.y * 2f * 1.5f);
                            break;
                        case 3:
                            transform.localScale = new Vector2(transform.localScale.x * 1.15f, transform.localScale.y * 0.75f * 1.15f * 1.15f);
                            break;
                    }
                    if(openProgress > FULLY_OPEN)
                    {
                        anim.SetBool("mouseover", false);
                        GameManager.instance.ButtonPress(gameObject);
                        if(specifiedDestination) 
                        {
                            ScreenEffects.instance.Glitch(0.25f, true);
                            ScreenSwitcher.instance.SwitchToScreen(destinationScreen);
                        }
                    }
                }
            }
        }
        else
        {
            if (hovering)
            {
                anim.SetBool("mouseover", false);
            }
            hovering = false;
        }
    }
}
