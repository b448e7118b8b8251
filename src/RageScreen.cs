/*
 * Plays a scripted rage scene from Start: screen shake and typed taunts, then an animation that
 * waits for OnFaceSmash, then flashes, smoke and a camera tilt. After that a second speaker's
 * lines play and a portal opens. OnBehead and OnBeheadEnd play gore effects, and OnFaceSmash sets
 * the flag the coroutine polls. OnPortalClick stops the scene wherever it is and runs a short
 * boot-up sequence that ends by switching to the part-three scene.
 */
using UnityEngine;
using System.Collections;

public class RageScreen : MonoBehaviour
{
    [SerializeField]
    private GameObject handsAnim;
    
    public ParticleSystem smoke1;
    public ParticleSystem smoke2;

    public GameObject hodgePodge;

    public Animation fadeScreen;

    public PuzzlePortal portal;

    /// <summary>
    /// This flag is set only by OnFaceSmash; RageSequence waits on it before continuing past the
    /// smash animation.
    /// </summary>
    private bool faceSmashed;

	// Use this for initialization
	void Start ()
    {
        ScreenEffects.instance.StartScreenShake();
        StartCoroutine(RageSequence());
	}
	
	void OnBehead()
    {
        ScreenEffects.instance.Glitch(0.2f, true);
        ScreenEffects.instance.QuickFlash();

        // Freezes the pony's animation in place by setting its Animator speed to zero.
        GameObject.Find("Pony").transform.FindChild("Anim").GetComponent<Animator>().speed = 0f;
        GameObject.Find("BloodParticles").GetComponent<ParticleSystem>().Play();

        AudioController.Instance.CrossFadeLoop("hum", 1f, 0.1f, 1f);
    }

    void OnBeheadEnd()
    {
        ScreenEffects.instance.Flash();
        Destroy(GameObject.Find("Pony"));
    }

    void OnFaceSmash()
    {
        handsAnim.SetActive(true);
        faceSmashed = true;
    }

    public void OnPortalClick()
    {
        // Ends RageSequence, and any other coroutine on this component, so the remaining dialogue
        // stops typing during the exit sequence.
        StopAllCoroutines();
        StartCoroutine(RageSequence2());
    }

    IEnumerator RageSequence()
    {
        TypedText tt = GameObject.Find("dialogue").GetComponent<TypedText>();
        tt.speed = 0.35f;
        tt.TypeMessage("YOU", "satan_voice");

        // Each typed message must finish before the next one is started, so the coroutine checks
        // tt.typing once per frame.
        while (tt.typing)
            yield return new WaitForEndOfFrame();

        tt.TypeMessage("CHEATED", "satan_voice");

        while (tt.typing)
            yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds(2f);

        tt.Clear();

        yield return new WaitForSeconds(1f);

        ScreenEffects.instance.CamShake(10f);

        GameObject.Find("RageAnim2").GetComponent<Animation>().Play();

        // The sequence blocks here until OnFaceSmash runs; if it never runs, nothing after this
        // point plays.
        while (!faceSmashed)
        {
            yield return new WaitForEndOfFrame();
        }

        Destroy(GameObject.Find("RageAnim2"));

        ScreenEffects.instance.Flash();
        hodgePodge.SetActive(true);
        
        yield return new WaitForSeconds(2f);

        ScreenEffects.instance.Flash();
        hodgePodge.SetActive(false);

        yield return new WaitForSeconds(0.3f);
        ScreenEffects.instance.Flash();

        yield return new WaitForSeconds(0.3f);
        ScreenEffects.instance.Flash();

        yield return new WaitForSeconds(0.3f);
        ScreenEffects.instance.Flash();
        
        smoke1.Play();
        smoke2.Play();

        AudioController.Instance.PlaySound("steam_burst");

        // Both cameras are tilted 10 degrees and deactivated for one second while the main camera
        // plays screen_cam_tilt, then reactivated below.
        GameObject screenCam = GameObject.Find("ScreenCamera");
        screenCam.transform.localRotation = Quaternion.Euler(0f, 0f, 10f);
        screenCam.SetActive(false);

        GameObject backCam = GameObject.Find("BackCamera");
        backCam.transform.localRotation = Quaternion.Euler(0f, 0f, 10f);
        backCam.SetActive(false);

        GameObject.Find("Main Camera").GetComponent<Animation>().Play("screen_cam_tilt");

        yield return new WaitForSeconds(1f);

        screenCam.SetActive(true);
        backCam.SetActive(true);

        smoke1.Stop();
        smoke2.Stop();

        yield return new WaitForSeconds(5f);

        ScreenEffects.instance.Glitch(0.2f, true);

        // Switches to a second dialogue box, speed and voice for the remaining lines.
        tt = GameObject.Find("soul_dialogue").GetComponent<TypedText>();
        tt.speed = 0.1f;
        tt.TypeMessage("I made it in!", "soul_voice");

        while (tt.typing)
            yield return new WaitForEndOfFrame();
        
        yield return new WaitForSeconds(1f);
      
        tt.TypeMessage("It seems HE is distracted...", "soul_voice");

        while (tt.typing)
            yield return new WaitForEndOfFrame();

        tt.TypeMessage("This is our chance.", "soul_voice");

        while (tt.typing)
            yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds(1f);
        
        tt.Clear();

        // The portal opens before the closing lines, so OnPortalClick can arrive while they are
        // still typing; its StopAllCoroutines then cuts this coroutine short.
        portal.Open();

        ScreenEffects.instance.Glitch(0.25f, true);

        yield return new WaitForSeconds(1.75f);
        
        tt.TypeMessage("That portal will take us to a CORE FILE.", "soul_voice");

        while (tt.typing)
            yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds(1.5f);

        tt.TypeMessage("Take this step with me, " + GameData.playerName, "soul_voice");

        while (tt.typing)
            yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds(1f);

        tt.TypeMessage("Take it if you want to escape.", "soul_voice");

        while (tt.typing)
            yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds(1f);
        tt.Clear();
    }

    IEnumerator RageSequence2()
    {
        ScreenEffects.instance.QuickFlash();

        // Turns off the portal's collider so it cannot be triggered again during the transition.
        portal.GetComponentInChildren<BoxCollider2D>().enabled = false;
        portal.GetComponentInChildren<Animator>().SetTrigger("corefile_clicked");
        portal.transform.FindChild("Binary").GetComponentInChildren<BinaryColumn>().ExpandToSize(90, 42, 80f);
        TypedText tt = GameObject.Find("soul_dialogue").GetComponent<TypedText>();
        tt.Clear();

        AudioController.Instance.PlaySound("bootup");

        ScreenEffects.instance.StartScreenObscure();

        yield return new WaitForSeconds(2.45f);

        ScreenEffects.instance.Flash();
        
        yield return new WaitForSeconds(0.15f);
        
        // The scene switch happens about 2.6 seconds after the click (2.45 plus 0.15).
        SaveManager.DoSceneSwitch("game_PART3");
    }
}
