/*
 * Spins the object by vRotateSpeed degrees per second while its renderer is visible and the player
 * is in range. Becoming visible starts CheckDst, which re-tests the player's squared distance
 * every fTimeDetection seconds; becoming invisible stops it.
 */
using UnityEngine;
using System.Collections;

public class TWEAK_Rotator : AI_DisablableScript
{
    public bool bRandomRotate;
    public Vector3 vRotateSpeed;
    public Space curSpace;
    public float fDetectionDistance;
    public float fTimeDetection;
    private bool bVisible;
    private bool bEnable;
    private Transform trsfPlayer;
    private Transform trsfCur;
    private Vector3 vDst;

    void Start()
    {
        trsfCur = transform;
        if (bRandomRotate)
        {
            // The random integer 0 to 359 scales the speed vector, so a speed of (0, 1, 0) gives a
            // random start angle about y.
            trsfCur.Rotate(vRotateSpeed * Random.Range(0, 360), curSpace);
        }
    }

    void Update()
    {
        if (bVisible && bEnable)
        {
            trsfCur.Rotate(vRotateSpeed * Time.smoothDeltaTime, curSpace);  
        }
    }

    IEnumerator CheckDst()
    {
        yield return new WaitForSeconds(fTimeDetection);

        vDst = trsfCur.position - trsfPlayer.position;

        // Squared comparison: fDetectionDistance 400 means within 20 units.
        if (vDst.sqrMagnitude < fDetectionDistance)
        {
            bEnable = true;
        }
        else
        {
            bEnable = false;
        }

        StartCoroutine(CheckDst());
    }

    void OnBecameVisible()
    {
        if (trsfPlayer == null)
        {
            trsfPlayer = LANROREX_StaticFunctions.GetVariableStore().scrptPlayer.transform;
        }
        StartCoroutine(CheckDst());
        bVisible = true;
    }

    void OnBecameInvisible()
    {
        StopAllCoroutines();
        bVisible = false;
    }

    public override void ScriptEnable(bool _b)
    {
        base.ScriptEnable(_b);

        // This sets visibility without starting CheckDst, so bEnable keeps its last result.
        bVisible = _b;
    }
}
