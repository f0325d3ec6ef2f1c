// Stand-in for the Unibill billing service, not rebuilt: it answers unpaid. No purchase completes and
// GetPurchaseCount stays 0, unless a test completes the purchase last asked for with CompletePurchase.
using System;
using System.Collections.Generic;

public enum UnibillState { SUCCESS }

public class PurchasableItem { }

public static class Unibiller
{
	static Dictionary<string, int> purchases = new Dictionary<string, int>();
	static string askedFor;

	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchasableItem> onPurchaseComplete;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<PurchasableItem> onPurchaseCancelled;

	public static bool Initialised { get; private set; }

	public static void Initialise()
	{
		Initialised = true;
		onBillerReady?.Invoke(UnibillState.SUCCESS);
	}

	public static int GetPurchaseCount(string id)
	{
		int count;
		purchases.TryGetValue(id, out count);
		return count;
	}

	public static void initiatePurchase(string id)
	{
		askedFor = id;
		onPurchaseFailed?.Invoke(new PurchasableItem());
	}

	// A test's own call only: what the store would answer had the player paid.
	public static void CompletePurchase()
	{
		if (askedFor == null)
			return;
		purchases[askedFor] = GetPurchaseCount(askedFor) + 1;
		onPurchaseComplete?.Invoke(new PurchasableItem());
		askedFor = null;
	}
}
