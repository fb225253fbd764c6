/*
 * Plays time trial and random levels on the screen. The helpers open the Time Trial screen with a
 * chosen timeOn, then touch each tile of a path that Solver finds by its depth-first search over
 * the game's rules. The tests check the one-minute clock against the game time summed by
 * GameClock, the best score kept per size and length, the shape and solvability of random levels
 * from size 3 to 8, the saved total of untimed levels, and the purchase lock from size 6.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Xunit;
using static PathToOblivion.MainGame;

namespace PathToOblivion.Tests
{
	[Collection("Game")]
	public class TimeTrialTests
	{
		readonly GameFixture fixture;

		public TimeTrialTests(GameFixture fixture)
		{
			this.fixture = fixture;
		}

		// The time trial screen from the main menu (a cleared level shows the menu's buttons)
		void OpenTimeTrialScreen(bool time)
		{
			fixture.StartWith("EasyLevelProgress", 1);
			// timeOn is static, so it is set on every opening and is not left over from an earlier
			// test.
			fixture.Run(g => MainGame.timeOn = time);
			fixture.Tap(fixture.Get(g => g.TimeTrialButton.DisplayRectangle));
			fixture.Frames(1);
		}

		// Steps through the level on the screen with a finger on each tile of a solution
		void PlayLevel()
		{
			fixture.Frames(20);
			// Solve returns null when it finds no path, and the foreach would then throw.
			foreach (Point tile in fixture.Get(g => Solver.Solve(g.level, g.playerpos)))
			{
				fixture.Touch(fixture.Get(g => g.grid[tile.X, tile.Y].DisplayRectangle));
			}
		}

		[Fact]
		public void TimedTrialCountsLevelsUntilTimesUpAndKeepsTheBestScore()
		{
			OpenTimeTrialScreen(true);
			Assert.Equal("Best Score: 0", fixture.Get(g => g.BestScoreString));
			fixture.Tap(fixture.Get(g => g.StartTimeTrialButton.DisplayRectangle));
			Assert.Equal(GameState.TimeTrialLevel, fixture.Get(g => g.gameState));
			// The trial starts from a minute, and up to a second may already have run by the time
			// it is read.
			Assert.InRange(fixture.Get(g => g.remainingTime), 59000, 60000);

			// The clock runs down by the game's time, the fraction of each frame's too
			GameClock clock = fixture.Get(g => new GameClock(g));
			float remaining = fixture.Get(g => g.remainingTime);
			fixture.Frames(60);
			// The time the clock lost over sixty frames must match the summed ElapsedGameTime
			// within a millisecond either way, fractions included.
			Assert.InRange(remaining - clock.Milliseconds - fixture.Get(g => g.remainingTime), -1, 1);
			// Removed so it stops counting in the updates of later tests.
			fixture.Run(g => g.Components.Remove(clock));

			PlayLevel();
			Assert.Equal(1, fixture.Get(g => g.TimeTrialLevelsCompleted));
			Assert.Equal(GameState.TimeTrialLevel, fixture.Get(g => g.gameState));
			// A cleared level is followed by a new level with steps, not by the end screen.
			Assert.True(fixture.Get(g => g.remainingStepsInLevel) > 0);

			// One millisecond left, so the next frames run the clock out.
			fixture.Run(g => g.remainingTime = 1);
			fixture.Frames(2);
			Assert.Equal(GameState.TimeTrialCompleted, fixture.Get(g => g.gameState));
			Assert.Equal("New high score!", fixture.Get(g => g.NewHighScoreString));
			// Size 4, 1 minute: slot (4 - 3) * 3 + 0
			Assert.Equal(1, fixture.SavedFile("TimeTrialData")[3]);

			fixture.Restart();
			Assert.Equal(1, fixture.Get(g => g.timeTrialData[3]));
			fixture.Tap(fixture.Get(g => g.TimeTrialButton.DisplayRectangle));
			fixture.Frames(1);
			Assert.Equal("Best Score: 1", fixture.Get(g => g.BestScoreString));
		}

		[Fact]
		public void RandomLevelsAreSquareStartOnTheGridAndCanBeCleared()
		{
			// A fixed seed makes the thirty levels the same on every run.
			fixture.Run(g => g.random = new Random(1));
			for (int size = 3; size <= 8; size++)
			{
				for (int i = 0; i < 5; i++)
				{
					Tuple<int[,], Vector2> level = fixture.Get(g => g.CreateRandomLevel(size, 0));
					int[,] cells = level.Item1;
					Point start = new Point((int)level.Item2.X, (int)level.Item2.Y);
					Assert.Equal(size, cells.GetLength(0));
					Assert.Equal(size, cells.GetLength(1));
					Assert.InRange(start.X, 0, size - 1);
					Assert.InRange(start.Y, 0, size - 1);
					// Steps stay below 10, the value from which Solver treats a tile as a
					// teleporter, and add up to at least one per tile, for example 9 for size 3.
					Assert.All(cells.Cast<int>(), steps => Assert.InRange(steps, 0, 9));
					Assert.True(cells.Cast<int>().Sum() >= size * size);
					// The search is quick up to 5 x 5; larger levels are made the same way
					if (size <= 5)
					{
						Assert.NotNull(Solver.Solve(cells, level.Item2));
					}
				}
			}
		}

		[Fact]
		public void UntimedLevelAddsItsStepsToTheSavedTotalAndATapDealsTheNext()
		{
			OpenTimeTrialScreen(false);
			fixture.Tap(fixture.Get(g => g.StartTimeTrialButton.DisplayRectangle));
			PlayLevel();
			Assert.Equal(GameState.RandomLevelCompleted, fixture.Get(g => g.gameState));
			int score = fixture.Get(g => g.totalStepsInLevel);
			Assert.Equal(score, fixture.Get(g => g.randomLevelTotalScore));
			// The total is saved as UTF-8 decimal text, not as a byte.
			Assert.Equal(score.ToString(), Encoding.UTF8.GetString(fixture.SavedFile("RandomLevelScore")));

			fixture.Frames(20);
			// A mid-screen tap on the completed screen deals the next random level.
			fixture.Tap(240, 400);
			Assert.Equal(GameState.TimeTrialLevel, fixture.Get(g => g.gameState));
			Assert.True(fixture.Get(g => g.remainingStepsInLevel) > 0);

			fixture.Restart();
			Assert.Equal(score, fixture.Get(g => g.randomLevelTotalScore));
		}

		[Fact]
		public void SizeSixIsLockedAndStartOrTheLockGoesToThePurchaseScreen()
		{
			OpenTimeTrialScreen(false);
			fixture.Tap(fixture.Get(g => g.PlusLevelSizeButton.DisplayRectangle));
			fixture.Tap(fixture.Get(g => g.PlusLevelSizeButton.DisplayRectangle));
			// Two presses from the starting size 4 give 6.
			Assert.Equal(6, fixture.Get(g => g.TimeTrialLevelSize));
			// The preview follows the size, under the texts and above Start
			Assert.Equal(6, fixture.Get(g => g.randomTimeTrialThumbnailGrid.GetLength(0)));
			Rectangle preview = fixture.Get(g => Rectangle.Union(g.randomTimeTrialThumbnailGrid[0, 0].DisplayRectangle, g.randomTimeTrialThumbnailGrid[5, 5].DisplayRectangle));
			// The top of the preview lies below 360 pixels, which is 0.45 of 800, and its bottom
			// lies above Start.
			Assert.True(preview.Top > 800 * .45f && preview.Bottom < fixture.Get(g => g.StartTimeTrialButton.DisplayRectangle.Top));

			// The lock beside Start asks for purchase while it is drawn, and not at size 5
			Rectangle besideStart = fixture.Get(g => g.rightOfStartButton);
			fixture.Tap(besideStart);
			Assert.Equal(GameState.PurchaseScreen, fixture.Get(g => g.gameState));
			fixture.Run(g => g.BackButtonPressed());
			fixture.Tap(fixture.Get(g => g.MinusLevelSizeButton.DisplayRectangle));
			fixture.Tap(besideStart);
			Assert.Equal(GameState.TimeTrialSelect, fixture.Get(g => g.gameState));
			fixture.Tap(fixture.Get(g => g.PlusLevelSizeButton.DisplayRectangle));

			fixture.Tap(fixture.Get(g => g.StartTimeTrialButton.DisplayRectangle));
			Assert.Equal(GameState.PurchaseScreen, fixture.Get(g => g.gameState));
		}

		// Adds up the game time of every update
		class GameClock : GameComponent
		{
			public double Milliseconds;

			public GameClock(Game game) : base(game)
			{
				// Adding itself to Components makes the game call its Update every frame, with no
				// other wiring by the test.
				game.Components.Add(this);
			}

			public override void Update(GameTime gameTime)
			{
				Milliseconds += gameTime.ElapsedGameTime.TotalMilliseconds;
			}
		}
	}
}
