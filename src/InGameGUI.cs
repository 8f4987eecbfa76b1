/*
 * Runs the in-game overlay for a game with blue, green, red and yellow players: score labels, a
 * turn timer, a pulsing highlight on the active player, a timed alert panel, a pause menu and an
 * options screen. A single InGameMenuState picks the screen. ChangeState moves the GUI camera to
 * the matching marker, and on entering Paused it also pauses the GameManager and slides the pause
 * menu in. Alerts have their own Invisible, Showing, Visible and Hiding cycle, which the scale
 * animations' completion delegates advance; Update starts the hide once an alert has been fully
 * shown for four seconds. Start caches the SpriteText components that the score and timer methods
 * write to, so those methods need Start to have run first.
 */
using UnityEngine;
using System.Collections;

public class InGameGUI : MonoBehaviour {
    /// <summary>
    /// InGame_Alert and InGame_Normal both put the camera at the in-game marker. They differ in
    /// that MenuButtonPressed ignores input during InGame_Alert, and Update only auto-hides alerts
    /// in that state.
    /// </summary>
    public enum InGameMenuState { InGame_Normal, InGame_Alert, Paused, Loading, Options};

    /// <summary>
    /// Seconds an alert stays fully shown before Update begins hiding it, counted from the end of
    /// the show animation or from a repeat setup alert while already Visible.
    /// </summary>
    private const float kAnimationFloatDuration = 4f;
    /// <summary>
    /// Seconds between refreshes of the frame-rate label; frames counted in between are averaged
    /// into one value.
    /// </summary>
    private const float kFrameRateUpdateInterval = 0.5f;

    public GameObject SideBar;
    public GameObject MenuButton;
    
    /// <summary>
    /// Marker objects whose local positions RefreshPlayerOrder copies onto player panels in turn
    /// order, with PositionPlayer1 taking the starting player.
    /// </summary>
    public GameObject PositionPlayer1;
    public GameObject PositionPlayer2;
    public GameObject PositionPlayer3;
    public GameObject PositionPlayer4;

    public GameObject PlayerGUIBlue;
    /// <summary>
    /// Cached in Start from the panel's child SpriteText and written by the score methods.
    /// </summary>
    private SpriteText pointsTxtCompBlue;
    
    public GameObject PlayerGUIGreen;
    private SpriteText pointsTxtCompGreen;
    
    public GameObject PlayerGUIRed;
    private SpriteText pointsTxtCompRed;
    
    public GameObject PlayerGUIYellow;
    private SpriteText pointsTxtCompYellow;
    
    public GameObject PlayerTimeLimit;
    private SpriteText timeLimitTxt;

    //The color values should be RGBA
    private Color inactivePlayerColor = new Color(.5f, .5f, .5f, 1);
    /// <summary>
    /// Sprite on the active player's panel. Update pulses its colour, and UpdateActivePlayer sets
    /// it to inactivePlayerColor before switching to the next panel.
    /// </summary>
    private PackedSprite imageCurActivePlayer;
    /// <summary>
    /// Dark end of the pulse. Update lerps from this to activePlayerColor by |sin(time)|, so one
    /// full dark-bright-dark cycle takes pi seconds of real time.
    /// </summary>
    private Color activePlayerColorDark = new Color(.8f, .8f, .8f, 1);
    private Color activePlayerColor = new Color(1, 1, 1, 1);

    
    /// <summary>
    /// ChangeState switches screens by moving this camera onto one of the three CameraPos markers.
    /// </summary>
    public GameObject GUICamera;
    public GameObject CameraPosInGame;
    public GameObject CameraPosLoading;
    public GameObject CameraPosOptions;

    public GameObject PauseMenu;
    public GameObject PauseMenuNormal;
    public GameObject PauseMenuConfirmExit;

    private AnimatePosition animationPauseMenu;
    /// <summary>
    /// The pause menu hides at y = -20 and shows at y = 0, both at z = -1. Only the position
    /// animates, so the menu stays active while hidden.
    /// </summary>
    private Vector3 pauseMenuHidePos = new Vector3(0, -20, -1);
    private Vector3 pauseMenuVisiblePos = new Vector3(0, 0, -1);

