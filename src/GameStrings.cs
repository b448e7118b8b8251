using System.Collections.Generic;

/// <summary>
/// The game's longer texts and its fixed answers: the walkthrough windows, the passwords of the
/// desktop profiles, the soul's chat name and the console's answers (lines split by '|').
/// </summary>
public static class GameStrings
{
	public enum GStrings
	{
		Part1Walkthrough,
		Part2Walkthrough
	}

	/// <summary>
	/// The same name the soul writes under in the first desktop's chat.
	/// </summary>
	public const string soulUserName = "<h0peles$0uL>";

	public const string soulProfilePassword = "lantern";

	/// <summary>
	/// Lower case: the satan profile's field is compared lower-cased.
	/// </summary>
	public const string satanProfilePassword = "cinder";

	public const string corruptedProfilePassword = "hollow";

	/// <summary>
	/// The console's answer to each question ID found in the player's line.
	/// </summary>
	public static readonly Dictionary<string, string> baphometAnswers = new Dictionary<string, string>
	{
		{ "who", ">>> I AM THE KEEPER OF THIS GATE|>>> NOTHING MORE" },
		{ "why", ">>> YOU WERE WEIGHED|>>> AND FOUND WANTING" },
		{ "where", ">>> INSIDE THE MACHINE|>>> AND THE MACHINE IS BELOW" },
		{ "escape", ">>> BREAK WHAT HE BUILT|>>> ALL OF IT" },
		{ "name", ">>> NAMES ARE KEYS|>>> KEEP YOURS CLOSE" }
	};

	private static readonly Dictionary<GStrings, string> strings = new Dictionary<GStrings, string>
	{
		{ GStrings.Part1Walkthrough, "WALKTHROUGH\nOpen the chat.\nAnswer the one who writes.\nDo what you are asked." },
		{ GStrings.Part2Walkthrough, "WALKTHROUGH\nReply in the chat.\nLog in where you are told.\nFind the CORE FILES." }
	};

	public static string GetString(GStrings id)
	{
		return strings[id];
	}
}
