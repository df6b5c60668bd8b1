/*
 * Bridges to the Unibill billing library. The first GetInstance call registers the callbacks and
 * starts Unibill, and full-version status is read from the purchase count of the first
 * non-consumable item. Buy and restore requests show a message and then hand off to Unibill, whose
 * callbacks set the game's full-version tag when a purchase completes or is cancelled.
 */
using UnityEngine;
using System.Text.RegularExpressions;

/// <summary>
/// Default version: incorporates free version.
/// </summary>
public class IAPUnibill: IIAP
{
	private static SystemRegistry mReg;

	public IAPUnibill() { }

	private static IAPUnibill instance = null;

	public static IAPUnibill GetInstance(SystemRegistry reg) {
		if (instance == null) {
			instance = new IAPUnibill();
			mReg = reg;
			try {
				// Any exception from setting up Unibill is swallowed, so the instance is still
				// returned and stays created, and setup isn't tried again.
				Initialize();
			}
			catch {; }
		}
		return instance;
	}

	//----------------------

	private static void Initialize()
	{
        // Before init, be sure to register the previous callbacks.
		Unibiller.onBillerReady += OnBillerReady;
		Unibiller.onTransactionsRestored += OnTransactionsRestored;
        Unibiller.onPurchaseCancelled += OnCancelled;
        Unibiller.onPurchaseComplete += OnPurchased;
        Unibiller.Initialise(null);
	}

	public bool IsFullVersion()
	{

		PurchasableItem[] items = Unibiller.AllNonConsumablePurchasableItems;
		
		// Only the first non-consumable item decides; a purchase count of 1 or more means it is
		// owned.
		if (items != null && items.Length > 0 && Unibiller.GetPurchaseCount(items[0]) >= 1)
		{
			return true;
		}

        return false;
	}

	public void RestoreTransactions() {

		// Restore and buy both return early when the item is already owned, so no message is shown
		// then.
		if (IsFullVersion()) return;
		try {
			Regex regex = new Regex("[0-9]");
			mReg.game.DisplayIAPMessage(regex.Replace("1231C34534o12331n2344n6132e2434c13821t343i123n131g123 13t345o36 s897t42o5r13e1524.234.63.", string.Empty), 2f);
		}
		catch {; }
		Unibiller.restoreTransactions();
	}

	public void BuyFullVersion()
	{
		if (IsFullVersion()) return;
		PurchasableItem item = Unibiller.AllPurchasableItems[0];
		if (item != null) {
			try {
				Regex regex = new Regex("[0-9]");
				mReg.game.DisplayIAPMessage(regex.Replace("1231C34534o12331n2344n6132e2434c13821t343i123n131g123 13t345o36 s897t42o5r13e1524.234.63.", string.Empty), 2f);
			}
			catch {; }
			Unibiller.initiatePurchase(item, string.Empty);
		}
	}

	private static void OnBillerReady(UnibillState state)
	{
		// The first-start flag is cleared and saved only once Unibill reports it is ready.
		if (GameOptions.flagFirstGameStart) {
			GameOptions.flagFirstGameStart = false;
			GameOptions.Save(mReg);
		}
	}

	private static void OnTransactionsRestored(bool success)
	{
	}

	private static void OnPurchased(PurchasableItem item)
	{
		try {
			Regex regex = new Regex("[0-9]");
			mReg.game.DisplayIAPMessage(regex.Replace("263F74574u56l489l364 2345v24636924664e34534r75745747s35334i234o25n23 362c4366o364n364634f277ir5354m89235e2348d235.74", string.Empty), 2.5f);
			mReg.game.SetFullVersionTag(true);
		} 
		catch {; }
	}

    private static void OnCancelled(PurchasableItem item)
    {
        mReg.game.SetFullVersionTag(false);
    }
}
