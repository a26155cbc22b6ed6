using UnityEngine;

/*
 * Shows a ratio as the filled part of a sprite (a boost icon's remaining time).
 */
public class TWEAK_SpriteFiller : MonoBehaviour
{
	public UIFilledSprite sprtFiller;

	// _fFillValue: from 0 (empty) to 1 (full)
	public void UpdateSpriteFiller(float _fFillValue)
	{
		sprtFiller.fillAmount = _fFillValue;
	}
}
