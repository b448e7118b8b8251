using UnityEngine;

/// <summary>
/// Chapter controller of the soul's second desktop: seeds the flags of the recycling bin, its old
/// versions and the soul's portal attempts.
/// </summary>
public class GMPart9 : GameManager
{
	public const string FLAG_RECYCLING_BIN_ENABLED = "recyclingBinEnabled";
	public const string FLAG_TEXT_BASED_MENU_FIXED = "textBasedMenuFixed";
	public const string FLAG_TEXT_BASED_COMPLETE = "textBasedComplete";
	public const string FLAG_3D_COMPLETE = "3DComplete";
	public const string FLAG_DEVIL_ISLAND_COMPLETE = "devilIslandComplete";
	public const string FLAG_FIRST_PORTAL_ATTEMPT = "firstPortalAttempt";
	public const string FLAG_SECOND_PORTAL_ATTEMPT = "secondPortalAttempt";
	
	protected override void Awake() {
		base.Awake();
		if (SaveManager.noSavedFlags == true)
		{
			progressFlags = new System.Collections.Generic.Dictionary<string,bool>
			{
				{FLAG_RECYCLING_BIN_ENABLED,false},
				{FLAG_TEXT_BASED_MENU_FIXED,false},
				{FLAG_TEXT_BASED_COMPLETE,false},
				{FLAG_3D_COMPLETE,false},
				{FLAG_DEVIL_ISLAND_COMPLETE,false},
				{FLAG_FIRST_PORTAL_ATTEMPT,false},
				{FLAG_SECOND_PORTAL_ATTEMPT,false}
			};
		}
	}
}
