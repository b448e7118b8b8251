/*
 * Tracks found collectible tickets in a static list and reacts when a new one is claimed.
 * CheckFindTicket ignores IDs it already has. Otherwise it records the ticket, plays a sound and a
 * delayed hand animation, saves, and unlocks achievements by count. After the animation, a player
 * who has all 24 tickets and a past playthrough is sent to the ending scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TicketInfo
{
    public int ID;
}

public class TicketManager : MonoBehaviour {

    public static TicketManager instance;

    /// <summary>
    /// The list is static, so it outlives this component. IsTicketFound scans it in order, and only
    /// CheckFindTicket keeps duplicates out.
    /// </summary>
    public static List<TicketInfo> foundTickets = new List<TicketInfo>();

    [SerializeField] private GameObject handAnim;

    /// <summary>
    /// These are the found counts at which each of the five ticket achievements unlocks; the last
    /// one matches the 24 used by AllTicketsFound.
    /// </summary>
    private readonly int[] TICKET_ACH_THRESHOLDS = new int[]{1,3,7,14,24};

    void Awake()
    {
        instance = this;
        handAnim.SetActive(false);
    }

    public bool AllTicketsFound()
    {
        return foundTickets.Count >= 24;
    }

    public bool IsTicketFound(int ID)
    {
        foreach (TicketInfo tInfo in foundTickets)
        {
            if (tInfo.ID == ID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns false with no side effects for an ID that is already found, and true after recording
    /// a new one.
    /// </summary>
    public bool CheckFindTicket(int ID)
    {
        if (IsTicketFound(ID))
        {
            return false;
        }

        TicketInfo ticketInfo = new TicketInfo();
        ticketInfo.ID = ID;
        foundTickets.Add(ticketInfo);
        TicketAnimation();

        SaveManager.SaveGame();
        CheckTicketAchievements();

        return true;
    }

    void CheckTicketAchievements()
    {
        if (ScriptDefines.STEAM_BUILD && AchievementManager.instance != null)
        {
            // The checks add up, so at 7 tickets the first three achievements are all requested
            // again.
            if (foundTickets.Count >= TICKET_ACH_THRESHOLDS[0]) AchievementManager.instance.UnlockAchievement(AchievementManager.Achievement.ACH_TICKETS_1);
            if (foundTickets.Count >= TICKET_ACH_THRESHOLDS[1]) AchievementManager.instance.UnlockAchievement(AchievementManager.Achievement.ACH_TICKETS_2);
            if (foundTickets.Count >= TICKET_ACH_THRESHOLDS[2]) AchievementManager.instance.UnlockAchievement(AchievementManager.Achievement.ACH_TICKETS_3);
            if (foundTickets.Count >= TICKET_ACH_THRESHOLDS[3]) AchievementManager.instance.UnlockAchievement(AchievementManager.Achievement.ACH_TICKETS_4);
            if (foundTickets.Count >= TICKET_ACH_THRESHOLDS[4]) AchievementManager.instance.UnlockAchievement(AchievementManager.Achievement.ACH_TICKETS_5);
        }
    }

    void TicketAnimation()
    {
        AudioController.Instance.PlaySound("ticket");
        StartCoroutine(WaitThenPlayAnim());
    }

    IEnumerator WaitThenPlayAnim()
    {
        // The hand appears 1.75 s after the sound, and the ending check runs 1 s after that.
        yield return new WaitForSeconds(1.75f);
        handAnim.SetActive(true);
        transform.FindChild("Hand/ticket_hand_left/handanim").GetComponent<Animator>().SetTrigger("ticketin");
        yield return new WaitForSeconds(1f);
        CheckGoToTrueEnding();
    }

    // Go directly from last ticket in, to true ending, given they have done a playthrough before.
    void CheckGoToTrueEnding()
    {
        if (AllTicketsFound() && SaveManager.GetNumPlaythroughs() > 0)
        {
            Application.LoadLevel("game_ENDDIALOGUE");
        }
    }

    void OnTicketAnimComplete()
    {
        handAnim.SetActive(false);
    }
}
