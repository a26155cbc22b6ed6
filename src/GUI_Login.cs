/*
 * Login screen that signs in through the network manager, reports the server reply, and can refill
 * the mail and password fields from encrypted player prefs. Showing the screen sets the back
 * button's visibility, lifts the wait and calls InitMenu. InitMenu refills the fields and, when
 * the remember box is unchecked, then empties the stored entries. The RememberMe preference,
 * written by the checkbox handler, decides whether Remember stores the mail. Skip, connect and
 * register also raise events for a listener to switch screens.
 */
using LitJson;
using AdditionnalCollection;
using UnityEngine;

public class GUI_Login : GUI_Base
{
	#region Tweaking

	public event ButtonHandler evtBtnGoBackCliked;
	public event ButtonHandler evtBtnSkipCliked;
	public event ButtonHandler evtBtnCheckBoxCliked;
	public event ButtonHandler evtBtnConnectCliked;
	public event ButtonHandler evtSignedIn;
	public event ButtonHandler evtBtnRegisterCliked;

	public UILabel lblMail;
	public UILabel lblPass;
	public UIInput inputPass;
	public UIInput inputMail;

	public UILabel lblBtnConnect;

	public UILabel lblError;

	public UICheckbox chkRemember;

	public GameObject goBtnBack;

	public GameObject goBtnSkip;

	bool bCheckChangedByActivation;

	Bounds bndsMail;
	Rect rectMail;

	string stringToEdit;

	#endregion

	#region Init

	public override void ShowGUITween (GUI_Base _scrptPreviousGUI, int _iOffSet)
	{
		base.ShowGUITween (_scrptPreviousGUI, _iOffSet);
		// The back button shows only when a previous screen other than this one is set, checked
		// after the base call.
		NGUITools.SetActive (goBtnBack, scrptPreviousGUI != null && scrptPreviousGUI != this);
		Wait (false);
		InitMenu ();
	}

	public override void ShowGUITween (GUI_Base _scrptPreviousGUI)
	{
		base.ShowGUITween (_scrptPreviousGUI);
		NGUITools.SetActive (goBtnBack, scrptPreviousGUI != null && scrptPreviousGUI != this);
		Wait (false);
		InitMenu ();
	}

	public void InitMenu ()
	{
		// The error label is cleared before the fields are refilled.
		ShowError (string.Empty);
		UpdateBtnConnectText ();
		UpdateInputDefaultText ();
		// Runs after FillFieldRemember, so the fields keep what was just filled while the stored
		// entries are emptied.
		if (!chkRemember.isChecked) {
			// The stored keys combine a fixed prefix with the device identifier and are encrypted,
			// so each entry belongs to this device.
			EncryptedPlayerPrefs.SetString (RijndaelManaged_Example.RijndaelExample.Encrypt ("1df84ez2" + SystemInfo.deviceUniqueIdentifier), string.Empty);
			EncryptedPlayerPrefs.SetString (RijndaelManaged_Example.RijndaelExample.Encrypt ("51ez45zrt" + SystemInfo.deviceUniqueIdentifier), string.Empty);
		}
	}

	void UpdateBtnConnectText ()
	{
		lblBtnConnect.text = Language.Get ("LOGIN_BTN_CONNECT");
	}

	void UpdateInputDefaultText ()
	{
		FillFieldRemember ();
	}

	#endregion

	#region Buttons Click

	public void OnBtnBackClicked ()
	{
		if (evtBtnGoBackCliked != null) {
			evtBtnGoBackCliked (this);
		}
	}

	public void OnBtnSkipClicked ()
	{
		// When logged in, a new profile is created before authentication is skipped.
		if (LANROREX_StaticFunctions.GetNetworkManager ().GetIsLogged ()) {
			LANROREX_StaticFunctions.GetDataManager ().NewProfil ();
		}
		LANROREX_StaticFunctions.GetNetworkManager ().SkipAuthentification ();
		if (evtBtnSkipCliked != null) {
			evtBtnSkipCliked (this);
		}
	}

	public void OnBtnCheckBoxCliked (bool bCheckStatus)
	{
		// Stored as the text "true" or "false"; Remember and FillFieldRemember compare against
		// "true".
		PlayerPrefs.SetString ("RememberMe", bCheckStatus ? "true" : "false");
		if (evtBtnCheckBoxCliked != null) {
			evtBtnCheckBoxCliked (this);
		}
	}

	public void OnBtnForgottenPass ()
	{
		if (Application.platform == RuntimePlatform.OSXWebPlayer
		    || Application.platform == RuntimePlatform.WindowsWebPlayer) {
			Application.ExternalEval ("window.open('http://www.game-site.example/users/password/new')");
		} else {
			Application.OpenURL ("http://www.game-site.example/users/password/new");
		}
	}

