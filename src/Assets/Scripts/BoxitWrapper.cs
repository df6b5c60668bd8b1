/*
 * Moves the game's save files between local storage and a cloud client: each save name maps to a
 * file under the persistent data path and to a prefixed cloud path. Backup pushes the local set to
 * the cloud, and Restore or SynchronizePull pulls the cloud set into the local files. Both
 * directions need "Info", the first entry of SAVE_FILES, on their source side; without it they
 * stop and set flagBackupError, which IsBackupError reports and each new run resets.
 */
using System.IO;
using UnityEngine;

public class BoxitWrapper : IMyCloud
{
	/// <summary>
	/// The first entry gates every backup and restore; the other names are written or deleted
	/// together with it.
	/// </summary>
	private static readonly string[] SAVE_FILES = { "Info", "slot0", "slot1", "slot2", "slot3", "slot4", "slot5", "slot6" };

	private SystemRegistry mReg;
	private Boxit2.BoxitClient client;
	private bool flagBackupError;

	public BoxitWrapper(SystemRegistry reg, Boxit2.BoxitClient c)
	{
		mReg = reg;
		client = c;
	}

	public byte[] LoadFromCloudFile(string filename)
	{
		return client.Download(GetCloudPath(filename));
	}

	public void SaveToCloudFile(string filename, byte[] byteArray)
	{
		client.Upload(GetCloudPath(filename), byteArray);
	}

	/// <summary>
	/// The outcome goes to the load/save panel callbacks instead of a return value.
	/// </summary>
	public void Link()
	{
		client.Link();
		if (client.IsLinked())
		{
			mReg.game.panelLoadSave.CallbackLinkSuccessful();
		}
		else
		{
			mReg.game.panelLoadSave.CallbackLinkFailed();
		}
	}

	public bool IsLinked()
	{
		return client.IsLinked();
	}

	public void DownloadFile(string filename)
	{
		File.WriteAllBytes(GetLocalPath(filename), client.Download(GetCloudPath(filename)));
	}

	public long UploadFile(string filename)
	{
		byte[] content = File.ReadAllBytes(GetLocalPath(filename));
		client.Upload(GetCloudPath(filename), content);
		return content.Length;
	}

	/// <summary>
	/// Silent mode only skips the failure message; the completion callback runs in both modes, even
	/// after a failed pull.
	/// </summary>
	public void SynchronizePull(bool silentMode)
	{
		if (silentMode)
		{
			RestoreFiles();
		}
		else
		{
			Restore();
		}
		mReg.game.panelLoadSave.CallbackSynchronizePullComplete();
	}

	public string GetCloudName()
	{
		return "Dropbox";
	}

	public void DelteFile(string filename)
	{
		client.Delete(GetCloudPath(filename));
	}

	public bool ExistsFile(string filename)
	{
		return client.Exists(GetCloudPath(filename));
	}

	// replaces all game saves in the cloud with the local ones
	public void Backup()
	{
		flagBackupError = false;
		try
		{
			if (!File.Exists(GetLocalPath(SAVE_FILES[0])))
			{
				flagBackupError = true;
				return;
			}
			// A save missing locally is also deleted in the cloud, so the cloud ends up holding
			// the same set of files as the local folder.
			foreach (string filename in SAVE_FILES)
			{
				if (File.Exists(GetLocalPath(filename)))
				{
					UploadFile(filename);
				}
				else
				{
					DelteFile(filename);
				}
			}
		}
		catch
		{
			flagBackupError = true;
		}
	}

	public void Restore()
	{
		RestoreFiles();
		if (flagBackupError)
		{
			mReg.game.DisplayIAPMessage("Restore from Dropbox failed!", 3.0f);
		}
	}

	// replaces all local game saves with the ones in the cloud, if there are any
	private void RestoreFiles()
	{
		flagBackupError = false;
		try
		{
			if (!ExistsFile(SAVE_FILES[0]))
			{
				flagBackupError = true;
				return;
			}
			// Every file is downloaded into memory before any local file is touched, so a failed
			// or null download, turned into an IOException, leaves the local saves as they were.
			byte[][] contents = new byte[SAVE_FILES.Length][];
			for (int i = 0; i < SAVE_FILES.Length; i++)
			{
				if (ExistsFile(SAVE_FILES[i]))
				{
					contents[i] = LoadFromCloudFile(SAVE_FILES[i]) ?? throw new IOException(SAVE_FILES[i]);
				}
			}
			for (int i = 0; i < SAVE_FILES.Length; i++)
			{
				// Each local save is deleted and only those found in the cloud are written back,
				// so a local slot absent from the cloud disappears.
				File.Delete(GetLocalPath(SAVE_FILES[i]));
				if (contents[i] != null)
				{
					File.WriteAllBytes(GetLocalPath(SAVE_FILES[i]), contents[i]);
				}
			}
		}
		catch
		{
			flagBackupError = true;
		}
	}

	public bool IsBackupError()
	{
		return flagBackupError;
	}

	private string GetCloudPath(string filename)
	{
		return "/" + GameConfiguration.DROPBOX_PREFIX + filename;
	}

	private string GetLocalPath(string filename)
	{
		return Application.persistentDataPath + "/" + filename;
	}
}
