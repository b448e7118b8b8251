/*
 * Plays a short timed sequence of pointing and glitches, then removes its object, but only while
 * the first conversation is not yet complete; otherwise the object is destroyed at start. The
 * pointleft trigger fires three times, each followed 0.35 seconds later by a glitch. The sequence
 * ends with a flash about 3.55 seconds in.
 */
using UnityEngine;
using System.Collections;

public class SecretHopelessSoul : MonoBehaviour 
{
    // Use this for initialization
    private void Start() 
    {
        if (!GameManager.progressFlags["firstConversationComplete"])
            StartCoroutine(DoSecretSequence());
        else
            Destroy(gameObject);
    }

    private IEnumerator DoSecretSequence()
    {
        Animator anim = GetComponentInChildren<Animator>();

        yield return new WaitForSeconds(1f);
        anim.SetTrigger("pointleft");
        yield return new WaitForSeconds(0.35f);
        ScreenEffects.instance.Glitch(0.25f, true);
        yield return new WaitForSeconds(0.75f);
        anim.SetTrigger("pointleft");
        yield return new WaitForSeconds(0.35f);
        ScreenEffects.instance.Glitch(0.25f, true);

        yield return new WaitForSeconds(0.25f);
        anim.SetTrigger("pointleft");
        yield return new WaitForSeconds(0.35f);
        ScreenEffects.instance.Glitch(0.25f, true);

        yield return new WaitForSeconds(0.5f);

        ScreenEffects.instance.Flash();

        Destroy(gameObject);
    }
}
