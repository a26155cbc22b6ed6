/*
 * On web-player platforms, polls the screen size each frame and calls
 * scrptBaseMenu.ResolutionChanged when width or height changes; elsewhere the object is destroyed
 * at Start.
 */
using UnityEngine;

public class TWEAK_ResolutionListener : MonoBehaviour
{
    public LANROREX_BaseMenu scrptBaseMenu;

    private int iPrevWidth;
    private int iPrevheight;
    
    void Start()
    {
        if (Application.platform != RuntimePlatform.WindowsWebPlayer && Application.platform != RuntimePlatform.OSXWebPlayer)
        {
            Destroy(gameObject);
        }

        // Destroy takes effect at frame end, so these lines still run; storing the size stops a
        // call on the first Update.
        iPrevWidth = Screen.width;
        iPrevheight = Screen.height;
    }

    void Update()
    {
        if (iPrevheight != Screen.height || iPrevWidth != Screen.width)
        {
            iPrevheight = Screen.height;
            iPrevWidth = Screen.width;

            scrptBaseMenu.ResolutionChanged();
        }   
    }
}
