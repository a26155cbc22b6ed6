using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*
 * Common life of the GUI screens: made from a prefab, put under the UI root, shown at once or slid in
 * from the right or the left, slid out to the left or the right, buttons switched off and on, waiting
 * overlay. A screen is visible while its GameObject is active; the shown screen is the current one.
 */
public class GUI_Base : MonoBehaviour
{
	#region Tweaking

	// Where a hidden screen waits, right of the view (left of it when negated)
	public Vector3 vGUIOffSetFOrTween = new Vector3(1500f, 0f, 0f);

	// The screen shown before this one
	[HideInInspector]
	public GUI_Base scrptPreviousGUI;

	#endregion

	#region Protected members

	protected Camera curCam;

	protected UIPanel scrptPanel;

	#endregion

	#region Private members

	private const float fTWEEN_DURATION = 0.5f;

	private GUI_Waiter scrptGUIWaiter;

	// Colliders this screen switched off, given back by EnableButtons
	private List<Collider> lDisabledColliders = new List<Collider>();

	#endregion

	#region Init

	// Called on the prefab: the screen already made, or a new one
	public GUI_Base CreateGUI(GUI_Base _scrptGUI)
	{
		if (_scrptGUI != null)
		{
			return _scrptGUI;
		}
		return Instantiate(this) as GUI_Base;
	}

	// Puts the screen under the UI root, _iOffSet times the tween offset aside, hidden or not
	public void InitGUI(Camera _curCam, bool _bHide, int _iOffSet, UIRoot _scrptRoot)
	{
		curCam = _curCam;
		scrptPanel = GetComponent<UIPanel>();
		if (scrptPanel == null)
		{
			scrptPanel = gameObject.AddComponent<UIPanel>();
		}

		transform.parent = _scrptRoot.transform;
		transform.localScale = Vector3.one;
		transform.localPosition = vGUIOffSetFOrTween * _iOffSet;

		if (_bHide)
		{
			// Hidden once its Start has run, as the screens set themselves up there
			StartCoroutine("HideOnceStarted");
		}
	}

	private IEnumerator HideOnceStarted()
	{
		yield return null;
		NGUITools.SetActive(gameObject, false);
	}

	public void SetGUIWaiter(GUI_Waiter _scrptGUIWaiter)
	{
		scrptGUIWaiter = _scrptGUIWaiter;
	}

	#endregion

	#region Show

	public void ShowGUI()
	{
		ShowGUI(null);
	}

	// Shown at once, in place
	public void ShowGUI(GUI_Base _scrptPreviousGUI)
	{
		StopTween();
		transform.localPosition = Vector3.zero;
		Show(_scrptPreviousGUI);
	}

	public void ShowGUITween()
	{
		ShowGUITween(null);
	}

	// Slid in from where the screen waits
	public virtual void ShowGUITween(GUI_Base _scrptPreviousGUI)
	{
		ShowTween(_scrptPreviousGUI, 0f);
	}

	// Slid in from the right (1) or the left (-1)
	public virtual void ShowGUITween(GUI_Base _scrptPreviousGUI, int _iOffSet)
	{
		ShowGUITween(_scrptPreviousGUI, _iOffSet, 0f);
	}

	public void ShowGUITween(GUI_Base _scrptPreviousGUI, int _iOffSet, float _fDelay)
	{
		transform.localPosition = vGUIOffSetFOrTween * _iOffSet;
		ShowTween(_scrptPreviousGUI, _fDelay);
	}

	public void OffSetGUIForTweenIn()
	{
		transform.localPosition = vGUIOffSetFOrTween;
	}

	public void OffSetGUIForTweenInLeft()
	{
		transform.localPosition = -vGUIOffSetFOrTween;
	}

	// The screen is shown: it becomes the current screen
	protected virtual void GuiShown()
	{
		LANROREX_StaticFunctions.scrptCurrentGui = this;
	}

	// The screen has reached its place
	protected virtual void TweenShownFinished()
	{
	}

	private void Show(GUI_Base _scrptPreviousGUI)
	{
		scrptPreviousGUI = _scrptPreviousGUI;
		StopCoroutine("HideOnceStarted");
		NGUITools.SetActive(gameObject, true);
		EnableButtons();
		GuiShown();
	}

	private void ShowTween(GUI_Base _scrptPreviousGUI, float _fDelay)
	{
		Show(_scrptPreviousGUI);
		StartTween(Vector3.zero, _fDelay, OnShowTweenFinished);
	}

	private void OnShowTweenFinished(UITweener _tween)
	{
		TweenShownFinished();
	}

	#endregion

	#region Hide

	public virtual void HideGUI()
	{
		StopTween();
		NGUITools.SetActive(gameObject, false);
	}

	public void HideGUITweenToLeft()
	{
		HideGUITweenToLeft(0f);
	}

	public void HideGUITweenToLeft(float _fDelay)
	{
		HideTween(-1, _fDelay);
	}

	public virtual void HideGUITweenToRight()
	{
		HideTween(1, 0f);
	}

	// Slid out after _fDelay seconds, then hidden; a hidden screen only moves aside
	private void HideTween(int _iOffSet, float _fDelay)
	{
		if (!gameObject.active)
		{
			StopTween();
			transform.localPosition = vGUIOffSetFOrTween * _iOffSet;
			return;
		}
		DisableButtons();
		StartTween(vGUIOffSetFOrTween * _iOffSet, _fDelay, OnHideTweenFinished);
	}

	private void OnHideTweenFinished(UITweener _tween)
	{
		NGUITools.SetActive(gameObject, false);
	}

	#endregion

	#region Tween

	// Real-time tween of the screen's position (menus also move while the game is paused)
	private void StartTween(Vector3 _vTo, float _fDelay, UITweener.OnFinished _onFinished)
	{
		TweenPosition tween = TweenPosition.Begin(gameObject, fTWEEN_DURATION, _vTo);
		tween.delay = _fDelay;
		tween.method = UITweener.Method.EaseInOut;
		tween.ignoreTimeScale = true;
		tween.onFinished = _onFinished;
	}

	private void StopTween()
	{
		TweenPosition tween = GetComponent<TweenPosition>();
		if (tween != null)
		{
			tween.onFinished = null;
			tween.enabled = false;
		}
	}

	#endregion

	#region Buttons

	public void DisableButtons()
	{
		DeActivateAllButtons(false);
	}

	public void EnableButtons()
	{
		DeActivateAllButtons(true);
	}

	// Switches the buttons' colliders off, or back on (only those this screen switched off)
	protected void DeActivateAllButtons(bool _bActive)
	{
		if (_bActive)
		{
			foreach (Collider col in lDisabledColliders)
			{
				if (col != null)
				{
					col.enabled = true;
				}
			}
			lDisabledColliders.Clear();
		}
		else
		{
			foreach (Collider col in gameObject.GetComponentsInChildren<Collider>())
			{
				if (col.enabled)
				{
					col.enabled = false;
					lDisabledColliders.Add(col);
				}
			}
		}
	}

	#endregion

	#region Waiter

	protected void Wait(bool _bWait)
	{
		Wait(_bWait, 0f);
	}

	// Shows or hides the waiting overlay (if the screen has one); with a time-out it goes by itself
	protected void Wait(bool _bWait, float _fTimeOut)
	{
		if (scrptGUIWaiter == null)
		{
			return;
		}

		if (_bWait)
		{
			scrptGUIWaiter.StartWaiting(_fTimeOut);
		}
		else
		{
			scrptGUIWaiter.StopWaiting();
		}
	}

	#endregion
}
