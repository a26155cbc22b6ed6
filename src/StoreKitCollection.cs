/***********************************************
  * StoreKitCollection
  ***********************************************/


public class StoreKitCollection
{
	/// <summary>
	/// Answers of a purchase or a recovery, as GUI_Billz shows them.
	/// </summary>
	public enum eResponseType
	{
		cantMakePaiement,
		noMarketFound,
		purchaseSuccessful,
		purchaseFailed,
		ServerCommunicationError,
		ServerCommunicationErrorBeforeConsumme,
		purchaseRefused,
		noPendingTransactions
	}
}
