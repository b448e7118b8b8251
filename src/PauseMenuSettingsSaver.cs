/*
 * Copies the three graphics prefs used by PauseMenu into static fields and writes those values
 * back on request.
 */
using UnityEngine;

public class PauseMenuSettingsSaver
{
    private static int cachedResolutionIndex;
    private static int cachedQualitySettingsIndex;
    private static int cachedFullscreenToggle;
	
    public static void CacheSettings()
    {
		cachedResolutionIndex = PlayerPrefs.GetInt(PauseMenu.RESOLUTION_PREFSID);
        cachedQualitySettingsIndex = PlayerPrefs.GetInt(PauseMenu.GRAPHICS_PREFSID);
		cachedFullscreenToggle = PlayerPrefs.GetInt(PauseMenu.FULLSCREEN_PREFSID);
    }

    /// <summary>
    /// CacheSettings must run first; otherwise every key is written with the int default of 0.
    /// </summary>
    public static void SaveCachedValues()
    {
        PlayerPrefs.SetInt(PauseMenu.RESOLUTION_PREFSID, cachedResolutionIndex);
        PlayerPrefs.SetInt(PauseMenu.GRAPHICS_PREFSID, cachedQualitySettingsIndex);
        PlayerPrefs.SetInt(PauseMenu.FULLSCREEN_PREFSID, cachedFullscreenToggle);
    }
}
