/*
 * Runs the options screen: it loads saved preferences from PlayerStats into a turn-limit slider, a
 * show-scores toggle and two volume sliders, and writes them back when the player leaves. Start
 * caches the music and sound-effect objects by tag, hides the screen, pins the menu and credits
 * buttons to screen corners, and hooks press feedback onto the toggle. MenuWillBecomeVisible marks
 * the screen visible and fills the controls. Slider callbacks update private fields and apply
 * volume at once. Either navigation button saves those fields, changes MainMenuController's state
 * and hides the screen.
 */
using UnityEngine;

public class OptionsGUI : MonoBehaviour 
{
	//consts for the sliders
	private const float kCreditsEdgeOffset = 10.0f;
	/// <summary>
	/// Turn-limit choices in seconds, one per tenth of the slider; the last tenth maps to -1,
	/// meaning unlimited.
	/// </summary>
	private const int value10 = 5;
	private const int value20 = 10;
	private const int value30 = 15;
	private const int value40 = 30;
	private const int value50 = 60;
	private const int value60 = 90;
	private const int value70 = 120;
	private const int value80 = 180;
	private const int value90 = 300;

	//Player turn limit
	public UISlider SliderPlayerTurnDuration;
	/// <summary>
	/// Holds the slider's choice until SaveMenu copies it into PlayerStats; -1 means unlimited.
	/// </summary>
	private int playerTurnLimitSeconds;

	//Music
	public UISlider SliderMusic;
	private float musicVolumePercent;

	//SFx
	public UISlider SliderSFx;
	private float sfxVolumePercent;

	//Show Scores
	public UIStateToggleBtn ToggleShowScores;

	//Animation tracker
	private AnimateScale currentAnimation;

	public Transform CameraTransform;
	public GameObject MenuButton;
	public GameObject CreditsButton;


	void Start () 
	{
		// Looked up once, so objects tagged later never get volume changes.
		allMusicSources = GameObject.FindGameObjectsWithTag("AudioMusic");
		allSFxSources = GameObject.FindGameObjectsWithTag("AudioSFx");
		
		isVisible = false;

		PositionScreenRelativeUI();
		
		// The toggle's object must carry an IUIObject component, or the cast fails.
		IUIObject iAnimToggle = (IUIObject)ToggleShowScores.gameObject.GetComponent(typeof(IUIObject));
        iAnimToggle.AddInputDelegate(InputDelegateShowScores);
	}

	public void ButtonTappedCredits()
	{
		// Saving before the state change keeps the options whichever button leaves the screen.
		SaveMenu();
		MainMenuController.CurrentState = MainMenuController.MenuStates.Credits;
		Camera.mainCamera.GetComponent<MainMenuController>().UpdateCameraForState();
		isVisible = false;
	}

	public void ButtonTappedMenu()
	{
		SaveMenu();
		MainMenuController.CurrentState = MainMenuController.MenuStates.MainMenu;
		Camera.mainCamera.GetComponent<MainMenuController>().UpdateCameraForState();
		isVisible = false;
	}

	public void MenuWillBecomeVisible()
	{
		isVisible = true;

		SetupMenu();
	}

	public void SaveMenu()
	{
		PlayerStats.PlayerTurnLimit = playerTurnLimitSeconds;
		PlayerStats.ShowPlayerScores = ToggleShowScores.StateNum;
		PlayerStats.MusicVolume = musicVolumePercent;
		PlayerStats.SFxVolume = sfxVolumePercent;
		PlayerStats.Save();
	}

	public void SliderChangedMusicVolume()
	{
		// Volume callbacks are ignored while the screen is hidden, so nothing reaches the audio
		// sources then.
		if (!isVisible)
			return;

		musicVolumePercent = SliderMusic.Value;
		UpdateAudioMusicVolume();
	}

