using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace PathToOblivion
{
	public class Button
	{
		// A field, not a property, so callers can move it in place (DisplayRectangle.X += ...)
		public Rectangle DisplayRectangle;
		public Texture2D image;
		public Texture2D rightImage;
		public string text;
		public Color TextColor;
		public Color ButtonTint = Color.White;
		public bool isActive = true;
		public bool isBold;

		public Button(Rectangle displayRectangle, Texture2D image, string text, Color textColor, Texture2D rightImage = null, bool isBold = false)
		{
			DisplayRectangle = displayRectangle;
			this.image = image;
			this.text = text;
			TextColor = textColor;
			this.rightImage = rightImage;
			this.isBold = isBold;
		}

		// Darker while a finger is down inside the button, plain otherwise
		public void UpdateTint(TouchCollection touches)
		{
			ButtonTint = Color.White;
			foreach (TouchLocation touch in touches)
			{
				if (touch.State != TouchLocationState.Released && DisplayRectangle.Contains(touch.Position))
				{
					ButtonTint = Color.DarkGray;
				}
			}
		}

		// True on the frame a single tap is lifted inside the button; inactive buttons answer too
		public bool Pressed()
		{
			return MainGame.oldState.Count() == 1 && !MainGame.currentState.Any()
				&& DisplayRectangle.Contains(MainGame.mouseX, MainGame.mouseY);
		}

		// The tap sound, as a finger comes down inside the button
		public void PlayButtonSound(TouchCollection touches)
		{
			foreach (TouchLocation touch in touches)
			{
				if (touch.State == TouchLocationState.Pressed && DisplayRectangle.Contains(touch.Position))
				{
					MainGame.tileSteppedOn.Play();
				}
			}
		}
	}
}
