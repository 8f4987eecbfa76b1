/*
 * Checks the board rules on level 1: straight-line moves, sinking tiles cut off from every
 * penguin, removing stuck penguins, turn order, and how the computer picks starts and moves. Each
 * test starts a game through the shared GameTest helpers and places penguins and sunk tiles
 * directly. It then either queries the static HelperMethods and AIMethods or drives the scene with
 * Run commands, and ends by checking that nothing was logged as an error. Positions are compared
 * as "row,col" strings, so move sets can be sorted and matched whatever order they come in.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The board rules the game rests on, on level 1 (a hexagon of 37 fixed tiles, rows 0 to 6, row 3 holding
/// columns 1 to 13) laid by the Game scene; penguins and sunk tiles put in place in code.
/// </summary>
public class BoardRuleTests : GameTest
{
	/// <summary>
	/// Turns the [row, col] pairs from GetLegalMoves into sorted "row,col" strings, so the
	/// comparison does not depend on the order the moves are produced in.
	/// </summary>
	static string[] Moves(int row, int col)
	{
		return HelperMethods.GetLegalMoves(row, col).Select(m => m[0] + "," + m[1]).OrderBy(s => s).ToArray();
	}

	/// <summary>
	/// Uses the same ordering as Moves, so expected positions can be written in any order.
	/// </summary>
	static string[] Sorted(params string[] positions)
	{
		return positions.OrderBy(s => s).ToArray();
	}

	[Fact]
	public void MovesGoAlongTheSixStraightLinesAnyDistanceCountingTheSteps()
	{
		StartGame(1, Human, Human);
		Penguin(3, 7, 0);

		// From 3,7 the row line steps two columns at a time, giving six tiles from 3,1 to 3,13.
		// Each of the four diagonals steps one row and one column and gives three tiles, for
		// example 2,6, 1,5 and 0,4, so 6 + 12 = 18 moves in all.
		Assert.Equal(Sorted("3,1", "3,3", "3,5", "3,9", "3,11", "3,13", "2,6", "1,5", "0,4", "2,8", "1,9", "0,10",
			"4,6", "5,5", "6,4", "4,8", "5,9", "6,10"), Moves(3, 7));
		// 5,7 and 4,10 lie on none of the six lines, and a penguin's own tile is never a move.
		Assert.False(HelperMethods.IsLegalMove(3, 7, 5, 7));
		Assert.False(HelperMethods.IsLegalMove(3, 7, 4, 10));
		Assert.False(HelperMethods.IsLegalMove(3, 7, 3, 7));

		var withDistance = HelperMethods.GetLegalMovesWithDistance(3, 7);
		Assert.Equal(Moves(3, 7), withDistance.Select(m => m[0] + "," + m[1]).OrderBy(s => s));
		// Along row 3 a step spans two columns, so 3,1 is |1 - 7| / 2 = 3 steps away. On a
		// diagonal the step count equals the row difference, so 6,10 is also 3.
		Assert.All(withDistance, m => Assert.Equal(m[0] == 3 ? Mathf.Abs(m[1] - 7) / 2 : Mathf.Abs(m[0] - 3), m[2]));
		AssertNoErrors();
	}

	[Fact]
	public void MovesStopAtGapsAndPenguinsAndNeverEndOnAPenguin()
	{
		StartGame(1, Human, Human);
		Penguin(3, 7, 0);
		Penguin(4, 8, 1);
		Sink(3, 9);

		// The sunk 3,9 cuts off the whole east line, including 3,11 and 3,13 beyond it.
		Assert.False(HelperMethods.IsLegalMove(3, 7, 3, 9));
		Assert.False(HelperMethods.IsLegalMove(3, 7, 3, 11));
		// The green penguin on 4,8 blocks its own tile and everything past it on that diagonal,
		// here 5,9 and 6,10.
		Assert.False(HelperMethods.IsLegalMove(3, 7, 4, 8));
		Assert.False(HelperMethods.IsLegalMove(3, 7, 5, 9));
		// GetLegalMoveDistance gives -1 for a blocked target and the step count for a reachable
		// one.
		Assert.Equal(-1, HelperMethods.GetLegalMoveDistance(3, 7, 3, 13));
		Assert.Equal(-1, HelperMethods.GetLegalMoveDistance(3, 7, 6, 10));
		Assert.Equal(3, HelperMethods.GetLegalMoveDistance(3, 7, 3, 1));
		// 18 moves minus three on the east line and three on the blocked diagonal leaves 12. The
		// up-right diagonal through 2,8 is untouched.
		Assert.Equal(12, Moves(3, 7).Length);
		Assert.Contains("2,8", Moves(3, 7));
		AssertNoErrors();
	}

	[Fact]
	public void TilesCutOffFromEveryPenguinByAMoveSinkAndTheRestStay()
	{
		StartGame(1, Human, Human);
		// The east point 3,11, 3,13, 2,12 and 4,12 hangs on 3,9 alone, where red stands.
		Sink(2, 10, 4, 10, 1, 11, 5, 11);
		penguinMethods mover = Penguin(3, 9, 0);
		Penguin(6, 4, 1);
		// Penguins were put in place in code, so the state is set by hand past placement and the
		// taps below select and move a penguin.
		GameManager.CurrentState = GameManager.GameStates.PlayerWait;

		// The first tap selects red's penguin and the second moves it. The wait gives the cut-off
		// tiles time to sink.
		Run("tap tile_3_9", "tap tile_3_7", "wait 3");
		Assert.Equal("3,7", mover.onRow + "," + mover.onCol);
		Assert.Equal(3, GameManager.players[0].score);
		foreach (int[] gone in new[] { new[] { 3, 9 }, new[] { 3, 11 }, new[] { 3, 13 }, new[] { 2, 12 }, new[] { 4, 12 } })
		{
			// A tile counts as gone if it has already left tilesArray or is still marked to be
			// destroyed.
			Assert.True(GameManager.tilesArray[gone[0], gone[1]] == null || Tile(gone[0], gone[1]).isToBeDestroyed);
		}
		// 9 tiles are gone: the four sunk above, the 3,9 left behind, and the four of the east
		// point. That leaves 37 - 9 = 28.
		Assert.Equal(37 - 9, GameObject.FindGameObjectsWithTag("tile").Count(t => !t.GetComponent<tileMethods>().isToBeDestroyed));
		AssertNoErrors();
	}

	[Fact]
	public void StuckPenguinsAreRemovedOneAfterAnotherAndTheirOwnerScoresTheirTiles()
	{
		StartGame(1, Human, Human);
		// Closes the setup alert, so the taps below go to penguin placement.
		GameManager.Instance.DismissedAlert();
		Sink(1, 5, 1, 7);
		// Green's 0,6 shuts in its 0,4 (red at 1,3); then red's 0,8 shuts in 0,6, which waits its turn to go.
		foreach (string tile in new[] { "1_3", "0_4", "6_4", "0_6", "0_8", "6_8", "3_7", "6_10" })
		{
			// Placement alternates red, green, red, green, so these eight taps give each player
			// four penguins.
			Run("tap tile_" + tile);
		}
		Run("wait 0.2");
		// Two of green's four penguins, the ones shut in on 0,4 and 0,6, no longer count.
		Assert.Equal(2, HelperMethods.GetAllPenguins().Count(p => p.GetComponent<penguinMethods>().ownedBy == 1));

		// Red changes its mind next to the green penguin waiting to be removed.
		Run("tap tile_0_8", "tap tile_1_3");
		AssertNoErrors();
		// The second tap moves the selection to red's penguin on 1,3 instead of being taken as a
		// move.
		Assert.Equal(Tile(1, 3).gameObject, GameManager.selectedPenguin.GetComponent<penguinMethods>().GetCurrentTile());

		// The wait leaves time for both shut-in penguins to be removed one after the other.
		Run("wait 6");
		// Both removed penguins stood on one-fish placement tiles, so green scores 1 + 1 = 2 for
		// two tiles.
		Assert.Equal(2, GameManager.players[1].score);
		Assert.Equal(2, GameManager.players[1].numTiles);
		// 8 placed penguins minus the two removed leaves 6.
		Assert.Equal(6, GameObject.FindGameObjectsWithTag("penguin").Length);
		Assert.True(GameManager.tilesArray[0, 4] == null && GameManager.tilesArray[0, 6] == null);
		AssertNoErrors();
	}

	[Fact]
	public void APenguinPlacedWithNoMoveIsRemovedAtOnceAndTheTurnPasses()
	{
		StartGame(1, Human, Human);
		GameManager.Instance.DismissedAlert();
		// 0,4 is a corner whose only neighbours are 0,6, 1,3 and 1,5. With all three sunk, a
		// penguin placed there has no move.
		Sink(0, 6, 1, 3, 1, 5);
		Run("tap tile_0_4");
		AssertNoErrors();
		Assert.Equal(1, GameManager.playerTurn);
		// Red scores the fish of the one-fish tile its removed penguin stood on.
		Assert.Equal(1, GameManager.players[0].score);
		Assert.Empty(HelperMethods.GetAllPenguins());
	}

	[Fact]
	public void TheLastPenguinStuckEndsTheGame()
	{
		StartGame(1, Human);
		GameManager.Instance.DismissedAlert();
		Sink(0, 6, 1, 3, 1, 5);
		Run("tap tile_0_4", "wait 0.5");
		Assert.Equal(1, GameManager.players[0].score);
		// With a single player, losing that player's only penguin is enough to move to the Scores
		// scene.
		Assert.True(WaitFor(() => Engine.SceneName == "Scores", 6));
		AssertNoErrors();
	}

	[Fact]
	public void TurnsSkipAPlayerWithNoPenguin()
	{
		StartGame(1, Human, Human, Human);
		Penguin(3, 7, 0);
		penguinMethods blue = Penguin(0, 4, 2);
		GameManager.CurrentState = GameManager.GameStates.PlayerWait;
		Engine.Frame();

		// Green, player 1, has no penguin, so the turn passes from red straight to blue and blue's
		// penguin is selected. The next call wraps back to player 0.
		GameManager.MoveToNextPlayer();
		Assert.Equal(2, GameManager.playerTurn);
		Assert.Equal(blue.gameObject, GameManager.selectedPenguin);
		GameManager.MoveToNextPlayer();
		Assert.Equal(0, GameManager.playerTurn);
		AssertNoErrors();
	}

	[Fact]
	public void AnIsolatedPenguinTakesThePathWithTheMostFish()
	{
		StartGame(1, Computer, Computer);
		// An island of 3,1 (one fish), 3,3 and 3,5 (three fish); the penguin stands between.
		Sink(2, 2, 4, 2, 2, 4, 4, 4, 2, 6, 4, 6, 3, 7);
		penguinMethods penguin = Penguin(3, 3, 0);
		Penguin(6, 10, 1);

		Assert.True(HelperMethods.IsPenguinIsolated(penguin));
		// The path lists the penguin's own tile first. Going east gives the fish of 3,3 plus 3 on
		// 3,5, while going west gives only 1 more, so 3,5 is chosen.
		Assert.Equal(new[] { "3,3", "3,5" }, HelperMethods.FindBestIsolatedPenguinPath(penguin).Select(Pos));
		GameObject who = null, where = null;
		AIMethods.GetMoveForPlayer(AIMethods.Difficulty.EASY, 0, ref who, ref where);
		Assert.Equal(penguin.gameObject, who);
		Assert.Equal(Tile(3, 5).gameObject, where);

		// A penguin that shares its tiles with an opponent is not isolated, and moves first.
		penguinMethods other = Penguin(6, 4, 0);
		// Tile values are computed again after the new penguin is placed by hand, since the
		// computer's choices read them.
		RateTiles();
		Assert.False(HelperMethods.IsPenguinIsolated(other));
		AIMethods.GetMoveForPlayer(AIMethods.Difficulty.EASY, 0, ref who, ref where);
		Assert.Equal(other.gameObject, who);
		AssertNoErrors();
	}

	[Fact]
	public void APenguinWithOneWayOutIsAtRiskAndTheOpponentThatCanTakeItIsAKiller()
	{
		StartGame(1, Computer, Computer);
		GameManager.aiDifficulty = AIMethods.Difficulty.HARD;
		Sink(1, 3, 1, 5);
		penguinMethods victim = Penguin(0, 4, 1);
		penguinMethods killer = Penguin(0, 10, 0);

		// With 1,3 and 1,5 sunk, 0,6 is the victim's only way out. The killer on 0,10 still has
		// several.
		Assert.True(HelperMethods.IsPenguinAtRisk(victim));
		Assert.False(HelperMethods.IsPenguinAtRisk(killer));
		penguinMethods found;
		tileMethods move;
		Assert.True(HelperMethods.IsPenguinKiller(killer, out found, out move));
		Assert.Equal(victim, found);
		// The killer reaches 0,6 along row 0 through 0,8. Standing there leaves the victim with no
		// move.
		Assert.Equal("0,6", Pos(move));
		GameObject who = null, where = null;
		AIMethods.GetMoveForPlayer(AIMethods.Difficulty.HARD, 0, ref who, ref where);
		Assert.Equal(killer.gameObject, who);
		Assert.Equal(Tile(0, 6).gameObject, where);

		// Once the row is cut, no opponent can reach the way out.
		Sink(0, 8);
		// With 0,8 sunk, row 0 no longer links 0,10 to 0,6, so the way out is out of reach.
		Assert.False(HelperMethods.IsPenguinAtRisk(victim));
		Assert.False(HelperMethods.IsPenguinKiller(killer, out found, out move));
		AssertNoErrors();
	}

	/// <summary>
	/// Recomputes the values of every tile still on the board, including schoolValue and
	/// numberOfPathsOut, which the starting-tile ranking below reads.
	/// </summary>
	static void RateTiles()
	{
		foreach (GameObject tile in GameManager.tilesArray)
		{
			if (tile != null)
			{
				tile.GetComponent<tileMethods>().CalculateTileValues();
			}
		}
	}

	[Fact]
	public void TheComputerTakesTheBestTileOnHardAndAMiddleOneOnEasy()
	{
		StartGame(1, Computer, Computer);
		Penguin(6, 10, 1);
		RateTiles();
		// The centre, 3,7, is the best start by far; the next best starts rate 25, the worst 20.
		GameManager.aiDifficulty = AIMethods.Difficulty.HARD;
		Assert.Equal("3,7", Pos(AIMethods.GetStartingTile(GameManager.aiDifficulty).GetComponent<tileMethods>()));
		GameManager.aiDifficulty = AIMethods.Difficulty.EASY;
		// Easy picks at random, so ten tries check that it keeps to a value of 24 or 25, never the
		// centre's value or the worst 20.
		for (int i = 0; i < 10; i++)
		{
			tileMethods start = AIMethods.GetStartingTile(GameManager.aiDifficulty).GetComponent<tileMethods>();
			Assert.InRange(start.schoolValue + start.numberOfPathsOut, 24, 25);
		}

		// From the centre, 4,8 is the best move; Easy takes one from the middle of the ranking.
		Penguin(3, 7, 0);
		RateTiles();
		GameObject who = null, where = null;
		GameManager.aiDifficulty = AIMethods.Difficulty.HARD;
		AIMethods.GetMoveForPlayer(GameManager.aiDifficulty, 0, ref who, ref where);
		Assert.Equal(Tile(4, 8).gameObject, where);
		GameManager.aiDifficulty = AIMethods.Difficulty.EASY;
		// Each Easy move is checked both to avoid the best move, 4,8, and to be legal.
		for (int i = 0; i < 10; i++)
		{
			AIMethods.GetMoveForPlayer(GameManager.aiDifficulty, 0, ref who, ref where);
			Assert.NotEqual(Tile(4, 8).gameObject, where);
			Assert.True(HelperMethods.IsLegalMove(3, 7, where.GetComponent<tileMethods>().row, where.GetComponent<tileMethods>().col));
		}
		AssertNoErrors();
	}

	[Theory]
	[InlineData(2, 8)]
	[InlineData(3, 9)]
	[InlineData(4, 8)]
	public void PenguinsPerGameFollowThePlayerCount(int players, int penguins)
	{
		// Penguins per player times players: two players get 4 each (8), three get 3 each (9),
		// four get 2 each (8).
		Assert.Equal(penguins, HelperMethods.NumberOfPenguinsAllowed(players));
	}
}
