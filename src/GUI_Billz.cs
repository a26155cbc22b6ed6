/*
 * Shows the in-app currency packs and handles buying and restoring them. When the screen is shown,
 * it fills up to five pack buttons from the price and amount arrays held by the data manager and
 * hides the unused ones. On mobile, a click first tests the connection and then passes the stored
 * product identifier to the store kit. Both the buy path and the recover path end in
 * OnResponseFromBillReceived, which stops the waiting state and shows a localized result. On the
 * web version, returning from pause asks the network manager for a fresh amount, and a flag keeps
 * it to one request at a time.
 */
using UnityEngine;

public class GUI_Billz : GUI_Base
{
	public GameObject goRecoverButton;

	public UILabel lblError;

	/// <summary>
	/// Set when an amount refresh is requested on resume and cleared in OnBillzUpdated; while it is
	/// set, further resumes send no new request.
	/// </summary>
	private bool bIsUpdatingBillz = false;

	/// <summary>
	/// Product identifier of the last clicked pack, kept here because the connection test callback
	/// only receives the JSON answer.
	/// </summary>
	private string sCurItemToBuyName;

	public GameObject[] goBtnPack;

	public GUI_ButtonBillz[] tscrptBtnBillz;

	public UILabel[] lblPrices;

	public UILabel[] lblBillzAmount;

	public event ButtonHandler evtBtnGoBackFromBillzCliked;

	public event ButtonHandler evtConnexionError;


	// ***   GUI Interface   ***

	protected override void GuiShown ()
	{
		base.GuiShown ();

		UpdateGui ();
	}

	// *** Update the buttons depending on the server response about the billz prices and amounts
	private void UpdateGui ()
	{
		lblError.text = string.Empty;


		string[] prices = LANROREX_StaticFunctions.GetDataManager ().GetIAPPrices ();
		string[] amounts = LANROREX_StaticFunctions.GetDataManager ().GetIAPBillzAmounts ();

		// Index i is shared by prices, amounts, both label arrays, the buttons and the store kit
		// identifiers, so each of them needs at least prices.Length entries.
		for (int i=0; i<prices.Length; i++)
		{
			lblPrices[i].text = prices[i];
			lblBillzAmount[i].text = amounts[i];
			tscrptBtnBillz[i].sBillzPackName = LANROREX_StaticFunctions.GetStoreKit().tsProductIdentifiers[i];
		}
		// Hides the pack buttons from prices.Length up to index 4; for example, 3 prices hide
		// buttons 3 and 4. Nothing here activates a button again.
		for (int i=prices.Length;i<5;i++)
		{
			NGUITools.SetActive (goBtnPack[i], false);	
		}
	}

	// *** Update Billz
	private void OnApplicationPause (bool bPause) 
	{
		if (bPause) 
		{
			// App has been paused
		} 
		else 
		{
			// App has returned from pause
			if( Application.platform != RuntimePlatform.Android 
			   && Application.platform != RuntimePlatform.IPhonePlayer 
			&& !bIsUpdatingBillz &&
			   LANROREX_StaticFunctions.GetIsWebVersion ())
			{
				bIsUpdatingBillz = true;
				// We ask to get the updated Billz amount
				Wait(true);
				// OnBillzUpdated, named here, clears both the flag and the waiting state.
				LANROREX_StaticFunctions.GetNetworkManager().UpdateBillzAmount(this.gameObject, "OnBillzUpdated");
			}
		}
	}
	
	public void OnBillzUpdated()
	{
		bIsUpdatingBillz = false;
		Wait(false);
	}

	public void OnBtnRecoverBillzClicked()
	{
		Wait(true, 30f);
		LANROREX_StaticFunctions.GetNetworkManager().TestConnexion(this.gameObject, "OnTestConnexionForRecover");
	}

