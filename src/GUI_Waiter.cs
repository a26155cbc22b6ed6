using UnityEngine;

/*
 * Waiting overlay shown over the current screen while an answer is awaited (see GUI_Base.Wait).
 */
public class GUI_Waiter : GUI_Base
{
	#region Private members

	// Real time at which the waiter goes by itself (0: it waits until told)
	private float fTimeOutEnd;

	#endregion

	#region Waiting

	public void StartWaiting(float _fTimeOut)
	{
		fTimeOutEnd = _fTimeOut > 0f ? Time.realtimeSinceStartup + _fTimeOut : 0f;
		ShowGUI(null);
	}

	public void StopWaiting()
	{
		fTimeOutEnd = 0f;
		HideGUI();
	}

	// The waiter covers the current screen, it does not replace it
	protected override void GuiShown()
	{
	}

	void Update()
	{
		if (fTimeOutEnd > 0f && Time.realtimeSinceStartup >= fTimeOutEnd)
		{
			StopWaiting();
		}
	}

	#endregion
}
