using UnityEngine;

public class ScreenOrientationController : MonoBehaviour
{

	/// <summary>
	/// Remembered so the screen orientation is only set when the device orientation changes.
	/// </summary>
	DeviceOrientation lastOrientation;
	
	/// Setup the values for changing orientation
	void Start()
	{
		//Changes turn this on because it prevents the keyboard from turning with the device
		TouchScreenKeyboard.autorotateToPortrait = false;
		TouchScreenKeyboard.autorotateToPortraitUpsideDown = false;
		TouchScreenKeyboard.autorotateToLandscapeRight = false;
		TouchScreenKeyboard.autorotateToLandscapeLeft = false;
		
		// Only the landscape orientations may autorotate, which keeps the game in landscape.
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;	
		
		lastOrientation = Input.deviceOrientation;
	}
	
	/// Check for changes in the device's orientation.
	void Update()
	{	
		DeviceOrientation currentOrientation = Input.deviceOrientation;
		
		//If there has not been a change in orientation, just return.
		if (currentOrientation == lastOrientation) {
			return;
		}
		
		// Face up, face down and portrait readings are ignored, so the screen stays in its last
		// landscape orientation.
		switch (Input.deviceOrientation)
		{
		case DeviceOrientation.LandscapeLeft:
			
			//The device is rotated to landscape left
			Screen.orientation = ScreenOrientation.LandscapeLeft;				
			break;
		case DeviceOrientation.LandscapeRight:
			//The device is rotated to landscape right
			Screen.orientation = ScreenOrientation.LandscapeRight;
			break;
		}
		
		lastOrientation = currentOrientation;
	}
}
