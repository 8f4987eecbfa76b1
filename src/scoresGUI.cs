/*
 * Runs the end-of-game scores screen. Start shows one card per player and reads each colour's
 * final score. It then decides on either a single winner or a set of tied players, and saves
 * player stats. Update then steps through three states: a one-second wait, a one-second count-up
 * of the score labels with a looping sound, and a final reveal. When the reveal's scale animation
 * ends, each new achievement is shown in turn for about two seconds of real time, and the dialog
 * shrinks away after the last one. Menu, Escape or the two button handlers leave the screen by
 * moving the camera and then changing scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class scoresGUI : MonoBehaviour {
	
	/// <summary>
	/// Horizontal spacing between adjacent player cards. Three gaps of about 6.67 span the 20-unit
	/// player area, so four cards reach from one end of it to the other.
	/// </summary>
	private const float kPlayerCardOffsetX = 6.666666f;
	
	// animation names for the player type sprite
	private const string kAnimationNamePlayerTypePlayer = "Human";
	private const string kAnimationNamePlayerTypeComputer = "AI";
	
	// mesh values
	private const float kMeshDefaultScale = 13f;
	
	// animation states
	private enum ScoresState
	{
		/// <summary>
		/// States only move forward, from WaitingStart to CountUp to Final, and Update never leaves
		/// Final.
		/// </summary>
		WaitingStart,
		CountUp,
		Final
	}
	
	// animation durations
	private const float kAnimationDurationStartWait = 1f;
	private const float kAnimationDurationCountUp = 1f;
	private const float kAnimationDurationFinal = 0.5f;
	
	// achievement dialog display time
	private const float kAchievementDialogDisplayDuration = 2f;
	
	// blue gui items
	public GameObject PlayerParentBlue;
	public SpriteText LabelPlayerPointsBlue;
	public GameObject ImagePointsBlue;
	public GameObject ImagePlayerCardBlue;
	public GameObject MeshPlayerPenguinBlue;
	public GameObject ImagePenguinAIBlue;
	/// <summary>
	/// Each colour's final score works the same way. In a real game, a colour that no player uses
	/// keeps -1, so it ranks below any non-negative score when the winner is chosen.
	/// </summary>
	private int finalScoreBlue;
	
	// green gui items
	public GameObject PlayerParentGreen;
	public SpriteText LabelPlayerPointsGreen;
	public GameObject ImagePointsGreen;
	public GameObject ImagePlayerCardGreen;
	public GameObject MeshPlayerPenguinGreen;
	public GameObject ImagePenguinAIGreen;
	private int finalScoreGreen;
	
	// red gui items
	public GameObject PlayerParentRed;
	public SpriteText LabelPlayerPointsRed;
	public GameObject ImagePointsRed;
	public GameObject ImagePlayerCardRed;
	public GameObject MeshPlayerPenguinRed;
	public GameObject ImagePenguinAIRed;
	private int finalScoreRed;
	
	// yellow gui items
	public GameObject PlayerParentYellow;
	public SpriteText LabelPlayerPointsYellow;
	public GameObject ImagePointsYellow;
	public GameObject ImagePlayerCardYellow;
	public GameObject MeshPlayerPenguinYellow;
	public GameObject ImagePenguinAIYellow;
	private int finalScoreYellow;
	
	// winner/draw gui items
	public GameObject WinnerFlairParent;
	public GameObject GlowObject;
	public GameObject WinnerObject;
	public GameObject DrawObject;
	
	// animation values
	private ScoresState currentState;
	private float curStateTime;
	/// <summary>
	/// Area of the single top scorer. It is set only when there is no draw; otherwise
	/// drawParentObjs holds the tied areas.
	/// </summary>
	private GameObject winnerParentObj;

	// achievement dialog objects
	public GameObject AchievementDialogObj;
	public SpriteText AchievementTitle;
	public PackedSprite AchievementIcon;
	
	/// <summary>
	/// Areas of every player sharing the top score. AnimateStartFinal treats an empty list as a
	/// single-winner result.
	/// </summary>
	private List<GameObject> drawParentObjs = new List<GameObject>();
	/// <summary>
	/// Filled through the ref argument in Start and shown in list order.
	/// </summary>
	private List<AchievementManager.Achievement> newAchievements = new List<AchievementManager.Achievement>();
	/// <summary>
	/// Real time at which the current achievement dialog appeared. It is -1 when nothing is being
	/// timed, and Update only advances the dialogs while it is positive.
	/// </summary>
	private float achievementStartTimestamp = -1f;
	/// <summary>
	/// Index of the next achievement to show. Once it equals the list count, the next
	/// ShowNextAchievement call dismisses the dialog instead.
	/// </summary>
	private int curAchievementIndex;
	
	public GameObject CameraScores;
	public Transform CameraPosLoading;
	
	// player area x position measurements
	private Vector3 playerAreaStart = new Vector3(-10f, 3.5f, -0.01f);
	private Vector3 playerAreaEnd = new Vector3(10f, 3.5f, -0.01f);
	
	// Audio
	public AudioClip SoundScoresCounting;
	/// <summary>
	/// Handle returned when the counting loop starts, kept so the same loop can be stopped when
	/// counting ends.
	/// </summary>
	private int scoresCountingID;
	
	public AudioClip SoundDrawReveal;
	public AudioClip SoundWinnerReveal;
	public AudioClip SoundAchievementReveal;
	
	// Use this for initialization
	void Start () {
		
		// hide all containers
		PlayerParentBlue.SetActiveRecursively(false);
		PlayerParentGreen.SetActiveRecursively(false);
		PlayerParentRed.SetActiveRecursively(false);
		PlayerParentYellow.SetActiveRecursively(false);
		
		// setup initial gui
		SetupMenu();
		
		// setup intial values
		currentState = ScoresState.WaitingStart;
		curStateTime = 0f;

		// Cleared before DetermineNewAchievements fills it, so the list holds only this call's
		// results.
		newAchievements.Clear();
		curAchievementIndex = 0;
		AchievementManager.Instance.DetermineNewAchievements(ref newAchievements);
		
		PlayerStats.Save();
	}
	
	// Update is called once per frame
	void Update () {
		
		// Scaled frame time. It is reset to zero at every state change, so each state measures
		// only its own elapsed time.
		curStateTime += Time.deltaTime;
		
		// animations
		if(currentState == ScoresState.WaitingStart)
		{
			// delay for a second before animating
			if(curStateTime >= kAnimationDurationStartWait)
			{
				currentState = ScoresState.CountUp;
				curStateTime = 0f;
				scoresCountingID = AudioManager.Instance.PlayAudioLooping(SoundScoresCounting);
				// Returning here also skips the Menu/Escape check on the frame of the state
				// change.
				return;
			}
		}
		else if(currentState == ScoresState.CountUp)
		{
			// For example, 0.4 seconds into counting gives 0.4, and a final score of 30 then
			// displays as 12.
			float percentage = curStateTime / kAnimationDurationCountUp;
			
			// if counting is done, set value to final and move to next state, otherwise, continue updating the value
			if(percentage >= 1f)
			{
				// Percentage can overshoot 1 on the last frame; passing exactly 1 guarantees the
				// labels show the true final scores before the reveal starts.
				AnimateCountUp(1f);
				AnimateStartFinal();
				currentState = ScoresState.Final;
				curStateTime = 0f;
				// Stops the loop started on entry to CountUp, using the saved handle.
				AudioManager.Instance.StopAudioLooping(scoresCountingID);
				return;
			}
			else
			{
				AnimateCountUp(percentage);
			}
		}
		else if(currentState == ScoresState.Final)
		{
			// update achievement dialog once it is displayed
			if(achievementStartTimestamp > 0f && Time.realtimeSinceStartup - achievementStartTimestamp > kAchievementDialogDisplayDuration)
			{
				// The first achievement is started by the reveal's end callback, not here. Real
				// time is used, so time scale has no effect, and each dialog advances once more
				// than two seconds have passed.
				ShowNextAchievement();
			}
		}
		
		// back to title if user presses menu/esc
		if(Input.GetKeyDown(KeyCode.Menu) || Input.GetKeyDown(KeyCode.Escape))
		{
			// Checked every frame in every state, except on frames that change state.
			ButtonClickedMenu();
		}
	}
	
	/// <summary>
	/// Also reached from Update when Menu or Escape is pressed.
	/// </summary>
	public void ButtonClickedMenu()
	{
		CameraScores.transform.position = CameraPosLoading.position;
		EZAnimator.StopAnimationPump();
		
		GameManager.MenuMainMenu();
	}
	/// <summary>
	/// Resets the game and picks a random starting player before loading the gameplay scene. Unlike
	/// the menu path, it does not stop the animation pump.
	/// </summary>
	public void ButtonClickedPlayAgain()
	{
		CameraScores.transform.position = CameraPosLoading.position;
		
		// reset game
		GameManager.ResetGameState();
		GameManager.RandomizeStartingPlayerTurn();
		// load back into the gameplay level
		LoadingController.Instance.LoadScene(LoadingController.Scene.Game);
		
	}
	
	// update final values
	private void AnimateCountUp(float percentage)
	{
		// Mathf.Lerp clamps its factor to 0..1, and the int cast truncates. For example, a score
		// of 41 at 0.5 gives 20.5, which displays as 20.
		LabelPlayerPointsBlue.Text = ( (int) ( Mathf.Lerp(0, finalScoreBlue, percentage) )).ToString();
		LabelPlayerPointsGreen.Text = ( (int) ( Mathf.Lerp(0, finalScoreGreen, percentage) )).ToString();
		LabelPlayerPointsRed.Text = ( (int) ( Mathf.Lerp(0, finalScoreRed, percentage) )).ToString();
		LabelPlayerPointsYellow.Text = ( (int) ( Mathf.Lerp(0, finalScoreYellow, percentage) )).ToString();
	}
	
	/// <summary>
	/// Registered only on the winner's mesh animation or the first tied mesh animation, so the
	/// achievement chain starts once. If there are no new achievements, the screen simply stays in
	/// its final state.
	/// </summary>
	private void AnimationDelegateEndFinal(EZAnimation anim)
	{
		// move to achievement display if there are any
		if(newAchievements.Count > 0)
		{
			curAchievementIndex = 0;
			ShowNextAchievement();
		}
	}
	
	/// <summary>
	/// The dismiss animation is only started once curAchievementIndex has reached the count, so
	/// this guard returns unless the index has since been reset.
	/// </summary>
	private void AnimationDelegateDialogDismissed(EZAnimation anim)
	{
		if(curAchievementIndex >= newAchievements.Count)
		{
			return;
		}
		// display next achievement
		ShowNextAchievement();
	}
	
	// animate the winner or tie reveal
	private void AnimateStartFinal()
	{
		// An empty draw list means SetupMenu chose a single winner.
		if(drawParentObjs.Count == 0)
		{
			GameObject labelObj = null;
			GameObject meshObj = null;
			
			if(winnerParentObj == PlayerParentBlue)
			{
				labelObj = ImagePointsBlue;
				meshObj = MeshPlayerPenguinBlue.transform.parent.gameObject;
			}
			else if(winnerParentObj == PlayerParentGreen)
			{
				labelObj = ImagePointsGreen;
				meshObj = MeshPlayerPenguinGreen.transform.parent.gameObject;
			}
			else if(winnerParentObj == PlayerParentRed)
			{
				labelObj = ImagePointsRed;
				meshObj = MeshPlayerPenguinRed.transform.parent.gameObject;
			}
			else
			{
				// Any winner that is not blue, green or red is treated as yellow.
				labelObj = ImagePointsYellow;
				meshObj = MeshPlayerPenguinYellow.transform.parent.gameObject;
			}

			// Audio
			AudioManager.Instance.PlayAudioOneShot(SoundWinnerReveal);
			
			// The flair is centred on the winner's points image and grows from zero in x and y,
			// with z held at 1, over half a second.
			WinnerFlairParent.transform.position = labelObj.transform.position;
			AnimateScale.Do(
				WinnerFlairParent,
				EZAnimation.ANIM_MODE.FromTo,
				new Vector3(0f, 0f, 1f),
				new Vector3(1f, 1f, 1f),
				new EZAnimation.Interpolator(EZAnimation.cubicOut),
				kAnimationDurationFinal,
				0f,
				null,
				null);
			
			// The winner's mesh parent grows by a fifth over the same half second. Its end
			// callback starts the achievement display.
			AnimateScale.Do(
				meshObj,
				EZAnimation.ANIM_MODE.FromTo,
				new Vector3(1f, 1f, 1f),
				new Vector3(1.2f, 1.2f, 1f),
				new EZAnimation.Interpolator(EZAnimation.cubicOut),
				kAnimationDurationFinal,
				0f,
				null,
				AnimationDelegateEndFinal);
		}
		// draw reveal
		else
		{
			// flag used for animation callback
			bool haveCreatedFirstDraw = false;
			
			// Each tied player gets its own instantiated draw label, placed 3 units above that
			// player's points image.
			foreach(GameObject obj in drawParentObjs)
			{
				Vector3 pos = new Vector3();
				GameObject meshObj;
				
				// determine parent objects where the draw objects should be placed and where to apply bounce animations
				if(obj == PlayerParentBlue)
				{
					meshObj = MeshPlayerPenguinBlue.transform.parent.gameObject;
					pos = new Vector3(ImagePointsBlue.transform.position.x, ImagePointsBlue.transform.position.y + 3f, ImagePointsBlue.transform.position.z);
				}
				else if(obj == PlayerParentGreen)
				{
					meshObj = MeshPlayerPenguinGreen.transform.parent.gameObject;
					pos = new Vector3(ImagePointsGreen.transform.position.x, ImagePointsGreen.transform.position.y + 3f, ImagePointsGreen.transform.position.z);
				}
				else if(obj == PlayerParentRed)
				{
					meshObj = MeshPlayerPenguinRed.transform.parent.gameObject;
					pos = new Vector3(ImagePointsRed.transform.position.x, ImagePointsRed.transform.position.y + 3f, ImagePointsRed.transform.position.z);
				}
				else
				{
					meshObj = MeshPlayerPenguinYellow.transform.parent.gameObject;
					pos = new Vector3(ImagePointsYellow.transform.position.x, ImagePointsYellow.transform.position.y + 3f, ImagePointsYellow.transform.position.z);
				}

				
				// draw text
				GameObject drawText = (GameObject)Instantiate(DrawObject);
				drawText.transform.position = pos;
				// The label pops in with an elastic curve over one second, from zero scale
				// including z.
				AnimateScale.Do(
					drawText,
					EZAnimation.ANIM_MODE.FromTo,
					new Vector3(0f, 0f, 0f),
					new Vector3(1f, 1f, 1f),
					new EZAnimation.Interpolator(EZAnimation.elasticOut),
					1f,
					0f,
					null,
					null);
				
				// draw effect
				if(!haveCreatedFirstDraw)
				{
					// Only the first tied player's animation carries the end callback, so
					// achievements are not started once per tied player.
					AnimateScale.Do(
						meshObj,
						EZAnimation.ANIM_MODE.FromTo,
						new Vector3(1f, 1f, 1f),
						new Vector3(1.1f, 1.1f, 1f),
						new EZAnimation.Interpolator(EZAnimation.cubicOut),
						kAnimationDurationFinal,
						0f,
						null,
						AnimationDelegateEndFinal);
					
					haveCreatedFirstDraw = true;
				}
				else
				{
					// The remaining tied players bounce the same way, but without a callback.
					AnimateScale.Do(
						meshObj,
						EZAnimation.ANIM_MODE.FromTo,
						new Vector3(1f, 1f, 1f),
						new Vector3(1.1f, 1.1f, 1f),
						new EZAnimation.Interpolator(EZAnimation.cubicOut),
						kAnimationDurationFinal,
						0f,
						null,
						null);
				}
			}
			
			// Audio
			AudioManager.Instance.PlayAudioOneShot(SoundDrawReveal);
		}
	}
	
	/// <summary>
	/// Shrinks the dialog from its current scale to zero over half a second, after a 1.5-second
	/// delay. The dialog object is left active.
	/// </summary>
	private void DismissAchievementDialog()
	{
		AnimateScale.Do(
			AchievementDialogObj,
			EZAnimation.ANIM_MODE.To,
			new Vector3(0f, 0f, 0f),
			new EZAnimation.Interpolator(EZAnimation.cubicOut),
			kAnimationDurationFinal,
			1.5f,
			null,
			AnimationDelegateDialogDismissed);
	}
	
	// setup score area labels and positions
	private void SetupMenu()
	{
		// Scores are zeroed first; each branch below then overwrites them.
		finalScoreBlue = 0;
		finalScoreGreen = 0;
		finalScoreRed = 0;
		finalScoreYellow = 0;
		
		// if the game manager gave us no players, give us a default score (this is for testing scores screen from the editor)
		if(GameManager.players == null)
		{
			// Fallback when GameManager has no players. Red has the unique top score of 41, so
			// this data always produces a single red winner.
			finalScoreBlue = 20;
			finalScoreGreen = 30;
			finalScoreRed = 41;
			finalScoreYellow = 40;
			
			List<Player> testPlayers = new List<Player>();
			// Odd IDs are human and even IDs are computer, so green and yellow use the penguin
			// mesh while blue and red show the AI image.
			for(int i = 0; i < 4; i++)
			{
				Player p = new Player();
				p.ID = i;
				
				// mix of human and AI players
				if(i % 2 == 1)
				{
					p.controller = Player.ControllerType.human;
				}
				else
				{
					p.controller = Player.ControllerType.computer; //AI
				}
				
				switch(i)
				{
				case 0:
					p.color = Player.PlayerColor.Blue;
					break;
				case 1:
					p.color = Player.PlayerColor.Green;
					break;
				case 2:
					p.color = Player.PlayerColor.Red;
					break;
				case 3:
					p.color = Player.PlayerColor.Yellow;
					break;
				}
				
				testPlayers.Add(p);
			}
			// Stored back into GameManager, so later reads in this scene see the test players.
			GameManager.players = testPlayers.ToArray();
			
			// test: bound sorted list based on proper starting turn order
			
			int index = 0;
			// The loop visits players starting at startingPlayerIndex and wraps to 0. For example,
			// four players starting at 2 are visited in the order 2, 3, 0, 1.
			int playerIndex = GameManager.startingPlayerIndex;
			
			GameObject parentObj = null;
			GameObject meshObj = null;
			GameObject aiObj = null;
			
			foreach(Player playerCur in GameManager.players)
			{
				// Wraps around because playerIndex begins partway through the array.
				if(playerIndex >= GameManager.players.Length)
				{
					playerIndex = 0;
				}
				
				// assign correct player area objects
				switch(GameManager.players[playerIndex].color)
				{
				case Player.PlayerColor.Blue:
					parentObj = PlayerParentBlue;
					meshObj = MeshPlayerPenguinBlue;
					aiObj = ImagePenguinAIBlue;
					break;
				case Player.PlayerColor.Green:
					parentObj = PlayerParentGreen;
					meshObj = MeshPlayerPenguinGreen;
					aiObj = ImagePenguinAIGreen;
					break;
				case Player.PlayerColor.Red:
					parentObj = PlayerParentRed;
					meshObj = MeshPlayerPenguinRed;
					aiObj = ImagePenguinAIRed;
					break;
				case Player.PlayerColor.Yellow:
					parentObj = PlayerParentYellow;
					meshObj = MeshPlayerPenguinYellow;
					aiObj = ImagePenguinAIYellow;
					break;
				default:
					parentObj = null;
					break;
				}
				
				// show player parent
				parentObj.SetActiveRecursively(true);
				
				// disable human or ai mesh and label depending on player type
				if(GameManager.players[playerIndex].controller == Player.ControllerType.computer)
				{
					meshObj.SetActiveRecursively(false);
					aiObj.SetActiveRecursively(true);
				}
				else
				{
					meshObj.SetActiveRecursively(true);
					aiObj.SetActiveRecursively(false);
				}
				
				// increase for next iteration
				index++;
				playerIndex++;
			}
		}
		// use given gamemanager data for scores
		else
		{
			// assign score values
			finalScoreBlue = -1;
			finalScoreGreen = -1;
			finalScoreRed = -1;
			finalScoreYellow = -1;
			
			foreach(Player playerCur in GameManager.players)
			{
				switch(playerCur.color)
				{
				case Player.PlayerColor.Blue:
					finalScoreBlue = playerCur.score;
					break;
				case Player.PlayerColor.Green:
					finalScoreGreen = playerCur.score;
					break;
				case Player.PlayerColor.Red:
					finalScoreRed = playerCur.score;
					break;
				case Player.PlayerColor.Yellow:
					finalScoreYellow = playerCur.score;
					break;
				}
			}
			
			// order player areas by starting player index
			int index = 0;
			// index counts card slots from left to right while playerIndex walks the turn order,
			// so the starting player's card is placed leftmost.
			int playerIndex = GameManager.startingPlayerIndex;
			
			GameObject parentObj = null;
			GameObject meshObj = null;
			GameObject aiObj = null;
			
			// obtain the x width that the players will be spread out across
			float playersAreaWidth = playerAreaEnd.x - playerAreaStart.x;
			
			foreach(Player playerCur in GameManager.players)
			{
				if(playerIndex >= GameManager.players.Length)
				{
					playerIndex = 0;
				}
				
				// assign correct player area objects
				switch(GameManager.players[playerIndex].color)
				{
				case Player.PlayerColor.Blue:
					parentObj = PlayerParentBlue;
					meshObj = MeshPlayerPenguinBlue;
					aiObj = ImagePenguinAIBlue;
					break;
				case Player.PlayerColor.Green:
					parentObj = PlayerParentGreen;
					meshObj = MeshPlayerPenguinGreen;
					aiObj = ImagePenguinAIGreen;
					break;
				case Player.PlayerColor.Red:
					parentObj = PlayerParentRed;
					meshObj = MeshPlayerPenguinRed;
					aiObj = ImagePenguinAIRed;
					break;
				case Player.PlayerColor.Yellow:
					parentObj = PlayerParentYellow;
					meshObj = MeshPlayerPenguinYellow;
					aiObj = ImagePenguinAIYellow;
					break;
				default:
					parentObj = null;
					break;
				}
				
				// show player parent
				parentObj.SetActiveRecursively(true);
				
				// disable human or ai mesh and label depending on player type
				if(GameManager.players[playerIndex].controller == Player.ControllerType.computer)
				{
					meshObj.SetActiveRecursively(false);
					// When a colour matches no case, parentObj is null and showing it above throws.
					// Every player colour must be one of the four.
					aiObj.SetActiveRecursively(true);
				}
				else
				{
					meshObj.SetActiveRecursively(true);
					aiObj.SetActiveRecursively(false);
				}
				
				// setup the screen position of the player area
				if(GameManager.players.Length == 1)
				{
					// A single player is centred at x 0.
					parentObj.transform.position = new Vector3(playerAreaStart.x + playersAreaWidth / 2f, playerAreaStart.y, playerAreaStart.z);
				}
				else if(GameManager.players.Length == 2)
				{
					// first player
					if(index == 0)
					{
						// Two players sit half an offset either side of the centre, at about -3.33
						// and 3.33.
						parentObj.transform.position = new Vector3(playerAreaStart.x + playersAreaWidth / 2f - (kPlayerCardOffsetX / 2f), playerAreaStart.y, playerAreaStart.z);
					}
					// second player
					else
					{
						parentObj.transform.position = new Vector3(playerAreaStart.x + playersAreaWidth / 2f + (kPlayerCardOffsetX / 2f), playerAreaStart.y, playerAreaStart.z);
					}
				}
				else if(GameManager.players.Length == 3)
				{
					// first player
					if(index == 0)
					{
						// Three players sit at about -6.67, 0 and 6.67.
						parentObj.transform.position = new Vector3(playerAreaStart.x + playersAreaWidth / 2f - kPlayerCardOffsetX, playerAreaStart.y, playerAreaStart.z);
					}
					// second player
					else if(index == 1)
					{
						parentObj.transform.position = new Vector3(playerAreaStart.x + playersAreaWidth / 2f, playerAreaStart.y, playerAreaStart.z);
					}
					// third player
					else
					{
						parentObj.transform.position = new Vector3(playerAreaStart.x + playersAreaWidth / 2f + kPlayerCardOffsetX, playerAreaStart.y, playerAreaStart.z);
					}
				}
				else if(GameManager.players.Length == 4)
				{
					// first player
					if(index == 0)
					{
						// Four players fill the area at about -10, -3.33, 3.33 and 10.
						parentObj.transform.position = new Vector3(playerAreaStart.x, playerAreaStart.y, playerAreaStart.z);
					}
					// second player
					else if(index == 1)
					{
						parentObj.transform.position = new Vector3(playerAreaStart.x + kPlayerCardOffsetX, playerAreaStart.y, playerAreaStart.z);
					}
					// third player
					else if(index == 2)
					{
						parentObj.transform.position = new Vector3(playerAreaStart.x + kPlayerCardOffsetX * 2, playerAreaStart.y, playerAreaStart.z);
					}
					// fourth player
					else
					{
						parentObj.transform.position = new Vector3(playerAreaStart.x + kPlayerCardOffsetX * 3, playerAreaStart.y, playerAreaStart.z);
					}
				}
				
				// increase for next iteration
				index++;
				playerIndex++;
			}
		}
		
		// determine winner and either move on to winner revelation or draw revelation
		List<float> pointsList = new List<float>();
		// All four colours are included, so absent colours take part with their -1.
		pointsList.Add(finalScoreBlue);
		pointsList.Add(finalScoreGreen);
		pointsList.Add(finalScoreRed);
		pointsList.Add(finalScoreYellow);
		
		pointsList.Sort();
		// Sorting ascending and then reversing leaves the list in descending order, with the
		// highest score first.
		pointsList.Reverse();
		
		winnerParentObj = null;
		drawParentObjs.Clear();
		
		// It is a draw when the two highest scores are equal, for example 30, 30, 20, -1.
		if(pointsList[0] == pointsList[1])
		{
			// draw
			float drawValue = pointsList[0];
			int i = 0;
			// One pass runs per tied top score. Each pass adds the first colour, in blue, green,
			// red, yellow order, that has the drawn score and is not yet listed. With scores 30,
			// 30, 20, -1, blue and then green are added, and the loop stops at 20.
			while(i < pointsList.Count && pointsList[i] == drawValue)
			{
				// blue
				if(drawValue == finalScoreBlue && !drawParentObjs.Contains(PlayerParentBlue))
				{
					drawParentObjs.Add(PlayerParentBlue);
				}
				// green
				else if(drawValue == finalScoreGreen && !drawParentObjs.Contains(PlayerParentGreen))
				{
					drawParentObjs.Add(PlayerParentGreen);
				}
				// red
				else if(drawValue == finalScoreRed && !drawParentObjs.Contains(PlayerParentRed))
				{
					drawParentObjs.Add(PlayerParentRed);
				}
				// yellow
				else if(drawValue == finalScoreYellow && !drawParentObjs.Contains(PlayerParentYellow))
				{
					drawParentObjs.Add(PlayerParentYellow);
				}
				
				i++;
			}
		}
		else
		{
			// determine winner
			float winnerValue = Mathf.Max(finalScoreBlue, finalScoreGreen, finalScoreRed, finalScoreYellow);
			if(winnerValue == finalScoreBlue)
			{
				winnerParentObj = PlayerParentBlue;
			}
			else if(winnerValue == finalScoreGreen)
			{
				winnerParentObj = PlayerParentGreen;
			}
			else if(winnerValue == finalScoreRed)
			{
				winnerParentObj = PlayerParentRed;
			}
			else
			{
				// Yellow is the remaining case when blue, green and red do not match.
				winnerParentObj = PlayerParentYellow;
			}
		}
	}
	
	private void ShowNextAchievement()
	{
		// Past the last achievement: clears the timestamp so Update stops advancing, then starts
		// the dismiss animation.
		if(curAchievementIndex >= newAchievements.Count)
		{
			achievementStartTimestamp = -1f;
			
			DismissAchievementDialog();
			return;
		}
		
		AchievementManager.Achievement curAchievement = newAchievements[curAchievementIndex];
		// The dialog is reactivated each time, and the icon plays the animation whose index equals
		// the achievement's id.
		AchievementDialogObj.SetActiveRecursively(true);
		AchievementTitle.Text = curAchievement.title;		
		AchievementIcon.PlayAnim((int)curAchievement.id);
		
		// The dialog bounces from zero to full size over one second. The two-second display timer
		// starts at the same moment, so it includes this grow.
		AnimateScale.Do(
			AchievementDialogObj,
			EZAnimation.ANIM_MODE.FromTo,
			new Vector3(0f, 0f, 0f),
			new Vector3(1f, 1f, 1f),
			new EZAnimation.Interpolator(EZAnimation.bounceOut),
			1f,
			0f,
			null,
			null);
		
		// The timestamp is set before the index advances, so Update's next advance shows the
		// following entry or dismisses the dialog.
		achievementStartTimestamp = Time.realtimeSinceStartup;
		curAchievementIndex++;
		
		// Audio
		AudioManager.Instance.PlayAudioOneShot(SoundAchievementReveal);
	}
}
