/*
 * Handles presses on two desktop shortcuts. Each press glitches the screen and toggles one
 * animated sprite on or off. After any press, ticket 15 is checked if both sprites are disabled
 * and sitting on frame zero.
 */
using UnityEngine;

public class CorruptedOSScreen : MonoBehaviour 
{
    [SerializeField]
    private GameObject glitchedSprite1;

    [SerializeField]
    private GameObject glitchedSprite2;
	
    private void OnButtonPress(GameObject button)
    {
        AnimatingEffectSprite aes1 = glitchedSprite1.GetComponent<AnimatingEffectSprite>();
        AnimatingEffectSprite aes2 = glitchedSprite2.GetComponent<AnimatingEffectSprite>();

        switch (button.name)
        {
            case "Shortcut_Sprite1":
                ScreenEffects.instance.Glitch(0.1f, true);
                aes1.enabled = !aes1.enabled;
                break;
            case "Shortcut_Sprite2":
                ScreenEffects.instance.Glitch(0.1f, true);
                aes2.enabled = !aes2.enabled;
                break;
        }

        // This check runs on every press, including presses of other buttons, so it passes as soon
        // as both animations are off at their first frame.
        if (aes1.enabled == false && aes1.frameIndex == 0 && aes2.enabled == false && aes2.frameIndex == 0)
            TicketManager.instance.CheckFindTicket(15);
    }
}
