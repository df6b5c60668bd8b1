/*
 * Exercises the main menu's jobs (continue, cloud link and restore, backup, import of old saves,
 * options, manual, store entries, back key) through scenes that Scene.Build starts over this
 * instance's own data, cloud and optional android folders. Several tests start a second scene over
 * the same folders to check what survives a restart. Taps use either coordinates parsed from the
 * printed screen or fixed pixel commands, and cloud transfers are given wall-clock time with
 * RunFrames. The back-key test runs the start program as a separate dotnet process, because
 * quitting ends it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using KingsTurn.Host;
using Xunit;

// the meta jobs of the main menu, played through the start program's scene; each test starts with no saves
public class MetaJobTests : IDisposable
{
	/// <summary>
	/// Fixed pixel taps depend on the menu layout and must change if the buttons move. The asserts
	/// show RIGHT_BUTTON returning from the Load and Options panels to the main menu.
	/// </summary>
	private const string MENU = "tap 90 57";
	private const string MENU_EXIT = "tap 320 384";
	private const string RIGHT_BUTTON = "tap 550 57";

	/// <summary>
	/// Field initializers run before the constructor body, so the constructor can build the three
	/// folder paths from root.
	/// </summary>
	private readonly string root = Path.Combine(Path.GetTempPath(), "kingsturn-meta-" + Guid.NewGuid().ToString("N"));
	private readonly string dataDir;
	private readonly string cloudDir;
	private readonly string androidDir;

	public MetaJobTests()
	{
		dataDir = Path.Combine(root, "data");
		cloudDir = Path.Combine(root, "cloud");
		androidDir = Path.Combine(root, "sdcard");
	}

	public void Dispose()
	{
		Directory.Delete(root, true);
	}

	private Scene Start(bool android)
	{
		// The android folder is passed only when a test asks for it; otherwise it is null.
		return Scene.Build(dataDir, android ? androidDir : null, cloudDir);
	}

	private static string TapSprite(Scene scene, string screen, string name)
	{
		// The pattern matches "sprite NAME [...] @x,y" and captures the coordinates. Unlike
		// Play.Tap, it matches sprites only, accepts non-negative coordinates only, and returns
		// the screen right after the tap without a "wait".
		Match m = Regex.Match(screen, "sprite " + Regex.Escape(name) + " \\[[^\\]]*\\] @(\\d+),(\\d+)");
		Assert.True(m.Success, "sprite " + name + " is not on the screen:\n" + screen);
		scene.Execute("tap " + m.Groups[1].Value + " " + m.Groups[2].Value);
		return scene.PrintScreen();
	}

	private static void RunFrames(Scene scene, float seconds)
	{
		// The wait is wall-clock, so the number of frames it runs depends on the machine's speed.
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		while (DateTime.UtcNow < end) {
			scene.Frame();
		}
	}

	// first battle: Aldric moves from (2,4) to (4,4) and stays; then Menu -> Exit to main menu (suspend save)
	private static string PlayAndExitToMainMenu(Scene scene)
	{
		Play.OpenFirstBattle(scene);
		Play.SkipDialogue(scene);
		Play.Do(scene, "tile 2 4");
		Play.Do(scene, "tile 4 4");
		// The screen from the second tap on (4,4) is where "Stay" is looked up.
		string screen = Play.Do(scene, "tile 4 4");
		screen = Play.TapLabel(scene, screen, "Stay");
		Play.Do(scene, MENU);
		return Play.Do(scene, MENU_EXIT);
	}

	[Fact]
	public void ContinueResumesTheSuspendedBattleAfterANewStart()
	{
		using (Scene scene = Start(false)) {
			string screen = PlayAndExitToMainMenu(scene);
			Assert.Contains("text \"Continue\"", screen);
		}
		// A second scene over the same folders has only the saved files to go on, so the battle it
		// resumes must come from the suspend save.
		using (Scene scene = Start(false)) {
			string screen = scene.Execute("wait");
			screen = Play.TapLabel(scene, screen, "Continue");

			Assert.Contains("== battlefield", screen);
			// "done" marks Aldric as having acted, following the Stay order before the exit.
			Assert.Contains("ally Aldric the Fighter (4,4) HP 40/40 done", screen);
			Assert.Contains("ally Bera the Archer (2,5)", screen);
			Assert.Equal(1, scene.GetRegistry().sm.GetScenId());
		}
	}

	[Fact]
	public void LinkAndRestoreInTheLoadPanelBringBackTheCloudSaves()
	{
		using (Scene scene = Start(false)) {
			PlayAndExitToMainMenu(scene);
		}
		// Every local save moves into the cloud folder under its prefixed name, so the next start
		// has no local saves and only the restore can bring them back.
		Directory.CreateDirectory(cloudDir);
		foreach (string file in Directory.GetFiles(dataDir)) {
			File.Move(file, Path.Combine(cloudDir, GameConfiguration.DROPBOX_PREFIX + Path.GetFileName(file)));
		}

		using (Scene scene = Start(false)) {
			string screen = scene.Execute("wait");
			Assert.DoesNotContain("\"Continue\"", screen);
			screen = Play.TapLabel(scene, screen, "Load");
			screen = Play.TapLabel(scene, screen, "Link");
			screen = TapSprite(scene, screen, "Yes");
			Assert.Contains("Dropbox linked successfully.", screen);
			// Frames run for fixed times after linking (2.5 s) and after restoring (6.5 s), which
			// the cloud work is expected to finish within.
			RunFrames(scene, 2.5f);

			screen = Play.TapLabel(scene, scene.PrintScreen(), "Restore");
			TapSprite(scene, screen, "Yes");
			RunFrames(scene, 6.5f);
			screen = Play.Do(scene, RIGHT_BUTTON);

			Assert.Contains("text \"Continue\"", screen);
			// The main menu offering "Continue" and a local slot5 show the suspend save came back
			// from the cloud.
			Assert.True(File.Exists(Path.Combine(dataDir, "slot5")));
		}
	}

	[Fact]
	public void BackupFromTheCampSavePanelLinksAndUploads()
	{
		using (Scene scene = Start(false)) {
			PlayAndExitToMainMenu(scene);
			// The three fixed taps after Menu lead to a screen showing a decision point, where
			// Menu then offers "Save game".
			string screen = Play.TapLabel(scene, scene.PrintScreen(), "Continue");
			Play.Do(scene, MENU);
			Play.Do(scene, "tap 320 504");
			Play.Do(scene, "tap 218 480");
			screen = Play.Do(scene, "tap 320 480");
			Assert.Contains("object decision point", screen);
			screen = Play.Do(scene, MENU);
			screen = Play.TapLabel(scene, screen, "Save game");

			// The first Backup tap on an unlinked client goes through linking; only the second
			// Backup tap uploads.
			screen = Play.TapLabel(scene, screen, "Backup");
			screen = TapSprite(scene, screen, "Yes");
			Assert.Contains("Dropbox linked successfully.", screen);
			RunFrames(scene, 2.5f);
			screen = Play.TapLabel(scene, scene.PrintScreen(), "Backup");
			TapSprite(scene, screen, "Yes");
			RunFrames(scene, 6.5f);

			Assert.Contains("Backup complete.", scene.PrintScreen());
			// The cloud copy must match the local slot5 byte for byte.
			Assert.Equal(File.ReadAllBytes(Path.Combine(dataDir, "slot5")), File.ReadAllBytes(Path.Combine(cloudDir, GameConfiguration.DROPBOX_PREFIX + "slot5")));
		}
	}

	// an Info file as the old Java version wrote it (big-endian ints, modified UTF-8 strings with a 2-byte length)
	private static byte[] JavaInfo(params string[] labels)
	{
		MemoryStream ms = new MemoryStream();
		// Two big-endian 32-bit ints, 3 and 1, come before the labels.
		byte[] header = { 0, 0, 0, 3, 0, 0, 0, 1 };
		ms.Write(header, 0, header.Length);
		foreach (string label in labels) {
			byte[] text = Encoding.UTF8.GetBytes(label);
			// The length goes out high byte first, then low byte; a 23-byte label writes 0x00,
			// 0x17. Only the low 16 bits are kept. Every label here is ASCII, so the plain UTF-8
			// bytes match the modified UTF-8 form.
			ms.WriteByte((byte)(text.Length >> 8));
			ms.WriteByte((byte)text.Length);
			ms.Write(text, 0, text.Length);
		}
		return ms.ToArray();
	}

	[Fact]
	public void ImportCopiesTheOldSavesFromTheAndroidFolder()
	{
		string oldSaves = Path.Combine(androidDir, "kingturn");
		Directory.CreateDirectory(oldSaves);
		// The Load panel later shows this first label only up to the "@", as "#1 Won: 2  old".
		File.WriteAllBytes(Path.Combine(oldSaves, "Info"), JavaInfo("#1 Won: 2  old@Prologue", "<empty slot 2>", "<empty slot 3>",
			"<empty slot 4>", "<autosave>", "<empty slot 7>", "<empty slot 5>"));
		File.WriteAllBytes(Path.Combine(oldSaves, "slot0"), new byte[] { 7, 1, 2 });

		using (Scene scene = Start(true)) {
			string screen = scene.Execute("wait");
			screen = Play.TapLabel(scene, screen, "Options");
			screen = Play.TapLabel(scene, screen, "Import old game saves");
			screen = Play.TapLabel(scene, screen, "Import");
			TapSprite(scene, screen, "Yes");
			screen = scene.Execute("wait");

			Assert.Contains("Slot 1 entry found.^Import complete.", screen);
			// The slot file must arrive in the new data folder with its bytes unchanged.
			Assert.Equal(new byte[] { 7, 1, 2 }, File.ReadAllBytes(Path.Combine(dataDir, "slot0")));

			screen = Play.TapLabel(scene, screen, "Close");
			Assert.Contains("text \"Blocking buddies - On\"", screen);
			screen = Play.Do(scene, RIGHT_BUTTON);
			screen = Play.TapLabel(scene, screen, "Load");
			Assert.Contains("text \"#1 Won: 2  old\"", screen);
		}
	}

	[Fact]
	public void OptionsChangedAreThereAfterANewStart()
	{
		using (Scene scene = Start(false)) {
			string screen = scene.Execute("wait");
			screen = Play.TapLabel(scene, screen, "Options");
			// Each tap moves an option to its next value: 3 Strategist becomes 4 Master, Off
			// becomes On, and On becomes Off, as the second start's asserts show.
			screen = Play.TapLabel(scene, screen, "Difficulty - 3 Strategist");
			screen = Play.TapLabel(scene, screen, "Perma Knockout - Off");
			screen = Play.TapLabel(scene, screen, "Blocking buddies - On");
			screen = Play.Do(scene, RIGHT_BUTTON);
			Assert.Contains("text \"New campaign\"", screen);
		}
		// a new process starts with the initial values (reset again at the end for the other tests)
		try {
			// GameOptions are static and would still hold the changed values inside this process.
			// With them put back to the defaults first, the values the next scene shows must have
			// been loaded from what the first scene stored.
			ResetOptions();
			using (Scene scene = Start(false)) {
				string screen = scene.Execute("wait");
				screen = Play.TapLabel(scene, screen, "Options");

				Assert.Contains("text \"Difficulty - 4 Master\"", screen);
				Assert.Contains("text \"Perma Knockout - On\"", screen);
				Assert.Contains("text \"Blocking buddies - Off\"", screen);
				Assert.Equal(GameOptions.DIFFICULTY_MASTER, GameOptions.difficulty);
			}
		}
		finally {
			// Runs even when an assert fails, so later tests in the same process start from the
			// default options.
			ResetOptions();
		}
	}

	private static void ResetOptions()
	{
		GameOptions.difficulty = GameOptions.DIFFICULTY_STRATEGIST;
		GameOptions.flagPermaKnockout = false;
		GameOptions.flagBlockingBuddies = true;
	}

	[Fact]
	public void ManualOpensTheVideo()
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		using (Scene scene = Start(false)) {
			string screen = scene.Execute("wait");
			// Output is captured only around the tap, and the finally block restores the console
			// even if the tap fails.
			Console.SetOut(output);
			try {
				screen = Play.TapLabel(scene, screen, "Manual (video & pdf)");
			}
			finally {
				Console.SetOut(console);
			}
			// The tap is expected to print a request to open the manual's video, and the main menu
			// stays active afterwards.
			Assert.Contains("OpenURL: http://www.youtube.com/watch?v=RRpli7agW4E", output.ToString());
			Assert.True(scene.controller.mainMenu.IsActive());
		}
	}

	[Fact]
	public void BuyAndRestoreStayHiddenWithTheFullVersion()
	{
		using (Scene scene = Start(false)) {
			string screen = scene.Execute("wait");

			Assert.Contains("text \"Manual (video & pdf)\"", screen);
			Assert.DoesNotContain("Buy full version", screen);
			Assert.DoesNotContain("Restore purchase", screen);
			// With the full version owned, the menu lists the manual entry, and neither store
			// entry appears.
			Assert.True(scene.GetRegistry().iap.IsFullVersion());
		}
	}

	[Fact]
	public void BackKeyQuitsOnAndroid()
	{
		// Application.Quit ends the process, so the start program runs as its own process
		string host = typeof(Scene).Assembly.Location;
		ProcessStartInfo start = new ProcessStartInfo("dotnet");
		start.ArgumentList.Add(host);
		foreach (string arg in new string[] { "--data", dataDir, "--android", androidDir, "--cloud", cloudDir }) {
			start.ArgumentList.Add(arg);
		}
		start.RedirectStandardInput = true;
		start.RedirectStandardOutput = true;
		start.RedirectStandardError = true;
		using (Process process = Process.Start(start)) {
			// All commands are written up front and input is then closed. The asserts require the
			// first wait to be echoed and the main menu to be printed, while no "> back" line
			// appears and the exit code is 0.
			process.StandardInput.Write("wait\nback\nwait\nscreen\n");
			process.StandardInput.Close();
			// Output is read to the end before waiting, so a full output pipe can't stall the
			// child; the wait itself is limited to 60 s.
			string output = process.StandardOutput.ReadToEnd();
			Assert.True(process.WaitForExit(60000));

			Assert.Equal(0, process.ExitCode);
			Assert.Contains("> wait", output);
			Assert.Contains("text \"New campaign\"", output);
			Assert.DoesNotContain("> back", output);
		}
	}
}
