/*
 * Nonos screen that shows the nonos count and raises back, billz, connect and play events. Play
 * opens a web page on web players. On iPhone it tries a custom URL scheme, and if the app has not
 * paused or resumed within one second it opens a store page.
 */
using System.Collections;
using UnityEngine;
using AdditionnalCollection;

public class GUI_Nonos : GUI_Base
{
    bool bFocusChanged;
    public UILabel lblNonosAmount;

    public GUI_Base scrptMainPrevious;

    protected override void GuiShown ()
    {
        base.GuiShown ();
        lblNonosAmount.text = LANROREX_StaticFunctions.GetDataManager ().GetNbNonos () + string.Empty;
        // Cleared on each show; OnApplicationPause sets it.
        bFocusChanged = false;
    }

    #region Events

    public event ButtonHandler evtBtnBackCliked;
    public event ButtonHandler evtBtnBillzCliked;
    public event ButtonHandler evtBtnConnectCliked;
    public event ButtonHandler evtBtnPlayGame0;
    #endregion

    #region buttons

    public void OnBtnBackClicked ()
    {
        if (evtBtnBackCliked != null) {
            evtBtnBackCliked (this);
        }
    }

    public void OnBtnBillzClicked ()
    {
        if (evtBtnBillzCliked != null) {
            evtBtnBillzCliked (this);
        }
    }

    public void OnBtnConnectClicked ()
    {
        if (evtBtnConnectCliked != null) {
            evtBtnConnectCliked (this);
        }
    }

    public void OnBtnPlayGame0 ()
    {
        if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer) {
            Application.OpenURL ("http://www.game-site.example/companion-game");
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            bFocusChanged = false;
            // Switching to another app pauses this one, which sets bFocusChanged before the
            // delayed check reads it.
            Application.OpenURL ("elevebill://");
            StartCoroutine (DelayedCheckAppIsInstalled (1f));
        }

        // Raised on every platform, after any page opening above.
        if (evtBtnPlayGame0 != null) {
            evtBtnPlayGame0 (this);
        }
    }

    IEnumerator DelayedCheckAppIsInstalled (float _fDelay)
    {
        yield return new WaitForSeconds (_fDelay);
        // No pause within the delay is taken to mean the scheme opened nothing, so the store page
        // opens.
        if (!bFocusChanged) {
            Application.OpenURL ("https://itunes.apple.com/app/idYOUR_APP_ID");
        }
    }

    /// <summary>
    /// Unity calls this on both pause and resume, and either one sets the flag.
    /// </summary>
    public void OnApplicationPause (bool bPause)
    {
        bFocusChanged = true;
    }
    #endregion
}
