/*
 * Builds fifteen level entries from the resources Levels/level0 to Levels/level14 and lets the
 * player step through them in a loop, showing level textures on a current and a next material.
 * Each entry is classified as open or locked from achievement unlocks, and the browse list puts
 * the open levels before the locked ones. Start loads and classifies, then calls AnimationDone to
 * show the selected entry. LevelNext and LevelPrev prepare the next material and play a
 * transition, and AnimationDone then makes that target current. The lock button's active state is
 * what the parent receives as the current level's locked flag.
 */
using UnityEngine;
using System.Collections.Generic;

//
//  GameSetupLevelViewer
//
// Renders the current, next, prev, and locked images with the current level pointer
public class GameSetupLevelViewer : MonoBehaviour
{
	#region Member Variables
	
	/// <summary>
	/// Told after each selection change whether the shown level is locked, via
	/// SetCurrentLevelIsLocked.
	/// </summary>
	public gameSetupGUI 	parent;
	
	/// <summary>
	/// Its active state doubles as the locked flag: it is shown for a locked target level and
	/// hidden for an open one.
	/// </summary>
	public GameObject 		ButtonLocked;
	public Material 		MaterialLevelCurrent;
	/// <summary>
	/// Receives the texture and tint of the level being moved to, ahead of the current material
	/// during a transition.
	/// </summary>
	public Material		 	MaterialLevelNext;
	
	public 	GameObject 		LevelLockedDialogObject;
	public 	PackedSprite 	ImageAchievement;
	public 	SpriteText		TextAchievementName;
	public 	SpriteText		TextAchievementDescription;
	
	private const int kNumLevels = 15;

	/// <summary>
	/// Positions in allLevels, not game level numbers; GetCurrentLevelIndex converts curIndex back
	/// to a level number.
	/// </summary>
	private int curIndex;
	private int nextIndex;
	
	public Color lockedColor = new Color(0.2f, 0.2f, 0.2f, 1.0f);
	public Color unlockedColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	
	/// <summary>
	/// Open levels first, then locked ones, each group in level order; e.g. with only levels 0 and
	/// 2 open the order is 0, 2, 1, 3 and so on up to 14.
	/// </summary>
	private List<Level> allLevels = new List<Level>();
	private List<Level> lockedLevels = new List<Level>();
	private List<Level> openLevels = new List<Level>();
	
	private class Level
	{
		public string resourceName;
		public int gameLevelIndex;
	}
	
	#endregion
	
	#region MonoBehaviour functions

	/// <summary>
	/// Loading must come first, since the status pass and AnimationDone read allLevels.
	/// </summary>
	void Start()
	{
		LoadLevelTextures();
		DetermineLevelLockedStatus();
		
		AnimationDone();
	}
	
	#endregion
	
	#region public functions
	
	/// <summary>
	/// Applies the target's texture to the current material and copies over the next material's
	/// tint, so the lock color chosen by LevelNext, LevelPrev or the status pass carries over.
	/// </summary>
	public void AnimationDone()
	{
		curIndex = nextIndex;
		ResourceLoader.Instance.ApplyTextureResourceToMaterial(allLevels[curIndex].resourceName, MaterialLevelCurrent);
		
		MaterialLevelCurrent.color = MaterialLevelNext.color;		
		parent.SetCurrentLevelIsLocked (ButtonLocked.active);
	}
	
	public void DetermineLevelLockedStatus()
	{
		// Clearing first keeps repeated calls from adding duplicates to the open and locked lists;
		// allLevels keeps its order from loading.
		openLevels.Clear();
		lockedLevels.Clear();
		
		AchievementManager achievementManager = AchievementManager.Instance;
		foreach (Level currentLevel in allLevels)
		{
			// Level 0 is always open; level n is open once the unlock n-1 steps past Level2 is
			// achieved, so level 1 maps to Level2 and level 3 to Level2 plus 2.
			if (currentLevel.gameLevelIndex == 0)
			{
				openLevels.Add (currentLevel);
			}
			else if (achievementManager.IsUnlockAchieved((AchievementManager.Unlock)((int)AchievementManager.Unlock.Level2 + currentLevel.gameLevelIndex - 1)))
			{
				openLevels.Add (currentLevel);
			}
			else
			{
				lockedLevels.Add (currentLevel);
			}
		}
		
		// If no entry matches this saved level number, the indices and tints are left as they
		// were.
		int targetLevel = PlayerStats.GameSetupLevelIndex;
		
		Level lvl = null;
		for (int curLvl = 0; curLvl < allLevels.Count; curLvl++)
		{
			lvl = allLevels[curLvl];
			if (lvl.gameLevelIndex == targetLevel)
			{
				curIndex = curLvl;
				nextIndex = curLvl;
				
				
				if (openLevels.Contains(lvl))
				{
					ButtonLocked.SetActiveRecursively(false);
					MaterialLevelCurrent.color = unlockedColor;
					MaterialLevelNext.color = unlockedColor;
				}
				else
				{
					ButtonLocked.SetActiveRecursively(true);
					MaterialLevelCurrent.color = lockedColor;
					MaterialLevelNext.color = lockedColor;
				}
				
				break;
			}
		}
		
		parent.SetCurrentLevelIsLocked (ButtonLocked.active);
	}
	
	/// <summary>
	/// Shrinks the dialog to zero while moving it back to the lock button, and deactivates it only
	/// when the move finishes.
	/// </summary>
	public void DialogOKButtonPressed()
	{
		AnimateScale.Do( LevelLockedDialogObject, EZAnimation.ANIM_MODE.To, new Vector3(1, 1, 1), new Vector3(0, 0, 0), EZAnimation.cubicInOut, 0.5f, 0.1f);
		AnimatePosition.Do( LevelLockedDialogObject, EZAnimation.ANIM_MODE.To, LevelLockedDialogObject.transform.localPosition, ButtonLocked.transform.localPosition, EZAnimation.cubicInOut, 0.5f, 0f, null, AnimationDelegateLockedDialogClosed );
	}
	
