// Stand-in for Unity's Application and Debug: paths and platform set by the start program, log to stderr.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		Android = 11,
		LinuxPlayer = 13
	}

	public static class Application
	{
		private static string persistentPath = Path.Combine(AppContext.BaseDirectory, "persistent");
		public static string dataPath = AppContext.BaseDirectory;
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

		// created on first use, as Unity guarantees the folder exists
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(persistentPath);
				return persistentPath;
			}
			set { persistentPath = value; }
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL: " + url);
		}

		public static void Quit()
		{
			Environment.Exit(0);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}
	}
}
