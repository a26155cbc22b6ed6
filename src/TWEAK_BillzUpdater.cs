/*
 * Counts a label up or down toward the data manager's money total each frame, using the real-time
 * delta from IgnoreTimeScale, and plays a tick sound while the shown value moves.
 */
using UnityEngine;

public class TWEAK_BillzUpdater : IgnoreTimeScale
{
	private UILabel lblBillz;
	private LANROREX_DataManager scrptDataManager;
	private float fCurBillz;
	private float fDstBillz;
	private float fTimerEase;
	private float fPrevBillz;
	private TWEAK_Sound scrptGlobalSound;
	
	public void UpdateBillz()
	{
		float deltaTime = UpdateRealTimeDelta();
		fDstBillz = scrptDataManager.GetNbBillz();
		if(fCurBillz != fDstBillz)
		{
			// The ease factor grows by 0.9 per real second and Lerp clamps it at 1, so the value
			// eases out and lands on the target after about 1.1 s; at 0.02 s frames it gains 0.018
			// per frame.
			fTimerEase += deltaTime*0.9f;
			fCurBillz = Mathf.Lerp(fCurBillz,fDstBillz,fTimerEase);
			// A tick plays only on frames where the shown value moved by at least one unit.
			if(Mathf.Abs(fCurBillz - fPrevBillz) >= 1)
			{
				scrptGlobalSound.PlaySound("hud_score");
			}
			fPrevBillz = fCurBillz;
		}else
		{
			// Reset so the next change starts easing from zero again.
			fTimerEase = 0;
		}
		// Rounded up, so 12.3 shows as 13; the n0 format adds group separators and no decimals.
		lblBillz.text = Mathf.CeilToInt(fCurBillz).ToString("n0");
	}
	
	void OnEnable()
	{
		if(scrptGlobalSound == null)
		{
			scrptGlobalSound = LANROREX_StaticFunctions.GetVariableStore().scrptGlobalSound;
		}
		if(lblBillz == null)
		{
			lblBillz = gameObject.GetComponent<UILabel>();
		}
		if(scrptDataManager == null)
		{
			scrptDataManager = LANROREX_StaticFunctions.GetDataManager();
		}
		// Snap to the current total so enabling the label does not animate from a stale number.
		fCurBillz = scrptDataManager.GetNbBillz();
	}
	void Update()
	{
		UpdateBillz();
	}
}