	public void SliderChangedPlayerTurn()
	{
		// Bands are checked from the bottom up, e.g. a value of 0.35 fails the first three tests
		// and passes the fourth, giving 30 seconds; 0.9 and above gives -1.
		if (SliderPlayerTurnDuration.Value < 0.1f)
		{
			playerTurnLimitSeconds = value10;
		}
		else if (SliderPlayerTurnDuration.Value < 0.2f)
		{
			playerTurnLimitSeconds = value20;
		}
		else if (SliderPlayerTurnDuration.Value < 0.3f)
		{
			playerTurnLimitSeconds = value30;
		}
		else if (SliderPlayerTurnDuration.Value < 0.4f)
		{
			playerTurnLimitSeconds = value40;
		}
		else if (SliderPlayerTurnDuration.Value < 0.5f)
		{
			playerTurnLimitSeconds = value50;
		}
		else if (SliderPlayerTurnDuration.Value < 0.6f)
		{
			playerTurnLimitSeconds = value60;
		}
		else if (SliderPlayerTurnDuration.Value < 0.7f)
		{
			playerTurnLimitSeconds = value70;
		}
		else if (SliderPlayerTurnDuration.Value < 0.8f)
		{
			playerTurnLimitSeconds = value80;
		}
		else if (SliderPlayerTurnDuration.Value < 0.9f)
		{
			playerTurnLimitSeconds = value90;
		}
		else
		{
			playerTurnLimitSeconds = -1;
		}
		
		SetPlayerTurnSliderLabelForDuration(playerTurnLimitSeconds);
	}

	public void SliderChangedSFxVolume()
	{
		if (!isVisible)
			return;

		sfxVolumePercent = SliderSFx.Value;
		UpdateAudioSFxVolume();

	}

	private void AnimationGrow()
	{
        // Ending a running scale on the toggle first stops two tweens from driving it at once.
        if(currentAnimation != null && currentAnimation.running && currentAnimation.GetSubject() == ToggleShowScores.gameObject)
            currentAnimation.End();
        // Scales the toggle up to 120% over 0.2 seconds with cubic ease-out.
        currentAnimation = AnimateScale.Do(ToggleShowScores.gameObject, EZAnimation.ANIM_MODE.To, new Vector3(1.2f, 1.2f, 1.0f), EZAnimation.cubicOut, 0.2f, 0);
	}
	
	private void AnimationNormal()
	{
        if(currentAnimation != null && currentAnimation.running && currentAnimation.GetSubject() == ToggleShowScores.gameObject)
            currentAnimation.End();
        currentAnimation = AnimateScale.Do(ToggleShowScores.gameObject, EZAnimation.ANIM_MODE.To, new Vector3(1, 1, 1), EZAnimation.cubicOut, 0.2f, 0);
	}
	
