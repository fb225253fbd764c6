/*
 * Renders every frame of the game's screens and holds the move, stuck-check and undo logic for
 * puzzle grids. Draw opens one sprite batch, paints the background and shading bars, switches on
 * gameState for the content of each screen, then adds the drop-down menu, message box and
 * achievement popup in that order so each later one covers the earlier. ReduceGridSteps records
 * each move in PositionHistory and TeleportHistory, and UndoHelperNew and TeleportHelper pop those
 * lists to put steps back on the grid. CheckIfStuck reads the tiles around playerpos, and
 * DrawDependentOnPlayerStuck shows its result. The SetUp*Levels methods pick the level set, its
 * thumbnails and its purchase-lock data.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using Android.Content.Res;
using Android.Views;
using Android.Content;
using Plugin.InAppBilling;
using Android;
using Android.Runtime;
using Plugin.InAppBilling.Abstractions;
using Android.OS;

namespace PathToOblivion
{
	public partial class MainGame : Game
	{
		//Draw method, this happens 60 times a second if user's phone supports it.
		protected override void Draw(GameTime gameTime)
		{
			// Rebuilt every frame from backgroundColorByte, so a settings change shows on the next
			// frame; all three channels are equal, so a byte of 40 gives the gray (40,40,40).
			backgroundColor = new Color ((int)backgroundColorByte, (int)backgroundColorByte, (int)backgroundColorByte, 255);
			shadingColor = Color.Black;

			GraphicsDevice.Clear(Color.White);
			// The only Begin for this frame, paired with the End below; draw order inside the
			// batch is the layering order, so anything drawn later appears on top.
			spriteBatch.Begin();
			DrawRectangle (new Rectangle (0, 0, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height), backgroundColor);
			DrawRectangle (titleShadingRectangle, shadingColor);

			if ((gameState == GameState.GameLevel) || (gameState == GameState.TimeTrialLevel))
			{
				DrawRectangle (bottomShadingRectangle, shadingColor);
			}

			// Settings draws its own back arrow in this header slot further down, so it is left
			// out here along with the two main menus.
			if ((gameState != GameState.MasterMenu) && (gameState != GameState.Settings) && (gameState != GameState.MainMenu))
			{
				DrawHeaderRightImage (menuButtonTexture, OpenMenuButton.ButtonTint);
			}

			switch (gameState)
			{
			case GameState.MainMenu:
				DrawHeader ("Path To Oblivion", Color.White);
				foreach (GridCell square in idleAnimationGrid) 
				{
					DrawSquare (square, false);
				}
					
				// A first-time player gets only the tap prompt and none of the menu buttons.
				if (firstTimePlaying == false)
				{
					DrawButton (SelectLevelButton, headerFont);
					DrawButton (TimeTrialButton, headerFont);
					DrawButton (SettingsButton, headerFont);
					DrawButton (AchievementsButton, headerFont);
				}
				else
				{
					DrawStringHorizontalCentered (headerFont, "< Tap to begin >", .03f, .87f, glowColor);
				}

				break;

			case GameState.PurchaseScreen:
				DrawHeader ("Unlock Content");

				// Only a stored value of 1 counts as unlocked; any other value shows the purchase
				// offer.
				if (purchased != 1)
				{
					DrawStringHorizontalCentered (font, PurchaseText2, .24f, .17f, easyColor);

					DrawButton (PurchaseButton);
					DrawButton (RestoreButton);

					DrawStringFullScreenHorizontally (font, PurchaseText3, .8f, Color.White);
					DrawStringFullScreenHorizontally (font, PurchaseText4, .84f, Color.LightBlue);
				}
				else
				{					
					DrawStringHorizontalCentered (headerFont, PurchasedText, .08f, .28f, easyColor);
					DrawStringHorizontalCentered (font, PurchasedText2, .08f, .6f, Color.White);
					spriteBatch.Draw (player, CreateButtonSquareCentered (.5f, .5f, .12f), Color.White);

					DrawButton (BackButton);
				}
				break;
			case GameState.Settings:
				DrawButton (SoundOnButton);
				DrawButton (SoundOffButton);
				DrawButton (FaceOnButton);
				DrawButton (FaceOffButton);
				DrawButton (RestoreDefaultSettingsButton);
				DrawButton (MusicToggleFullBar);
				DrawButton (MusicToggleCurrentVolume);
				DrawButtonString (MusicToggleFullBar);
				DrawButton (BackgroundToggleFullBar);
				DrawButton (BackgroundToggleCurrentVolume);
				DrawHeader ("Settings");
				DrawHeaderRightImage (arrowBack, CloseSettingsButton.ButtonTint);
				// Declared inside the switch's shared scope, so the Achievements case below
				// reassigns this same variable without declaring it again.
				float scale = .04f;
				DrawStringHorizontalCentered (headerFont, "Background", scale, row1height - settingsTextToButtonSpace, Color.White);
				DrawStringHorizontalCentered (headerFont, "Music Volume", scale, row2height - settingsTextToButtonSpace, Color.White);
				DrawStringHorizontalCentered (headerFont, "Sound Effects", scale, row3height - settingsTextToButtonSpace + .01f, Color.White);

				// The preview shows the face texture only while faceOn is set, otherwise the plain
				// circle used on the grid.
				Texture2D settingsFaceTexture = blueCircle;
				if (faceOn == true)
				{
					settingsFaceTexture = player;
				}
				spriteBatch.Draw(settingsFaceTexture, CreateButtonSquareCentered(.5f, row4height - settingsTextToButtonSpace + .02f, settingsTextToButtonSpace), Color.White);
				break;

			case GameState.TimeTrialSelect:
				DrawButton (NoTimeButton);
				DrawButton (TimeButton);

				DrawButton (PlusLevelSizeButton);
				DrawButton (MinusLevelSizeButton);

				if (timeOn == true)
				{
					DrawButton(PlusTimeButton);
					DrawButton(MinusTimeButton);
					DrawStringHorizontalCentered (headerFont, TimeString, scaleLevelSizeString, TimeTrialSelectText1Pos, Color.White);
				}
				DrawButton (StartTimeTrialButton);

				// The rectangle is recomputed every frame from the start button's current
				// position: a square with the button's height as its side, placed directly to its
				// right.
				if ((purchased != 1) && (TimeTrialLevelSize >= 6))
				{
					//This makes it so you can click on the right by the start button and it'll ask for purchase
					rightOfStartButton = new Rectangle (StartTimeTrialButton.DisplayRectangle.X + StartTimeTrialButton.DisplayRectangle.Width, StartTimeTrialButton.DisplayRectangle.Y,
						StartTimeTrialButton.DisplayRectangle.Height, StartTimeTrialButton.DisplayRectangle.Height);
					spriteBatch.Draw (lockIcon, rightOfStartButton, Color.White);
				}

				if (timeOn == true)
				{
					DrawHeader ("Time Trial", hardColor);
				}
				else
				{
					DrawHeader ("Random Level", mediumColor);
				}
				DrawStringHorizontalCentered (headerFont, LevelSizeString, scaleLevelSizeString, TimeTrialSelectText2Pos, Color.White);
				DrawStringHorizontalCentered (headerFont, BestScoreString, scaleLevelSizeString, TimeTrialSelectText3Pos, easyColor);
				foreach (GridCell square in randomTimeTrialThumbnailGrid) 
				{
					DrawSquare (square, false);
				}
				break;

			case GameState.TimeTrialCompleted:
				// Fireworks play only when NewHighScoreString holds text, i.e. a new best was set
				// this trial.
				if (NewHighScoreString != "")
				{
					fireworks1.Draw (spriteBatch);
					fireworks2.Draw (spriteBatch);
					fireworks3.Draw (spriteBatch);
				}
				DrawHeader ("Time's Up!", Color.White);
				DrawStringHorizontalCentered (headerFont, "Levels Completed: " + TimeTrialLevelsCompleted, .05f, .40f, mediumColor);
				DrawStringHorizontalCentered (headerFont, NewHighScoreString, .06f, .52f, easyColor);
				DrawStringHorizontalCentered (headerFont, "< Tap for a new time trial >", .03f, .7f, glowColor);
				DrawStringHorizontalCentered (headerFont, "( Or access menu at top right )", .03f, .8f, Color.White);
				break;

			case GameState.RandomLevelCompleted:
				fireworks1.Draw (spriteBatch);
				fireworks2.Draw (spriteBatch);
				DrawHeader ("Level Completed!", Color.White);
				DrawStringHorizontalCentered (headerFont, "Score Saved: +" + totalStepsInLevel, .05f, .40f, mediumColor);
				DrawStringHorizontalCentered (headerFont, "Total Score: " + randomLevelTotalScore, .05f, .5f, easyColor);
				DrawStringHorizontalCentered (headerFont, "< Tap for a new level >", .03f, .7f, glowColor);
				DrawStringHorizontalCentered (headerFont, "( Or access menu at top right )", .03f, .8f, Color.White);
				break;

			case GameState.Credits:
				DrawHeader (CreditsHeader);
				DrawStringHorizontalCentered (font, CreditsText, .14f, .35f, Color.White);
				DrawStringHorizontalCentered (font, CreditsText2, .05f, .6f, Color.LightGoldenrodYellow);
				break;

			case GameState.Achievements:
				DrawHeader ("Achievements");
				DrawAchievements (startDrawAchievementsFrom);

				if (startDrawAchievementsFrom > 0) 
				{
					DrawButton (UpButton, glowColor);
				}
				if (startDrawAchievementsFrom + numberOfAchievementsOnScreen < achievementsList.Count) 
				{
					DrawButton (DownButton, glowColor);
				}

				//Drawing rank text
				scale = .045f;
				Color rankColor = Color.White;
				// Maps the rank name to a difficulty colour; a rank matching none of these cases
				// stays white.
				switch (rank)
				{
				case "Beginner":
					rankColor = easyColor;
					break;
				case "Student":
					rankColor = easyColor;
					break;
				case "Explorer":
					rankColor = mediumColor;
					break;
				case "Voyager":
					rankColor = mediumColor;
					break;
				case "Expert":
					rankColor = hardColor;
					break;
				case "Master":
					rankColor = bonusColor;
					break;
				case "Legend":
					rankColor = bonusColor;
					break;
				case "Legend (100%)":
					rankColor = glowColor;
					break;
				}
				// Heights are fractions of the screen: the rank sits just below the header shading
				// and the points line one text scale lower.
				DrawStringLeftAligned (headerFont, "Rank: " + rank, scale, titleShadingHeight + .01f, rankColor);
				DrawStringLeftAligned (headerFont, "Achievement Points: " + achievementPoints, scale, titleShadingHeight + scale + .01f, Color.White);

				break;

			case GameState.CongratsScreen:
				fireworks1.Draw (spriteBatch);
				// The number of fireworks grows with the set: one for Easy, two for Medium, three
				// for Hard and Bonus.
				if (levelSet != LevelSet.Easy)
				{
					fireworks2.Draw (spriteBatch);
					if (levelSet != LevelSet.Medium)
					{
						fireworks3.Draw (spriteBatch);
					}
				}
				DrawHeader ("Congratulations!");
				SetLevelTextColor ();
				// Shows levelNumber minus one, so with levelNumber 5 the text reads "Level 4
				// Completed".
				DrawStringHorizontalCentered (font, levelSetText + " Level " + (levelNumber - 1) + " Completed", .045f, .35f, levelSetTextColor);
				// The prompt is hidden only in the Bonus set once levelListTracker has reached
				// levelCount, the one case with no next level to tap into.
				if ((levelListTracker < levelCount) || (levelSet != LevelSet.Bonus))
				{
					DrawStringHorizontalCentered (headerFont, "< Tap for next level >", .03f, .7f, glowColor);
					DrawStringHorizontalCentered (headerFont, "( Or access menu at top right )", .03f, .8f, Color.White);
				}
				spriteBatch.Draw (player, CreateButtonSquareCentered (.5f, .525f, .1f), Color.White);

				//Checks if all 32 main levels are completed.
				int levelsCompleted = 0;
				// Runs on every frame of this screen; a level entry counts as completed only when
				// its byte equals 1, summed over all four sets.
				foreach (byte levelState in easyLevelData)
				{
					if (levelState == 1)
					{
						levelsCompleted++;
					}
				}
				foreach (byte levelState in mediumLevelData)
				{
					if (levelState == 1)
					{
						levelsCompleted++;
					}
				}
				foreach (byte levelState in hardLevelData)
				{
					if (levelState == 1)
					{
						levelsCompleted++;
					}
				}
				foreach (byte levelState in bonusLevelData)
				{
					if (levelState == 1)
					{
						levelsCompleted++;
					}
				}
				// allComplete is set and saved in the same frame, so later frames of this screen
				// don't open the message box again.
				if ((levelsCompleted == 32) && (allComplete != 1))
				{
					NotificationMessageBox("Very impressive!\nCongratulations on clearing the main levels.");
					allComplete = 1;
					SaveFileWithByte ("AllComplete", 1);
				}
				break;

			case GameState.SelectLevelScreen:
				DrawThumbnails();
				DrawLevelSetButtons ();
				foreach (Button thumbnailButton in thumbnailButtonList) 
				{
					DrawButton (thumbnailButton);
				}
				// Header text and colour follow the selected set; an unmatched set leaves the
				// screen without a header.
				if (levelSet == LevelSet.Easy)
				{
					DrawHeader (EasySetText, easyColor);
				}
				else if (levelSet == LevelSet.Medium)
				{
					DrawHeader (MediumSetText, mediumColor);
				}
				else if (levelSet == LevelSet.Hard)
				{
					DrawHeader (HardSetText, hardColor);
				}
				else if (levelSet == LevelSet.Bonus)
				{
					DrawHeader (BonusSetText, bonusColor);
				}
				break;

			// Time trials and random levels share this state; timeOn decides which header is
			// drawn.
			case GameState.TimeTrialLevel:
				foreach (GridCell square in grid) 
				{
					DrawSquare (square, true);
				}

				//Shared between time trial and random trial
				if (timeOn == true)
				{
					DrawHeader ("Completed: " + TimeTrialLevelsCompleted);
					// remainingTime is in milliseconds, so the header switches to hardColor at
					// 10000 ms or less.
					Color timeTrialHeaderColor = mediumColor;

					//Changes header color to red if 10 seconds or below.
					if ((remainingTime / 1000f) <= 10)
					{
						timeTrialHeaderColor = hardColor;
					}

					//Makes seconds display as 09 instead of 9.
					string zeroIfSingleDigitString = "";
					if (Math.Ceiling(remainingTime / 1000f) % 60 < 10)
					{
						zeroIfSingleDigitString = "0";
					}
					// Minutes come from whole seconds rounded up and integer-divided by 60; for
					// 65300 ms, 65.3 rounds up to 66, giving 1 and 6, shown as "1:06".
					DrawStringHorizontalCentered (headerFont, ((int)(Math.Ceiling(remainingTime / 1000f)) / 60) + ":" + zeroIfSingleDigitString + Math.Ceiling(remainingTime / 1000f) % 60, .1f,
						titleShadingHeight, timeTrialHeaderColor);
				}
				else
				{
					// Without a timer the header shows the grid size instead, e.g. "Random Level -
					// 6x6".
					DrawHeader ("Random Level - " + TimeTrialLevelSize + "x" + TimeTrialLevelSize);
				}

				DrawDependentOnPlayerStuck ();
				
				break;

			case GameState.GameLevel:
				foreach (GridCell square in grid) 
				{
					DrawSquare (square, true);
				}

				//Draws Instructions Box
				if (instructionsString != "")
				{
					// The box appears only when InstructionsSetup left a non-empty string for the
					// current step.
					spriteBatch.Draw (instructionsBoxTexture, instructionsBoxRectangle, Color.White);
					DrawStringInButton (spriteBatch, font, instructionsString, instructionsBoxRectangle, Color.Black, .75f);	
				}

				//Drawing headers for each level
				if (levelSet == LevelSet.Easy)
				{
					DrawHeader ("Easy - " + levelNumber, easyColor);

					//Red border when on level 1
					if ((levelListTracker == 0) && (remainingStepsInLevel == totalStepsInLevel) && (redBorderIsActive == true))
					{
						// The border marks grid cell [3,2] only on the first Easy level, before
						// any step has been taken, and while redBorderIsActive is set.
						spriteBatch.Draw(redBorder, grid [3, 2].DisplayRectangle, Color.White);
					}
				}
				else if (levelSet == LevelSet.Medium)
				{
					// Flavour text appears only on this tracker index; it is right-aligned by
					// subtracting its scaled measured width and the buffer from the screen width,
					// and placed just below the header.
					if (levelListTracker == 7)
					{
						spriteBatch.DrawString (font, AliText, new Vector2 (GraphicsDevice.Viewport.Width -
							font.MeasureString (AliText).X * scaleFlavourText - buffer, titleShadingHeight * GraphicsDevice.Viewport.Height + buffer),
							Color.White, 0, Vector2.Zero, scaleFlavourText, SpriteEffects.None, 0f);
					}
					DrawHeader ("Medium - " + levelNumber, mediumColor);
				}
				else if (levelSet == LevelSet.Hard)
				{
					if (levelListTracker == 6)
					{
						spriteBatch.DrawString (font, AndusText, new Vector2 (GraphicsDevice.Viewport.Width -
							font.MeasureString (AndusText).X * scaleFlavourText - buffer, titleShadingHeight * GraphicsDevice.Viewport.Height + buffer),
							Color.White, 0, Vector2.Zero, scaleFlavourText, SpriteEffects.None, 0f);
					}
					DrawHeader ("Hard - " + levelNumber, hardColor);
				}
				else if (levelSet == LevelSet.Bonus)
				{
					DrawHeader ("Bonus - " + levelNumber, bonusColor);
				}

				DrawDependentOnPlayerStuck ();

				// A cleared marker of "*" adds the achievements icon to the left of the header.
				if (levelCleared == "*")
				{
					DrawHeaderLeftImage(achievementsIcon);
				}
				break;
			}

			//Drawn outside GameState switch so I don't have to repeat code for each GameState I want the buttons in.
			//Drawing the drop down menu after everything else.
			if (menuIsOpen == true)
			{
				// Panel sits directly under the menu button; its height is four button slots, one
				// for each of the four buttons drawn below.
				DrawRectangle (new Rectangle((int)(GraphicsDevice.Viewport.Width - dropDownButtonWidth), OpenMenuButton.DisplayRectangle.Bottom, 
					(int)dropDownButtonWidth, (int)(screenHeightForEachMenuButton * 4)), backgroundColor);
				// Stored in a field because the message box block below reuses it.
				rectangleExcludingHeader = new Rectangle (0, (int)(GraphicsDevice.Viewport.Height * titleShadingHeight), GraphicsDevice.Viewport.Width,
					(int)(GraphicsDevice.Viewport.Height * (1 - titleShadingHeight)));
				// In a timed level the area below the header is painted over with the background
				// first, then darkened by the black fill below.
				if ((gameState == GameState.TimeTrialLevel) && (timeOn) == true)
				{
					DrawRectangle (rectangleExcludingHeader, backgroundColor);
				}

				spriteBatch.Draw (pureWhiteTexture, rectangleExcludingHeader, Color.Black);
				DrawButton (SettingsButton, headerFont);
				DrawButton (SelectLevelButton, headerFont);
				DrawButton (TimeTrialButton, headerFont);
				DrawButton (AchievementsButton, headerFont);
			}

			//Also drawn after everything else, so it's on top.
			if (msgBoxOpen == true)
			{
				if ((gameState == GameState.TimeTrialLevel) && (timeOn) == true)
				{
					DrawRectangle (rectangleExcludingHeader, backgroundColor);
				}

				//Draws Greyish Translucent overlay behind Message Box. Actually looks almost perfectly weighted between greyish and translucent.
				spriteBatch.Draw (pureWhiteTexture, new Rectangle(0, 0, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height), new Color(60,60,60));
				// Box and text are drawn over the full-screen tint, so they stay readable above
				// everything drawn earlier.
				spriteBatch.Draw (instructionsBoxTexture, msgBoxRectangle, Color.White);
				DrawStringInButton (spriteBatch, font, msgBoxText, msgBoxTextRectangle, Color.Black, .75f);
				// Notification boxes get a single OK button; other boxes get Yes and Cancel.
				if (notificationOnly == true)
				{
					DrawButton (OKButton, Color.Gray);
				}
				else
				{
					DrawButton (YesButton, Color.Gray);
					DrawButton (CancelButton, Color.Gray);
				}
			}
			// Drawn last, so an unlocked achievement appears above menus and message boxes.
			if (achievementToShow != null)
			{
				DrawAchievement (achievementToShow, achievementUnlockedRectangle);
				DrawRectangle (achievementUnlockedTextRectangle, backgroundColor);
				spriteBatch.Draw (horizontalOutline, achievementUnlockedTextRectangle, Color.White);
				DrawStringInButton(spriteBatch, font, "Achievement Unlocked:", achievementUnlockedTextRectangle, Color.White, .75f);
			}
			spriteBatch.End();

			// Called after End so the base class draws outside this frame's sprite batch.
			base.Draw(gameTime);
		} 

		/// <summary>
		/// Each value is set before its matching Update call, so those calls see the restored
		/// value.
		/// </summary>
		public void RestoreDefaultSettings()
		{
			MediaPlayer.Volume = defaultMusicVolume;
			UpdateMusicToggleCurrentVolume ();
			backgroundColorByte = defaultBackgroundColorByte;
			UpdateBackgroundToggleCurrentVolume ();
			SoundOn ();
			FaceOn ();
		}

		/// <summary>
		/// Every set-up method works the same way: store the set, build its thumbnails, then point
		/// currentPurchaseLockedSet at that set's lock data.
		/// </summary>
		public void SetUpEasyLevels()
		{
			levelSet = LevelSet.Easy;
			SetupThumbnails (easyLevels);
			currentPurchaseLockedSet = easyPurchaseLocked;
		}

		/// <summary>
		/// Same pattern for the Medium set.
		/// </summary>
		public void SetUpMediumLevels()
		{
			levelSet = LevelSet.Medium;
			SetupThumbnails (mediumLevels);
			currentPurchaseLockedSet = mediumPurchaseLocked;
		}

		/// <summary>
		/// Same pattern for the Hard set.
		/// </summary>
		public void SetUpHardLevels()
		{
			levelSet = LevelSet.Hard;
			SetupThumbnails (hardLevels);
			currentPurchaseLockedSet = hardPurchaseLocked;
		}

		/// <summary>
		/// Same pattern for the Bonus set.
		/// </summary>
		public void SetUpBonusLevels()
		{
			levelSet = LevelSet.Bonus;
			SetupThumbnails (bonusLevels);
			currentPurchaseLockedSet = bonusPurchaseLocked;
		}

		/// <summary>
		/// Picks tutorial text from the set, the level index and how many steps have been taken
		/// (totalStepsInLevel minus remainingStepsInLevel); any other case leaves the string empty,
		/// so Draw shows no box.
		/// </summary>
		public void InstructionsSetup()
		{
			instructionsString = "";
			int instructionsNumberOfLines = 0;
			if (levelSet == LevelSet.Easy)
			{
				// The first Easy level has one message for each of the first three steps; from the
				// fourth step on the string stays empty.
				if (levelListTracker == 0) {
					if (remainingStepsInLevel == totalStepsInLevel)
					{
						instructionsString = Easy1Text1;
					}
					else if (remainingStepsInLevel == totalStepsInLevel - 1)
					{
						instructionsString = Easy1Text2;
					}
					else if (remainingStepsInLevel == totalStepsInLevel - 2)
					{
						instructionsString = Easy1Text3;
					}
					// The line count stays 2 even after the messages run out; the box is then
					// built but not drawn, because the string is empty.
					instructionsNumberOfLines = 2;
				} else if (levelListTracker == 1) {
					if (remainingStepsInLevel == totalStepsInLevel)
					{
						instructionsString = Easy2Text1;
					}
					instructionsNumberOfLines = 1;
				//Level 5
				} else if (levelListTracker == 4) {
					if (remainingStepsInLevel == totalStepsInLevel)
					{
						instructionsString = Easy5Text1;
						instructionsNumberOfLines = 1;
					}
				}
			}
			else if (levelSet == LevelSet.Bonus)
			{
				if (levelListTracker == 0)
				{
					// Matches both the untouched state and the state after one step, so the Bonus
					// hint lasts through the first move.
					if (remainingStepsInLevel >= totalStepsInLevel - 1)
					{
						instructionsString = Bonus1Text1;
						instructionsNumberOfLines = 1;
					}
				}
			}

			// The box is rebuilt on every call so its size matches the current text and line
			// count.
			instructionsBoxRectangle = CreateInstructionsBox (instructionsString, .5f, instructionsNumberOfLines);
		}

		/// <summary>
		/// A stuck player gets yellow Reset and Undo buttons and, with the face on, the sad face;
		/// the sprite is drawn over the grid cell at playerpos.
		/// </summary>
		public void DrawDependentOnPlayerStuck()
		{
			if (playerIsStuck == false)
			{
				DrawButton (ResetLevelButton);
				DrawButton (UndoButton);
				if (faceOn == true)
				{
					spriteBatch.Draw (player, grid [(int)playerpos.X, (int)playerpos.Y].DisplayRectangle, Color.White);
				}
				else
				{
					spriteBatch.Draw (blueCircle, grid [(int)playerpos.X, (int)playerpos.Y].DisplayRectangle, Color.White);
				}
			}
			else
			{
				DrawButton (ResetLevelButton, Color.Yellow);
				DrawButton (UndoButton, Color.Yellow);
				if (faceOn == true)
				{
					spriteBatch.Draw (playerSadFace, grid [(int)playerpos.X, (int)playerpos.Y].DisplayRectangle, Color.White);
				}
				else
				{
					spriteBatch.Draw (blueCircle, grid [(int)playerpos.X, (int)playerpos.Y].DisplayRectangle, Color.White);
				}
			}
		}
	
		/// <summary>
		/// The player is free if any in-bounds neighbour to the left, above, right or below still
		/// has steps. For example, at (0,0) with only (1,0) holding steps, the third check clears
		/// the flag.
		/// </summary>
		public void CheckIfStuck()
		{
			if (remainingStepsInLevel > 0)
			{
				int xpos = (int)playerpos.X;
				int ypos = (int)playerpos.Y;
				if ((xpos > 0) && (grid[xpos - 1, ypos].steps > 0))
				{
					playerIsStuck = false;
				}
				else if ((ypos > 0) && (grid[xpos, ypos - 1].steps > 0))
				{
					playerIsStuck = false;
				}
				else if ((xpos < (tileRows - 1)) && (grid[xpos + 1, ypos].steps > 0))
				{
					playerIsStuck = false;
				}
				else if ((ypos < (tileColumns - 1)) && (grid[xpos, ypos + 1].steps > 0))
				{
					playerIsStuck = false;
				}
				else
				{
					playerIsStuck = true;
				}
			}
			else
			{
				// With no steps left the stuck flag is cleared, so the stuck look isn't shown.
				playerIsStuck = false;
			}
		}

		/// <summary>
		/// The old position is pushed before the player moves; on a tile with steps,
		/// TeleportHistory gets an entry for each PositionHistory entry, which undo relies on.
		/// </summary>
		public void ReduceGridSteps(int xpos, int ypos)
		{		
			PositionHistory.Add (playerpos);
			playerpos = new Vector2 (xpos, ypos);
			if (grid [xpos, ypos].steps > 0)
			{					
				//Teleporter Tile, takes steps of all tiles with value equal to tile it steps on. And itself.
				if (grid[xpos, ypos].steps > 9)
				{
					int teleportTileValue = grid [xpos, ypos].steps;

					//Adds step to teleport step to history so it's consistent with steps.
					TeleportHistory.Add (grid[xpos, ypos].steps);
					remainingStepsInLevel -= grid [xpos, ypos].steps;
					grid [xpos, ypos].steps = 0;
					for (int xIterator = 0; xIterator < tileRows; xIterator++)
					{
						for (int yIterator = 0; yIterator < tileColumns; yIterator++)
						{
							// The scan runs in order by x, then y, so with several matches the
							// player ends on the last matching cell.
							if (grid [xIterator, yIterator].steps == teleportTileValue)
							{
								
								//Adds position to history. Not used for undo, but used for resetting the level. 
								PositionHistory.Add (playerpos);
								TeleportHistory.Add (grid [xIterator, yIterator].steps);
								playerpos = new Vector2 (xIterator, yIterator);
								remainingStepsInLevel -= grid [xIterator, yIterator].steps;
								grid [xIterator, yIterator].steps = 0;
							}
						}
					}
				}
				else
				{
					// A 0 entry marks an ordinary one-step move, which tells undo to restore a
					// single step.
					TeleportHistory.Add (0);
					grid [xpos, ypos].steps--;
					remainingStepsInLevel--;
				}
				if (soundOn == true) 
				{
					// The float cast keeps the division fractional; pitch rises as the level
					// empties, e.g. 15 of 20 steps left gives a pitch of 0.25.
					tileSteppedOn.Play (1, 1 - ((float)remainingStepsInLevel / totalStepsInLevel), 0);
				}
			}
		}

		/// <summary>
		/// Relies on TeleportHistory having an entry whenever PositionHistory does, since the last
		/// TeleportHistory entry is read without a count check.
		/// </summary>
		public void UndoHelperNew()
		{
			//Gets steps off of step history counter.
			if (PositionHistory.Count > 0)
			{
				// Ordinary moves record 0, so this branch gives one step back to the current tile
				// and returns the player to the previous position.
				if (TeleportHistory [TeleportHistory.Count - 1] < 9) {
					LastPosition = PositionHistory [PositionHistory.Count - 1];
					grid [(int)playerpos.X, (int)playerpos.Y].steps++;
					remainingStepsInLevel++;
					PositionHistory.RemoveAt (PositionHistory.Count - 1);
					TeleportHistory.RemoveAt (TeleportHistory.Count - 1);
					playerpos = LastPosition;
				} else {
					// In the two-tile teleport example, the first call restores 12 on the tile the
					// player landed on and moves back to the first 12; the second restores that
					// tile and returns the player to where they started.
					TeleportHelper (); //Extra element should be doubled teleport because undo tile is still down.
					TeleportHelper ();
				}		
			}
		}

		/// <summary>
		/// Pops one history pair: the current tile gets its recorded value back, the same amount is
		/// added to the remaining steps, and the player returns to the recorded position.
		/// </summary>
		public void TeleportHelper()
		{
			LastPosition = PositionHistory [PositionHistory.Count - 1];
			grid [(int)playerpos.X, (int)playerpos.Y].steps = TeleportHistory [TeleportHistory.Count - 1];
			remainingStepsInLevel += TeleportHistory [TeleportHistory.Count - 1];
			PositionHistory.RemoveAt (PositionHistory.Count - 1);
			TeleportHistory.RemoveAt (TeleportHistory.Count - 1);
			playerpos = LastPosition;
		}

		public void SetPreviousMenuButtonForLevel()
		{
			// During a level the button sits at the standard first-button slot, inset by buffer
			// from the left edge.
			PreviousMenuButton.DisplayRectangle = new Rectangle((int)buffer, screenTopToFirstButton, (int)buttonWidth, (int)buttonHeight);
		}

		public void SetPreviousMenuButtonForMenus()
		{
			// Outside levels the button takes a rectangle built from screen fractions by
			// CreateButtonRectangle.
			PreviousMenuButton.DisplayRectangle = CreateButtonRectangle(.04f, .06f, .17f);
		}
	}
}
