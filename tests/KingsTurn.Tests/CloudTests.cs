using System;
using System.IO;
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

		[Fact]
		public void RestoreFromAnEmptyCloudReportsTheErrorAndKeepsTheLocalSaves()
		{
			WriteSave("Info", new byte[] { 1, 2, 3 });

			cloud.Restore();

			// PanelLoadSave asks IsBackupError() to tell the player that the cloud operation failed
			Assert.True(cloud.IsBackupError());
			Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(dataDir, "Info")));
		}

		[Fact]
		public void BackupWithoutLocalSavesReportsTheError()
		{
			cloud.Backup();

			Assert.True(cloud.IsBackupError());
		}
	}
}
