using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;

namespace PathToOblivion
{
	public partial class MainGame : Game
	{
		public void SetupSettingsButtons()
		{
		}

		public void CreateTwoButtonToggle(Button left, Button right, bool leftSelected, float y, float width)
		{
		}

		public void SoundOn()
		{
		}

		public void SoundOff()
		{
		}

		public void FaceOn()
		{
		}

		public void FaceOff()
		{
		}

		public void UpdateMusicToggleCurrentVolume()
		{
		}

		public void UpdateBackgroundToggleCurrentVolume()
		{
		}
	}
}
