/*
 * Lays out and animates the main menu. Start records the screen's aspect ratio in GameManager and
 * places the logo, icebergs and a bottom-right anchor at screen-relative world positions, using
 * the main camera moved for a moment to CameraTransform. It also pre-runs the snow particles.
 * MenuWillBecomeVisible parks the buttons off screen and shrinks the logo to nothing; Update then
 * waits for a run of fast frames before TransitionElementsIntoScene slides everything in, with
 * sounds played from animation callbacks. The click handlers set MainMenuController.CurrentState
 * and then ask the main camera's controller to refresh, and the tutorial dialog steps in while
 * TutorialPlayed is below 1.
 */
using UnityEngine;


public class mainMenuGUI : MonoBehaviour
{
	/// <summary>
	/// Pixel inset from the screen corners; the same value also sets the number of snow pre-warm
	/// steps in Start and the run of fast frames Update waits for.
	/// </summary>
	private const int kCornerPixelBuffer = 10;
	
	public GameObject ButtonPlayNow;
	public GameObject ButtonOptions;
	public GameObject ButtonAchievements;
	public GameObject ButtonHelp;
	public GameObject ButtonQuit;
	
	public GameObject ImageLogo;

	public Transform CameraTransform;
	public GameObject FFGLogo;
	public GameObject LeftIceberg;
	public GameObject RightIceberg;
	public GameObject AngryPenguin;
	public GameObject FishyPenguin;

	/// <summary>
	/// Bottom-right corner anchor in the local space of this object's parent, set in Start; the
	/// Quit and Help targets are offsets from it.
	/// </summary>
	Vector3 bottomRight;

	public AudioSource AudioSFx;
	public AudioClip AudioButtonAppear;
	public AudioClip AudioLogoAppear;
	public AudioClip AudioButtonAppeared;

	public GameObject DialogTutorial;

	// Background texture
	private Texture2D textureMenuBackground;

	/// <summary>
	/// Set by MenuWillBecomeVisible and cleared once the transition starts, so the transition runs
	/// once for each call.
	/// </summary>
	private bool willNeedToTransition;
	private int numFramesOk;

	private void Start()
	{
		DetermineAspectRatio();
		
		SetupForDevice();
		
		PositionScreenRelativeItems();
		
		// Pre-warm the snow particle system
		GameObject snow = GameObject.Find("Snow");
		if (snow)
    	{
			ParticleEmitter ps = snow.GetComponent<ParticleEmitter>();
			// Ten one-second simulation steps, so the snow already fills the screen on the first
			// frame.
			for (int i=0; i<kCornerPixelBuffer; i++)
			{
				ps.Simulate(1.0f);
			}
		}
	}
	
	private void DetermineAspectRatio()
	{
		// Determine the aspect ratio
		float ratio = ((float) Screen.width) / ((float) Screen.height);
		// A 0.01 tolerance is used because ratios are floats: 1024x768 gives 1.333 (FourByThree),
		// 960x640 gives 1.5 (ThreeByTwo), and 1136x640 gives 1.775, which only logs and leaves
		// DisplayAspectRatio as it was.
		if (Mathf.Abs(ratio - 4f / 3f) < 0.01f)
		{
			GameManager.DisplayAspectRatio = GameManager.DeviceAspectRatio.FourByThree;
		}
		else if (Mathf.Abs(ratio - 1.5f) < 0.01f)
		{
			GameManager.DisplayAspectRatio = GameManager.DeviceAspectRatio.ThreeByTwo;
		}
		else
		{
			Debug.Log("Unable to determine aspect ratio for screen: " + Screen.width + "x" + Screen.height);
		}
		
	}

