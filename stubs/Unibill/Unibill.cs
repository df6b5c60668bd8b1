// Stand-in for the Unibill in-app billing plug-in: a store where nothing has been paid.
using System;
using System.Collections.Generic;

public enum UnibillState
{
	SUCCESS
}

public class PurchasableItem
{
}

public static class Unibiller
{
	private static readonly PurchasableItem FULL_VERSION = new PurchasableItem();

	public static event Action<UnibillState> onBillerReady;
	public static event Action<bool> onTransactionsRestored;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<PurchasableItem> onPurchaseComplete;

	public static PurchasableItem[] AllPurchasableItems
	{
		get { return new PurchasableItem[] { FULL_VERSION }; }
	}

	public static PurchasableItem[] AllNonConsumablePurchasableItems
	{
		get { return new PurchasableItem[] { FULL_VERSION }; }
	}

	public static void Initialise(List<PurchasableItem> runtimeProducts)
	{
		if (onBillerReady != null) onBillerReady(UnibillState.SUCCESS);
	}

	public static int GetPurchaseCount(PurchasableItem item)
	{
		return 0;
	}

	public static void restoreTransactions()
	{
		if (onTransactionsRestored != null) onTransactionsRestored(true);
	}

	public static void initiatePurchase(PurchasableItem item, string developerPayload)
	{
		// This stub cancels every purchase at once and GetPurchaseCount stays 0; Unibill would
		// start a store purchase.
		if (onPurchaseCancelled != null) onPurchaseCancelled(item);
	}
}
