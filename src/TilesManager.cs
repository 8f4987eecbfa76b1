/*
 * Runs the shared per-frame tile effects of the game scene: a pulsing highlight tint on registered
 * sprites and a queue of tiles hidden one at a time after random delays. Other code finds it
 * through Instance by the "GameController" tag. StartTileHighlighting picks the current player's
 * colour, and Update then blends each registered sprite between white and that colour.
 * AddOrphanTiles adds tiles to the queue without duplicates, and Update hides the first tile once
 * its delay has passed, then schedules the next.
 */
using UnityEngine;
using System.Collections.Generic;

public class TilesManager : MonoBehaviour {
	
	private const float kHighlightCycleDurationSeconds = .8f;
	
	/// <summary>
	/// In seconds; each gap between two hides is drawn uniformly from this range.
	/// </summary>
	private const float kTileDeathMinDuration = 0.1f;
	private const float kTileDeathMaxDuration = 0.4f;
	
	private static TilesManager singletonInstance;
	/// <summary>
	/// The lookup is lazy; if no tagged object exists it returns null and tries again on the next
	/// access.
	/// </summary>
	public static TilesManager Instance {
		get {
			if (singletonInstance == null) {
				GameObject tilesManager = GameObject.FindGameObjectWithTag("GameController");
				if (tilesManager) {
					singletonInstance = tilesManager.GetComponent<TilesManager>();
				}
			}
			
			return singletonInstance;
		}
	}

	
	public static float colorHighlightPercent=1.0f;		
	private List<PackedSprite> tilesHighlighting = new List<PackedSprite>();
	public Color blueHighlightColor;
	public Color greenHighlightColor;
	public Color redHighlightColor;
	public Color yellowHighlightColor;
	private Color highlightColor;
	
	private bool isHighlighting;
	private float highlightStartTimestamp;
	
	#region TileDeath properties
	private float nextTileDeathStartTimestamp;
	private List<tileMethods> tileDeathQueue = new List<tileMethods>();
	#endregion
	
	private List<GameObject> tilesShrinking = new List<GameObject>();
	
	private GameObject tileVerifying;
	
	//This function checks to see if there are any tiles that need to be removed this run.
	void Update(){
		if (isHighlighting) {
			// |sin(1.5t)| repeats about every 2.09 seconds, going from white at 0 to full colour
			// near 1.05 seconds.
			colorHighlightPercent = Mathf.Abs(Mathf.Sin((Time.time - highlightStartTimestamp) * 1.5f));
			foreach (PackedSprite spriteToHighlight in tilesHighlighting) {
				spriteToHighlight.Color = Color.Lerp(Color.white, highlightColor, colorHighlightPercent);
			}
		}		
		
		// Hides at most one tile per frame, even when several delays have passed.
		if (tileDeathQueue.Count > 0 && Time.time > nextTileDeathStartTimestamp) {
			tileDeathQueue[0].HideTile();
			tileDeathQueue.RemoveAt(0);
			FindNextTileDeathTime();
		}
	}
	
	#region Public Methods
	public void AddOrphanTiles(List<tileMethods> toAdd) {
		bool wasEmpty = tileDeathQueue.Count == 0;
		foreach (tileMethods tile in toAdd) {
			if (tileDeathQueue.Contains(tile)) {
				continue;
			}
			
			tileDeathQueue.Add(tile);
		}
		
		// Schedules only when the queue was empty, so adding tiles does not push back a hide
		// already pending.
		if (wasEmpty) {
			FindNextTileDeathTime();
		}
	}
	
	public void AddHighlightTile(PackedSprite toHighlight) {
		if (tilesHighlighting.Contains(toHighlight)) {
			return;
		}
		
		tilesHighlighting.Add(toHighlight);
	}
	
	public void ClearHighlightTiles() {
		tilesHighlighting.Clear();
	}
	
	public void GrowTile(tileMethods tileToGrow){
		tilesShrinking.Clear();
	}
	
	public void RevertTileGrow(){
	}
	
	public void RemoveHighlightTile(PackedSprite toStopHighlighting) {
		tilesHighlighting.Remove(toStopHighlighting);
		// Set back to white at once, since Update no longer touches this sprite.
		toStopHighlighting.Color = Color.white;
	}
	
	public void StartTileHighlighting() {
		colorHighlightPercent = 0;
		highlightStartTimestamp = Time.time;
		isHighlighting = true;
		// The colour is picked once here, so a change of turn needs another call to change the
		// tint.
		highlightColor = GetHighlightColor();
	}
	
	public void StopTileHighlighting() {
		// Colours are reset but the list is kept, so a later start tints the same sprites again.
		foreach (PackedSprite spriteToHighlight in tilesHighlighting) {
			spriteToHighlight.Color = Color.white;
		}
		isHighlighting = false;
	}
	#endregion
	
	#region Private Methods
	
	private void FindNextTileDeathTime() {
		float nextTimeDif = Random.Range(kTileDeathMinDuration, kTileDeathMaxDuration);
		nextTileDeathStartTimestamp = Time.time + nextTimeDif;
	}
	
	private Color GetHighlightColor() {
		// Uses the current turn's player; an unknown colour is logged and falls back to white.
		Player.PlayerColor playerColor = GameManager.players[GameManager.playerTurn].color;
		if (playerColor == Player.PlayerColor.Red) {
			return redHighlightColor;
		} else if (playerColor == Player.PlayerColor.Blue) {
			return blueHighlightColor;
		} else if (playerColor == Player.PlayerColor.Green) {
			return greenHighlightColor;
		} else if (playerColor == Player.PlayerColor.Yellow) {
			return yellowHighlightColor;
		}
		
		Debug.Log("Warning - TilesManager.GetHighlightColor() - Unfamiliar with player color: " + playerColor);
		return Color.white;
	}
	
	#endregion

}
