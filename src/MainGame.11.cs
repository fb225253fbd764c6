using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace PathToOblivion
{
	public partial class MainGame : Game
	{
		public void SetupAchievements()
		{
		}

		public void UpdateAchievements()
		{
		}

		public void CheckIfAchievementUnlocked()
		{
		}

		public void UpButtonPressed()
		{
		}

		public void DownButtonPressed()
		{
		}
	}
}
