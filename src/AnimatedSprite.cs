using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PathToOblivion
{
	// A sheet of rows x columns frames, played as a burst at one place on the screen; each
	// time the frames wrap round the burst moves to a new place.
	public class AnimatedSprite
	{
		public Texture2D Texture;
		public int Rows;
		public int Columns;
		public int currentFrame;
		public Rectangle destination;

		int totalFrames;
		int screenWidth;
		int screenHeight;
		static Random random = new Random();

		public AnimatedSprite(Texture2D texture, int rows, int columns, int screenWidth, int screenHeight)
		{
			Texture = texture;
			Rows = rows;
			Columns = columns;
			totalFrames = rows * columns;
			this.screenWidth = screenWidth;
			this.screenHeight = screenHeight;
			PlaceBurst();
		}

		void PlaceBurst()
		{
			int size = screenWidth / 2;
			destination = new Rectangle(random.Next(0, screenWidth - size), random.Next(0, screenHeight - size), size, size);
		}

		public void Update()
		{
			currentFrame++;
			if (currentFrame == totalFrames)
			{
				currentFrame = 0;
				PlaceBurst();
			}
		}

		public void Draw(SpriteBatch spriteBatch)
		{
			int width = Texture.Width / Columns;
			int height = Texture.Height / Rows;
			int row = currentFrame / Columns;
			int column = currentFrame % Columns;
			spriteBatch.Draw(Texture, destination, new Rectangle(width * column, height * row, width, height), Color.White);
		}
	}
}
