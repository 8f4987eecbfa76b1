using UnityEngine;
using System.Collections;

/// <summary>
/// Plays the effects of a tile being lost: whale attack, or shaking, fading and sinking, each
/// ending in a ripple that can destroy the tile's parent.
/// </summary>
public class TileSprite : MonoBehaviour {
	
	#region public vars
	
	public GameObject AnimationRipple;
	public GameObject AnimationWhale1;
	public GameObject AnimationWhale2;
	
	#endregion

	#region private vars
	
	private bool destroyParentAfterRipple;
	/// <summary>
	/// Drops the whale slightly below the tile so the top-down sprite sits partly hidden.
	/// </summary>
	private static Vector3 whaleOffset = new Vector3(0, -.1f, 0);
	
	private PackedSprite spriteObject;
	private GameObject ripple;
	private AnimatePosition sinkShake;
	private FadeSprite sinkFade;
	private AnimatePosition sinkDown;
	
	#endregion

	#region class methods
	
	// Use this for initialization
	void Start () {
		destroyParentAfterRipple = false;
		
		spriteObject = gameObject.GetComponent<PackedSprite>();
		InstantiateRipple();
	}
	
	/// <summary>
	/// Ends only animations still running on this sprite, so they do not keep driving a destroyed
	/// object.
	/// </summary>
	void OnDestroy() {
		if (sinkFade != null && sinkFade.running && sinkFade.GetSubject() == spriteObject) {
			sinkFade.End();
		}

		if (sinkShake != null && sinkShake.running && sinkShake.GetSubject() == gameObject) {
			sinkShake.End();
		}		

		if (sinkDown != null && sinkDown.running && sinkDown.GetSubject() == gameObject) {
			sinkDown.End();
		}
	}
	
	public void StartAnimationWhale() {
		StartCoroutine("StartWhaleCoroutine");
	}
	
	public void StartSinkAnimation() {
		// Set before the animations start so the ripple's completion removes the parent tile.
		destroyParentAfterRipple = true;
		sinkShake = AnimatePosition.Do(
						this.gameObject,
						EZAnimation.ANIM_MODE.Loop,
						new Vector3(.01f, 0, 0),
						new Vector3(-.01f, 0, 0),
						EZAnimation.spring,
						-.04f
						);
		StartCoroutine("TileFadeAndSinkCoroutine");
	}
	
	public void StartHighlightAnimation(Color newColor) {
		TilesManager.Instance.AddHighlightTile(spriteObject);
	}
	
	public void StopHighlightAnimation() {
		TilesManager.Instance.RemoveHighlightTile(spriteObject);
	}
	#endregion
	
	
	#region callbacks
	/// <summary>
	/// Only the end of the whale's first animation starts the ripple.
	/// </summary>
	void AnimationCompleteWhale(SpriteBase sprite){
		if (sprite.CurAnimIndex == 0) {
			StartRippleAnimation();
		}
	}
	
	void AnimationCompleteRipple(SpriteBase sprite){
		if (destroyParentAfterRipple) {
			// after the mark is shrank - remove it	
			Destroy(this.transform.parent.gameObject);		
		}		
	}
	
	void AnimationStartTileFade(EZAnimation anim) {
		if (sinkShake != null && sinkShake.GetSubject() == this.gameObject) {
			sinkShake.Stop();
		}		
		
		sinkDown = AnimatePosition.Do(
						this.gameObject,
						EZAnimation.ANIM_MODE.To,
						new Vector3(0,-1,-1),
						EZAnimation.cubicIn,
						.5f);
						
		StartRippleAnimation();
	}
	#endregion
	
	#region internal methods
	/// <summary>
	/// A single ripple is made up front, sibling of the tile and kept inactive, and reused for
	/// every ripple.
	/// </summary>
	void InstantiateRipple(){
		ripple = (GameObject)Instantiate(AnimationRipple);
		ripple.transform.parent = this.transform.parent;
		ripple.SetActiveRecursively(false);		
	}
	#endregion
	
	#region coroutines
	IEnumerator StartWhaleCoroutine(){		
		// wait for the player to end on the tile
		yield return new WaitForSeconds(penguinMethods.kDeathAnimationDelay);
		
		// immediately make the tile disappear (the art currently has a large black square over the entire tile)
		this.transform.localScale = new Vector3(0,0,0);
		
		// pick a random whale and set it to be in play
		GameObject newWhale = null;
		// Even or odd roll of 0..99 gives an equal pick between the two whales.
		if (Random.Range(0, 100) % 2 == 0) {
			newWhale = (GameObject)Instantiate(AnimationWhale1);
		} else {
			newWhale = (GameObject)Instantiate(AnimationWhale2);
		}
		newWhale.GetComponent<PackedSprite>().SetAnimCompleteDelegate( new SpriteBase.AnimCompleteDelegate( AnimationCompleteWhale ) );		

		// put the whale in the correct place - center of the object, sitting slightly under the tile (whale sprite is a top-down shot, need to hide a bit)
		newWhale.transform.localPosition = new Vector3(
			this.transform.parent.position.x + whaleOffset.x,
			this.transform.parent.position.y - GameManager.Instance.yTileOffset + whaleOffset.y,
			this.transform.parent.position.z + whaleOffset.z);
		
		// turn on deletion of the parent transform
		destroyParentAfterRipple = true;
	}
	
	#endregion
	
	#region helper methods
	void StartRippleAnimation(){
		// start the ripple animation - for multiple events - try to grab the already created ripple


		
		if (ripple != null) {
			ripple.SetActiveRecursively(true);
			
			Vector3 rippleOffset = new Vector3(
					transform.position.x,
					transform.position.y - .2f,
					transform.position.z + .2f
					);
					
			ripple.GetComponent<PackedSprite>().SetAnimCompleteDelegate( new SpriteBase.AnimCompleteDelegate( AnimationCompleteRipple ) );
			ripple.transform.position = rippleOffset;
			ripple.transform.rotation = Quaternion.Euler(90, 0, 0);
			return;
		}
	}
	
	#endregion
	
	#region coroutines
	
	IEnumerator TileFadeAndSinkCoroutine() {
		// The tile shakes for half a second before fading and sinking.
		yield return new WaitForSeconds(0.5f);
		
		if (sinkShake != null && sinkShake.GetSubject() == this.gameObject) {
			sinkShake.Stop();
		}
		
		// Fades to transparent grey in 0.3 s while the sink takes 0.5 s.
		sinkFade = FadeSprite.Do(
							spriteObject,
							EZAnimation.ANIM_MODE.To,
							new Color(.5f,.5f,.5f,0),
							EZAnimation.cubicIn,
							.3f);
		
		
		
		sinkDown = AnimatePosition.Do(
						this.gameObject,
						EZAnimation.ANIM_MODE.To,
						new Vector3(0,-1,-1),
						EZAnimation.cubicIn,
						.5f);

		
		StartRippleAnimation();
	}
	
	#endregion
}
