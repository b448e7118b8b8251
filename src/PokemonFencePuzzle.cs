/*
 * Counts trigger entries on these fence zones and, only once, reveals a hidden object along with a
 * glitch, a ticket check and an achievement.
 */
using UnityEngine;

public class PokemonFencePuzzle : MonoBehaviour {
    [SerializeField]
    GameObject missingno;

    const int ACTIVATION_TRIGGERS = 12;

    /// <summary>
    /// These are static, so the count and the completion are shared by every instance and persist
    /// across scene loads; the 13th entry by any collider completes the puzzle.
    /// </summary>
    static int numTriggersHit = 0;
    static bool puzzleCompleted = false;

    void OnTriggerEnter2D(Collider2D other)
    {
        ++numTriggersHit;
        if (numTriggersHit > ACTIVATION_TRIGGERS && !puzzleCompleted)
        {
            puzzleCompleted = true;
            TicketManager.instance.CheckFindTicket(16);
            ScreenEffects.instance.Glitch(0.2f, true);
            missingno.SetActive(true);
	    if (ScriptDefines.STEAM_BUILD && AchievementManager.instance)
                AchievementManager.instance.UnlockAchievement(AchievementManager.Achievement.ACH_SECRET_2);
        }
    }
}
