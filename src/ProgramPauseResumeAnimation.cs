/*
 * Switches an AnimatingEffectSprite on when the program pauses and off when it resumes, or the
 * other way round when animateOnPause is false, through static CodeProgram events.
 */
using UnityEngine;

[RequireComponent(typeof(AnimatingEffectSprite))]
public class ProgramPauseResumeAnimation : MonoBehaviour
{
    public bool animateOnPause = true;

    void Start()
    {
        //pointer was paused - toggle appearance
        CodeProgram.OnProgramPause += OnPuzzlePause;
        CodeProgram.OnProgramResume += OnPuzzleResume;
    }

    void OnDestroy()
    {
        // Static events outlive this object, so its handlers are removed when it is destroyed.
        CodeProgram.OnProgramPause -= OnPuzzlePause;
        CodeProgram.OnProgramResume -= OnPuzzleResume;
    }

    void OnPuzzlePause()
    {
        if(animateOnPause) GetComponent<AnimatingEffectSprite>().StartAnimating();
        else GetComponent<AnimatingEffectSprite>().StopAnimating();
    }

    void OnPuzzleResume()
    {
        if(!animateOnPause) GetComponent<AnimatingEffectSprite>().StartAnimating();
        else GetComponent<AnimatingEffectSprite>().StopAnimating();
    }
}
