/*
 * Lists the available boosts as buttons, lets the player buy or refund them, and shows up to two
 * bought boosts in two fixed slots. Each tweened show builds the buttons once from the data
 * manager's boost list, then places them, marks each one bought or not, and refreshes the slots. A
 * boost click stores the clicked button, starts waiting and sends a buy or refund request. The
 * response handlers stop waiting, update that stored button and the slots, and raise events for
 * lack of money or connection errors. Play either asks the server for a game id when logged in, or
 * raises the play event directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUI_BoostSelection : GUI_Base {

	public event ButtonHandler evtBtnBackCliked;	
	public event ButtonHandler evtBtnPlayCliked;
	public event ButtonHandler evtBtnBillzCliked;
	public event ButtonHandler evtBtnNotEnoughtMoney;
	public event ButtonHandler evtBtnConnectCliked;

	public event ButtonHandler evtConnexionError;

	public GameObject goBtnBoostPrefab;

	public int iMaxYButtonPos;
	public int iMinYButtonPos;
	public UIAnchor anchorButtonBoost;
	public UILabel lblBoughtBoostQuestionMark1;
	public UILabel lblBoughtBoostQuestionMark2;
	public UISprite sprtBoughtBoost1;
	public UISprite sprtBoughtBoost2;

	/// <summary>
	/// Fetched in Start and used by the show path and every handler, so Start must have run before
	/// the first show.
	/// </summary>
	private LANROREX_DataManager scrptDataManager;
	private List<TWEAK_BoostButton> lButtons;
	/// <summary>
	/// Button of the latest boost click; the response handlers update whichever button this holds
	/// when the answer arrives.
	/// </summary>
	private TWEAK_BoostButton scrptCurBoostButtonBuying;

	public void Start()
	{
		scrptDataManager = LANROREX_StaticFunctions.GetDataManager();
	}

	public override void ShowGUITween (GUI_Base _scrptPreviousGUI, int _iOffSet)
	{
		base.ShowGUITween (_scrptPreviousGUI, _iOffSet);
		CreateBoostButtons();
		SetupButtons();
		UpdateBoughtBoost();
	}

	private void CreateBoostButtons()
	{
		// The buttons are only built on the first show and reused afterwards, so a later change in
		// the boost count is not picked up here.
		if (lButtons == null)
		{
			int iNbBoost = scrptDataManager.tAvailableBoost.Length;
			lButtons = new List<TWEAK_BoostButton>();

			GameObject go = null;
			TWEAK_BoostButton scrpt = null;
			for (int i = 0 ; i < iNbBoost ; i++)
			{
				go = Instantiate(goBtnBoostPrefab) as GameObject;
				scrpt = go.GetComponent<TWEAK_BoostButton>();
				scrpt.scrptBoost = scrptDataManager.tAvailableBoost[i];
				lButtons.Add(scrpt);
			}
		}
	}

	public void SetupButtons()
	{
		int iTotalNbOfBoost = scrptDataManager.tAvailableBoost.Length;
		// Splits the span between the max and min Y into one equal slot per boost; for example,
		// max 200, min -100 and 3 boosts give 100 per slot.
		float fEcartY = (iMaxYButtonPos - iMinYButtonPos) / (iTotalNbOfBoost * 1.0f);
		
		int i = 0;
		foreach (TWEAK_BoostButton scrpt in lButtons)
		{	
			// Each button goes to the middle of its slot, counting down from the top; with the
			// numbers above, the Y values are 150, 50 and -50.
			SetupButton(scrpt, iMaxYButtonPos - fEcartY * i - fEcartY * 0.5f);
			i++;
		}
	}

	private void UpdateBoughtBoost()
	{
		// Only the first two bought boosts are displayed; any further entries are ignored. Each
		// filled slot clears its question mark and shows its sprite.
		List<AI_Boost> lBought = scrptDataManager.GetAllBoughtBoost();
		// We use following cases to avoid using a for loop, otherwise it's getting complicated
		// The boost sprite Atlas is terrible to parse
		if (lBought.Count == 0)
		{
			lblBoughtBoostQuestionMark1.text = "?";
			lblBoughtBoostQuestionMark2.text = "?";
			NGUITools.SetActive(sprtBoughtBoost1.gameObject, false);
			NGUITools.SetActive(sprtBoughtBoost2.gameObject, false);
		}
		else if (lBought.Count == 1)
		{
			lblBoughtBoostQuestionMark1.text = string.Empty;
			lblBoughtBoostQuestionMark2.text = "?";
			NGUITools.SetActive(sprtBoughtBoost1.gameObject, true);
			NGUITools.SetActive(sprtBoughtBoost2.gameObject, false);
			sprtBoughtBoost1.spriteName = lBought[0].sSpriteBoughtName;
			// The scale is set from the sprite's inner rectangle width and height, so the slot
			// takes the size of that sprite.
			sprtBoughtBoost1.transform.localScale = new Vector3(sprtBoughtBoost1.sprite.inner.width, sprtBoughtBoost1.sprite.inner.height,1);
		}
		else
		{
			lblBoughtBoostQuestionMark1.text = string.Empty;
			lblBoughtBoostQuestionMark2.text = string.Empty;
			NGUITools.SetActive(sprtBoughtBoost1.gameObject, true);
			NGUITools.SetActive(sprtBoughtBoost2.gameObject, true);
			sprtBoughtBoost1.spriteName = lBought[0].sSpriteBoughtName;
			sprtBoughtBoost2.spriteName = lBought[1].sSpriteBoughtName;
			sprtBoughtBoost1.transform.localScale = new Vector3(sprtBoughtBoost1.sprite.inner.width, sprtBoughtBoost1.sprite.inner.height,1);
			sprtBoughtBoost2.transform.localScale = new Vector3(sprtBoughtBoost2.sprite.inner.width, sprtBoughtBoost2.sprite.inner.height,1);
		}
	}

	private void SetupButton(TWEAK_BoostButton _scrptButton, float _fY)
	{
		// Reparenting under the anchor makes the Y from SetupButtons relative to the anchor.
		_scrptButton.transform.parent = anchorButtonBoost.transform;
		_scrptButton.transform.localPosition = new Vector3(0f, _fY, -0.1f);
		UIButtonMessage scrptBtnMessage = _scrptButton.GetComponent<UIButtonMessage>();
		// Click messages from this button go to this object.
		scrptBtnMessage.target = gameObject;
		if (scrptDataManager.IsBoostBought(_scrptButton.scrptBoost))
		{
			_scrptButton.Bought();
		}
		else
		{
			_scrptButton.NotBought();
		}
	}

	public void OnBtnBoost(GameObject go)
	{
		scrptCurBoostButtonBuying = go.GetComponent<TWEAK_BoostButton>();
		// Acts only while fewer than two boosts are bought, or when this boost is already bought.
		// So at most two can be held, a bought one can always be refunded, and any other click is
		// ignored without a message.
		if (scrptDataManager.GetAllBoughtBoost().Count < 2 
		    || scrptDataManager.IsBoostBought(scrptCurBoostButtonBuying.scrptBoost))
		{
			Wait(true);
			if (!scrptDataManager.IsBoostBought(scrptCurBoostButtonBuying.scrptBoost))
			{
				scrptDataManager.BuyBoost(gameObject, "BoostBoughtServerResponse", scrptCurBoostButtonBuying.scrptBoost);
			}
			else
			{
				scrptDataManager.PayBackBoost(gameObject, "BoostPayBackServerResponse", scrptCurBoostButtonBuying.scrptBoost);
			}
		}
	}

	/// <summary>
	/// On "success" the button is marked bought. On "error", NotEnoughMoneyError raises the money
	/// event; any other error type raises the connection error, and SecurityError first
	/// reinitializes the network. Any other status only refreshes the slots.
	/// </summary>
	public void BoostBoughtServerResponse(LitJson.JsonData _data)
	{
		// Let's stop the waiting
		Wait(false);
		string status = _data["status"].ToString();
		if (status == "success")
		{
			// If there is no error and that the user game device can be registered on the server
			if (_data["status"].ToString() == "success")
			{
				scrptCurBoostButtonBuying.Bought();
			}	
		}
		else if (status == "error")
		{
			// Not enough money
			if (_data["error"]["type"].ToString() == "NotEnoughMoneyError")
			{
				if (evtBtnNotEnoughtMoney != null)
				{
					evtBtnNotEnoughtMoney(this);
				}
			}
			else
			{
				// Error with the Device Id
				if (_data["error"]["type"].ToString() == "SecurityError")
				{
					LANROREX_StaticFunctions.GetNetworkManager().ReInitNetwork();
				}
				// Server Error
				if (evtConnexionError != null)
				{
					evtConnexionError(this);
				}
			}
		}
		UpdateBoughtBoost();
	}

	/// <summary>
	/// Bool form of the buy answer, where false is treated as lack of money.
	/// </summary>
	public void BoostBoughtServerResponse(bool _bBought)
	{
		Wait(false);
		if (_bBought)
		{
			scrptCurBoostButtonBuying.Bought();
		}
		else if (evtBtnNotEnoughtMoney != null)
		{
			evtBtnNotEnoughtMoney(this);
		}
		UpdateBoughtBoost();
	}

	public void BoostPayBackServerResponse(LitJson.JsonData _data)
	{
		Wait (false);
		// A way to be sure that we will have finishe to call the On ...() function before setting the button listener
		// back to On. Else in the OnBoostBought... function we could call a OnButtonClick in touch we have called a SetEnable
		EnableButtons();
		// Any status other than "success" counts as a connection error, and the button keeps its
		// bought state.
		string status = _data["status"].ToString();
		if (status == "success")
		{
			scrptCurBoostButtonBuying.NotBought();	
		}
		else
		{
			if (evtConnexionError != null)
			{
				evtConnexionError(this);
			}
		}
		UpdateBoughtBoost();
	}

	/// <summary>
	/// Bool form of the refund answer; false leaves the button unchanged and raises no event.
	/// </summary>
	public void BoostPayBackServerResponse(bool _bBought)
	{
		Wait (false);
		if (_bBought)
		{
			scrptCurBoostButtonBuying.NotBought();
		}
		UpdateBoughtBoost();
	}

	// *** Gui Interface  ***
	public void OnBtnConnectClicked()
	{
		if (evtBtnConnectCliked != null)
		{
			evtBtnConnectCliked(this);
		}
	}

	public void OnBtnBillzClicked()
	{
		if (evtBtnBillzCliked != null)
		{
			evtBtnBillzCliked(this);
		}
	}

	public void OnBtnBackClicked()
	{
		if (evtBtnBackCliked != null)
		{
			evtBtnBackCliked(this);
		}
	}

	// *** Play ***
	public void StartGameDataResponse(LitJson.JsonData data)
	{
		// Remove the waiting gui and the message
		Wait (false);
		// The datas are valid, we can consider that the game is valid
		if (data["status"].ToString() == "success")
		{
			// The play id is stored before the play event so listeners can read it from the data
			// manager.
			scrptDataManager.sCurGameId = data["data"]["play_id"].ToString();
			if (evtBtnPlayCliked != null)
			{
				evtBtnPlayCliked(this);
			}
		}
		else // error on the datas
		{
			if (evtConnexionError != null)
			{
				evtConnexionError(this);
			}
		}	
	}

	public void OnBtnPlayClicked()
	{
		// no need to login (the info has already been loggued on the server and retrieved when this class
		// was initialized
		if (LANROREX_StaticFunctions.GetNetworkManager().GetIsLogged())
		{
			Wait(true);
			LANROREX_StaticFunctions.GetNetworkManager().StartGameDatas(this.gameObject, "StartGameDataResponse");
		}
		else if (evtBtnPlayCliked != null)
		{
			// When not logged in, play starts at once without requesting a game id.
			evtBtnPlayCliked(this);
		}
	}
}
