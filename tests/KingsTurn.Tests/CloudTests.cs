using System;
using System.IO;
using System.Text.RegularExpressions;
using KingsTurn.Host;
using UnityEngine;
using Xunit;

namespace KingsTurn.Tests
{
	public class CloudTests : IDisposable
	{
		private readonly string dataDir;
		private readonly string cloudDir;
		private readonly Boxit2.BoxitClient client;
		private readonly BoxitWrapper cloud;

		public CloudTests()
		{
			string root = Path.Combine(Path.GetTempPath(), "kingsturn-cloud-" + Guid.NewGuid().ToString("N"));
			dataDir = Path.Combine(root, "data");
			cloudDir = Path.Combine(root, "cloud");
			Directory.CreateDirectory(dataDir);
			Directory.CreateDirectory(cloudDir);
			Application.persistentDataPath = dataDir;

			client = new GameObject("Boxit").AddComponent<Boxit2.BoxitClient>();
			client.cloudFolder = cloudDir;
			cloud = new BoxitWrapper(new SystemRegistry(), client);
			client.Link();
		}

		public void Dispose()
		{
			Directory.Delete(Path.GetDirectoryName(dataDir), true);
		}

		private void WriteSave(string name, byte[] content)
		{
			File.WriteAllBytes(Path.Combine(dataDir, name), content);
		}

		[Fact]
		public void BackupThenRestoreBringsTheSavesBack()
		{
			WriteSave("Info", new byte[] { 1, 2, 3 });
			WriteSave("slot0", new byte[] { 4, 5 });
			WriteSave("slot6", new byte[] { 6 });
			Assert.True(cloud.IsLinked());

			cloud.Backup();
			Assert.False(cloud.IsBackupError());
			Assert.True(File.Exists(Path.Combine(cloudDir, GameConfiguration.DROPBOX_PREFIX + "Info")));
			Assert.True(File.Exists(Path.Combine(cloudDir, GameConfiguration.DROPBOX_PREFIX + "slot0")));

			File.Delete(Path.Combine(dataDir, "Info"));
			WriteSave("slot0", new byte[] { 9, 9, 9 });
			WriteSave("slot2", new byte[] { 7 });

			cloud.Restore();
			Assert.False(cloud.IsBackupError());
			Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(dataDir, "Info")));
			Assert.Equal(new byte[] { 4, 5 }, File.ReadAllBytes(Path.Combine(dataDir, "slot0")));
			Assert.Equal(new byte[] { 6 }, File.ReadAllBytes(Path.Combine(dataDir, "slot6")));
			Assert.False(File.Exists(Path.Combine(dataDir, "slot2")));
		}

		// taps the centre of the text, button or sprite labelled 'label' on the printed screen
		private static void Tap(Scene scene, string label)
		{
			string screen = scene.PrintScreen();
			Match m = Regex.Match(screen, "(\"" + Regex.Escape(label) + "\"|sprite " + Regex.Escape(label) + ") \\[[^\\]]*\\] @(\\d+),(\\d+)");
			Assert.True(m.Success, label + " is not on the screen:\n" + screen);
			scene.Execute("tap " + m.Groups[2].Value + " " + m.Groups[3].Value);
		}

		private static bool FramesUntilShown(Scene scene, string text, float seconds)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(seconds);
			while (DateTime.UtcNow < end) {
				if (scene.PrintScreen().Contains(text)) {
					return true;
				}
				scene.Frame();
			}
			return false;
		}

		[Fact]
		public void RestoreFromAnEmptyCloudOnTheLoadScreenReportsTheError()
		{
			string root = Path.GetDirectoryName(dataDir);
			using (Scene scene = Scene.Build(Path.Combine(root, "game"), null, Path.Combine(root, "emptycloud"))) {
				scene.Execute("wait");
				Tap(scene, "Load");
				scene.Execute("wait");
				Tap(scene, "Link");
				scene.Execute("wait");
				Tap(scene, "Yes");
				Assert.True(FramesUntilShown(scene, "Dropbox linked successfully.", 2f));
				scene.Execute("wait");

				string info = Path.Combine(Application.persistentDataPath, "Info");
				byte[] infoBefore = File.Exists(info) ? File.ReadAllBytes(info) : null;
				Tap(scene, "Restore");
				if (infoBefore != null) {
					scene.Execute("wait");
					Tap(scene, "Yes");
				}

				Assert.True(FramesUntilShown(scene, "Restore from Dropbox failed!", 15f));
				Assert.True(scene.GetRegistry().myCloud.IsBackupError());
				if (infoBefore != null) {
					Assert.Equal(infoBefore, File.ReadAllBytes(info));
				}
			}
		}

		[Fact]
		public void BackupWithoutLocalSavesReportsTheError()
		{
			cloud.Backup();

			Assert.True(cloud.IsBackupError());
		}
	}
}
