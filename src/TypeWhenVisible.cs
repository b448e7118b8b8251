/*
 * Starts typing a set message once the renderer has stayed visible for visibleWaitTime seconds
 * without a break, then disables itself so it fires once. It can also clear the text after a delay
 * and send a message up the hierarchy.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof (TypedText))]
public class TypeWhenVisible : MonoBehaviour {
    [SerializeField] private string typedMessage, typingSoundID;

    [SerializeField] private float visibleWaitTime = 0.5f;

    private float startTimer;

    [SerializeField] private bool clearTextAfter;

    [SerializeField] private float seconds;

    [SerializeField] private string sendMessageUpWhenVisible;

    void Update()
    {
        if (PauseMenu.paused) return;

        if (GetComponent<Renderer>().isVisible)
        {
            startTimer += Time.deltaTime;
            if (startTimer > visibleWaitTime)
            {
                StartTyping();
            }
        }
        else
        {
            // Any frame off-screen resets the count, so a brief glimpse never starts typing.
            startTimer = 0;
        }
    }

    void StartTyping()
    {
        GetComponent<TypedText>().TypeMessage(typedMessage, typingSoundID);
        // Disabling stops Update but not the coroutine started next, so the clear still runs.
        enabled = false;
        if (clearTextAfter) StartCoroutine(ClearTextAfter(seconds));
        if (!string.IsNullOrEmpty(sendMessageUpWhenVisible)) gameObject.SendMessageUpwards(sendMessageUpWhenVisible, this);
    }


    IEnumerator ClearTextAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        GetComponent<TypedText>().Clear();
    }
}
