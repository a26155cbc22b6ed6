using UnityEngine;

/*
 * Starts its tweens again from their beginning (the loading screen's animations).
 */
public class TWEAK_TweenActivator : MonoBehaviour
{
	public UITweener[] tTweens;

	public void ResetTweens()
	{
		foreach (UITweener tween in tTweens)
		{
			tween.Reset();
			tween.Play(true);
		}
	}
}
