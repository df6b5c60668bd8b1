/*
 * Always reports the full version and does nothing on purchase or restore; creating its single
 * instance clears the first-start flag without saving the options.
 */
using UnityEngine;

/// <summary>
/// Dedicated Pro version.
/// </summary>
public class IAPAlwaysFullVersion: IIAP
{
	private static IAPAlwaysFullVersion instance = null;

	public static IAPAlwaysFullVersion GetInstance(SystemRegistry reg) {
		if (instance == null) {
			instance = new IAPAlwaysFullVersion();
			Initialize();
		}
		return instance;
	}

	//----------------------

	private static void Initialize()
	{
		GameOptions.flagFirstGameStart = false;
	}

	public bool IsFullVersion ()
	{
		return true;
	}

	public void RestoreTransactions() {
	}

	public void BuyFullVersion() {; }

}
