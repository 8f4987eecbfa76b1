using UnityEngine;

public class TextureController : MonoBehaviour {
	
	public Material blink;
	public Material regular;
	public GameObject surface;
	
	// Use this for initialization
	void Start () {
		
	
	}
	
	// Update is called once per frame
	// Changes materials based on the scale of the object.
	void LateUpdate () {
		// A scale of 2 or more on x shows the blink material; anything smaller shows the regular
		// one.
		if(transform.localScale.x >= 2.0f) {
			surface.renderer.sharedMaterial = blink;
		} else if(transform.localScale.x < 2.0f) {
			surface.renderer.sharedMaterial = regular;
		}
	}
}