	public void OnTestConnexionForRecover(LitJson.JsonData data)
	{
		// Only the exact status "success" goes on to the store kit; any other status is shown as a
		// communication error before consumption.
		if (data["status"].ToString() == "success")
		{
			LANROREX_StaticFunctions.GetStoreKit().RecoverItems(this.gameObject, "OnResponseFromBillReceived");
		}
		else
		{
			OnResponseFromBillReceived(StoreKitCollection.eResponseType.ServerCommunicationErrorBeforeConsumme);
		}
	}
	

	// ***   Billz  ***

	public void OnBtnBillzClicked(GameObject _goBtn)
	{
		lblError.text = string.Empty;

		//When the product is mobile we can start the IAP process
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Wait(true);
			// First we test the connexion
			GUI_ButtonBillz scrptBtn = _goBtn.GetComponent<GUI_ButtonBillz>();
			sCurItemToBuyName = scrptBtn.sBillzPackName;
			LANROREX_StaticFunctions.GetNetworkManager().TestConnexion(this.gameObject, "OnTestConnexionForBuy");
		}
		//Web product is redirected to the buying server website
		else
		{
			// Platforms other than Android and iPhone open the shop page in the browser through
			// JavaScript, with no waiting state and no store kit call.
			Application.ExternalEval ("window.open('http://www.game-shop.example/buy')");
		}
	}

	public void OnTestConnexionForBuy(LitJson.JsonData data)
	{
		if (data["status"].ToString() == "success")
		{
			LANROREX_StaticFunctions.GetStoreKit().BuyItem(sCurItemToBuyName, this.gameObject, "OnResponseFromBillReceived");
		}
		else
		{
			OnResponseFromBillReceived(StoreKitCollection.eResponseType.ServerCommunicationErrorBeforeConsumme);
		}
	}


	/// <summary>
	/// Both buy and recover end here. The label defaults to red and turns white only for a
	/// successful purchase or for no pending transactions; a result type not listed keeps red with
	/// its previous text.
	/// </summary>
	public void OnResponseFromBillReceived(StoreKitCollection.eResponseType _eResponseType)
	{
		Wait(false);
		lblError.color = Color.red;
		switch (_eResponseType)
		{
		case StoreKitCollection.eResponseType.cantMakePaiement:
			lblError.text = Language.Get("MAIN_BILL_CANTMAKEPAIEMENT");
			break;
		case StoreKitCollection.eResponseType.noMarketFound:
			lblError.text = Language.Get("MAIN_BILL_NOMARKETFOUND");
			break;
		case StoreKitCollection.eResponseType.purchaseSuccessful:
			// A successful purchase also refreshes the amount, and its callback OnBillzUpdated
			// calls Wait(false) again.
			LANROREX_StaticFunctions.GetNetworkManager().UpdateBillzAmount(this.gameObject, "OnBillzUpdated");
			lblError.text = Language.Get("MAIN_BILL_PURCHASESUCCESSFULL");
			lblError.color = Color.white;
			break;
		case StoreKitCollection.eResponseType.purchaseFailed:
			//Try again display
			lblError.text = Language.Get("MAIN_BILL_PURCHASEFAILED");
			break;
		case StoreKitCollection.eResponseType.ServerCommunicationError:
			//Try again display
			lblError.text = Language.Get("MAIN_BILL_ERROR1");
			break;
		case StoreKitCollection.eResponseType.ServerCommunicationErrorBeforeConsumme:
			//Try again display
			lblError.text = Language.Get("MAIN_BILL_ERROR2");
			break;
		case StoreKitCollection.eResponseType.purchaseRefused:
			//Try again display
			lblError.text = Language.Get("MAIN_BILL_ERROR3");
			break;
		case StoreKitCollection.eResponseType.noPendingTransactions:
			//NO transaction error
			lblError.color = Color.white;
			lblError.text = Language.Get("MAIN_BILL_NOPENDINGPURCHASE");
			break;
		}
	}

	public void OnBtnBackClicked()
	{
		if (evtBtnGoBackFromBillzCliked != null)
		{
			evtBtnGoBackFromBillzCliked(this);
		}
	}
}
