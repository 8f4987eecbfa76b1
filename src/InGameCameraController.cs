/*
 * Keeps a lazily found singleton for the object named "MainCamera". On Start, it picks an
 * orthographic size and a look-at point from the screen aspect ratio.
 */
using UnityEngine;

public class InGameCameraController : MonoBehaviour {
	
	static InGameCameraController instance;
	public float zoomDistance;
	
	public Vector3 CameraZoomOutTransform3by2;
	public Vector3 CameraZoomOutTransform4by3;

	private Transform zoomOutTransform;
	

	float orthoSize4by3 = 1.6f;
	Vector3 lookAtTarget4by3 = new Vector3(0.087f, 0, 0);
	
	float orthoSizeWidescreen = 1.4f;
	Vector3 lookAtTargetWidescreen = new Vector3(0.087f, -0.1f, 0);
	    
	public enum CameraStates
	{
		ZoomedOut 	= 0,
		ZoomedIn  	= 1,
		ZoomingIn 	= 2,
		ZoomingOut	= 3,
		Panning		= 4,
		Paused		= 5,
		Resume		= 6,
	}
	/// <summary>
	/// The getter looks up "MainCamera" by name on first use; the setter discards any value.
	/// </summary>
	public static InGameCameraController Instance
	{
        get
		{
			if(!instance)
			{
				GameObject go = GameObject.Find("MainCamera");

			
				instance = go.GetComponent<InGameCameraController>();
			}
			
			return instance;
		}
		set
		{
			
		}
    }
	
	void Start () 
	{
		// needed because we have a static class factory method that is accessed from the game prefab
		if(instance == null)
		{
			GameObject go = GameObject.Find("MainCamera");

		
			instance = go.GetComponent<InGameCameraController>();
		}

		

		float ratio = ((float)(Screen.width) / (float)(Screen.height));
		
		// Ratios up to 1.4 take the 4:3 settings, so 1024x768 (1.33) gets size 1.6, while
		// 1920x1080 (1.78) gets the widescreen size 1.4.
		if(ratio <= 1.4)
		{
			instance.gameObject.camera.orthographicSize = orthoSize4by3;
			instance.gameObject.camera.transform.LookAt(lookAtTarget4by3);
		}
		else
		{
			instance.gameObject.camera.orthographicSize = orthoSizeWidescreen;
			instance.gameObject.camera.transform.LookAt(lookAtTargetWidescreen);
		}
	}
	
	public void MyUpdate()
	{
	
		
	}
}