	private void SetupForDevice()
	{
		// Customize the layout to the device
		switch (GameManager.DisplayAspectRatio)
		{
		case GameManager.DeviceAspectRatio.FourByThree:
			break;
		case GameManager.DeviceAspectRatio.ThreeByTwo:
			break;
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		if (willNeedToTransition)
		{
			if (Time.deltaTime < 0.1f)  // If we're running at less than 10 FPS stay loading screen; else transition
			{
				numFramesOk += 1;	// have to wait for a few OK frames in a row so it's always smooth

				// A slow frame at a count of 7 sends the count back to 0, so ten fast frames in a
				// row are needed; the flag is cleared before the call so later frames don't start
				// the transition again.
				if (numFramesOk >= kCornerPixelBuffer)
				{
					willNeedToTransition = false;
					TransitionElementsIntoScene();
				}
			}
			else
			{
				numFramesOk = 0;
			}
		}
	}
	
	public void MenuWillBecomeVisible()
	{
		willNeedToTransition = true;
		numFramesOk = 0;
	    
		// position things off screen.
		ButtonPlayNow.transform.localPosition = new Vector3(-50.0f, -0.5f, -3.0f);
		ButtonOptions.transform.localPosition = new Vector3(-50.0f, -3.5f, -3.0f);
		ButtonAchievements.transform.localPosition = new Vector3(-50.0f, -6.0f, -3.0f);
		ButtonHelp.transform.localPosition = new Vector3(-50.0f, -4.0f, -3.0f);
		(ButtonHelp.GetComponent<UIButton>() as SpriteRoot).SetSize(2.4f, 2.4f);
		ButtonQuit.transform.localPosition = new Vector3(-50.0f, -8.0f, -3.0f);
		(ButtonQuit.GetComponent<UIButton>() as SpriteRoot).SetSize(2.4f, 2.4f);
		// Zero scale hides the logo until the elastic scale-up in TransitionElementsIntoScene.
		ImageLogo.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
	}
	
	private void TransitionElementsIntoScene()
	{
		// transition menu options
		float x = AngryPenguin.transform.localPosition.x;
		ImageLogo.transform.localPosition = new Vector3(x - 4.1f, ImageLogo.transform.localPosition.y, ImageLogo.transform.localPosition.z);
		// Each slide lasts 0.3 seconds, with delays of 0.0, 0.2 and 0.4 seconds so the buttons
		// arrive one after another.
		AnimatePosition.Do(ButtonPlayNow, EZAnimation.ANIM_MODE.To, new Vector3(x - 3.5f, -0.5f, -3.0f), EZAnimation.cubicOut, 0.3f, 0.0f, AnimationDelegateButtonAppearing, AnimationDelegateButtonAppeared);
		AnimatePosition.Do(ButtonOptions, EZAnimation.ANIM_MODE.To, new Vector3(x - 3.5f, -3.5f, -3.0f), EZAnimation.cubicOut, 0.3f, 0.2f, AnimationDelegateButtonAppearing, AnimationDelegateButtonAppeared);
		AnimatePosition.Do(ButtonAchievements, EZAnimation.ANIM_MODE.To, new Vector3(x - 3.5f, -6.0f, -3.0f), EZAnimation.cubicOut, 0.3f, 0.4f, AnimationDelegateButtonAppearing, AnimationDelegateButtonAppeared);

		// Quit lands 1.5 units left of and 1 unit above the corner anchor, and Help 5 units above;
		// with delays of 0.6 and 0.8, Help finishes at 1.1 seconds.
		AnimatePosition.Do(ButtonQuit, EZAnimation.ANIM_MODE.To, new Vector3(bottomRight.x - 1.5f, bottomRight.y + 1.0f, bottomRight.z), EZAnimation.cubicOut, 0.3f, 0.6f, AnimationDelegateButtonAppearing, AnimationDelegateButtonAppeared);
		AnimatePosition.Do(ButtonHelp, EZAnimation.ANIM_MODE.To, new Vector3(bottomRight.x - 1.5f, bottomRight.y + 5.0f, bottomRight.z), EZAnimation.cubicOut, 0.3f, 0.8f, AnimationDelegateButtonAppearing, AnimationDelegateButtonAppeared);
		
		// A delay of 1.3 seconds starts the logo after the last button has finished at 1.1
		// seconds.
		AnimateScale.Do(ImageLogo, EZAnimation.ANIM_MODE.To, new Vector3(1.0f, 1.0f, 1.0f), EZAnimation.elasticOut, 0.8f, 1.3f, AnimationDelegateLogoAppearing, null);
	}

	private void AnimationDelegateButtonAppearing(EZAnimation anim)
	{
		AudioSFx.PlayOneShot(AudioButtonAppear);
	}

	private void AnimationDelegateButtonAppeared(EZAnimation anim)
	{
		AudioSFx.PlayOneShot(AudioButtonAppeared);
	}

	private void AnimationDelegateLogoAppearing(EZAnimation anim)
	{
		AudioSFx.PlayOneShot(AudioLogoAppear);
	}

	/// <summary>
	/// Runs when the shrink to zero ends: it moves the dialog to y = -16 and turns back on the four
	/// buttons that DisplayDialog turned off.
	/// </summary>
	private void AnimationDelegateTutorialDialogDismissedDone(EZAnimation anim)
	{
		// update visibility settings here
		DialogTutorial.transform.localPosition = new Vector3(0.0f, -16.0f, 0.0f);
		ButtonPlayNow.GetComponent<UIButton>().controlIsEnabled = true;
		ButtonOptions.GetComponent<UIButton>().controlIsEnabled = true;
		ButtonAchievements.GetComponent<UIButton>().controlIsEnabled = true;
		ButtonHelp.GetComponent<UIButton>().controlIsEnabled = true;
	}

	private void PositionScreenRelativeItems()
	{
		Vector3 oldCameraPos = Camera.mainCamera.transform.position;
		// The projections below use CameraTransform's pose; the old position is put back at the
		// end.
		Camera.mainCamera.transform.position = CameraTransform.position;
		
		// - game name to bottom left corner;
		Vector3 newPos = Camera.mainCamera.ScreenToWorldPoint(new Vector3(kCornerPixelBuffer, kCornerPixelBuffer, FFGLogo.transform.position.z - Camera.mainCamera.transform.position.z));
		FFGLogo.transform.position = newPos;

		// - icebergs to left / right
		newPos = Camera.mainCamera.ScreenToWorldPoint(new Vector3(0.0f, 0.0f, LeftIceberg.transform.position.z - Camera.mainCamera.transform.position.z));
		newPos.x -= 2.0f;
		LeftIceberg.transform.position = newPos;

		// The right iceberg goes to the bottom-right corner pushed 2 units outward but keeps its
		// own height, unlike the left one.
		newPos = Camera.mainCamera.ScreenToWorldPoint(new Vector3(Camera.mainCamera.pixelWidth, 0.0f, RightIceberg.transform.position.z - Camera.mainCamera.transform.position.z));
		newPos.y = RightIceberg.transform.position.y;
		newPos.x += 2.0f;
		RightIceberg.transform.position = newPos;
		
		// - menu options to those corner tiles
		bottomRight = Camera.mainCamera.ScreenToWorldPoint(new Vector3(Camera.mainCamera.pixelWidth - kCornerPixelBuffer, kCornerPixelBuffer, ButtonHelp.transform.position.z - Camera.mainCamera.transform.position.z));
		// Converted into the parent's local space so it can serve as a target next to the buttons'
		// local positions.
		bottomRight = transform.parent.InverseTransformPoint(bottomRight);
		
		Camera.mainCamera.transform.position = oldCameraPos;
	}

	private void DisplayDialog()
	{
		// Turns off the four menu buttons while the tutorial dialog is open; the dismiss callback
		// turns them back on.
		ButtonPlayNow.GetComponent<UIButton>().controlIsEnabled = false;
		ButtonOptions.GetComponent<UIButton>().controlIsEnabled = false;
		ButtonAchievements.GetComponent<UIButton>().controlIsEnabled = false;
		ButtonHelp.GetComponent<UIButton>().controlIsEnabled = false;
		DialogTutorial.transform.localPosition = new Vector3(0.0f, 0.0f, -5.0f);
		AnimateScale.Do(DialogTutorial, EZAnimation.ANIM_MODE.By, new Vector3 (0.0f, 0.0f, 0.0f), new Vector3(1.0f, 1.0f, 1.0f), EZAnimation.elasticOut, 1.0f, 0.0f, null, null);
	}
	
	public void TutorialDialogSkipped()
	{
		AnimateScale.Do(DialogTutorial, EZAnimation.ANIM_MODE.To, new Vector3(0.0f, 0.0f, 0.0f), EZAnimation.cubicOut, 1.0f, 0.0f, null, AnimationDelegateTutorialDialogDismissedDone);
		// Set before CustomGameClicked so that its check passes and the menu goes to game setup
		// instead of reopening the dialog.
		PlayerStats.TutorialPlayed = 1;
		
		CustomGameClicked();
	}

	public void TutorialDialogAccepted()
	{
		AnimateScale.Do(DialogTutorial, EZAnimation.ANIM_MODE.To, new Vector3(0.0f, 0.0f, 0.0f), EZAnimation.cubicOut, 1.0f, 0.0f, null, AnimationDelegateTutorialDialogDismissedDone);
		
		// Accepting goes to the help scene; TutorialPlayed is not changed here.
		HelpClicked();
	}
	
	public void CustomGameClicked()
	{
		// Below 1 means the tutorial was neither skipped here nor recorded as played, so the
		// dialog shows and the menu state stays unchanged.
		if (PlayerStats.TutorialPlayed < 1)
		{
			DisplayDialog();
			return;
		}
		
		MainMenuController.CurrentState = MainMenuController.MenuStates.GameSetup;
		// The controller reads CurrentState, so the state must be assigned before this call.
		Camera.mainCamera.GetComponent<MainMenuController>().UpdateCameraForState();
	}
	
	public void OptionsClicked()
	{
		MainMenuController.CurrentState = MainMenuController.MenuStates.Options;
		Camera.mainCamera.GetComponent<MainMenuController>().UpdateCameraForState();
	}
	
	public void HelpClicked()
	{
		// The Loading state and the camera update come before the help scene load begins.
		MainMenuController.CurrentState = MainMenuController.MenuStates.Loading;
		Camera.mainCamera.GetComponent<MainMenuController>().UpdateCameraForState();

        LoadingController.Instance.LoadScene(LoadingController.Scene.HelpMenu);
	}
	
	public void AchievementsClicked()
	{
		MainMenuController.CurrentState = MainMenuController.MenuStates.Achievements;
		Camera.mainCamera.GetComponent<MainMenuController>().UpdateCameraForState();
	}
	
	public void QuitClicked()
	{
		Application.Quit();
	}
	
	private void OpenScene(string scene)
	{
		Application.LoadLevel(scene);
	}
}
