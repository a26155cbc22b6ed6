using UnityEngine;

/*
 * Plays its tweens from their beginning each time it is enabled (the HUD's coins shake).
 */
public class TWEAK_TweenPlayer : MonoBehaviour
{
	public UITweener[] tTweens;

	void OnEnable()
	{
		foreach (UITweener tween in tTweens)
		{
			tween.Reset();
			tween.Play(true);
		}
	}
}
