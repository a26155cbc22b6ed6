/*
 * Pause menu whose six buttons each raise a matching event with this screen as sender, and each
 * null check skips raising when nothing is subscribed. Resuming, restarting, options and returning
 * to the menu are all left to the listeners.
 */
using UnityEngine;
using AdditionnalCollection;

public class GUI_Pause : GUI_Base
{
	#region Events

	public event ButtonHandler evtBtnResumeCliked;
	public event ButtonHandler evtBtnBillzCliked;
	public event ButtonHandler evtBtnRestartCliked;
	public event ButtonHandler evtBtnOptionsCliked;
	public event ButtonHandler evtBtnGoBackToMenuCliked;
	public event ButtonHandler evtBtnConnectCliked;


	public void OnBtnConnectClicked()
	{
		if (evtBtnConnectCliked != null) {
			evtBtnConnectCliked(this);
		}
	}

	public void OnBtnResumeClicked ()
    {
        if (evtBtnResumeCliked != null) {
            evtBtnResumeCliked (this);
        }
    }

    public void OnBtnRestartClicked ()
    {
        if (evtBtnRestartCliked != null) {
            evtBtnRestartCliked (this);
        }
    }

    public void OnBtnOptionsClicked ()
    {
        if (evtBtnOptionsCliked != null) {
            evtBtnOptionsCliked (this);
        }
    }

    /// <summary>
    /// Only raises the event; leaving the game is up to the listener.
    /// </summary>
    public void OnBtnGoBackToMenuClicked ()
    {
        if (evtBtnGoBackToMenuCliked != null) {
            evtBtnGoBackToMenuCliked (this);
        }
    }

	public void OnBtnBillzClicked()
	{
		if (evtBtnBillzCliked != null)
		{
			evtBtnBillzCliked(this);
		}
	}

	#endregion




}
