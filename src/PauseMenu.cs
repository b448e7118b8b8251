/*
 * Provides a single pause and options menu that persists across scenes. Escape toggles it in
 * gameplay scenes; opening freezes time and shows the cursor, and closing restores both. Graphics
 * settings live in PlayerPrefs under the three ids. The sliders and toggle write them at once,
 * while resolution and quality are applied on startup or when leaving the graphics panel. The
 * static paused flag lets other scripts skip their updates.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour {

	//prefs ids
	public const string RESOLUTION_PREFSID = "optionsResolution";
	public const string GRAPHICS_PREFSID = "optionsGraphics";
	public const string FULLSCREEN_PREFSID = "optionsFullscreen";

	//instancing
	public static PauseMenu instance;

	//pause state
	public static bool paused;
	/// <summary>
	/// When false, Escape is ignored in every scene.
	/// </summary>
	public static bool pauseEnabled = true;

	//feature toggling
	public static bool clearDataDisabled;

	//canvases
	[SerializeField] private GameObject UICanvas;
	[SerializeField] private GameObject graphicsCanvas;

	//references
	[SerializeField, Header("Base Settings")] private Button mainMenuButton;
	[SerializeField] private Button continueButton;
	[SerializeField] Slider SFXSlider;
	[SerializeField] Text ticketText;

	//graphics settings
	[SerializeField, Header("Graphics Settings")] Slider qualitySlider;
	[SerializeField] Image qualityImage;
	[SerializeField] List<Sprite> qualityImages;
	[SerializeField] Slider resolutionSlider;
	[SerializeField] Image resolutionImage;
	[SerializeField] List<Sprite> resolutionImages;
	[SerializeField] Image applyChanges;
	[SerializeField] Toggle fullscreenToggle;

	//start screen only
	[SerializeField, Header("Main Menu / In Game")] private Sprite backSprite;
	[SerializeField] private Sprite continueSprite;
	[SerializeField] private Button closeMenuButton;

	//extra settings
	[SerializeField] private Button freeTicketButton;
	[SerializeField] private Button clearDataButton;
	[SerializeField] private GameObject clearDataDialog;

	/// <summary>
	/// Lets a caller open the menu without setting timeScale to 0; closing still sets it to 1.
	/// </summary>
	[HideInInspector] public bool pauseGameWhenActivated = true;
	private bool isMainMenu;

	void Awake()
	{
		// Any later copy destroys itself, keeping the first instance, which DontDestroyOnLoad
		// carries across scene loads.
		if (instance != null)
			Destroy(gameObject);
		else
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
			SFXSlider.onValueChanged.AddListener(OnSFXSliderUpdate);
			qualitySlider.onValueChanged.AddListener(OnQualitySliderUpdate);
			resolutionSlider.onValueChanged.AddListener(OnResolutionSliderUpdate);
			fullscreenToggle.onValueChanged.AddListener(OnFullscreenToggleChanged);
			// Defaults are saved only on a first run with no save data. They come from the current
			// screen width, quality level and fullscreen state.
			if (!SaveManager.SaveDataExists() && SaveManager.GetNumPlaythroughs() == 0)
				SaveDefaultGraphics();
			// Listeners are attached first, so setting slider values here can fire them and
			// rewrite the same prefs.
			DisplayResolution();
			DisplayQualityLevel();
			DisplayFullScreen();
			ApplySavedGraphics();
		}
	}

	void Update()
	{
		if (pauseEnabled)
		{
			// Escape does nothing in the menu, credits and the listed story scenes.
			if (Application.loadedLevelName != "main_menu" && Application.loadedLevelName != "credits" && Application.loadedLevelName != "pre_menu" && Application.loadedLevelName != "game_PART12" && Application.loadedLevelName != "game_PART13" && Application.loadedLevelName != "game_SECRET" && Application.loadedLevelName != "game_ENDDIALOGUE" && Application.loadedLevelName != "game_FINALBOSS")
			{
				if (Input.GetKeyDown(KeyCode.Escape))
				{
					// Show
					if(!paused)
						EnableMenu();
					// Hide
					else
						DisableMenu();
				}
			}
		}
	}

	public void EnableFromStartScreen()
	{
		EnableMenu();
		// Must follow EnableMenu, which resets isMainMenu to false.
		isMainMenu = true;
		mainMenuButton.gameObject.SetActive(false);
		closeMenuButton.image.sprite = backSprite;
		freeTicketButton.gameObject.SetActive(false);
		if (!clearDataDisabled)
			clearDataButton.gameObject.SetActive(true);
	}

	private void EnableMenu()
	{
		if(pauseGameWhenActivated)
			Time.timeScale = 0f;
		if (ScreenSwitcher.instance && ScreenSwitcher.instance.GetCurrentScreen() == "Finale")
			AudioController.Instance.PauseLoop ();
		isMainMenu = false;
		UnityEngine.Cursor.visible = true;
		UICanvas.SetActive(true);
		paused = true;
		SFXSlider.value = AudioListener.volume;
		if (TicketManager.instance != null)
			ticketText.text = TicketManager.foundTickets.Count + "/24 TICKETS FOUND";
		else
			ticketText.text = SaveManager.GetNumTickets() + "/24 TICKETS FOUND";
		mainMenuButton.gameObject.SetActive(true);
		closeMenuButton.image.sprite = continueSprite;
		if (TicketManager.instance)
			freeTicketButton.gameObject.SetActive(!TicketManager.instance.IsTicketFound(24));
		// Always hidden here; EnableFromStartScreen re-shows it afterwards unless
		// clearDataDisabled is set.
		clearDataButton.gameObject.SetActive(false);
	}

	private void DisableMenu()
	{
		Time.timeScale = 1f;
		// The cursor stays visible when closing back to the start screen.
		if(!isMainMenu)
			UnityEngine.Cursor.visible = false;
		if (ScreenSwitcher.instance && ScreenSwitcher.instance.GetCurrentScreen() == "Finale")
			AudioController.Instance.ResumeLoop ();
		UICanvas.SetActive(false);
		graphicsCanvas.SetActive(false);
		paused = false;
	}

	private void DisplayQualityLevel()
	{
		// Prefs hold the 0-based quality level that indexes qualityImages, while the slider shows
		// it plus 1: a saved 2 shows as 3.
		qualityImage.sprite = qualityImages[PlayerPrefs.GetInt(GRAPHICS_PREFSID)];
		qualitySlider.value = PlayerPrefs.GetInt(GRAPHICS_PREFSID) + 1;
	}

	private void DisplayResolution()
	{
		// The same index selects both the preview sprite here and the size in
		// SUPPORTED_RESOLUTIONS.
		resolutionImage.sprite = resolutionImages[PlayerPrefs.GetInt(RESOLUTION_PREFSID)];
		resolutionSlider.value = PlayerPrefs.GetInt(RESOLUTION_PREFSID);
	}

	private void DisplayFullScreen()
	{
		fullscreenToggle.isOn = PlayerPrefs.GetInt(FULLSCREEN_PREFSID) == 1;
	}

	private void OnChangesMade()
	{
		// Shows the apply indicator; OnGraphicsClicked hides it again each time the panel opens.
		applyChanges.enabled = true;
	}

	// Button Functions

	public void OnContinueClicked()
	{
		DisableMenu();
	}

	public void OnMenuClicked()
	{
		DisableMenu();
		SaveManager.SaveGame();
		// DisableMenu may have hidden the cursor, so it is shown again for the main menu.
		UnityEngine.Cursor.visible = true;
		Application.LoadLevel("main_menu");
	}

	public void OnExitClicked()
	{
        Application.Quit();
    }

	public void OnGraphicsClicked()
	{
		graphicsCanvas.SetActive(true);
		UICanvas.SetActive(false);
		applyChanges.enabled = false;
	}

	public void OnBackClicked()
	{
		graphicsCanvas.SetActive(false);
		UICanvas.SetActive(true);
        // Applies the resolution and quality that the sliders wrote to prefs while the panel was
        // open.
        ApplySavedGraphics();
	}

	// Setting Callbacks

	public void OnSFXSliderUpdate(float sliderVal)
	{
		AudioListener.volume = sliderVal;
	}

	public void OnQualitySliderUpdate(float sliderVal)
	{
		// Reverses the display offset: slider value 3 stores level 2.
		PlayerPrefs.SetInt(GRAPHICS_PREFSID, (int)sliderVal - 1);
		OnChangesMade();
		DisplayQualityLevel();
	}

	public void OnResolutionSliderUpdate(float sliderVal)
	{
		PlayerPrefs.SetInt(RESOLUTION_PREFSID, (int)sliderVal);
		OnChangesMade();
		DisplayResolution();
	}

	public void OnFullscreenToggleChanged(bool toggleVal)
	{
		PlayerPrefs.SetInt(FULLSCREEN_PREFSID, toggleVal ? 1 : 0);
        // Fullscreen takes effect immediately, unlike resolution and quality.
        Screen.fullScreen = PlayerPrefs.GetInt(FULLSCREEN_PREFSID) == 1;
	}

	// Extra Settings

	public void OnFreeTicketClicked()
	{
		DisableMenu();
		// The menu closes and time resumes before ticket 24 is found.
		TicketManager.instance.CheckFindTicket(24);
	}

	public void OnClearDataClicked()
	{
		clearDataDialog.SetActive(true);
	}

	public void OnClearNoClicked()
	{
		clearDataDialog.SetActive(false);
	}

	public void OnClearYesClicked()
	{
		SaveManager.ClearAllGameData();
		clearDataDialog.SetActive(false);
		DisableMenu();
		Application.LoadLevel("main_menu");
	}

	//graphics init helpers

	//resolutions supported by the game that we want to display
	private readonly List<Vector2> SUPPORTED_RESOLUTIONS = new List<Vector2>()
	{
		new Vector2(848, 480),
		new Vector2(1280, 720),
		new Vector2(1360, 768),
		new Vector2(1600, 900),
		new Vector2(1920, 1080),
        new Vector2(2560, 1440)
    };

	private int GetResolutionIndex()
	{
		// Matches on width only: a 1920-wide current resolution gives index 4, and an unlisted
		// width falls back to 0 (848x480).
		for (int i = 0; i < SUPPORTED_RESOLUTIONS.Count; i++)
		{
			if (Screen.currentResolution.width == SUPPORTED_RESOLUTIONS[i].x)
				return i;
		}
		return 0;
	}

	private void SaveDefaultGraphics()
	{
		PlayerPrefs.SetInt(RESOLUTION_PREFSID, GetResolutionIndex());
		PlayerPrefs.SetInt(GRAPHICS_PREFSID, QualitySettings.GetQualityLevel());
		PlayerPrefs.SetInt(FULLSCREEN_PREFSID, Screen.fullScreen ? 1 : 0);
	}

	private void ApplySavedGraphics()
	{
		// Resolution is set with the current fullscreen state, then fullscreen is switched to the
		// saved value.
		Screen.SetResolution((int)SUPPORTED_RESOLUTIONS[PlayerPrefs.GetInt(RESOLUTION_PREFSID)].x, (int)SUPPORTED_RESOLUTIONS[PlayerPrefs.GetInt(RESOLUTION_PREFSID)].y, Screen.fullScreen);
		QualitySettings.SetQualityLevel(PlayerPrefs.GetInt(GRAPHICS_PREFSID));
        Screen.fullScreen = PlayerPrefs.GetInt(FULLSCREEN_PREFSID) == 1;
	}

}
