using System;
using System.IO;
using System.Text.RegularExpressions;
using KingsTurn.Host;
using Xunit;

public class StartTests
{
	private static Scene BuildScene()
	{
		string dir = Path.Combine(Path.GetTempPath(), "kingsturn-tests-" + Guid.NewGuid().ToString("N"));
		return Scene.Build(Path.Combine(dir, "data"), null, Path.Combine(dir, "cloud"));
	}

	// taps the centre of the text or button labelled 'label' on the printed screen
	private static string TapLabel(Scene scene, string screen, string label)
	{
		Match m = Regex.Match(screen, "\"" + Regex.Escape(label) + "\" \\[[^\\]]*\\] @(\\d+),(\\d+)");
		Assert.True(m.Success, "\"" + label + "\" is not on the screen:\n" + screen);
		scene.Execute("tap " + m.Groups[1].Value + " " + m.Groups[2].Value);
		return scene.Execute("wait");
	}

	[Fact]
	public void StartShowsLogoVersionAndMainMenu()
	{
		using (Scene scene = BuildScene()) {
			string screen = scene.Execute("wait");

			Assert.Contains("sprite logo", screen);
			Assert.Contains("text \"V. 3.2\"", screen);
			Assert.Contains("text \"New campaign\"", screen);
			Assert.Contains("text \"Load\"", screen);
			Assert.Contains("text \"Options\"", screen);
			Assert.True(scene.controller.mainMenu.IsActive());
			Assert.DoesNotContain("== battlefield", screen);
		}
	}

	[Fact]
	public void NewCampaignLeadsToTheFirstBattle()
	{
		using (Scene scene = BuildScene()) {
			string screen = scene.Execute("wait");
			screen = TapLabel(scene, screen, "New campaign");
			screen = TapLabel(scene, screen, "Prologue");
			Assert.Contains("First Blood", screen);

			screen = TapLabel(scene, screen, "First Blood");

			Assert.Contains("== battlefield", screen);
			Assert.Matches("ally Aldric the \\w+ \\(\\d+,\\d+\\)", screen);
			Assert.Matches("ally Bera the \\w+ \\(\\d+,\\d+\\)", screen);
			Assert.Matches("enemy Grosk the \\w+ \\(\\d+,\\d+\\)", screen);
			Assert.Equal(1, scene.GetRegistry().sm.GetScenId());
		}
	}
}
