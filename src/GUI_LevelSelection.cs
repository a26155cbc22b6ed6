/*
 * Level selection screen whose three buttons each raise an event carrying this screen, leaving
 * navigation to whoever subscribes.
 */
using AdditionnalCollection;

public class GUI_LevelSelection : GUI_Base
{
	#region Events

	public event ButtonHandler evtBtnBackCliked;
	public event ButtonHandler evtBtnLevelCliked;	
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
        if (evtBtnBackCliked != null) {
            evtBtnBackCliked (this);
        }
    }


	/// <summary>
	/// The event carries only this screen as sender, not any level value.
	/// </summary>
	public void OnBtnLevelClicked ()
    {
        if (evtBtnLevelCliked != null) {
            evtBtnLevelCliked (this);
        }
    }

	#endregion
}
