// Stands in for the Boxit2 Dropbox plug-in's BoxitClient: the "cloud" is the local folder cloudFolder, and linking signs in at once.
using System.IO;
using UnityEngine;

namespace Boxit2
{
	public class BoxitClient : MonoBehaviour
	{
		public string cloudFolder;
		private bool linked;

		public void Link()
		{
			linked = true;
		}

		public bool IsLinked()
		{
			return linked;
		}

		public void Upload(string path, byte[] content)
		{
			Directory.CreateDirectory(cloudFolder);
			File.WriteAllBytes(GetFilePath(path), content);
		}

		public byte[] Download(string path)
		{
			if (!Exists(path))
			{
				return null;
			}
			return File.ReadAllBytes(GetFilePath(path));
		}

		public void Delete(string path)
		{
			File.Delete(GetFilePath(path));
		}

		public bool Exists(string path)
		{
			return File.Exists(GetFilePath(path));
		}

		private string GetFilePath(string path)
		{
			return Path.Combine(cloudFolder, path.TrimStart('/'));
		}
	}
}
