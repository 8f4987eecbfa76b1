/*
 * Plays whole games through the scenes: game setup, penguin placement, moves, the pause menu, the
 * scores screen and the main menu. It drives them with the same tap, key, slide, wait and show
 * commands a player would give, and checks GameManager, PlayerStats and the shown text along the
 * way. Small helpers tell whose turn it is and which tiles still stand, place the human's penguins
 * and wait for the human's turn, which lets the longer tests loop until a game ends. One test
 * starts Host.dll twice as a separate process in a fresh folder, to check that settings and
 * statistics kept in PlayerPrefs.txt there carry over from one launch to the next.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Games, the pause menu, the scores screen and what is kept.</summary>
public class GamePlayTests : GameTest
{
	static bool HumansTurn()
	{
		// Compares the controller of the player whose turn it is with the Human controller.
		return GameManager.players[GameManager.playerTurn].controller == Human;
	}

	static tileMethods[] Tiles()
	{
		// Tiles marked isToBeDestroyed still carry the "tile" tag while they sink, so they are
		// filtered out to leave only tiles in play.
		return GameObject.FindGameObjectsWithTag("tile").Select(t => t.GetComponent<tileMethods>()).Where(t => !t.isToBeDestroyed).ToArray();
	}

	static int PenguinsOf(int player)
	{
		return HelperMethods.GetPenguinsForPlayer(player).Count;
	}

	/// <summary>Red human, green computer, from game setup through the seat taps and Play; then the setup alert is tapped away. Returns what was shown before.</summary>
	static string StartHumanAgainstComputer()
	{
		// The wait gives the Game scene time to load and show its setup alert. That text is
		// returned before the alert is tapped away.
		string shown = Run("tap ButtonBlue", "tap ButtonBlue", "tap ButtonYellow", "tap ButtonYellow", "tap ButtonPlay", "wait 2", "show");
		Assert.Equal("Game", Engine.SceneName);
		Run("tap DismissCurrentAlert", "wait 1");
		return shown;
	}

	/// <summary>The human taps free one-fish tiles in turn until every penguin is placed.</summary>
	static void PlacePenguins()
	{
		// The 200-step bound stops the loop if placement never ends. On the computer's turn it
		// only waits a quarter second, and on the human's turn it taps the first free one-fish
		// tile.
		for (int i = 0; i < 200 && GameManager.CurrentState == GameManager.GameStates.PenguinSetup; i++)
		{
			Run(HumansTurn() ? "tap " + Tiles().First(t => t.numberOfFish == 1 && !t.hasPenguin).name : "wait 0.25");
		}
		Assert.Equal(GameManager.GameStates.PlayerWait, GameManager.CurrentState);
		Run("wait 0.2");
	}

	/// <summary>Waits for the human's turn to move: true if it came before the game left the Game scene.</summary>
	static bool WaitForHumanMove()
	{
		// Waits up to 60 seconds. Leaving the Game scene also ends the wait, and the final scene
		// check then turns that into false. A human with no penguins left is not counted as having
		// a turn to move.
		return WaitFor(() => Engine.SceneName != "Game" || (GameManager.CurrentState == GameManager.GameStates.PlayerWait && HumansTurn()
			&& PenguinsOf(GameManager.playerTurn) > 0), 60) && Engine.SceneName == "Game";
	}

	/// <summary>Taps the first of the human's penguins that can move; returns it.</summary>
	static penguinMethods SelectMovablePenguin()
	{
		// First throws if none of the human's penguins has a legal move.
		penguinMethods penguin = HelperMethods.GetPenguinsForPlayer(GameManager.playerTurn).Select(g => g.GetComponent<penguinMethods>())
			.First(p => HelperMethods.GetLegalMoves(p.onRow, p.onCol).Count > 0);
		// Tapping the tile under a penguin selects that penguin.
		Run("tap " + penguin.GetCurrentTile().name);
		return penguin;
	}

	[Fact]
	public void AGameFromSetupThroughPlacementAndMovesToTheScores()
	{
		OpenGameSetup();
		Assert.Contains("AlertTitle \"Place Your Penguins\"", StartHumanAgainstComputer());
		Assert.Equal(60, Tiles().Length);
		int human = 0;

		// A two-fish tile is refused; one-fish tiles take the penguins, 4 each.
		Assert.True(WaitFor(() => HumansTurn() && GameManager.CurrentState == GameManager.GameStates.PenguinSetup, 10));
		tileMethods twoFish = Tiles().First(t => t.numberOfFish == 2);
		// Placement takes only one-fish tiles, so the tap leaves the tile empty and the turn stays
		// with the human.
		Run("tap " + twoFish.name);
		Assert.False(twoFish.hasPenguin);
		Assert.True(HumansTurn());
		PlacePenguins();
		penguinMethods[] placed = GameObject.FindGameObjectsWithTag("penguin").Select(g => g.GetComponent<penguinMethods>()).ToArray();
		// Two players get 4 penguins each, 8 in all.
		Assert.Equal(4, placed.Count(p => p.ownedBy == 0));
		Assert.Equal(4, placed.Count(p => p.ownedBy == 1));
		Assert.All(placed, p => Assert.Equal(1, Tile(p.onRow, p.onCol).numberOfFish));

		// The selected penguin's legal tiles are highlighted; the move scores the tile left, which sinks.
		Assert.True(WaitForHumanMove());
		penguinMethods penguin = SelectMovablePenguin();
		string[] legal = HelperMethods.GetLegalMoves(penguin.onRow, penguin.onCol).Select(m => m[0] + "," + m[1]).OrderBy(s => s).ToArray();
		// Tiles under penguins are left out, so only free highlighted tiles are compared with the
		// legal moves.
		Assert.Equal(legal, Tiles().Where(t => t.CurrentState == tileMethods.TileStates.Highlighted && !t.hasPenguin).Select(Pos).OrderBy(s => s));
		tileMethods left = Tile(penguin.onRow, penguin.onCol);
		// Records the human's totals before the move, so the change can be measured.
		int score = GameManager.players[human].score, taken = GameManager.players[human].numTiles;
		int[] to = HelperMethods.GetLegalMoves(penguin.onRow, penguin.onCol)[0];
		Run("tap " + HelperMethods.GetTileNameForPos(to[0], to[1]));
		// Score and tile count change right after the tap, before the tile left behind has sunk.
		Assert.Equal(score + left.numberOfFish, GameManager.players[human].score);
		Assert.Equal(taken + 1, GameManager.players[human].numTiles);
		Assert.Equal(to[0] + "," + to[1], penguin.onRow + "," + penguin.onCol);
		// The wait lets the tile left behind sink and leave tilesArray.
		Run("wait 3");
		Assert.True(GameManager.tilesArray[left.row, left.col] == null);

		// Then every move of the human the same way, until no penguin is left.
		while (WaitForHumanMove())
		{
			// Each human move takes the first legal move of the first penguin that can move. The
			// loop ends once the game leaves the Game scene.
			penguinMethods p = SelectMovablePenguin();
			int[] move = HelperMethods.GetLegalMoves(p.onRow, p.onCol)[0];
			Run("tap " + HelperMethods.GetTileNameForPos(move[0], move[1]));
		}
		Assert.Equal("Scores", Engine.SceneName);
		// The wait lets the count-up on the Scores screen finish before red's label is read.
		Assert.Contains("LabelPlayerPointsRed \"" + GameManager.players[human].score + "\"", Run("wait 3", "show"));
		AssertNoErrors();
	}

	[Fact]
	public void TheSetupAlertShownAgainWhileItGrowsStillDismissesItself()
	{
		StartGame(0, Human, Computer);
		InGameGUI.Instance.DisplaySetupAlert();
		Assert.True(WaitFor(() => GameManager.CurrentState == GameManager.GameStates.PenguinSetup, 8));
		AssertNoErrors();
	}

	[Fact]
	public void FourComputerPlayersAtHardPlayAGameAlone()
	{
		OpenGameSetup();
		Run("tap ButtonRed", "tap ButtonRed", "tap ComputerDifficulty", "tap ComputerDifficulty", "tap ButtonPlay");
		Assert.Equal(AIMethods.Difficulty.HARD, GameManager.aiDifficulty);
		Assert.All(GameManager.players, p => Assert.Equal(Computer, p.controller));

		// Up to 900 seconds of game time are allowed for a whole game between four computers.
		Assert.True(WaitFor(() => Engine.SceneName == "Scores", 900));
		string shown = Run("wait 3", "show");
		Assert.True(shown.Contains("\"Winner!\"") || shown.Contains("\"Draw!\""), shown);
		Assert.True(GameManager.players.Sum(p => p.score) > 30);
		// No human took part, so the game counts as a watched computer game.
		Assert.Equal(1, PlayerStats.WatchedAIGame);
		AssertNoErrors();
	}

	[Fact]
	public void TurnLimitCountsDownAndCostsAnIdlePlayerAPenguin()
	{
		Engine.LoadScene("MainMenu");
		Run("wait 2", "tap ButtonOptions", "slide SliderPlayerTurnDuration 0.05", "tap MenuButton", "tap ButtonPlayNow", "tap TutorialDialogSkipped");
		StartHumanAgainstComputer();
		PlacePenguins();

		Assert.True(WaitForHumanMove());
		int penguins = PenguinsOf(0);
		// The slider position 0.05 gives a five-second limit, so the timer shows 4 or 5 when the
		// turn starts and 2 or 3 two seconds later.
		Assert.InRange(int.Parse(Find<SpriteText>("timeLimitTxt").Text), 4, 5);
		Run("wait 2");
		Assert.InRange(int.Parse(Find<SpriteText>("timeLimitTxt").Text), 2, 3);
		Assert.Equal(penguins, PenguinsOf(0));
		// Once the limit runs out, the idle human loses a penguin within the next four seconds and
		// the turn passes on.
		Assert.True(WaitFor(() => PenguinsOf(0) == penguins - 1, 4));
		Assert.False(HumansTurn());
		// The lost penguin leaves the game's count of penguins at once.
		Assert.Equal(GameObject.FindGameObjectsWithTag("penguin").Count(p => p.GetComponent<penguinMethods>().CurrentState != penguinMethods.PenguinStates.Dying),
			GameManager.GetNumberOfPenguinsLeft());
		AssertNoErrors();
	}

	[Fact]
	public void PauseMenuResumesOpensOptionsAndLeavesForTheMainMenuOnConfirm()
	{
		StartGame(0, Human, Computer);
		// The wait lets the setup alert dismiss itself, so the game has reached placement when the
		// pause menu opens.
		Run("wait 7");
		string paused = Run("key Escape", "wait 1", "show");
		Assert.Equal(GameManager.GameStates.Paused, GameManager.CurrentState);
		// Pausing sets the static Time.timeScale to 0. The resume and the confirmed return below
		// must both set it back to 1, or time would stay frozen.
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("ResumeGame button \"Resume\"", paused);

		Assert.DoesNotContain("ResumeGame", Run("tap ResumeGame", "wait 1", "show"));
		Assert.Equal(GameManager.GameStates.PenguinSetup, GameManager.CurrentState);
		Assert.Equal(1f, Time.timeScale);

		Assert.Contains("SliderPlayerTurnDuration", Run("key Escape", "wait 1", "tap InGameOptions", "show"));
		// The slider position 0.15 gives a ten-second limit, which the timer shows and PlayerStats
		// stores.
		Assert.Contains("timeLimitTxt \"10\"", Run("slide SliderPlayerTurnDuration 0.15", "tap MenuButton", "show"));
		Assert.Equal(10, PlayerStats.PlayerTurnLimit);

		Assert.Contains("MainMenuConfirmed button \"Yes\"", Run("tap MainMenu", "show"));
		// Cancelling the confirmation goes back to the pause menu without leaving the game.
		string cancelled = Run("tap MainMenuCancelled", "show");
		Assert.Contains("ResumeGame button", cancelled);
		Assert.DoesNotContain("MainMenuConfirmed", cancelled);
		Run("tap MainMenu", "tap MainMenuConfirmed");
		Assert.Equal("MainMenu", Engine.SceneName);
		Assert.Equal(1f, Time.timeScale);
		AssertNoErrors();
	}

	[Fact]
	public void EndGameFromThePauseMenuShowsScoresCountingUpAndPlayAgainRuns()
	{
		StartGame(0, Human, Computer);
		// A score is set by hand so the Scores screen has a known value to show.
		GameManager.players[0].score = 12;
		Run("wait 7", "key Escape", "wait 1", "tap EndGame");
		Assert.Equal("Scores", Engine.SceneName);
		Assert.Contains("LabelPlayerPointsRed \"12\"", Run("wait 3", "show"));

		Run("tap ButtonClickedPlayAgain");
		Assert.Equal("Game", Engine.SceneName);
		Assert.Equal(0, GameManager.players[0].score);
		// Play again starts a fresh game with scores reset, and it reaches placement within eight
		// seconds.
		Assert.True(WaitFor(() => GameManager.CurrentState == GameManager.GameStates.PenguinSetup, 8));
		AssertNoErrors();
	}

	[Fact]
	public void ScoresCountUpRevealTheWinnerAndNewAchievementsInTurnThenMainMenu()
	{
		// Players are built by hand, since the Scores scene is loaded without a game having been
		// played.
		GameManager.players = new[] { new Player { color = Player.PlayerColor.Red, controller = Human, score = 30 },
			new Player { ID = 1, color = Player.PlayerColor.Green, controller = Computer, score = 20 } };
		PlayerStats.DifficultyEasyBeaten = 1;
		PlayerStats.WatchedAIGame = 1;
		// The stats are saved before the scene loads, so the achievements below are shown as new
		// on the Scores screen.
		PlayerStats.Save();
		Engine.LoadScene("Scores");

		Run("wait 1.5");
		// After 1.5 seconds red's points are still counting up from 0 toward 30.
		Assert.InRange(int.Parse(Find<SpriteText>("LabelPlayerPointsRed").Text), 1, 29);
		string final = Run("wait 1.5", "show");
		Assert.Contains("LabelPlayerPointsRed \"30\"", final);
		Assert.Contains("LabelPlayerPointsGreen \"20\"", final);
		Assert.Contains("WinnerObject \"Winner!\"", final);
		// Red's 30 beats green's 20, so the winner flair sits on red's points image.
		Assert.Equal(Find<Transform>("ImagePointsRed").position, Find<Transform>("WinnerFlairParent").position);
		Assert.Contains("AchievementTitle \"Clever\"", final);
		// The achievements are shown one after another. The second appears about two seconds after
		// the first.
		Assert.Contains("AchievementTitle \"Hands Off\"", Run("wait 2", "show"));
		Run("wait 4");
		// After the last achievement the dialog has shrunk to zero scale.
		Assert.Equal(0f, Find<Transform>("AchievementDialogObj").localScale.x);

		Run("tap ButtonClickedMenu");
		Assert.Equal("MainMenu", Engine.SceneName);
		AssertNoErrors();
	}

	[Fact]
	public void ScoresShowADrawForATopTieAndPlayAgainStartsANewGame()
	{
		StartGame(0, Human, Computer, Computer);
		GameManager.players[0].score = 25;
		GameManager.players[1].score = 25;
		GameManager.players[2].score = 10;
		Engine.LoadScene("Scores");
		string shown = Run("wait 3", "show");
		// The two players tied at 25 for the top score are both labelled Draw, and the player on
		// 10 is not.
		Assert.Equal(2, shown.Split('\n').Count(l => l.EndsWith("\"Draw!\"")));
		Assert.DoesNotContain("Winner!", shown);

		Run("tap ButtonClickedPlayAgain", "wait 1");
		Assert.Equal("Game", Engine.SceneName);
		// Play again keeps the same three players, resets their scores and lays the 60-tile board
		// again.
		Assert.Equal(3, GameManager.players.Length);
		Assert.All(GameManager.players, p => Assert.Equal(0, p.score));
		Assert.Equal(60, Tiles().Length);
		AssertNoErrors();
	}

	[Fact]
	public void AWinAgainstThreeComputersRecordsStatsAchievementsAndOpensLevels()
	{
		StartGame(0, Human, Computer, Computer, Computer);
		GameManager.aiDifficulty = AIMethods.Difficulty.NORMAL;
		int[] scores = { 40, 20, 15, 10 };
		for (int i = 0; i < 4; i++)
		{
			GameManager.players[i].score = scores[i];
			// Every player is given a biggest tile of two fish before the game is ended from the
			// pause menu.
			GameManager.players[i].biggestFishTileCollected = 2;
		}
		Run("wait 7", "key Escape", "wait 1", "tap EndGame");

		Assert.Equal(1, PlayerStats.NumberOfGamesPlayed);
		Assert.Equal(1, PlayerStats.NumberOfPlayNowWins);
		Assert.Equal(1, PlayerStats.DifficultyNormalBeaten);
		Assert.Equal(0, PlayerStats.DifficultyEasyBeaten);
		Assert.Equal(1, PlayerStats.Score4PlayerWinRange2);
		Assert.Equal(1, PlayerStats.WinWithout3Fish);
		Assert.Equal(0, PlayerStats.WatchedAIGame);
		// Three shows, after 3, 2 and 2 seconds, catch the achievements shown one after another.
		string achievements = Run("wait 3", "show") + Run("wait 2", "show") + Run("wait 2", "show");
		Assert.Contains("AchievementTitle \"Scheming\"", achievements);
		Assert.Contains("AchievementTitle \"Ninja\"", achievements);
		Assert.Contains("AchievementTitle \"Obese\"", achievements);

		Run("tap ButtonClickedMenu", "wait 2", "tap ButtonPlayNow", "tap TutorialDialogSkipped", "wait 1");
		// After the win, the next three levels offered can be played. The one after them is still
		// locked, so its Play button is disabled.
		foreach (int level in new[] { 5, 7, 11 })
		{
			string shown = Run("tap ButtonTappedNextLevel", "wait 1", "show");
			Assert.Contains("LevelViewer level " + level + "\n", shown);
			Assert.DoesNotContain("ButtonPlay button disabled", shown);
		}
		Assert.Contains("ButtonPlay button disabled", Run("tap ButtonTappedNextLevel", "wait 1", "show"));
		AssertNoErrors();
	}

	/// <summary>The start as a program of its own in a folder: the commands on its input; what it printed.</summary>
	static string Launch(string folder, params string[] commands)
	{
		// The test host can name the dotnet executable in DOTNET_HOST_PATH. Otherwise "dotnet" is
		// looked up on the path.
		ProcessStartInfo start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet");
		start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
		// The working folder is where PlayerPrefs.txt is read and written, so each launch in the
		// same folder sees the settings of the one before.
		start.WorkingDirectory = folder;
		start.RedirectStandardInput = true;
		start.RedirectStandardOutput = true;
		start.RedirectStandardError = true;
		using (Process process = Process.Start(start))
		{
			// Standard error is read in the background while input is written and output read, so
			// neither pipe can fill up and block the child process.
			System.Threading.Tasks.Task<string> errors = process.StandardError.ReadToEndAsync();
			process.StandardInput.Write(string.Join("\n", commands) + "\n");
			// Closing input marks the end of the command list for the host.
			process.StandardInput.Close();
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			// Nothing at all may have been written to standard error.
			Assert.Equal("", errors.Result);
			return output;
		}
	}

	[Fact]
	public void SettingsAndStatisticsAreKeptBetweenLaunches()
	{
		// A fresh folder with a random name starts without any PlayerPrefs.txt, and it is deleted
		// afterwards even if an assert fails.
		string folder = Path.Combine(Path.GetTempPath(), "penguins-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		try
		{
			// The first launch changes two sliders, sets up a game and waits 900 seconds for it to
			// finish. The second launch then reads everything back.
			Launch(folder, "tap ButtonOptions", "slide SliderPlayerTurnDuration 0.05", "slide SliderMusic 0.3", "tap MenuButton",
				"tap ButtonPlayNow", "tap TutorialDialogSkipped", "tap ButtonRed", "tap ButtonRed", "tap ButtonPlay", "wait 900");
			string shown = Launch(folder, "tap ButtonOptions", "show", "tap MenuButton", "tap ButtonAchievements", "wait 1", "show",
				"tap MenuButton", "tap ButtonPlayNow", "wait 1", "show");
			// The turn limit set with slider position 0.05 comes back as 0.09 with its five-second
			// label, and the music level comes back unchanged.
			Assert.Contains("SliderPlayerTurnDuration slider 0.09 \"5 Seconds\"", shown);
			Assert.Contains("SliderMusic slider 0.30", shown);
			Assert.Contains("achievement \"Hands Off\" \"Watch a 4 player computer game.\"\n", shown);
			Assert.Contains("ButtonRed toggle 0", shown);
			// The tutorial dialog skipped in the first launch is not offered again.
			Assert.DoesNotContain("TutorialDialogSkipped", shown);
		}
		finally
		{
			Directory.Delete(folder, true);
		}
	}

	[Fact]
	public void GameSceneAloneBuildsTheComputerTestGame()
	{
		// Loading the Game scene on its own, with no setup before it, builds a test game of one
		// human and three computers on hard.
		Engine.LoadScene("Game");
		string shown = Run("wait 2", "show");
		Assert.Equal(4, GameManager.numberOfPlayers);
		Assert.Equal(new[] { Human, Computer, Computer, Computer }, GameManager.players.Select(p => p.controller));
		Assert.Equal(50, GameManager.players[0].score);
		Assert.Equal(AIMethods.Difficulty.HARD, GameManager.aiDifficulty);
		Assert.Equal(60, Tiles().Length);
		Assert.Equal(GameManager.GameStates.PenguinSetupDialog, GameManager.CurrentState);
		Assert.Contains("AlertTitle \"Place Your Penguins\"", shown);
		Assert.Contains("turn Red human", shown);
		AssertNoErrors();
	}

	[Fact]
	public void ScoresSceneAloneShowsTestScores()
	{
		// Loaded on its own, the Scores scene shows test scores. Red's 41 is the highest, so the
		// winner flair sits on red's points image.
		Engine.LoadScene("Scores");
		string shown = Run("wait 3", "show");
		Assert.Contains("LabelPlayerPointsBlue \"20\"", shown);
		Assert.Contains("LabelPlayerPointsGreen \"30\"", shown);
		Assert.Contains("LabelPlayerPointsRed \"41\"", shown);
		Assert.Contains("LabelPlayerPointsYellow \"40\"", shown);
		Assert.Equal(Find<Transform>("ImagePointsRed").position, Find<Transform>("WinnerFlairParent").position);
		AssertNoErrors();
	}
}