	public void OnBtnConnectCliked ()
	{
		// Nothing happens unless both fields have text.
		if (inputMail.text != string.Empty && inputPass.text != string.Empty) {
			Wait (true);
			// Remember reads the RememberMe preference, not this checkbox, so setting the box here
			// does not by itself make Remember store the mail.
			chkRemember.isChecked = true;
			Remember ();
			// The network is reset before sign-in, and the reply goes by method name to
			// OnSignInResponse.
			LANROREX_StaticFunctions.GetNetworkManager ().ReInitNetwork ();
			LANROREX_StaticFunctions.GetNetworkManager ().SignIn (inputMail.text, inputPass.text, gameObject, "OnSignInResponse");

			if (evtBtnConnectCliked != null) {
				evtBtnConnectCliked (this);
			}
		}
	}

	public void OnBtnRegisterCliked ()
	{
		if (evtBtnRegisterCliked != null) {
			evtBtnRegisterCliked (this);
		}
	}
	#endregion

	#region SignIn
	/// <summary>
	/// Only "success" and "error" are handled; any other status changes nothing and the wait stays
	/// on.
	/// </summary>
	public void OnSignInResponse (JsonData _data)
	{
		string sStatus = _data ["status"].ToString ();
		if (sStatus == "success") {
			// Stores the mail again on success when RememberMe is "true".
			Remember ();
			ShowError (string.Empty);
			Wait (false);
			if (evtSignedIn != null) {
				evtSignedIn (this);
			}

		} else if (sStatus == "error") {
			Wait (false);
			string sErrorType = _data ["error"] ["type"].ToString ();
			// An unknown user or a bad password unchecks the box, so the next InitMenu empties the
			// stored entries.
			if (sErrorType == "UserNotExistsError") {
				chkRemember.isChecked = false;
				ShowError (Language.Get ("LOGIN_USERNOTEXISTERROR"));

			} else if (sErrorType == "UserBadPasswordError") {
				chkRemember.isChecked = false;
				ShowError (Language.Get ("LOGIN_USERBADPASSWORDERROR"));

			} else {
				ShowError (Language.Get ("LOGIN_UNKNOWNERROR"));
			}

			// A SecurityError also gets the unknown-error message, followed by a network reset.
			if (_data ["error"] ["type"].ToString () == "SecurityError") {
				LANROREX_StaticFunctions.GetNetworkManager ().ReInitNetwork ();
			}
		}
	}

	public void OnBillzUpdated ()
	{
	}

	void ShowError (string _sError)
	{
		lblError.text = _sError;
	}
	#endregion

	#region QuickRemember
	
	string GetPassword ()
	{
		return RijndaelManaged_Example.RijndaelExample.Decrypt (EncryptedPlayerPrefs.GetString ("EpsokMojfnei", string.Empty));
	}

	void Remember ()
	{
		// Stores the encrypted mail and an empty password entry under the device-specific keys.
		if (PlayerPrefs.GetString ("RememberMe") == "true") {
			EncryptedPlayerPrefs.SetString (RijndaelManaged_Example.RijndaelExample.Encrypt ("1df84ez2" + SystemInfo.deviceUniqueIdentifier), RijndaelManaged_Example.RijndaelExample.Encrypt (inputMail.text));
			EncryptedPlayerPrefs.SetString (RijndaelManaged_Example.RijndaelExample.Encrypt ("51ez45zrt" + SystemInfo.deviceUniqueIdentifier), string.Empty);
		}
	}

	void SavePassword ()
	{
		EncryptedPlayerPrefs.SetString (RijndaelManaged_Example.RijndaelExample.Encrypt ("51ez45zrt" + SystemInfo.deviceUniqueIdentifier), RijndaelManaged_Example.RijndaelExample.Encrypt (inputPass.text));
	}

	void FillFieldRemember ()
	{
		// Runs when logged in or when RememberMe is "true"; the fields change only if a stored
		// mail exists, and the password field gets the decrypted stored value, which may be empty.
		if (LANROREX_StaticFunctions.GetNetworkManager ().GetIsLogged () || PlayerPrefs.GetString ("RememberMe") == "true") {
			string sMail = EncryptedPlayerPrefs.GetString (RijndaelManaged_Example.RijndaelExample.Encrypt ("1df84ez2" + SystemInfo.deviceUniqueIdentifier), string.Empty);
			string sPass = EncryptedPlayerPrefs.GetString (RijndaelManaged_Example.RijndaelExample.Encrypt ("51ez45zrt" + SystemInfo.deviceUniqueIdentifier), string.Empty);
			if (sMail != string.Empty) {
				inputMail.text = RijndaelManaged_Example.RijndaelExample.Decrypt (sMail);
				inputPass.text = RijndaelManaged_Example.RijndaelExample.Decrypt (sPass);
			}
			// Set whether or not the fields were filled.
			lblPass.password = true;
		}
	}
	#endregion

	#region Quick Start
	public void OnGameDataReceived (JsonData data)
	{
	}

	#endregion

	#region Input Changed
	public void OnSubmitMail (string _sMail)
	{
	}

	public void OnPasswordChanged ()
	{
	}
	#endregion
}
