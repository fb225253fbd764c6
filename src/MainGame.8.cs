using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace PathToOblivion
{
	public partial class MainGame : Game
	{
		public void SetupThumbnails(List<int[,]> levels)
		{
			levelCount = levels.Count;
		}

		public void DrawThumbnails()
		{
		}

		public void DrawLevelSetButtons()
		{
		}

		public void UpdateLevelSetButtonTints()
		{
		}

		public void SwitchLevelSetDifficultyButtons()
		{
		}

		public void UpdateSelectLevelSetButtons()
		{
		}
	}
}
