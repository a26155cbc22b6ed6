/*
 * Modal dialog drawn over another screen, whose buttons, background and text change with a
 * confirmation type. Each show overload shows the dialog, disables the previous screen's buttons
 * and lays out the window through ComputeWindow. Hiding enables those buttons again and makes the
 * previous screen the current one. This dialog's own buttons are enabled once the show finishes,
 * and every click disables them before raising the left or right event. Listeners tell which
 * dialog was answered by reading confirmationType.
 */
using UnityEngine;


public class GUI_Confirmation : GUI_Base
{
	// event on the Yes and NOs confirmation buttons
	public event ButtonHandler evtBtnLeftCliked;
	public event ButtonHandler evtBtnRightCliked;

	// buttons
	public GameObject scrptBtnLeft;
	public GameObject scrptBtnRight;

	public UILabel scrptLblText;

	// draw to cover the game and hide the parallax visible areas
	public UISprite sprtBg;

	public UISprite sprtBillError;
	public Transform sprtCadre;

	// special confirmation buttons
	public GameObject scprtBtnYesMoreBillz;
	/// <summary>
	/// Like the more-billz button, these take the left button's place and its label text in their
	/// confirmation types.
	/// </summary>
	public GameObject scrptBtnYesLogin;
	public GameObject scrptBtnYesRetry;

	/// <summary>
	/// Set by ComputeWindow on every show and read by click listeners to know which question was
	/// answered.
	/// </summary>
	[HideInInspector]
	public AdditionnalCollection.eConfirmationType confirmationType;

	public void ShowGUI(GUI_Base _scrptPreviousGUI, string _sBtnLeft, string _sBtnRight, string _sText, AdditionnalCollection.eConfirmationType _confirmationType)
	{
		base.ShowGUI (_scrptPreviousGUI);
		// The screen underneath stays disabled while the dialog is up; both hide methods enable it
		// again.
		_scrptPreviousGUI.DisableButtons();
		// We hide all the elements to display to display the good confirmation type
		ComputeWindow (_sBtnLeft, _sText, _confirmationType);
	}

	public void ShowGUITween(GUI_Base _scrptPreviousGUI, string _sBtnLeft, string _sBtnRight, string _sText, AdditionnalCollection.eConfirmationType _confirmationType)
	{
		base.ShowGUITween (_scrptPreviousGUI);
		_scrptPreviousGUI.DisableButtons();
		// We hide all the elements to display to display the good confirmation type
		ComputeWindow (_sBtnLeft, _sText, _confirmationType);
	}

	protected override void GuiShown ()
	{
		base.GuiShown ();
		// The dialog's buttons are enabled only after the show completes, because each click turns
		// them off.
		EnableButtons();
	}

	public void ShowGUITween(GUI_Base _scrptPreviousGUI, int _iOffSet, string _sBtnLeft, string _sBtnRight, string _sText, AdditionnalCollection.eConfirmationType _confirmationType)
	{
		base.ShowGUITween (_scrptPreviousGUI, _iOffSet);
		_scrptPreviousGUI.DisableButtons();
		// We hide all the elements to display to display the good confirmation type
		ComputeWindow (_sBtnLeft, _sText, _confirmationType);
	}

	public override void HideGUI ()
	{
		base.HideGUI ();
		// Restores input and the current-screen pointer to the screen that was under the dialog.
		scrptPreviousGUI.EnableButtons();
		LANROREX_StaticFunctions.scrptCurrentGui = scrptPreviousGUI;
	}

	public override void HideGUITweenToRight ()
	{
		base.HideGUITweenToRight ();
		scrptPreviousGUI.EnableButtons();
		LANROREX_StaticFunctions.scrptCurrentGui = scrptPreviousGUI;
	}

	public void ConfirmationWait( bool _b)
	{
		Wait (_b);
	}