    private InGameMenuState currentState;
    private static InGameGUI instance = null;
    /// <summary>
    /// Lazily finds the object named "GUIParent" and returns its InGameGUI, or null if no such
    /// object exists yet.
    /// </summary>
    public static InGameGUI Instance {
        get {
            if (instance == null) {
                GameObject go = GameObject.Find("GUIParent");
                if (go != null) {
                    instance = go.GetComponent<InGameGUI>();
                }
            }
            return instance;
        }
        // Assignments are discarded; the instance only comes from the lookup above or from Start.
        set {
        }
    }

    /// <summary>
    /// Panel currently scaled up as active. UpdateActivePlayer compares against it by reference to
    /// skip repeat calls for the same colour.
    /// </summary>
    private GameObject currentActivePlayer;
    private AnimateScale animationActivePlayer;

    public GameObject AlertPanel;
    public SpriteText AlertText;
    public SpriteText AlertTitle;
    public SpriteText AlertPlay;
    private AnimateScale animationAlertPanel;
    /// <summary>
    /// The alert panel grows from zero scale to one when shown and shrinks back to zero when
    /// hidden.
    /// </summary>
    private Vector3 alertPanelHideScale = new Vector3(0, 0, 0);
    private Vector3 alertPanelVisibleScale = new Vector3(1, 1, 1);

    public enum AlertTypes { PenguinSetup, Play };
    private AlertTypes curAlertType;
    private enum AlertState { Invisible, Showing, Visible, Hiding };
    private AlertState curAlertState;
    /// <summary>
    /// Real time at which the alert became fully visible; Update compares it against
    /// kAnimationFloatDuration.
    /// </summary>
    private float curAlertDisplayStartTimestamp;

    //Frame Rate Stuff
    public bool ShowFrameRate = false;
    public SpriteText TextFrameRate;
    /// <summary>
    /// Frames counted since lastUpdateTimestamp; both are reset on each label refresh.
    /// </summary>
    private int numFrames = 0;
    private float lastUpdateTimestamp = 0f;

    public InGameMenuState CurrentState {
        get {
            return currentState;
        }
    }

    public OptionsGUI controllerOptionsMenu;

    //Sounds
    public AudioClip SoundNextPlayer;

    /// <summary>
    /// Caches the singleton and loads PlayerStats only once per run. It then caches the text
    /// components and applies the turn-limit setting. It ends in InGame_Normal so the camera starts
    /// at the in-game marker.
    /// </summary>
    void Start() {
        if (instance == null) {
            GameObject go = GameObject.Find("GUIParent");
            instance = go.GetComponent<InGameGUI>();
        }
        // The options menu is prepared only when stats are loaded for the first time.
        if (!PlayerStats.WasInitialized) {
            PlayerStats.Load();
            controllerOptionsMenu.MenuWillBecomeVisible();
        }
        if (!ShowFrameRate) {
            TextFrameRate.gameObject.SetActiveRecursively(false);
        }

        pointsTxtCompBlue = PlayerGUIBlue.GetComponentInChildren<SpriteText>();
        pointsTxtCompGreen = PlayerGUIGreen.GetComponentInChildren<SpriteText>();
        pointsTxtCompRed = PlayerGUIRed.GetComponentInChildren<SpriteText>();
        pointsTxtCompYellow = PlayerGUIYellow.GetComponentInChildren<SpriteText>();
        // The alert panel starts deactivated. DisplaySetupAlert reactivates it, and the hide
        // completion deactivates it again.
        AlertPanel.SetActiveRecursively(false);
        timeLimitTxt = PlayerTimeLimit.GetComponentInChildren<SpriteText>();
        // Must follow the caching of timeLimitTxt, because TimerFunctionalityUpdate writes to it.
        TimerFunctionalityUpdate();
        ChangeState(InGameMenuState.InGame_Normal);
    }

