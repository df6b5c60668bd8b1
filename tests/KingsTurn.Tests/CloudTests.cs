/*
 * Backs up and restores save files between a local data folder and a cloud folder, each test
 * instance getting its own temporary root that holds both. The constructor points
 * Application.persistentDataPath at the data folder and the client's cloudFolder at the cloud
 * folder, then links the client. After that, tests either drive BoxitWrapper directly or play
 * through the game's Load screen. The scene tests build a game under root/game and poll the
 * printed screen frame by frame for the result message. Dispose deletes the whole root, including
 * whatever those scenes wrote.
 */
using System;
using System.IO;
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
			// The "N" format gives 32 hex digits with no hyphens, so parallel test instances never
			// share a folder.
			string root = Path.Combine(Path.GetTempPath(), "kingsturn-cloud-" + Guid.NewGuid().ToString("N"));
			dataDir = Path.Combine(root, "data");
			cloudDir = Path.Combine(root, "cloud");
			Directory.CreateDirectory(dataDir);
			Directory.CreateDirectory(cloudDir);
			Application.persistentDataPath = dataDir;

			client = new GameObject("Boxit").AddComponent<Boxit2.BoxitClient>();
			client.cloudFolder = cloudDir;
			cloud = new BoxitWrapper(new SystemRegistry(), client);
			// Linking happens once per instance, before any test runs, so Backup and Restore see a
			// linked client; the first test asserts IsLinked before going on.
			client.Link();
		}

		public void Dispose()
		{
			// dataDir's parent is the root, so this recursive delete also removes the cloud folder
			// and any root/game folder a scene test created.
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
			// Each cloud copy is the save's file name with DROPBOX_PREFIX in front of it.
			Assert.True(File.Exists(Path.Combine(cloudDir, GameConfiguration.DROPBOX_PREFIX + "Info")));
			Assert.True(File.Exists(Path.Combine(cloudDir, GameConfiguration.DROPBOX_PREFIX + "slot0")));

			// Diverges the local folder from the backup in three ways: a backed-up file goes
			// missing, one is overwritten with other bytes, and one appears that has no cloud
			// copy.
			File.Delete(Path.Combine(dataDir, "Info"));
			WriteSave("slot0", new byte[] { 9, 9, 9 });
			WriteSave("slot2", new byte[] { 7 });

			// The asserts below require the restore to bring back the backed-up bytes and also
			// remove slot2, so the local folder ends up matching the cloud set rather than a merge
			// of the two.
			cloud.Restore();
			Assert.False(cloud.IsBackupError());
			Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(dataDir, "Info")));
			Assert.Equal(new byte[] { 4, 5 }, File.ReadAllBytes(Path.Combine(dataDir, "slot0")));
			Assert.Equal(new byte[] { 6 }, File.ReadAllBytes(Path.Combine(dataDir, "slot6")));
			Assert.False(File.Exists(Path.Combine(dataDir, "slot2")));
		}

		/// <summary>
		/// Checks the screen before running each frame, so text already shown returns true at once;
		/// it returns false when the wall-clock limit passes first, and at once if seconds is zero
		/// or less.
		/// </summary>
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

		// main menu -> Load -> Link -> Yes, until the link is confirmed
		private static void LinkOnTheLoadScreen(Scene scene)
		{
			scene.Execute("wait");
			Play.Tap(scene, scene.PrintScreen(), "Load");
			scene.Execute("wait");
			Play.Tap(scene, scene.PrintScreen(), "Link");
			scene.Execute("wait");
			Play.Tap(scene, scene.PrintScreen(), "Yes");
			Assert.True(FramesUntilShown(scene, "Dropbox linked successfully.", 2f));
			scene.Execute("wait");
		}

		[Fact]
		public void RestoreFromAnEmptyCloudOnTheLoadScreenReportsTheError()
		{
			// Play.NewScene(dir) puts the scene's data in dir/data and its cloud in dir/cloud, so
			// this game's cloud folder under the root is empty.
			string root = Path.GetDirectoryName(dataDir);
			using (Scene scene = Play.NewScene(Path.Combine(root, "game"))) {
				LinkOnTheLoadScreen(scene);

				string info = Path.Combine(Application.persistentDataPath, "Info");
				// The test taps Yes only when a local Info exists, expecting a confirmation in
				// that case, and then requires the failed restore to leave Info's bytes as they
				// were.
				byte[] infoBefore = File.Exists(info) ? File.ReadAllBytes(info) : null;
				Play.Tap(scene, scene.PrintScreen(), "Restore");
				if (infoBefore != null) {
					scene.Execute("wait");
					Play.Tap(scene, scene.PrintScreen(), "Yes");
				}

				Assert.True(FramesUntilShown(scene, "Restore from Dropbox failed!", 15f));
				Assert.True(scene.GetRegistry().myCloud.IsBackupError());
				if (infoBefore != null) {
					Assert.Equal(infoBefore, File.ReadAllBytes(info));
				}
			}
		}

		[Fact]
		public void RestoreThatFailsPartwayKeepsTheLocalSaves()
		{
			string game = Path.Combine(Path.GetDirectoryName(dataDir), "game");
			using (Scene scene = Play.NewScene(game)) {
				LinkOnTheLoadScreen(scene);

				string local = Application.persistentDataPath;
				File.WriteAllBytes(Path.Combine(local, "slot0"), new byte[] { 4, 5 });
				File.WriteAllBytes(Path.Combine(local, "slot3"), new byte[] { 6 });
				// Info is read after linking; ReadAllBytes throws if the scene hasn't written it
				// by then.
				byte[] info = File.ReadAllBytes(Path.Combine(local, "Info"));
				Directory.CreateDirectory(Path.Combine(game, "cloud"));
				foreach (string name in new string[] { "Info", "slot0", "slot3" }) {
					// Every cloud copy holds the single byte 9, so any file that reached the local
					// folder would show up in the checks after the lock is released.
					File.WriteAllBytes(Path.Combine(game, "cloud", GameConfiguration.DROPBOX_PREFIX + name), new byte[] { 9 });
				}

				// another program holds the cloud's slot3, so its download fails
				using (new FileStream(Path.Combine(game, "cloud", GameConfiguration.DROPBOX_PREFIX + "slot3"), FileMode.Open, FileAccess.Read, FileShare.None)) {
					Play.Tap(scene, scene.PrintScreen(), "Restore");
					scene.Execute("wait");
					Play.Tap(scene, scene.PrintScreen(), "Yes");
					Assert.True(FramesUntilShown(scene, "Restore from Dropbox failed!", 15f));
				}
				// Info and slot0 had readable cloud copies, yet they keep their old bytes too, so
				// a restore that fails on one file writes none of them.
				Assert.Equal(info, File.ReadAllBytes(Path.Combine(local, "Info")));
				Assert.Equal(new byte[] { 4, 5 }, File.ReadAllBytes(Path.Combine(local, "slot0")));
				Assert.Equal(new byte[] { 6 }, File.ReadAllBytes(Path.Combine(local, "slot3")));
			}
		}

		[Fact]
		public void BackupWithoutLocalSavesReportsTheError()
		{
			// The constructor writes no saves, so dataDir is empty here.
			cloud.Backup();

			Assert.True(cloud.IsBackupError());
		}
	}
}
