/// <summary>
/// Container class for players.
/// 
/// </summary>
public class Player 
{
	/// <summary>
	/// Declaration order fixes the int values, Red = 0 through Yellow = 3, so reordering changes
	/// them.
	/// </summary>
	public enum PlayerColor
	{
		Red,
		Green,
		Blue,
		Yellow
	}

	public enum ControllerType
	{
		human,
		computer
	}

	public int ID;
	public ControllerType controller;
	public int score;
	public PlayerColor color;
	public int numTiles;
	public int biggestFishTileCollected;
    public int numComputerPenguinsKilledInOneMove;
	
	/// <summary>
	/// Raises the start event.
	/// 
	/// </summary>
	void Start () 
	{
		score = 0;
		numTiles = 0;
	}
}
