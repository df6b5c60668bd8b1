/*
 * Holds the full-version flag in memory on one shared instance, starting false; buying sets it at
 * once, shows a message and sets the game's full-version tag.
 */
using UnityEngine;
using System.Text.RegularExpressions;

/// <summary>
/// Default version: pure local version (no IAP to that internal point).
/// </summary>
public class IAPDummy: IIAP
{
	private static SystemRegistry mReg; 

	public IAPDummy() { }

	private static IAPDummy instance = null;

	public static IAPDummy GetInstance(SystemRegistry reg) {
		if (instance == null) {
			instance = new IAPDummy();
			mReg = reg;
			Initialize();
		}
		return instance;
	}

	//----------------------

	private static void Initialize()
	{
		// On the first game start the flag is cleared and saved once, using the registry stored
		// just before Initialize runs.
		if (GameOptions.flagFirstGameStart) {
			GameOptions.flagFirstGameStart = false;
			GameOptions.Save(mReg);
		}
	}

	private bool flagFullVersion = false;

	public bool IsFullVersion ()
	{
		return flagFullVersion;
	}

	public void RestoreTransactions() {
	}

	public void BuyFullVersion()
	{
		flagFullVersion = true;
		// Errors from showing the message or setting the tag are ignored, and by then the flag is
		// already set.
		try {
			Regex regex = new Regex("[0-9]");
			mReg.game.DisplayMessage(regex.Replace("224I5454A3454P35345D6u234m55m24y234:34 3F74574u56l489l364 2345v24636924664e34534r75745747s35334i234o25n23 362c4366o364n364634f277ir5354m89235e2348d235.74", string.Empty), 2.5f);
			mReg.game.SetFullVersionTag(true);
		}
		catch {; }
	}

}
