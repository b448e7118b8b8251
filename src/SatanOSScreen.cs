/*
 * A desktop screen whose chat answers only at certain message counts and whose one shortcut starts
 * a scene change. Pressing the shortcut disables its collider, plays a sound and scales up the
 * window. The scene then switches after five seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SatanOSScreen : OSScreenBase 
{
    private int messageProgress = 0;

    private void OnButtonPress(GameObject button)
    {
        if (button.name == "Shortcut_Pony_Island")
        {
            button.GetComponent<BoxCollider2D>().enabled = false;
            AudioController.Instance.PlaySound("bootup");

            GameObject.Find("Window_Pony_Island").GetComponent<LerpScale>().ScaleTo(new Vector2(4f, 4f));

            StartCoroutine(StartGameSequence());
        }
    }

    private IEnumerator StartGameSequence()
    {
        yield return new WaitForSeconds(5f);

        SaveManager.DoSceneSwitch("game_PART5");
    }

    protected override void ProcessMessage(string message)
    {
        // The counter goes up before the switch, so the first message makes it 1 and gets no
        // reply. Replies come on the 2nd, 5th, 8th and 15th messages; every other count, including
        // every count after 15, gets nothing.
        ++messageProgress;

        switch (messageProgress)
        {
            case 2:
                StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "Shut up.", 1f, "satan_voice"));
                break;
            case 5:
                StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "Just click it. Shut up.", 1f, "satan_voice"));
                break;
            case 8:
                StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "I took your playtesting seriously. The game is better now.", 1f, "satan_voice"));
                break;
            case 15:
                StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "OK just click it. I'm going to stop responding until you do.", 1f, "satan_voice"));
                break;
        }
    }
}
