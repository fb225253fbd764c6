using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace PathToOblivion
{
	public partial class MainGame : Game
	{
		// The current set's thumbnails, one grid per level
		public List<GridCell[,]> thumbnailList = new List<GridCell[,]>();

		// Row by row in the thumbnail cells: the level's number on the left, its thumbnail on the right
		public void SetupThumbnails(List<int[,]> levels)
		{
			// Levels past the 2 x 4 cells would be placed below the thumbnail area.
			levelCount = levels.Count;
			thumbnailList.Clear();
			thumbnailButtonList.Clear();
			thumbnailInvisibleButtonList.Clear();
			// Centres the number button, gap and thumbnail within a cell. On 480 x 800: (216 -
			// 64.8 - 12 - 109.44) / 2 ≈ 14.9 pixels.
			float left = (bufferX - thumbnailButtonWidth - bufferLarger - thumbnailWidth) / 2;
			for (int i = 0; i < levelCount; i++)
			{
				// Level i goes to column i % 2, row i / 2, so levels 1 and 2 share the top row.
				float cellX = thumbnailXStartLocation + (i % thumbnailColumns) * bufferX + left;
				float cellY = thumbnailYStartLocation + (i / thumbnailColumns) * bufferY;
				float thumbnailX = cellX + thumbnailButtonWidth + bufferLarger;
				float thumbnailY = cellY + (bufferY - thumbnailHeight) / 2;
				thumbnailList.Add(CreateThumbnail(levels[i], thumbnailX, thumbnailY));
				thumbnailButtonList.Add(new Button(new Rectangle((int)cellX, (int)(cellY + (bufferY - thumbnailButtonHeight) / 2), (int)thumbnailButtonWidth, (int)thumbnailButtonHeight),
					whiteOutline, (i + 1).ToString(), Color.White));
				// A textureless button over the thumbnail itself. The lock icon is drawn in its
				// rectangle.
				thumbnailInvisibleButtonList.Add(new Button(new Rectangle((int)thumbnailX, (int)thumbnailY, (int)thumbnailWidth, (int)thumbnailHeight), null, "", Color.White));
			}
		}

		public void DrawThumbnails()
		{
			for (int i = 0; i < thumbnailList.Count; i++)
			{
				foreach (GridCell square in thumbnailList[i])
				{
					DrawSquare(square, false);
				}
				// currentPurchaseLockedSet is indexed like the thumbnails, so it needs at least as
				// many entries.
				if (purchased != 1 && currentPurchaseLockedSet[i])
				{
					spriteBatch.Draw(lockIcon, thumbnailInvisibleButtonList[i].DisplayRectangle, Color.White);
				}
			}
		}

		public void DrawLevelSetButtons()
		{
			DrawButton(EasyButton);
			DrawButton(MediumButton);
			DrawButton(HardButton);
			DrawButton(BonusButton);
		}

		public void UpdateLevelSetButtonTints()
		{
			EasyButton.UpdateTint(currentState);
			MediumButton.UpdateTint(currentState);
			HardButton.UpdateTint(currentState);
			BonusButton.UpdateTint(currentState);
		}

		// A locked set names what unlocks it, as a swipe to it does
		public void SwitchLevelSetDifficultyButtons()
		{
			// Only the first pressed button is handled per call.
			if (EasyButton.Pressed())
			{
				SetUpEasyLevels();
			}
			else if (MediumButton.Pressed())
			{
				if (MediumButton.isActive)
				{
					SetUpMediumLevels();
				}
				else
				{
					NotificationMessageBox("Complete 5 easy levels\nto unlock medium levels");
				}
			}
			else if (HardButton.Pressed())
			{
				if (HardButton.isActive)
				{
					SetUpHardLevels();
				}
				else
				{
					NotificationMessageBox("Complete 5 medium levels\nto unlock hard levels");
				}
			}
			else if (BonusButton.Pressed())
			{
				if (BonusButton.isActive)
				{
					SetUpBonusLevels();
				}
				else
				{
					NotificationMessageBox("Complete 5 hard levels\nto unlock bonus levels");
				}
			}
		}

		// 5 cleared levels of a set unlock the next; bonus follows from hard's progress alone
		public void UpdateSelectLevelSetButtons()
		{
			// An unlock is saved once and never taken back. A set that is already unlocked skips
			// the count and the write.
			if (mediumUnlocked != 1 && Cleared(easyLevelData) >= 5)
			{
				mediumUnlocked = 1;
				SaveFileWithByte("MediumUnlocked", 1);
			}
			if (hardUnlocked != 1 && Cleared(mediumLevelData) >= 5)
			{
				hardUnlocked = 1;
				SaveFileWithByte("HardUnlocked", 1);
			}
			EasyButton.isActive = true;
			MediumButton.isActive = mediumUnlocked == 1;
			HardButton.isActive = hardUnlocked == 1;
			// Bonus is not saved. It is worked out again from hard's progress on every call.
			BonusButton.isActive = Cleared(hardLevelData) >= 5;
		}
	}
}
