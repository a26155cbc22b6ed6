/*
 * Home menu screen: most buttons only raise an event for a listener to handle, while the share
 * button runs a two-step flow through the share manager and then the network manager. Showing the
 * screen caches the share manager and writes the current nonos count into its label. A share
 * subscribes to the share manager's callback and drops that subscription when the response comes.
 * An accepted response while logged in blocks input with Wait and asks the server to credit the
 * share, and the server reply sets the billz balance and lifts the wait.
 */
using UnityEngine;
using AdditionnalCollection;

public class GUI_Home : GUI_Base
{
    #region Events

    /// <summary>
    /// Each event is raised with this screen as sender, and the null check skips raising when
    /// nothing is subscribed.
    /// </summary>
    public event ButtonHandler evtBtnPlayCliked;
    public event ButtonHandler evtBtnMarketCliked;
    public event ButtonHandler evtBtnNextPageCliked;
    public event ButtonHandler evtBtnBillzCliked;
    public event ButtonHandler evtBtnConnectCliked;
    public event ButtonHandler evtBtnNonosClicked;

    #endregion

    #region  Private members

    /// <summary>
    /// Set in GuiShown, so OnBtnShareCliked relies on the screen having been shown first.
    /// </summary>
    private LANROREX_ShareManager scrptShare;
    public UILabel lblNonosAmount;

    #endregion

    #region init

    protected override void GuiShown ()
    {
        base.GuiShown ();
        scrptShare = LANROREX_StaticFunctions.GetShareManager ();
        // Concatenating with string.Empty turns the integer count into label text.
        lblNonosAmount.text = LANROREX_StaticFunctions.GetDataManager ().GetNbNonos () + string.Empty;
    }

    #endregion

    #region Button Click

    public void OnBtnConnectClicked ()
    {
        if (evtBtnConnectCliked != null) {
            evtBtnConnectCliked (this);
        }
    }

    public void OnBtnNonosClicked ()
    {
        if (evtBtnNonosClicked != null) {
            evtBtnNonosClicked (this);
        }
    }

    public void OnBtnBillzClicked ()
    {
        if (evtBtnBillzCliked != null) {
            evtBtnBillzCliked (this);
        }
    }

    public void OnBtnShareCliked ()
    {
        // Subscribes before the share starts so the response cannot be missed; OnShareResponse
        // removes this subscription when it runs.
        scrptShare.evtFacebookShare += OnShareResponse;
        scrptShare.FacebookShare (Language.Get ("SHARE_SHARE_GAME_TEXT"));
    }

    void OnShareResponse (string _sResponse)
    {
        // Unsubscribing first keeps a later share from calling this handler a second time.
        scrptShare.evtFacebookShare -= OnShareResponse;

        // Only a response that is not "error", "uncomplete" or empty, and only while logged in,
        // goes to the server; otherwise nothing else happens and no wait starts.
        if (_sResponse != "error" && _sResponse != "uncomplete" &&
            _sResponse != string.Empty && LANROREX_StaticFunctions.GetNetworkManager ().GetIsLogged ()) {
            Wait (true);
            // The server reply is delivered by method name to OnReponseFromServerFacebook on this
            // game object, so renaming that method breaks the callback.
            LANROREX_StaticFunctions.GetNetworkManager ().GameSharedOnFacebook (gameObject, "OnReponseFromServerFacebook", _sResponse);
        }
    }

    void OnReponseFromServerFacebook (LitJson.JsonData data)
    {
        int iBillz;
        // Billz changes only on success with a numeric billz field, e.g. "15" sets 15; Wait(false)
        // runs in every case.
        if (data ["status"].ToString () == "success" && int.TryParse (data ["data"] ["billz"].ToString (), out iBillz)) {
            LANROREX_StaticFunctions.GetDataManager ().SetBillz (iBillz);
        }
        Wait (false);
    }

    public void OnBtnPlayClicked ()
    {
        if (evtBtnPlayCliked != null) {
            evtBtnPlayCliked (this);
        }
    }

    public void OnBtnMarketClicked ()
    {
        if (evtBtnMarketCliked != null) {
            evtBtnMarketCliked (this);
        }
    }

    public void OnBtnNextPageClicked ()
    {
        if (evtBtnNextPageCliked != null) {
            evtBtnNextPageCliked (this);
        }
    }

    #endregion
}
