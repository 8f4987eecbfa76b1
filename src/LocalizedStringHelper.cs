/// <summary>
/// Plain singleton, like AchievementManager, that gives the text of each game message in the
/// current language. Only English is written.
/// </summary>
public class LocalizedStringHelper
{
	public enum LocalizedGameText
	{
		PenguinPlacementMustBe1Fish,
		PenguinPlacementMustBeEmpty,
		PenguinSetupAlertTitle,
		PenguinSetupAlertText,
		HelpMenuPanel2TouchText
	}

	private static LocalizedStringHelper instance;

	/// <summary>
	/// Made on first use.
	/// </summary>
	public static LocalizedStringHelper Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new LocalizedStringHelper();
			}
			return instance;
		}
	}

	public string GetLocalizedStringForCurrentLanguage(LocalizedGameText text)
	{
		switch (text)
		{
			case LocalizedGameText.PenguinPlacementMustBe1Fish:
				return "Penguins can only be placed on tiles with one fish.";
			case LocalizedGameText.PenguinPlacementMustBeEmpty:
				return "That tile already has a penguin.";
			case LocalizedGameText.PenguinSetupAlertTitle:
				return "Place Your Penguins";
			case LocalizedGameText.PenguinSetupAlertText:
				return "Take turns tapping a free one-fish tile to place a penguin on it.";
			case LocalizedGameText.HelpMenuPanel2TouchText:
				return "Tap one of your penguins, then tap a highlighted tile to slide it there in a straight line. You keep the fish of the tile you leave, and that tile sinks.";
		}
		return string.Empty;
	}
}
