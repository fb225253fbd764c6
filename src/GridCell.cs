using Microsoft.Xna.Framework;

namespace PathToOblivion
{
	public class GridCell
	{
		// Steps left on the tile: 0 is no tile, over 9 a teleporter
		public int steps;
		public Rectangle DisplayRectangle;

		public GridCell(int steps)
		{
			this.steps = steps;
		}
	}
}
