/*
 * Checks what PlayerStats keeps after a game is ended through GameManager.MenuEndGame, which the
 * achievements and level unlocks then read. EndGame starts level 1 with the given seats, sets
 * scores and then ends the game, so each call adds one game played. Other tests work the
 * turn-limit slider in the options menu and load every level layout directly through Levels.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// What a game's end records (through GameManager.MenuEndGame, as the pause menu's End game calls it), the
/// achievements and level unlocks that follow, the options slider and the level layouts.
/// </summary>
public class RecordRuleTests : GameTest
{
	/// <summary>A game of these seats on level 1 ended with these scores (human first when a seat is human).</summary>
	static void EndGame(AIMethods.Difficulty difficulty, Player.ControllerType[] seats, params int[] scores)
	{
		StartGame(1, seats);
		// StartGame always sets EASY, so the wanted difficulty must be set after it.
		GameManager.aiDifficulty = difficulty;
		for (int i = 0; i < scores.Length; i++)
		{
			GameManager.players[i].score = scores[i];
			// Every seat gets a three-fish tile, so a win never counts toward WinWithout3Fish.
			GameManager.players[i].biggestFishTileCollected = 3;
		}
		GameManager.MenuEndGame();
		// After one frame the end of the game has moved to the Scores scene.
		Engine.Frame();
		Assert.Equal("Scores", Engine.SceneName);
	}

	static readonly Player.ControllerType[] HumanAndThreeComputers = { Human, Computer, Computer, Computer };

	[Fact]
	public void ATieForTheTopScoreGivesNoWinnerUntilAHigherScoreComes()
	{
		// Two seats share the top score of 30, so nobody wins and no win counters move. In the
		// second game the human's 35 beats both 30s and counts as a win on easy.
		EndGame(AIMethods.Difficulty.EASY, HumanAndThreeComputers, 30, 30, 25, 10);
		Assert.Equal(1, PlayerStats.NumberOfGamesPlayed);
		Assert.Equal(0, PlayerStats.NumberOfPlayNowWins);
		Assert.Equal(0, PlayerStats.DifficultyEasyBeaten);
		Assert.Equal(0, PlayerStats.Score4PlayerWinRange1);

		EndGame(AIMethods.Difficulty.EASY, new[] { Computer, Computer, Human, Computer }, 30, 30, 35, 10);
		Assert.Equal(2, PlayerStats.NumberOfGamesPlayed);
		Assert.Equal(1, PlayerStats.NumberOfPlayNowWins);
		Assert.Equal(1, PlayerStats.DifficultyEasyBeaten);
		AssertNoErrors();
	}

	[Theory]
	[InlineData(24, 0, 0, 0)]
	[InlineData(25, 1, 0, 0)]
	[InlineData(34, 1, 0, 0)]
	[InlineData(35, 0, 1, 0)]
	[InlineData(44, 0, 1, 0)]
	[InlineData(45, 0, 0, 1)]
	public void AWinAgainstThreeComputersRecordsItsScoreRange(int score, int range1, int range2, int range3)
	{
		// The human at score S against 10s wins, and S picks one range: for example 34 lands in
		// range 1 (25 to 34), 35 in range 2 (35 to 44), 45 in range 3, and 24 in none.
		EndGame(AIMethods.Difficulty.HARD, HumanAndThreeComputers, score, 10, 10, 10);
		Assert.Equal(new[] { range1, range2, range3 }, new[] { PlayerStats.Score4PlayerWinRange1, PlayerStats.Score4PlayerWinRange2, PlayerStats.Score4PlayerWinRange3 });
		Assert.Equal(1, PlayerStats.DifficultyHardBeaten);
		Assert.Equal(0, PlayerStats.WinWithout3Fish);
		AssertNoErrors();
	}

	[Fact]
	public void OnlyTheHumansKillsInOneMoveCount()
	{
		StartGame(1, HumanAndThreeComputers);
		// The computer's 3 is larger, but the record takes the human's 2.
		GameManager.players[0].numComputerPenguinsKilledInOneMove = 2;
		GameManager.players[1].numComputerPenguinsKilledInOneMove = 3;
		GameManager.MenuEndGame();
		Engine.Frame();
		Assert.Equal(2, PlayerStats.NumberOfPenguinsDiedPerTurn);
		AssertNoErrors();
	}

	[Fact]
	public void ASoloGameCountsOnlyWithFiftyPoints()
	{
		// The threshold is inclusive: 49 leaves the count at 0, and 50 raises it to 1.
		EndGame(AIMethods.Difficulty.EASY, new[] { Human }, 49);
		Assert.Equal(0, PlayerStats.SoloGame50Points);
		EndGame(AIMethods.Difficulty.EASY, new[] { Human }, 50);
		Assert.Equal(1, PlayerStats.SoloGame50Points);
		AssertNoErrors();
	}

	[Fact]
	public void ATwoPlayerWinKeepsTheHighestShareOfTheBoardsTiles()
	{
		StartGame(1, Human, Computer);
		GameManager.players[0].score = 30;
		GameManager.players[0].numTiles = 20;
		GameManager.MenuEndGame();
		Engine.Frame();
		// Twenty tiles are expected to be stored as a share of 37. The later win leaves numTiles
		// unset, so the record stays at 20/37.
		Assert.Equal(20f / 37f, PlayerStats.HighestPercentageOfTiles2Player, 4);

		EndGame(AIMethods.Difficulty.EASY, new[] { Human, Computer }, 30, 10);
		Assert.Equal(20f / 37f, PlayerStats.HighestPercentageOfTiles2Player, 4);
		AssertNoErrors();
	}

	[Fact]
	public void NewAchievementsAreThoseNotHeldAtTheGamesStartAndOpenTheirLevels()
	{
		PlayerStats.NumberOfPlayNowWins = 5;
		// The remembered state holds 5 wins, so only achievements reached after it count as new.
		// Raising wins to 10 and the tile share to 0.5 yields Minnow and All My Fish!, which open
		// levels 2 and 14 but not level 4.
		AchievementManager.Instance.RememberPlayerState();
		PlayerStats.NumberOfPlayNowWins = 10;
		PlayerStats.HighestPercentageOfTiles2Player = 0.5f;

		var unlocked = new System.Collections.Generic.List<AchievementManager.Achievement>();
		Assert.True(AchievementManager.Instance.DetermineNewAchievements(ref unlocked));
		Assert.Equal(new[] { "Minnow", "All My Fish!" }, unlocked.Select(a => a.title));
		Assert.True(AchievementManager.Instance.IsUnlockAchieved(AchievementManager.Unlock.Level2));
		Assert.True(AchievementManager.Instance.IsUnlockAchieved(AchievementManager.Unlock.Level14));
		Assert.False(AchievementManager.Instance.IsUnlockAchieved(AchievementManager.Unlock.Level4));

		PlayerStats.HighestPercentageOfTiles2Player = 0.499f;
		// At 0.499 that achievement is locked again, so 0.5 is the least share that holds it.
		// After remembering the current state, nothing is new.
		Assert.True(AchievementManager.Instance.IsAchievementLocked((int)AchievementManager.ID.Achievement13));
		AchievementManager.Instance.RememberPlayerState();
		Assert.False(AchievementManager.Instance.DetermineNewAchievements(ref unlocked));
	}

	[Theory]
	[InlineData("0", 5, "5 Seconds")]
	[InlineData("0.1", 10, "10 Seconds")]
	[InlineData("0.35", 30, "30 Seconds")]
	[InlineData("0.55", 90, "90 Seconds")]
	[InlineData("0.6", 120, "2 Minutes")]
	[InlineData("0.85", 300, "5 Minutes")]
	[InlineData("0.9", -1, "Unlimited")]
	public void TheTurnLimitSliderGivesSecondsAndItsLabel(string value, int seconds, string label)
	{
		// Starting from a saved 60 means every slider value shown must change the limit. Leaving
		// the options with MenuButton stores the seconds matching the label.
		PlayerStats.PlayerTurnLimit = 60;
		PlayerStats.Save();
		Engine.LoadScene("MainMenu");
		string shown = Run("wait 1", "tap ButtonOptions", "slide SliderPlayerTurnDuration " + value, "show", "tap MenuButton");
		Assert.Contains("SliderPlayerTurnDuration slider", shown);
		Assert.Contains("\"" + label + "\"", shown);
		Assert.Equal(seconds, PlayerStats.PlayerTurnLimit);
		AssertNoErrors();
	}

	[Fact]
	public void EverySavedTurnLimitPutsTheSliderBackOnItself()
	{
		Engine.LoadScene("MainMenu");
		Run("wait 1");
		foreach (int seconds in new[] { 5, 10, 15, 30, 60, 90, 120, 180, 300, -1 })
		{
			// Opening the options puts the slider on the saved limit, and leaving reads it back.
			// Each of the ten limits returns unchanged, so none falls between slider steps.
			PlayerStats.PlayerTurnLimit = seconds;
			Run("tap ButtonOptions", "tap MenuButton");
			Assert.Equal(seconds, PlayerStats.PlayerTurnLimit);
		}
		AssertNoErrors();
	}

	[Fact]
	public void LevelLayoutsHoldEnoughTilesOnTheHexGrid()
	{
		for (int level = 0; level < 15; level++)
		{
			int[,] layout = Levels.LoadLevelLayout(level);
			// A flat index i is split into row i / width and column i % width. Cells of at least 1
			// count as tiles, and their value is the fish count.
			var tiles = Enumerable.Range(0, layout.Length).Where(i => layout[i / layout.GetLength(1), i % layout.GetLength(1)] >= 1)
				.Select(i => new { Row = i / layout.GetLength(1), Col = i % layout.GetLength(1), Fish = layout[i / layout.GetLength(1), i % layout.GetLength(1)] }).ToArray();
			Assert.True(tiles.Length >= 9, "level " + level);
			Assert.True(!Levels.LoadedLevelIsRandomized || tiles.Length <= 60, "level " + level);
			Assert.All(tiles, t => Assert.InRange(t.Fish, 1, 3));
			// All tiles share one parity of row + column, as cells of the hex grid do.
			Assert.Single(tiles.Select(t => (t.Row + t.Col) % 2).Distinct());
		}

		Levels.LoadLevelLayout(0);
		Assert.True(Levels.LoadedLevelIsRandomized);
		StartGame(0, Human, Human);
		// The random level-0 board has eight rows alternating 7 and 8 tiles across 15 columns, 60
		// in all, holding 30 one-fish, 20 two-fish and 10 three-fish tiles.
		Assert.Equal(new[] { 7, 8, 7, 8, 7, 8, 7, 8 }, Enumerable.Range(0, 8).Select(r => Enumerable.Range(0, 15).Count(c => GameManager.tilesArray[r, c] != null)));
		Assert.Equal(new[] { 30, 20, 10 }, new[] { 1, 2, 3 }.Select(f => GameObject.FindGameObjectsWithTag("tile").Count(t => t.GetComponent<tileMethods>().numberOfFish == f)));
		AssertNoErrors();
	}
}
