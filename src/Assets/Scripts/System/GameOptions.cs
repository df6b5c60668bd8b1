using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Static options, persisted as one binary file in the persistent data path.
/// </summary>
public class GameOptions {
	// difficulty levels; these values are saved into RMS, therefore needed to be ordered
	public const int DIFFICULTY_CASUAL = -2;
	public const int DIFFICULTY_NORMAL = -1;
	public const int DIFFICULTY_STRATEGIST = 0;
	public const int DIFFICULTY_MASTER = 1;
	public const int DIFFICULTY_KING = 2;
	
	// name of dropbox application folder
	public const string DROPBOX_APP_PATH = "";

	// global string for options
	private const string RMS_OPTIONS = "Options";

	public static int musicVol = 70;
	public static bool flagSound = true;
	public static int difficulty;
	public static int currentSortAlgorithm = ComparatorCharEquippedSkills.SORT_BY_ID;
	public static bool flagFirstGameStart = true;
	public static int spawnProbabilityMin = 0; // 0 = random, 1 = often, 2 = very often
	public static string converted = "";
	public static bool flagPermaKnockout = false;
	private static string gameId = GameConfiguration.GAME_ID;
	public static float zoomSensitivity = 2f; // in 1.1.2 this value was added to the RMS; we need to look at it, because its read value may be incompatible
	public static bool flagBlockingBuddies = true; // allow blocking or passing of buddies; passing may come in conflict with overloading
	
	public static bool flagPassingBuddiesAllowed {
		get {
			return !flagBlockingBuddies;
		}
	}
	
	/// <summary>
	/// The field order must match Load exactly.
	/// </summary>
	public static void Save(SystemRegistry reg) {
		try {
			using (FileStream fs = new FileStream(Application.persistentDataPath + "/" + RMS_OPTIONS, FileMode.OpenOrCreate, FileAccess.Write)) {
				using (BinaryWriter w = new BinaryWriter(fs)) {
					w.Write(flagSound);
					w.Write(musicVol);
					w.Write(difficulty);
					// placeholder for the former sort filter
					w.Write(-1);
					w.Write(spawnProbabilityMin);
					w.Write(flagFirstGameStart);
					// Always writes the marker that ends the Android conversion.
					w.Write("converted");
					w.Write(flagPermaKnockout);
					w.Write(gameId);
					// The value is stored as an int, so 2.5 is saved as 2.
					w.Write((int) zoomSensitivity);
					w.Write(flagBlockingBuddies);
					
					w.Close();
				}
			}
		}
		catch {
		}
	}
	
	/// <summary>
	/// A missing file leaves the defaults. A failure midway keeps the fields read so far.
	/// </summary>
	public static void Load(SystemRegistry reg) {
		try {
			using (FileStream fs = new FileStream(Application.persistentDataPath + "/" + RMS_OPTIONS, FileMode.Open, FileAccess.Read)) {
				using (BinaryReader r = new BinaryReader(fs)) {
					r.BaseStream.Seek(0, SeekOrigin.Begin);
					
					flagSound = Platform.ReadBoolean(r, reg.fileSource);
					
					musicVol = Platform.ReadInt(r, reg.fileSource);
					
					difficulty = Platform.ReadInt(r, reg.fileSource);
					
					// read this value but don't use to comprise RMS binary compatibility
					Platform.ReadInt(r, reg.fileSource);
					
					spawnProbabilityMin = Platform.ReadInt(r, reg.fileSource);
					flagFirstGameStart = Platform.ReadBoolean(r, reg.fileSource);
					converted = Platform.ReadString(r, reg.fileSource);
					// Older files end early. Each trailing field is read on its own, so a short
					// file keeps defaults. If gameId or zoom is missing, zoom becomes 3 rather
					// than the field default 2.
					try {
						flagPermaKnockout = Platform.ReadBoolean(r, reg.fileSource);
					}
					catch {
					}
					
					try {
						gameId = Platform.ReadString(r, reg.fileSource);
						
						zoomSensitivity = Platform.ReadInt(r, reg.fileSource);
					}
					catch {
						zoomSensitivity = 3;
					}

					try {
						flagBlockingBuddies = Platform.ReadBoolean(r, reg.fileSource);
					}
					catch {
						// default buddy blocking in case reading the stream reached the end
						flagBlockingBuddies = true;
					}
					
					r.Close();
				}
			}
		}
		catch {
		}
	}
	
	/// <summary>
	/// The leading digit ranks the levels from 1 to 5. Any other value gives "unknown".
	/// </summary>
	public static String GetDifficulty() {
		switch (difficulty) {
		case DIFFICULTY_CASUAL:
			return "1 Casual";
		case DIFFICULTY_NORMAL:
			return "2 Normal";
		case DIFFICULTY_STRATEGIST:
			return "3 Strategist";
		case DIFFICULTY_MASTER:
			return "4 Master";
		case DIFFICULTY_KING:
			return "5 King";
		default:
			return "unknown";
		}
	}
}
