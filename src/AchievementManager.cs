/*
 * Defines a fixed set of achievements, each pairing a PlayerStats threshold with a level or AI
 * unlock, and checks them against live stats. One shared instance is created on first Instance
 * access, and its constructor fills the list in ID order, so a list index equals the ID value.
 * Callers snapshot what is already earned with RememberPlayerState, play, then call
 * DetermineNewAchievements to collect what was earned since. Lock checks and unlock lookups
 * re-read PlayerStats on every call; only the snapshot is stored.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementManager {
	//Score ranges
	public const int kRange1Low = 25;
	/// <summary>
	/// Read as inclusive Low and High pairs, the three ranges cover 25 through 100 with no gaps or
	/// overlaps.
	/// </summary>
	public const int kRange1High = 34;
	
	public const int kRange2Low = 35;
	public const int kRange2High = 44;
	
	public const int kRange3Low = 45;
	public const int kRange3High = 100;
	
	/// <summary>
	/// None and AIHard are given to no achievement in CreateAllAchievements, so IsUnlockAchieved
	/// returns false for them and GetAchievementForUnlock falls back to the first achievement.
	/// </summary>
	public enum Unlock {
		None = 0,
		AIHard,
		Level2,
		Level3,
		Level4,
		Level5,
		Level6,
		Level7,
		Level8,
		Level9,
		Level10,
		Level11,
		Level12,
		Level13,
		Level14,
		Level15,
	}
	
	/// <summary>
	/// Values run 0 to 13, matching the order achievements are added, so (int)id doubles as the
	/// list index and as the icon animation index in the GUI.
	/// </summary>
	public enum ID {
		Achievement1 = 0,
		Achievement2 = 1,
		Achievement3 = 2,
		Achievement4 = 3,
		Achievement5 = 4,
		Achievement6 = 5,
		Achievement7 = 6,
		Achievement8 = 7,
		Achievement9 = 8,
		Achievement10 = 9,
		Achievement11 = 10,
		Achievement12 = 11,
		Achievement13 = 12,
		Achievement14 = 13
	}
	
	/// <summary>
	/// Each value selects one PlayerStats counter in PlayerHasAchievedAchievement; an achievement
	/// is earned when that counter reaches requirementLevel.
	/// </summary>
	public enum RequirementType {
		NumPlayNowWins = 0,
		BeatAILevelEasy = 1,
		BeatAILevelNormal = 2,
		BeatAILevelHard = 3,
		WinWithout3Fish = 4,
		NumPenguinsDiedOnTurn = 5,
		WatchedAIGame = 6,
		PlaySolo50Points = 7,
		Score4PlayerRange1 = 8,
		Score4PlayerRange2 = 9,
		Score4PlayerRange3 = 10,
		Win2PlayerTilePercent = 11,
	}
	
	/// <summary>
	/// Being a struct, each Add copies the value, and List.Contains compares every field, so two
	/// entries match only if id, texts, requirement and unlock are all equal.
	/// </summary>
	public struct Achievement {
		public ID id;
		public string title;
		public string text;
		
		public RequirementType requirementType;
		public int requirementLevel;
		
		public Unlock unlockType;
	}
	
	/// <summary>
	/// Set only by the Instance getter.
	/// </summary>
	private static AchievementManager instance;
	
	private List<Achievement> allAchievements = new List<Achievement>();
	/// <summary>
	/// Snapshot filled by RememberPlayerState; stays empty until that is called, so any earned
	/// achievement then counts as new.
	/// </summary>
	private List<Achievement> rememberedAchievements = new List<Achievement>();
	
	public AchievementManager() {
		// A second construction logs and returns before CreateAllAchievements, leaving that
		// object's list empty; the Instance getter only constructs when no instance is stored.
		if (instance != null) {
            Debug.Log("AchievementManager is supposed to be singleton but more than one instance has been created");
			return;
        }
		
		CreateAllAchievements();		
	}
	
	public static AchievementManager Instance {
        get {
			if (instance == null){
				instance = new AchievementManager();			
			}
			return instance;
        }
		// Assignments are ignored, so the stored instance can't be replaced from outside.
		set {}
    }
	
	/// <summary>
	/// Compares the live stat chosen by requirementType with requirementLevel; any type not listed
	/// below returns false.
	/// </summary>
	private bool PlayerHasAchievedAchievement(Achievement achievement) {
		switch (achievement.requirementType) {
			case RequirementType.NumPlayNowWins:
				return PlayerStats.NumberOfPlayNowWins >= achievement.requirementLevel;
				
			case RequirementType.BeatAILevelEasy:
				return PlayerStats.DifficultyEasyBeaten >= achievement.requirementLevel;
			
			case RequirementType.BeatAILevelNormal:
				return PlayerStats.DifficultyNormalBeaten >= achievement.requirementLevel;
			
			case RequirementType.BeatAILevelHard:
				return PlayerStats.DifficultyHardBeaten >= achievement.requirementLevel;
			
			case RequirementType.WinWithout3Fish:
				return PlayerStats.WinWithout3Fish >= achievement.requirementLevel;
			
			case RequirementType.NumPenguinsDiedOnTurn:
				return PlayerStats.NumberOfPenguinsDiedPerTurn >= achievement.requirementLevel;
			
			case RequirementType.WatchedAIGame:
				return PlayerStats.WatchedAIGame >= achievement.requirementLevel;
			
			case RequirementType.PlaySolo50Points:
				return PlayerStats.SoloGame50Points >= achievement.requirementLevel;
				
			case RequirementType.Win2PlayerTilePercent:
				// The fraction is scaled to a whole percent and truncated: 0.505 becomes 50 and
				// meets a level of 50, while 0.499 becomes 49 and does not.
				return (int)(PlayerStats.HighestPercentageOfTiles2Player*100f) >= achievement.requirementLevel;
			
			case RequirementType.Score4PlayerRange1:
				return PlayerStats.Score4PlayerWinRange1 >= achievement.requirementLevel;
			
			case RequirementType.Score4PlayerRange2:
				return PlayerStats.Score4PlayerWinRange2 >= achievement.requirementLevel;
			
			case RequirementType.Score4PlayerRange3:
				return PlayerStats.Score4PlayerWinRange3 >= achievement.requirementLevel;
		}
		
		return false;
	}
	
	/// <summary>
	/// Reuses one struct variable for every entry, overwriting all fields before each Add, so every
	/// added copy is complete.
	/// </summary>
	private void CreateAllAchievements()
	{
		Achievement achievement;
		
		//Achievement1
		achievement.id = ID.Achievement1;
		// Titles and texts are shown as they stand by the achievements list.
		achievement.title = "Guppy";
		achievement.text = "Win 5 games against 3 computer opponents.";
		achievement.requirementType = RequirementType.NumPlayNowWins;
		achievement.requirementLevel = 5;
		achievement.unlockType = Unlock.Level2;
		allAchievements.Add(achievement);
		
		//Achievement2
		achievement.id = ID.Achievement2;
		achievement.title = "Minnow";
		achievement.text = "Win 10 games against 3 computer opponents.";
		achievement.requirementType = RequirementType.NumPlayNowWins;
		achievement.requirementLevel = 10;
		achievement.unlockType = Unlock.Level3;
		allAchievements.Add(achievement);
		
		//Achievement3
		achievement.id = ID.Achievement3;
		achievement.title = "Sardine";
		achievement.text = "Win 20 games against 3 computer opponents.";
		achievement.requirementType = RequirementType.NumPlayNowWins;
		achievement.requirementLevel = 20;
		achievement.unlockType = Unlock.Level4;
		allAchievements.Add(achievement);
		
		//Achievement4
		achievement.id = ID.Achievement4;
		achievement.title = "Clever";
		achievement.text = "Win a game against 3 EASY computer players.";
		achievement.requirementType = RequirementType.BeatAILevelEasy;
		achievement.requirementLevel = 1;
		achievement.unlockType = Unlock.Level5;
		allAchievements.Add(achievement);
		
		//Achievement5
		achievement.id = ID.Achievement5;
		achievement.title = "Scheming";
		achievement.text = "Win a game against 3 NORMAL computer players.";
		achievement.requirementType = RequirementType.BeatAILevelNormal;
		achievement.requirementLevel = 1;
		achievement.unlockType = Unlock.Level6;
		allAchievements.Add(achievement);
		
		//Achievement6
		achievement.id = ID.Achievement6;
		achievement.title = "Mastermind";
		achievement.text = "Win a game against 3 HARD computer players.";
		achievement.requirementType = RequirementType.BeatAILevelHard;
		achievement.requirementLevel = 1;
		achievement.unlockType = Unlock.Level7;
		allAchievements.Add(achievement);
		
		//Achievement7
		achievement.id = ID.Achievement7;
		achievement.title = "Ninja";
		achievement.text = "Win against 3 computers without any 3 fish tiles.";
		achievement.requirementType = RequirementType.WinWithout3Fish;
		achievement.requirementLevel = 1;
		achievement.unlockType = Unlock.Level8;
		allAchievements.Add(achievement);
		
		//Achievement8
		achievement.id = ID.Achievement8;
		achievement.title = "Hands Off";
		achievement.text = "Watch a 4 player computer game.";
		achievement.requirementType = RequirementType.WatchedAIGame;
		achievement.requirementLevel = 1;
		achievement.unlockType = Unlock.Level9;
		allAchievements.Add(achievement);
		
		//Achievement9
		achievement.id = ID.Achievement9;
		achievement.title = "Orca's BFF";
		achievement.text = "Remove 2 computer penguins in one move.";
		achievement.requirementType = RequirementType.NumPenguinsDiedOnTurn;
		achievement.requirementLevel = 2;
		achievement.unlockType = Unlock.Level10;
		allAchievements.Add(achievement);
		
		//Achievement10
		achievement.id = ID.Achievement10;
		achievement.title = "Plump";
		achievement.text = "Win against 3 computers with 25-35 points.";
		achievement.requirementType = RequirementType.Score4PlayerRange1;
		achievement.requirementLevel = 1;
		achievement.unlockType = Unlock.Level11;
		allAchievements.Add(achievement);
		
		//Achievement11
		achievement.id = ID.Achievement11;
		achievement.title = "Obese";
		achievement.text = "Win against 3 computers with 35-45 points.";
		achievement.requirementType = RequirementType.Score4PlayerRange2;
		achievement.requirementLevel = 1;
		achievement.unlockType = Unlock.Level12;
		allAchievements.Add(achievement);
		
		//Achievement12
		achievement.id = ID.Achievement12;
		achievement.title = "Whalelike";
		achievement.text = "Win against 3 computers with at least 45 points.";
		achievement.requirementType = RequirementType.Score4PlayerRange3;
		achievement.requirementLevel = 1;
		achievement.unlockType = Unlock.Level13;
		allAchievements.Add(achievement);
		
		//Achievement13
		achievement.id = ID.Achievement13;
		achievement.title = "All My Fish!";
		achievement.text = "Earn more than 50% of the tiles against 1 computer.";
		achievement.requirementType = RequirementType.Win2PlayerTilePercent;
		// This level is a percentage compared with the truncated tile share, unlike the other
		// levels, which are counts.
		achievement.requirementLevel = 50;
		achievement.unlockType = Unlock.Level14;
		allAchievements.Add(achievement);
		
		//Achievement14
		achievement.id = ID.Achievement14;
		achievement.title = "Marching Solo";
		achievement.text = "Complete a single player game with 50 points.";
		achievement.requirementType = RequirementType.PlaySolo50Points;
		achievement.requirementLevel = 1;
		achievement.unlockType = Unlock.Level15;
		allAchievements.Add(achievement);
	}
	
	//***** Public Interface *****
	public void RememberPlayerState() {
		// Rebuilt from scratch, so calling this again drops the earlier snapshot.
		rememberedAchievements.Clear();
		for (int i=0; i<allAchievements.Count; i++)
		{
			if (PlayerHasAchievedAchievement(allAchievements[i]))
			{
				rememberedAchievements.Add(allAchievements[i]);
			}
		}
	}
	
	/// <summary>
	/// Appends to the caller's list without clearing it and returns true when the earned count
	/// differs from the snapshot count.
	/// </summary>
	public bool DetermineNewAchievements(ref List<Achievement> unlockedAchievements)
	{
		//This stores current achievements so they can be checked off the list
		List<Achievement> currentAchievements = new List<Achievement>();
		
		// Gathers every achievement earned now, in list order.
		for (int i=0; i<allAchievements.Count; i++)
		{
			if (PlayerHasAchievedAchievement(allAchievements[i]))
			{
				currentAchievements.Add(allAchievements[i]);
			}		
		}
		
		//Return early if nothing new
		if (rememberedAchievements.Count == currentAchievements.Count)
		{
			// Equal counts are read as nothing new, so the caller's list is left untouched.
			return false;
		}
		
		//Report single or multiple unlocks that occurred since last time remembered
		foreach (Achievement achievement in currentAchievements)
		{
			// Example: snapshot holds entries 0 and 3, now 0, 3 and 4 are earned, so only entry 4
			// is appended.
			if (!rememberedAchievements.Contains(achievement))
			{
				unlockedAchievements.Add(achievement);
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Index is a list position from 0 to GetNumberOfAchievements minus 1; anything outside that
	/// range throws from the list indexer.
	/// </summary>
	public bool IsAchievementLocked(int index)
	{
		return !PlayerHasAchievedAchievement(allAchievements[index]);
	}
	
	/// <summary>
	/// Returns a copy of the stored struct, so changing it does not change the list.
	/// </summary>
	public Achievement GetAchievementData(int index)
	{
		return allAchievements[index];
	}
	
	// This will see if an achievement unlocks a "level" or AI type
	public bool IsUnlockAchieved(Unlock whichUnlock) {
		
		// Only the first achievement with this unlock is checked; its earned state decides the
		// result.
		foreach(Achievement achievement in allAchievements) {
			if (achievement.unlockType == whichUnlock) {
				return PlayerHasAchievedAchievement(achievement);
			}
		}
		
		return false;
	}
	
	public Achievement GetAchievementForUnlock(Unlock whichUnlock)
	{
		foreach (Achievement achievement in allAchievements)
		{
			if (achievement.unlockType == whichUnlock)
			{
				return achievement;
			}
		}
		
		// With no match, the first achievement is returned rather than a sentinel, so callers
		// can't tell a miss from a real match by the result alone.
		return allAchievements[0];
	}
	
	/// <summary>
	/// Used as the loop bound when the GUI builds rows by index.
	/// </summary>
	public int GetNumberOfAchievements()
	{
		return allAchievements.Count;
	}
}
