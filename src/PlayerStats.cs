using UnityEngine;

/// <summary>
/// Saved player information class.
/// Used for preferences.
/// 
/// </summary>
public class PlayerStats 
{
	//Tutorial played
	private const string kPlayerPrefsTutorialPlayed = "FFGTutorialPlayed";

	//Music
	private const string kPlayerPrefsMusic = "FFGMusic";

	//SFx
	private const string kPlayerPrefsSFx = "FFGSFx";

	//Turn Limit
	private const string kPlayerPrefsTurnLimit = "FFGTurnLimit";

	//Show Scores
	private const string kPlayerPrefsShowScores = "FFGShowPlayerScores";

	//Main Menu Options - Player States
	private const string kPlayerPrefsPlayer1State = "FFGPlayer1State";
	/// <summary>
	/// These strings are the PlayerPrefs keys. Renaming one loses its saved value, and the next
	/// Load returns that key's default instead.
	/// </summary>
	private const string kPlayerPrefsPlayer2State = "FFGPlayer2State";
	private const string kPlayerPrefsPlayer3State = "FFGPlayer3State";
	private const string kPlayerPrefsPlayer4State = "FFGPlayer4State";
	
	//AI Difficulty
	private const string kPlayerPrefsAIDifficulty = "FFGAIDifficulty";
	
	//Level Selection
	private const string kPlayerPrefsLevelIndex = "FFGLevelIndex";
	
	//Games played
	private const string kPlayerPrefsGamesPlayed = "FFGNumGamesPlayed";

	//Easy AI
	private const string kPlayerPrefsEasyAIBeaten = "FFGEasyDifficulty";

	//Normal AI
	private const string kPlayerPrefsNormalAIBeaten = "FFGNormalDifficulty";

	//Hard AI
	private const string kPlayerPrefsHardAIBeaten = "FFGHardAIBeaten";

	//SolitaireMode
	private const string kPlayerPrefsSoloGame = "FFGPlaySolo";

	//Watched AI Game
	private const string kPlayerPrefsWatchedAI = "FFGWatchedAIGame";

	//4Player score range for Win Now Mode
	private const string kPlayerPrefsScore4PlayerWinRange1 = "FFG4PlayerScoreRange1";
	private const string kPlayerPrefsScore4PlayerWinRange2 = "FFG4PlayerScoreRange2";
	private const string kPlayerPrefsScore4PlayerWinRange3 = "FFG4PlayerScoreRange3";
	
	//Highest percent of tiles collected in a two player game.
	private const string kPlayerPrefsHighestPercentTiles = "FFGHighestPercentOfTiles";
	
	//Number of penguins that died in a single turn (for all 5 players)
	private const string kPlayerPrefsNumPenguinsDiedPerTurn = "FFGNumPenguinDeadPerTurn";
	//Number of Special Layout Wins on iPad
	private const string kPlayerPrefsNumPlayNowWins = "FFGPlayNowWins";

	//Won 4P without collecting a 3 fish tile
	private const string kPlayerPrefsWinWithout3Fish = "FFGWinWithout3Fish";

	//The player turn time limit, -1 for unlimited, 5, 10, 15, 30, 60, 90, 120, 180, 300
	private static int playerTurnTimer = -1;
	
	//Music values
	private static float musicVolume = 1.0f;

	//SFx values
	private static float sfxVolume = 1.0f;

	//Show Scores
	private static int showPlayerScores = 1;

	//Tutorial Played
	private static int tutorialPlayed;

	//Difficulty levels - Beating each of the levels
	private static int difficultyEasyBeaten;
	/// <summary>
	/// These flags are ints because PlayerPrefs stores only int, float and string. A value of 0
	/// means not set, which is also the load default.
	/// </summary>
	private static int difficultyNormalBeaten;
	private static int difficultyHardBeaten;
	
	//Starting Game Options
	private static int gameSetupPlayer1State;
	private static int gameSetupPlayer2State;
	private static int gameSetupPlayer3State;
	private static int gameSetupPlayer4State;
	private static int gameSetupAIDifficulty;
	private static int gameSetupLevelIndex;
	
	//Time games played.
	private static int numGamesPlayed;
	
	//Single player game currently playing
	private static int soloGame50Points;
	
