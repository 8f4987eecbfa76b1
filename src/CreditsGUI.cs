/*
 * Pins the credits menu button to the screen's bottom-left corner at start, and on tap returns the
 * main menu controller to the Options state.
 */
using UnityEngine;

public class CreditsGUI : MonoBehaviour {

	
	public Transform CameraTransform;
	public GameObject MenuButton;
	
	void Start () {
		PositionScreenRelativeUI();
	}
	
	void PositionScreenRelativeUI()
	{
		Vector3 oldCameraPosition = Camera.mainCamera.transform.position;
		
		// The camera moves to this menu's view only for the conversion and is then put back.
		Camera.mainCamera.transform.position = CameraTransform.position;
		Vector3 buttonPosition = Camera.mainCamera.ScreenToWorldPoint(new Vector3(0, 0, MenuButton.transform.position.z - Camera.mainCamera.transform.position.z));
		
		MenuButton.transform.position = buttonPosition;
		
		Camera.mainCamera.transform.position = oldCameraPosition;
	}
	
	public void ButtonTappedMenu()
	{
		MainMenuController.CurrentState = MainMenuController.MenuStates.Options;
		Camera.mainCamera.GetComponent<MainMenuController>().UpdateCameraForState();
	}
}
