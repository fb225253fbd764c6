/*
 * Declares the state of an XNA-style Game subclass: the graphics device manager and sprite batch,
 * textures, fonts, a song and a sound effect, layout measurements, level grids, buttons, timers,
 * screen-state enums and display text. Every member here is a field or a nested enum, so no
 * behaviour lives in this file. Textures, the sound effect, touch snapshots, setting bytes and
 * menu flags are static, holding one value per process that every MainGame instance shares. Fields
 * without initialisers start at language defaults: zero for numbers, null for references, false
 * for bools and the first member for enums.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input.Touch;
using Android.OS;
using Microsoft.Xna.Framework.Storage;
using Plugin.InAppBilling;
using CancellationToken = System.Threading.CancellationToken;
using Android.App;

namespace PathToOblivion {
	public partial class MainGame : Game
	{
		#region Old Declarations


		/// <summary>
		/// Declared without an access modifier, so these two are private to MainGame.
		/// </summary>
		GraphicsDeviceManager graphics;
		SpriteBatch spriteBatch;

		/// <summary>
		/// Like the other unmodified fields, these three animated sprites are private and stay null
		/// until assigned.
		/// </summary>
		AnimatedSprite fireworks1;
		AnimatedSprite fireworks2;
		AnimatedSprite fireworks3;

		public Color glowColor;
		public Color shadingColor;
		public Color backgroundColor;

		/// <summary>
		/// Four phases, a more and a less step for each of yellow and purple; colorPhase starts at
		/// YellowMore because an unassigned enum field holds its first member.
		/// </summary>
		public enum ColorPhase { YellowMore, YellowLess, PurpleMore, PurpleLess }
		public ColorPhase colorPhase;
		/// <summary>
		/// Three background phases; backgroundPhase starts at Phase0 for the same default reason.
		/// </summary>
		public enum BackgroundPhase { Phase0, Phase1, Phase2 }
		public BackgroundPhase backgroundPhase;
		public Song song;
		/// <summary>
		/// Static, so one loaded sound effect is shared by every instance.
		/// </summary>
		public static SoundEffect tileSteppedOn;

		public int animationTimeCount = 0;
		public int menuTimeCountOutsidePress = 0;
		/// <summary>
		/// The only field in this file initialised to a non-zero number, -1, so it stays distinct
		/// from the zero default of every other int here.
		/// </summary>
		public static int testingMetric = -1;
		/// <summary>
		/// Stored as bytes, so each value is limited to 0 through 255; being static, one copy
		/// serves all instances.
		/// </summary>
		public static byte musicVolumeByte;
		public static byte backgroundColorByte;

		/// <summary>
		/// These four flags are bytes rather than bools, so they can hold any value from 0 to 255
		/// and start at 0.
		/// </summary>
		public static byte mediumUnlocked;
		public static byte hardUnlocked;
		public static byte purchased;
		public static byte allComplete;
		public Vector2 tilepos;
		public Vector2 levelStringPosition;
		public Vector2 CurrentLevelStartPos;


		//These have changed to static for Android
		public static Texture2D player;
		public static Texture2D playerSadFace;
		public static Texture2D blueCircle;

		public static Texture2D tile;
		public static Texture2D tile2;
		public static Texture2D tileTeleport;

		public static Texture2D button;
		public static Texture2D blueTexture;
		public static Texture2D aquaTexture;
		public static Texture2D lineTexture;
		public static Texture2D lightBlueTexture;
		public static Texture2D orangeTexture;
		public static Texture2D redTexture;
		public static Texture2D yellowTexture;

		public static Texture2D menuButtonTexture;
		public static Texture2D fireworksGreen;
		public static Texture2D redBorder;

		public static Texture2D undoButtonTexture;
		public static Texture2D resetButtonTexture;
		public static Texture2D instructionsBoxTexture;
		public static Texture2D instructionsBoxTextureNoArrow;
		public static Texture2D instructionsBoxTextureWithArrow;
		public static Texture2D arrowUp;
		public static Texture2D arrowDown;
		public static Texture2D arrowBack;

		public static Texture2D pureWhiteTexture;

		public static Texture2D settingsTexture;
		public static Texture2D achievementsTexture;
		public static Texture2D selectLevelTexture;
		public static Texture2D randomLevelTexture;
		public static Texture2D whiteOutline;
		public static Texture2D bracketsOutline;
		public static Texture2D horizontalOutline;

		public static Texture2D achievementsIcon;
		public static Texture2D settingsIcon;
		public static Texture2D selectLevelIcon;
		public static Texture2D randomLevelIcon;

		public static Texture2D lockIcon;

		public static Texture2D sliderTexture1;
		public static Texture2D sliderTexture2;
		public static Texture2D sliderTexture3;
		public static Texture2D sliderTexture4;

		public static Texture2D sliderFilledTexture1;
		public static Texture2D sliderFilledTexture2;
		public static Texture2D sliderFilledTexture3;
		public static Texture2D sliderFilledTexture4;
		#endregion

		/// <summary>
		/// Private fonts, null until assigned.
		/// </summary>
		SpriteFont font;
		SpriteFont headerFont;
		SpriteFont boldFont;

		float playerWidth;
		float playerHeight;

		float tileWidth;
		float tileHeight;
		float buttonWidth;
		float buttonHeight;
		float buffer;
		float bufferLarger;

		public float thumbnailButtonWidth;
		public float thumbnailButtonHeight;

		public float thumbnailWidth;
		public float thumbnailHeight;

		public float thumbnailXStartLocation;
		public float rowheight;
		public float thumbnailXEndLocation;

		public float thumbnailYStartLocation;
		public float thumbnailYEndLocation;

		public float bufferX;
		public float bufferY;

		public float openingButtonHeight;
		public float openingButtonWidth;

		public int thumbnailColumns;
		public int thumbnailRows;

		/// <summary>
		/// Rectangular two-dimensional arrays whose sizes are not fixed by the declaration; each
		/// stays null until allocated.
		/// </summary>
		public GridCell[,] grid;
		public GridCell[,] idleAnimationGrid;
		public GridCell[,] randomTimeTrialThumbnailGrid;

		public int gridSize;
		public int tileRows;
		public int tileColumns;
		public int levelCount;
		public int randomLevelTotalScore;

		public Achievement achievementToShow;
		public int startDrawAchievementsFrom;

		public int achievementPoints;
		public float rectangleHeight;
		/// <summary>
		/// Static, so one previous and one current touch collection are shared across instances.
		/// </summary>
		public static TouchCollection oldState;
		public static TouchCollection currentState;
		int idleAnimationLevelRows;
		int idleAnimationLevelColumns;
		/// <summary>
		/// Each Tuple pairs an integer grid with a Vector2; a Tuple's two items cannot be
		/// reassigned once created, though the array it refers to can still be modified in place.
		/// </summary>
		public int[,] level;
		public int[,] idleAnimationLevel;
		public Tuple<int[,], Vector2> currentTimeTrialLevelData;
		public Tuple<int[,], Vector2> randomTimeTrialThumbnail;
		public int remainingStepsInLevel;
		public int totalStepsInLevel;

		#region Buttons
		/// <summary>
		/// All buttons are public and null until assigned, so any use before assignment throws a
		/// NullReferenceException.
		/// </summary>
		public Button PreviousMenuButton;
		public Button ResetLevelButton;
		public Button UndoButton;
		public Button SelectLevelButton;
		public Button NextLevelButton;

		public Button EasyButton;
		public Button MediumButton;
		public Button HardButton;
		public Button BonusButton;

		public Button TimeTrialButton;
		public Button StartTimeTrialButton;
		public Button PlusLevelSizeButton;
		public Button MinusLevelSizeButton;
		public Button PlusTimeButton;
		public Button MinusTimeButton;

		public Button OpenMenuButton;
		public Button CloseMenuButton;
		public Button MainMenuButton;
		public Button AchievementsButton;
		public Button CloseSettingsButton;

		public Button HintsButton;

		public Button BackgroundToggleButton;
		public Button SoundToggleButton;
		public Button MusicToggleFullBar;
		public Button MusicToggleCurrentVolume;
		public Button BackgroundToggleFullBar;
		public Button BackgroundToggleCurrentVolume;
		public Button SettingsButton;
		public Button ClearDataButton;
		public Button RestoreDefaultSettingsButton;

		public Button BackgroundDarkButton;
		public Button BackgroundLightButton;

		public Button SoundOnButton;
		public Button SoundOffButton;

		public Button FaceOnButton;
		public Button FaceOffButton;
		public Button TimeButton;
		public Button NoTimeButton;

		public Button UpButton;
		public Button DownButton;
		public Button YesButton;
		public Button CancelButton;
		public Button OKButton;
		public Button PurchaseButton;
		public Button RestoreButton;
		public Button BackButton;
		#endregion
		/// <summary>
		/// Static and unassigned, so timeOn starts false.
		/// </summary>
		public static bool timeOn;

		/// <summary>
		/// Eleven members; levelSet starts at Easy, the first one.
		/// </summary>
		public enum LevelSet { Easy, Medium, Hard, Ali, Dallaza, Joke, Test, Empty, Secret, Bonus, Edit }//Bonus is going to be for all the levels that get show after the game is complete.
		public LevelSet levelSet;

		public Rectangle creditsLocation;
		public Rectangle titleDisplayRectangle;
		public Rectangle titleShadingRectangle;
		public Rectangle secondShadingRectangle;
		public Rectangle rectangleExcludingHeader;
		public Rectangle bottomShadingRectangle;

		public Rectangle instructionsBoxRectangle;
		public Rectangle achievementUnlockedRectangle;
		public Rectangle achievementUnlockedTextRectangle;
		public Rectangle msgBoxRectangle;
		public Rectangle msgBoxTextRectangle;
		public Rectangle levelClearedRectangle;
		public Rectangle rightOfStartButton;

		public float dropDownButtonWidthFraction;
		public float dropDownButtonWidth;

		public float screenHeightForEachMenuButton;

		public int secretCreditsCount;
		public int idleAnimationHorizontalPos;
		public int idleAnimationVerticalPos;

		/// <summary>
		/// These timers are floats initialised explicitly to 0f, so they can hold fractional
		/// amounts.
		/// </summary>
		public float timeCount = 0f;
		public float timeTrialCount = 0f;
		public float redBorderTimer = 0f;

		public float idleAnimationTimeCount = 0f;

		public float achievementTimeCount;

		public float pressTimeCount;

		public Color levelSetTextColor;
		public Color easyColor;
		public Color mediumColor;
		public Color hardColor;
		public Color bonusColor;

		/// <summary>
		/// The explicit false on these two matches the default a static bool already has;
		/// notificationOnly also starts false.
		/// </summary>
		public static bool menuIsOpen = false;
		public static bool msgBoxOpen = false;
		public static bool notificationOnly;
		/// <summary>
		/// A parameterless delegate, null until assigned, so invoking it unassigned throws a
		/// NullReferenceException.
		/// </summary>
		public Action msgBoxAction;

		public Vector2 LastPosition;
		public int LastTeleport;

		public int screenWidth;
		public int screenHeight;

		/// <summary>
		/// Seventeen states; all three fields of this type start at MasterMenu, the first member.
		/// </summary>
		public enum GameState { MasterMenu, DifficultyMenu, MainMenu, SelectLevelScreen, RandomLevelCompleted, GameLevel, CongratsScreen, Death, TimeTrialSelect, TimeTrialLevel, TimeTrialCompleted, Settings, Instructions, Achievements, PurchaseScreen, NetworkMenu, Credits };
		public GameState gameState;
		public GameState previousGameState;
		public GameState gameStateBeforePurchase;

		public bool playerIsStuck;

		public int levelListTracker;

		public string AliText;
		public string DallazaText;
		public string EasySetText;
		public string MediumSetText;
		public string HardSetText;
		public string BonusSetText;

		public string InstructionsText1;
		public string InstructionsText2;
		public string InstructionsText3;

		public string Easy1Text1;
		public string Easy1Text2;
		public string Easy1Text3;
		public string Easy2Text1;
		public string Easy5Text1;

		public string Bonus1Text1;

		public string CreditsHeader;
		public string CreditsText;
		public string CreditsText2;

		public string levelSetText;
		public string selectLevelText;

		public string PurchaseText;
		public string PurchaseText2;
		public string PurchaseText3;
		public string PurchaseText4;
		public string PurchasedText;
		public string PurchasedText2;

		public float scaleFlavourText;
		public float scaleLevelSetText;
		public float scaleInstructionsText;
		public float instructionsDrawSize;

		/// <summary>
		/// Static floats, so every instance shares the same two coordinates and one drag counter.
		/// </summary>
		public static float mouseX, mouseY;
		public static float dragCounter = 0f;

		public TouchCollection touchCollection;
		public int TimeTrialLevelsCompleted;
		public float remainingTime;

		public float offsetFromCenterForPlusMinusLevelSize;

		public int screenTopToFirstButton;


		/// <summary>
		/// Private and null until allocated; its length is not fixed by the declaration.
		/// </summary>
		bool[] currentPurchaseLockedSet;
	}
}
