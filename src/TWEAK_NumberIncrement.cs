/*
 * Counts an integer from 0 up to a score, handing each value as a string to CallBack every _fStep
 * seconds and calling CallBackEnd(true) when it reaches the score. Disabling the component jumps
 * the display to the final value.
 */
using UnityEngine;
using System.Collections;

public class TWEAK_NumberIncrement : MonoBehaviour
{
    private Delegates.FunctionCallStringValue CallBack;
    private Delegates.FunctionCallBoolValue CallBackEnd;
    private int iValue;
    private int iDstValue;

    private int iStep;

    public void StartNumberIncrement(int _iScore, Delegates.FunctionCallStringValue _CallBack, 
        float _fTotalTime, float _fStep, Delegates.FunctionCallBoolValue _CallBackEnd)
    {
        // The step makes the count finish in about _fTotalTime: score 1000, 2 s total and 0.1 s
        // steps give 20 ticks of 50.
        iStep = Mathf.CeilToInt(_iScore / (_fTotalTime / _fStep));

        CallBack = _CallBack;
        CallBackEnd = _CallBackEnd;
        iDstValue = _iScore;
        iValue = 0;

        StartCoroutine(ComputeIncremente(_fStep));
    }

    void OnDisable()
    {
        // Makes the listener show the final value when counting is cut short; CallBackEnd is not
        // called on this path.
        if (iValue != iDstValue)
        {
            iValue = iDstValue;
            CallBack(iValue + string.Empty);
        }
    }

    IEnumerator ComputeIncremente(float _fStep)
    {
        yield return new WaitForSeconds(_fStep);

        // The clamp stops overshoot on the last tick, e.g. 999 + 333 becomes 1000; a score of 0
        // ends on the first tick.
        iValue = Mathf.Clamp(iValue + iStep, 0, iDstValue);
        CallBack(iValue + string.Empty);

        if (iValue != iDstValue)
        {
            StartCoroutine(ComputeIncremente(_fStep));
        }
        else
        {
            CallBackEnd(true);
        }    
    }  
}
