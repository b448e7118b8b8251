/*
 * Flips a character between two talking frames while its TypedText reports typing, and shows an
 * idle frame otherwise. Update adds frame time to a timer, and each time the timer passes animTime
 * the frames swap and the timer resets. Sprites are set through PISpriteRenderer so that any
 * attached effect updates with them.
 */
using UnityEngine;

[RequireComponent (typeof (PISpriteRenderer))]
public class DialogueAnimation : MonoBehaviour {
    // Class that animates the sprites of a character based on text being typed.

    [SerializeField] private Sprite frame1, frame2, idleFrame;

    [SerializeField] private TypedText targetText;

    [SerializeField] private float animTime;

    private Sprite currentFrame;
    private float timer;

    void Start()
    {
        currentFrame = frame1;
        GetComponent<PISpriteRenderer>().PSprite = frame1;
    }

    public void ChangeSprites(Sprite frame1, Sprite frame2, Sprite idleFrame)
    {
        this.frame1 = frame1;
        this.frame2 = frame2;
        this.idleFrame = idleFrame;
    }

    // Update is called once per frame
    void Update ()
    {
        if (PauseMenu.paused) return;

        if (targetText.typing)
        {
            timer += Time.deltaTime;
            if (timer > animTime)
            {
                timer = 0;
                // The comparison uses the stored frame, not the renderer's sprite, so with
                // animTime 0.1 the frames swap about ten times a second while typing lasts.
                if (currentFrame == frame1)
                {
                    GetComponent<PISpriteRenderer>().PSprite = frame2;
                    currentFrame = frame2;
                }
                else
                {
                    GetComponent<PISpriteRenderer>().PSprite = frame1;
                    currentFrame = frame1;
                }
            }
        }
        else
        {
            // The timer resets here, so the next burst of typing waits a full animTime before its
            // first swap.
            timer = 0;
            if (idleFrame != null) GetComponent<PISpriteRenderer>().PSprite = idleFrame;
            else GetComponent<PISpriteRenderer>().PSprite = frame1;
        }
    }
}
