using UnityEngine;

/// <summary>
/// Sits on the main camera of the main menu scene. Every menu of the scene has its own camera
/// position; UpdateCameraForState moves the camera to the menu of CurrentState and tells that menu
/// it is about to be seen.
/// </summary>
public class MainMenuController : MonoBehaviour
{
	public enum MenuStates
	{
		MainMenu,
		GameSetup,
		Options,
		Achievements,
		Credits,
		Loading
	}

	/// <summary>
	/// Static, so it outlives scene loads. The menus set it before calling UpdateCameraForState.
	/// </summary>
	public static MenuStates CurrentState;

	public mainMenuGUI MenuMain;
	public gameSetupGUI MenuGameSetup;
	public OptionsGUI MenuOptions;
	public AchievementsGUI MenuAchievements;
	public CreditsGUI MenuCredits;
	
	/// <summary>
	/// Where the camera waits while another scene loads.
	/// </summary>
	public Transform CameraPosLoading;

	void Start()
	{
		// A menu that left for another scene set Loading; coming back opens the main menu.
		if (CurrentState == MenuStates.Loading)
		{
			CurrentState = MenuStates.MainMenu;
		}
		
		UpdateCameraForState();
	}

	public void UpdateCameraForState()
	{
		switch (CurrentState)
		{
		case MenuStates.MainMenu:
			transform.position = MenuMain.CameraTransform.position;
			MenuMain.MenuWillBecomeVisible();
			break;
		case MenuStates.GameSetup:
			transform.position = MenuGameSetup.CameraTransform.position;
			MenuGameSetup.MenuWillBecomeVisible();
			break;
		case MenuStates.Options:
			transform.position = MenuOptions.CameraTransform.position;
			MenuOptions.MenuWillBecomeVisible();
			break;
		case MenuStates.Achievements:
			transform.position = MenuAchievements.CameraTransform.position;
			MenuAchievements.MenuWillBecomeVisible();
			break;
		case MenuStates.Credits:
			// The credits have nothing to prepare.
			transform.position = MenuCredits.CameraTransform.position;
			break;
		case MenuStates.Loading:
			transform.position = CameraPosLoading.position;
			break;
		}
	}
}
