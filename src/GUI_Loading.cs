/*
 * Restarts the loading screen's animations: StartLoading calls Scale on each scale tweak, then
 * resets each tween activator.
 */
using UnityEngine;

public class GUI_Loading:GUI_Base {
	
	#region Private members
	public TWEAK_TweenActivator[] tTweenActivator;

	public TWEAK_Scale[] tTweakScale;
	#endregion

	#region Mono
	
	public void StartLoading ()
	{
		foreach (TWEAK_Scale scrptScale in tTweakScale) {
			scrptScale.Scale ();
		}
		
		foreach (TWEAK_TweenActivator scrptTween in tTweenActivator) {
			scrptTween.ResetTweens ();
		}
	}
	#endregion
}
