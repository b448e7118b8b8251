/*
 * A coroutine that plays out a message as if the daemon cursor typed it on a virtual keyboard. For
 * each character it sends the cursor toward the matching key and waits until it arrives or half a
 * second passes. It then appends the character to the output text and hides the cursor for a tenth
 * of a second.
 */
using UnityEngine;
using System.Collections;


[RequireComponent(typeof(DaemonCursor))]
public class DaemonCursorType : MonoBehaviour 
{
    [SerializeField]
    private VirtualKeyboard keyboard;

    [SerializeField]
    private TextMesh outputText;
	
	public IEnumerator DoTypeMessage(string message)
    {
        // Clearing the output and refreshing its RedBlueEffect first makes the effect match the
        // empty text before typing starts.
        outputText.text = string.Empty;
        outputText.GetComponent<RedBlueEffect>().UpdateEffect();

        DaemonCursor cursor = GetComponent<DaemonCursor>();

        for (int i = 0; i < message.Length; ++i)
        {
            string letter = message[i].ToString();

            GameObject key = keyboard.GetKeyWithName(letter);
            // A character with no matching key is still typed, just without a cursor move or wait.
            if (key)
            {
                cursor.GoToPosition(key.transform.position);

                float timeOutTimer = 0f;
                const float timeOut = 0.5f;
                // The timeout caps each key's wait at about 0.5 seconds, so a cursor that never
                // gets within GOAL_REACHED_DIST cannot stall the message.
                while(Vector2.Distance(transform.position, cursor.intendedPosition) >= DaemonCursor.GOAL_REACHED_DIST && timeOutTimer < timeOut)
                {
                    timeOutTimer += Time.deltaTime;
                    yield return new WaitForEndOfFrame();
                }
            }

            outputText.text += letter;
            outputText.GetComponent<RedBlueEffect>().UpdateEffect();

            message.Remove(0, 1);

            AudioController.Instance.PlaySound("azazel_type");
            ScreenEffects.instance.ScreenShake(0.1f);

            GetComponent<SpriteRenderer>().enabled = false;
            GetComponent<RedBlueEffect>().Hide();
            yield return new WaitForSeconds(0.1f);
            GetComponent<SpriteRenderer>().enabled = true;
            GetComponent<RedBlueEffect>().Show();
        }
    }
}
