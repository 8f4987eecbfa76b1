using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Random = UnityEngine.Random;

/// <summary>
/// Static helpers that choose the computer's starting tile and each move; the MonoBehaviour base is
/// only needed for the unused coroutine.
/// </summary>
public class AIMethods : MonoBehaviour {
	// The AI is provided a max of 1/15th of a second to return a decision.
	public const float kMaxAIComputeTime = 1/15f;

	/// <summary>
	/// Fractions of the highest sorted index that bound the random pick in GetStartingTile and
	/// MoveNormal. With 21 legal tiles (index 20), Easy picks from 10 to 15, Normal from 18 to 20 and
	/// Hard always 20.
	/// </summary>
	private const float kAISetupRangeEasyStart = 0.5f;
	private const float kAISetupRangeEasyEnd = 0.75f;
	private const float kAISetupRangeNormalStart = 0.9f;
	private const float kAISetupRangeNormalEnd = 1f;
	private const float kAISetupRangeHardStart = 1f;
	private const float kAISetupRangeHardEnd = 1f;

	// ***** AddMod values are used for selecting starting tiles only. They tweak the values of the
	//       connectingTiles, numberOfFish, threatValue, and schoolValue members of tileMethods.
	//       The positioning weights are multiplied by these values (which default to 1 and 0
	//		 which means no effect) to generate the overall rating of a tile.

	public static int numberOfFishAddMod = 0;
	/// <summary>
	/// A multiplier of 1 and an add of 0 leave a rating term unchanged.
	/// </summary>
	public static int numberOfFishMultiMod = 1;

	public static int connectingTilesAddMod = 0;
	public static int connectingTilesMultiMod = 1;

	public static int schoolValueAddMod = 0;
	public static int schoolValueMultiMod = 1;

	public static int threatValueAddMod = 0;
	/// <summary>
	/// Threat is weighted three times as heavily as the other starting-tile terms.
	/// </summary>
	public static int threatValueMultiMod = 3;

