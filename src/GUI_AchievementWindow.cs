using UnityEngine;

/*
 * One achievement: its title, description and rewards, and a mark telling whether it is awarded.
 * Used as a line of the achievements list, and on the end screen to show a new achievement, slid in,
 * kept a while and slid out. A window with no achievement hides itself.
 */
public class GUI_AchievementWindow : MonoBehaviour
{
	#region Events

	public delegate void TweenFinished();

	// An animated achievement has gone
	public event TweenFinished evtTweenFinished;

	#endregion

	#region Tweaking

	public UILabel lblTitle;
	public UILabel lblDescription;
	public UILabel lblRewards;

	// "achievement_unlocked" when awarded, "achievement_locked" otherwise
	public UISprite sprtAwarded;

	// Forward: from the hidden place (from) to the shown place (to)
	public TweenPosition tweenWindow;

	// Seconds a new achievement stays in place
	public float fStayDuration = 2f;

	#endregion

	#region Private members

	private bool bFilled;

	#endregion

	#region Init

	void Start()
	{
		if (!bFilled)
		{
			NGUITools.SetActive(gameObject, false);
		}
	}

	public void SetAchievement(AdditionnalCollection.Achievement _achievement)
	{
		bFilled = true;
		lblTitle.text = _achievement.sTitle;
		lblDescription.text = _achievement.sDescription;
		lblRewards.text = _achievement.sRewards;
		sprtAwarded.spriteName = _achievement.bIsAWarded ? "achievement_unlocked" : "achievement_locked";
	}

	#endregion

	#region Animation

	// Slides the achievement in after _fDelay seconds, keeps it, slides it out, then raises evtTweenFinished
	public void ShowAnimatedAchivement(AdditionnalCollection.Achievement _achievement, float _fDelay)
	{
		SetAchievement(_achievement);
		NGUITools.SetActive(gameObject, true);
		PlayTween(true, _fDelay, OnTweenInFinished);
	}

	public void StopTween()
	{
		tweenWindow.onFinished = null;
		tweenWindow.enabled = false;
		NGUITools.SetActive(gameObject, false);
	}

	private void OnTweenInFinished(UITweener _tween)
	{
		PlayTween(false, fStayDuration, OnTweenOutFinished);
	}

	private void OnTweenOutFinished(UITweener _tween)
	{
		StopTween();
		if (evtTweenFinished != null)
		{
			evtTweenFinished();
		}
	}

	private void PlayTween(bool _bForward, float _fDelay, UITweener.OnFinished _onFinished)
	{
		tweenWindow.delay = _fDelay;
		tweenWindow.ignoreTimeScale = true;
		tweenWindow.onFinished = _onFinished;
		tweenWindow.Play(_bForward);
		tweenWindow.Reset();
	}

	#endregion
}
