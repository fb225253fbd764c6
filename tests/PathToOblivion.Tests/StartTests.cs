using Xunit;
using static PathToOblivion.MainGame;

namespace PathToOblivion.Tests
{
	[Collection("Game")]
	public class StartTests
	{
		readonly GameFixture fixture;

		public StartTests(GameFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void FirstFramesShowTheMainMenu()
		{
			fixture.ClearSavedData();
			fixture.Frames(3);
			Assert.Equal(GameState.MainMenu, fixture.Get(g => g.gameState));
			Assert.True(fixture.Get(g => g.firstTimePlaying));
		}

		[Fact]
		public void RestartReadsTheClearedLevel()
		{
			fixture.ClearSavedData();
			fixture.Run(g => g.SaveFileWithByte1("EasyLevelProgress", 1));
			fixture.Restart();
			Assert.False(fixture.Get(g => g.firstTimePlaying));
			Assert.Equal(1, fixture.Get(g => g.easyLevelData[0]));
		}

		[Fact]
		public void TouchThroughTheTouchPanelTapsAButton()
		{
			fixture.ClearSavedData();
			fixture.Run(g => g.SaveFileWithByte1("EasyLevelProgress", 1));
			fixture.Restart();
			fixture.Touch(fixture.Get(g => g.SettingsButton.DisplayRectangle));
			Assert.Equal(GameState.Settings, fixture.Get(g => g.gameState));
		}
	}
}
