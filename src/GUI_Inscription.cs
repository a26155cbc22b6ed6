/*
 * Registration form: showing it clears every field and picks the male box, and Register validates
 * the inputs locally before sending them to the network manager. The server reply either raises
 * the success event or puts a localized message in the error label. The two sex checkboxes act as
 * a pair and keep sSex in step. On mobile devices, tapping an input scrolls the panel to bring it
 * into view, and submitting any field scrolls it back to zero.
 */
using LitJson;
using AdditionnalCollection;
using UnityEngine;
using System.Text.RegularExpressions;

public class GUI_Inscription : GUI_Base
{

    #region Tweaking

    public UIPanel panScrolling;

    public UICheckbox chkMale;
    public UICheckbox chkFemale;
    public UIInput inputMail;
    public UIInput inputPseudo;
    public UIInput inputPass;
    public UIInput inputPass2;

    public UIInput inputDateDay;
    public UIInput inputDateMonth;
    public UIInput inputDateYear;

    public UIInput inputParrain;

    public event ButtonHandler evtBtnGoBackCliked;
    public event ButtonHandler evtBtnRegisterCliked;
    public event ButtonHandler evtOnRegisterSuccess;

    /// <summary>
    /// Holds "boy" or "girl" and is sent with the registration; reset to "boy" in ReInitFields.
    /// </summary>
    string sSex;

    public UILabel lblError;


    #endregion

    #region Init

    protected override void GuiShown ()
    {
        base.GuiShown ();
        // Fields are cleared on every show so a returning user sees no old input or error.
        ReInitFields ();
    }

    void ReInitFields ()
    {
        inputMail.text = string.Empty;
        inputPass.text = string.Empty;
        inputPass2.text = string.Empty;
        inputPseudo.text = string.Empty;
        inputParrain.text = string.Empty;

        inputDateDay.text = string.Empty;
        inputDateMonth.text = string.Empty;
        inputDateYear.text = string.Empty;

        chkMale.isChecked = true;
        chkFemale.isChecked = false;
        // Matches the checked male box so the stored value and the boxes agree before any click.
        sSex = "boy";

        lblError.text = string.Empty;

    }
    #endregion

    #region OnButton

    public void OnBtnBackClicked ()
    {
        if (evtBtnGoBackCliked != null) {
            evtBtnGoBackCliked (this);
        }
    }

    public void OnBtnRegisterClicked ()
    {
        // The wait starts before validation; it is lifted in the else branch on a failed check, or
        // in OnResponseFromServer once the server answers.
        Wait (true);
        lblError.text = string.Empty;
        if (DataVerify ()) {
            // Both password fields go to the server; the reply arrives by method name at
            // OnResponseFromServer on this game object.
            LANROREX_StaticFunctions.GetNetworkManager ().Register (inputMail.text, inputPseudo.text, inputPass.text, inputPass2.text, inputDateYear.text, inputDateMonth.text, inputDateDay.text, inputParrain.text, sSex, gameObject, "OnResponseFromServer");
            // Raised right after the request is sent, before any server reply.
            if (evtBtnRegisterCliked != null) {
                evtBtnRegisterCliked (this);
            }
        } else {
            Wait (false);
        }
    }

    /// <summary>
    /// Checks run in a fixed order and stop at the first failure, writing its message to lblError;
    /// e.g. empty passwords together with a missing date report the password. Mismatch comes before
    /// length, so "abc" and "abcd" report a mismatch.
    /// </summary>
    bool DataVerify ()
    {
        if (inputMail.text == string.Empty) {
            lblError.text = Language.Get ("REGISTER_ERROR_MAIL_MISSING");
            return false;
        }

        string sMail = inputMail.text;

        Regex regex = new Regex (@"^([0-9a-zA-Z]([\+\-_\.][0-9a-zA-Z]+)*)+@(([0-9a-zA-Z][-\w]*[0-9a-zA-Z]*\.)+[a-zA-Z0-9]{2,})$");
        Match match = regex.Match (sMail);
        if (!match.Success) {
            lblError.text = Language.Get ("REGISTER_ERROR_MAIL_INVALID");
            return false;
        }

        if (inputPseudo.text == string.Empty) {
            lblError.text = Language.Get ("REGISTER_ERROR_PSEUDO_MISSING");
            return false;
        }

        // Counts characters, so "ab" fails and "abc" passes.
        if (inputPseudo.text.Length < 3) {
            lblError.text = Language.Get ("REGISTER_ERROR_LOGIN_TOOSHORT");
            return false;

        }
        if (inputPass.text == string.Empty || inputPass2.text == string.Empty) {
            lblError.text = Language.Get ("REGISTER_ERROR_PASS_MISSING");
            return false;
        }
        if (inputDateDay.text == string.Empty || inputDateMonth.text == string.Empty || inputDateYear.text == string.Empty) {
            lblError.text = Language.Get ("REGISTER_ERROR_DATE_MISSING");
            return false;
        }

        if (inputPass.text != inputPass2.text) {
            lblError.text = Language.Get ("REGISTER_ERROR_PASS_MISMATCH");
            return false;
        }

        if (inputPass.text.Length < 6 || inputPass2.text.Length < 6) {
            lblError.text = Language.Get ("REGISTER_ERROR_PASS_TOOSHORT");
            return false;

        }

        int iParsed;
        // Only checks that each part parses as an integer, so a day of 40 passes here; the server
        // can answer with date_of_birth for such values. iParsed is discarded.
        if (!int.TryParse (inputDateDay.text, out iParsed) || !int.TryParse (inputDateMonth.text, out iParsed) || !int.TryParse (inputDateYear.text, out iParsed)) {
            lblError.text = Language.Get ("REGISTER_ERROR_DATE_INVALID");
            return false;
        }

        return true;
    }

