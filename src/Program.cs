using System;

namespace PathToOblivion
{
	// The desktop start: the phone's activity ran MainGame; here Main does, with the
	// mouse as the finger (stubs/MouseTouchPanel.cs).
	public static class Program
	{
		[STAThread]
		static void Main()
		{
			using (MainGame game = new MainGame())
			{
				game.Components.Add(new MouseTouchPanel(game));
				game.Run();
			}
		}
	}
}
