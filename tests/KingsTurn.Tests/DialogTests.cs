/*
 * Plays into the first prologue battle, taps away any opening dialogue, then starts a two-line
 * dialogue on the quick info panel. Each tap on the panel's dialogue box must advance exactly one
 * line, and the panel must stay busy until the last line has been tapped away.
 */
using KingsTurn.Host;
using UnityEngine;
using Xunit;

public class DialogTests
{
	// taps the dialogue box of the quick info panel
	private static void TapDialog(Scene scene, PanelQuickInfo panel)
	{
		ScreenSprite box = panel.tabNonChar;
		// The box position and size are fractions of the screen, so they are scaled by the screen
		// size to give the box centre in pixels.
		float x = (box.GetX() + box.GetWidthInScreenSpace() / 2f) * Screen.width;
		// The tap's y counts from the bottom while the box's y counts from the top, hence the
		// flip; a box at 0.8 with height 0.1 on a 960-pixel screen is tapped at 960 - 0.85 * 960 =
		// 144.
		float y = Screen.height - (box.GetY() + box.GetHeightInScreenSpace() / 2f) * Screen.height;
		scene.Tap(x, y);
	}

	[Fact]
	public void StoryDialogStaysBusyUntilTheLastLineIsTappedAway()
	{
		using (Scene scene = Play.NewScene()) {
			string screen = scene.Execute("wait");
			Play.Tap(scene, screen, "New campaign");
			Play.Tap(scene, scene.Execute("wait"), "Prologue");
			Play.Tap(scene, scene.Execute("wait"), "First Blood");
			PanelQuickInfo panel = scene.GetRegistry().game.panelQuickInfo;
			// the battle may open with its own story dialogue: tap it away
			for (int i = 0; i < 200 && !panel.IsBusy(); i++) {
				scene.Frame();
			}
			while (panel.IsBusy()) {
				TapDialog(scene, panel);
			}

			// Each row pairs a speaker with that speaker's line.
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
