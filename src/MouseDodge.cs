/*
 * Makes an object flee from the mouse. Each time the pointer enters its collider, Dodge shrinks
 * the object and picks a new target position; on the first three dodges it also types taunts into
 * the dialogue box. Update eases the object toward that target every frame. OnPuzzleComplete grows
 * it back in three steps; after the third it returns it to the centre, re-enables the pony_lasers
 * menu item and stops the invisible portals, which the third dodge enabled after a five-second
 * delay.
 */
using UnityEngine;
using System.Collections;

public class MouseDodge : MonoBehaviour
{

    public static MouseDodge instance;

    public Vector2 moveBounds;

    /// <summary>
    /// This is the target the object eases toward. Update moves the object a fraction of the
    /// remaining distance each frame.
    /// </summary>
    private Vector2 intendedPos;

    private bool hovering;

    /// <summary>
    /// progress counts dodges and puzzleProgress counts completed puzzles; the two advance
    /// independently.
    /// </summary>
    private int progress;

    private int puzzleProgress;

    private float moveSpeed = 7.5f;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Portals start disabled, and WaitThenClear enables them after the third dodge. This
        // relies on InvisiblePortals.Awake having set the instance, and Unity runs Awake before
        // Start.
        InvisiblePortals.instance.Disable();
    }

    public void OnPuzzleComplete()
    {
        puzzleProgress++;

        switch (puzzleProgress)
        {
            case 1:
                GetComponent<LerpScale>().ScaleTo(new Vector2(0.35f, 0.35f));
                break;
            case 2:
                GetComponent<LerpScale>().ScaleTo(new Vector2(0.55f, 0.55f));
                break;
            case 3:
                GetComponent<LerpScale>().ScaleTo(new Vector2(1f, 1f));
                intendedPos = Vector2.zero;
                GameObject.Find("pony_lasers").GetComponent<MenuGeneric.MenuItem>().enabled = true;

                if (InvisiblePortals.instance != null)
                {
                    InvisiblePortals.instance.enabled = false;
                    InvisiblePortals.instance.GetComponent<AudioSource>().enabled = false;

                    AudioController.Instance.CrossFadeLoop("sanctuary", 1f, 0.5f, 1f);
                }
                break;
        }
    }

    void Dodge()
    {
        // After three completed puzzles the object stops dodging and stays where OnPuzzleComplete
        // put it.
        if (puzzleProgress >= 3)
        {
            return;
        }

        ScreenEffects.instance.EndScreenShake();
        progress++;

        switch (progress)
        {
            case 1:
                GameObject.Find("pony_lasers").GetComponent<MenuGeneric.MenuItem>().enabled = false;
                AudioController.Instance.CrossFadeLoop("hum", 1f, 0.2f, 1f);

                GetComponent<LerpScale>().ScaleTo(new Vector2(0.75f, 0.75f));
                // The collider stays off during the scale change and is switched back on in
                // OnScaleReached.
                GetComponent<BoxCollider2D>().enabled = false;
                intendedPos = new Vector2(2.5f, 2.5f);
                
                TypedText tt = GameObject.Find("dialogue").GetComponent<TypedText>();
                tt.speed = 0.125f;
                tt.TypeMessage("CHEATER", "satan_voice");
                break;

            case 2:
                GetComponent<LerpScale>().ScaleTo(new Vector2(0.55f, 0.55f));
                GetComponent<BoxCollider2D>().enabled = false;
                intendedPos = new Vector2(-2.5f, 0f);

                tt = GameObject.Find("dialogue").GetComponent<TypedText>();
                tt.Clear();
                tt.TypeMessage("CHEATER", "satan_voice");
                break;

            case 3:
                GetComponent<LerpScale>().ScaleTo(new Vector2(0.2f, 0.2f));
                GetComponent<BoxCollider2D>().enabled = false;
                // Scaling by 100 and back by 0.01 keeps the range at plus or minus moveBounds. For
                // example, moveBounds (4, 3) gives x in -4..4 and y in -3..3.
                intendedPos = new Vector2(Random.Range(-moveBounds.x * 100f, moveBounds.x * 100f) * .01f, Random.Range(-moveBounds.y * 100f, moveBounds.y * 100f) * .01f);
                
                tt = GameObject.Find("dialogue").GetComponent<TypedText>();
                tt.Clear();
                tt.TypeMessage("I WON'T LET YOU CHEAT AT MY GAME", "satan_voice");

                StartCoroutine(WaitThenClear());

                break;

            default:
                intendedPos = new Vector2(Random.Range(-moveBounds.x * 100f, moveBounds.x * 100f) * .01f, Random.Range(-moveBounds.y * 100f, moveBounds.y * 100f) * .01f);
                break;
        }
    }

    private IEnumerator WaitThenClear()
    {
        yield return new WaitForSeconds(5f);
        TypedText tt = GameObject.Find("dialogue").GetComponent<TypedText>();
        tt.Clear();
        InvisiblePortals.instance.Enable();
    }

    void OnScaleReached()
    {
        GetComponent<BoxCollider2D>().enabled = true;
    }

    void Update()
    {
        if (PauseMenu.paused)
            return;

        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        if (GetComponent<Collider2D>().OverlapPoint(mousePos))
        {
            // hovering acts as an edge flag, so Dodge fires only on the frame the mouse enters the
            // collider, not on every frame it stays inside.
            if (!hovering)
            {
                Dodge();
            }

            hovering = true;
        }
        else
        {
            hovering = false;
        }

        // The interpolation factor is deltaTime times 7.5. At 60 fps that is about 0.125, so each
        // frame covers about an eighth of the remaining gap.
        transform.position = Vector2.Lerp(transform.position, intendedPos, Time.deltaTime * moveSpeed);
    }
}
