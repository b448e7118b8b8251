/*
 * Watches a TextMesh and turns each growth of its text into one step of breaking. On each unpaused
 * frame, Update compares the mesh text with a cached copy. If the text got longer it calls
 * ProgressBreaking, and the cache is then refreshed whether the text grew or shrank.
 * ProgressBreaking counts steps, shakes the screen and plays a sound on odd steps, and tilts the
 * object through a fixed series of angles. At step eleven it drops the object under physics and
 * notifies its parents.
 */
using UnityEngine;

public class CorruptedField : MonoBehaviour 
{
    [SerializeField]
    private TextMesh targetTextMesh;

	protected string currentText;
    private int progress;

    private void Start()
    {
        // Caching the starting text keeps the first frame's comparison from counting the initial
        // contents as growth.
        currentText = targetTextMesh.text;
    }

    private void Update()
    {
        if (PauseMenu.paused)
            return;

        if (targetTextMesh.text != currentText)
        {
            // Only a length increase counts, and several characters added in one frame still make
            // a single step. A deletion or an equal-length change only refreshes the cache.
            if (currentText.Length < targetTextMesh.text.Length)
                ProgressBreaking();

            currentText = targetTextMesh.text;
        }
    }

    private void ProgressBreaking()
    {
        progress++;

        // Steps 1, 3, 5, 7, 9 and 11 get the shake and sound; even steps only tilt.
        if (progress > 0 && progress%2 == 1)
        {
            ScreenEffects.instance.ScreenShake(0.1f);

            AudioController.Instance.PlaySound("negate1");
        }

        switch (progress)
        {
            case 1:
                transform.localRotation = Quaternion.Euler(0f, 0f, 1f);
                break;
            case 2:
                transform.localRotation = Quaternion.Euler(0f, 0f, -1.5f);
                break;
            case 3:
                transform.localRotation = Quaternion.Euler(0f, 0f, 1.5f);
                break;
            case 4:
                transform.localRotation = Quaternion.Euler(0f, 0f, -1.75f);
                break;
            case 5:
                transform.localRotation = Quaternion.Euler(0f, 0f, 2f);
                break;
            case 6:
                transform.localRotation = Quaternion.Euler(0f, 0f, -3f);
                break;
            case 7:
                transform.localRotation = Quaternion.Euler(0f, 0f, -2.1f);
                break;
            case 8:
                transform.localRotation = Quaternion.Euler(0f, 0f, 2.5f);
                break;
            case 9:
                transform.localRotation = Quaternion.Euler(0f, 0f, 3f);
                break;
            case 10:
                transform.localRotation = Quaternion.Euler(0f, 0f, -4f);
                break;
            case 11:
                // At step eleven, turning kinematic off hands the body to Rigidbody2D physics, and
                // the collider and TextMeshField are switched off. Steps past eleven match no case
                // and get only the odd-step shake and sound.
                GetComponent<Rigidbody2D>().isKinematic = false;
                GetComponent<BoxCollider2D>().enabled = false;
                GetComponent<TextMeshField>().enabled = false;

                SendMessageUpwards("CorruptedFieldBroken");
                break;
        }
    }
}
