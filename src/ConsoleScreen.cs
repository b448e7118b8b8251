using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A text console. Prints the lines of messageQueue one after another, letter by letter, on its
/// text, and on Enter hands the line typed in its field (after ">> ", also when empty) to
/// ProcessMessage.
/// </summary>
public class ConsoleScreen : MonoBehaviour
{
	/// <summary>
	/// The question after the demon's master, as the consoles compare it: lower case, with no
	/// spaces or commas.
	/// </summary>
	protected const string SATAN_DADDY_PROMPT = "areyousatan";

	private const string USER_PREFIX = ">> ";
	private const string ASKED_PREFSID = "BAPHOMET_QUESTIONS";

	[SerializeField]
	private TextMesh outputText;
	[SerializeField]
	private TextMeshField inputField;
	[SerializeField]
	protected Animation fadeAnim;
	[SerializeField]
	private int maxLines = 12;
	[SerializeField]
	private float letterTime = 0.02f;

	/// <summary>
	/// The keys of GameStrings.baphometAnswers, in the order a line is searched for them.
	/// </summary>
	protected string[] questionIDs = new string[] { "who", "why", "where", "escape", "name" };

	/// <summary>
	/// Lines waiting to be printed, first in first out.
	/// </summary>
	protected List<string> messageQueue = new List<string>();

	/// <summary>
	/// Set by a console while it ignores typed lines.
	/// </summary>
	protected bool outputDisabled;

	/// <summary>
	/// Set while a line is printed; the next waits for it. Leaving the screen stops the printing
	/// with it, so a console that leaves clears this.
	/// </summary>
	protected bool playingAnim;

	private List<string> lines = new List<string>();

	protected virtual void Start()
	{
		ShowLines();
	}

	void Update()
	{
		if (PauseMenu.paused)
			return;

		if (inputField.hasFocus && Input.GetKeyDown(KeyCode.Return))
		{
			string message = USER_PREFIX + inputField.GetText();
			inputField.Reset();
			lines.Add(message);
			ShowLines();
			ProcessMessage(message);
		}

		if (!playingAnim && messageQueue.Count > 0)
		{
			string line = messageQueue[0];
			messageQueue.RemoveAt(0);
			StartCoroutine(PrintLine(line));
		}
	}

	IEnumerator PrintLine(string line)
	{
		playingAnim = true;
		lines.Add(string.Empty);
		int index = lines.Count - 1;

		for (int i = 1; i <= line.Length && playingAnim; i++)
		{
			lines[index] = line.Substring(0, i);
			ShowLines();
			yield return new WaitForSeconds(letterTime);
		}

		lines[index] = line;
		ShowLines();
		playingAnim = false;
	}

	void ShowLines()
	{
		int first = Mathf.Max(0, lines.Count - maxLines);
		outputText.text = string.Join("\n", lines.GetRange(first, lines.Count - first).ToArray());
	}

	public virtual void ProcessMessage(string message)
	{
	}

	/// <summary>
	/// Back from a vision: the white fades out.
	/// </summary>
	public virtual void OnFlashbackReturn()
	{
		fadeAnim.Play("purewhite_fadeout");
	}

	/// <summary>
	/// Keeps the asked question in the prefs, across playthroughs; once every question has been
	/// asked, the store's achievement is unlocked.
	/// </summary>
	protected void SaveAnswerAndCheckAchievement(string questionID)
	{
		List<string> asked = new List<string>(PlayerPrefs.GetString(ASKED_PREFSID).Split(','));
		if (!asked.Contains(questionID))
		{
			asked.Add(questionID);
		}
		PlayerPrefs.SetString(ASKED_PREFSID, string.Join(",", asked.ToArray()).TrimStart(','));
		PlayerPrefs.Save();

		if (ScriptDefines.STEAM_BUILD && AchievementManager.instance && System.Array.TrueForAll(questionIDs, asked.Contains))
		{
			AchievementManager.instance.UnlockAchievement(AchievementManager.Achievement.ACH_SECRET_4);
		}
	}
}
