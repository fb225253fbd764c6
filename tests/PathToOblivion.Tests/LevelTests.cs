/*
 * Level play tests that walk the paths Solver.Solve returns for a level and start position,
 * stepping on tiles with real touches through GameFixture. They cover clearing Easy 1 and saving
 * it, a teleport pair being cleared and put back by undo, a dead end followed by a confirmed
 * reset, skipping purchase-locked levels, and checking that each shipped level can be solved. Open
 * sets up one level directly; Step touches a tile, and Steps reads back every cell's count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;
using static PathToOblivion.MainGame;

namespace PathToOblivion.Tests
{
	[Collection("Game")]
	public class LevelTests
	{
		readonly GameFixture fixture;

		public LevelTests(GameFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void Easy1PlayedByTouchEndsOnTheCongratulationsScreen()
		{
			fixture.ClearSavedData();
			// The first run's tap anywhere below the title goes to Easy 1
			fixture.Tap(240, 500);
			Assert.Equal((GameState.GameLevel, LevelSet.Easy, 0), fixture.Get(g => (g.gameState, g.levelSet, g.levelListTracker)));
			// The path is taken from the level as loaded; its first tile on Easy 1 is (3, 2).
			List<Point> path = Solver.Solve(fixture.Get(g => g.level), fixture.Get(g => g.playerpos));
			Assert.Equal(new Point(3, 2), path[0]);
			foreach (Point tile in path)
			{
				Step(tile);
			}
			Assert.Equal((GameState.CongratsScreen, "Easy"), fixture.Get(g => (g.gameState, g.levelSetText)));
			// Only the first byte, Easy 1's, is set in the saved progress.
			Assert.Equal(new byte[] { 1, 0, 0, 0, 0, 0, 0, 0 }, fixture.SavedFile("EasyLevelProgress"));
		}

		[Fact]
		public void TeleportClearsThePairAndUndoPutsItBack()
		{
			Open(g => g.SetUpBonusLevels(), 0);
			int[,] level = fixture.Get(g => g.level);
			List<Point> path = Solver.Solve(level, fixture.Get(g => g.playerpos));
			// The first tile on the path whose value is over 9, which these tests treat as a
			// teleporter.
			int first = path.FindIndex(tile => level[tile.X, tile.Y] > 9);
			foreach (Point tile in path.Take(first))
			{
				Step(tile);
			}
			// Every cell's count before the teleport, for the undo check.
			int[] before = Steps();
			Vector2 from = fixture.Get(g => g.playerpos);
			Point teleporter = path[first];
			Step(teleporter);
			Vector2 to = fixture.Get(g => g.playerpos);
			Assert.NotEqual(new Vector2(teleporter.X, teleporter.Y), to);
			Assert.Equal(level[teleporter.X, teleporter.Y], level[(int)to.X, (int)to.Y]);
			// The player lands on the other tile with the same value, and neither tile keeps that
			// value afterwards.
			Assert.DoesNotContain(level[teleporter.X, teleporter.Y], Steps());
			// One tap of a fifth of a second, the game's first, undoes one move
			fixture.Touch(fixture.Get(g => g.UndoButton.DisplayRectangle), 12);
			// Both tiles of the pair and the player's position come back as they were before the
			// teleport.
			Assert.Equal(before, Steps());
			Assert.Equal(from, fixture.Get(g => g.playerpos));
		}

		[Fact]
		public void DeadEndLeavesThePlayerStuckAndResetAsksFirst()
		{
			Open(g => g.SetUpEasyLevels(), 4);
			Vector2 start = fixture.Get(g => g.playerpos);
			// Going (3, 1), (2, 1), (3, 1) leaves a way out, and (3, 0) then leaves none.
			foreach (Point tile in new[] { new Point(3, 1), new Point(2, 1), new Point(3, 1) })
			{
				Step(tile);
			}
			Assert.False(fixture.Get(g => g.playerIsStuck));
			Step(new Point(3, 0));
			Assert.True(fixture.Get(g => g.playerIsStuck));

			fixture.Tap(fixture.Get(g => g.ResetLevelButton.DisplayRectangle));
			Assert.True(msgBoxOpen);
			// Reset only opens the confirm box; the player stays on (3, 0) until Yes is tapped.
			Assert.Equal(new Vector2(3, 0), fixture.Get(g => g.playerpos));
			fixture.Tap(fixture.Get(g => g.YesButton.DisplayRectangle));
			Assert.False(msgBoxOpen);
			fixture.Frames(1);
			// One frame after Yes, the player is back at the start, no longer stuck, with every
			// step restored.
			Assert.Equal((start, false), fixture.Get(g => (g.playerpos, g.playerIsStuck)));
			Assert.Equal(fixture.Get(g => g.totalStepsInLevel), fixture.Get(g => g.remainingStepsInLevel));
		}

		[Fact]
		public void NextLevelSkipsPurchaseLockedLevelsWhileUnpaid()
		{
			Open(g => g.SetUpEasyLevels(), 5);
			fixture.Run(g =>
			{
				// ReduceGridSteps is called on each tile of the path directly, without touches, to
				// clear Easy 6 quickly.
				foreach (Point tile in Solver.Solve(g.level, g.playerpos))
				{
					g.ReduceGridSteps(tile.X, tile.Y);
				}
			});
			// The congratulations screen takes a tap once menuTimeDelay has passed
			fixture.Frames(30);
			Assert.Equal(GameState.CongratsScreen, fixture.Get(g => g.gameState));
			fixture.Tap(240, 400);
			Assert.NotEqual(1, purchased);
			// While unpaid, Next passes over the Easy levels after 6 and opens Medium 1;
			// Assert.Same checks that it is the same array.
			Assert.Equal((GameState.GameLevel, LevelSet.Medium, 0), fixture.Get(g => (g.gameState, g.levelSet, g.levelListTracker)));
			Assert.Same(fixture.Get(g => g.mediumLevels[0]), fixture.Get(g => g.level));
		}

		[Fact]
		public void EveryShippedLevelIsSolvableFromItsStart()
		{
			var sets = fixture.Get(g => new[] { (g.easyLevels, g.easyStartPositions), (g.mediumLevels, g.mediumStartPositions),
				(g.hardLevels, g.hardStartPositions), (g.bonusLevels, g.bonusStartPositions) });
			foreach ((List<int[,]> levels, List<Vector2> starts) in sets)
			{
				// Each set holds eight levels and eight starts, which the loop below depends on.
				Assert.Equal((8, 8), (levels.Count, starts.Count));
				for (int n = 0; n < 8; n++)
				{
					// Undo of a teleport puts back two tiles: each teleporter value is on exactly two
					Assert.All(levels[n].Cast<int>().Where(steps => steps > 9).GroupBy(steps => steps), pair => Assert.Equal(2, pair.Count()));
					// A null result would mean no path from that start.
					Assert.NotNull(Solver.Solve(levels[n], starts[n]));
				}
			}
		}

		// Starts level tracker of a set, as the level select does
		void Open(Action<MainGame> setUpSet, int tracker)
		{
			fixture.ClearSavedData();
			fixture.Run(g =>
			{
				setUpSet(g);
				g.levelListTracker = tracker;
				g.levelNumber = tracker + 1;
				// Load runs only after the tracker and the one-based number are set, and the state
				// changes to GameLevel last.
				g.Load();
				g.gameState = GameState.GameLevel;
			});
		}

		void Step(Point tile)
		{
			// The press lands in the centre of the cell's on-screen rectangle and is held for one
			// frame.
			fixture.Touch(fixture.Get(g => g.grid[tile.X, tile.Y].DisplayRectangle));
		}

		int[] Steps()
		{
			// Cast<GridCell> flattens the grid in row-major order, so two snapshots can be
			// compared entry by entry.
			return fixture.Get(g => g.grid.Cast<GridCell>().Select(cell => cell.steps).ToArray());
		}
	}
}
