/*
 * Base class for chat desktop screens. It holds the chat box and the other party's name, and
 * provides a coroutine that adds a line after a delay.
 */
using UnityEngine;
using System.Collections;

public class OSScreenBase : MonoBehaviour 
{
    [SerializeField]
    protected ChatBox targetChatBox;

    [SerializeField]
    protected string otherUsername;

    protected virtual void ProcessMessage(string message)
    {

    }

    protected IEnumerator AddMessageDelayed(ChatBox c, string message, float delay, string audioID)
    {
        if (!PIDebug.SkipCommandPressed())
            yield return new WaitForSeconds(delay);

        // While the chat box is hidden the message waits, so the line and its sound arrive only
        // once the window is shown.
        while (!c.gameObject.activeInHierarchy)
        {
            yield return new WaitForEndOfFrame();
        }

        c.AddMessage(message);
        AudioController.Instance.PlaySoundWithPitch(audioID, 0.95f, 1f);
    }
}
