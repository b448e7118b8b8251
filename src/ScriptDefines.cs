/// <summary>
/// Build switches. There is no store in this build.
/// </summary>
public static class ScriptDefines
{
	public const bool STEAM_BUILD = false;
}
