using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class tileMethods : MonoBehaviour, System.IComparable<tileMethods> {
	
	// animation names for tile states
	private const string kAnimationNameFloat = "Tile_Float";
	private const string kAnimationNameSink = "Tile_Sink";
	
	public enum TileStates
	{
		Normal = 0,
		Highlighted,
		Dying_Normal,
		Dying_Whale
	}
	
	//Tile material (normal)
	public Material tileNormalMat;
	
	//Tile mesh
	public GameObject tileMesh;
	
	// reference to sprite code attached to the tileMesh
	private TileSprite tileSpriteObject;
	
	//tile is at row number of 
	public int row;
	
	//tile is at col number of
	public int col;
	
	//is true when the tile has been destroyed
	public bool isToBeDestroyed;
	
	//is set to true when there is a penguin on the tile
	public bool hasPenguin;
	
	//number of fish on the tile
	public int numberOfFish;
	
	//tile color when highlighted
	public Color BlueColorHighlight;
	public Color GreenColorHighlight;
	public Color RedColorHighlight;
	public Color YellowColorHighlight;
	
	// audio
	public AudioClip AudioSink;
	
	// score values used by ai
	public int numberOfPathsOut;
	public float schoolValue;		//the sum of the amount of fish in all squares acceptable to go to from this square. The sum of the fish there
	public int threatValue;
	
	// delay for animating tile sinking
	private float tileSinkDelay;

	// current state of tile animations/material
	private TileStates currentState;

	// comparison methods used to sort tile lists for AI evaluation
	public static System.Comparison<tileMethods> AISetupComparison = (tile1, tile2) => {
		// The setup score is school value plus paths out, sorted in ascending order.
		float value1 = tile1.schoolValue + tile1.numberOfPathsOut;
		float value2 = tile2.schoolValue + tile2.numberOfPathsOut;
		return value1.CompareTo(value2);
		};
	public static System.Comparison<tileMethods> AIMoveToComparison = (tile1, tile2) => {
		// calculate weighted algorithm for move to priority
		float value1 = tile1.numberOfFish * 5f + tile1.threatValue + tile1.schoolValue * (1f / tile1.numberOfPathsOut);
		float value2 = tile2.numberOfFish * 5f + tile2.threatValue + tile2.schoolValue * (1f / tile2.numberOfPathsOut);
		return  value1.CompareTo(value2);
	};
	
	public TileStates CurrentState
	{
		get
		{
			return currentState;
		}
		set
		{
			// Setting the same state again is ignored, so repeated highlight requests do not
			// restart the animation.
			if(currentState != value)
			{
				ChangeState(value);
			}
		}
	}
	
	// Use this for initialization
	void Start () {
	
		// get reference to animating script
		tileSpriteObject = tileMesh.GetComponent<TileSprite>();
	}
	
	// calculates the values for use in the AI's decision making
	public void CalculateTileValues(){
		
		numberOfPathsOut = GetNumberOfPathsOut();
		schoolValue = GetSchoolValue();
		threatValue = GetThreatValue();
	}
	
	public void HideTile()
	{
		// A tile sinks only once. Later calls do nothing, so the sink sound plays once.
		if(isToBeDestroyed)
		{
			return;
		}
		
		isToBeDestroyed = true;
		hasPenguin = false;
		
		tileSinkDelay = 0f;
		ChangeState(TileStates.Dying_Normal);
		
		// broken tile sound
		AudioManager.Instance.PlayAudioOneShot(AudioSink);
	}
	
	public void HideTile(float delay)
	{
		if(isToBeDestroyed)
		{
			return;
		}
		
		isToBeDestroyed = true;
		hasPenguin = false;
		
		// prepare delayed animation to sink
		tileSinkDelay = delay;
		// The state stays unchanged until the delay ends, so a highlight during the delay is
		// stopped by the Dying_Normal transition.
		StartCoroutine("CoroutineDelayTileSinkAnimation");
	}
	
	public void HideTileWithPenguin()
	{
		if(isToBeDestroyed)
		{
			return;
		}
		
		isToBeDestroyed = true;
		hasPenguin = true;
		
		// This marks the tile as destroyed without entering a Dying state, so the whale animation
		// is left to the sprite.
		tileSpriteObject.StartAnimationWhale();
	}
	
	/// <summary>
	/// Natural ordering is by fish count only, which is separate from the two AI comparisons.
	/// </summary>
	public int CompareTo(tileMethods other)
	{
		return numberOfFish.CompareTo(other.numberOfFish);
	}
	
	// transition between animation and mesh states
	private void ChangeState(TileStates newState)
	{
		switch(newState)
		{

		// tile has been destroyed
		case TileStates.Dying_Normal:
			if(currentState == TileStates.Highlighted)
			{
				tileSpriteObject.StopHighlightAnimation();
			}
			tileSpriteObject.StartSinkAnimation();
			break;

		// tile has been reset
		case TileStates.Normal:
			
			// don't reset if we're waiting for tile to sink or whale to die repeatedly
			if(currentState == TileStates.Dying_Normal || currentState == TileStates.Dying_Whale)
			{
				return;
			}
			else if(currentState == TileStates.Highlighted)
			{
				tileSpriteObject.StopHighlightAnimation();
			}
			tileMesh.renderer.material = tileNormalMat;
			break;

		// player is considering this tile
		case TileStates.Highlighted:
			
			// show next player's colored highlight animation
			tileSpriteObject.StartHighlightAnimation(GetFinalColor());
			break;
		}
		
		// Every other state is stored after its animation has started, so the checks above see the
		// previous state.
		currentState = newState;
	}
	
	private IEnumerator CoroutineDelayTileSinkAnimation()
	{
		yield return new WaitForSeconds(tileSinkDelay);
		
		ChangeState(TileStates.Dying_Normal);
		
		// broken tile sound
		AudioManager.Instance.PlayAudioOneShot(AudioSink);
	}
	
	// used to determine which color the tiles will turn to when it shows the highlight state
	private Color GetFinalColor()
	{
		// The highlight takes the colour of the player whose turn it is now. playerTurn must be a
		// valid index into players.
		Player.PlayerColor color = GameManager.players[GameManager.playerTurn].color;

		if(color == Player.PlayerColor.Red)
		{
			return RedColorHighlight;
		}
		else if(color == Player.PlayerColor.Blue)
		{
			return BlueColorHighlight;
		}
		else if(color == Player.PlayerColor.Green)
		{
			return GreenColorHighlight;
		}
		else if(color == Player.PlayerColor.Yellow)
		{
			return YellowColorHighlight;
		}
		
		Debug.Log("Warning - tileMethods.GetFinalColor() - Unfamiliar with player color: " + color);
		return Color.white;
	}
	
	
	
	private int GetNumberOfPathsOut(){
		//this will calculate the number of available moves from this location and returns the count integer
		int count = 0;
		
		GameObject tile;
		
		//look 2 left
		tile = HelperMethods.GetTileForPos(row, col - 2);
		if(tile != null){
			tileMethods tileMe = tile.GetComponent<tileMethods>();
			if(!tileMe.isToBeDestroyed && !tileMe.hasPenguin){
				count++;
			}
		}
		
		//look bottom left
		tile = HelperMethods.GetTileForPos(row + 1, (col - 1));
		if(tile != null){
			tileMethods tileMe = tile.GetComponent<tileMethods>();
			if(!tileMe.isToBeDestroyed && !tileMe.hasPenguin){
				count++;
			}
		}
		//look bottom right
		tile = HelperMethods.GetTileForPos(row + 1, col + 1);
		if(tile != null){
			tileMethods tileMe = tile.GetComponent<tileMethods>();
			if(!tileMe.isToBeDestroyed && !tileMe.hasPenguin){
				count++;
			}
		}
		//look 2 right
		tile = HelperMethods.GetTileForPos(row, col + 2);
		if(tile != null){
			tileMethods tileMe = tile.GetComponent<tileMethods>();
			if(!tileMe.isToBeDestroyed && !tileMe.hasPenguin){
				count++;
			}
		}
		
		//look top right
		tile = HelperMethods.GetTileForPos(row - 1, col + 1);
		if(tile != null){
			tileMethods tileMe = tile.GetComponent<tileMethods>();
			if(!tileMe.isToBeDestroyed && !tileMe.hasPenguin){
				count++;
			}
		}
		
		//look top left
		tile = HelperMethods.GetTileForPos(row - 1, col - 1);
		if(tile != null){
			tileMethods tileMe = tile.GetComponent<tileMethods>();
			if(!tileMe.isToBeDestroyed && !tileMe.hasPenguin){
				count++;
			}
		}
		
		return count;
	}
	
	private float GetSchoolValue(){
	//this will calculate the number of fish that can be reached from this location
		
		float count = 0;
		
		List<int[]> availableMoves = HelperMethods.GetLegalMovesWithDistance(row, col);
		
		GameObject tile = null;
		
		foreach(int[] move in availableMoves) {
			
			tile = HelperMethods.GetTileForPos(move[0], move[1]);
			
			// The returned move positions must point to existing tiles, because a null tile here
			// would throw.
			count += tile.GetComponent<tileMethods>().numberOfFish;
		}
		
		return count;
	}
	
	private int GetThreatValue(){
		//this will calculate the number of penguins that can reach this tile
		
		int count = 0;
		
		List<GameObject> penguinList = HelperMethods.PenguinsThatCanReachPos(row, col);
		
		foreach(GameObject penguin in penguinList){
			
			// Only penguins of other players count as threats to this tile.
			if(penguin.GetComponent<penguinMethods>().ownedBy != GameManager.playerTurn){  // not me
				count++;
			}

		}

		return count;
	}
}