	private void InputDelegateShowScores(ref POINTER_INFO ptr)
	{
		// Grows on press; any kind of release or tap shrinks it back.
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			AnimationGrow();
		}
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OUTSIDE || ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			AnimationNormal();
		}
	}

	/// <summary>
	/// Reposition the main menu text to be in the upper left hand corner.
	/// Without this function, we may see the world in a strange location and the menu will not be in the corner
	/// But instead will be in the middle of the screen.
	/// </summary>
	private void PositionScreenRelativeUI()
	{
		// Without a credits button, the camera named "CameraGUI" is used instead of the main
		// camera, and only the menu button is placed.
		if(CreditsButton == null)
		{
			// This is a tutorial specific change, since we don't have a Camera.mainCamera
	        Camera newCamera = GameObject.Find("CameraGUI").GetComponent<Camera>();
	        Vector3 originalPos = newCamera.transform.position;
	        // The camera is moved to CameraTransform for the conversion and then put back, so the
	        // result depends only on that pose.
	        newCamera.transform.position = CameraTransform.position;
	        Vector3 updatedMenuPosition = newCamera.ScreenToWorldPoint(new Vector3(0,0, newCamera.transform.position.z - MenuButton.transform.position.z));
	        MenuButton.transform.position = updatedMenuPosition;
	        newCamera.transform.position = originalPos;
			return;
		}

		// Set the position so we can then reset later
		// May not do anything in the game because it was like this already
		Vector3 originalCameraPosition = Camera.mainCamera.transform.position;
        Camera.mainCamera.transform.position = CameraTransform.position;

        // Calcuate each position now
        // List item
        Vector3 updatedLogoPosition = Camera.mainCamera.ScreenToWorldPoint(new Vector3(0, 0, MenuButton.transform.position.z - Camera.mainCamera.transform.position.z));
        // Screen origin (0,0), with a depth that keeps the button's current distance from the
        // camera.
        MenuButton.transform.position = updatedLogoPosition;

        // Second position
        Vector3 updatedCreditsPosition = Camera.mainCamera.ScreenToWorldPoint(new Vector3(Screen.width - kCreditsEdgeOffset, kCreditsEdgeOffset, CreditsButton.transform.position.z - Camera.mainCamera.transform.position.z));
        // Ten pixels in from the right edge and from the bottom, e.g. x = 1014, y = 10 on a
        // 1024-pixel-wide screen.
        CreditsButton.transform.position = updatedCreditsPosition;

        //Reset the Camera args
        Camera.mainCamera.transform.position = originalCameraPosition;
	}
	
	private void SetupMenu()
	{
		//Player turn limit
		playerTurnLimitSeconds = PlayerStats.PlayerTurnLimit;

		// A negative limit means unlimited and puts the slider at its end.
		if (playerTurnLimitSeconds < 0)
		{
			SliderPlayerTurnDuration.Value = 1.0f;
		}
		else 
		{
			if (playerTurnLimitSeconds == value90)
			{
				// Each value sits just under its band's upper edge, so 300 gives 0.89, which
				// SliderChangedPlayerTurn maps back to 300. A value not in the list leaves the
				// slider where it was.
				SliderPlayerTurnDuration.Value = 0.89f;
			}
			else if (playerTurnLimitSeconds == value80)
			{
				SliderPlayerTurnDuration.Value = 0.79f;
			}
			else if (playerTurnLimitSeconds == value70)
			{
				SliderPlayerTurnDuration.Value = 0.69f;
			}
			else if (playerTurnLimitSeconds == value60)
			{
				SliderPlayerTurnDuration.Value = 0.59f;
			}
			else if (playerTurnLimitSeconds == value50)
			{
				SliderPlayerTurnDuration.Value = 0.49f;
			}
			else if (playerTurnLimitSeconds == value40)
			{
				SliderPlayerTurnDuration.Value = 0.39f;
			}
			else if (playerTurnLimitSeconds == value30)
			{
				SliderPlayerTurnDuration.Value = 0.29f;
			}
			else if (playerTurnLimitSeconds == value20)
			{
				SliderPlayerTurnDuration.Value = 0.19f;
			}
			else if (playerTurnLimitSeconds == value10)
			{
				SliderPlayerTurnDuration.Value = 0.09f;
			}
			
			SetPlayerTurnSliderLabelForDuration(playerTurnLimitSeconds);
		}

		//Show Scores
		ToggleShowScores.SetToggleState(PlayerStats.ShowPlayerScores);

		//Music Volume
		musicVolumePercent = PlayerStats.MusicVolume;
		SliderMusic.Value = musicVolumePercent;

		//Sfx
		sfxVolumePercent = PlayerStats.SFxVolume;
		SliderSFx.Value = sfxVolumePercent;
	}

	private void SetPlayerTurnSliderLabelForDuration(int playerTurnLimitSeconds)
	{
		// Above 90 seconds the limit is shown in whole minutes by integer division by 60: 120
		// gives 2, 180 gives 3 and 300 gives 5. Any positive value up to 90 is shown in seconds,
		// and zero or below shows "Unlimited".
		if (playerTurnLimitSeconds > value60)
		{
			SliderPlayerTurnDuration.Text = (playerTurnLimitSeconds / value50) + " Minutes";
		}
	    else if (playerTurnLimitSeconds > 0)
		{
			SliderPlayerTurnDuration.Text = playerTurnLimitSeconds + " Seconds";
		}
		else
		{
			SliderPlayerTurnDuration.Text = "Unlimited";
		}
	}

	private void UpdateAudioMusicVolume()
	{
		foreach (GameObject source in allMusicSources)
		{
			// Each tagged object needs an audio component; the slider value is used directly as
			// volume.
			source.audio.volume = musicVolumePercent;
		}
	}

	private void UpdateAudioSFxVolume()
	{
		foreach (GameObject source in allSFxSources)
		{
			source.audio.volume = sfxVolumePercent;
		}
	}

	/// <summary>
	/// Filled in Start. isVisible is true from MenuWillBecomeVisible until either navigation button
	/// is tapped.
	/// </summary>
	GameObject[] allMusicSources;
	GameObject[] allSFxSources;
	bool isVisible;
}
