using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace PathToOblivion
{
	public partial class MainGame : Game
	{
		// The bytes last saved, so a finger resting on a bar does not write the file every frame
		int savedMusicByte = -1;
		int savedBackgroundByte = -1;

		// Each row's control sits just under its label, which Draw writes above the row
		public void SetupSettingsButtons()
		{
			BackgroundToggleFullBar.DisplayRectangle = CreateRectangle(.1f, row1height, .8f, .04f);
			MusicToggleFullBar.DisplayRectangle = CreateRectangle(.1f, row2height, .8f, .04f);
			SizeFilledParts();
			CreateTwoButtonToggle(SoundOnButton, SoundOffButton, soundOn, row3height, .3f);
			CreateTwoButtonToggle(FaceOnButton, FaceOffButton, faceOn, row4height, .3f);
		}

		// Two buttons side by side, centred, their top at y; the selected one tinted
		public void CreateTwoButtonToggle(Button left, Button right, bool leftSelected, float y, float width)
		{
			left.DisplayRectangle = CreateButtonRectangle(.49f - width, y, width);
			right.DisplayRectangle = CreateButtonRectangle(.51f, y, width);
			left.ButtonTint = leftSelected ? easyColor : Color.White;
			right.ButtonTint = leftSelected ? Color.White : easyColor;
		}

		// The filled part of each bar, as wide as its value
		void SizeFilledParts()
		{
			Rectangle music = MusicToggleFullBar.DisplayRectangle;
			MusicToggleCurrentVolume.DisplayRectangle = new Rectangle(music.X, music.Y, (int)(music.Width * MediaPlayer.Volume), music.Height);
			Rectangle background = BackgroundToggleFullBar.DisplayRectangle;
			BackgroundToggleCurrentVolume.DisplayRectangle = new Rectangle(background.X, background.Y,
				background.Width * (backgroundColorByte - minBrightnessByte) / (maxBrightnessByte - minBrightnessByte), background.Height);
		}

		public void SoundOn()
		{
			soundOn = true;
			SoundEffect.MasterVolume = 1f;
		}

		// Silences every sound effect, the taps too
		public void SoundOff()
		{
			soundOn = false;
			SoundEffect.MasterVolume = 0f;
		}

		public void FaceOn()
		{
			faceOn = true;
		}

		public void FaceOff()
		{
			faceOn = false;
		}

		public void UpdateMusicToggleCurrentVolume()
		{
			SizeFilledParts();
			byte volumeByte = (byte)(MediaPlayer.Volume * 255);
			if (volumeByte != savedMusicByte)
			{
				savedMusicByte = volumeByte;
				SaveFileWithByte("Music", volumeByte);
			}
		}

		public void UpdateBackgroundToggleCurrentVolume()
		{
			SizeFilledParts();
			if (backgroundColorByte != savedBackgroundByte)
			{
				savedBackgroundByte = backgroundColorByte;
				SaveFileWithByte("Background", backgroundColorByte);
			}
		}
	}
}
