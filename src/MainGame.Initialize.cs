using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PathToOblivion
{
	public partial class MainGame : Game
	{
		// Layout, as fractions of the screen height unless named in pixels
		public float titleShadingHeight = .1f;
		public float bottomShadingHeight = .12f;
		public float row1height = .21f;
		public float row2height = .42f;
		public float row3height = .59f;
		public float row4height = .76f;
		public float settingsTextToButtonSpace = .06f;
		public float scaleLevelSizeString = .045f;
		public float TimeTrialSelectTogglePos = .15f;
		public float TimeTrialSelectText1Pos = .24f;
		public float TimeTrialSelectText2Pos = .32f;
		public float TimeTrialSelectText3Pos = .40f;
		public float startYPos = .21f;
		public float rectangleWidth = .9f;
		public int numberOfAchievementsOnScreen = 6;
		// Swipe distance in pixels, set from the screen width
		public float tolerance;

		// The glow colour of the player and prompts
		public float rValue = 1f;
		public float gValue = 1f;
		public float bValue = 1f;
		public float colorIncrement = .005f;

		// Timings in milliseconds
		public int menuTimeDelay = 300;
		public int menuTimeDelayOutsidePress = 200;
		public int pressTimeDelay = 400;
		public int TimeTrialDelay = 300;
		public int animationTimeDelay = 100;
		public int idleTimeDelay = 150;
		public int achievementTimeShown = 2500;
		public int redBorderFlashTime = 500;

		public float defaultMusicVolume = .5f;
		public byte defaultBackgroundColorByte = 60;
		public byte minBrightnessByte = 40;
		public byte maxBrightnessByte = 200;

		// Six sizes, three times each: the 18 bytes of TimeTrialData. Sizes under 6 are free.
		public int MinTimeTrialLevelSize = 3;
		public int MaxTimeTrialLevelSize = 8;
		public int MinTimeTrialTime = 1;
		public int MaxTimeTrialTime = 3;
		public int TimeTrialLevelSize = 4;
		public int TimeTrialTime = 1;
		public byte[] timeTrialData;

		public Random random = new Random();
		public bool soundOn = true;
		public bool faceOn = true;
		public bool firstTimePlaying;
		public bool idleAnimationKeepGoing;
		public bool redBorderIsActive;

		// X is the row, Y the column
		public Vector2 playerpos;
		public List<Vector2> PositionHistory = new List<Vector2>();
		public List<int> TeleportHistory = new List<int>();
		public int levelNumber = 1;

		public byte[] easyLevelData;
		public byte[] mediumLevelData;
		public byte[] hardLevelData;
		public byte[] bonusLevelData;

		public string AndusText;
		public string instructionsString = "";
		public string msgBoxText = "";
		public string levelCleared = "";
		public string rank = "";
		public string LevelSizeString = "";
		public string BestScoreString = "";
		public string TimeString = "";
		public string NewHighScoreString = "";

		public List<Button> thumbnailButtonList = new List<Button>();
		public List<Button> thumbnailInvisibleButtonList = new List<Button>();
		public List<Achievement> achievementsList = new List<Achievement>();

		public MainGame()
		{
			graphics = new GraphicsDeviceManager(this);
			// Portrait, like the phone
			graphics.PreferredBackBufferWidth = 480;
			graphics.PreferredBackBufferHeight = 800;
			graphics.SupportedOrientations = DisplayOrientation.Portrait;
			Content.RootDirectory = "Content";
		}

		protected override void Initialize()
		{
			// LoadContent runs in here, so the textures are ready for the buttons below
			base.Initialize();

			screenWidth = GraphicsDevice.Viewport.Width;
			screenHeight = GraphicsDevice.Viewport.Height;
			// One and two and a half percent of the width: 4.8 and 12 pixels on a 480-pixel
			// screen.
			buffer = screenWidth * .01f;
			bufferLarger = screenWidth * .025f;
			buttonWidth = screenWidth * .3f;
			buttonHeight = screenHeight * .06f;
			// A swipe must cover 15% of the width: 72 pixels on a 480-pixel screen.
			tolerance = screenWidth * .15f;
			scaleFlavourText = .4f;
			// Undo held down repeats only once the delay has run out, on the first press too
			pressTimeCount = pressTimeDelay;

			easyColor = Color.LightGreen;
			mediumColor = Color.Gold;
			hardColor = Color.OrangeRed;
			bonusColor = Color.MediumPurple;

			titleShadingRectangle = CreateRectangle(0, 0, 1, titleShadingHeight);
			// The bottom bar starts at 1 - .12 = .88 of the height and runs to the bottom edge.
			bottomShadingRectangle = CreateRectangle(0, 1 - bottomShadingHeight, 1, bottomShadingHeight);
			// The hidden credits area: the title, left of the menu button
			creditsLocation = CreateRectangle(.2f, 0, .6f, titleShadingHeight);
			msgBoxRectangle = CreateRectangle(.08f, .3f, .84f, .36f);
			msgBoxTextRectangle = CreateRectangle(.13f, .33f, .74f, .2f);
			achievementUnlockedTextRectangle = CreateRectangle(.05f, titleShadingHeight + .01f, .9f, .05f);
			achievementUnlockedRectangle = CreateRectangle(.05f, titleShadingHeight + .06f, .9f, .1f);
			rectangleHeight = .1f;

			dropDownButtonWidth = screenWidth * .7f;
			screenHeightForEachMenuButton = screenHeight * .08f;

			// Level select: the set buttons' row, then 2 columns x 4 rows of thumbnails
			rowheight = titleShadingHeight + .02f;
			thumbnailColumns = 2;
			thumbnailRows = 4;
			thumbnailXStartLocation = screenWidth * .05f;
			thumbnailXEndLocation = screenWidth * .95f;
			thumbnailYStartLocation = screenHeight * .22f;
			thumbnailYEndLocation = screenHeight * .98f;
			// Each of the 2 x 4 cells on 480 x 800: (456 - 24) / 2 = 216 wide and (784 - 176) / 4
			// = 152 high.
			bufferX = (thumbnailXEndLocation - thumbnailXStartLocation) / thumbnailColumns;
			bufferY = (thumbnailYEndLocation - thumbnailYStartLocation) / thumbnailRows;
			// The thumbnail is square at 72% of the cell height: 109.44 pixels. The number button
			// is 30% of the cell width: 64.8 pixels.
			thumbnailHeight = bufferY * .72f;
			thumbnailWidth = thumbnailHeight;
			thumbnailButtonWidth = bufferX * .3f;
			thumbnailButtonHeight = thumbnailButtonWidth;

			OpenMenuButton = new Button(CreateTopRightButtonSquare(titleShadingHeight), menuButtonTexture, "", Color.White);
			// The back arrow takes the menu button's own rectangle, so it appears in the same
			// corner.
			CloseSettingsButton = new Button(OpenMenuButton.DisplayRectangle, arrowBack, "", Color.White);
			// These start empty and LayOutMenuButtons sizes them. It reads OpenMenuButton and the
			// drop-down sizes set above, so it must run after both.
			SelectLevelButton = new Button(Rectangle.Empty, bracketsOutline, "Select Level", Color.White, selectLevelIcon);
			TimeTrialButton = new Button(Rectangle.Empty, bracketsOutline, "Time Trial", Color.White, randomLevelIcon);
			SettingsButton = new Button(Rectangle.Empty, bracketsOutline, "Settings", Color.White, settingsIcon);
			AchievementsButton = new Button(Rectangle.Empty, bracketsOutline, "Achievements", Color.White, achievementsIcon);
			LayOutMenuButtons();

			YesButton = new Button(CreateButtonRectangleCentered(.3f, .6f, .3f), pureWhiteTexture, "Yes", Color.White);
			CancelButton = new Button(CreateButtonRectangleCentered(.7f, .6f, .3f), pureWhiteTexture, "Cancel", Color.White);
			OKButton = new Button(CreateButtonRectangleCentered(.5f, .6f, .3f), pureWhiteTexture, "OK", Color.White);

			// The bottom bar's vertical centre: 1 - .12 / 2 = .94.
			float bottomCentre = 1 - bottomShadingHeight / 2;
			ResetLevelButton = new Button(CreateButtonSquareCentered(.2f, bottomCentre, bottomShadingHeight * .75f), resetButtonTexture, "", Color.White);
			UndoButton = new Button(CreateButtonSquareCentered(.8f, bottomCentre, bottomShadingHeight * .75f), undoButtonTexture, "", Color.White);

			// The four set buttons are centred .24 apart, so the .22-wide buttons leave a gap of
			// .02 between them.
			EasyButton = new Button(CreateButtonRectangleCentered(.14f, rowheight + .03f, .22f, 2.5f), whiteOutline, "Easy", easyColor);
			MediumButton = new Button(CreateButtonRectangleCentered(.38f, rowheight + .03f, .22f, 2.5f), whiteOutline, "Medium", mediumColor);
			HardButton = new Button(CreateButtonRectangleCentered(.62f, rowheight + .03f, .22f, 2.5f), whiteOutline, "Hard", hardColor);
			BonusButton = new Button(CreateButtonRectangleCentered(.86f, rowheight + .03f, .22f, 2.5f), whiteOutline, "Bonus", bonusColor);

			NoTimeButton = new Button(Rectangle.Empty, whiteOutline, "No time", Color.White);
			TimeButton = new Button(Rectangle.Empty, whiteOutline, "Time", Color.White);
			PlusLevelSizeButton = new Button(Rectangle.Empty, whiteOutline, "+", Color.White);
			MinusLevelSizeButton = new Button(Rectangle.Empty, whiteOutline, "-", Color.White);
			PlusTimeButton = new Button(Rectangle.Empty, whiteOutline, "+", Color.White);
			MinusTimeButton = new Button(Rectangle.Empty, whiteOutline, "-", Color.White);
			offsetFromCenterForPlusMinusLevelSize = .2f;
			StartTimeTrialButton = new Button(CreateButtonRectangleCentered(.5f, .88f, .5f), bracketsOutline, "Start", Color.White, null, true);

			SoundOnButton = new Button(Rectangle.Empty, whiteOutline, "On", Color.White);
			SoundOffButton = new Button(Rectangle.Empty, whiteOutline, "Off", Color.White);
			FaceOnButton = new Button(Rectangle.Empty, whiteOutline, "Face", Color.White);
			FaceOffButton = new Button(Rectangle.Empty, whiteOutline, "Circle", Color.White);
			MusicToggleFullBar = new Button(Rectangle.Empty, sliderTexture2, "", Color.White);
			MusicToggleCurrentVolume = new Button(Rectangle.Empty, sliderFilledTexture2, "", Color.White);
			BackgroundToggleFullBar = new Button(Rectangle.Empty, sliderTexture1, "", Color.White);
			BackgroundToggleCurrentVolume = new Button(Rectangle.Empty, sliderFilledTexture1, "", Color.White);
			RestoreDefaultSettingsButton = new Button(CreateButtonRectangleCentered(.5f, .92f, .6f, 6f), whiteOutline, "Restore Defaults", Color.White);

			UpButton = new Button(CreateButtonSquareCentered(.35f, .88f, .07f), arrowUp, "", Color.White);
			DownButton = new Button(CreateButtonSquareCentered(.65f, .88f, .07f), arrowDown, "", Color.White);

			PurchaseButton = new Button(CreateButtonRectangleCentered(.5f, .52f, .6f), bracketsOutline, "Purchase", Color.White, null, true);
			RestoreButton = new Button(CreateButtonRectangleCentered(.5f, .66f, .6f), bracketsOutline, "Restore", Color.White);
			BackButton = new Button(CreateButtonRectangleCentered(.5f, .8f, .5f), bracketsOutline, "Back", Color.White);

			AliText = "Ali's level";
			AndusText = "Andus's level";
			EasySetText = "Easy Levels";
			MediumSetText = "Medium Levels";
			HardSetText = "Hard Levels";
			BonusSetText = "Bonus Levels";
			Easy1Text1 = "Tap the flashing tile\nnext to you to step on it";
			Easy1Text2 = "Each step takes one\nfrom the tile's number";
			Easy1Text3 = "Clear every tile\nto finish the level";
			Easy2Text1 = "Numbers show the steps\nleft on a tile";
			Easy5Text1 = "Stuck? Use undo\nor reset below";
			Bonus1Text1 = "Step on a teleporter\nto jump to its twin";
			CreditsHeader = "Credits";
			CreditsText = "Design, code\nand levels\nby the team";
			CreditsText2 = "Thank you for playing!";
			PurchaseText2 = "Unlock\nevery level\nand all time\ntrial sizes";
			PurchaseText3 = "One purchase unlocks all content.";
			PurchaseText4 = "Bought before? Tap Restore.";
			PurchasedText = "Thank you!";
			PurchasedText2 = "All content is unlocked";

			// Saved data from the last run
			using IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication();
			easyLevelData = LoadSavedBytes(storage, "EasyLevelProgress", 8);
			mediumLevelData = LoadSavedBytes(storage, "MediumLevelProgress", 8);
			hardLevelData = LoadSavedBytes(storage, "HardLevelProgress", 8);
			bonusLevelData = LoadSavedBytes(storage, "BonusLevelProgress", 8);
			// A missing file gives a zero byte, which leaves the set locked.
			mediumUnlocked = LoadSavedBytes(storage, "MediumUnlocked", 1)[0];
			hardUnlocked = LoadSavedBytes(storage, "HardUnlocked", 1)[0];
			allComplete = LoadSavedBytes(storage, "AllComplete", 1)[0];
			timeTrialData = LoadTimeTrialData(storage, "TimeTrialData");
			// True when no set has a byte equal to 1, as when none of the progress files exist
			// yet.
			firstTimePlaying = Array.IndexOf(easyLevelData, (byte)1) < 0 && Array.IndexOf(mediumLevelData, (byte)1) < 0
				&& Array.IndexOf(hardLevelData, (byte)1) < 0 && Array.IndexOf(bonusLevelData, (byte)1) < 0;

			SetUpEasyLevels();
			// Reads the progress just loaded and may save new unlocks, so it must follow the
			// loads.
			UpdateSelectLevelSetButtons();
			SetupAchievements();

			idleAnimationLevelColumns = 6;
			// Whole cells that fit under the title bar. On 480 x 800 that is 720 / (480 / 6) = 720
			// / 80 = 9 rows. The width divides as integers.
			idleAnimationLevelRows = (int)(screenHeight * (1 - titleShadingHeight) / (screenWidth / idleAnimationLevelColumns));
			// The row count must be set first. Reset also builds the level array that
			// SetupIdleAnimationGrid reads, so it comes first.
			ResetIdleAnimationGrid();
			SetupIdleAnimationGrid();
		}

		/// <summary>
		/// Always returns length bytes. A missing file gives all zeros, and bytes of a longer file
		/// past length are not read.
		/// </summary>
		byte[] LoadSavedBytes(IsolatedStorageFile storage, string filename, int length)
		{
			byte[] data = new byte[length];
			if (storage.FileExists(filename))
			{
				using (IsolatedStorageFileStream fileStream = storage.OpenFile(filename, FileMode.Open))
				{
					fileStream.Read(data, 0, length);
				}
			}
			return data;
		}

		// The four menu buttons: large with their icons on the main menu, stacked under the
		// menu button in the drop-down menu
		void LayOutMenuButtons()
		{
			Button[] menuButtons = { SelectLevelButton, TimeTrialButton, SettingsButton, AchievementsButton };
			for (int i = 0; i < menuButtons.Length; i++)
			{
				if (menuIsOpen)
				{
					// Right-aligned and 70% of the width, stacked from the menu button's bottom
					// edge. On an 800-pixel screen each one is 64 pixels high.
					menuButtons[i].DisplayRectangle = new Rectangle((int)(screenWidth - dropDownButtonWidth), OpenMenuButton.DisplayRectangle.Bottom + (int)(i * screenHeightForEachMenuButton),
						(int)dropDownButtonWidth, (int)screenHeightForEachMenuButton);
				}
				else
				{
					// Centred at .38, .52, .66 and .80 of the height.
					menuButtons[i].DisplayRectangle = CreateButtonRectangleCentered(.5f, .38f + i * .14f, .8f, 5f);
				}
			}
		}

		public void OpenMenuButtonPressed()
		{
			tileSteppedOn.Play();
			if (menuIsOpen)
			{
				CloseMenu();
			}
			else
			{
				menuIsOpen = true;
				// The outside-press count starts over each time the menu opens.
				menuTimeCountOutsidePress = 0;
				LayOutMenuButtons();
			}
		}

		public void CloseMenu()
		{
			menuIsOpen = false;
			LayOutMenuButtons();
		}

		public void SettingsButtonPressed()
		{
			tileSteppedOn.Play();
			CloseMenu();
			// Back returns to this state when leaving Settings.
			previousGameState = gameState;
			gameState = GameState.Settings;
		}

		public void SelectLevelButtonPressed()
		{
			tileSteppedOn.Play();
			CloseMenu();
			UpdateSelectLevelSetButtons();
			// Opens on the set last played
			if (levelSet == LevelSet.Medium)
			{
				SetUpMediumLevels();
			}
			else if (levelSet == LevelSet.Hard)
			{
				SetUpHardLevels();
			}
			else if (levelSet == LevelSet.Bonus)
			{
				SetUpBonusLevels();
			}
			else
			{
				SetUpEasyLevels();
			}
			// A fresh screen starts with no drag carried over.
			dragCounter = 0;
			gameState = GameState.SelectLevelScreen;
		}

		public void TimeTrialButtonPressed()
		{
			tileSteppedOn.Play();
			CloseMenu();
			// Each visit shows a new random level at the current trial size.
			randomTimeTrialThumbnail = CreateRandomLevel(TimeTrialLevelSize, 0);
			SetupRandomTimeTrialThumbnail();
			gameState = GameState.TimeTrialSelect;
		}

		public void AchievementsButtonPressed()
		{
			tileSteppedOn.Play();
			CloseMenu();
			// The list opens at its first achievement.
			startDrawAchievementsFrom = 0;
			dragCounter = 0;
			gameState = GameState.Achievements;
		}

		// From the drop-down menu: a running timed trial asks before it is left
		void ConfirmIfLeavingTimedTrial(Action action)
		{
			// Untimed trials and other screens go on without asking.
			if (gameState == GameState.TimeTrialLevel && timeOn)
			{
				ConfirmActionMessageBox("Leave this time trial?", action);
			}
			else
			{
				action();
			}
		}

		public void ConfirmSelectLevelButtonPressed()
		{
			ConfirmIfLeavingTimedTrial(SelectLevelButtonPressed);
		}

		public void ConfirmTimeTrialButtonPressed()
		{
			ConfirmIfLeavingTimedTrial(TimeTrialButtonPressed);
		}

		public void ConfirmAchievementsButtonPressed()
		{
			ConfirmIfLeavingTimedTrial(AchievementsButtonPressed);
		}

		// Settings and the purchase screen go back to where they came from, other screens to
		// the main menu, and the main menu exits
		public void BackButtonPressed()
		{
			if (gameState == GameState.MainMenu)
			{
				Exit();
				return;
			}
			// Back puts the menu buttons into their main-menu layout whichever way it goes.
			CloseMenu();
			if (gameState == GameState.Settings)
			{
				gameState = previousGameState;
			}
			else if (gameState == GameState.PurchaseScreen)
			{
				gameState = gameStateBeforePurchase;
			}
			else
			{
				gameState = GameState.MainMenu;
			}
		}

		public void GoToPurchaseScreen()
		{
			tileSteppedOn.Play();
			CloseMenu();
			// This is kept apart from previousGameState, so the purchase screen and Settings each
			// return to their own screen.
			gameStateBeforePurchase = gameState;
			gameState = GameState.PurchaseScreen;
		}

		// A new walk behind the main menu: an empty grid and the walker somewhere on it
		public void ResetIdleAnimationGrid()
		{
			// A new array is all zeros. Only the start cell is marked 1 below.
			idleAnimationLevel = new int[idleAnimationLevelRows, idleAnimationLevelColumns];
			// The upper bound of Random.Next is exclusive, so the start always lies inside the
			// grid.
			idleAnimationVerticalPos = random.Next(0, idleAnimationLevelRows);
			idleAnimationHorizontalPos = random.Next(0, idleAnimationLevelColumns);
			idleAnimationLevel[idleAnimationVerticalPos, idleAnimationHorizontalPos] = 1;
			idleAnimationTimeCount = 0;
			idleAnimationKeepGoing = true;
		}

		// The walk's tiles, filling the screen under the title bar
		public void SetupIdleAnimationGrid()
		{
			// Integer cells: 80 pixels on a 480-pixel screen, with the grid starting 80 pixels
			// down on an 800-pixel one.
			int cellSize = screenWidth / idleAnimationLevelColumns;
			int top = (int)(screenHeight * titleShadingHeight);
			idleAnimationGrid = new GridCell[idleAnimationLevelRows, idleAnimationLevelColumns];
			for (int i = 0; i < idleAnimationLevelRows; i++)
			{
				for (int j = 0; j < idleAnimationLevelColumns; j++)
				{
					idleAnimationGrid[i, j] = new GridCell(idleAnimationLevel[i, j]);
					idleAnimationGrid[i, j].DisplayRectangle = new Rectangle(j * cellSize, top + i * cellSize, cellSize, cellSize);
				}
			}
		}
	}
}
