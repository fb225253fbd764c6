using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace PathToOblivion
{
	public partial class MainGame : Game
	{
		// Each achievement's condition, in the order of achievementsList
		List<Func<bool>> achievementConditions = new List<Func<bool>>();
		// Met at start or already popped up in this run
		bool[] achievementShown;

		public void SetupAchievements()
		{
			// Each condition is a lambda, so it reads the level data afresh every time
			// UpdateAchievements runs.
			AddAchievement("First Steps", "Clear an easy level", 5, () => Cleared(easyLevelData) >= 1);
			AddAchievement("Warming Up", "Clear 5 easy levels", 10, () => Cleared(easyLevelData) >= 5);
			// "All" means exactly 8 cleared entries in that set's data.
			AddAchievement("Easy Going", "Clear all easy levels", 15, () => Cleared(easyLevelData) == 8);
			AddAchievement("Step Up", "Clear a medium level", 10, () => Cleared(mediumLevelData) >= 1);
			AddAchievement("Getting There", "Clear 5 medium levels", 15, () => Cleared(mediumLevelData) >= 5);
			AddAchievement("Middle Ground", "Clear all medium levels", 20, () => Cleared(mediumLevelData) == 8);
			AddAchievement("Hard Start", "Clear a hard level", 15, () => Cleared(hardLevelData) >= 1);
			AddAchievement("Hard Worker", "Clear 5 hard levels", 20, () => Cleared(hardLevelData) >= 5);
			AddAchievement("Hardened", "Clear all hard levels", 25, () => Cleared(hardLevelData) == 8);
			AddAchievement("Bonus Round", "Clear a bonus level", 20, () => Cleared(bonusLevelData) >= 1);
			AddAchievement("Bonus Master", "Clear all bonus levels", 30, () => Cleared(bonusLevelData) == 8);
			AddAchievement("Oblivion", "Clear all 32 levels", 40, () => allComplete == 1);
			AddAchievement("On The Clock", "Time trial score of 5", 10, () => BestTimeTrialScore() >= 5);
			AddAchievement("Speed Runner", "Time trial score of 15", 25, () => BestTimeTrialScore() >= 15);
			AddAchievement("Wanderer", "Random score of 100", 10, () => randomLevelTotalScore >= 100);
			AddAchievement("Pathfinder", "Random score of 1000", 25, () => randomLevelTotalScore >= 1000);

			// Those met at start do not pop up again
			UpdateAchievements();
			// This is built after the first UpdateAchievements, so it starts from current met
			// flags and shares indices with achievementsList.
			achievementShown = new bool[achievementsList.Count];
			for (int i = 0; i < achievementsList.Count; i++)
			{
				achievementShown[i] = achievementsList[i].conditionMet;
			}
		}

		void AddAchievement(string name, string description, int points, Func<bool> condition)
		{
			achievementsList.Add(new Achievement(name, description, points));
			achievementConditions.Add(condition);
		}

		// The levels of a set saved as cleared
		int Cleared(byte[] levelData)
		{
			return levelData.Count(level => level == 1);
		}

		int BestTimeTrialScore()
		{
			// timeTrialData must not be empty, because Max throws InvalidOperationException on an
			// empty array.
			return timeTrialData.Max();
		}

		public void UpdateAchievements()
		{
			achievementPoints = 0;
			int metCount = 0;
			for (int i = 0; i < achievementsList.Count; i++)
			{
				achievementsList[i].conditionMet = achievementConditions[i]();
				if (achievementsList[i].conditionMet)
				{
					achievementPoints += achievementsList[i].points;
					metCount++;
				}
			}

			// Full completion outranks points. All sixteen together give 295 points, so Legend can
			// be reached without every achievement.
			if (metCount == achievementsList.Count)
			{
				rank = "Legend (100%)";
			}
			else if (achievementPoints >= 250)
			{
				rank = "Legend";
			}
			else if (achievementPoints >= 190)
			{
				rank = "Master";
			}
			else if (achievementPoints >= 135)
			{
				rank = "Expert";
			}
			else if (achievementPoints >= 75)
			{
				rank = "Voyager";
			}
			else if (achievementPoints >= 30)
			{
				rank = "Explorer";
			}
			else if (achievementPoints > 0)
			{
				rank = "Student";
			}
			else
			{
				rank = "Beginner";
			}
		}

		// Pops up one achievement newly met in this run
		public void CheckIfAchievementUnlocked()
		{
			// Only the first newly met achievement is shown per call. The rest wait for later
			// calls.
			for (int i = 0; i < achievementsList.Count; i++)
			{
				if (achievementsList[i].conditionMet && !achievementShown[i])
				{
					achievementShown[i] = true;
					achievementToShow = achievementsList[i];
					achievementTimeCount = achievementTimeShown;
					return;
				}
			}
		}

		public void UpButtonPressed()
		{
			if (startDrawAchievementsFrom > 0)
			{
				tileSteppedOn.Play();
				// Pages move a full screen of achievements at a time.
				startDrawAchievementsFrom -= numberOfAchievementsOnScreen;
			}
		}

		public void DownButtonPressed()
		{
			// Down moves only while at least one achievement lies past the current page.
			if (startDrawAchievementsFrom + numberOfAchievementsOnScreen < achievementsList.Count)
			{
				tileSteppedOn.Play();
				startDrawAchievementsFrom += numberOfAchievementsOnScreen;
			}
		}
	}
}
