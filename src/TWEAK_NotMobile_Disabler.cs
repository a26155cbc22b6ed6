/*
 * When enabled, deactivates its GameObject unless GetIsMobileDevice reports a mobile device.
 */
using UnityEngine;

public class TWEAK_NotMobile_Disabler : MonoBehaviour 
{
    void OnEnable()
    {
        if (!LANROREX_StaticFunctions.GetIsMobileDevice())
        {
            NGUITools.SetActive(gameObject, false);
        }
    }
}
