/*
 * Darkens the screen with a full-screen GUI texture whose alpha is driven through up to three
 * phases: a fade toward the target alpha, a hold, and a fade back to transparent, after which the
 * GameObject destroys itself. Fade or FadeOut sets the phase and durations, and Update advances
 * them with the real-time delta from IgnoreTimeScale, so a paused time scale does not stop it.
 * Stay(true) freezes every phase at its current alpha until Stay(false).
 */
using UnityEngine;

public class TWEAK_FadeToBlack : IgnoreTimeScale
{
    private float fCur;
    private float fFrom;
    private float fTo;
    private float fDuration;
    private float fDurationInitIn;
    private float fDurationInitStay;
    private float fDurationInitOut;
    private float fCurDurationInit;

    private GameObject goGuiTexture;
    private Color textureColor;

    /// <summary>
    /// 0 = finished (destroy once no fade is running), 1 = holding for fDurationInitStay, 2 =
    /// switch to the fade-out.
    /// </summary>
    private int iPhase;
    private bool bStay;

    void Awake()
    {
        iPhase = 0;

        fCur = 0;
        fFrom = 0;
        fTo = 0;
        fDuration = 0;

        // Stretches the texture over the whole screen at its size when Awake runs.
        guiTexture.pixelInset = new Rect (0,0, Screen.width, Screen.height);
    }

    public void Fade(float _fDurationIn, float _fDurationStay, float _fDurationOut)
    {
        iPhase = 1;

        fFrom = 0;
        fTo = 1;
        fDuration = _fDurationIn;
        fDurationInitIn = _fDurationIn;
        fDurationInitStay = _fDurationStay;
        fDurationInitOut = _fDurationOut;

        // fCurDurationInit is the divisor in Update's alpha formula, so it must hold the length of
        // whichever fade is running.
        fCurDurationInit = fDurationInitIn;

        textureColor = guiTexture.color;
        textureColor.a = 0;
        guiTexture.color = textureColor;
        bStay = false;
    }

    public void FadeOut(float _fDurationStay, float _fDurationOut)
    {
        iPhase = 1;

        fFrom = 1;
        fTo = 0;
        fDurationInitStay = _fDurationStay;
        fDurationInitOut = _fDurationOut;

        fCurDurationInit = fDurationInitIn;

        textureColor = guiTexture.color;
        textureColor.a = 1;
        guiTexture.color = textureColor;
        bStay = false;
    }

    public void Stay(bool _bStay)
    {
        bStay = _bStay;
    }

    // Update is called once per frame
    void Update ()
    {
        float fDeltaTime = UpdateRealTimeDelta();

        if (!bStay)
        {
            if (fDuration > 0)
            {
                // The clamp stops fDuration below zero, so the last step lands exactly on fTo:
                // with 0.05 s left and a 0.1 s delta, fDuration becomes 0 and alpha = 1 when
                // fading in.
                fDuration = Mathf.Clamp(fDuration - fDeltaTime, 0, fDuration);
                // Linear interpolation by elapsed fraction, e.g. fCurDurationInit 2 and fDuration
                // 1.5 give (1 - 0.75) * (1 - 0) + 0 = 0.25.
                fCur = (1 - fDuration / fCurDurationInit) * (fTo - fFrom) + fFrom;
                textureColor.a = fCur;
                guiTexture.color = textureColor;
            }
            else if (iPhase != 0)
            {
                if (iPhase == 1)
                {
                    fDurationInitStay -= fDeltaTime;
                    // The strict comparison means a hold of 0 still ends on the first frame, since
                    // any positive delta makes it negative.
                    if (fDurationInitStay < 0)
                    {
                        iPhase = 2;
                    }
                }
                else
                {
                    // Setting phase 0 here makes the branch at the final else destroy the object
                    // once this fade-out reaches zero; an out duration of 0 destroys it on the
                    // next frame at the current alpha.
                    iPhase = 0;

                    fCurDurationInit = fDurationInitOut;
                    fDuration = fDurationInitOut;

                    fTo = 0;
                    fFrom = 1;
                }
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
