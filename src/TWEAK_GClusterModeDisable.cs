/*
 * When enabled, deactivates its own GameObject according to GetIsGClusterVersion: when it reports
 * true by default, or when it reports false if bInvert is set; bActiveInStandAloneMode skips the
 * check and leaves the object active.
 */
using UnityEngine;

public class TWEAK_GClusterModeDisable : MonoBehaviour 
{
    public bool bInvert;
    public bool bActiveInStandAloneMode;

    void OnEnable()
    {
        if (!bActiveInStandAloneMode)
        {
            if (!bInvert)
            {
                if (LANROREX_StaticFunctions.GetIsGClusterVersion())
                {
                    NGUITools.SetActive(gameObject, false);
                }
            }
            else
            {
                if (!LANROREX_StaticFunctions.GetIsGClusterVersion())
                {
                    NGUITools.SetActive(gameObject, false);
                }
            }
        }
	}
}
