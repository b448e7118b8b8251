/*
 * Drives the guest desktop's chat with the soul character. Start restores saved progress from
 * GameManager.progressFlags. After the first conversation, the chat window shows its saved lines
 * and messageProgress skips to 2; after the second, the window is hidden. Each message the player
 * sends goes to ProcessMessage, which picks a scripted coroutine by messageProgress. The sequences
 * advance messageProgress when they finish, and logout is blocked while they run.
 */
using UnityEngine;
using System.Collections;

public class GuestOSScreen : OSScreenBase 
{
    [SerializeField]
    private GameObject walkthroughWin;

    private bool logoutEnabled = true;

	private int messageProgress = 0;

    private bool messagesRunning;

	private void Start() 
	{
        // The trailing space separates the name from each message, because messages are built by
        // plain concatenation.
        otherUsername = GameStrings.soulUserName + " ";

        if (GameManager.progressFlags["firstConversationComplete"])
        {
            // windows[2] is used as the chat window, so this index must match the window order in
            // OSShortcuts.
            OSWindow chatWindow = GetComponentInChildren<OSShortcuts>().windows[2];
            chatWindow.gameObject.SetActive(true);
            chatWindow.numNotifications = 0;

            targetChatBox.DisplaySavedLines();
            messageProgress = 2;
        }

        if (GameManager.progressFlags["secondConversationComplete"])
        {
            DisableChatWindow();
        }

        walkthroughWin.GetComponentInChildren<ChatBox>().AddMessage(GameStrings.GetString(GameStrings.GStrings.Part2Walkthrough));
        walkthroughWin.SetActive(false);
    }

    private void OnEnable()
    {
        // The GameManager.instance check keeps OnEnable from reading progress flags when no
        // GameManager instance exists yet.
        if (GameManager.instance != null && GameManager.progressFlags["secondConversationComplete"])
        {
            DisableChatWindow();
        }
    }

    private void DisableChatWindow()
    {
        OSWindow chatWindow = GetComponentInChildren<OSShortcuts>().windows[2];
        
        // A null entry at index 2 is skipped rather than deactivated.
        if (chatWindow)
            chatWindow.gameObject.SetActive(false);
    }

	private void OnButtonPress(GameObject button) 
	{
        if (button.name == "LogOutButton")
        {
            if (logoutEnabled)
                ScreenSwitcher.instance.SwitchToScreen("Login");
            else
                ScreenEffects.instance.Glitch(0.1f, true);
        }
	}
	
    protected override void ProcessMessage(string message)
    {
		// messageProgress picks the response. 0 starts the first sequence, 1 starts the second,
		// and 2 sends one closing line and moves to 3, after which messages get no answer. While a
		// sequence runs, further messages at stage 0 are ignored and messages at stage 1 get a
		// short reply.
		switch (messageProgress)
        {
            case 0:
                if (!messagesRunning)
				    StartCoroutine(MessageSequence1());
                break;
            case 1:
                if (!messagesRunning)
                    StartCoroutine(MessageSequence2());
                else
                    StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "What?", 0.1f, "soul_voice"));
                break;
            case 2:
                StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "Meet me over there.", 0.5f, "soul_voice"));
                ++messageProgress;
                break;
		}
    }

    private IEnumerator MessageSequence1()
    {
        // Logout stays blocked from the start of this sequence until the end of the second one,
        // including the stage between them.
        logoutEnabled = false;
        messagesRunning = true;

        // Each line is awaited in turn, so the delays add up: the first five lines arrive no
        // sooner than 0.5, 2.5, 4.5, 6 and 6.25 seconds after the start.
        yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "Good. It's good to see you.", 0.5f, "soul_voice"));
        yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "That Azazel guy was mad.", 2f, "soul_voice"));
        yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "'False Prophet' he said.", 2f, "soul_voice"));
        yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "Ha", 1.5f, "satan_voice"));
        yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "Ha", 0.25f, "soul_voice"));

        yield return new WaitForSeconds(0.25f);

        ScreenEffects.instance.Glitch(0.2f, true);

        targetChatBox.Clear();

        yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "Still there?", 0.5f, "soul_voice"));

        // messageProgress and messagesRunning change only after the last line, so the next player
        // message after this point starts the second sequence.
        ++messageProgress;
        messagesRunning = false;
    }

    private IEnumerator MessageSequence2()
    {
        messagesRunning = true;

        yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "You did well with that first CORE FILE, " + GameData.playerName, 0.5f, "soul_voice"));
        yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "However, we still have to deal with the other 2...", 2f, "soul_voice"));
        yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "Despite the amount of data that was corrupted, security will be increased.", 4f, "soul_voice"));
        yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "It won't be as easy for me to open another portal.", 3f, "soul_voice"));
        yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "I have an idea... Log into my user profile.", 4f, "soul_voice"));
        yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "The password is '" + GameStrings.soulProfilePassword + "'", 2f, "soul_voice"));

        // Setting this flag lets Start restore the chat at stage 2 on a later load.
        GameManager.progressFlags["firstConversationComplete"] = true;

        ++messageProgress;
        messagesRunning = false;
        logoutEnabled = true;
    }
}
