using System;
using Microsoft.Xna.Framework;

namespace PathToOblivion
{
	public partial class MainGame : Game
	{
		public Tuple<int[,], Vector2> CreateRandomLevel(int size, int n)
		{
			return Tuple.Create(new int[size, size], Vector2.Zero);
		}

		public void SetupRandomTimeTrialThumbnail()
		{
			randomTimeTrialThumbnailGrid = new GridCell[0, 0];
		}
	}
}
