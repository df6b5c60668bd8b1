// The start program: dotnet run --project host [-- --data DIR] [--android STORAGE_DIR] [--cloud DIR]
using System;
using System.IO;

namespace KingsTurn.Host
{
	public static class Program
	{
		private const string USAGE = "usage: KingsTurn.Host [--data DIR] [--android STORAGE_DIR] [--cloud DIR]\n"
			+ "commands: tap X Y | longtap X Y | drag X1 Y1 X2 Y2 | tile C R | longtile C R | wheel D | back | wait | screen | quit";

		/// <summary>
		/// Parses the options, builds the scene and runs one frame, then reads one command per line
		/// from standard input until input ends or a command makes Execute return null, which is
		/// what quit does.
		/// </summary>
		public static int Main(string[] args)
		{
			string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
			string dataDir = Path.Combine(home, ".kingsturn", "data");
			string cloudDir = Path.Combine(home, ".kingsturn", "cloud");
			string androidStorageDir = null;
			// Options are read in pairs. An unknown word, or a known flag given as the last
			// argument with no value, prints the usage and exits with code 2 before anything is
			// built.
			for (int i = 0; i < args.Length; i++) {
				if (i + 1 < args.Length && args[i] == "--data") {
					dataDir = args[++i];
				}
				else if (i + 1 < args.Length && args[i] == "--android") {
					androidStorageDir = args[++i];
				}
				else if (i + 1 < args.Length && args[i] == "--cloud") {
					cloudDir = args[++i];
				}
				else {
					Console.Error.WriteLine(USAGE);
					return 2;
				}
			}

			Scene scene = Scene.Build(dataDir, androidStorageDir, cloudDir);
			scene.Frame();
			string line;
			// Each screen is printed after the trimmed command it answers and flushed at once, so
			// a process driving this one can read each reply as soon as it is written.
			while ((line = Console.ReadLine()) != null) {
				string screen = scene.Execute(line);
				if (screen == null) {
					break;
				}
				Console.WriteLine("> " + line.Trim());
				Console.Write(screen);
				Console.Out.Flush();
			}
			return 0;
		}
	}
}
