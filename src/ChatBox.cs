using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The chat window of a fake desktop. Shows the last lines of its messages, wrapped to the window.
/// On Enter the player's line in its field is posted under userName, kept in
/// GameData.PlayerInput, and handed up to the screen's ProcessMessage (and to the first desktop's
/// OSScreen with this box); an empty line is dropped.
/// A box with saveLines keeps its messages, so a later chat can show them with DisplaySavedLines.
/// </summary>
public class ChatBox : MonoBehaviour
{
	private static readonly List<string> savedLines = new List<string>();

	[HideInInspector]
	public List<string> messages = new List<string>();

	public TextMeshField field;

	[SerializeField]
	private TextMesh display;
	[SerializeField]
	private int maxLines = 8;
	[SerializeField]
	private int lineLength = 40;
	[SerializeField]
	private string userName = ">> ";
	[SerializeField]
	private bool saveLines;

	void Awake()
	{
		if (display == null) display = GetComponent<TextMesh>();
	}

	void Update()
	{
		if (PauseMenu.paused || field == null || !field.hasFocus || !Input.GetKeyDown(KeyCode.Return)) return;

		string typed = field.GetText();
		field.Reset();
		if (typed.Trim().Length == 0) return;

		GameData.PlayerInput.Add(typed);
		string line = userName + typed;
		AddMessage(line);
		SendMessageUpwards("ProcessMessage", line, SendMessageOptions.DontRequireReceiver);
		if (OSScreen.instance != null) OSScreen.instance.ProcessMessage(gameObject, line);
	}

	public void AddMessage(string message)
	{
		messages.Add(message);
		DisplayMessages();
	}

	public void Clear()
	{
		messages.Clear();
		DisplayMessages();
	}

	/// <summary>
	/// Shows the messages kept by the box that saves lines.
	/// </summary>
	public void DisplaySavedLines()
	{
		messages = new List<string>(savedLines);
		DisplayMessages();
	}

	/// <summary>
	/// Redraws the last maxLines lines of the messages; called after changing messages directly.
	/// </summary>
	public void DisplayMessages()
	{
		if (saveLines)
		{
			savedLines.Clear();
			savedLines.AddRange(messages);
		}
		List<string> lines = new List<string>();
		foreach (string message in messages)
		{
			foreach (string part in message.Split('\n'))
			{
				Wrap(part, lines);
			}
		}
		int first = Mathf.Max(0, lines.Count - maxLines);
		display.text = string.Join("\n", lines.GetRange(first, lines.Count - first).ToArray());
		RedBlueEffect effect = display.GetComponent<RedBlueEffect>();
		if (effect != null) effect.UpdateEffect();
	}

	/// <summary>
	/// Breaks a line between words so no piece is longer than lineLength, unless one word is.
	/// </summary>
	private void Wrap(string text, List<string> lines)
	{
		string current = string.Empty;
		foreach (string word in text.Split(' '))
		{
			if (current.Length > 0 && current.Length + 1 + word.Length > lineLength)
			{
				lines.Add(current);
				current = word;
			}
			else
			{
				current = current.Length > 0 ? current + " " + word : word;
			}
		}
		lines.Add(current);
	}
}
