using UnityEngine;

namespace DesignTools
{
    // Script used to store all the types of screen effects available to the design tools available.
    // Keep this list synced with similar screeneffect enums in other files.

	public enum ScreenEffectType
    {
        QuickFlash,
        TimeStop,
        StaticFlash,
        CamShake,
        ScreenFlip,
        ScreenShake,
        Glitch,
        ScreenMelt,
        Wait,
        /// <summary>
        /// Count of the types above, 9. Add new types before it; Unity saves enum fields as
        /// integers, so inserting earlier shifts saved values.
        /// </summary>
        NUM_SCREEN_EFFECTS
    }
}
