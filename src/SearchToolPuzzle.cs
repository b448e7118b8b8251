/*
 * A simulated file search whose result list is rebuilt on a timer from one of two fixed lists,
 * with some names replaced by random binary strings. One slider sets how often the list is rebuilt
 * and the other sets how many entries are garbled. Menu toggles choose which list is used and
 * whether it reads in reverse. Update rebuilds the list on each interval, reads the toggles and
 * redraws every frame. It sets solved once the security list, reverse order and an accuracy above
 * 0.5 are all chosen.
 */
using UnityEngine;
using System.Collections.Generic;

public class SearchToolPuzzle : MonoBehaviour
{
    [SerializeField]
    private GameObjectList searchResults;

    [SerializeField]
    private BaseSlider speedSlider;

    [SerializeField]
    private BaseSlider accuracySlider;

    [SerializeField]
    private MenuGeneric.MenuItem securityToggleOption;

    [SerializeField]
    private MenuGeneric.MenuItem leastToGreatestOption;

    private const int GARBLED_STRING_LENGTH = 18;
    private List<string> garbledList = new List<string>();
    private List<string> corruptionOrderedList = new List<string>
    {
        "ImpUnity3... - 99%",
        "HELP.txt - 98%",
        "I.exe - 98%",
        "C.exe - 98%",
        "E.exe - 98%",
        "PonyG.exe - 98%",
        "K.exe - 98%",
        "T.exe - 98%",
        "PonyGala... - 98%",
        "azazel_cur...- 98%",
        "PonyIsland.exe - 30%",
        "walkthrough.txt - 13%",
        "S_of_sAtan.exe - 11%",
        "abeeper - 1132%",
        "Search_Prog... - 4%"
    };
    private List<string> securityOrderedList = new List<string>
    {
        "C.exe - 99%",
        "HELP.txt - 99%",
        "T.exe - 98%",
        "E.exe - 97%",
        "ImpUnity3... - 96%",
        "azazel_curs... - 95%",
        "K.exe - 95%",
        "S_of_sAtan.exe - 95%",
        "PonyG.exe - 94%",
        "walkthrough.txt - 93%",
        "Search_Prog... - 88%",
        "I.exe - 81%",
        "PonyGalaxy.exe - 81%",
        "T.exe - 80%",
        "PonyIsland.exe - 1%"
    };
    private float refreshInterval;
    private float searchAccuracy;
    private bool searchSecurity;
    private bool leastToGreatest;

    private float timer = 0;
    private const float MAX_REFRESH_TIME = 0.5f;

    public bool solved = false;

    private void Start()
    {
        searchResults.SpawnListObjects();
        // Garbling before the first display fills garbledList, which starts empty.
        GarbleList();
        DisplayResults();
    }

    private void DisplayResults()
    {
        int i = 0;

        foreach (PITextMesh ptm in searchResults.GetEntryComponents<PITextMesh>())
        {
            i++;

            // i is increased before indexing, so forward order reads index i - 1. With 15 entries
            // and reversed order, the indices run from 14 down to 15 minus the entry count.
            ptm.Text = leastToGreatest ? garbledList[garbledList.Count - i] : garbledList[i - 1];

            // Only an entry matching this exact text, which appears in securityOrderedList, is
            // highlighted; if that entry is garbled, it shows in white.
            if (ptm.Text == "PonyIsland.exe - 1%")
            {
                ptm.PColor = MaterialHandler.instance.continueBlock;
            }
            else
            {
                ptm.PColor = Color.white;
            }
        }
    }

    private void GarbleList()
    {
        // A change to the security toggle reaches the list only at the next rebuild, because
        // Update reads it after calling GarbleList. The order toggle takes effect in the same
        // frame's display.
        var searchList = searchSecurity ? securityOrderedList : corruptionOrderedList;
        garbledList = new List<string>(searchList);

        for (int i = 0; i < garbledList.Count; ++i)
        {
            // Each entry is replaced with a probability of 1 in garbleOdds. With slider 0.35,
            // garbleOdds is 3, so about a third of the names garble. When garbleOdds is 0 or 1,
            // Random.Range returns 0, so every entry garbles.
            int garbleOdds = (int)(10f * accuracySlider.sliderAmount);

            if (Random.Range(0, garbleOdds) == 0)
            {
                string newName = string.Empty;
                for (int j = 0; j < GARBLED_STRING_LENGTH; ++j)
                {
                    newName += Random.Range(0, 2) == 0 ? "0" : "1";
                }
                garbledList[i] = newName;
            }
        }
    }

    private void Update()
    {
        if (PauseMenu.paused)
            return;

        // A slider value of 0 gives a 0.5-second interval, and 1 gives zero, which rebuilds every
        // frame. For example, 0.6 gives 0.5 - 0.3 = 0.2 seconds.
        refreshInterval = MAX_REFRESH_TIME - speedSlider.sliderAmount * MAX_REFRESH_TIME;

        timer += Time.deltaTime;

        if (timer > refreshInterval)
        {
            timer = 0;
            GarbleList();
        }

        searchSecurity = securityToggleOption.optionOn;
        leastToGreatest = leastToGreatestOption.optionOn;

        DisplayResults();

        // correct answer
        if (searchSecurity && leastToGreatest && accuracySlider.sliderAmount > 0.5f)
        {
            // Nothing in this class clears solved, so it stays true once reached.
            solved = true;
        }
    }
}
