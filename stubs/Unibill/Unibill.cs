// Stand-in for the Unibill in-app billing plug-in: a store where nothing has been paid.
using System;
using System.Collections.Generic;

public enum UnibillState
{
	SUCCESS,
	SUCCESS_WITH_ERRORS,
	CRITICAL_ERROR
}

public class PurchasableItem
{
	public string Id { get; private set; }

	internal PurchasableItem(string id)
	{
		Id = id;
	}
}

public static class Unibiller
{
	private static readonly PurchasableItem FULL_VERSION = new PurchasableItem("full_version");
	private static readonly Dictionary<PurchasableItem, int> purchases = new Dictionary<PurchasableItem, int>();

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
		int count;
		return purchases.TryGetValue(item, out count) ? count : 0;
	}

	public static void restoreTransactions()
	{
		if (onTransactionsRestored != null) onTransactionsRestored(true);
	}

	public static void initiatePurchase(PurchasableItem item, string developerPayload)
	{
		if (onPurchaseCancelled != null) onPurchaseCancelled(item);
	}

	// for tests only: records a purchase of the item as the store would after a payment
	public static void SetPurchaseCountForTest(PurchasableItem item, int count)
	{
		purchases[item] = count;
	}
}