	//Watched single player AI game
	private static int watchedAIGame;
	
	//Score range for the special layout win now game mode.
	private static int score4PlayerWinRange1;
	private static int score4PlayerWinRange2;
	private static int score4PlayerWinRange3;
	
	//Highest percent of tiles collected in a two player game.
	private static float highestPercentageOfTiles2Player;
	
	//Number of penguins that died in a single turn (for all 5 players)
	private static int numPenguinsDiedPerTurn;
	//Number of Special Layout Wins on iPad
	private static int numPlayNowWins;
	
	//Won 4P without collecting a 3 fish tile
	private static int winWithout3Fish;
	
	//Initialized
	private static bool initialized;
	
	/// <summary>
	/// Gets a value indicating whether this
    /// WasInitialized.
    /// </summary>
	/// <value><c>true</c> if initialized; otherwise, <c>false</c>.</value>
	public static bool WasInitialized
	{
		// This becomes true once LoadFromPlayerPrefs has run, through either Load or DeleteAll,
		// and is never set back to false.
		get 
		{
			return initialized;
		}
	}

	/// <summary>
	/// Gets or sets the player turn limit.
	/// 
	/// </summary>
	/// <value>The player turn limit.</value>
	public static int PlayerTurnLimit
	{
		get 
		{
			return playerTurnTimer;
		}
		set 
		{
			// Setters change memory only, and nothing reaches PlayerPrefs until Save. -1 means no
			// limit. The options slider maps only -1, 5, 10, 15, 30, 60, 90, 120, 180 and 300 back
			// to a position.
			playerTurnTimer = value;
		}
	}
	
	/// <summary>
	/// Gets or sets the music volume.
	/// 
	/// </summary>
	/// <value>The music volume.</value>
	public static float MusicVolume
	{
		get 
		{
			return musicVolume;
		}
		set 
		{
			// The options menu applies this value directly as an AudioSource volume, so it is kept
			// in the 0 to 1 range.
			musicVolume = value;
		}
	}

