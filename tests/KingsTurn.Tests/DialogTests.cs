using System;
using System.IO;
using System.Text.RegularExpressions;
using KingsTurn.Host;
using UnityEngine;
using Xunit;

public class DialogTests
{
	private static void TapLabel(Scene scene, string screen, string label)
	{
		Match m = Regex.Match(screen, "\"" + Regex.Escape(label) + "\" \\[[^\\]]*\\] @(\\d+),(\\d+)");
		Assert.True(m.Success, "\"" + label + "\" is not on the screen:\n" + screen);
		scene.Execute("tap " + m.Groups[1].Value + " " + m.Groups[2].Value);
	}

	// taps the dialogue box of the quick info panel
	private static void TapDialog(Scene scene, PanelQuickInfo panel)
	{
		ScreenSprite box = panel.tabNonChar;
		float x = (box.GetX() + box.GetWidthInScreenSpace() / 2f) * Screen.width;
		float y = Screen.height - (box.GetY() + box.GetHeightInScreenSpace() / 2f) * Screen.height;
		scene.Tap(x, y);
	}

	[Fact]
	public void StoryDialogStaysBusyUntilTheLastLineIsTappedAway()
	{
		string dir = Path.Combine(Path.GetTempPath(), "kingsturn-tests-" + Guid.NewGuid().ToString("N"));
		using (Scene scene = Scene.Build(Path.Combine(dir, "data"), null, Path.Combine(dir, "cloud"))) {
			string screen = scene.Execute("wait");
			TapLabel(scene, screen, "New campaign");
			TapLabel(scene, scene.Execute("wait"), "Prologue");
			TapLabel(scene, scene.Execute("wait"), "First Blood");
			PanelQuickInfo panel = scene.GetRegistry().game.panelQuickInfo;
			// the battle may open with its own story dialogue: tap it away
			for (int i = 0; i < 200 && !panel.IsBusy(); i++) {
				scene.Frame();
			}
			while (panel.IsBusy()) {
				TapDialog(scene, panel);
			}

			panel.StartDialog(new string[,] { { "Aldric", "We march at dawn." }, { "Bera", "Then let us rest." } });
			scene.Frame();
			Assert.True(panel.IsBusy());
			screen = scene.PrintScreen();
			Assert.Contains("\"Aldric\"", screen);
			Assert.Contains("\"We march at dawn.\"", screen);

			TapDialog(scene, panel);
			Assert.True(panel.IsBusy());
			screen = scene.PrintScreen();
			Assert.Contains("\"Bera\"", screen);
			Assert.Contains("\"Then let us rest.\"", screen);

			TapDialog(scene, panel);
			Assert.False(panel.IsBusy());
			Assert.DoesNotContain("Then let us rest.", scene.PrintScreen());
		}
	}
}