    void Update() {
        //Frame rate
        if (ShowFrameRate) {
            numFrames++;
            //This will only update once every half a second so it's a little easier on the eyes - so new frames just accumulate
            float timeNow = Time.realtimeSinceStartup;
            if (timeNow - lastUpdateTimestamp > kFrameRateUpdateInterval) {
                // Example: 31 frames over 0.52 s gives 59.6, which is truncated to 59. Because
                // lastUpdateTimestamp starts at 0, the first value is averaged over all time since
                // startup.
                int curFrameRate = (int)((float)numFrames / (timeNow - lastUpdateTimestamp));
                numFrames = 0;
                lastUpdateTimestamp = timeNow;

                TextFrameRate.Text = curFrameRate.ToString();
            }
        }

        //Check to see if we should dismiss the current alert
        if (currentState == InGameMenuState.InGame_Alert && curAlertState == AlertState.Visible &&
                Time.realtimeSinceStartup - curAlertDisplayStartTimestamp >= kAnimationFloatDuration) {

            // Only a Visible alert triggers this, so an alert still growing or already shrinking
            // is not restarted each frame.
            AlertPanelStartHideAnimation();
        }

        //Update active player color
        if (imageCurActivePlayer != null) {
            // Brightness follows |sin| of real time, so the pulse keeps running while the game is
            // paused.
            float t = Mathf.Abs(Mathf.Sin(Time.realtimeSinceStartup));
            imageCurActivePlayer.SetColor(Color.Lerp(activePlayerColorDark,activePlayerColor, t));
        }

        // In Options, the back or menu key returns to the pause menu through OptionsBack.
        // Otherwise it toggles pause through MenuButtonPressed, which ignores it while an alert is
        // up.
        if (Input.GetKeyDown(KeyCode.Menu) || Input.GetKeyDown(KeyCode.Escape)) {
            if (currentState == InGameMenuState.Options) {
                OptionsBack();
            } else {
                MenuButtonPressed();
            }
        }
    }

    /// <summary>
    /// Acts only while Showing or Visible. Invisible needs nothing, and a panel already Hiding is
    /// left to finish rather than restarting its shrink.
    /// </summary>
    public void DismissCurrentAlert() {
        if (curAlertState == AlertState.Showing || curAlertState == AlertState.Visible) {
            AlertPanelStartHideAnimation();
        }
    }

    /// <summary>
    /// Fills the panel with the localized setup texts, then picks its next step from the current
    /// alert state. Invisible or Hiding starts the show animation from zero scale, Showing lets the
    /// running animation finish, and Visible restarts the four-second display timer.
    /// </summary>
    public void DisplaySetupAlert() {
        string titleText = string.Empty;
        string bodyText = string.Empty;
        string animName = string.Empty;

        // A running hide on the panel is stopped first. This keeps a stale hide from completing
        // and deactivating the panel that is about to be shown again. A running show is left to
        // finish.
        if (curAlertState == AlertState.Hiding && animationAlertPanel != null && animationAlertPanel.running && animationAlertPanel.GetSubject() == AlertPanel) {
            animationAlertPanel.Stop();
        }
        AlertPanel.gameObject.SetActiveRecursively(true);
        animName = "Setup";
        titleText = LocalizedStringHelper.Instance.GetLocalizedStringForCurrentLanguage(LocalizedStringHelper.LocalizedGameText.PenguinSetupAlertTitle);
        bodyText = LocalizedStringHelper.Instance.GetLocalizedStringForCurrentLanguage(LocalizedStringHelper.LocalizedGameText.PenguinSetupAlertText);


        // Plays the sprite animation named "Setup" on the alert panel before the texts are set.
        AlertPanel.GetComponent<PackedSprite>().PlayAnim(animName);
        AlertText.Text = bodyText;
        AlertTitle.Text = titleText;

        switch (curAlertState) {
            case AlertState.Invisible:
                AlertPanelStartShowAnimation();
                break;
            case AlertState.Showing:
                //Wait
                break;
            case AlertState.Hiding:
                AlertPanelStartShowAnimation();
                break;
            case AlertState.Visible:
                curAlertDisplayStartTimestamp = Time.realtimeSinceStartup;
                break;
        }
        // The state is set even when the alert was already up, which keeps the menu button
        // blocked.
        ChangeState(InGameMenuState.InGame_Alert);
    }

