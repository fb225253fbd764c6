/*
 * Checks the Settings screen. Taps along the background and music bars set the background colour
 * byte and the music volume, and each is saved as a one-byte file and read back after Restart. The
 * sound and face toggles change their settings, and Restore Defaults puts every value back, both
 * live and in the files.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Xunit;
using static PathToOblivion.MainGame;

namespace PathToOblivion.Tests
{
	[Collection("Game")]
	public class SettingsTests
	{
		readonly GameFixture fixture;

		public SettingsTests(GameFixture fixture)
		{
			this.fixture = fixture;
		}

		// A level cleared, so the main menu shows its buttons; then its Settings button
		void OpenSettings()
		{
			fixture.StartWith("EasyLevelProgress", 1);
			fixture.Tap(fixture.Get(g => g.SettingsButton.DisplayRectangle));
			fixture.Frames(1);
			Assert.Equal(GameState.Settings, fixture.Get(g => g.gameState));
		}

		[Fact]
		public void TapsOnTheBarsSetSaveAndKeepTheValues()
		{
			OpenSettings();
			Rectangle background = fixture.Get(g => g.BackgroundToggleFullBar.DisplayRectangle);
			fixture.Tap(background.X + background.Width / 4, background.Center.Y);
			Rectangle music = fixture.Get(g => g.MusicToggleFullBar.DisplayRectangle);
			fixture.Tap(music.X + music.Width * 3 / 4, music.Center.Y);

			// A quarter along 40..200, three quarters of full volume
			Assert.Equal(80, fixture.Get(g => backgroundColorByte));
			Assert.Equal(.75f, fixture.Get(g => MediaPlayer.Volume), .01f);
			Assert.Equal(new byte[] { 80 }, fixture.SavedFile("Background"));
			// 191 is 0.75 × 255 rounded down, so the music volume is stored scaled to one byte;
			// the background file holds the colour byte itself.
			Assert.Equal(new byte[] { 191 }, fixture.SavedFile("Music"));
			// The fill width of the volume bar may fall one pixel short of three quarters of the
			// full bar.
			Assert.InRange(fixture.Get(g => g.MusicToggleCurrentVolume.DisplayRectangle.Width), music.Width * 3 / 4 - 1, music.Width * 3 / 4);

			fixture.Tap(fixture.Get(g => g.CloseSettingsButton.DisplayRectangle));
			Assert.Equal(GameState.MainMenu, fixture.Get(g => g.gameState));

			// Restart reloads the game, so the values checked below come from the saved files.
			fixture.Restart();
			Assert.Equal(80, fixture.Get(g => backgroundColorByte));
			Assert.Equal(.75f, fixture.Get(g => MediaPlayer.Volume), .01f);
		}

		[Fact]
		public void TogglesAndTheMusicBarEndThenRestoreDefaults()
		{
			OpenSettings();
			fixture.Tap(fixture.Get(g => g.SoundOffButton.DisplayRectangle));
			Assert.False(fixture.Get(g => g.soundOn));
			Assert.Equal(0f, fixture.Get(g => SoundEffect.MasterVolume));
			fixture.Frames(1);
			// The tints are checked only after a frame has run, while soundOn and MasterVolume
			// were checked straight after the tap.
			Assert.NotEqual(Color.White, fixture.Get(g => g.SoundOffButton.ButtonTint));
			Assert.Equal(Color.White, fixture.Get(g => g.SoundOnButton.ButtonTint));
			fixture.Tap(fixture.Get(g => g.FaceOffButton.DisplayRectangle));
			Assert.False(fixture.Get(g => g.faceOn));
			Rectangle music = fixture.Get(g => g.MusicToggleFullBar.DisplayRectangle);
			// One pixel in from the left end of the bar gives volume 0 and a saved byte of 0.
			fixture.Tap(music.X + 1, music.Center.Y);
			Assert.Equal(0f, fixture.Get(g => MediaPlayer.Volume));
			Assert.Equal(new byte[] { 0 }, fixture.SavedFile("Music"));

			fixture.Tap(fixture.Get(g => g.RestoreDefaultSettingsButton.DisplayRectangle));
			Assert.True(fixture.Get(g => g.soundOn));
			Assert.Equal(1f, fixture.Get(g => SoundEffect.MasterVolume));
			Assert.True(fixture.Get(g => g.faceOn));
			Assert.Equal(fixture.Get(g => g.defaultMusicVolume), fixture.Get(g => MediaPlayer.Volume));
			// Restore Defaults writes its values back to both files, not only to the live
			// settings.
			Assert.Equal(new byte[] { 127 }, fixture.SavedFile("Music"));
			Assert.Equal(new byte[] { fixture.Get(g => g.defaultBackgroundColorByte) }, fixture.SavedFile("Background"));
		}
	}
}
