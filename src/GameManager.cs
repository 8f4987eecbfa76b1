using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// This game class is the principal class for the project. The class will
/// control the logic in the game. To show my concept of a game as being a session of
/// this class, I designed this to be a singleton. Only one instance may exist and is an
/// instance in the game. This allows a static call to this charecters' members and
/// methods.
/// </summary>
public class GameManager : MonoBehaviour {
    // Define an enum to orgnaize our different "state" of the game.
    public enum GameStates
    {
        Menu_Main,
        Menu_GameSetup,
        Paused,
        PenguinSetupDialog,
        PenguinSetup,
        PenguinPlayDialog,
        PlayerWait,
        PlayerMoving
        
    };

    // Define an enum to represent a device's aspect ratio
    public enum DeviceAspectRatio
    {
        FourByThree,
        ThreeByTwo
    };
    
    // Global constants
    private const int kTimerTickThreshold = 10;
    private const float kTouchDownVerificationDuration = 0.75f;

    // Member Variables
    public GameObject tile1Fish;
    public GameObject tile2Fish;
    public GameObject tile3Fish;
    public GameObject penguinRed;
    public GameObject penguinGreen;
    public GameObject penguinYellow;
    public GameObject penguinBlue;

    public static GameObject selectedPenguin; // The object of our selected penguin

    // Board layout values
    public float xOffset;
    public float zOffset;
    public float zOffsetOdd; // The zOffset used when the level does not have even rows
    public float tileSpacing;
    public float yTileOffset;

    /// <summary>
    /// Stays negative until a game setup assigns it. Start treats a negative value as the cue to
    /// build the AI test game.
    /// </summary>
    public static int numberOfPlayers = -1; // Holds the number of players in the game
    public static int startingPlayerIndex; // Which player starts
    public static int playerTurn; //Which player's turn it the game.
    public static Player[] players; // Array handling all players.
    public static int useLevel; // Which level to use
    public static AIMethods.Difficulty aiDifficulty;
    public static DeviceAspectRatio DisplayAspectRatio;
    
    // Array that handles all placement of tiles in a array
    public static int[,] boardLayout;
    private int startingNumTiles;

    private static List<penguinMethods> penguins = new List<penguinMethods>(); // list of all the penguins
    public static GameObject tableTop;    // Holds the tabeltop object.
    public static GameObject[,] tilesArray;  // Holds the grid of tiles
    /// <summary>
    /// One-shot flag. It is consumed by the next player tap on a tile or penguin, which is then
    /// ignored.
    /// </summary>
    public static bool ignoreNextTouchUp = false;  // use this to ignore a touch up
    
    // Support for penguin setup phase
    private static int numSetupPenguinsPlaced;

    // Static Members
    private static GameManager instance = null;
    /// <summary>
    /// True only while InitializeAITestGame runs. While set, placement skips the one-fish rule.
    /// </summary>
    private static bool isTestCase = false;

    /// <summary>
    /// Penguins with no legal move wait here and die one at a time. PenguinDoneDying starts the
    /// next one.
    /// </summary>
    private static Queue<penguinMethods> penguinDeathQueue = new Queue<penguinMethods>();
    private static penguinMethods penguinCurrentlyDying = null;
	
	// Audio
	public AudioClip TimerTick;
	public AudioClip TimerEnd;
                                
    private static GameStates prevState;
    private static GameStates currentState;
    /// <summary>
    /// -1 means no turn timer is running. Update checks the timer only while this is positive.
    /// </summary>
    private float playerTurnStartTimestamp = -1;
    /// <summary>
    /// Last whole-second value shown, used to keep GUI updates and ticks to once per second.
    /// </summary>
    private int playerTurnLastGUIUpdate = -1;
    