    void OnResponseFromServer (JsonData data)
    {
        // Wait is lifted first so the form is usable whichever branch runs.
        Wait (false);

        if (data ["status"].ToString () == "success") {
            lblError.text = string.Empty;
            if (evtOnRegisterSuccess != null) {
                evtOnRegisterSuccess (this);
            }

        } else {
            // A SecurityError resets the network manager before the message is chosen.
            if (data ["error"] ["type"].ToString () == "SecurityError") {
                LANROREX_StaticFunctions.GetNetworkManager ().ReInitNetwork ();
            }

            // Only the first entry of the errors list picks the message; any value other than
            // name, email or date_of_birth gets the generic text.
            switch (data ["error"] ["infos"] ["errors"] [0].ToString ()) {
                case "name":
                    lblError.text = Language.Get ("REGISTER_PSEUDO_ALREADY_USED");
                    break;
                case "email":
                    lblError.text = Language.Get ("REGISTER_MAIL_ALREADY_USED");
                    break;
                case "date_of_birth":
                    lblError.text = Language.Get ("REGISTER_DATE_OF_BIRTH_INVALID");
                    break;
                default:
                    lblError.text = Language.Get ("REGISTER_GENERIC_ERROR");
                    break;
            }

        }
    }

    #endregion

    #region Check boxes

    public void OnBtnCheckBoxMaleCliked (bool _bCheck)
    {
        // Checking one box unchecks the other; unchecking leaves sSex unchanged, so only a box
        // becoming checked sets the value.
        chkFemale.isChecked = !_bCheck;
        if (_bCheck) {
            sSex = "boy";
        }
    }

    public void OnBtnCheckBoxFemaleCliked (bool _bCheck)
    {
        chkMale.isChecked = !_bCheck;
        if (_bCheck) {
            sSex = "girl";
        }
    }


    #endregion

    #region Input

    public void OnSubmitMail (string _sMail)
    {
        OffSetPanelPosition (0f);
    }

    public void OnSubmitPass (string _sText)
    {
        OffSetPanelPosition (0f);
    }

    public void OnSubmitPass2 (string _sText)
    {
        OffSetPanelPosition (0f);
    }

    public void OnSubmitPseudo (string _sText)
    {	
        OffSetPanelPosition (0f);
    }

    public void OnSubmitParrain (string _sText)
    {
        OffSetPanelPosition (0f);
    }

    public void OnSubmitDay (string _sText)
    {
        OffSetPanelPosition (0f);
    }

    public void OnSubmitMonth (string _sText)
    {
        OffSetPanelPosition (0f);
    }

    public void OnSubmitYear (string _sText)
    {
        OffSetPanelPosition (0f);
    }

    public void OnInputClicked (GameObject go)
    {
        // The offset is the panel's height minus the tapped input's height plus 0.1; e.g. a panel
        // at 0 and an input at -0.5 give 0.6, which puts the input at 0.1.
        OffSetPanelPosition (panScrolling.transform.position.y - go.transform.position.y + 0.1f);
    }

    void OffSetPanelPosition (float _fY)
    {
        // The panel moves only on mobile devices, and its x and z are always set to zero.
        if (LANROREX_StaticFunctions.GetIsMobileDevice ()) {
            panScrolling.transform.position = new Vector3 (0f, _fY, 0f);
        }
    }
    #endregion
}
