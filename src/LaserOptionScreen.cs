/*
 * Plays the timed sequences of a laser option screen. OnLasersEnabled stops the screen shake and
 * then waits half a second. It then cross-fades to the hum loop, flashes, and swaps the still pony
 * and option for the live pony and instructions, destroying the invisible-portal object.
 * OnExitScreen flashes back to the Start screen and tells the part-two game manager to begin its
 * unlocked-lasers sequence.
 */
using UnityEngine;
using System.Collections;

public class LaserOptionScreen : MonoBehaviour
{
    public GameObject ponyLive;
    public GameObject ponyStill;
    public GameObject option;
    public GameObject instructional;
    public GameObject instructional2;

    public GameObject deathParticles;

    public static LaserOptionScreen instance;

    void Awake()
    {
        instance = this;
        // Resets the destructible counter each time this screen object wakes.
        ChapelDestructible.ResetDestructibleCount();
    }

    public void OnLasersEnabled()
    {
        ScreenEffects.instance.EndScreenShake();
        StartCoroutine(LasersEnabledSequence());
    }

    public void OnExitScreen()
    {
        StartCoroutine(ExitScreenSequence());
    }

    IEnumerator ExitScreenSequence()
    {
        yield return new WaitForSeconds(0.25f);
        ScreenEffects.instance.Flash();
        ScreenSwitcher.instance.SwitchToScreen("Start");
        ScreenEffects.instance.EndScreenShake();

        // The cast requires the active GameManager to be a GMPart2; if it is not, it throws
        // InvalidCastException.
        GMPart2 gm2 = (GMPart2)GameManager.instance;
        gm2.UnlockedLasersStartSequence();
    }

    IEnumerator LasersEnabledSequence()
    {
        yield return new WaitForSeconds(0.5f);
        AudioController.Instance.CrossFadeLoop("hum", 1f, 0.5f, 1f);
        ScreenEffects.instance.Flash();

        yield return new WaitForSeconds(0.05f);

        ponyStill.SetActive(false);
        ponyLive.SetActive(true);

        option.SetActive(false);
        instructional.SetActive(true);
        instructional2.SetActive(true);

        Destroy(InvisiblePortals.instance.gameObject);
    }
}