	public int GetCurrentLevelIndex()
	{
		return allLevels[curIndex].gameLevelIndex;
	}
	
	public void LevelNext()
	{
		// A press during a running transition ends it at once and makes its target current, so the
		// step starts from the level the player was moving to.
		if (animation.isPlaying)
		{
			animation.Stop ();
			AnimationDone();
		}
		
		// Wraps around: from the last position, 14, the next is 0.
		if (curIndex == allLevels.Count - 1)
		{
			nextIndex = 0;
		}		
		else
		{
			nextIndex = curIndex + 1;
		}
		
		ResourceLoader.Instance.ApplyTextureResourceToMaterial(allLevels[nextIndex].resourceName, MaterialLevelNext);
	
		
		if (openLevels.Contains(allLevels[nextIndex]))
		{
			ButtonLocked.SetActiveRecursively(false);
			MaterialLevelNext.color = unlockedColor;
		}
		else
		{
			ButtonLocked.SetActiveRecursively(true);
			MaterialLevelNext.color = lockedColor;
		}
		
		animation.Play("GameSetupLevelNext");
	}
	
	public void LevelPrev()
	{
		if (animation.isPlaying)
		{
			animation.Stop ();
			AnimationDone();
		}
		
		// Wraps around: from position 0 the previous is 14.
		if (curIndex == 0)
		{
			nextIndex = allLevels.Count - 1;
		}		
		else
		{
			nextIndex = curIndex - 1;
		}
		
		ResourceLoader.Instance.ApplyTextureResourceToMaterial(allLevels[nextIndex].resourceName, MaterialLevelNext);	
		
		if (openLevels.Contains(allLevels[nextIndex]))
		{
			ButtonLocked.SetActiveRecursively(false);
			MaterialLevelNext.color = unlockedColor;
		}
		else
		{
			ButtonLocked.SetActiveRecursively(true);
			MaterialLevelNext.color = lockedColor;
		}
		
		animation.Play("GameSetupLevelPrev");
	}
	
	public void LevelLockedButtonPressed()
	{
		LevelLockedDialogObject.SetActiveRecursively(true);
		
		Level targetLevel = null;
		// Both branches pick nextIndex, which equals curIndex once a transition is done and is the
		// target while one runs.
		if (nextIndex != curIndex)  //We may have just pressed to highlight dialog in the middle of transition
		{
			targetLevel = allLevels[nextIndex];
		}
		else
		{
			targetLevel = allLevels[nextIndex];
		}

		// Level 0 has no unlock achievement; Level2 - 1 would not be a valid mapping.
		if (targetLevel.gameLevelIndex <= 0)
		{
			Debug.Log("We have a bad level selected for locked: " + targetLevel.resourceName);
			return;
		}
		
		// Same mapping as the status pass: level 4 uses the unlock three past Level2.
		AchievementManager.Unlock achievementUnlock = (AchievementManager.Unlock)((int)AchievementManager.Unlock.Level2 + (targetLevel.gameLevelIndex - 1));
		AchievementManager.Achievement achievement = AchievementManager.Instance.GetAchievementForUnlock(achievementUnlock);
		
		ImageAchievement.PlayAnim( (int)achievement.id);
		TextAchievementName.Text = achievement.title;
		TextAchievementDescription.Text = achievement.text;
		
		AnimateScale.Do( LevelLockedDialogObject, EZAnimation.ANIM_MODE.To, new Vector3(0, 0, 0), new Vector3(1, 1, 1), EZAnimation.cubicInOut, 0.5f, 0.1f);
		// Grows the dialog from zero while moving it out from the lock button.
		AnimatePosition.Do( LevelLockedDialogObject, EZAnimation.ANIM_MODE.To, ButtonLocked.transform.localPosition, new Vector3(-7.6f, -4.7f, -6), EZAnimation.cubicInOut, 0.5f, 0f);
	}
	
	
	#endregion
	
	#region helper functions

	private void AnimationDelegateLockedDialogClosed(EZAnimation anim)
	{
		LevelLockedDialogObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Each entry is classified as it is created, then the open list and the locked list are
	/// appended to allLevels in that order.
	/// </summary>
	private void LoadLevelTextures()
	{
		bool loading = true;
		int index = 0;
		string resource = string.Empty;
		
		// Load the open levels
		while ( loading )
		{
			// Loads exactly kNumLevels entries, resources level0 to level14; loading is never
			// cleared, so this is the only exit.
			if ( index >= kNumLevels )
			{
				break;
			}
			// Index 0 gives Levels/level0.
			resource = string.Format("Levels/level{0}", index);
			Level newLevel = new Level();
			newLevel.gameLevelIndex = index;
			newLevel.resourceName = resource;
			if (index == 0)
			{
				openLevels.Add (newLevel);
			}
			else if (AchievementManager.Instance.IsUnlockAchieved((AchievementManager.Unlock)((int)AchievementManager.Unlock.Level2 + index - 1)))
			{
				openLevels.Add (newLevel);
			}
			else
			{
				lockedLevels.Add (newLevel);
			}
			
			index++;
		}
		
		// Add open levels to the main list
		foreach (Level lvl in openLevels)
		{
			allLevels.Add (lvl);
		}
		
		// Add the locked levels to the main list
		foreach (Level lvl in lockedLevels)
		{
			allLevels.Add (lvl);
		}
		
	}	
	
	
	#endregion

}
