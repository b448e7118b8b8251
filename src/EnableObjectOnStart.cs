/*
 * Shows or hides a target object, or this object when no target is set, according to a game
 * condition checked at a chosen lifecycle point. The condition is either a named progress flag in
 * GameManager or whether TicketManager has found the ticket whose ID is parsed from the same
 * string field. enableWhenTrue picks whether the object follows the condition or its inverse.
 */
using UnityEngine;

public class EnableObjectOnStart : MonoBehaviour {
    // Class to enable and disable objects on start.

    [SerializeField] private GameObject objectToEnable;
    [SerializeField] private EnableTime enableTime;
    [SerializeField] private FlagType flagType;
    [SerializeField] private string flagValue;

    [SerializeField] private bool enableWhenTrue;


    public enum EnableTime
    {
        OnAwake,
        OnEnable,
        OnStart,
    }

    // The conditions required for an object to be enabled.
    public enum FlagType
    {
        ProgressFlag,
        TicketCollected
    }

    void Awake()
    {
        if (enableTime == EnableTime.OnAwake)
        {
            SetEnabled();
        }
    }

    void Start()
    {
        if (enableTime == EnableTime.OnStart)
        {
            SetEnabled();
        }
    }

    void OnEnable()
    {
        if (enableTime == EnableTime.OnEnable)
        {
            SetEnabled();
        }
    }

    /// <summary>
    /// This is public, so other code can call it at any time to re-apply the condition.
    /// </summary>
    public void SetEnabled()
    {
        bool flagActive = false;
        switch (flagType)
        {
            // For checking progress flag.
            case FlagType.ProgressFlag:
                // A missing key counts as false, so a flag that was never set acts the same as a
                // cleared one.
                flagActive = GameManager.progressFlags.ContainsKey(flagValue) && GameManager.progressFlags[flagValue];
                break;

            case FlagType.TicketCollected:
                int result;
                // When flagValue is not an integer, TryParse leaves result at 0, so the check then
                // asks about ticket 0.
                int.TryParse(flagValue, out result);
                flagActive = TicketManager.instance.IsTicketFound(result);
                break;
        }

        // Use to control image show/hide behaviours.
        if (enableWhenTrue)
        {
            if (objectToEnable == null)
            {
                // With no target, hiding itself also stops this component; under OnEnable timing
                // the check runs again each time the object is re-enabled.
                gameObject.SetActive(flagActive);
                
            }
            else
            {
                objectToEnable.SetActive(flagActive);
            }
        }
        // Use to control image show/hide behaviours
        else
        {
            if (objectToEnable == null)
            {
                gameObject.SetActive(!flagActive);
            }
            else
            {
                objectToEnable.SetActive(!flagActive);
            }
        }
        
    }
}
