/*
 * Drives a help screen: the step handlers move a scroll list one item at a time, and the back or
 * menu key, like the menu button, marks the tutorial as played, saves, and loads the main menu.
 */
using UnityEngine;

public class HelpGUIList : MonoBehaviour 
{
	#region Member Variables
	
	public	UIScrollList	ScrollList;
	
	public 	SpriteText		textPanel2;
	public 	PackedSprite	imagePanel2;
	
	private const float kButtonScrollListScrollDuration = 0.2f;
	
	#endregion
	#region MonoBehaviour functions
	
	void Start()
	{
		SetupHelpForPlatform();
	}
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Menu) || Input.GetKeyDown(KeyCode.Escape))  // equates to menu or back button on android
		{
			ButtonTappedMenu();
		}
	}
	
	#endregion
	
	#region public functions
	
	public void ButtonTappedMenu()
	{
		// Set flag so we don't show tutorial again
		PlayerStats.TutorialPlayed = 1;	
		PlayerStats.Save();
		
		LoadingController.Instance.LoadScene(LoadingController.Scene.MainMenu);
	}
	
	public void NextItem()
	{
		int index = GetScrollListIndex();
		
		ScrollList.ScrollToItem(index + 1, kButtonScrollListScrollDuration);
	}
	
	public void PrevItem()
	{
		int index = GetScrollListIndex();
		
		ScrollList.ScrollToItem(index - 1, kButtonScrollListScrollDuration);	
	}
	
	
	#endregion
	
	#region helper functions	
	
	/// <summary>
	/// ScrollPosition runs from 0 to 1 and is scaled by the item count; with 5 items, 0.5 gives 2
	/// and 0.99 gives 4, while exactly 1 would give 5, so it is held to the last item, 4.
	/// </summary>
	private int GetScrollListIndex()
	{
		int index = (int)(ScrollList.ScrollPosition * ScrollList.sceneItems.Length);
		if (ScrollList.ScrollPosition == 1f)
		{
			index = ScrollList.sceneItems.Length - 1;
		}
		
		return index;
	}
	
	private void SetupHelpForPlatform()
	{
		textPanel2.Text = LocalizedStringHelper.Instance.GetLocalizedStringForCurrentLanguage(LocalizedStringHelper.LocalizedGameText.HelpMenuPanel2TouchText);
		imagePanel2.PlayAnim ("touch");
	}
	
	
	#endregion
}
