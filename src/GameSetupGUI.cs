/*
 * Drives the game setup menu, where four colour buttons each cycle a player slot between AI, human
 * and empty, beside a computer difficulty toggle, a level viewer, a Play button and a menu button.
 * Start caches the toggle components and registers callbacks so that every player-button change
 * reruns CheckState. CheckState decides whether the player line-up is valid, and
 * SetCurrentLevelIsLocked reports whether the level is playable; Play is enabled only when both
 * hold. Tapping Play writes the players, level and difficulty into GameManager. Play and Menu both
 * save the selections to PlayerStats, and MenuWillBecomeVisible restores them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class gameSetupGUI : MonoBehaviour {

	/// <summary>
	/// StateNum values of each colour button's toggle: 0 is AI, 1 is human and 2 is empty.
	/// </summary>
	private const int kPlayerTypeStateIndexAI = 0;
	private const int kPlayerTypeStateIndexHuman = 1;
	private const int kPlayerTypeStateIndexEmpty = 2;
	
	#region Blue
	public GameObject ButtonBlue;
	private UIStateToggleBtn buttonCompBlue;	
	private AnimateScale buttonAnimationBlue;
	#endregion
	
	#region Green
	public GameObject ButtonGreen;
	private UIStateToggleBtn buttonCompGreen;	
	private AnimateScale buttonAnimationGreen;
	#endregion
	
	#region Red
	public GameObject ButtonRed;
	private UIStateToggleBtn buttonCompRed;	
	private AnimateScale buttonAnimationRed;
	#endregion
	
	#region Yellow
	public GameObject ButtonYellow;
	private UIStateToggleBtn buttonCompYellow;	
	private AnimateScale buttonAnimationYellow;
	#endregion
	
	#region Levels
	public GameObject LevelViewer;
	/// <summary>
	/// Cleared by SetCurrentLevelIsLocked when the shown level is locked; it gates Play together
	/// with playerConfigIsValid.
	/// </summary>
	private bool levelIsValid = true;
	#endregion	
	
	#region Computer Difficulty
	public GameObject ComputerDifficulty;
	/// <summary>
	/// True while the difficulty toggle is grown after a press, so that repeated PRESS events do
	/// not restart the grow animation.
	/// </summary>
	private bool isDifficultlyLarge = false;
	private UIStateToggleBtn computerDifficultyComp;
	private AnimateScale difficultyAnimation;
	#endregion
	
	#region Play Button
	public GameObject ButtonPlay;
	private UIButton buttonCompPlay;
	/// <summary>
	/// Recomputed from scratch by CheckState after each player-button change.
	/// </summary>
	private bool playerConfigIsValid = true;
	#endregion
	
	#region Camera
	public Transform CameraTransform;
	#endregion
	
	#region MenuButton
	public GameObject MenuButton;

	#endregion
	
	// Use this for initialization
	void Start () {		
		IUIObject uiObject = null;
		
		buttonCompPlay = ButtonPlay.GetComponent<UIButton>();
		
		// All four colour buttons share ButtonValueChanged, so any change revalidates the whole
		// line-up.
		uiObject = (IUIObject)ButtonRed.GetComponent( typeof( IUIObject ) );
		uiObject.AddValueChangedDelegate( new EZValueChangedDelegate( ButtonValueChanged ) );
		buttonCompRed = ButtonRed.GetComponent<UIStateToggleBtn>();
		
		uiObject = (IUIObject)ButtonGreen.GetComponent( typeof( IUIObject ) );
		uiObject.AddValueChangedDelegate( new EZValueChangedDelegate( ButtonValueChanged ) );
		buttonCompGreen = ButtonGreen.GetComponent<UIStateToggleBtn>();
		
		uiObject = (IUIObject)ButtonBlue.GetComponent( typeof( IUIObject ) );
		uiObject.AddValueChangedDelegate( new EZValueChangedDelegate( ButtonValueChanged ) );
		buttonCompBlue = ButtonBlue.GetComponent<UIStateToggleBtn>();
		
		uiObject = (IUIObject)ButtonYellow.GetComponent( typeof( IUIObject ) );
		uiObject.AddValueChangedDelegate( new EZValueChangedDelegate( ButtonValueChanged ) );
		buttonCompYellow = ButtonYellow.GetComponent<UIStateToggleBtn>();
		
		// The difficulty toggle only gets an input delegate for its press animation; its state is
		// read when Play is tapped and saved with the other selections.
		computerDifficultyComp = ComputerDifficulty.GetComponent<UIStateToggleBtn>();
		uiObject = (IUIObject)ComputerDifficulty.GetComponent( typeof( IUIObject ) );
		uiObject.AddInputDelegate( new EZInputDelegate( InputDelegateDifficulty ) );
			
		// Must run after all four button components are cached above; it sets the initial enabled
		// state of Play and of the difficulty toggle.
		CheckState();
		// Repositions the menu button once, at start.
		PositionScreenRelativeUI();
	}
	
	#region EZInput callbacks
	public void ButtonTappedNextLevel() {
		LevelViewer.GetComponent<GameSetupLevelViewer>().LevelNext();
	}

	public void ButtonTappedPreviousLevel() {
		LevelViewer.GetComponent<GameSetupLevelViewer>().LevelPrev();
	}
	
	/// <summary>
	/// Saving here lets MenuWillBecomeVisible restore the same selections the next time the setup
	/// menu is shown.
	/// </summary>
	public void ButtonTappedMenu() {
		MainMenuController.CurrentState = MainMenuController.MenuStates.MainMenu;
		Camera.mainCamera.GetComponent<MainMenuController>().UpdateCameraForState();
		
		SaveMenuStateToPlayerStats();
	}
	
	public void ButtonTappedPlay() {
		//Build the players array with the UI state objects.
		Player[] finalPlayers = BuildPlayersArray();
		GameManager.players = finalPlayers;
		// Counts only non-empty slots, so red human, green empty, blue AI and yellow empty gives
		// two players.
		GameManager.numberOfPlayers = GameManager.players.Length;
		// Runs after the players array is assigned, because the random start is chosen among those
		// players.
		GameManager.RandomizeStartingPlayerTurn();
		
		GameManager.useLevel = LevelViewer.GetComponent<GameSetupLevelViewer>().GetCurrentLevelIndex();
		
		#region decide on Difficulty
		// Toggle states 0, 1 and 2 map in order to EASY, NORMAL and HARD.
		switch(computerDifficultyComp.StateNum) {
		case 0:
			GameManager.aiDifficulty = AIMethods.Difficulty.EASY;
			break;
		case 1:
			GameManager.aiDifficulty = AIMethods.Difficulty.NORMAL;
			break;
		case 2:
			GameManager.aiDifficulty = AIMethods.Difficulty.HARD;
			break;
		default:
			// should be in Easy state, if a bug is encountered we will proceed with the game rather than crash the app
			GameManager.aiDifficulty = AIMethods.Difficulty.EASY;
			break;
		}
		#endregion
		
		// Switches the camera to loading and saves the selections before the game scene starts
		// loading.
		MainMenuController.CurrentState = MainMenuController.MenuStates.Loading;
		Camera.mainCamera.GetComponent<MainMenuController>().UpdateCameraForState();
		SaveMenuStateToPlayerStats();
		
		// start loading the game
		LoadingController.Instance.LoadScene(LoadingController.Scene.Game);
	}
	
	/// <summary>
	/// PlayerStats keeps the difficulty one-based (saved as StateNum + 1), so 1 to 3 maps back to
	/// toggle states 0 to 2; any other stored value leaves the toggle as it is.
	/// </summary>
	public void MenuWillBecomeVisible() {
		// set the difficulty
		switch(PlayerStats.GameSetupAIDifficulty){
		case 1:
			computerDifficultyComp.SetToggleState(0);
			break;
		case 2:
			computerDifficultyComp.SetToggleState(1);
			break;
		case 3:
			computerDifficultyComp.SetToggleState(2);
			break;
		}

		// Player1 to Player4 are red, green, blue and yellow, the same order used by
		// SaveMenuStateToPlayerStats and BuildPlayersArray; each restore is followed by a call to
		// the button parent's GameSetupTypeButton.
		buttonCompRed.SetToggleState(PlayerStats.GameSetupPlayer1State);
		ButtonRed.transform.parent.GetComponent<GameSetupTypeButton>().TypeChanged();
		
		buttonCompGreen.SetToggleState(PlayerStats.GameSetupPlayer2State);	
		ButtonGreen.transform.parent.GetComponent<GameSetupTypeButton>().TypeChanged();
		
		buttonCompBlue.SetToggleState(PlayerStats.GameSetupPlayer3State);	
		ButtonBlue.transform.parent.GetComponent<GameSetupTypeButton>().TypeChanged();
		
		buttonCompYellow.SetToggleState(PlayerStats.GameSetupPlayer4State);	
		ButtonYellow.transform.parent.GetComponent<GameSetupTypeButton>().TypeChanged();
		
		LevelViewer.GetComponent<GameSetupLevelViewer>().DetermineLevelLockedStatus();
	}
	
	#endregion
	
	#region Public methods
	/// <summary>
	/// buttonCompPlay is assigned only in Start, so a call before then is ignored and levelIsValid
	/// keeps its previous value.
	/// </summary>
	public void SetCurrentLevelIsLocked(bool isLocked) {
		if (buttonCompPlay) {
			levelIsValid = !	isLocked;
			CheckPlayButtonEnabled();
		}
	}
	#endregion
	
	#region Private methods
	/// <summary>
	/// Walks the slots in fixed order red, green, blue and yellow, skipping empty ones. IDs come
	/// from the list count, so they stay dense: red empty, green human, blue AI and yellow empty
	/// gives green ID 0 as human and blue ID 1 as computer. Any state other than human or empty
	/// becomes computer.
	/// </summary>
	private Player[] BuildPlayersArray() {
		List<Player> players = new List<Player>();
		UIStateToggleBtn currentButton; 
		
		for (int i=0; i < 4; ++i) {
			switch (i) {
			case 0:
				currentButton = buttonCompRed;
				break;
			case 1:
				currentButton = buttonCompGreen;
				break;
			case 2:
				currentButton = buttonCompBlue;
				break;
			case 3:
				currentButton = buttonCompYellow;
				break;
			default:
				Debug.Log("gameSetupGUI.BuildPlayersArray() - ERROR - couuld not determine button to index: " + i);
				currentButton = null;
				break;
			}

			if (currentButton.StateNum == kPlayerTypeStateIndexEmpty) {
				continue;
			}
				
			Player newPlayer = new Player();
			newPlayer.ID = players.Count;
			switch(i){
				case 0:
					newPlayer.color = Player.PlayerColor.Red;
					break;
				case 1:
					newPlayer.color = Player.PlayerColor.Green;
					break;
				case 2:
					newPlayer.color = Player.PlayerColor.Blue;
					break;
				case 3:
					newPlayer.color = Player.PlayerColor.Yellow;
					break;
			}
			
			if (currentButton.StateNum == kPlayerTypeStateIndexHuman) {
				newPlayer.controller = Player.ControllerType.human;
			}
			else {
				newPlayer.controller = Player.ControllerType.computer;
			}
			
			players.Add(newPlayer);
		}
		
		return players.ToArray();
	}
	
	/// <summary>
	/// Ends a running animation on the same control before starting another, so two scale tweens do
	/// not run at once; ref stores the new animation in the caller's field. It grows to 1.1 scale
	/// over 0.2 seconds with cubic easing.
	/// </summary>
	private void ButtonAnimationGrow(GameObject control, ref AnimateScale curAnimation){
		//Check to see if we have a valid animation object that is running, we need to stop it!
		if (curAnimation != null && curAnimation.running && curAnimation.GetSubject() == control) {
			curAnimation.End();
		}
		
		//Call do and return the animation object
		curAnimation = AnimateScale.Do(
								control,
								EZAnimation.ANIM_MODE.To,
								new Vector3(1.1f, 1.1f, 1.1f),
								EZAnimation.cubicOut,
								.2f
								);
	}
	
	/// <summary>
	/// Uses the same end-then-restart pattern, but loops the scale from zero to full with elastic
	/// easing over one second.
	/// </summary>
	private void ButtonAnimationElasticGrow(GameObject control, ref AnimateScale curAnimation){
		//Check to see if we have a valid animation object that is running, we need to stop it!
		if (curAnimation != null && curAnimation.running && curAnimation.GetSubject() == control) {
			curAnimation.End();
		}
		
		//Call do and return the animation object
		curAnimation = AnimateScale.Do(
								control,
								EZAnimation.ANIM_MODE.Loop,
								new Vector3(0,0,0),
								new Vector3(1,1,1),
								EZAnimation.elasticOut,
								1f
								);
	}
	
	/// <summary>
	/// Returns the control to unit scale over 0.2 seconds, undoing ButtonAnimationGrow.
	/// </summary>
	private void ButtonAnimationNormal(GameObject control, ref AnimateScale curAnimation){		
		//Check to see if we have a valid animation object that is running, we need to stop it!
		if (curAnimation != null && curAnimation.running && curAnimation.GetSubject() == control) {
			curAnimation.End();
		}
		
		curAnimation = AnimateScale.Do(
								control,
								EZAnimation.ANIM_MODE.To,
								new Vector3(1.0f, 1.0f, 1.0f),
								EZAnimation.cubicOut,
								.2f
								);
	}
	
	private void ButtonValueChanged(IUIObject obj){
		CheckState();
	}
	
	private void CheckPlayButtonEnabled() {
		// Play stays disabled until both the player line-up and the level are valid.
		if (!playerConfigIsValid || !levelIsValid) {
			//disable button.
			buttonCompPlay.controlIsEnabled = false;
		}
		else {
			buttonCompPlay.controlIsEnabled = true;
		}
	}
	
	/// <summary>
	/// The line-up is invalid when all four slots are empty, or when there is no human and not all
	/// four are AI. Two AI and two empty gives humans 0 and AI 2, which is invalid. Four AI is
	/// valid, as is one human with three empty. The difficulty toggle is enabled only when at least
	/// one slot is AI.
	/// </summary>
	private void CheckState(){
		bool enableRadioButtons = false;
		// Reset on each call so that an earlier invalid result does not stick after the user fixes
		// the slots.
		playerConfigIsValid = true;
		
		//all the buttons are marked as nopt playing - no go!
		if (buttonCompBlue.StateNum == kPlayerTypeStateIndexEmpty
			&& buttonCompGreen.StateNum == kPlayerTypeStateIndexEmpty
			&& buttonCompRed.StateNum == kPlayerTypeStateIndexEmpty
			&& buttonCompYellow.StateNum == kPlayerTypeStateIndexEmpty) {
			playerConfigIsValid = false;
		}
		
		// Convert.ToInt32 turns each comparison into 1 or 0, so the sum is the number of slots in
		// that state.
		int humanPlayerCount = 
			Convert.ToInt32(buttonCompBlue.StateNum == kPlayerTypeStateIndexHuman)
			+ Convert.ToInt32(buttonCompGreen.StateNum == kPlayerTypeStateIndexHuman)
			+ Convert.ToInt32(buttonCompRed.StateNum == kPlayerTypeStateIndexHuman)
			+ Convert.ToInt32(buttonCompYellow.StateNum == kPlayerTypeStateIndexHuman);

		int aiPlayerCount =
			Convert.ToInt32(buttonCompBlue.StateNum == kPlayerTypeStateIndexAI)
			+ Convert.ToInt32(buttonCompGreen.StateNum == kPlayerTypeStateIndexAI)
			+ Convert.ToInt32(buttonCompRed.StateNum == kPlayerTypeStateIndexAI)
			+ Convert.ToInt32(buttonCompYellow.StateNum == kPlayerTypeStateIndexAI);
		
		//No human players and not all players are computers - not valid!
		if (humanPlayerCount == 0 && aiPlayerCount != 4)
		{
			playerConfigIsValid = false;
		}

		CheckPlayButtonEnabled();

		//Determine if one of the radio buttons is enabled ot not.
		if (buttonCompBlue.StateNum == kPlayerTypeStateIndexAI
			|| buttonCompGreen.StateNum == kPlayerTypeStateIndexAI
			|| buttonCompRed.StateNum == kPlayerTypeStateIndexAI
			|| buttonCompYellow.StateNum == kPlayerTypeStateIndexAI)
		{
			enableRadioButtons = true;
		}
		
		SetRadioButtonsEnabled(enableRadioButtons);
	}
	
	private void InputDelegateDifficulty(ref POINTER_INFO ptr){
		// The grow runs only on the first PRESS, and any kind of release or a tap shrinks the
		// toggle back.
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS && !isDifficultlyLarge) {
			ButtonAnimationGrow(ComputerDifficulty, ref difficultyAnimation);
			isDifficultlyLarge = true;
		}
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OUTSIDE || ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			ButtonAnimationNormal(ComputerDifficulty, ref difficultyAnimation);
			isDifficultlyLarge = false;
		}
	}
	
	/// <summary>
	/// Moves the main camera to CameraTransform for a moment, so ScreenToWorldPoint works from the
	/// setup view. Screen point (0, 0) is the bottom-left corner, and the z term keeps the menu
	/// button's depth from that camera. The camera is then put back so the current view is
	/// unchanged.
	/// </summary>
	private void PositionScreenRelativeUI() {
		Vector3 currentLocation = Camera.mainCamera.transform.position;
		Camera.mainCamera.transform.position = CameraTransform.position;
		
		Vector3 newLocation = Camera.mainCamera.ScreenToWorldPoint(new Vector3(0, 0, MenuButton.transform.position.z - Camera.mainCamera.transform.position.z));
		MenuButton.transform.position = newLocation;
		
		Camera.mainCamera.transform.position = currentLocation;
	}
	
	private void SaveMenuStateToPlayerStats() {
		PlayerStats.GameSetupPlayer1State = buttonCompRed.StateNum;
		PlayerStats.GameSetupPlayer2State = buttonCompGreen.StateNum;
		PlayerStats.GameSetupPlayer3State = buttonCompBlue.StateNum;
		PlayerStats.GameSetupPlayer4State = buttonCompYellow.StateNum;
		PlayerStats.GameSetupLevelIndex = LevelViewer.GetComponent<GameSetupLevelViewer>().GetCurrentLevelIndex();
		// Stored one-based: toggle state 0 saves as 1, which MenuWillBecomeVisible maps back.
		PlayerStats.GameSetupAIDifficulty = computerDifficultyComp.StateNum + 1;
		
		PlayerStats.Save();
	}
	
	private void SetRadioButtonsEnabled(bool isEnabled) {
		computerDifficultyComp.controlIsEnabled = isEnabled;
	}
	
	#endregion
}
