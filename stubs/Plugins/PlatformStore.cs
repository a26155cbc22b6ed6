// Stand-in for the platform's in-app store plug-in (App Store / Google Play billing) that the game's
// LANROREX_StoreKit wraps. Outside code, not rebuilt: it always answers that the purchase is not paid
// (a purchase fails, a recovery finds nothing to restore). bPaid is for test code only: set to true,
// a purchase answers that it was paid. Nothing in the game, the start or a setting sets it.

public static class PlatformStore
{
	public static bool bPaid = false;

	// Asks the store to sell one product; the answer gives the product and whether it was paid.
	public static void PurchaseProduct(string _sProductId, System.Action<string, bool> _fctAnswer)
	{
		_fctAnswer(_sProductId, bPaid);
	}

	// Asks the store for the paid purchases the game has not received yet.
	public static void RestoreTransactions(System.Action<string[]> _fctAnswer)
	{
		_fctAnswer(new string[0]);
	}
}