	public enum Difficulty {
		EASY = 1,
		NORMAL = 2,
		HARD = 3
	}

//-----------------------------------------------------------------
	public static GameObject GetStartingTile(Difficulty difficulty) {

		// Fetch all one fish tiles and add them to an array.
		var tiles = GameObject.FindGameObjectsWithTag("tile");
    	// If no free one-fish tile remains, this list stays empty and indexing it below throws.
    	var oneFishTiles = new List<tileMethods>();
    	tileMethods tile = null;

        foreach (var t in tiles) {

			// No penguins on the tile and we have a one fish tile.
            tile = t.GetComponent<tileMethods>();
            // Only unoccupied one-fish tiles are starting candidates.
            if (tile.numberOfFish == 1 && !HelperMethods.TileHasPenguin(tile.row, tile.col)) {
                oneFishTiles.Add(tile);
            }
        }

        // sort one fish
		// The SetupComparison method is designed to rank the best startingg tiles at the
		// bottom of the sorted list.
  		oneFishTiles.Sort(tileMethods.AISetupComparison);

		// Select a tile based on the AI difficulty level.
  		int index = oneFishTiles.Count-1;
  		// The difficulty parameter is ignored here; the global GameManager setting decides. With
  		// an empty list index is -1, and the ranges below go negative.
  		int chosenIndex = 0;

		switch (GameManager.aiDifficulty) {
			case Difficulty.EASY:
				// Middle of the ranked tiles.
				chosenIndex = (int)Random.Range(kAISetupRangeEasyStart * index, kAISetupRangeEasyEnd * index);
				break;
			case Difficulty.NORMAL:
				// Top tenth of tiles.
				chosenIndex = (int)Random.Range(kAISetupRangeNormalStart * index, kAISetupRangeNormalEnd * index);
				break;
			case Difficulty.HARD:
				// Very best tile.
				chosenIndex = (int)Random.Range(kAISetupRangeHardStart * index, kAISetupRangeHardEnd * index);
				break;
		}

		// If the difficulty matches no case, chosenIndex stays 0, the lowest-rated tile.
		return oneFishTiles[chosenIndex].gameObject;
	}

//-----------------------------------------------------------------
	public static void GetMoveForPlayer(Difficulty difficulty, int player, ref GameObject bestPenguin, ref GameObject bestTile) {
		// Both out values are cleared when the player has no penguins, so callers must check for
		// null.
		var penguins = HelperMethods.GetPenguinsForPlayer(player);

		// Sanity check on the player object.
		if (penguins.Count == 0) {
			bestPenguin = null;
			bestTile = null;
			return;
		}

		// The AI must pick between the following situations:
		// Kill an opponent 		should alway be sufficient if opponent is at risk.
		// Move to survive danger	carries a high risk for being wrong.
		// Don't lose tiles			critical
		// Gain tiles
		// Watch the board 			always safe to do.
		var isolatedPenguins = new List<penguinMethods>();
		var competitivePenguins = new List<penguinMethods>();

		// At risk penguins means there is a move that will allow another penguin to capture this pig.
		var atRiskPenguins = new List<penguinMethods>();

		// Tuple containing ourselves, dead opponent and the capture tile.
		var killerMoves = new List<AIKillerMove>();

		// Each penguin lands in exactly one of isolated, at-risk or competitive. Only Hard checks
		// risk and kills, so Easy and Normal always use the competitive or isolated branch.
		penguinMethods p = null;

		foreach (var obj in penguins) {
			p = obj.GetComponent<penguinMethods>();
			if (HelperMethods.IsPenguinIsolated(p)) {
				isolatedPenguins.Add(p);
			} else if (GameManager.aiDifficulty == Difficulty.HARD) {
				penguinMethods victim = null;
				tileMethods killerMove = null;
				// A killer penguin is also sorted by risk below, so it can appear in both
				// killerMoves and one of the other lists.
				if (HelperMethods.IsPenguinKiller(p, out victim, out killerMove)) {
					killerMoves.Add(new AIKillerMove(p, victim, killerMove));
				}
				if (HelperMethods.IsPenguinAtRisk(p)) {
					atRiskPenguins.Add(p);
				} else {
					competitivePenguins.Add(p);
				}
			} else {
				competitivePenguins.Add(p);
			}
		}

		// If any penguins are in immediate danger, take action.
		if (atRiskPenguins.Count > 0) {
			// Priority is escape first, then capture, then normal play, and isolated penguins move
			// only when no other group has a penguin.
			MoveAtRisk(atRiskPenguins, out bestTile, out bestPenguin);

		// Otherwise, go after an opponent if we can.
		} else if (killerMoves.Count > 0) {
			MoveKiller(killerMoves, out bestTile, out bestPenguin);

		// Good midgame moves. The last one is the fallback in these series.
		} else if (competitivePenguins.Count > 0) {
			MoveNormal(competitivePenguins, ref bestTile, ref bestPenguin);

		// If no competitive moves are left than the %3 fish penguin can wander around.
		} else if (isolatedPenguins.Count > 0) {
			MoveIsolated(isolatedPenguins, ref bestTile, ref bestPenguin);
		}
	}

//-----------------------------------------------------------------
	// This method is used for search on one moves. It parses the input aray and returns an
	// array of indexes of values that are the max for the input array.
	public static int[] GetMaxArrayLocations(int[] inputArray) {

		List<int> retVal = new List<int>();
		// Starting at 0 means an all-negative array reports no indexes, and an empty array returns
		// an empty result.
		int maxNumber = 0;

		// Find the max element.
		for (int i = 0; i < inputArray.Length; ++i) {
			if (inputArray[i] > maxNumber) {
				maxNumber = inputArray[i];
			}
		}

		// Populate the return list.
		for (int i = 0; i < inputArray.Length; ++i) {
			// Every tie for the maximum is returned, e.g. {2,5,5} gives {1,2}.
			if (inputArray[i] == maxNumber) {
				retVal.Add(i);
			}
		}

		// Return list.
		return retVal.ToArray();
	}

//-----------------------------------------------------------------
	IEnumerator CoroutineAIMove() {
		return null;
	}

//-----------------------------------------------------------------
	static void MoveAtRisk(List<penguinMethods> atRiskPenguins, out GameObject bestTile, out GameObject bestPenguin) {
		// Find the tiles that are available to the penguins that are in danger and pick the one that is
		// rated highest among that group.

		// Calculate which tiles are available to the at risk penguins.
		var aiLegalTiles = new List<tileMethods>();
		// Tiles reachable by several penguins are added once per penguin, so duplicates can occur.
		List<int[]> legalPositions = null;

		foreach (var p in atRiskPenguins) {
			legalPositions = HelperMethods.GetLegalMoves(p.onRow, p.onCol);

			foreach (var pos in legalPositions) {
				var tile = HelperMethods.GetTileForPos(pos[0], pos[1]);
				var tileM = tile.GetComponent<tileMethods>();
				if (tileM != null) {
					aiLegalTiles.Add(tileM);
				}
			}
		}

		aiLegalTiles.Sort(tileMethods.AIMoveToComparison);
		// Throws if no at-risk penguin has a legal move, because the list is then empty.
		var moveToTile = aiLegalTiles[aiLegalTiles.Count - 1];

		// Locate the penguin that can reach this moveToTile.
		bestTile = moveToTile.gameObject;
		// Stays null only when no listed penguin can legally reach the chosen tile, which is
		// logged below.
		bestPenguin = null;

		foreach (var p in atRiskPenguins) {
			if (HelperMethods.IsLegalMove(p.onRow, p.onCol, moveToTile.row, moveToTile.col)) {
				bestPenguin = p.gameObject;
				return;
			}
		}

		Debug.LogError("AIMethods.MoveAtRisk - ERROR! - Invalid tile: " + bestTile + " Unable to locate penguin that can reach tile");
	}

//-----------------------------------------------------------------
	static void MoveIsolated(List<penguinMethods> isolatedPenguins, ref GameObject bestTile, ref GameObject bestPenguin) {
		// Move the penguin that is "stuck" with 3 fish to open new options for it.
		// For now, take the first penguin on the list and track to the safest tile it can
		// move to.

		var isolatedPenguin = isolatedPenguins[0];
		// path[0] is the penguin's current tile, so a move needs at least two entries and the step
		// taken is path[1].
		var path = HelperMethods.FindBestIsolatedPenguinPath(isolatedPenguin);

		if (path == null || path.Count <= 1) {
			Debug.LogError("AI - MoveIsolated - Not enough tiles in the list to perform a move");
			bestPenguin = null;
			bestTile = null;
			return;
		}

		bestPenguin = isolatedPenguin.gameObject;
		bestTile = path[1].gameObject;
	}

//-----------------------------------------------------------------
	static void MoveKiller(List<AIKillerMove> kills, out GameObject bestTile, out GameObject bestPenguin) {

		// For now just go after the highest scoring victim.
		int bestVictim = -1, bestScore = -1;

		for (int i=0; i < kills.Count; ++i) {
			// ownedBy indexes GameManager.players directly.
			var scorePlayer = GameManager.players[kills[i].victim.ownedBy];
			if (scorePlayer.score > bestScore) {
				bestVictim = i;
				bestScore = scorePlayer.score;
			}
		}

		// Use the killer penguin and move to the tile that would allow another penguin to take the capture
		// move.
		if (bestVictim < 0) {
			bestTile = null;
			bestPenguin = null;
		} else {
			bestTile = kills[bestVictim].moveToTile.gameObject;
			bestPenguin = kills[bestVictim].killer.gameObject;
		}
	}

//-----------------------------------------------------------------
	static void MoveNormal(List<penguinMethods> competitivePenguins, ref GameObject bestTile, ref GameObject bestPenguin) {
		// Find the tiles that are available to the penguins, rank them and pick one
		// based on the AI difficulty level.

		// Calculate which tiles are available to the competitive penguins.
		var aiLegalTiles = new List<tileMethods>();
		List<int[]> legalPositions = null;

		foreach (var p in competitivePenguins) {
			legalPositions = HelperMethods.GetLegalMoves(p.onRow, p.onCol);

			foreach (var pos in legalPositions) {
				var tile = HelperMethods.GetTileForPos(pos[0], pos[1]);
				var tileM = tile.GetComponent<tileMethods>();
				if (tileM != null) {
					aiLegalTiles.Add(tileM);
				}
			}
		}

		aiLegalTiles.Sort(tileMethods.AIMoveToComparison);

		// Select a tile based on the AI difficulty level.
		int index = aiLegalTiles.Count-1;
		// An empty tile list gives index -1; Hard then rounds to -1 and the range check below
		// returns nulls.
		int chosenIndex = 0;

		switch (GameManager.aiDifficulty) {
			case Difficulty.EASY:
				// Rounding, not truncation, so the upper bound is reachable, unlike in
				// GetStartingTile.
				chosenIndex = Mathf.RoundToInt(Random.Range(kAISetupRangeEasyStart * index, kAISetupRangeEasyEnd * index));
				break;
			case Difficulty.NORMAL:
				chosenIndex = Mathf.RoundToInt(Random.Range(kAISetupRangeNormalStart * index, kAISetupRangeNormalEnd * index));
				break;
			case Difficulty.HARD:
				chosenIndex = Mathf.RoundToInt(Random.Range(kAISetupRangeHardStart * index, kAISetupRangeHardEnd * index));
				break;
		}

		if (chosenIndex >= aiLegalTiles.Count || chosenIndex < 0) {
			bestTile = null;
			bestPenguin = null;
			return;
		}

		var moveToTile = aiLegalTiles[chosenIndex];

		// Locate the penguin that can reach this move to tile.
		bestTile = moveToTile.gameObject;

		foreach (var p in competitivePenguins) {
			if (HelperMethods.IsLegalMove(p.onRow, p.onCol, moveToTile.row, moveToTile.col)) {
				bestPenguin = p.gameObject;
				return;
			}
		}

		// Reached only if no competitive penguin can reach the chosen tile; bestTile is still set,
		// so callers must check both.
		bestPenguin = null;
	}

	/// <summary>
	/// Records a penguin that can capture, its target and the tile to move to.
	/// </summary>
	class AIKillerMove {
		public AIKillerMove(penguinMethods theKiller, penguinMethods theVictim, tileMethods killerMove) {
			killer = theKiller;
			victim = theVictim;
			moveToTile = killerMove;
		}

		public penguinMethods killer;
		public penguinMethods victim;
		public tileMethods moveToTile;
	}
}
