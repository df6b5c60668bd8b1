using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using KingsTurn.Host;
using Xunit;

// the game's own scene as the start program builds it, driven by the start program's commands
internal static class Play
{
	private const string DIALOG_PANEL = "tap 320 194";

	public static Scene NewScene()
	{
		// A fresh temporary folder for each scene, so scenes share no saves.
		return NewScene(Path.Combine(Path.GetTempPath(), "kingsturn-tests-" + Guid.NewGuid().ToString("N")));
	}

	public static Scene NewScene(string dir)
	{
		return Scene.Build(Path.Combine(dir, "data"), null, Path.Combine(dir, "cloud"));
	}

	// taps the centre of the text, button or sprite labelled 'label' on the printed screen
	public static void Tap(Scene scene, string screen, string label)
	{
		// The label matches either as quoted text or as a sprite name. Coordinates may be
		// negative. The alternation is group 1, so x and y are groups 2 and 3.
		Match m = Regex.Match(screen, "(\"" + Regex.Escape(label) + "\"|sprite " + Regex.Escape(label) + ") \\[[^\\]]*\\] @(-?\\d+),(-?\\d+)");
		Assert.True(m.Success, label + " is not on the screen:\n" + screen);
		scene.Execute("tap " + m.Groups[2].Value + " " + m.Groups[3].Value);
	}

	public static string TapLabel(Scene scene, string screen, string label)
	{
		Tap(scene, screen, label);
		// Every tap is followed by a wait, and the screen after it is returned.
		return scene.Execute("wait");
	}

	public static string Do(Scene scene, string command)
	{
		scene.Execute(command);
		return scene.Execute("wait");
	}

	// the skills are singletons holding the registry of the scene that first created them
	private static void ForgetSkillSingletons()
	{
		foreach (Type t in typeof(SPM).Assembly.GetTypes()) {
			// Looks for a static field named singleton of any visibility. Only SPM subclasses are
			// reset, so the next use builds one on the current registry.
			FieldInfo f = t.GetField("singleton", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
			if (typeof(SPM).IsAssignableFrom(t) && f != null) {
				f.SetValue(null, null);
			}
		}
	}

	// main menu -> New campaign -> Prologue -> briefing -> battle; runs frames until the opening dialogue shows
	public static string OpenFirstBattle(Scene scene)
	{
		string screen = scene.Execute("wait");
		screen = TapLabel(scene, screen, "New campaign");
		screen = TapLabel(scene, screen, "Prologue");
		// A fixed tap on the briefing. Frames run until the dialogue shows or 4000 frames pass,
		// and the screen is returned either way.
		scene.Execute("tap 320 480");
		for (int i = 0; i < 4000 && !scene.controller.quickInfoPanel.IsBusy(); i++) {
			scene.Frame();
		}
		return scene.PrintScreen();
	}

	public static void SkipDialogue(Scene scene)
	{
		// At most 10 taps, so a dialogue that never ends can't hold the test.
		for (int i = 0; i < 10 && scene.controller.quickInfoPanel.IsBusy(); i++) {
			scene.Execute(DIALOG_PANEL);
		}
	}

	public static Scene StartFirstBattle(out string screen)
	{
		// Done before the new scene so no skill keeps the registry of an earlier scene.
		ForgetSkillSingletons();
		Scene scene = NewScene();
		screen = OpenFirstBattle(scene);
		return scene;
	}

	// the first battle with the opening dialogue tapped through
	public static Scene StartFirstBattle()
	{
		string screen;
		Scene scene = StartFirstBattle(out screen);
		SkipDialogue(scene);
		scene.Execute("wait");
		return scene;
	}
}
