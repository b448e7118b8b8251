/*
 * A console screen that answers typed passwords and questions, checking input in priority order.
 * The word back always leaves the screen. Once the flashback has been seen, the first message
 * containing a question ID gets that stored answer, which is saved, and every later message gets a
 * fixed brush-off. Before that, baphomet starts the flashback sequence, which sets the
 * flashbackSeen flag. A few special words get scripted replies, and david with the gate opened
 * loads another level; anything else is WRONG.
 */
using UnityEngine;
using System.Collections;

public class SatanFace : ConsoleScreen
{
    /// <summary>
    /// SecretGateButton sets this value, and it chooses between the two david replies.
    /// </summary>
    public bool jerusalemOpened;

    protected override void Start()
    {
        base.Start();

        if (!GameManager.progressFlags["flashbackSeen"])
        {
            messageQueue.Add(">>> ENTER THE PASSWORD MORTAL.");
            messageQueue.Add(">>> ENTER 'BACK' TO LEAVE THIS PLACE.");
        }
    }

    IEnumerator FlashBackSequence()
    {
        // While outputDisabled is set, ProcessMessage ignores all input until the coroutine clears
        // it.
        outputDisabled = true;
        yield return new WaitForSeconds(3f);
        fadeAnim.Play("purewhite_fadein");
        yield return new WaitForSeconds(1.1f);
        AudioController.Instance.PlaySound("bells");
        ScreenSwitcher.instance.GoToFlashback();
        // The flag is set after the switch, so from then on ProcessMessage sends input to the
        // question branch.
        GameManager.progressFlags["flashbackSeen"] = true;
        outputDisabled = false;
    }

    IEnumerator SecretFlashBackSequence()
    {
        // outputDisabled is not cleared here, because the coroutine ends by loading another level.
        outputDisabled = true;
        yield return new WaitForSeconds(3f);
        fadeAnim.Play("purewhite_fadein");
        yield return new WaitForSeconds(1.1f);
        Application.LoadLevel("ASDIJOIAS001AKJS0L");
    }
    
    public override void ProcessMessage(string message)
    {
        if (outputDisabled)
            return;

        // For example, ">> Bap Homet" becomes "baphomet".
        string cleanMsg = message.Replace(">> ", string.Empty).ToLower().Replace(" ", string.Empty);

        if (cleanMsg == "back")
        {
            playingAnim = false;
            ScreenEffects.instance.Flash();
            ScreenSwitcher.instance.SwitchToScreen("Start");
            messageQueue.Clear();
            return;
        }

        if (GameManager.progressFlags["flashbackSeen"] && !GameManager.progressFlags["questionAsked"])
        {
            bool foundAnswer = false;

            // Only the first question ID found in the message counts. Its answer string is split
            // on '|' into separate console lines.
            foreach (string questionID in questionIDs)
            {
                if (cleanMsg.Contains(questionID))
                {
                    // This line contains one of the question's IDs
                    string[] splitString = GameStrings.baphometAnswers[questionID].Split('|');

                    for (int i = 0; i < splitString.Length; ++i)
                    {
                        messageQueue.Add(splitString[i]);
                    }

                    GameData.savedStrings[GameData.SavedStringID.BaphometQuestion1ID] = questionID;
                    foundAnswer = true;

                    SaveAnswerAndCheckAchievement(questionID);

                    break;
                }
            }

            if (foundAnswer)
            {
                GameManager.progressFlags["questionAsked"] = true;
            }
            else
            {
                // Unmatched input leaves questionAsked false, so the player can try again.
                messageQueue.Add(">>> YOU MAY ASK ONLY ONE");
            }

            return;
        }
        else if (GameManager.progressFlags["flashbackSeen"] && GameManager.progressFlags["questionAsked"])
        {
            messageQueue.Add(">>> THAT IS ALL FOR NOW");
            messageQueue.Add(">>> ENTER 'BACK' TO LEAVE");
        }
        else if (cleanMsg == "baphomet")
        {
            messageQueue.Add(">>> CORRECT");
            messageQueue.Add(">>> BEHOLD...");
            
            StartCoroutine(FlashBackSequence());
        }
        else if (cleanMsg.Replace(",", string.Empty) == SATAN_DADDY_PROMPT)
        {
            messageQueue.Add(">>> HE EXISTS");
            messageQueue.Add(">>> BUT I AM NOT HE");
        }
        else if (cleanMsg.Replace(",", string.Empty) == "david")
        {
            if (jerusalemOpened)
            {
                messageQueue.Add(">>> I HAVE SHOWN YOU YOUR PAST");
                messageQueue.Add(">>> BUT *YOU*");
                messageQueue.Add(">>> *YOUR* FUTURE...");

                StartCoroutine(SecretFlashBackSequence());
            }
            else
            {
                messageQueue.Add(">>> IN DEATH YOU STILL SEEK JERUSALEM?");
                messageQueue.Add(">>> YOU HAVE CHOSEN THE WRONG GATE");
            }
        }
        else if (cleanMsg == "password" || cleanMsg == "wrong")
        {
            messageQueue.Add(">>> YOU THINK YOU'RE CLEVER?");
            messageQueue.Add(">>> WRONG");
        }
        else
        {
            messageQueue.Add(">>> WRONG");

            // Random.Range(0, 5) returns 0 to 4, so "YOU ARE WRONG" has a 1-in-5 chance. Otherwise
            // the hint has a 1-in-4 chance, about 1 in 5 overall.
            if (Random.Range(0, 5) == 0)
            {
                messageQueue.Add(">>> YOU ARE WRONG");
            }
            else if (Random.Range(0, 4) == 0)
            {
                messageQueue.Add(">>> ENTER 'BACK' TO LEAVE, FOOL");
            }
        }
    }
}
