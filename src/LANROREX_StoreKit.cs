/***********************************************
  * LANROREX_StoreKit
  ***********************************************/

using UnityEngine;


/// <summary>
/// The game's side of the platform's in-app store: keeps the billz packs' product identifiers
/// (from the server's pack list), buys a pack or recovers the paid ones, and sends the answer
/// (a StoreKitCollection.eResponseType) to the object that asked, by the method name it gave.
/// Only the mobile builds have a store.
/// </summary>
public class LANROREX_StoreKit : MonoBehaviour
{
	#region :: VARIABLES ::
	#region :::: Public ::::
	/// <summary>
	/// One identifier per pack button (LANROREX_DataManager.SetIAPItems fills them in order).
	/// </summary>
	public string[]		tsProductIdentifiers = new string[5];
	#endregion

	#region :::: Private ::::
	private GameObject	goCallBack;
	private string		sCallBackName;
	#endregion
	#endregion

	#region ::: METHODS :::
	// Called by Unity.
	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	#region :::: Store ::::
	/// <summary>
	/// Buys one pack; answers purchaseSuccessful, purchaseFailed, or noMarketFound off mobile.
	/// </summary>
	public void BuyItem(string _sProductIdentifier, GameObject _goCallBack, string _sCallBackName)
	{
		goCallBack = _goCallBack;
		sCallBackName = _sCallBackName;

		if (!LANROREX_StaticFunctions.GetIsMobileDevice())
		{
			SendResponse(StoreKitCollection.eResponseType.noMarketFound);
			return;
		}

		PlatformStore.PurchaseProduct(_sProductIdentifier, OnPurchaseAnswered);
	}

	/// <summary>
	/// Recovers the packs paid and not received; answers purchaseSuccessful,
	/// noPendingTransactions, or noMarketFound off mobile.
	/// </summary>
	public void RecoverItems(GameObject _goCallBack, string _sCallBackName)
	{
		goCallBack = _goCallBack;
		sCallBackName = _sCallBackName;

		if (!LANROREX_StaticFunctions.GetIsMobileDevice())
		{
			SendResponse(StoreKitCollection.eResponseType.noMarketFound);
			return;
		}

		PlatformStore.RestoreTransactions(OnRestoreAnswered);
	}

	private void OnPurchaseAnswered(string _sProductIdentifier, bool _bPaid)
	{
		if (_bPaid)
		{
			SendResponse(StoreKitCollection.eResponseType.purchaseSuccessful);
		}
		else
		{
			SendResponse(StoreKitCollection.eResponseType.purchaseFailed);
		}
	}

	private void OnRestoreAnswered(string[] _tsProductIdentifiers)
	{
		if (_tsProductIdentifiers.Length == 0)
		{
			SendResponse(StoreKitCollection.eResponseType.noPendingTransactions);
		}
		else
		{
			SendResponse(StoreKitCollection.eResponseType.purchaseSuccessful);
		}
	}

	private void SendResponse(StoreKitCollection.eResponseType _eResponseType)
	{
		if (goCallBack != null)
		{
			goCallBack.SendMessage(sCallBackName, _eResponseType, SendMessageOptions.DontRequireReceiver);
		}
	}
	#endregion
	#endregion
}
