/*
 * Static queries and tile-state helpers for a hex board kept in GameManager.tilesArray, indexed
 * [row, col]. A tile's six neighbours sit at col±2 on its own row and at row±1, col±1.
 * Straight-line moves are built from GetHeading, IncrementForHeading and TilesToCross, then
 * checked by IsLegalMove or GetLegalMoveDistance; the GetLegalMoves variants apply those checks to
 * every cell of the array. TileNeighbors drives the searches that find orphaned regions, isolated
 * penguins and the richest path for an isolated penguin. Penguin queries search scene objects
 * tagged "penguin", while the highlight helpers set tile states and then start or stop
 * highlighting through TilesManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelperMethods : MonoBehaviour 
{
	
	/// <summary>
	/// The values 0 to 5 match the plain ints that GetHeading returns and that IncrementForHeading
	/// and WalkFromPosUntilObstacle take; those methods work with the ints rather than this enum.
	/// </summary>
	public enum Headings
	{
		HEXEAST = 0,
		HEXSOUTHEAST,
		HEXSOUTHWEST,
		HEXWEST,
		HEXNORTHWEST,
		HEXNORTHEAST
	};
	

	
	// finds the most profitable path for an isolated penguin
	public static List<tileMethods> FindBestIsolatedPenguinPath(penguinMethods startPenguin)
	{
		// start with the penguin's current tile
		GameObject tileOfPenguin = startPenguin.GetCurrentTile();

		tileMethods startTile = tileOfPenguin.GetComponent<tileMethods>();
		
		// create an empty path to build on
		List<tileMethods> currentPath = new List<tileMethods>();
		
		// A List of paths that we can loop through to find the best one
		List<List<tileMethods>> possiblePaths = new List<List<tileMethods>>();
		
		// Get the total number of tiles in the tile network (islandSize)
		List<tileMethods> touchedTiles = new List<tileMethods>();
		// Flood fill of penguin-free tiles reachable from the start tile; the start tile holds the
		// penguin itself, so it is not added here.
		GetConnectedTilesWithoutPenguinsStartingWith (startTile, ref touchedTiles);
		
		// The +1 counts the start tile, so islandSize is the length a path needs to visit every
		// tile of the island. Example: the start tile plus four free connected tiles gives
		// touchedTiles.Count 4 and islandSize 5.
		int islandSize = touchedTiles.Count + 1;
		
		// PathsFromTile records every dead-end path it meets and returns early once one path
		// reaches islandSize. possiblePaths therefore holds at least one path, and bestMove below
		// is set; each path begins with the start tile, whose fish are counted too.
		PathsFromTile (startTile, currentPath, ref possiblePaths, islandSize);
		
		// Loop through all the paths and find the one with the most fish
		int totalFish = -1;
		// Starting at -1 lets the first path win even with zero fish; the strict > keeps the
		// earliest path among equal totals.
		int bestMoveFishCount = -1;
		List<tileMethods> bestMove = null;
		
		foreach(List<tileMethods> path in possiblePaths)
		{
			totalFish = 0;
			
			foreach(tileMethods tile in path)
			{
				totalFish += tile.numberOfFish;
			}
			
			if(totalFish > bestMoveFishCount)
			{
				bestMove = path;
				bestMoveFishCount = totalFish;
			}
		}
		
		
		// returns the most profitable movements to make
		return bestMove;
	}
	
	/// <summary>
	/// Maps a move to a heading int. On the same row it gives 0 if the column grows, else 3. On an
	/// exact diagonal (equal absolute row and column change) it gives 5 or 1 when the column grows,
	/// for a rising or falling row, and 4 or 2 when the column shrinks. Anything else falls through
	/// to 0, so callers test for a row or diagonal first. Example: (2,2) to (4,4) gives 5; (2,2) to
	/// (1,1) gives 2.
	/// </summary>
	public static int GetHeading(int startRow, int startCol, int endRow, int endCol)
	{
		
		int heading = 0;
		
		bool SameRow 	= (startRow == endRow);
		bool SameAngle 	= Mathf.Abs (endRow - startRow) == Mathf.Abs (endCol - startCol);
		
		if(SameRow)
		{
			if(endCol - startCol > 0)
				heading = 0;
			else
				heading = 3;
				
		}
		else if(SameAngle)
		{
			if(endCol - startCol > 0)
			{
				if(endRow - startRow > 0)
					heading = 5;
				else
					heading = 1;
			}
			else
			{
				if(endRow - startRow > 0)
					heading = 4;
				else
					heading = 2;
			}
		}
		
		return heading;
	}
	
	/// <summary>
	/// Returns every scene object tagged "penguin" whose penguinMethods state is not Dying.
	/// </summary>
	public static List<GameObject> GetAllPenguins()
	{
		
		List<GameObject> returnList = new List<GameObject>();
		
		GameObject[] penguins = GameObject.FindGameObjectsWithTag("penguin");
		
		foreach(GameObject penguin in penguins)
		{		
			
			if (penguin.GetComponent<penguinMethods>().CurrentState != penguinMethods.PenguinStates.Dying)
				returnList.Add(penguin);
		}
		return returnList;
	}
	
	/// <summary>
	/// Tests every non-null cell of the tile array with IsLegalMove from (row, col) and returns the
	/// passing positions as {row, col} pairs, in array-scan order. Tiles marked isToBeDestroyed are
	/// dropped before that heavier check.
	/// </summary>
	public static List<int[]> GetLegalMoves(int row, int col)
	{
        List<int[]> returnList = new List<int[]>();
		
		tileMethods tile = null;
		GameObject tileObject;
		
		GameObject[,] tilesArray = GameManager.tilesArray;
		
		int x, y;
		
		int tilesArrayXLength = tilesArray.GetLength(0);
		int tilesArrayYLength = tilesArray.GetLength(1);
		
		for(x = 0; x < tilesArrayXLength; x++)
		{
			for(y = 0; y < tilesArrayYLength; y++)
			{
				tileObject = tilesArray[x,y];
				if(tileObject != null)
				{
					tile = tileObject.GetComponent<tileMethods>();
					if(tile != null)
					{
						if(!tile.isToBeDestroyed && IsLegalMove(row, col, tile.row, tile.col))
						{
							int[] TilePosition = {tile.row, tile.col};
							returnList.Add(TilePosition);
						}
					}
				}
			}
		}

        return returnList;
	}
	
	/// <summary>
	/// Same whole-array scan as GetLegalMoves, but each reachable tile is kept with its step count
	/// as {row, col, distance}; GetLegalMoveDistance returns -1 for unreachable tiles, and those
	/// are left out.
	/// </summary>
	public static List<int[]> GetLegalMovesWithDistance(int row, int col)
	{
        List<int[]> returnList = new List<int[]>();
		tileMethods tile = null;
		int distance = -1;
		
		GameObject tileObject;
		
		GameObject[,] tilesArray = GameManager.tilesArray;
		int x, y;
		
		int tilesArrayXLength = tilesArray.GetLength(0);
		int tilesArrayYLength = tilesArray.GetLength(1);
	
		for(x = 0; x < tilesArrayXLength; ++ x)
		{
			for(y = 0; y < tilesArrayYLength; ++ y)
			{
				tileObject = tilesArray[x,y];
				
				if(tileObject != null)
				{
					tile = tileObject.GetComponent<tileMethods>();
					
					distance = GetLegalMoveDistance(row, col, tile.row, tile.col);
					
					if(distance >= 0)
					{
						int[] TilePosition = {tile.row, tile.col, distance};
						returnList.Add( TilePosition );
					}
				}
			}
		}

        return returnList;
	}
	
	/// <summary>
	/// Unions the legal moves of every non-dying penguin of the player, keeping one entry per
	/// row/col pair so a tile reachable by two penguins appears once.
	/// </summary>
	public static List<int[]> GetLegalMovesForPlayer(int player)
	{
		List<int[]> returnList = new List<int[]>();
		
		List<GameObject> playersPenguins = GetPenguinsForPlayer(player);
		
		foreach(GameObject penguinObj in playersPenguins)
		{
			int row = penguinObj.GetComponent<penguinMethods>().GetCurrentTile().GetComponent<tileMethods>().row;
			int col = penguinObj.GetComponent<penguinMethods>().GetCurrentTile().GetComponent<tileMethods>().col;
			
			List<int[]> legalMovesForPenguin = GetLegalMoves(row, col);
			foreach (int[] move in legalMovesForPenguin)
			{
				if(!returnList.Exists(m => m[0] == move[0] && m[1] == move[1]))
					returnList.Add(move);
			}
		}
		
		return returnList;
	}
	
	/// <summary>
	/// Runs the same checks as IsLegalMove, but returns the number of steps along the line instead
	/// of true, and -1 for any failure. The start tile is not counted and the end tile is. Example:
	/// (2,2) to (2,8) has heading 0 and crosses (2,4), (2,6), (2,8), so the distance is 3.
	/// </summary>
	public static int GetLegalMoveDistance(int startRow, int startCol, int endRow, int endCol)
	{
		
		if(startRow == endRow && startCol == endCol)
			return -1;
			
		if(GetTileForPos(endRow, endCol).GetComponent<tileMethods>().isToBeDestroyed)
			return -1;
		
		if(TileHasPenguin(endRow, endCol))
			return -1;
			
		bool SameRow 	= (startRow == endRow);
		bool SameAngle 	= Mathf.Abs (endRow - startRow) == Mathf.Abs (endCol - startCol);
		
		// Only a row or an exact diagonal can be a move; rejecting everything else here also keeps
		// GetHeading off its fall-through value of 0.
		if(SameAngle == false && SameRow == false)
			return -1;
		
		int heading = GetHeading(startRow, startCol, endRow, endCol);
		
		
		// Every tile on the line, the target included, must exist, must not be marked for
		// destruction and must hold no penguin, so a gap or a penguin blocks every tile beyond it.
		List<int[]> tilesToCross = TilesToCross(startRow, startCol, endRow, endCol, heading);
		
		for(int x = 0; x < tilesToCross.Count; x ++)
		{
			
			int[] tile = tilesToCross[x];
			
			bool TileExists = TileDoesExist(tile[0], tile[1]);
			if(TileExists == false)
				return -1;
			
			bool PenguinInPlace = TileHasPenguin(tile[0], tile[1]); 
			if(PenguinInPlace)
				return -1;
		}
		
		return tilesToCross.Count;
	}
	
	
	
	/// <summary>
	/// Recursive flood fill that appends to touchedTiles each tile reachable from startTile through
	/// penguin-free, non-destroyed neighbours. All new neighbours are added before any recursion,
	/// so sibling branches skip them. Callers pass an empty list to collect one region.
	/// </summary>
	public static void GetConnectedTilesWithoutPenguinsStartingWith(tileMethods startTile, ref List<tileMethods> touchedTiles)
	{
		// get the neighbors that we haven't visited yet (not in touched tiles) and are valid movement targets
		List<tileMethods> neighbors = TileNeighbors(startTile);
		List<tileMethods> validNeighbors = new List<tileMethods>();
		
		foreach(var neighbor in neighbors)
		{
			if (!touchedTiles.Contains(neighbor) && !neighbor.hasPenguin)
				validNeighbors.Add(neighbor);
		}
		
		// add all valid neighbors to the touched tiles
		foreach(var neighbor in validNeighbors)
		{
			touchedTiles.Add(neighbor);
		}
		
		// call this function one each new tile to add new tiles to the touched Tiles
		foreach(var neighbor in validNeighbors)
		{
			GetConnectedTilesWithoutPenguinsStartingWith(neighbor, ref touchedTiles);
		}
	}
	
	/// <summary>
	/// Tagged "penguin" objects owned by the given player index and not in the Dying state.
	/// </summary>
	public static List<GameObject> GetPenguinsForPlayer(int player)
	{
		List<GameObject> returnList = new List<GameObject>();
		
		GameObject[] penguins = GameObject.FindGameObjectsWithTag("penguin");
		
		foreach(GameObject penguin in penguins)
		{
			penguinMethods pm = penguin.GetComponent<penguinMethods>();
			
			if(pm.ownedBy == player && pm.CurrentState != penguinMethods.PenguinStates.Dying)
				returnList.Add(penguin);
		
		}
		return returnList;
	}
	
	/// <summary>
	/// Returns null for a position outside the array bounds; an in-range cell may itself be null.
	/// Callers that chain GetComponent, such as TileHasPenguin, need a tile at the position.
	/// </summary>
	public static GameObject GetTileForPos(int row, int col)
	{

		int rows = GameManager.tilesArray.GetLength(0);
		int cols = GameManager.tilesArray.GetLength(1);
		
		if(row >= rows || row <0 || col >= cols || col <0)
			return null;
		
		GameObject ourTile = GameManager.tilesArray[row, col];
	
		return ourTile;
	}
	
	/// <summary>
	/// Builds a name such as "tile_3_5" for row 3, column 5.
	/// </summary>
	public static string GetTileNameForPos(int row, int col)
	{
		return "tile_" + row + "_" + col;
	}
	
	/// <summary>
	/// Stops TilesManager highlighting, clears its highlight list, resets every tagged tile to
	/// Normal, then reverts tile growth.
	/// </summary>
	public static void HideAllTileHighlights()
	{
		TilesManager.Instance.StopTileHighlighting();
		TilesManager.Instance.ClearHighlightTiles();
		
		GameObject[] allTiles = GameObject.FindGameObjectsWithTag("tile");
		
		foreach (GameObject tileObj in allTiles)
		{
			
			tileMethods tile = tileObj.GetComponent<tileMethods>();
			tile.CurrentState = tileMethods.TileStates.Normal;
		}
		
		TilesManager.Instance.RevertTileGrow();
	}
	
	/// <summary>
	/// After a tile is removed, walks each region touching it and returns the tiles of regions that
	/// can no longer reach any penguin. OrphanHelperTileIsConnectedToPenguin walks one region
	/// breadth-first; when it fails, its touchedTiles holds that whole region.
	/// </summary>
	public static List<tileMethods> HideOrphanTiles(tileMethods tileRemoved)
	{
		List<tileMethods> verifiedOK 			= new List<tileMethods>();
		List<tileMethods> toCheck 				= new List<tileMethods>();
		List<tileMethods> touchedTiles 		= new List<tileMethods>(); 
		List<tileMethods> orphanedTiles 		= new List<tileMethods>(); 
		
		List<tileMethods> nieghbors = TileNeighbors(tileRemoved);
		foreach(tileMethods tile in nieghbors)
		{
			// Regions already shown to reach a penguin, or already found orphaned, are skipped, so
			// each region is walked at most once.
			if(verifiedOK.Contains(tile) || orphanedTiles.Contains(tile))
				continue;

			// The work lists are reused across regions, so they are emptied before each walk.
			// verifiedOK is kept, so a later walk stops as soon as it touches a region already
			// known to reach a penguin.
			toCheck.Clear();
			touchedTiles.Clear();
			
			if(OrphanHelperTileIsConnectedToPenguin(tile, ref toCheck, ref touchedTiles, ref verifiedOK))
				continue;

			orphanedTiles.AddRange(touchedTiles);
			
		}
		
		return orphanedTiles;
	}
	
	/// <summary>
	/// Highlights each tile holding exactly one fish and no penguin, then starts highlighting.
	/// </summary>
	public static void HighlightSetupTiles()
	{

		GameObject[] allTiles = GameObject.FindGameObjectsWithTag("tile");
		
		foreach (GameObject tileObj in allTiles)
		{
			
			tileMethods tile = tileObj.GetComponent<tileMethods>();
			if(tile.numberOfFish == 1 && tile.hasPenguin == false)
				tile.CurrentState = tileMethods.TileStates.Highlighted;
			
		}
		
		
		TilesManager.Instance.StartTileHighlighting();
	}
	
	/// <summary>
	/// Highlights the tile under each non-dying penguin of the given player, then starts
	/// highlighting.
	/// </summary>
	public static void HighlightPlayersPenguins(int playerTurn)
	{
		List<GameObject> penguins = GetPenguinsForPlayer(playerTurn);
		
		foreach(GameObject penguin in penguins)
		{
			tileMethods tile = penguin.GetComponent<penguinMethods>().GetCurrentTile().GetComponent<tileMethods>();
			tile.CurrentState = tileMethods.TileStates.Highlighted;
		}
		
		TilesManager.Instance.StartTileHighlighting();
	}
	
	/// <summary>
	/// A move is legal when the target differs from the start, is not marked for destruction, has
	/// no penguin, and lies on the same row or an exact diagonal. Every tile from the first step
	/// through the target must also exist and be penguin-free. Example: from (2,2), the target
	/// (5,5) is checked through (3,3), (4,4), (5,5), while (4,5) fails the line test.
	/// </summary>
	public static bool IsLegalMove(int startRow, int startCol, int endRow, int endCol)
	{
		
		if(startRow == endRow && startCol == endCol)
			return false;
		
		if(GetTileForPos(endRow, endCol).GetComponent<tileMethods>().isToBeDestroyed)
			return false;
		
		if(TileHasPenguin(endRow, endCol))
			return false;
		
		bool SameRow 	= (startRow == endRow);
		bool SameAngle 	= Mathf.Abs (endRow - startRow) == Mathf.Abs (endCol - startCol);
		
		if(SameAngle == false && SameRow == false)
			return false;
		
		int heading = GetHeading(startRow, startCol, endRow, endCol);
		
		List<int[]> tilesToCross = TilesToCross(startRow, startCol, endRow, endCol, heading);
		
		for(int x = 0; x < tilesToCross.Count; x ++)
		{
			
			int[] tile = tilesToCross[x];
			
			bool TileExists = TileDoesExist(tile[0], tile[1]);
			if(TileExists == false)
				return false;
			
			bool PenguinInPlace = TileHasPenguin(tile[0], tile[1]); 
			if(PenguinInPlace)
				return false;
		}
		
		return true;
	}
	
	
	
	/// <summary>
	/// A penguin is at risk when exactly one free neighbour is left and any other player has a
	/// legal move onto that tile.
	/// </summary>
	public static bool IsPenguinAtRisk(penguinMethods penguinAtRisk)
	{
		// get current tile			
		GameObject myTile = penguinAtRisk.GetCurrentTile();	
		
		tileMethods myTileMethods = myTile.GetComponent<tileMethods>();
		
		// list of our neighbors
		List<tileMethods> neighbors = TileNeighbors(myTileMethods);
		
		// remove any from our list that have penguin or is destroyed
		tileMethods aVictim = null;
		for(int x = 0; x < neighbors.Count; x ++)
		{	
			aVictim = neighbors[x];
			
			if(aVictim.hasPenguin || aVictim.isToBeDestroyed)
			{
				neighbors.Remove(aVictim);
				// Removing shifts later items down by one, so the index steps back to examine the
				// item that moved into this slot.
				x--;
			}		
		}
		
		// if there is more than one neighbor left we aren't at risk
		if(neighbors.Count != 1)
			return false;
		
		// only left with one target, so check which tile it is
		tileMethods targetTile = neighbors[0];
		
		// if this is a legal move for any other player then we are at risk 
		for(int x = 0; x < GameManager.players.Length; x++)
		{
			// Player indices run over GameManager.players and are compared with ownedBy, so only
			// the penguin's own player is skipped.
			if(x == penguinAtRisk.ownedBy)
				continue;
			
			List<int[]> legalMovesForPlayer = GetLegalMovesForPlayer(x);
			
			foreach(int[] legalMove in legalMovesForPlayer)
			{
				if(legalMove[0] == targetTile.row && legalMove[1] == targetTile.col)
					return true;
			}
			
			
		}
		
		return false;
	}


	/// <summary>
	/// Searches outward from the penguin's tile and returns true when no reachable tile holds a
	/// penguin of another player. A penguin with no current tile gives false. Only the first ring
	/// of neighbours drops penguin tiles; IsolationHelperIsPenguinIsolated queues later tiles
	/// regardless and stops on the first one whose penguin has another owner.
	/// </summary>
	public static bool IsPenguinIsolated(penguinMethods penguinIsolated)
	{
		// get our penguins current tile
		GameObject myTile = penguinIsolated.GetCurrentTile();
		
		if(myTile == null)
			return false;
		
		List<penguinMethods> AllPenguins = new List<penguinMethods>();
		
		GameObject[] AllPenguinObjects = GameObject.FindGameObjectsWithTag("penguin");
		foreach(GameObject penguinObj in AllPenguinObjects)
		{
			penguinMethods penguinMeth = penguinObj.GetComponent<penguinMethods>();
			
			if(penguinMeth && penguinMeth.CurrentState != penguinMethods.PenguinStates.Dying)		
				AllPenguins.Add(penguinMeth);
		}
		
		// prime the code to check by getting our tiles neighbors
		tileMethods myTileTileMethods = myTile.GetComponent<tileMethods>();
		List<tileMethods> tilesToCheck = new List<tileMethods>();
		List<tileMethods> alreadyChecked = new List<tileMethods>();
		List<tileMethods> myNeighbours = TileNeighbors(myTileTileMethods);
		
		// skip neighbors that already hold a penguin
		foreach(tileMethods neighbor in myNeighbours)
		{
			if(neighbor.hasPenguin)
				continue;
			
			tilesToCheck.Add(neighbor);
		}
		
		// add our current tile to the list we've already checked
		alreadyChecked.Add(myTileTileMethods);
		
		// call our recursive function
		return IsolationHelperIsPenguinIsolated(penguinIsolated, tilesToCheck, alreadyChecked, AllPenguins);
		
	}

	
	/// <summary>
	/// Looks for a legal move whose landing tile borders an enemy penguin that has at most one
	/// penguin-free neighbour. The landing tile is itself free and adjacent to that penguin, so the
	/// count is exactly one, and it is the landing tile. Among such victims, the one whose owner
	/// has the highest score wins, the first found on ties. The out values carry that penguin and
	/// its landing tile, and both are null when false is returned.
	/// </summary>
	public static bool IsPenguinKiller(penguinMethods penguinKiller, out penguinMethods victim, out tileMethods killerMoveTile)
	{
		// our move will lead to a kill if :
		// 		- We end up on a tile with more than 1 other neighbor
		// 		- That neighbor has a dude
		// 		- that dude has at most one free neighbor left
		
		
		List<int[]> legalMoves = GetLegalMoves(penguinKiller.onRow, penguinKiller.onCol);
		
		List<penguinMethods> AllPenguins = new List<penguinMethods>();
		
		GameObject[] AllPenguinObjects = GameObject.FindGameObjectsWithTag("penguin");
		foreach(GameObject penguinObj in AllPenguinObjects)
		{
			penguinMethods penguinMeth = penguinObj.GetComponent<penguinMethods>();
			
			if(penguinMeth && penguinMeth.CurrentState != penguinMethods.PenguinStates.Dying)		
				AllPenguins.Add(penguinMeth);
		}
		
		tileMethods startTile = penguinKiller.GetCurrentTile().GetComponent<tileMethods>();
		tileMethods legalMoveTile = null;
		List<tileMethods> legalMoveTileNeighbors = new List<tileMethods>();
		
		int bestVictimScore = -1;
		
		penguinMethods victimFound = null;
		tileMethods moveTheKillerMakes = null;
		foreach(int[] legalMove in legalMoves)
		{
			legalMoveTile = GameManager.tilesArray[legalMove[0], legalMove[1]].GetComponent<tileMethods>();
			legalMoveTileNeighbors = TileNeighbors(legalMoveTile);
			
			// get rid of our tile from list (shouldn't count as a kill)
			legalMoveTileNeighbors.Remove(startTile);
			
			// With the killer's own tile removed, the landing tile must still touch at least two
			// other tiles to be considered.
			if(legalMoveTileNeighbors.Count <= 1)
				continue;
			
			foreach(tileMethods legalMoveTileNeighborsTile in legalMoveTileNeighbors)
			{
				if(legalMoveTileNeighborsTile.hasPenguin)
				{
					List<tileMethods> victimNeighbors = TileNeighbors(legalMoveTileNeighborsTile);
					List<tileMethods> empty = new List<tileMethods>();
					
					foreach(tileMethods victimNeighbor in victimNeighbors)
					{
						if(!victimNeighbor.hasPenguin)
							empty.Add(victimNeighbor);
					}
					
					if(empty.Count > 1)
						continue;
					else
					{
						
						foreach(penguinMethods penguin in AllPenguins)
						{
							if(penguin.onRow == legalMoveTileNeighborsTile.row && penguin.onCol == legalMoveTileNeighborsTile.col)
							{
								// A penguin of the killer's own player is never a victim; break
								// ends the penguin scan for this tile.
								if(penguin.ownedBy == penguinKiller.ownedBy)
									break;	
																
								// Starting at -1 lets a score of 0 qualify.
								if(GameManager.players[penguin.ownedBy].score > bestVictimScore)
								{
									victimFound = penguin;
									moveTheKillerMakes = legalMoveTile;
									bestVictimScore = GameManager.players[penguin.ownedBy].score;
								}
							}
						}
					}
				}
			}
		}
		
		victim = victimFound;
		killerMoveTile = moveTheKillerMakes;
		
		return (victim != null);
	}

	/// <summary>
	/// Returns 8 for two players, 9 for three, 8 for four, and 1 for any other count.
	/// </summary>
	public static int NumberOfPenguinsAllowed(int numPlayers)
	{
		
		if(numPlayers == 2)
			return 8;
		else if(numPlayers == 3)
			return 9;
		else if(numPlayers == 4)
			return 8;
		
		return 1;
	}
		
	/// <summary>
	/// For each of the six headings from (row, col), takes the first penguin met on a clear
	/// straight line before a missing or doomed tile. The result is the penguins that have an
	/// unblocked line to the position.
	/// </summary>
	public static List<GameObject> PenguinsThatCanReachPos(int row, int col)
	{
		List<GameObject> returnList = new List<GameObject>();
		
		for(int i = 0; i < 6; i++) // heading's can't be more than 6 because you can always go to one of the six headings from a tile
		{
			GameObject penguin = WalkFromPosUntilObstacle(row, col, i);	// is there a penguin on this heading?
			if(penguin)
				returnList.Add(penguin);
		}
		
		return returnList;
	}
	
	/// <summary>
	/// Highlights each legal target from (row, col), then starts highlighting.
	/// </summary>
	public static void ShowLegalMoves(int row, int col)
	{
		List<int[]> legalMoves = GetLegalMoves(row, col);
		
		foreach(int[] legalMove in legalMoves)
		{
			GameObject legalTileObj = GetTileForPos(legalMove[0], legalMove[1]);
			
			if(legalTileObj)
			{
					
				tileMethods legalTile = legalTileObj.GetComponent<tileMethods>();
				legalTile.CurrentState = tileMethods.TileStates.Highlighted;
			}
		}
		
		TilesManager.Instance.StartTileHighlighting();
	}
	
	/// <summary>
	/// True only for an in-range, non-null tile that is not marked isToBeDestroyed.
	/// </summary>
	public static bool TileDoesExist(int row, int column)
	{
		GameObject tile = GetTileForPos(row, column);
		
		if(tile && tile.GetComponent<tileMethods>().isToBeDestroyed == false)
			return true;
		
		return false;
	}
	
	/// <summary>
	/// penguin is set to the first tagged object whose onRow/onCol match and is left unchanged when
	/// none match. The return value comes from the tile's hasPenguin flag through the two-argument
	/// overload, not from that search.
	/// </summary>
	public static bool TileHasPenguin(int row, int column, ref GameObject penguin)
	{
		GameObject[] penguins = GameObject.FindGameObjectsWithTag("penguin");
		
		for(int x = 0; x < penguins.Length; x++)
		{
			int PenguinRow = penguins[x].GetComponent<penguinMethods>().onRow;
			int PenguinCol = penguins[x].GetComponent<penguinMethods>().onCol;
			
			if(PenguinRow == row && PenguinCol == column)
			{
				penguin = penguins[x];
				break;
			}
			
		}
		
		return HelperMethods.TileHasPenguin(row, column);
	}

	/// <summary>
	/// Reads hasPenguin from the tile at the position, so the position must hold a tile.
	/// </summary>
	public static bool TileHasPenguin(int row, int column)
	{
		return GetTileForPos(row, column).GetComponent<tileMethods>().hasPenguin;
	}
	
	/// <summary>
	/// Returns the non-dying penguin whose current tile is this tile, or null.
	/// </summary>
	public static penguinMethods getPenguinForTile(tileMethods tile)
	{
		List<GameObject> allPenguins = GetAllPenguins();
		
		foreach(GameObject penguinObj in allPenguins)
		{
			penguinMethods penguin = penguinObj.GetComponent<penguinMethods>();
			
			if(penguin.GetCurrentTile().GetComponent<tileMethods>() == tile)
				return penguin;
			
		}
		return null;
	}
	
	
	/// <summary>
	/// Returns up to six existing, non-destroyed neighbours in a fixed order: column-2; row+1,
	/// column-1; row+1, column+1; column+2; row-1, column+1; row-1, column-1. Example: (4,6) yields
	/// (4,4), (5,5), (5,7), (4,8), (3,7), (3,5), each only where a tile exists.
	/// </summary>
	public static List<tileMethods> TileNeighbors(tileMethods curTile)
	{
		int row = curTile.row;
		int col = curTile.col;
		
		tileMethods tile;
		List<tileMethods> returnList = new List<tileMethods>();
		
		GameObject tileToCheck, tileToCheck2, tileToCheck3, tileToCheck4, tileToCheck5, tileToCheck6;

		tileToCheck = HelperMethods.GetTileForPos(row, col-2);
		tile = TileObjectVerify(tileToCheck);
		if(tile != null)
			returnList.Add(tile);
		
		tileToCheck2 = HelperMethods.GetTileForPos(row+1, col-1);
		tile = TileObjectVerify(tileToCheck2);
		if(tile != null)
			returnList.Add(tile);
		
		tileToCheck3 = HelperMethods.GetTileForPos(row+1, col+1);
		tile = TileObjectVerify(tileToCheck3);
		if(tile != null)
			returnList.Add(tile);
			
		tileToCheck4 = HelperMethods.GetTileForPos(row, col+2);
		tile = TileObjectVerify(tileToCheck4);
		if(tile != null)
			returnList.Add(tile);
		
		tileToCheck5 = HelperMethods.GetTileForPos(row-1, col+1);
		tile = TileObjectVerify(tileToCheck5);
		if(tile != null)
			returnList.Add(tile);
		
		tileToCheck6 = HelperMethods.GetTileForPos(row-1, col-1);
		tile = TileObjectVerify(tileToCheck6);
		if(tile != null)
			returnList.Add(tile);
		
		return returnList;
	}
	
	/// <summary>
	/// Sets the (row, column) step for a heading: 0 is (0,+2), 1 is (-1,+1), 2 is (-1,-1), 4 is
	/// (+1,-1), 5 is (+1,+1), and 3 or any other value is (0,-2).
	/// </summary>
	static void IncrementForHeading(int heading, ref int rowAdd, ref int colAdd)
	{
		if(heading== 5 || heading == 1)
			colAdd = 1;
		else if(heading == 4 || heading == 2)
			colAdd = -1;
		else if(heading == 0)
			colAdd = 2;
		else
			colAdd = -2;
		
		if(heading == 5 || heading == 4)
			rowAdd = 1;
		else if(heading == 1 || heading == 2)
			rowAdd = -1;
		else
			rowAdd = 0;
	}
	
	/// <summary>
	/// Breadth-first search driven by a queue list, one tile per call. Each call takes the first
	/// tile and returns false if its penguin belongs to another owner; otherwise it marks the tile
	/// checked, queues unseen neighbours and recurses. An empty queue gives true, and the recursion
	/// depth grows with the size of the region.
	/// </summary>
	static bool IsolationHelperIsPenguinIsolated(penguinMethods playerPenguin, List<tileMethods> toCheck, List<tileMethods> checkedTiles, List<penguinMethods> allPenguins)
	{
		
		if(toCheck.Count == 0)
			return true;
		
		tileMethods tile = toCheck[0];
		toCheck.Remove(tile);
		
		// if this tile has a penguin it HAS to be our penguin, otherwise we aren't isolated
		if(tile.hasPenguin)
		{
			foreach(penguinMethods penguin in allPenguins)
			{
				if(penguin.GetCurrentTile().GetComponent<tileMethods>() == tile)
				{
					if(penguin.ownedBy != playerPenguin.ownedBy)
						return false;
				}
			}
		}
			
		// get this tile's neighbors
		checkedTiles.Add(tile);
		
		List<tileMethods> neighbors = TileNeighbors(tile);
		
		foreach(tileMethods neighbor in neighbors)
		{
			// if we've already checked this or already marked it as a tile to check, skip it!
			if(toCheck.Contains(neighbor) || checkedTiles.Contains(neighbor))
				continue;
			
			// otherwise add them to the list of tiles to check
			toCheck.Add(neighbor);			
		}
		
		return IsolationHelperIsPenguinIsolated(playerPenguin, toCheck, checkedTiles, allPenguins);
	
		
	}
	
	/// <summary>
	/// Breadth-first search for a penguin, one tile per call. The current tile succeeds at once if
	/// it holds a penguin or is in verifiedOK. When a neighbour holds a penguin or is in
	/// verifiedOK, the current neighbours, touchedTiles and toCheck are all added to verifiedOK
	/// before returning true, so later walks stop early. If the queue empties first, false is
	/// returned and touchedTiles holds every tile of the region.
	/// </summary>
	static bool OrphanHelperTileIsConnectedToPenguin(tileMethods curTile, ref List<tileMethods> toCheck, ref List<tileMethods> touchedTiles, ref List<tileMethods> verifiedOK)
	{
		if(verifiedOK.Contains(curTile) || curTile.hasPenguin)
		{
			return true;
		}
		
		List<tileMethods> neighbors = TileNeighbors(curTile);
		
		foreach(tileMethods neighbor in neighbors)
		{
			if(neighbor.hasPenguin || verifiedOK.Contains(neighbor))
			{
				verifiedOK.AddRange(neighbors);
				verifiedOK.AddRange(touchedTiles);
				verifiedOK.AddRange(toCheck);
				
				return true;
			}
			
			if(touchedTiles.Contains(neighbor) || toCheck.Contains(neighbor))
				continue;
			
			toCheck.Add(neighbor);
				
		}
		
		touchedTiles.Add(curTile);
		
		
		// ok!  this won't work, we've reached the end and haven't found any penguins!
		if(toCheck.Count == 0)
			return false;
		
		
		tileMethods nextTile = toCheck[0];
		
		toCheck.Remove(nextTile);
		
		return OrphanHelperTileIsConnectedToPenguin(nextTile, ref toCheck, ref touchedTiles, ref verifiedOK);
		
	}

	/// <summary>
	/// Depth-first enumeration of simple paths through penguin-free neighbours, with each branch
	/// working on its own copy of the path. A path is recorded when it has no unvisited free
	/// neighbour, or when it reaches islandSize tiles, which returns true and stops every level
	/// above. Example: on a line A-B-C starting at B with islandSize 3, [B,A] and [B,C] are both
	/// recorded as dead ends.
	/// </summary>
	static bool PathsFromTile(tileMethods curTile, List<tileMethods> pathSoFar, ref List<List<tileMethods>> allPaths, int islandSize)
	{
		
		pathSoFar.Add(curTile);
		
		// if our path is equal to the island size, we're done!
		if(pathSoFar.Count == islandSize)
		{
			allPaths.Add(pathSoFar);
			return true;
		}
		
		List<tileMethods> potentialNextTiles = TileNeighbors(curTile);
		tileMethods potentialNextTile;

		List<tileMethods> nextTiles = new List<tileMethods>();
		
		for(int i = 0; i < potentialNextTiles.Count; i++)
		{
			potentialNextTile = potentialNextTiles[i];
			
			if(!pathSoFar.Contains(potentialNextTile) && !potentialNextTile.hasPenguin)
				nextTiles.Add(potentialNextTile);
		}
		
		if(nextTiles.Count == 0)
		{
			allPaths.Add ( pathSoFar );
			return false;
		}
		else
		{
			foreach(tileMethods nextTile in nextTiles)
			{
				List<tileMethods> newPath = new List<tileMethods>(pathSoFar);
				if(PathsFromTile(nextTile, newPath, ref allPaths, islandSize))
					return true;
				
			}
		}
		
		return false;
	}

	/// <summary>
	/// Turns a cell into its tileMethods, or null for an empty cell or one marked isToBeDestroyed,
	/// so neighbour lists never include doomed tiles.
	/// </summary>
	static tileMethods TileObjectVerify(GameObject tileToCheck)
	{	
		if(tileToCheck == null)
			return null;
		
		tileMethods tile = tileToCheck.GetComponent<tileMethods>();
		if(tile.isToBeDestroyed)
			return null;
		
		return tile;
	}
	
	/// <summary>
	/// Lists the positions stepped through from start toward end along the heading, excluding start
	/// and including end; it stops after 20 steps if end is never hit. Example: (2,2) to (5,5) with
	/// heading 5 gives (3,3), (4,4), (5,5).
	/// </summary>
	static List<int[]> TilesToCross(int startRow, int startCol, int endRow, int endCol, int heading)
	{
		List<int[]> returnList = new List<int[]>();
		
		int curRow = startRow;
		int curCol = startCol;
		
		int colAdd = 0;
		int rowAdd = 0;
		
		HelperMethods.IncrementForHeading(heading, ref rowAdd, ref colAdd);
		
		for(int x = 0; x < 20; x++)
		{
			
			curRow += rowAdd;
			curCol += colAdd;
			

			int[] position = {curRow, curCol};
			returnList.Add(position);
			
			if(curRow == endRow && curCol == endCol)
				break;
		}
		
		return returnList;
		
	}
	
	/// <summary>
	/// Steps along the heading and returns the penguin from the first tile that holds one. A
	/// missing or doomed tile, or reaching 20 steps, ends the walk and returns returnObj as it
	/// stands.
	/// </summary>
	static GameObject WalkFromPosUntilObstacle(int row, int col, int heading)
	{
		GameObject returnObj = null;
		
		int rowAdd = 0;
		int colAdd = 0;
		
		HelperMethods.IncrementForHeading(heading, ref rowAdd, ref colAdd);
		
		for(int x = 0; x < 20; x++)	// 20 is effectively infinity in this scenario
		{
			
			row += rowAdd;
			col += colAdd;
			
			if(!HelperMethods.TileDoesExist(row, col))
				return returnObj;
			
			if(HelperMethods.TileHasPenguin(row, col, ref returnObj))
				return returnObj;
		}
		
		return returnObj;
	}
}
