using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace PathToOblivion
{
	public partial class MainGame : Game
	{
		// A random walk from a random start: each cell's steps are the times the walk entered it,
		// so walking the same way again clears the level. No cell goes over 9.
		public Tuple<int[,], Vector2> CreateRandomLevel(int size, int n)
		{
			int[,] newLevel = new int[size, size];
			int row = random.Next(size);
			int column = random.Next(size);
			Vector2 start = new Vector2(row, column);
			int walkLength = size * size + random.Next(size + 1);
			List<Point> moves = new List<Point>();
			for (int step = 0; step < walkLength; step++)
			{
				moves.Clear();
				foreach (Point move in new[] { new Point(row - 1, column), new Point(row + 1, column), new Point(row, column - 1), new Point(row, column + 1) })
				{
					if (move.X >= 0 && move.X < size && move.Y >= 0 && move.Y < size && newLevel[move.X, move.Y] < 9)
					{
						moves.Add(move);
					}
				}
				if (moves.Count == 0)
				{
					break;
				}
				Point next = moves[random.Next(moves.Count)];
				row = next.X;
				column = next.Y;
				newLevel[row, column]++;
			}
			return Tuple.Create(newLevel, start);
		}

		// The preview on the time trial screen, thumbnail-sized, between the texts and the Start button
		public void SetupRandomTimeTrialThumbnail()
		{
			randomTimeTrialThumbnailGrid = CreateThumbnail(randomTimeTrialThumbnail.Item1, (screenWidth - thumbnailHeight) / 2, screenHeight * .64f - thumbnailHeight / 2);
		}
	}
}