    /// <summary>
    /// Found by tag on first use. Start replaces it with the tableTop component.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (!instance)  // if instance is not set
            {
                instance = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Most code in this class writes currentState directly and does not go through this setter.
    /// </summary>
    public static GameStates CurrentState
    {
        get
        {
            return currentState;
        }
        set
        {
            if( value != currentState )
            {
                currentState = value;
            }
        }
    }

    // Use this for initialization
    void Start ()
    {
        //Find the tableTop GameObject by its name "tableTop",
        tableTop = GameObject.Find( "tableTop" );

		//Save its scripting component to access this class's methods and members.
        instance = tableTop.GetComponent<GameManager>();

        // Check if we are in a test case
        if( numberOfPlayers < 0 )
        {
            // Set up test code
            InitializeAITestGame();
        }
        else
        {
            // Counters are reset before tiles are laid. LayTiles may leave for the main menu if
            // the board is too small.
            ResetGameState();
            
            LayTiles();

            
            InGameGUI.Instance.RefreshPlayerOrder();
            
            UpdateInGamePlayerGUI();
            InGameGUI.Instance.DisplaySetupAlert();
            
            // ResetGameState left the state at PenguinSetup. The setup dialog comes first, so the
            // first tap only dismisses it.
            currentState = GameStates.PenguinSetupDialog;

            AchievementManager.Instance.RememberPlayerState(); // Update achievement tracking
        }
	}
	
    // Per frame update
	void Update ()
    {
        // Update thing depending on the game's state
        if (currentState == GameStates.PenguinSetup || currentState == GameStates.PlayerWait )
        {
            // Mouse Handling - For setup of penguins
            bool ignoreInput = false;
            if (Input.GetMouseButtonUp(0))
            {
                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit, 100))
			    {
                    GameObject objectHit = hit.collider.gameObject;
                    if (objectHit.tag == "tile")
                    {
                        // A tap the game handled is not also passed to the camera.
                        ignoreInput = TouchUpTile(objectHit, true);
                    }
                    else if (objectHit.tag == "penguin")
                    {
                        ignoreInput = TouchUpPenguin(objectHit, true);
                    }
                }
            }

            if (!ignoreInput)
            {
                InGameCameraController.Instance.MyUpdate();
            }

            if (currentState == GameStates.PlayerWait && playerTurnStartTimestamp > 0)
            {
                UpdatePlayerTurnTimer();
            }
        }
        // Camera Movement
        else if (currentState == GameStates.PlayerMoving)
        {
            InGameCameraController.Instance.MyUpdate();
        }
        // Mouse Up while a dialog menu is on
        else if (currentState == GameStates.PenguinSetupDialog || currentState == GameStates.PenguinPlayDialog )
        {
            //Checks if the User/Player has tapped/clicked the mouse.
            if (Input.GetMouseButtonUp (0))
            {
                // Only the setup dialog reacts here. Taps during PenguinPlayDialog do nothing.
                DismissedAlert();    
            }
        }
    // End of Update
    }

    // Add What a penguin's tile is worth to his player
    public static void AddFishToPlayerForPenguin(int whichPlayer, penguinMethods penguinToCollect )
    {

        //who's movement?
        tileMethods tilemethod = penguinToCollect.GetCurrentTile().GetComponent<tileMethods>();
        Player who = players[whichPlayer];

        //How many fish does the movement yeild
        int numFish = tilemethod.numberOfFish;
        who.score += numFish;
        who.numTiles++;

        if (numFish > who.biggestFishTileCollected)
        {
            who.biggestFishTileCollected = numFish;
        }
        
        instance.UpdateInGamePlayerGUI();
    }
    
    // begin a penguin's turn
    public static void BeginPenguinTurn(GameObject startTile, GameObject moveToTile)
    {   
        // Prepare the penguins, startplate and avaliable tiles
        penguinMethods penguin = selectedPenguin.GetComponent<penguinMethods>();
        tileMethods moveTileComponent = moveToTile.GetComponent<tileMethods>();
        tileMethods startTileComponent = startTile.GetComponent<tileMethods>();


        //Can't move here, its taken
        if (moveTileComponent.hasPenguin)
        {
            // Returning without a state change lets the player pick another tile.
            return;
        }
        
        //Check if the selected move was a valid one
        if (!HelperMethods.IsLegalMove(startTileComponent.row, startTileComponent.col, moveTileComponent.row, moveTileComponent.col))
        {
            return;
        }
            
        // Scoring reads the tile under the penguin, so it must happen before MoveToTile. The
        // player is credited with the tile being left behind. For example, leaving a 3-fish tile
        // adds 3 to score and 1 to numTiles.
        AddFishToPlayerForPenguin(playerTurn, penguin);

        // prepare to switch players.
        currentState = GameStates.PlayerMoving;
        penguin.MoveToTile(moveToTile);
        moveTileComponent.hasPenguin = true;
        penguin.onRow = moveTileComponent.row;
        penguin.onCol = moveTileComponent.col;

        // Hide Tile
        startTileComponent.HideTile();

        // Tiles left reachable only through the hidden tile are handed to TilesManager.
        List<tileMethods> tilesOnlyLeadingToPlate = HelperMethods.HideOrphanTiles( startTileComponent );

        TilesManager.Instance.AddOrphanTiles( tilesOnlyLeadingToPlate );

    }

    // This function places a new penguin of the current player's color on the given tile, if the tile allows it.
    private static bool CreateAndPlacePenguinOnTile( GameObject tileToPlace, string errorString )
    {
        //Access the tile object's tileMethods to save it as the current tile
        tileMethods newTile = tileToPlace.GetComponent<tileMethods> ();

        //Check if the tile component exists.
        if (newTile == null)
        {
            errorString = "Object: " + tileToPlace + " - Unable to get tile component";
            return false;
        }
        //Check if the tile has only 1 fish on it.
        else if (newTile.numberOfFish != 1 && !isTestCase)
        {
            errorString = LocalizedStringHelper.Instance.GetLocalizedStringForCurrentLanguage( LocalizedStringHelper.LocalizedGameText.PenguinPlacementMustBe1Fish );
            return false;
        }
            
        //Check if the tile already has a penguin on top of it.
        else if (newTile.hasPenguin)
        {
            errorString = LocalizedStringHelper.Instance.GetLocalizedStringForCurrentLanguage( LocalizedStringHelper.LocalizedGameText.PenguinPlacementMustBeEmpty );
            return false;
        }
        else// Everything is fine.
        {
            newTile.hasPenguin = true;

            Vector3 pos = new Vector3(newTile.gameObject.transform.position.x, penguinMethods.kHexObjectYOffset, newTile.gameObject.transform.position.z + penguinMethods.kHexObjectZOffset);
            Quaternion rot = Quaternion.Euler(-45, 180, 0);

            GameObject createdPenguinObject = null;

            switch (players[playerTurn].color)
            {
                case Player.PlayerColor.Red:
                    createdPenguinObject = (GameObject)Instantiate ( instance.penguinRed, pos, rot);
                    break;

                case Player.PlayerColor.Green:
                    createdPenguinObject = (GameObject)Instantiate ( instance.penguinGreen, pos, rot);
                    break;
         
                case Player.PlayerColor.Blue:
                    createdPenguinObject = (GameObject)Instantiate ( instance.penguinBlue, pos, rot);
                    break;

                // Covers Yellow and any other color.
                default:
                    createdPenguinObject = (GameObject)Instantiate ( instance.penguinYellow, pos, rot);
                    break;
            }

            penguinMethods newPenguinInstance = createdPenguinObject.GetComponent<penguinMethods>();

            newPenguinInstance.onRow = newTile.row;
            newPenguinInstance.onCol = newTile.col;
            // Ownership is the player's index in players, matching playerTurn.
            newPenguinInstance.ownedBy = playerTurn;

            penguins.Add (newPenguinInstance);

            return true;
        }
    }

    public void DismissedAlert()
    {
        if (currentState == GameStates.PenguinSetupDialog)
        {
            InGameGUI.Instance.DismissCurrentAlert();

            currentState = GameStates.PenguinSetup;

            HelperMethods.HighlightSetupTiles();

            instance.UpdateInGamePlayerGUI();

            // A computer player places its penguin itself, so the tile highlights are hidden.
            if( IsAITurn() )
            {
                HelperMethods.HideAllTileHighlights();
                PerformAIMove( playerTurn );
            }
        }
    }

    public static int GetNumberOfPenguinsLeft()
    {
        // Penguins already queued to die are not counted.
        return penguins.Count;
    }

    public static bool IsAITurn()
    {
        return (players[playerTurn].controller == Player.ControllerType.computer);
    }

    // Called by InGameGUI
    public static void MenuEndGame()
    {
        Time.timeScale = 1.0f;
        EZAnimator.instance.UnpauseAll();
        SpriteAnimationPump.Instance.StartAnimationPump();
        instance.EndGame();
    }

    // Called by InGameGUI
    public static void MenuMainMenu()
    {
        MainMenuController.CurrentState = MainMenuController.MenuStates.MainMenu;

        // Going Back to the Main Menu... Make sure to set all timescale back to normal
        Time.timeScale = 1.0f;
        EZAnimator.instance.UnpauseAll();
        SpriteAnimationPump.Instance.StartAnimationPump();

        ResetGameState();

        LoadingController.Instance.LoadScene(LoadingController.Scene.MainMenu);
    }

    // Called by InGameGUI
    public static void MenuPauseGame()
    {
        // Restored by MenuResumeGame.
        prevState = currentState;
        currentState = GameStates.Paused;
        // With timeScale at 0, WaitForSeconds and Time.time stop advancing, which freezes
        // coroutine delays and turn timers.
        Time.timeScale = 0.0f;
        EZAnimator.instance.PauseAll();
        SpriteAnimationPump.StopAnimationPump();

        // These coroutines were started by name, so they can be stopped by name. Resume starts
        // them again, because a stopped coroutine loses its progress.
        instance.StopCoroutine("CheckEndGame");
        instance.StopCoroutine("CalculatePlayerTileValues");
    }

    // Called by InGameGUI
    public static void MenuResumeGame()
    {
        // A negative limit means no timer. Otherwise the turn timer restarts from the full limit
        // on resume, because Time.time kept running while paused.
        if (PlayerStats.PlayerTurnLimit < 0)
        {
            instance.playerTurnStartTimestamp = -1;
        }
        else
        {
            instance.playerTurnStartTimestamp = Time.time;
        }
        currentState = prevState;
        Time.timeScale = 1.0f;
        EZAnimator.instance.UnpauseAll();
        SpriteAnimationPump.Instance.StartAnimationPump();

        // Start up the AI again if we're in the required states
        instance.StartCoroutine("CheckEndGame");
        // The AI move was stopped on pause, so it is recalculated from scratch if a computer
        // player was mid-turn.
        if (currentState == GameStates.PlayerWait || currentState == GameStates.PenguinSetup)
        {
            if (players[playerTurn].controller == Player.ControllerType.computer)
            {
                instance.StartCoroutine("CalculatePlayerTileValues");
            }
        }
    }

    // This resets the player turn over to the next player. This code is also
    // involved with Starting the death of a penguin and executing End Game.
    public static void MoveToNextPlayer()
    {
        //This is for setting a list of all the penguins on the game board.
        GameObject[] penguinsOnBoard;
        penguinsOnBoard = GameObject.FindGameObjectsWithTag("penguin");

        penguinMethods penguinCheck;

        // Snapshot taken before this pass queues any new deaths. Penguins added below must not
        // count as "already dying".
        bool alreadyPenguinDying = false;
        if (penguinDeathQueue.Count > 0) { alreadyPenguinDying = true; }
        

        // Make sure that at least one of the penguins has somewhere to move
        int numDeadThisTurn = 0;
        foreach (GameObject penguin in penguinsOnBoard)
        {
            penguinCheck = penguin.GetComponent<penguinMethods> ();

            GameObject curTile = penguinCheck.GetCurrentTile();
            // Penguins without a tile, or already dying, are skipped so the same penguin is never
            // queued twice.
            if (curTile == null || penguinCheck.CurrentState == penguinMethods.PenguinStates.Dying)
            {
                continue;
            }

            List<int[]> legalMoves = HelperMethods.GetLegalMoves(curTile.GetComponent<tileMethods>().row, curTile.GetComponent<tileMethods>().col);

            // A penguin with no legal move is queued to die. Only computer-owned ones count toward
            // the human's kill record.
            if (legalMoves.Count == 0)
            {
                if (players[penguinCheck.ownedBy].controller == Player.ControllerType.computer)
                {
                    // Track the human player killing computer player penguins
                    numDeadThisTurn++;
                }
                
                // Remove this penguin from the game
                penguinDeathQueue.Enqueue(penguinCheck);

                // The penguin leaves the play list as soon as it is queued, so penguin counts and
                // the end-game check treat it as gone while its death animation still plays.
                penguins.Remove(penguinCheck);
                
                penguinCheck.CurrentState = penguinMethods.PenguinStates.Dying;
            }
        }

        // Keeps the human mover's best number of computer penguins removed in one move.
        if (players[playerTurn].controller == Player.ControllerType.human && players[playerTurn].numComputerPenguinsKilledInOneMove < numDeadThisTurn)
        {
            players[playerTurn].numComputerPenguinsKilledInOneMove = numDeadThisTurn;
        }

        // KEEP THIS
        // Start penguin death unless one is already dying
        if (!alreadyPenguinDying && penguinDeathQueue.Count >= 1 && penguinCurrentlyDying == null )
        {
            StartNextPenguinDeath();
        }

        // END GAME STATE CODE
        // PENGUINS IS 0, DYING isn't
        // Check for the end game incase there are no moves left
        if (penguins.Count == 0)
        {
            // KEEP THIS
            // Penguin has no moves left, now we wait for all the deaths to finish
            if (penguinDeathQueue.Count > 0)
            {
                while (penguinDeathQueue.Count > 0)
                {
                    StartNextPenguinDeath();
                }
            }
        }
        // END GAME STATE CODE END

        // In penguin setup, get the next player and prepare the make a choice.
        if (currentState == GameStates.PenguinSetup)
        {
            // Rotate players
            playerTurn = ( playerTurn + 1 ) % numberOfPlayers;
            if( players[playerTurn].controller == Player.ControllerType.human )
            {
                HelperMethods.HighlightSetupTiles();
            }

            // Check for AI
            if( IsAITurn() )
            {
                PerformAIMove( playerTurn );
            }
        }
        // During round, check what penguins the current player has, if none then it is
        // not the players turn
        else if (currentState == GameStates.PlayerWait)
        {
            // Keep rotating the current player until the next player has a penguin to move.
            int playerCheck = ( playerTurn + 1 ) % numberOfPlayers;
            // Move twice if there are no penguins
            if (HelperMethods.GetPenguinsForPlayer(playerCheck).Count != 0)
            {
                // Good here
                playerTurn = playerCheck;
            }
            else
            {
                // Increment again
                playerCheck = (playerCheck + 1) % numberOfPlayers;
                if (HelperMethods.GetPenguinsForPlayer(playerCheck).Count != 0)
                {
                    // Good here
                    playerTurn = playerCheck;
                }
                else
                {
                    // Check next player once
                    playerCheck = (playerCheck + 1) % numberOfPlayers;
                    if (HelperMethods.GetPenguinsForPlayer(playerCheck).Count != 0)
                    {
                        // Good here
                        playerTurn = playerCheck;
                    }
                    else
                    {
                        // Check next player again
                        playerCheck = (playerCheck + 1) % numberOfPlayers;
                    }
                }
            }

            // If this turn has a timer, start it now.
            if (PlayerStats.PlayerTurnLimit > 0)
            {
                Instance.playerTurnStartTimestamp = Time.time;
            }

            // Highlight the human player's penguins
            if( players[playerTurn].controller == Player.ControllerType.human )
            {
                List<GameObject> pts = HelperMethods.GetPenguinsForPlayer(playerTurn);
                // A lone penguin is selected automatically so its legal moves show at once.
                if (pts.Count == 1)
                {
                    TouchUpPenguin(pts[0], true);
                }
                else
                {
                    HelperMethods.HighlightPlayersPenguins(playerTurn);
                }
            }

            // Check for AI
            if( IsAITurn() )
            {
                PerformAIMove( playerTurn );
            }
        }

        // Inform the player about the turn change
        instance.UpdateInGamePlayerGUI();
    }

    // Called when the currently dying penguin has finished dying
    public static void PenguinDoneDying()
    {
        //Sets the singleton of current dying penguin objects to null. (reseting it for the next iteration)
        penguinCurrentlyDying = null;
        
        //Checks if the current death queue has more penguin objects assigned, then starts the next penguin that is to die.
        if (penguinDeathQueue.Count > 0)
        {
            StartNextPenguinDeath();
        }

        //Checks if the game has ended, if so, a transistion to the end screen of the game will occur.
        instance.StartCoroutine("CheckEndGame");
    }

    //This is for randomizing the starting player's index order.
    public static void RandomizeStartingPlayerTurn()
    {
        playerTurn = RandFuncs.RndRange( numberOfPlayers );
        startingPlayerIndex = playerTurn;
    }

    // Reset back to the beginning game state
    public static void ResetGameState()
    {
        currentState = GameStates.PenguinSetup;
        // Only the tracking lists are cleared. Penguin objects are not destroyed here.
        penguins.Clear();
        penguinDeathQueue.Clear();
        numSetupPenguinsPlaced = 0;
        if (players != null)
        {
            // Players keep their color and controller, and only per-game counters reset.
            foreach (Player p in players)
            {
                p.score = 0;
                p.numTiles = 0;
                p.biggestFishTileCollected = 0;
                p.numComputerPenguinsKilledInOneMove = 0;
            }
        }
    }
    
    // Called when the selected penguin is done moving.
    public static void SelectedPenguinDoneMoving () {

        // Selected penguin is the penguin we selected to move. Once it had reached
        // its destination, we set it to null.
        selectedPenguin = null;

        //This is to hide the highlighted tiles after a tile is selected.
        HelperMethods.HideAllTileHighlights();

        // Sets the state (singleton: CurrentState, Instatiated Class: GameStates) of the same class and returns it back also,
        // completing the turn for the player.
        if( currentState != GameStates.Paused ) {
            // A pause during the move is left in place.
            currentState = GameStates.PlayerWait;
        }

        // Now advance to the next player
        MoveToNextPlayer();
    }

    // This function starts the next dying penguin.
    public static void StartNextPenguinDeath()
    {
        if (penguinDeathQueue.Count > 0)
        {
            // First make sure to keep track of the score so it isn't lost in the fade out
            penguinCurrentlyDying = penguinDeathQueue.Dequeue();
            // The tile under the dying penguin goes to its owner before the penguin is removed, so
            // those fish still count. For example, dying on a 2-fish tile adds 2 to the owner's
            // score.
            AddFishToPlayerForPenguin(penguinCurrentlyDying.ownedBy, penguinCurrentlyDying);
            penguinCurrentlyDying.RemovePenguin();

            penguinCurrentlyDying.GetCurrentTile().GetComponent<tileMethods>().HideTileWithPenguin();
        }
    }
    
    // This function handles touches on penguins while the player is choosing a penguin to move
    public static bool TouchUpPenguin(GameObject penguinObject, bool fromPlayer)
    {
        // Ignore
        if (ignoreNextTouchUp && fromPlayer)
        {
            Debug.Log("TouchUpPenguin - Ignored");
            ignoreNextTouchUp = false;
            return false;
        }

        // Human taps are ignored on a computer player's turn.
        if (players[playerTurn].controller == Player.ControllerType.computer && fromPlayer)
        {
            return false;
        }

        // Only allow selection while player is waiting
        if (currentState == GameStates.PlayerWait)
        {
            penguinMethods penMethods = penguinObject.GetComponent<penguinMethods>();

            // Only the current player's own penguins that are not dying can be selected.
            if (penMethods.ownedBy != playerTurn || penMethods.CurrentState == penguinMethods.PenguinStates.Dying)
            {
                return false;
            }

            //Check if the prevoiusly selected penguin object singleton is set
            if (selectedPenguin)
            {
                //Returns the intance of the penguinMethods.cs script
                penguinMethods temp = selectedPenguin.GetComponent<penguinMethods>();
                //Switches the state to idle.
                temp.CurrentState = penguinMethods.PenguinStates.Idle;
                //Calls the place in memory for our global selected penguin set it to null
                selectedPenguin = null;
            }

            //Assigns the penguinObject to the selectedPenguin var.
            selectedPenguin = penguinObject;
            selectedPenguin.GetComponent<penguinMethods>().CurrentState = penguinMethods.PenguinStates.Selected;

            HelperMethods.HideAllTileHighlights();

            HelperMethods.ShowLegalMoves(penMethods.onRow, penMethods.onCol);

            HelperMethods.HighlightPlayersPenguins(playerTurn);
            // True marks the tap as handled, so the camera skips it.
            return true;
        }

        return false;
    }

    public static bool TouchUpTile(GameObject tileObject, bool fromPlayer)
    {
        // Ignore
        if (ignoreNextTouchUp && fromPlayer)
        {
            Debug.Log("TouchUpTile - Ignored");
            ignoreNextTouchUp = false;
            return false;
        }

        if (players[playerTurn].controller == Player.ControllerType.computer && fromPlayer)
        {
            return false;
        }

        // These States allow users to perform tasks by tapping. Players place thier penguins on the setup state and moves to select a penguin to move.
        if (currentState == GameStates.PenguinSetup)
        {
            string errorString = string.Empty;

            //Check if the penguin was placed on top of the tile
            if (!CreateAndPlacePenguinOnTile(tileObject, errorString) )
            {
            }
            else
            {
                // Setup this penguin, move on to the next penguin
                numSetupPenguinsPlaced++;
                
                // Check how many penguins we expect to be on the board depending on the number of players
                if (numSetupPenguinsPlaced >= HelperMethods.NumberOfPenguinsAllowed(players.Length))
                {
                    // We've placed all the penguins we need to place, switch to "Play now!" dialog
                    InGameGUI.Instance.DisplayPlayAlert();

                    currentState = GameStates.PlayerWait;
                    HelperMethods.HideAllTileHighlights();

                    // The turn passes 0.1 s later instead of within this call. The delay is scaled
                    // time, so it waits during a pause.
                    Instance.StartCoroutine("MoveToNextPlayerDelayCoroutine", 0.1f);
                }
                else
                {
                    // Keep placing penguins
                    HelperMethods.HideAllTileHighlights();

                    // Hands placement to the next player.
                    MoveToNextPlayer();
                }

                return true;
            }

        }
        else if (currentState == GameStates.PlayerWait)
        {
            tileMethods st = tileObject.GetComponent<tileMethods>();
            // Check if there is a penguin on this tile
            if (st != null && st.hasPenguin)
            {
                // Tapping a tile that holds your own penguin selects that penguin. Any other
                // player's penguin leaves the tap unhandled.
                foreach (penguinMethods p in penguins)
                {
                    if (p.GetCurrentTile() == tileObject && p.ownedBy == playerTurn)
                    {
                        // Process penguin instead of tile
                        TouchUpPenguin(p.gameObject, fromPlayer);
                        return true;
                    }
                }
            }
            else
            {
                // Move the selected penguin to the newly tapped destination
                if (selectedPenguin != null)
                {
                    penguinMethods penMeth = selectedPenguin.GetComponent<penguinMethods>();
                    BeginPenguinTurn(penMeth.GetCurrentTile(), tileObject);
                }
                // An empty tile counts as handled even when no penguin is selected.
                return true;
            }
        }
        
        return false;
    }

    /// <summary>
    /// A tile grows only when the tap would be accepted: an empty one-fish tile during setup, or a
    /// legal move for the selected penguin during play. Every other case reverts the grow.
    /// </summary>
    public static void TouchVerificationForTile( GameObject tileObject)
    {
        if (tileObject == null)
        {
            TilesManager.Instance.RevertTileGrow();
            return;
        }
        tileMethods st = tileObject.GetComponent<tileMethods>();

        if (st == null)
        {
            TilesManager.Instance.RevertTileGrow();
            return;
        }

        // Setup Placement
        if ( currentState == GameStates.PenguinSetup )
        {

            // Check for valid start position
            if ( !st.hasPenguin && st.numberOfFish == 1 )
            {
                TilesManager.Instance.GrowTile( st );
            }
            else
            {
                TilesManager.Instance.RevertTileGrow();
            }
        } 
        else if ( currentState == GameStates.PlayerWait )
        {
            if( selectedPenguin != null )
            {
                
                // Check for valid movement
                penguinMethods penMethods = selectedPenguin.GetComponent<penguinMethods>();
                if ( HelperMethods.IsLegalMove( penMethods.onRow, penMethods.onCol, st.row, st.col ) )
                {
                    TilesManager.Instance.GrowTile( st );
                } 
                else 
                {
                    TilesManager.Instance.RevertTileGrow();
                }

            }
            else 
            {
                TilesManager.Instance.RevertTileGrow();
            }
        }
        else 
        {
            TilesManager.Instance.RevertTileGrow();
        }
    }

    public void UpdateInGamePlayerGUI()
    {
        // A color with no player shows 0.
        int r = 0, g = 0, b = 0, y = 0;
        foreach (Player p in GameManager.players)
        {
            switch (p.color)
            {
                case Player.PlayerColor.Red:
                    r = p.score;
                    break;
                case Player.PlayerColor.Green:
                    g = p.score;
                    break;
                case Player.PlayerColor.Yellow:
                    y = p.score;
                    break;
                case Player.PlayerColor.Blue:
                    b = p.score;
                    break;
            }
        }

        InGameGUI.Instance.UpdatePointsText(r, g, b, y);
        InGameGUI.Instance.UpdateActivePlayer(GameManager.players[GameManager.playerTurn].color);
    }

    // Coroutine to process board layout
    private IEnumerator CalculatePlayerTileValues()
    {
        float lastFrameTimestamp = Time.realtimeSinceStartup;
        float moveStartTimestamp = lastFrameTimestamp;
        // Set up a time we'll allow to process per frame
        float releaseReturnMaxTime = 1.0f/15.0f; // 15 FPS

        // An AI move always takes at least this long. For example, if calculation took 0.2 s, the
        // AI waits another 0.3 s before acting.
        float entireMoveMinTime = 0.5f;

        // During setup every tile is evaluated. During play only tiles reachable by the current
        // player's penguins are.
        if (currentState == GameStates.PenguinSetup)
        {
            tileMethods tileComp;
            
            GameObject[,] tiles = tilesArray;

            int rMax = tiles.GetLength(0);
            int cMax = tiles.GetLength(1);

            for (int r = 0; r < rMax; r++)
            {
                for (int c = 0; c < cMax; c++)
                {
                    GameObject tileObj = tiles[r, c];
                    if (tileObj == null)
                    {
                        continue;
                    }

                    tileComp = tileObj.GetComponent<tileMethods>();
                    if (tileComp != null)
                    {
                        tileComp.CalculateTileValues();
                    }

                    // Check timestamp
                    if (Time.realtimeSinceStartup - lastFrameTimestamp > releaseReturnMaxTime)
                    {
                        yield return null;
                        lastFrameTimestamp = Time.realtimeSinceStartup;
                    }
                }
            }
        }
        else
        {
            List<int[]> allMoves = new List<int[]>();
            List<GameObject> playerPenguins = HelperMethods.GetPenguinsForPlayer(playerTurn);
            foreach (GameObject penguinObj in playerPenguins )
            {
                int r = penguinObj.GetComponent<penguinMethods>().GetCurrentTile().GetComponent<tileMethods>().row;
                int c = penguinObj.GetComponent<penguinMethods>().GetCurrentTile().GetComponent<tileMethods>().col;
                
                List<int[]> moves = HelperMethods.GetLegalMoves( r, c );

                for (int i = 0; i < moves.Count; i++)
                {
                    int[] move = moves[i];
                    if (!allMoves.Contains(move))
                    {
                        allMoves.Add(move);
                    }

                    // Check timestamp
                    if (Time.realtimeSinceStartup - lastFrameTimestamp > releaseReturnMaxTime)
                    {
                        yield return null;
                        lastFrameTimestamp = Time.realtimeSinceStartup;
                    }
                }
            }

            
            yield return null;

            for (int i = 0; i < allMoves.Count; i++)
            {
                int[] moveCheck = allMoves[i];
                GameObject tile = HelperMethods.GetTileForPos(moveCheck[0], moveCheck[1]);
                // Tiles marked for destruction are not evaluated.
                if (tile != null && !tile.GetComponent<tileMethods>().isToBeDestroyed)
                {
                    tile.GetComponent<tileMethods>().CalculateTileValues();
                }

                // Check timestamp
                if (Time.realtimeSinceStartup - lastFrameTimestamp > releaseReturnMaxTime)
                {
                    yield return null;
                    lastFrameTimestamp = Time.realtimeSinceStartup;
                }
            }
        }

        yield return null;
        // For a human player the tile values are still calculated, but no move is made.
        if (players[playerTurn].controller == Player.ControllerType.human)
        {
            // Can't process moves if the player is human
            yield return null;
        }
        else
        {
            if (currentState == GameStates.PenguinSetup)
            {
                GameObject pick = AIMethods.GetStartingTile(aiDifficulty);
                if ( Time.realtimeSinceStartup - moveStartTimestamp < entireMoveMinTime )
                {
                    yield return new WaitForSeconds( entireMoveMinTime - ( Time.realtimeSinceStartup - moveStartTimestamp ) );
                }
                // fromPlayer is false, so the one-shot ignore flag and the computer-turn guard do
                // not apply.
                TouchUpTile(pick, false);
            }
            else
            {
                GameObject penguin = null;
                GameObject pick = null;
                AIMethods.GetMoveForPlayer(aiDifficulty, playerTurn, ref penguin, ref pick);

                if (penguin != null && pick != null)
                {
                    // Select the penguin
                    selectedPenguin = penguin;

                    // Move to the selected tile
                    if (Time.realtimeSinceStartup - moveStartTimestamp < entireMoveMinTime)
                    {
                        yield return new WaitForSeconds(entireMoveMinTime - (Time.realtimeSinceStartup - moveStartTimestamp));
                    }
                    TouchUpTile(pick, false);
                }
            }
        }
    }

    private IEnumerator MoveToNextPlayerDelayCoroutine(float delayAmount)
    {
        yield return new WaitForSeconds(delayAmount);
        MoveToNextPlayer();
    }

    // Private member function that checks if the game is over
    private IEnumerator CheckEndGame()
    {
        // Skip checks if not even playing the game yet
        if (currentState == GameStates.PenguinSetup
            || currentState == GameStates.PenguinSetupDialog
            || currentState == GameStates.PenguinPlayDialog)
        {
            yield break;
        }
        
        // Penguin death still in progress, wait a little to see if checks succeed.
        yield return new WaitForSeconds(penguinMethods.kDeathAnimationDuration);
        
        // We've waited and checks succeed, thus game is over.
        GameObject[] foundPenguins = GameObject.FindGameObjectsWithTag("penguin");
        if (foundPenguins.Length == 0)
        {
            EndGame();
        }
    }
                
    private void EndGame()
    {
        PlayerStats.NumberOfGamesPlayed++;
        // Stats are updated before the scene load, while players still holds this game's results.
        UpdateAchievements();
        
        // Transition to scores scene
        LoadingController.Instance.LoadScene(LoadingController.Scene.Scores);
    }

    private void InitializeAITestGame()
    {
        isTestCase = true;
        // Set up a 4 player game
        Player[] players = new Player[4];

        for (int i = 0; i < players.Length; i++)
        {
            players[i] = new Player();
            // Colors are assigned in enum order starting from Red.
            players[i].color = (Player.PlayerColor)((int)(Player.PlayerColor.Red) + i);
            if (i == 0)
            {
                players[i].controller = Player.ControllerType.human;
                players[i].score = 50;
            }
            else
            {
                players[i].controller = Player.ControllerType.computer;
                players[i].score = 0;
            }
            players[i].ID = i;
            players[i].numComputerPenguinsKilledInOneMove = 0;
            players[i].biggestFishTileCollected = 0;
        }

        GameManager.players = players;
        GameManager.numberOfPlayers = players.Length;
        GameManager.useLevel = 0;
        startingPlayerIndex = 0;
        playerTurn = 0;

        GameManager.aiDifficulty = AIMethods.Difficulty.HARD;
        
        LayTiles();

        // Without the in-game GUI, the game stays in PenguinSetup.
        if (InGameGUI.Instance != null)
        {
            InGameGUI.Instance.RefreshPlayerOrder();

            UpdateInGamePlayerGUI();
            InGameGUI.Instance.DisplaySetupAlert();

            currentState = GameStates.PenguinSetupDialog;
        }

        isTestCase = false;
    }

    private void LayTiles()
    {
        // 10 three-fish, 20 two-fish and 30 one-fish values, 60 in all. A randomized level takes
        // one value per tile in order, so it must not have more than 60 tiles.
        int[] randomActualLayout = {3,3,3,3,3,3,3,3,3,3,
                              2,2,2,2,2,2,2,2,2,2,2,2,2,2,2,2,2,2,2,2,
                              1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1 };
        RandFuncs.Shuffle(randomActualLayout);
        // Grab the level layout
        GameManager.boardLayout = Levels.LoadLevelLayout(GameManager.useLevel);
        bool shouldBeRandom = Levels.LoadedLevelIsRandomized;
        bool isEvenRow = Levels.LoadedLevelHasEvenRows;
        // Levels with an odd number of rows start at zOffsetOdd instead.
        this.zOffset = isEvenRow ? this.zOffset : zOffsetOdd;

        GameManager.tilesArray = new GameObject[GameManager.boardLayout.GetLength(0), GameManager.boardLayout.GetLength(1)];
        int i = 0;
        GameObject newTile = null;
        tileMethods newTileMethods = null;
        this.startingNumTiles = 0;

        int numTile1 = 0;

        // Lay the tile out
        for (int x = 0; x < GameManager.boardLayout.GetLength(0); x++)
        {
            float zPos = this.zOffset + (x * this.tileSpacing); // do only once per row
            for (int y = 0; y < GameManager.boardLayout.GetLength(1); y++)
            {
                // Layout cells below 1 stay empty. On fixed levels a cell's value is its fish
                // count, 1 to 3.
                if (GameManager.boardLayout[x, y] >= 1)
                {
                    // Columns sit 0.583 tile spacings apart. For example, with tileSpacing 2,
                    // column 3 is 3.498 from xOffset.
                    float xPos = this.xOffset + (y * this.tileSpacing * 0.583f);
                    
                    
                    int numFish = 1;
                    if (shouldBeRandom)
                    {
                        numFish = randomActualLayout[i];
                    }
                    else
                    {
                        numFish = boardLayout[x, y];
                    }

                    // set up larger tiles on the row degrees
                    switch (numFish)
                    {
                        case 1:
                            numTile1++;
                            newTile = (GameObject)Instantiate(this.tile1Fish, new Vector3(xPos, yTileOffset, zPos), transform.rotation);
                            break;
                        case 2:
                            newTile = (GameObject)Instantiate(this.tile2Fish, new Vector3(xPos, yTileOffset, zPos), transform.rotation);
                            break;
                        case 3:
                            newTile = (GameObject)Instantiate(this.tile3Fish, new Vector3(xPos, yTileOffset, zPos), transform.rotation);
                            break;
                    }
                    newTileMethods = newTile.GetComponent<tileMethods>();
                    newTileMethods.numberOfFish = numFish;
                    i++;
                    
                    newTile.name = HelperMethods.GetTileNameForPos(x, y);
                    newTileMethods.row = x;
                    newTileMethods.col = y;

                    // The row and column must exist to be added to the tilesArray
                    GameManager.tilesArray[x, y] = newTile;
                    this.startingNumTiles++;
                }
            }
        }

        // Make sure tile layout was adequate to fulfill requirements
        int tileRequired = HelperMethods.NumberOfPenguinsAllowed(players.Length);
        if (startingNumTiles < tileRequired)
        {
            Debug.LogError("ERROR! - GameManager.LayTiles() - Unable to use this map for the number of players. Required: "+tileRequired+" Board Has: "+startingNumTiles);
            MenuMainMenu();
            return;
        }

        // Need to make sure there's enough tile 1s
        if (numTile1 < tileRequired)
        {
            GameObject[] tileObjsAvaliable = GameObject.FindGameObjectsWithTag("tile");
            int changeRandomTileIndex = Random.Range(0,tileObjsAvaliable.Length-1);
            int rowHolder = 0;
            int colHolder = 0;

            // Run a loop to convert tiles to singles as needed
            while (numTile1 < tileRequired)
            {
                GameObject toChange = tileObjsAvaliable[changeRandomTileIndex];
                if (toChange != null)
                {
                    tileMethods toChangeStMethods = toChange.GetComponent<tileMethods>();
                    if (toChangeStMethods.numberOfFish != 1)
                    {
                        rowHolder = toChangeStMethods.row;
                        colHolder = toChangeStMethods.col;
                        Vector3 pos = toChange.transform.position;
                        Quaternion rot = toChange.transform.rotation;

                        Destroy(toChange);
                        // The destroy waits for the end of the frame, so the walk must not come
                        // back to this tile.
                        tileObjsAvaliable[changeRandomTileIndex] = null;

                        GameObject newChange = (GameObject)Instantiate(tile1Fish, pos, rot);
                        tileMethods newChangeStMethods = newChange.GetComponent<tileMethods>();
                        newChangeStMethods.numberOfFish = 1;
                        newChangeStMethods.row = rowHolder;
                        newChangeStMethods.col = colHolder;
                        GameManager.tilesArray[rowHolder, colHolder] = newChange;

                        numTile1++;

                        // After a swap, the walk restarts from a new random tile. Otherwise it
                        // steps forward and wraps to 0. Tiles that already hold one fish are
                        // passed over.
                        changeRandomTileIndex = Random.Range(0, tileObjsAvaliable.Length - 1);
                    }
                }
                changeRandomTileIndex++;
                if (changeRandomTileIndex >= tileObjsAvaliable.Length) { changeRandomTileIndex = 0; }
            }
        }
    }
    
    private static void PerformAIMove( int player )
    {
        // Started by name so a pause can stop it.
        instance.StartCoroutine("CalculatePlayerTileValues");
    }

    private void UpdateAchievements()
    {
        // Increase win stat for highest player and see if anyone killed
        // more than 3 during singl turn
        Player highestPlayer = null;
        int highestValue = -1;
        int numAIs = 0;
        int numKilled = 0;
        foreach (Player p in GameManager.players)
        {
            if (p.controller == Player.ControllerType.computer)
            {
                numAIs++;
            }
            else if (p.controller == Player.ControllerType.human)
            {
                if (p.numComputerPenguinsKilledInOneMove > numKilled)
                {
                    numKilled = p.numComputerPenguinsKilledInOneMove;
                }
            }
            // A tie with the current best clears the winner, and a later higher score sets one
            // again. For example, 30, 30, 25 gives no winner, while 30, 30, 35 makes the third
            // player the winner.
            if (p.score > highestValue)
            {
                highestValue = p.score;
                highestPlayer = p;
            }
            // Check for tie
            else if (p.score == highestValue)
            {
                highestValue = p.score;
                // Null here makes sure no one wins who shouldn't
                highestPlayer = null;
            }
        }
        // All four seats are computer-controlled, so this was a watched game.
        if (numAIs == 4)
        {
            PlayerStats.WatchedAIGame = 1;
        }

        // Check for a solo game and the player winning with 50 points on the top..
        if (numAIs==0 && GameManager.players.Length == 1 && highestPlayer.score == 50 )
        {
            PlayerStats.SoloGame50Points = 1;
        }

        if (numKilled > PlayerStats.NumberOfPenguinsDiedPerTurn)
        {
            PlayerStats.NumberOfPenguinsDiedPerTurn = numKilled;
        }
        
        // Win-based stats count only a single human winner. Ties give no winner.
        if (highestPlayer != null && highestPlayer.controller == Player.ControllerType.human)
        {
            if (numAIs >= 3)
            {
                PlayerStats.NumberOfPlayNowWins++;
                switch (aiDifficulty)
                {
                    case AIMethods.Difficulty.EASY:
                        PlayerStats.DifficultyEasyBeaten = 1;
                        break;
                    case AIMethods.Difficulty.NORMAL:
                        PlayerStats.DifficultyNormalBeaten = 1;
                        break;
                    case AIMethods.Difficulty.HARD:
                        PlayerStats.DifficultyHardBeaten = 1;
                        break;
                }

                // Update achievement ranges
                if (highestValue <= AchievementManager.kRange1High && highestValue >= AchievementManager.kRange1Low)
                {
                    PlayerStats.Score4PlayerWinRange1 = 1;
                }
                else if (highestValue <= AchievementManager.kRange2High && highestValue >= AchievementManager.kRange2Low)
                {
                    PlayerStats.Score4PlayerWinRange2 = 1;
                }
                else if( highestValue >= AchievementManager.kRange3Low )
                {
                    PlayerStats.Score4PlayerWinRange3 = 1;
                }

                // Check for if the player won without capturing a 3-fish tile
                if (highestPlayer.biggestFishTileCollected < 3)
                {
                    PlayerStats.WinWithout3Fish = 1;
                }
            }

            // Update percentage of board claimed in a 2 player game
            if (numAIs == 1 && GameManager.players.Length == 2)
            {
                // Share of the board's starting tiles taken by the winner. For example, 12 of 60
                // tiles gives 0.2.
                float percentClaimed = (float)highestPlayer.numTiles / (float)startingNumTiles;
                if (percentClaimed > PlayerStats.HighestPercentageOfTiles2Player)
                {
                    PlayerStats.HighestPercentageOfTiles2Player = percentClaimed;
                }
            }
        }
    }

    private void UpdatePlayerTurnTimer()
    {
        // Whole seconds left, with elapsed time truncated. For example, a 30 second limit after
        // 12.7 s gives 30 - 12 = 18.
        int timeLeft = PlayerStats.PlayerTurnLimit - (int)(Time.time - playerTurnStartTimestamp);
        
        // GUI and tick sound update only when the whole-second value changes, so each fires once
        // per second. The tick plays in the last kTimerTickThreshold seconds.
        if (timeLeft != playerTurnLastGUIUpdate && HelperMethods.GetPenguinsForPlayer(playerTurn).Count > 0)
        {
            if (timeLeft <= kTimerTickThreshold)
            {
                AudioManager.Instance.PlayAudioOneShot(TimerTick);
            }
            InGameGUI.Instance.UpdatePlayerTurnTimer(timeLeft);
            playerTurnLastGUIUpdate = timeLeft;
        }
        // On timeout one random penguin of the current player is removed. Unlike a death with no
        // moves, its tile is never credited to the player.
        if (timeLeft <= 0)
        {
            // Kill a random penguin
            List<GameObject> playerPenguins = HelperMethods.GetPenguinsForPlayer(playerTurn);

            // If thre are no penguins, move to the next player... the end game state will handle everything else.
            if( playerPenguins.Count == 0 )
            {
                MoveToNextPlayer();
                return;
            }

            // Otherwise, play the audio cue for the pentalty
            AudioManager.Instance.PlayAudioOneShot(TimerEnd);
            
            if( selectedPenguin != null )
            {
                selectedPenguin.GetComponent<penguinMethods>().CurrentState = penguinMethods.PenguinStates.Idle;
                HelperMethods.HideAllTileHighlights();
                selectedPenguin = null;
            }

            if ( playerPenguins.Count > 0 )
            {
                int randomPenguin = Random.Range(0, playerPenguins.Count);
                penguinMethods deadPenguin = playerPenguins[randomPenguin].GetComponent<penguinMethods>();

                deadPenguin.RemovePenguin();
                penguins.Remove(deadPenguin);
                deadPenguin.GetCurrentTile().GetComponent<tileMethods>().HideTileWithPenguin();
            }

            MoveToNextPlayer();
        }
    }
}