	// we first analyse the type of confirmation get by parameter and we generate the gui accordingly
	private void ComputeWindow(string _sBtnLeft, string _sText, AdditionnalCollection.eConfirmationType _confirmationType)
	{
		// Text and left button positions are reset first because the two error layouts move them
		// down, and the same dialog is shown again with other types. A type not handled in the
		// switch keeps whatever elements the previous show left active.
		confirmationType = _confirmationType;
		scrptLblText.text = Language.Get(_sText);
		scrptLblText.transform.localPosition = new Vector3(0f, 61.5f,-1f);
		scrptBtnLeft.transform.localPosition = new Vector3(0f, -68f,-1f);

		// Analyse the confirmation type
		switch (_confirmationType)
		{
		// Opaque error layout: the error sprite, the right button and the retry button are shown,
		// and the left label text goes to the retry button. The right button is turned off and
		// then on again, so it ends up active.
		case AdditionnalCollection.eConfirmationType.ComunicationErrorWithRetry:	
			NGUITools.SetActive ( scrptBtnYesLogin.gameObject, false);
			NGUITools.SetActive ( scprtBtnYesMoreBillz.gameObject, false);
			NGUITools.SetActive ( sprtCadre.gameObject, false);
			NGUITools.SetActive ( scrptBtnRight.gameObject, false);
			NGUITools.SetActive ( scrptBtnLeft.gameObject, false);
			NGUITools.SetActive ( sprtBillError.gameObject, true);
			NGUITools.SetActive ( scrptBtnRight.gameObject, true);
			NGUITools.SetActive ( scrptBtnYesRetry, true);
			sprtBg.alpha = 1.0f;
			UILabel lbl = scrptBtnYesRetry.GetComponentInChildren<UILabel>();
			lbl.text = Language.Get(_sBtnLeft);
			scrptLblText.transform.localPosition = new Vector3(0f, -60f,-1f);
			scrptBtnLeft.transform.localPosition = new Vector3(0f, -266f,-1f);
			break;
		// Same opaque error layout, but the left button carries the label and there is no retry or
		// right button; the text sits at -100 instead of -60.
		case AdditionnalCollection.eConfirmationType.ComunicationError:	
			NGUITools.SetActive ( scrptBtnYesLogin.gameObject, false);
			NGUITools.SetActive ( scprtBtnYesMoreBillz.gameObject, false);
			NGUITools.SetActive ( sprtCadre.gameObject, false);
			NGUITools.SetActive ( scrptBtnRight.gameObject, false);
			NGUITools.SetActive ( scrptBtnYesRetry, false);
			NGUITools.SetActive ( sprtBillError.gameObject, true);
			NGUITools.SetActive ( scrptBtnLeft.gameObject, true);
			sprtBg.alpha = 1.0f;
			lbl = scrptBtnLeft.GetComponentInChildren<UILabel>();
			lbl.text = Language.Get(_sBtnLeft);
			scrptLblText.transform.localPosition = new Vector3(0f, -100f,-1f);
			scrptBtnLeft.transform.localPosition = new Vector3(0f, -266f,-1f);
			break;
		// This and the following types use a half-transparent background with the frame; the left
		// label text goes to whichever button stands in for the left one.
		case AdditionnalCollection.eConfirmationType.NeedToLoginToBuyBillz:
			NGUITools.SetActive ( scrptBtnYesRetry, false);
			NGUITools.SetActive ( scprtBtnYesMoreBillz.gameObject, false);
			NGUITools.SetActive ( sprtBillError.gameObject, false);
			NGUITools.SetActive ( scrptBtnLeft.gameObject, false);
			NGUITools.SetActive ( scrptBtnYesLogin.gameObject, true);
			NGUITools.SetActive ( sprtCadre.gameObject, true);
			NGUITools.SetActive ( scrptBtnRight.gameObject, true);
			sprtBg.alpha = 0.5f;
			lbl = scrptBtnYesLogin.GetComponentInChildren<UILabel>();
			lbl.text = Language.Get(_sBtnLeft);
			break;
		// Same layout as RestartConfirmation; only the stored confirmationType differs.
		case AdditionnalCollection.eConfirmationType.GoBackToMenuConfirmation:
			NGUITools.SetActive ( scrptBtnYesRetry, false);
			NGUITools.SetActive ( scrptBtnYesLogin.gameObject, false);
			NGUITools.SetActive ( scprtBtnYesMoreBillz.gameObject, false);
			NGUITools.SetActive ( sprtBillError.gameObject, false);
			NGUITools.SetActive ( sprtCadre.gameObject, true);
			NGUITools.SetActive ( scrptBtnLeft.gameObject, true);
			NGUITools.SetActive ( scrptBtnRight.gameObject, true);
			sprtBg.alpha = 0.5f;
			lbl = scrptBtnLeft.GetComponentInChildren<UILabel>();
			lbl.text = Language.Get(_sBtnLeft);
			break;	
		case AdditionnalCollection.eConfirmationType.RestartConfirmation:
			NGUITools.SetActive ( scrptBtnYesRetry, false);
			NGUITools.SetActive ( scrptBtnYesLogin.gameObject, false);
			NGUITools.SetActive ( scprtBtnYesMoreBillz.gameObject, false);
			NGUITools.SetActive ( sprtBillError.gameObject, false);
			NGUITools.SetActive ( sprtCadre.gameObject, true);
			NGUITools.SetActive ( scrptBtnLeft.gameObject, true);
			NGUITools.SetActive ( scrptBtnRight.gameObject, true);
			sprtBg.alpha = 0.5f;
			lbl = scrptBtnLeft.GetComponentInChildren<UILabel>();
			lbl.text = Language.Get(_sBtnLeft);
			break;	
		case AdditionnalCollection.eConfirmationType.NotEnoughBillz:
			NGUITools.SetActive ( scrptBtnYesRetry, false);
			NGUITools.SetActive ( scrptBtnYesLogin.gameObject, false);
			NGUITools.SetActive ( sprtBillError.gameObject, false);
			NGUITools.SetActive ( scrptBtnLeft.gameObject, false);
			NGUITools.SetActive ( sprtCadre.gameObject, true);
			NGUITools.SetActive ( scrptBtnRight.gameObject, true);
			NGUITools.SetActive ( scprtBtnYesMoreBillz.gameObject, true);
			sprtBg.alpha = 0.5f;
			lbl = scprtBtnYesMoreBillz.GetComponentInChildren<UILabel>();
			lbl.text = Language.Get(_sBtnLeft);
			break;	
		// Only the right button is shown and no label text is set. The text's world z becomes
		// -1.2, and the local reset at the top of the next call replaces it.
		case AdditionnalCollection.eConfirmationType.NotEnoughBillzGCluster:
			NGUITools.SetActive ( scrptBtnYesRetry, false);
			NGUITools.SetActive ( scrptBtnYesLogin.gameObject, false);
			NGUITools.SetActive ( sprtBillError.gameObject, false);
			NGUITools.SetActive ( scrptBtnLeft.gameObject, false);
			NGUITools.SetActive ( scprtBtnYesMoreBillz.gameObject, false);
			Vector3 vLblPosition = scrptLblText.transform.position;
			vLblPosition.z = -1.2f;
			scrptLblText.transform.position = vLblPosition;
			NGUITools.SetActive ( sprtCadre.gameObject, true);
			NGUITools.SetActive ( scrptBtnRight.gameObject, true);
			sprtBg.alpha = 0.5f;
			break;	
		}
	}
	
	// *** GUI Interface  ***
	public void OnBtnLeftClicked()
	{
		// Buttons are turned off before the event so one press raises one event; GuiShown turns
		// them on at the next show.
		DisableButtons();
		if (evtBtnLeftCliked != null)
		{
			evtBtnLeftCliked(this);
		}
	}
	
	public void OnBtnRightClicked()
	{
		DisableButtons();
		if (evtBtnRightCliked != null)
		{
			evtBtnRightCliked(this);
		}
	}
}