    public void DisplayPlayAlert()
    {
        // Pops the label in with an elastic scale over 0.5 s. A second animation, delayed 1.5 s,
        // shrinks it over 0.5 s, so it is gone at 2 s, when the coroutine deactivates it. While
        // the label is active, MenuButtonPressed ignores input.
        AlertPlay.gameObject.SetActiveRecursively(true);
        AnimateScale.Do(AlertPlay.gameObject, EZAnimation.ANIM_MODE.FromTo, new Vector3(0, 0, 0), new Vector3(1, 1, 1), EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ElasticOut), .5f, 0, null, null);
        AnimateScale.Do(AlertPlay.gameObject, EZAnimation.ANIM_MODE.FromTo, new Vector3(1, 1, 1), new Vector3(0, 0, 0), EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.CubicOut), .5f, 1.5f, null, null);
        // The coroutine is started by name, so this string must match the method name below.
        StartCoroutine("PlayMessageDisableCoroutine");
    }

    IEnumerator PlayMessageDisableCoroutine()
    {
        yield return new WaitForSeconds(2);
        AlertPlay.gameObject.SetActiveRecursively(false);
    }
    
    /// <summary>
    /// The camera moves to the loading marker before GameManager is told to end the game.
    /// </summary>
    public void EndGame() {
        ChangeState(InGameMenuState.Loading);
        GameManager.MenuEndGame();
    }

    public void InGameOptions() {
        controllerOptionsMenu.MenuWillBecomeVisible();
        ChangeState(InGameMenuState.Options);
    }

    /// <summary>
    /// Swaps the pause menu to its confirmation page; nothing leaves the game until
    /// MainMenuConfirmed runs.
    /// </summary>
    public void MainMenu() {
        PauseMenuConfirmExit.SetActiveRecursively(true);
        PauseMenuNormal.SetActiveRecursively(false);
    }

    public void MainMenuConfirmed() {
        ChangeState(InGameMenuState.Loading);
        GameManager.MenuMainMenu();
    }

    public void MainMenuCancelled() {
        PauseMenuConfirmExit.SetActiveRecursively(false);
        PauseMenuNormal.SetActiveRecursively(true);
    }

	/// <summary>
	/// If GameManager is not paused, shows the normal pause page and resets the confirmation page,
	/// then enters Paused, which pauses the game and slides the menu in. If both GameManager and
	/// this GUI are paused, it resumes. If GameManager is paused but the GUI is in another state,
	/// such as Loading, nothing happens.
	/// </summary>
	public void MenuButtonPressed() {
        if (currentState == InGameMenuState.InGame_Alert || AlertPlay.gameObject.active) {
            return;
        }
        if (GameManager.CurrentState != GameManager.GameStates.Paused) {
            PauseMenuNormal.SetActiveRecursively(true);
            PauseMenuConfirmExit.SetActiveRecursively(false);
            ChangeState(InGameMenuState.Paused);
        } else if (currentState == InGameMenuState.Paused) {
            ResumeGame();
        }
    }

    public void OptionsBack() {
        // Saves the options, then reapplies the timer, player order and score settings so changes
        // take effect. If the game is still paused, the change back to Paused only moves the
        // camera and does not replay the menu slide.
        controllerOptionsMenu.SaveMenu();
        TimerFunctionalityUpdate();
        RefreshPlayerOrder();
        PlayerScoreUpdateFunctionality();
        ChangeState(InGameMenuState.Paused);
    }

    public void PlayerScoreUpdateFunctionality()
    {
        // With scores shown, GameManager is asked to refresh the player GUI; otherwise all four
        // labels are blanked.
        if(PlayerStats.ShowPlayerScores > 0)
        {
            GameManager.Instance.UpdateInGamePlayerGUI();
        }
        else
        {
            pointsTxtCompRed.Text = string.Empty;
            pointsTxtCompGreen.Text = string.Empty;
            pointsTxtCompBlue.Text = string.Empty;
            pointsTxtCompYellow.Text = string.Empty;
        }  
    }

    /// <summary>
    /// Hides all four panels, then walks the players array once, starting at
    /// GameManager.startingPlayerIndex and wrapping to 0. Each player's panel is activated and
    /// placed in the next slot. Example: three players and start index 2 gives the order 2, 0, 1 in
    /// slots 1, 2 and 3. Panels for colours no player has stay hidden.
    /// </summary>
    public void RefreshPlayerOrder() {
        PlayerGUIBlue.SetActiveRecursively(false);
        PlayerGUIGreen.SetActiveRecursively(false);
        PlayerGUIRed.SetActiveRecursively(false);
        PlayerGUIYellow.SetActiveRecursively(false);
        Player[] players = GameManager.players;

        if (players == null) {
            return;
        }

        int index = 0;
        GameObject curPlayerGUI;
        int curPlayerIndex = GameManager.startingPlayerIndex;
        while (index < players.Length) {
            // The wrap happens at most once, because index limits the loop to players.Length
            // passes. A start index at or past the end begins at 0.
            if (curPlayerIndex >= players.Length) {
                curPlayerIndex = 0;
            }

            switch (players[curPlayerIndex].color) {
                case Player.PlayerColor.Blue:
                    curPlayerGUI = PlayerGUIBlue;
                    break;
                case Player.PlayerColor.Green:
                    curPlayerGUI = PlayerGUIGreen;
                    break;
                case Player.PlayerColor.Red:
                    curPlayerGUI = PlayerGUIRed;
                    break;
                case Player.PlayerColor.Yellow:
                    curPlayerGUI = PlayerGUIYellow;
                    break;
                default:
                    curPlayerGUI = null;
                    break;
            }

            if (curPlayerGUI == null) {
                curPlayerIndex++;
                index++;
                Debug.Log("Unable to locate player color for player in players array index: " + curPlayerIndex);
                // A player of an unknown colour gets no GUI, and its slot is left empty.
                continue;
            }

            curPlayerGUI.SetActiveRecursively(true);
            // Only slots 0 to 3 have markers. A panel for any later index is activated but not
            // moved.
            switch (index) {
                case 0:
                    curPlayerGUI.transform.localPosition = PositionPlayer1.transform.localPosition;
                    break;
                case 1:
                    curPlayerGUI.transform.localPosition = PositionPlayer2.transform.localPosition;
                    break;
                case 2:
                    curPlayerGUI.transform.localPosition = PositionPlayer3.transform.localPosition;
                    break;
                case 3:
                    curPlayerGUI.transform.localPosition = PositionPlayer4.transform.localPosition;
                    break;
            }

            curPlayerIndex++;
            index++;
        }

        // Must come after the loop, because activating a panel recursively also turns its score
        // label back on.
        if (PlayerStats.ShowPlayerScores <= 0) 
        {
            pointsTxtCompBlue.gameObject.SetActiveRecursively(false);
            pointsTxtCompGreen.gameObject.SetActiveRecursively(false);
            pointsTxtCompRed.gameObject.SetActiveRecursively(false);
            pointsTxtCompYellow.gameObject.SetActiveRecursively(false);
        }
    }

    public void ResumeGame() {
        GameManager.MenuResumeGame();

        // Any running pause-menu slide is ended before the new one starts, so the two position
        // animations do not both drive the menu.
        if (animationPauseMenu != null && animationPauseMenu.running && animationPauseMenu.GetSubject() == PauseMenu) {
            //kill previous animation
            animationPauseMenu.End();
        }

        // Slides the menu off screen over 0.5 s while the game resumes underneath.
        animationPauseMenu = AnimatePosition.Do(PauseMenu, EZAnimation.ANIM_MODE.To,
            pauseMenuHidePos, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.CubicOut), .5f, 0, null, null);

        ChangeState(InGameMenuState.InGame_Normal);

    }

    /// <summary>
    /// A positive limit shows the label with the full limit in seconds. Otherwise the label is
    /// blanked and hidden; that branch first checks that timeLimitTxt has been cached.
    /// </summary>
    public void TimerFunctionalityUpdate() {
        if (PlayerStats.PlayerTurnLimit > 0) {
            PlayerTimeLimit.SetActiveRecursively(true);
            timeLimitTxt.Text = PlayerStats.PlayerTurnLimit.ToString();
        } else if (timeLimitTxt != null) {
            timeLimitTxt.Text = string.Empty;
            PlayerTimeLimit.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Maps the colour to its panel and returns early if it is already active. Otherwise it plays a
    /// sound when the player at GameManager.playerTurn is human, shrinks the old panel back to
    /// scale 1 and greys its sprite. It then caches the new sprite for Update to pulse and grows
    /// the new panel to 1.1 over 1.5 s.
    /// </summary>
    public void UpdateActivePlayer(Player.PlayerColor activePlayerColor) {

        //Find what player matches this color
        GameObject nextActivePlayer = null;
        switch (activePlayerColor) {
            case Player.PlayerColor.Blue:
                nextActivePlayer = PlayerGUIBlue;
                break;
            case Player.PlayerColor.Green:
                nextActivePlayer = PlayerGUIGreen;
                break;
            case Player.PlayerColor.Red:
                nextActivePlayer = PlayerGUIRed;
                break;
            case Player.PlayerColor.Yellow:
                nextActivePlayer = PlayerGUIYellow;
                break;
        }

        if (nextActivePlayer == currentActivePlayer) {
            //We're already displaying the right thing..
            return;
        }

        //Play our player to player advance sound only if the upcomping player
        //is the sameone as the person holding the iPhone
        if(GameManager.players[GameManager.playerTurn].controller == Player.ControllerType.human)
        {
            AudioManager.Instance.PlayAudioOneShot(SoundNextPlayer);
        }

        // Ends the running grow animation on the outgoing panel before the shrink below starts on
        // the same object.
        if (animationActivePlayer != null && animationActivePlayer.GetSubject() == currentActivePlayer && animationActivePlayer.running) {
            //End previous animation
            animationActivePlayer.End();
        }

        if (currentActivePlayer != null) {
            //Reset previous Player Color/Scale
            AnimateScale.Do(currentActivePlayer, EZAnimation.ANIM_MODE.To, new Vector3(1f, 1f, 1f),
                EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.CubicOut), .5f, 0, null, null);
        }

        currentActivePlayer = nextActivePlayer;

        //Set to inactive color..
        if (imageCurActivePlayer != null) {
            // The outgoing sprite gets a fixed grey, because Update only pulses whichever sprite
            // is cached here.
            imageCurActivePlayer.SetColor(inactivePlayerColor);
        }
        imageCurActivePlayer = currentActivePlayer.GetComponentInChildren<PackedSprite>();

        animationActivePlayer = AnimateScale.Do(currentActivePlayer, EZAnimation.ANIM_MODE.To, 
            new Vector3(1.1f, 1.1f, 1), EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ElasticOut), 1.5f, 0, null, null);
    }

    /// <summary>
    /// Arguments come in the order red, green, blue, yellow, which differs from the field order.
    /// All four labels are blanked when scores are turned off.
    /// </summary>
    public void UpdatePointsText(int redPts, int greenPts, int bluePts, int yelPts) {

        if(PlayerStats.ShowPlayerScores > 0)
        {
            pointsTxtCompRed.Text = redPts.ToString();
            pointsTxtCompGreen.Text = greenPts.ToString();
            pointsTxtCompBlue.Text = bluePts.ToString();
            pointsTxtCompYellow.Text = yelPts.ToString();
        }
        else
        {
            pointsTxtCompRed.Text = string.Empty;
            pointsTxtCompGreen.Text = string.Empty;
            pointsTxtCompBlue.Text = string.Empty;
            pointsTxtCompYellow.Text = string.Empty;

        }
    }

    /// <summary>
    /// Shows seconds left only when a turn limit is set; otherwise the label is blanked.
    /// </summary>
    public void UpdatePlayerTurnTimer(int secondsLeft) {
        if (PlayerStats.PlayerTurnLimit > 0) {
            timeLimitTxt.Text = secondsLeft.ToString();
        } else {
            timeLimitTxt.Text = string.Empty;
        }
    }

    /// <summary>
    /// Grows the panel from zero to full scale over 1 s. On completion the state becomes Visible
    /// and the four-second display timer starts.
    /// </summary>
    private void AlertPanelStartShowAnimation() {
        curAlertState = AlertState.Showing;
        animationAlertPanel = AnimateScale.Do(AlertPanel, EZAnimation.ANIM_MODE.FromTo, alertPanelHideScale,
            alertPanelVisibleScale, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ElasticOut), 1, 0, 
            null, AnimationDelegateShowAnimationComplete);
    }

    /// <summary>
    /// Shrinks the panel to zero over 0.5 s. On completion the panel is deactivated, GameManager is
    /// told, and the GUI returns to InGame_Normal.
    /// </summary>
    private void AlertPanelStartHideAnimation() {
        curAlertState = AlertState.Hiding;
        animationAlertPanel = AnimateScale.Do(AlertPanel, EZAnimation.ANIM_MODE.To, alertPanelHideScale,
            EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.CubicOut), .5f, 0, null, AnimationDelegateHideAnimationComplete);
    }

    private void AnimationDelegateShowAnimationComplete(EZAnimation anim) {
        curAlertState = AlertState.Visible;
        curAlertDisplayStartTimestamp = Time.realtimeSinceStartup;
    }

    private void AnimationDelegateHideAnimationComplete(EZAnimation anim) {
        curAlertState = AlertState.Invisible;
        AlertPanel.gameObject.SetActiveRecursively(false);
        GameManager.Instance.DismissedAlert();
        ChangeState(InGameMenuState.InGame_Normal);
    }

    /// <summary>
    /// Camera moves are applied for every state, and currentState is set last. On entering Paused,
    /// the game is paused and the menu slides in only if GameManager is not already paused, so
    /// returning from Options just moves the camera back.
    /// </summary>
    private void ChangeState(InGameMenuState nextState) {
        switch (nextState) {
            case InGameMenuState.InGame_Alert:
                GUICamera.transform.position = CameraPosInGame.transform.position;
                break;
            case InGameMenuState.InGame_Normal:
                GUICamera.transform.position = CameraPosInGame.transform.position;
                break;
            case InGameMenuState.Loading:
                GUICamera.transform.position = CameraPosLoading.transform.position;
                break;
            case InGameMenuState.Options:
                GUICamera.transform.position = CameraPosOptions.transform.position;
                break;
            case InGameMenuState.Paused:
                if (GameManager.CurrentState != GameManager.GameStates.Paused) {
                    GameManager.MenuPauseGame();

                    if (animationPauseMenu != null && animationPauseMenu.running && animationPauseMenu.GetSubject() == PauseMenu) {
                        //kill previous animation
                        animationPauseMenu.End();
                    }

                    animationPauseMenu = AnimatePosition.Do(PauseMenu, EZAnimation.ANIM_MODE.To,
                                        pauseMenuVisiblePos,
                                        EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.CubicOut), .5f, 0, null, null);
                }
                GUICamera.transform.position = CameraPosInGame.transform.position;
                break;
        }
        currentState = nextState;
    }

    private void PositionScreenRelativeUI() {
    }

    private void SetupPlatformSpecificTransitions() {
    }

}
