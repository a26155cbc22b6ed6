/*
 * Second home page that turns button presses into events for a listener, opens the full-game page
 * in the browser, and refreshes the nonos count label each time the screen is shown.
 */
using UnityEngine;
using AdditionnalCollection;

public class GUI_Home2 : GUI_Base
{
    public event ButtonHandler evtBtnOptionsCliked;

    public event ButtonHandler evtBtnAchievementsCliked;

    public event ButtonHandler evtBtnBackCliked;

    public event ButtonHandler evtBtnBillzCliked;

    public event ButtonHandler evtBtnHighScoreCliked;

    public event ButtonHandler evtBtnNonosClicked;

    public UILabel lblNonosAmount;

    public event ButtonHandler evtBtnConnectCliked;

    public UILabel lblBtnConnect;

    public void OnBtnBackClicked ()
    {
        // Raised with this screen as sender; the null check skips raising when nothing is
        // subscribed.
        if (evtBtnBackCliked != null) {
            evtBtnBackCliked (this);
        }
    }

    public void OnBtnPlayFullGame ()
    {

        // Opens the page directly and raises no event, so listeners are not told of this press.
        Application.OpenURL ("http://www.game-site.example/full-game");
    }

    public void OnBtnConnectClicked ()
    {
        if (evtBtnConnectCliked != null) {
            evtBtnConnectCliked (this);
        }
    }

    public void OnBtnHighScoreClicked ()
    {
        if (evtBtnHighScoreCliked != null) {
            evtBtnHighScoreCliked (this);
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

    public void OnBtnOptionsClicked ()
    {
        if (evtBtnOptionsCliked != null) {
            evtBtnOptionsCliked (this);
        }
    }

    public void OnBtnAchievementsClicked ()
    {
        if (evtBtnAchievementsCliked != null) {
            evtBtnAchievementsCliked (this);
        }
    }

    protected override void GuiShown ()
    {
        // The base runs first, then the count is read again, so changes made on other screens show
        // up on each display.
        base.GuiShown ();
        lblNonosAmount.text = LANROREX_StaticFunctions.GetDataManager ().GetNbNonos () + string.Empty;
    }
}
