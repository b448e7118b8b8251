/*
 * Drives the experience-bar puzzle through two coroutines. Sequence1 plays after a level: it adds
 * one to the EXP number shown in expText and refills the bar to 1%, and the displayed text is the
 * only counter. Sequence2 plays when the puzzle is solved, or straight from Sequence1 when the
 * text reaches 100; it sets the wingsUnlocked flag and shows LEVEL 2. Pressing the bar opens the
 * portal.
 */
using UnityEngine;
using System.Collections;
using DesignTools;

public class LevelUpPuzzle : MonoBehaviour
{
    [SerializeField] GameObject puzzle;
    [SerializeField] LoadBar expBar;
    [SerializeField] ParticleSystem particles;
    [SerializeField] PITextMesh levelText;
    [SerializeField] PITextMesh expText;
    [SerializeField] PITextMesh rewardText;
    [SerializeField] PuzzlePortal portal;

    public void OnExpLevelComplete()
    {
        StartCoroutine(Sequence1());
    }

    public void OnExpPuzzleComplete()
    {
        gameObject.SetActive(true);
        StartCoroutine(Sequence2());
    }

    IEnumerator Sequence1()
    {
        AudioController.Instance.CrossFadeLoop("hum", 1f, 0.5f, 1f);
        WorldMapController.instance.SetMapNodesEnabled(false);
        puzzle.SetActive(false);
        
        yield return new WaitForSeconds(0.5f);

        puzzle.SetActive(true);
        expBar.ClearBar();
        
        yield return new WaitForSeconds(2f);

        AudioController.Instance.PlaySound("var_up");
        int exp = 0;
        // Unparsable text leaves exp at 0, so it is handled like the first level.
        int.TryParse(expText.Text, out exp);
        expText.Text = (exp + 1).ToString();
        
        particles.Play();
        expBar.ShowPercent(0.01f);

        yield return new WaitForSeconds(2f);
        // Only the first increment, where the shown value goes from 0 to 1, plays the explanatory
        // dialogue.
        if (exp < 1)
            yield return StartCoroutine(DialogueSequencer.instance.DoSequence("ExpPuzzleSequence1"));

        // The bar's collider is switched on here and switched off again in Sequence2.
        expBar.GetComponent<BoxCollider2D>().enabled = true;
        WorldMapController.instance.SetMapNodesEnabled(true);
        AudioController.Instance.CrossFadeLoop("adventure", 1f, 0.5f, 1f);
        // A value of 99 before this increment means the text now reads 100 by levelling alone, so
        // Sequence2 runs with the bonus dialogue.
        if (exp == 99)
            StartCoroutine(Sequence2(true));
    }

    IEnumerator Sequence2(bool didntCheat = false)
    {
        GameManager.progressFlags["wingsUnlocked"] = true;
        AudioController.Instance.CrossFadeLoop("hum", 1f, 0.5f, 1f);
        puzzle.SetActive(true);
        expBar.GetComponent<BoxCollider2D>().enabled = false;
        // Destroy on a component removes only the PuzzlePortal component, not its GameObject.
        Destroy(portal);
        WorldMapController.instance.SetMapNodesEnabled(false);
        yield return new WaitForSeconds(1f);
        ScreenEffects.instance.Glitch(0.2f, true);
	if (ScriptDefines.STEAM_BUILD && AchievementManager.instance)
            AchievementManager.instance.UnlockAchievement(AchievementManager.Achievement.ACH_PROGRESS_4);
        levelText.Text = "LEVEL 2";
        expBar.ShowPercent(1f);
        expText.Text = "100";
        expText.GetComponent<Renderer>().enabled = false;
        rewardText.Text = "YOU UNLOCKED:";
        rewardText.GetComponent<RainbowText>().enabled = true;
        yield return new WaitForSeconds(1f);
        // The following steps wait for this dialogue to finish before the map nodes are
        // re-enabled.
        yield return StartCoroutine(DialogueSequencer.instance.DoSequence(didntCheat ? "ExpPuzzleSequenceBonus" : "ExpPuzzleSequence2"));

        WorldMapController.instance.SetMapNodesEnabled(true);
        yield return new WaitForSeconds(0.5f);
        ScreenEffects.instance.Flash();
        puzzle.SetActive(false);
        AudioController.Instance.CrossFadeLoop("adventure", 1f, 0.5f, 1f);
    }

    void OnButtonPress(GameObject button)
    {
        if (button == expBar.gameObject)
        {
            ScreenEffects.instance.Glitch(0.3f, true);
            portal.Open();
        }
    }
}
