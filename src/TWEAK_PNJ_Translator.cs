/*
 * Moves trsfCur forward along its local z at fSpeed units per second while its renderer is
 * visible; ScriptEnable sets the visible flag directly, so disabling halts movement until
 * visibility is reported again.
 */
using UnityEngine;

public class TWEAK_PNJ_Translator : AI_DisablableScript
{
    public float fSpeed;
    public Transform trsfCur;
    private bool bVisible;

    void Update()
    {
        if (bVisible)
        {
            trsfCur.Translate(0f, 0f, Time.smoothDeltaTime * fSpeed, Space.Self);
        }   
    }

    void OnBecameVisible()
    {
        bVisible = true;
    }

    void OnBecameInvisible()
    {
        bVisible  = false;
    }

    public override void ScriptEnable(bool _b)
    {
        base.ScriptEnable(_b);

        bVisible = _b;
    }

}
