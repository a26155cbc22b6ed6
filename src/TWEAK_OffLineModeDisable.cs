/*
 * When enabled, deactivates its GameObject if the network manager reports offline mode.
 */
using UnityEngine;

public class TWEAK_OffLineModeDisable : MonoBehaviour 
{
    void OnEnable()
    {
        if (LANROREX_StaticFunctions.GetNetworkManager().GetOffLineMode())
        {
            NGUITools.SetActive(this.gameObject, false);
        }
    }
}
