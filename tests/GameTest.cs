using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

// The stand-in's world is static (scene, time, input, prefs): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh world, empty settings and the scripts' static state as at launch;
/// the start's commands; and the boards of the Game scene as the host builds it.
/// </summary>
public abstract class GameTest
{
	static GameTest()
	{
		Scenes.RegisterAll();
	}

	protected GameTest()
	{
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		PlayerStats.DeleteAll();
		// As at launch: the first scene's Start loads the settings.
		typeof(PlayerStats).GetField("initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		AchievementManager.Instance.RememberPlayerState();
		MainMenuController.CurrentState = MainMenuController.MenuStates.MainMenu;
		GameManager.numberOfPlayers = -1;
		GameManager.players = null;
		GameManager.useLevel = 0;
		GameManager.aiDifficulty = default(AIMethods.Difficulty);
		GameManager.startingPlayerIndex = 0;
		GameManager.playerTurn = 0;
		GameManager.selectedPenguin = null;
		GameManager.ignoreNextTouchUp = false;
		GameManager.tilesArray = null;
		GameManager.ResetGameState();
	}

	/// <summary>Each command as the start runs it (one frame after each, wait by its own); returns what was printed.</summary>
	protected static string Run(params string[] commands)
	{
		StringWriter output = new StringWriter();
		foreach (string command in commands)
		{
			Commands.Run(command, output);
		}
		return output.ToString();
	}

	protected static void AssertNoErrors()
	{
		Assert.True(Engine.ErrorCount == 0, string.Join("\n", Engine.Errors));
	}

	protected static T Find<T>(string name) where T : Component
	{
		return Engine.SceneObjects.First(o => o.name == name && o.active).GetComponent<T>();
	}

	/// <summary>Runs the game up to timeout seconds until the condition holds.</summary>
	protected static bool WaitFor(System.Func<bool> condition, float timeout)
	{
		for (float t = 0; t < timeout && !condition(); t += Engine.FrameTime)
		{
			Engine.Frame();
		}
		return condition();
	}

	/// <summary>Main menu to game setup, the first time through the tutorial prompt's Skip.</summary>
	protected static void OpenGameSetup()
	{
		Engine.LoadScene("MainMenu");
		Run("wait 1", "tap ButtonPlayNow", "tap TutorialDialogSkipped", "wait 1");
	}

	// ---- boards ----

	/// <summary>
	/// The Game scene for these seats (red, green, blue, yellow in turn) on a level, set up as
	/// gameSetupGUI.ButtonTappedPlay sets it, with the first seat to move; after Start.
	/// </summary>
	protected static void StartGame(int level, params Player.ControllerType[] seats)
	{
		GameManager.players = seats.Select((c, i) => new Player { ID = i, color = (Player.PlayerColor)i, controller = c }).ToArray();
		GameManager.numberOfPlayers = seats.Length;
		GameManager.useLevel = level;
		GameManager.aiDifficulty = AIMethods.Difficulty.EASY;
		GameManager.startingPlayerIndex = 0;
		GameManager.playerTurn = 0;
		Engine.LoadScene("Game");
		Engine.Frame();
	}

	protected const Player.ControllerType Human = Player.ControllerType.human;
	protected const Player.ControllerType Computer = Player.ControllerType.computer;

	protected static tileMethods Tile(int row, int col)
	{
		return GameManager.tilesArray[row, col].GetComponent<tileMethods>();
	}

	/// <summary>Sinks tiles as a move does.</summary>
	protected static void Sink(params int[] rowCols)
	{
		for (int i = 0; i < rowCols.Length; i += 2)
		{
			Tile(rowCols[i], rowCols[i + 1]).HideTile();
		}
	}

	/// <summary>A penguin of a player on a tile, made as GameManager places one.</summary>
	protected static penguinMethods Penguin(int row, int col, int owner)
	{
		tileMethods tile = Tile(row, col);
		GameManager manager = GameManager.Instance;
		GameObject[] prefabs = { manager.penguinRed, manager.penguinGreen, manager.penguinBlue, manager.penguinYellow };
		Vector3 position = new Vector3(tile.transform.position.x, penguinMethods.kHexObjectYOffset, tile.transform.position.z);
		GameObject go = (GameObject)Object.Instantiate(prefabs[(int)GameManager.players[owner].color], position, Quaternion.Euler(-45, 180, 0));
		penguinMethods penguin = go.GetComponent<penguinMethods>();
		penguin.onRow = row;
		penguin.onCol = col;
		penguin.ownedBy = owner;
		tile.hasPenguin = true;
		return penguin;
	}

	protected static string Pos(tileMethods tile)
	{
		return tile.row + "," + tile.col;
	}
}
