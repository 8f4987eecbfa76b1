/*
 * Scrolls the water surface texture diagonally by 0.01 offset units per second, resetting the
 * timer after 10000 seconds.
 */
using UnityEngine;

public class waterAnimation : MonoBehaviour {
public GameObject waterSurface;
  private float timer;
  public float offset = 1.0f;
	
	// Update is called once per frame
	void Update () {
		
		timer += Time.deltaTime;
		
		float temporaryOffset = timer*0.01f;
        waterSurface.renderer.material.mainTextureOffset = new Vector2(temporaryOffset, temporaryOffset);
		
		if(timer > 10000.0f){
			timer = 0;
		}
	}
}