	/// <summary>
	/// Gets or sets the S fx volume.
	/// 
	/// </summary>
	/// <value>The S fx volume.</value>
	public static float SFxVolume
	{
		get 
		{
			return sfxVolume;
		}
		set 
		{
			sfxVolume = value;
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="PlayerStats"/> should show player scores.
	/// 
	/// </summary>
	/// <value><c>ShowPlayerScores</c> if show player scores; otherwise, <c>0</c>.</value>
	public static int ShowPlayerScores
	{
		get 
		{
			return showPlayerScores;
		}
		set 
		{
			// This holds the options toggle's state number and defaults to 1, both in the field
			// initializer and on load.
			showPlayerScores = value;
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="PlayerStats"/> has played the tutorial.
	/// 
	/// </summary>
	/// <value><c>TutorialPlayed</c> if tutorial played; otherwise, <c>0</c>.</value>
	public static int TutorialPlayed
	{
		get 
		{
			return tutorialPlayed;
		}
		set 
		{
			tutorialPlayed = value;
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="PlayerStats"/> has beat the easy level.
	/// 
	/// </summary>
	/// <value><c>DifficultyEasyBeaten</c> if easy beaten; otherwise, <c>0</c>.</value>
	public static int DifficultyEasyBeaten
	{
		get 
		{
			return difficultyEasyBeaten;
		}
		set 
		{
			difficultyEasyBeaten = value;
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="PlayerStats"/> has beat the normal level.
	/// 
	/// </summary>
	/// <value><c>DifficultyNormalBeaten</c> if normal beaten; otherwise, <c>0</c>.</value>
	public static int DifficultyNormalBeaten
	{
		get 
		{
			return difficultyNormalBeaten;
		}
		set 
		{
			difficultyNormalBeaten = value;
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="PlayerStats"/> has beat the hard level.
	/// 
	/// </summary>
	/// <value><c>DifficultyHardBeaten</c> if hard beaten; otherwise, <c>0</c>.</value>
	public static int DifficultyHardBeaten
	{
		get 
		{
			return difficultyHardBeaten;
		}
		set 
		{
			difficultyHardBeaten = value;
		}
	}

	/// <summary>
	/// Gets or sets the game setup player1 state.
	/// 
	/// </summary>
	/// <value>The game setup player1 state.</value>
	public static int GameSetupPlayer1State
	{
		get 
		{
			return gameSetupPlayer1State;
		}
		set 
		{
			gameSetupPlayer1State = value;
		}
	}

	/// <summary>
	/// Gets or sets the game setup player2 state.
	/// 
	/// </summary>
	/// <value>The game setup player2 state.</value>
	public static int GameSetupPlayer2State
	{
		get 
		{
			return gameSetupPlayer2State;
		}
		set 
		{
			gameSetupPlayer2State = value;
		}
	}

	/// <summary>
	/// Gets or sets the game setup player3 state.
	/// 
	/// </summary>
	/// <value>The game setup player3 state.</value>
	public static int GameSetupPlayer3State
	{
		get 
		{
			return gameSetupPlayer3State;
		}
		set 
		{
			gameSetupPlayer3State = value;
		}
	}

	/// <summary>
	/// Gets or sets the game setup player4 state.
	/// 
	/// </summary>
	/// <value>The game setup player4 state.</value>
	public static int GameSetupPlayer4State
	{
		get 
		{
			return gameSetupPlayer4State;
		}
		set 
		{
			gameSetupPlayer4State = value;
		}
	}

	/// <summary>
	/// Gets or sets the game setup AI difficulty.
	/// 
	/// </summary>
	/// <value>The game setup AI difficulty.</value>
	public static int GameSetupAIDifficulty
	{
		get 
		{
			return gameSetupAIDifficulty;
		}
		set 
		{
			gameSetupAIDifficulty = value;
		}
	}

	/// <summary>
	/// Gets or sets the index of the game setup level.
	/// 
	/// </summary>
	/// <value>The index of the game setup level.</value>
	public static int GameSetupLevelIndex
	{
		get 
		{
			return gameSetupLevelIndex;
		}
		set 
		{
			gameSetupLevelIndex = value;
		}
	}

	/// <summary>
	/// Gets or sets the number games played.
	/// 
	/// </summary>
	/// <value>The number games played.</value>
	public static int NumberOfGamesPlayed
	{
		get 
		{
			return numGamesPlayed;
		}
		set 
		{
			numGamesPlayed = value;
		}
	}

	/// <summary>
	/// Gets or sets the solo game.
	/// 
	/// </summary>
	/// <value>The solo game.</value>
	public static int SoloGame50Points
	{
		get 
		{
			return soloGame50Points;
		}
		set 
		{
			soloGame50Points = value;
		}
	}

	/// <summary>
	/// Gets or sets the watched AI game.
	/// 
	/// </summary>
	/// <value>The watched AI game.</value>
	public static int WatchedAIGame
	{
		get 
		{
			return watchedAIGame;
		}
		set 
		{
			watchedAIGame = value;
		}
	}

	/// <summary>
	/// Gets or sets the score4 player win range1.
	/// 
	/// </summary>
	/// <value>The score4 player win range1.</value>
	public static int Score4PlayerWinRange1
	{
		get 
		{
			return score4PlayerWinRange1;
		}
		set 
		{
			score4PlayerWinRange1 = value;
		}
	}

	/// <summary>
	/// Gets or sets the score4 player win range2.
	/// 
	/// </summary>
	/// <value>The score4 player win range2.</value>
	public static int Score4PlayerWinRange2
	{
		get 
		{
			return score4PlayerWinRange2;
		}
		set 
		{
			score4PlayerWinRange2 = value;
		}
	}

	/// <summary>
	/// Gets or sets the score4 player win range3.
	/// 
	/// </summary>
	/// <value>The score4 player win range3.</value>
	public static int Score4PlayerWinRange3
	{
		get 
		{
			return score4PlayerWinRange3;
		}
		set 
		{
			score4PlayerWinRange3 = value;
		}
	}

	/// <summary>
	/// Gets or sets the highest percentage of tiles2 player.
	/// 
	/// </summary>
	/// <value>The highest percentage of tiles2 player.</value>
	public static float HighestPercentageOfTiles2Player
	{
		get 
		{
			return highestPercentageOfTiles2Player;
		}
		set 
		{
			highestPercentageOfTiles2Player = value;
		}
	}

	/// <summary>
	/// Gets or sets the number of penguins died per turn.
	/// 
	/// </summary>
	/// <value>The number of penguins died per turn.</value>
	public static int NumberOfPenguinsDiedPerTurn
	{
		get 
		{
			return numPenguinsDiedPerTurn;
		}
		set 
		{
			numPenguinsDiedPerTurn = value;
		}
	}

	/// <summary>
	/// Gets or sets the number play now wins.
	/// 
	/// </summary>
	/// <value>The number play now wins.</value>
	public static int NumberOfPlayNowWins
	{
		get 
		{
			return numPlayNowWins;
		}
		set 
		{
			numPlayNowWins = value;
		}
	}

	/// <summary>
	/// Gets or sets the win without3 fish.
	/// 
	/// </summary>
	/// <value>The win without3 fish.</value>
	public static int WinWithout3Fish
	{
		get 
		{
			return winWithout3Fish;
		}
		set 
		{
			winWithout3Fish = value;
		}
	}


	/// <summary>
	/// Loads the player prefs.
	/// 
	/// </summary>
	public static void Load()
	{
		// A second Load only logs a warning. It still rereads every key, which drops any in-memory
		// changes that have not been saved.
		if (initialized) 
		{
			Debug.Log("Warning - PlayerStats.LoadPlayerPrefs() - Initializing the PlayerStats that was already initialized");
		}
		LoadFromPlayerPrefs();
	}
	
	/// <summary>
	/// Saves the player prefs.
	/// 
	/// </summary>
	public static void Save()
	{
		// Saving before any load still writes every key, so stored values are replaced by the
		// in-memory initializers or zeros.
		if (!initialized) 
		{
			Debug.Log("Warning - PlayerStats.SavePlayerPrefs() - Saving items that were not initialized!!");
		}
			
        // Every key is rewritten on each Save, not only the ones that changed.
        PlayerPrefs.SetInt(kPlayerPrefsEasyAIBeaten, difficultyEasyBeaten);
        PlayerPrefs.SetInt(kPlayerPrefsNormalAIBeaten, difficultyNormalBeaten);
		PlayerPrefs.SetInt(kPlayerPrefsHardAIBeaten, difficultyHardBeaten);
		
        PlayerPrefs.SetInt(kPlayerPrefsAIDifficulty, gameSetupAIDifficulty);
        PlayerPrefs.SetInt(kPlayerPrefsLevelIndex, gameSetupLevelIndex);
        
        PlayerPrefs.SetInt(kPlayerPrefsPlayer1State, gameSetupPlayer1State);
        PlayerPrefs.SetInt(kPlayerPrefsPlayer2State, gameSetupPlayer2State);
        PlayerPrefs.SetInt(kPlayerPrefsPlayer3State, gameSetupPlayer3State);
		PlayerPrefs.SetInt(kPlayerPrefsPlayer4State, gameSetupPlayer4State);
		
		// This value is written with SetFloat and read with GetFloat, so its type has to stay the
		// same on both sides for the saved value to come back.
		PlayerPrefs.SetFloat(kPlayerPrefsHighestPercentTiles, highestPercentageOfTiles2Player);
		
        PlayerPrefs.SetFloat(kPlayerPrefsMusic, musicVolume);
        PlayerPrefs.SetInt(kPlayerPrefsGamesPlayed, numGamesPlayed);
        PlayerPrefs.SetInt(kPlayerPrefsNumPenguinsDiedPerTurn, numPenguinsDiedPerTurn);
        PlayerPrefs.SetInt(kPlayerPrefsNumPlayNowWins, numPlayNowWins);
        PlayerPrefs.SetInt(kPlayerPrefsTurnLimit, playerTurnTimer);
        PlayerPrefs.SetFloat(kPlayerPrefsSFx, sfxVolume);
		
		PlayerPrefs.SetInt(kPlayerPrefsScore4PlayerWinRange1, score4PlayerWinRange1);
		PlayerPrefs.SetInt(kPlayerPrefsScore4PlayerWinRange2, score4PlayerWinRange2);
		PlayerPrefs.SetInt(kPlayerPrefsScore4PlayerWinRange3, score4PlayerWinRange3);
		
		PlayerPrefs.SetInt(kPlayerPrefsShowScores, showPlayerScores);
		
		PlayerPrefs.SetInt(kPlayerPrefsSoloGame, soloGame50Points);
		PlayerPrefs.SetInt(kPlayerPrefsTutorialPlayed, tutorialPlayed);
		PlayerPrefs.SetInt(kPlayerPrefsWatchedAI, watchedAIGame);
		PlayerPrefs.SetInt(kPlayerPrefsWinWithout3Fish, winWithout3Fish);
	}

	public static void DeleteAll()
	{
		// This clears every PlayerPrefs key of the app, not only the ones listed here, then
		// reloads so each field takes its default. Those defaults exist only in memory until the
		// next Save writes them.
		PlayerPrefs.DeleteAll();
		LoadFromPlayerPrefs();
	}

	/// <summary>
	/// Loads from player prefs.
	/// 
	/// </summary>
	private static void LoadFromPlayerPrefs()
	{
        // The second argument applies when the key is absent. A fresh install therefore starts
        // with nothing beaten, turn limit -1, both volumes at 1.0 and the show-scores setting at
        // 1.
        difficultyEasyBeaten = PlayerPrefs.GetInt(kPlayerPrefsEasyAIBeaten, 0);
        difficultyNormalBeaten = PlayerPrefs.GetInt(kPlayerPrefsNormalAIBeaten, 0);
        difficultyHardBeaten  = PlayerPrefs.GetInt(kPlayerPrefsHardAIBeaten, 0);

        gameSetupAIDifficulty = PlayerPrefs.GetInt(kPlayerPrefsAIDifficulty, 0);
        gameSetupLevelIndex = PlayerPrefs.GetInt(kPlayerPrefsLevelIndex, 0);

        // Player 1 defaults to state 1, and the other three default to 0.
        gameSetupPlayer1State = PlayerPrefs.GetInt(kPlayerPrefsPlayer1State, 1);
        gameSetupPlayer2State = PlayerPrefs.GetInt(kPlayerPrefsPlayer2State, 0);
        gameSetupPlayer3State = PlayerPrefs.GetInt(kPlayerPrefsPlayer3State, 0);
        gameSetupPlayer4State = PlayerPrefs.GetInt(kPlayerPrefsPlayer4State, 0);

        highestPercentageOfTiles2Player = PlayerPrefs.GetFloat(kPlayerPrefsHighestPercentTiles, 0);

        musicVolume = PlayerPrefs.GetFloat(kPlayerPrefsMusic, 1.0f);
        numGamesPlayed = PlayerPrefs.GetInt(kPlayerPrefsGamesPlayed, 0);
        numPenguinsDiedPerTurn = PlayerPrefs.GetInt(kPlayerPrefsNumPenguinsDiedPerTurn, 0);
        numPlayNowWins = PlayerPrefs.GetInt(kPlayerPrefsNumPlayNowWins, 0);

        // The -1 default matches the field initializer, meaning no turn limit.
        playerTurnTimer = PlayerPrefs.GetInt(kPlayerPrefsTurnLimit, -1);

        score4PlayerWinRange1 = PlayerPrefs.GetInt(kPlayerPrefsScore4PlayerWinRange1, 0);
        score4PlayerWinRange2 = PlayerPrefs.GetInt(kPlayerPrefsScore4PlayerWinRange2, 0);
        score4PlayerWinRange3 = PlayerPrefs.GetInt(kPlayerPrefsScore4PlayerWinRange3, 0);

        sfxVolume = PlayerPrefs.GetFloat(kPlayerPrefsSFx, 1.0f);
        showPlayerScores = PlayerPrefs.GetInt(kPlayerPrefsShowScores, 1);

        soloGame50Points = PlayerPrefs.GetInt(kPlayerPrefsSoloGame, 0);
        tutorialPlayed = PlayerPrefs.GetInt(kPlayerPrefsTutorialPlayed, 0);
        watchedAIGame = PlayerPrefs.GetInt(kPlayerPrefsWatchedAI, 0);
        winWithout3Fish = PlayerPrefs.GetInt(kPlayerPrefsWinWithout3Fish, 0);
		
		// This is set last, only after every field has been read.
		initialized = true;
	}
}
