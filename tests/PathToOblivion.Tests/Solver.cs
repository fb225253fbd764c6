using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace PathToOblivion.Tests
{
	// Plays a level by the game's rules, for the tests that step through one
	static class Solver
	{
		// Depth-first search over the game's rules: a step onto an orthogonal neighbour with steps
		// takes one from it; a teleporter (over 9) is cleared, then every other tile of its value,
		// and the player lands on the last of them in scan order. Returns the tiles stepped on.
		public static List<Point> Solve(int[,] level, Vector2 start)
		{
			List<Point> path = new List<Point>();
			return Search(level, new Point((int)start.X, (int)start.Y), path, new HashSet<string>()) ? path : null;
		}

		static bool Search(int[,] grid, Point at, List<Point> path, HashSet<string> tried)
		{
			if (grid.Cast<int>().All(steps => steps == 0))
			{
				return true;
			}
			if (!tried.Add(at + string.Join(",", grid.Cast<int>())) || Hopeless(grid, at))
			{
				return false;
			}
			foreach (Point tile in Neighbours(grid, at))
			{
				int[,] next = (int[,])grid.Clone();
				Point to = tile;
				int value = next[tile.X, tile.Y];
				if (value > 9)
				{
					next[tile.X, tile.Y] = 0;
					foreach (Point twin in Cells(next).Where(cell => next[cell.X, cell.Y] == value))
					{
						next[twin.X, twin.Y] = 0;
						to = twin;
					}
				}
				else
				{
					next[tile.X, tile.Y]--;
				}
				path.Add(tile);
				if (Search(next, to, path, tried))
				{
					return true;
				}
				path.RemoveAt(path.Count - 1);
			}
			return false;
		}

		// Cuts the search: a tile the player can no longer reach, or a tile with fewer steps
		// around it than it needs to be left again (only the last tile may have one fewer)
		static bool Hopeless(int[,] grid, Point at)
		{
			HashSet<Point> reached = new HashSet<Point>();
			Stack<Point> open = new Stack<Point>(new[] { at });
			while (open.Count > 0)
			{
				Point tile = open.Pop();
				int value = grid[tile.X, tile.Y];
				IEnumerable<Point> twins = value > 9 ? Cells(grid).Where(cell => grid[cell.X, cell.Y] == value) : new Point[0];
				foreach (Point next in Neighbours(grid, tile).Concat(twins))
				{
					if (reached.Add(next))
					{
						open.Push(next);
					}
				}
			}
			if (reached.Count < Cells(grid).Count(cell => grid[cell.X, cell.Y] > 0))
			{
				return true;
			}
			int ends = 0;
			foreach (Point tile in Cells(grid).Where(cell => grid[cell.X, cell.Y] > 0 && grid[cell.X, cell.Y] < 10))
			{
				// Every visit but the last leaves by a neighbour's step (a teleporter's only one)
				int missing = grid[tile.X, tile.Y] - Neighbours(grid, tile).Sum(next => grid[next.X, next.Y] > 9 ? 1 : grid[next.X, next.Y]);
				if (missing > 1 || missing == 1 && ++ends > 1)
				{
					return true;
				}
			}
			return false;
		}

		static IEnumerable<Point> Cells(int[,] grid)
		{
			return Enumerable.Range(0, grid.Length).Select(k => new Point(k / grid.GetLength(1), k % grid.GetLength(1)));
		}

		static IEnumerable<Point> Neighbours(int[,] grid, Point tile)
		{
			return new[] { new Point(-1, 0), new Point(1, 0), new Point(0, -1), new Point(0, 1) }.Select(side => tile + side)
				.Where(next => next.X >= 0 && next.Y >= 0 && next.X < grid.GetLength(0) && next.Y < grid.GetLength(1) && grid[next.X, next.Y] > 0);
		}
	}
}
