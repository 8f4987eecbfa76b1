/*
 * Drives the achievements menu. On start it pins the menu button to the screen's bottom-left and
 * hides the slider. Each time the menu is about to show, it rebuilds the scroll list from
 * AchievementManager, one row per achievement in list order, styling each row by whether its
 * requirement is currently met. The menu button returns the controller to the main menu state.
 */
using UnityEngine;

public class AchievementsGUI : MonoBehaviour {

	public UIScrollList AchievementsScrollList;
	public GameObject AchievementListItem;
	public UISlider ListSlider;
	public GameObject MenuButton;
	public Transform CameraTransform;
	
	void Start() {
		PositionScreenRelativeItems();
		ListSlider.gameObject.SetActiveRecursively(false);
	}
	
	public void ButtonTappedMenu() {
		MainMenuController.CurrentState = MainMenuController.MenuStates.MainMenu;
		Camera.mainCamera.GetComponent<MainMenuController>().UpdateCameraForState();
	}
	
	public void MenuWillBecomeVisible()
	{
		CreateAchievementList();
	}
	
	void CreateAchievementList()
	{
		AchievementManager manager = AchievementManager.Instance;
		int numAchievements = manager.GetNumberOfAchievements();
		
		AchievementsScrollList.ClearList(true);
		
		for (int i=0; i<numAchievements; i++)
		{
			UIListItemContainer listItem = (UIListItemContainer)AchievementsScrollList.CreateItem(AchievementListItem);
			AchievementListItem itemParts = listItem.gameObject.GetComponent<AchievementListItem>();
			
			AchievementManager.Achievement achievement = manager.GetAchievementData(i);
			
			itemParts.Title.Text = achievement.title;
			itemParts.Description.Text = achievement.text;
			
			// Locked rows hide the icon and use background frame 0; earned rows show the icon
			// frame equal to the ID value, such as 3 for Achievement4, over background frame 1.
			if (manager.IsAchievementLocked(i))
			{
				itemParts.Icon.gameObject.SetActiveRecursively(false);
				itemParts.BG.PlayAnim(0);
			}
			else
			{
				itemParts.Icon.gameObject.SetActiveRecursively(true);
				itemParts.Icon.PlayAnim((int) achievement.id);
				itemParts.BG.PlayAnim(1);
			}
		}
	}
	
	void PositionScreenRelativeItems()
	{
		// The camera moves to this menu's view only for the conversion and is then restored, so
		// screen corner (0,0) maps to world space at the button's z distance from that view.
		Vector3 oldCameraPosition = Camera.mainCamera.transform.position;
		
		Camera.mainCamera.transform.position = CameraTransform.position;
		Vector3 buttonPosition = Camera.mainCamera.ScreenToWorldPoint(new Vector3(0, 0, MenuButton.transform.position.z - Camera.mainCamera.transform.position.z));
		
		MenuButton.transform.position = buttonPosition;
		
		// The slider sits 1.5 world units right of the repositioned button and keeps its own y and
		// z.
		ListSlider.transform.position = new Vector3(MenuButton.transform.position.x + 1.5f,
													ListSlider.transform.position.y,
													ListSlider.transform.position.z);
		
		Camera.mainCamera.transform.position = oldCameraPosition;
	}
}
