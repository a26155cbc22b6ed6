/*
 * Market screen with back and billz buttons, each raising its event with this screen as sender
 * when something is subscribed.
 */
using UnityEngine;
using AdditionnalCollection;

public class GUI_Market : GUI_Base {

	#region Events

	public event ButtonHandler evtBtnGoBackFromMarketCliked;
	public event ButtonHandler evtBtnBillzCliked;

	#endregion

	#region Buttons Click

	public void OnBtnBillzClicked()
	{
		if (evtBtnBillzCliked != null)
		{
			evtBtnBillzCliked(this);
		}
	}

	public void OnBtnBackClicked ()
	{
		if (evtBtnGoBackFromMarketCliked != null) {
			evtBtnGoBackFromMarketCliked (this);
		}
	}
	#endregion
}
