/*
 * Drives the menus by loading the MainMenu scene and running the start's commands (tap, slide,
 * wait, show), then checks the printed listing of controls, MainMenuController.CurrentState, the
 * scene name and what PlayerStats reloads from saved settings. Each test begins from the base
 * class's fresh world and empty settings, so a first visit shows the tutorial prompt. Listing
 * lines read as "name kind [value] [\"text\"] [disabled]", and tests match them by substring.
 * Waits give sliding buttons and page turns time to finish before the next tap or show.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The menus, through the MainMenu and HelpMenu scenes and the start's commands.</summary>
public class MenuTests : GameTest
{
	/// <summary>
	/// Unlike the base Find, this also matches inactive objects, so a test can see that a dialog
	/// was hidden. It returns the first object with the name and throws when none exists.
	/// </summary>
	static GameObject Obj(string name)
	{
		return Engine.SceneObjects.First(o => o.name == name);
	}

	[Fact]
	public void StartOpensMainMenuWithSettingsLoadedAndButtonsSlidingIn()
	{
		// Saving 0.25 and then setting 1 in memory means the later 0.25 can only come from the
		// scene's Start reloading the saved settings.
		PlayerStats.MusicVolume = 0.25f;
		PlayerStats.Save();
		PlayerStats.MusicVolume = 1f;

		Engine.LoadScene("MainMenu");
		Engine.Frame();
		// One frame after loading, the buttons have not slid in, so Play Now is not listed yet.
		// After three more seconds all five buttons are listed and the logo is at full scale.
		string before = Run("show");
		Assert.Equal(0.25f, PlayerStats.MusicVolume);
		Assert.Equal(0.25f, Obj("AudioMusic").audio.volume);
		Assert.DoesNotContain("ButtonPlayNow", before);

		string after = Run("wait 3", "show");
		foreach (string button in new[] { "ButtonPlayNow", "ButtonOptions", "ButtonAchievements", "ButtonHelp", "ButtonQuit" })
		{
			Assert.Contains(button + " button", after);
		}
		Assert.Equal(1f, Obj("ImageLogo").transform.localScale.x, 3);
		AssertNoErrors();
	}

	[Fact]
	public void FirstPlayShowsTutorialPromptAndSkipGoesToGameSetup()
	{
		Engine.LoadScene("MainMenu");
		// The two-second wait lets Play Now arrive. While the prompt is up, Play Now stays listed
		// but disabled.
		string prompt = Run("wait 2", "tap ButtonPlayNow", "show");
		Assert.Contains("TutorialDialogSkipped button \"Skip\"", prompt);
		Assert.Contains("ButtonPlayNow button disabled", prompt);

		string setup = Run("tap TutorialDialogSkipped", "wait 1", "show");
		Assert.Equal(MainMenuController.MenuStates.GameSetup, MainMenuController.CurrentState);
		Assert.Contains("ButtonPlay button", setup);
		// Skip records the tutorial as seen, which is why later visits go straight to game setup.
		Assert.Equal(1, PlayerStats.TutorialPlayed);
		AssertNoErrors();
	}

	[Fact]
	public void TutorialPromptAcceptOpensHelpPages()
	{
		Engine.LoadScene("MainMenu");
		Run("wait 2", "tap ButtonPlayNow", "tap TutorialDialogAccepted");
		Assert.Equal("HelpMenu", Engine.SceneName);
		Assert.Contains("textPanel1", Run("wait 1", "show"));
		AssertNoErrors();
	}

	[Fact]
	public void HelpPagesTurnAndBackMarksTutorialSeen()
	{
		Engine.LoadScene("MainMenu");
		Run("wait 2", "tap ButtonHelp");
		Assert.Equal("HelpMenu", Engine.SceneName);

		string page2 = Run("wait 1", "tap NextItem", "wait 1", "show");
		Assert.Contains("textPanel2 \"" + LocalizedStringHelper.Instance.GetLocalizedStringForCurrentLanguage(LocalizedStringHelper.LocalizedGameText.HelpMenuPanel2TouchText), page2);
		Assert.DoesNotContain("textPanel1", page2);
		Assert.Contains("textPanel3", Run("tap NextItem", "wait 1", "show"));
		Assert.Contains("textPanel2", Run("tap PrevItem", "wait 1", "show"));

		Run("tap ButtonTappedMenu");
		Assert.Equal("MainMenu", Engine.SceneName);
		// Clearing the value in memory and reloading proves that Back saved TutorialPlayed as 1.
		// The following Play Now then skips the prompt.
		PlayerStats.TutorialPlayed = 0;
		PlayerStats.Load();
		Assert.Equal(1, PlayerStats.TutorialPlayed);
		Run("wait 2", "tap ButtonPlayNow");
		Assert.Equal(MainMenuController.MenuStates.GameSetup, MainMenuController.CurrentState);
		AssertNoErrors();
	}

	[Fact]
	public void SeatsEnablePlayOnlyForAValidSetAndPlayStartsTheGame()
	{
		OpenGameSetup();
		// Each tap moves a seat to its next type. Play is enabled only for a valid set of seats,
		// and with only human seats the difficulty toggle is disabled.
		Assert.Contains("ButtonPlay button disabled", Run("tap ButtonRed", "show"));
		Assert.DoesNotContain("ButtonPlay button disabled", Run("tap ButtonRed", "show"));
		string humans = Run("tap ButtonRed", "tap ButtonGreen", "tap ButtonBlue", "tap ButtonBlue", "tap ButtonYellow", "tap ButtonYellow", "show");
		Assert.Contains("ComputerDifficulty toggle 0 disabled", humans);
		Assert.DoesNotContain("ButtonPlay button disabled", humans);
		Assert.Contains("ButtonPlay button disabled", Run("tap ButtonGreen", "tap ButtonGreen", "tap ButtonRed", "show"));

		// Red empty to computer, green computer to human; difficulty easy to hard.
		Run("tap ButtonRed", "tap ButtonGreen", "tap ComputerDifficulty", "tap ComputerDifficulty", "tap ButtonPlay");
		Assert.Equal("Game", Engine.SceneName);
		// Play builds players only from occupied seats, in colour order. Two difficulty taps take
		// easy to hard, and the level stays at the default 0.
		Assert.Equal(new[] { Player.PlayerColor.Red, Player.PlayerColor.Green }, GameManager.players.Select(p => p.color));
		Assert.Equal(new[] { Computer, Human }, GameManager.players.Select(p => p.controller));
		Assert.Equal(AIMethods.Difficulty.HARD, GameManager.aiDifficulty);
		Assert.Equal(0, GameManager.useLevel);
		Run("wait 1");
		// After a frame, the level-0 board holds 60 tiles.
		Assert.Equal(60, GameObject.FindGameObjectsWithTag("tile").Length);
		AssertNoErrors();
	}

	[Fact]
	public void ASeatPressedAndLeftWithoutATapGoesBackToItsSize()
	{
		OpenGameSetup();
		// The seat's component sits on the parent of ButtonRed. Its private input handler is
		// called by reflection with a press and then a release off the button, each followed by
		// half a second so the scale animation ends back at 1.
		GameSetupTypeButton seat = Obj("ButtonRed").transform.parent.GetComponent<GameSetupTypeButton>();
		MethodInfo input = typeof(GameSetupTypeButton).GetMethod("InputDelegatePlayerType", BindingFlags.Instance | BindingFlags.NonPublic);
		foreach (POINTER_INFO.INPUT_EVENT evt in new[] { POINTER_INFO.INPUT_EVENT.PRESS, POINTER_INFO.INPUT_EVENT.RELEASE_OFF })
		{
			input.Invoke(seat, new object[] { new POINTER_INFO { evt = evt } });
			Run("wait 0.5");
		}
		Assert.Equal(1f, seat.ObjectParent.transform.localScale.x, 3);
		AssertNoErrors();
	}

	[Fact]
	public void LevelCarouselShowsLockedLevelsWithTheAchievementThatOpensThem()
	{
		OpenGameSetup();
		// From level 0, Next shows level 1, which is locked, so Play is disabled. Tapping Locked
		// names the achievement that opens it.
		string next = Run("tap ButtonTappedNextLevel", "wait 1", "show");
		Assert.Contains("LevelViewer level 1", next);
		Assert.Contains("ButtonPlay button disabled", next);
		string dialog = Run("tap ButtonLocked", "wait 1", "show");
		Assert.Contains("TextAchievementName \"Guppy\"", dialog);
		Assert.Contains("Win 5 games", dialog);
		Run("tap DialogOKButtonPressed", "wait 1");
		Assert.False(Obj("LevelLockedDialogObject").active);

		string back = Run("tap ButtonTappedPreviousLevel", "wait 1", "show");
		Assert.Contains("LevelViewer level 0", back);
		Assert.DoesNotContain("ButtonPlay button disabled", back);
		// Previous from level 0 wraps round to level 14.
		Assert.Contains("LevelViewer level 14", Run("tap ButtonTappedPreviousLevel", "wait 1", "show"));
		Assert.Contains("TextAchievementName \"Marching Solo\"", Run("tap ButtonLocked", "wait 1", "show"));
		AssertNoErrors();
	}

	[Fact]
	public void BackToMenuKeepsTheChoices()
	{
		// The chosen seat, difficulty and level survive a fresh load of MainMenu. Play stays
		// enabled because level 8 is open.
		PlayerStats.WatchedAIGame = 1; // opens level 8
		PlayerStats.Save();
		OpenGameSetup();
		Run("tap ButtonYellow", "tap ComputerDifficulty", "tap ButtonTappedNextLevel", "wait 1", "tap MenuButton");
		Assert.Equal(MainMenuController.MenuStates.MainMenu, MainMenuController.CurrentState);

		Engine.LoadScene("MainMenu");
		string setup = Run("wait 2", "tap ButtonPlayNow", "wait 1", "show");
		Assert.Contains("ButtonYellow toggle 1", setup);
		Assert.Contains("ComputerDifficulty toggle 1", setup);
		Assert.Contains("LevelViewer level 8", setup);
		Assert.DoesNotContain("ButtonPlay button disabled", setup);
		AssertNoErrors();
	}

	[Fact]
	public void OptionsAreShownChangedAndSavedThenCreditsAndBack()
	{
		Engine.LoadScene("MainMenu");
		string shown = Run("wait 2", "tap ButtonOptions", "show");
		// The defaults are an unlimited turn time, full music volume and scores shown.
		Assert.Contains("SliderPlayerTurnDuration slider 1.00 \"Unlimited\"", shown);
		Assert.Contains("SliderMusic slider 1.00", shown);
		Assert.Contains("ToggleShowScores toggle 1", shown);

		string changed = Run("slide SliderPlayerTurnDuration 0.25", "slide SliderMusic 0.4", "slide SliderSFx 0.6", "tap ToggleShowScores", "show");
		Assert.Contains("SliderPlayerTurnDuration slider 0.25 \"15 Seconds\"", changed);
		// Slider changes reach the audio sources at once, before anything is saved.
		Assert.Equal(0.4f, Obj("AudioMusic").audio.volume);
		Assert.Equal(0.6f, Obj("AudioSFx").audio.volume);

		Assert.Contains("TextCredits", Run("tap CreditsButton", "show"));
		Assert.Equal(MainMenuController.MenuStates.Credits, MainMenuController.CurrentState);
		// MenuButton goes back one step: from Credits to Options, then to the main menu.
		Run("tap MenuButton");
		Assert.Equal(MainMenuController.MenuStates.Options, MainMenuController.CurrentState);
		Run("tap MenuButton");
		Assert.Equal(MainMenuController.MenuStates.MainMenu, MainMenuController.CurrentState);

		// The -1 placeholder is overwritten by Load, proving that 15 seconds, both volumes and the
		// scores toggle were saved on the way out.
		PlayerStats.PlayerTurnLimit = -1;
		PlayerStats.Load();
		Assert.Equal(15, PlayerStats.PlayerTurnLimit);
		Assert.Equal(0.4f, PlayerStats.MusicVolume);
		Assert.Equal(0.6f, PlayerStats.SFxVolume);
		Assert.Equal(0, PlayerStats.ShowPlayerScores);
		AssertNoErrors();
	}

	[Fact]
	public void AchievementsListShowsEveryAchievementLockedOrUnlocked()
	{
		PlayerStats.WatchedAIGame = 1;
		PlayerStats.Save();
		Engine.LoadScene("MainMenu");
		// Only listing lines starting with "achievement " are counted. With WatchedAIGame set,
		// Hands Off is the only row not ending in " locked".
		string[] rows = Run("wait 2", "tap ButtonAchievements", "wait 1", "show").Split('\n').Where(l => l.StartsWith("achievement ")).ToArray();
		Assert.Equal(14, rows.Length);
		Assert.StartsWith("achievement \"Guppy\" \"Win 5 games", rows[0]);
		Assert.StartsWith("achievement \"Marching Solo\"", rows[13]);
		Assert.Equal(new[] { "achievement \"Hands Off\" \"Watch a 4 player computer game.\"" }, rows.Where(r => !r.EndsWith(" locked")));

		// Leaving and reopening the list still gives 14 rows, not a second set added to the first.
		Assert.Equal(14, Run("tap MenuButton", "tap ButtonAchievements", "wait 1", "show").Split('\n').Count(l => l.StartsWith("achievement ")));
		AssertNoErrors();
	}

	[Fact]
	public void QuitEndsTheProgram()
	{
		Engine.LoadScene("MainMenu");
		Run("wait 2", "tap ButtonQuit");
		Assert.True(Engine.QuitRequested);
		AssertNoErrors();
	}
}
