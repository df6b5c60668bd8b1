/*
 * Two xUnit tests drive a scene through text commands and check the screen text it returns. Each
 * test opens a scene inside a using block, sends "wait" to get the first screen, then passes the
 * latest screen to Play.TapLabel to move on.
 */
using KingsTurn.Host;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartShowsLogoVersionAndMainMenu()
	{
		using (Scene scene = Play.NewScene()) {
			string screen = scene.Execute("wait");

			Assert.Contains("sprite logo", screen);
			Assert.Contains("text \"V. 3.2\"", screen);
			Assert.Contains("text \"New campaign\"", screen);
			Assert.Contains("text \"Load\"", screen);
			Assert.Contains("text \"Options\"", screen);
			Assert.True(scene.controller.mainMenu.IsActive());
			// The start screen must not show a battlefield.
			Assert.DoesNotContain("== battlefield", screen);
		}
	}

	[Fact]
	public void NewCampaignLeadsToTheFirstBattle()
	{
		using (Scene scene = Play.NewScene()) {
			string screen = scene.Execute("wait");
			screen = Play.TapLabel(scene, screen, "New campaign");
			screen = Play.TapLabel(scene, screen, "Prologue");
			Assert.Contains("First Blood", screen);

			screen = Play.TapLabel(scene, screen, "First Blood");

			Assert.Contains("== battlefield", screen);
			// The pattern accepts any one-word title and any coordinates, so unit positions are
			// not fixed by the test.
			Assert.Matches("ally Aldric the \\w+ \\(\\d+,\\d+\\)", screen);
			Assert.Matches("ally Bera the \\w+ \\(\\d+,\\d+\\)", screen);
			Assert.Matches("enemy Grosk the \\w+ \\(\\d+,\\d+\\)", screen);
			// The first battle must report 1 from GetScenId.
			Assert.Equal(1, scene.GetRegistry().sm.GetScenId());
		}
	}
}
