using System.Collections;
using System.Collections.Generic;

//First names of characters; a name in use is locked, so no two living characters share one.
public class NameDB
{
	private static string[] NAMES_MALE = {
		"Aldric", "Bertram", "Cedric", "Dorian", "Edmund", "Falk", "Gawain", "Harald", "Ivo", "Jorund"
	};

	private static string[] NAMES_FEMALE = {
		"Adela", "Brida", "Cora", "Dagny", "Elin", "Freya", "Gisla", "Hilda", "Ingrid", "Jutta"
	};

	private static List<string> lockedNames = new List<string>();

	public static string GetUniqueName(int gender) {
		string[] names = gender == 1 ? NAMES_FEMALE : NAMES_MALE;
		List<string> freeNames = new List<string>();
		foreach (string name in names) {
			if (!lockedNames.Contains(name)) {
				freeNames.Add(name);
			}
		}
		if (freeNames.Count > 0) {
			return freeNames[Randomizer.getInt(0, freeNames.Count - 1)];
		}
		// all names in use: number them
		for (int no = 2; ; no++) {
			foreach (string name in names) {
				if (!lockedNames.Contains(name + " " + no)) {
					return name + " " + no;
				}
			}
		}
	}

	public static void LockUniqueName(int gender, string name) {
		if (!lockedNames.Contains(name)) {
			lockedNames.Add(name);
		}
	}

	public static void ReleaseUniqueName(int gender, string name) {
		lockedNames.Remove(name);
	}

	//only the names of the pool's characters stay locked
	public static void Reset(CharPool pool) {
		lockedNames.Clear();
		IEnumerator e = pool.GetEnumerator();
		while (e.MoveNext()) {
			Char chr = (Char)e.Current;
			LockUniqueName(chr.GetGender(), chr.GetFirstName());
		}
	}
}
