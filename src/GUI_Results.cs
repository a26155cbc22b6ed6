/*
 * Results screen: SetValues writes coins, distance and score into their labels, and each show
 * resets and replays the three button tweens.
 */
using UnityEngine;

public class GUI_Results : GUI_Base
{
	public UILabel lblTotalScore;

	public UILabel lblDistance;

	public UILabel lblCoins;

	public UITweener tweenBtnScore;

	public UITweener tweenBtnDistance;

	public UITweener tweenBtnCoins;

	#region override methods

	public override void ShowGUITween (GUI_Base _scrptPreviousGUI)
	{
		base.ShowGUITween (_scrptPreviousGUI);
		// Reset comes before Play so each show starts the tweens from the beginning.
		tweenBtnCoins.Reset ();
		tweenBtnDistance.Reset ();
		tweenBtnScore.Reset ();
		tweenBtnCoins.Play (true);
		tweenBtnDistance.Play (true);
		tweenBtnScore.Play (true);
	}

	#endregion

	#region public methods

	public void SetValues (int _iCoins, int _iDistance, int _iScore)
	{
		lblTotalScore.text = _iScore + string.Empty;
		// Adds a space and the localized unit, e.g. 250 becomes "250 " followed by the unit.
		lblDistance.text = _iDistance + " " + Language.Get ("RESULTS_DISTANCEUNIT");
		lblCoins.text = _iCoins + string.Empty;
	}

	#endregion
}
