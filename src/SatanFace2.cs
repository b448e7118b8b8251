/*
 * Drives a console screen where typed commands are checked in a fixed order. BACK always leaves
 * for the world map. After the second flashback one question may be asked, matched against
 * questionIDs; before it, words such as show or yes start the flashback. Start queues the greeting
 * only before the flashback has been seen, and returning from the flashback sets the flag that
 * opens the question stage.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class SatanFace2 : ConsoleScreen
{
    protected override void Start()
    {
        base.Start();
        
        if (!GameManager.progressFlags["flashback2Seen"])
        {
            messageQueue.Add(">>> YOU HAVE DONE WELL TO FIND ME MORTAL.");
            messageQueue.Add(">>> ENTER 'BACK' TO LEAVE THIS PLACE");
            messageQueue.Add(">>> OR I MAY SHOW YOU A VISION.");
        }
    }

    public override void OnFlashbackReturn()
    {
        GameManager.progressFlags["flashback2Seen"] = true;
        base.OnFlashbackReturn();
    }

    IEnumerator FlashBackSequence()
    {
        // Blocks ProcessMessage for the roughly 4.1 s before the flashback loads.
        outputDisabled = true;
        yield return new WaitForSeconds(3f);
        fadeAnim.Play("purewhite_fadein");
        yield return new WaitForSeconds(1.1f);
        ScreenSwitcher.instance.GoToFlashback();
        outputDisabled = false;
    }

    public override void ProcessMessage(string message)
    {
        if (outputDisabled)
            return;

        // Normalizes the input, so ">> Show Me" becomes "showme".
        string currentMessage = message.Replace(">> ", string.Empty).ToLower().Replace(" ", string.Empty);
        
        if (currentMessage == "back")
        {
            playingAnim = false;

            ScreenEffects.instance.Flash();
            ScreenSwitcher.instance.SwitchToScreen("WorldMap");
            messageQueue.Clear();
        }
        // Ask Question
        else if (GameManager.progressFlags["flashback2Seen"] && !GameManager.progressFlags["question2Asked"])
        {
            // Check if input matches a question
            bool answered = false;
            foreach (string s in questionIDs)
            {
                // Contains lets a question ID match anywhere in the input; only the first matching
                // ID in questionIDs is answered.
                if (currentMessage.Contains(s))
                {
                    // Each '|'-separated piece of the stored answer becomes its own console line.
                    foreach (string line in GameStrings.baphometAnswers[s].Split('|'))
                        messageQueue.Add(line);

                    GameData.savedStrings[GameData.SavedStringID.BaphometQuestion2ID] = s;
                    answered = true;
                    SaveAnswerAndCheckAchievement(s);
                    break;
                }
            }

            // Input that matches no ID leaves question2Asked unset, so the player can try again.
            if (answered)
            {
                GameManager.progressFlags["question2Asked"] = true;
            }
            else
                messageQueue.Add(">>> YOU MAY ASK ONLY ONE");
        }
        else if (GameManager.progressFlags["question2Asked"])
        {
            messageQueue.Add(">>> THAT IS ENOUGH");
            messageQueue.Add(">>> ENTER 'BACK' TO LEAVE");
        }
        else if (message.ToLower().Contains("vision") || message.ToLower().Contains("show") || message.ToLower().Contains("ok") || message.ToLower().Contains("yes"))
        {
            // This branch checks the raw lowercased message, so any input containing these
            // letters, such as "look" for ok, starts the flashback.
            messageQueue.Add(">>> A GLIMPSE...");
            StartCoroutine(FlashBackSequence());
        }
        else if (currentMessage.Replace(",", string.Empty) == SATAN_DADDY_PROMPT)
        {
            messageQueue.Add(">>> YOU HAVE SEEN TOO MUCH PERHAPS");
        }
        else
            messageQueue.Add(">>> DO NOT SPEAK IN RIDDLES.");
    }
}
