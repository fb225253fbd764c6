// Stand-in for the phone's touch screen: on the desktop the left mouse button is one
// finger. Each frame it polls the mouse and feeds MonoGame's TouchPanel (Pressed, Moved,
// Released on the first frame the button is up) through its internal AddEvent, which
// is the only way in, so it is reached by reflection.
using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace PathToOblivion
{
	public class MouseTouchPanel : GameComponent
	{
		static readonly MethodInfo addEvent = typeof(TouchPanel).GetMethod("AddEvent", BindingFlags.Static | BindingFlags.NonPublic,
			null, new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2) }, null);

		bool fingerDown;

		public MouseTouchPanel(Game game) : base(game) { }

		public override void Update(GameTime gameTime)
		{
			MouseState mouse = Mouse.GetState();
			Vector2 position = new Vector2(mouse.X, mouse.Y);
			bool down = mouse.LeftButton == ButtonState.Pressed && Game.IsActive;
			if (down || fingerDown)
			{
				TouchLocationState state = !fingerDown ? TouchLocationState.Pressed : down ? TouchLocationState.Moved : TouchLocationState.Released;
				addEvent.Invoke(null, new object[] { 0, state, position });
			}
			fingerDown = down;
		}
	}
}
