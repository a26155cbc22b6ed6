/*
 * Drives a character that walks forward at a random speed once the player is near.
 * ScriptEnable(true) waits half a second in DelayedEnable, picks speed, caches transforms, records
 * the start position and starts CheckDst, which repeats every fTimeDetection seconds. Each check
 * enables walking by player distance and steers: with scrptMalus it shuttles between two element
 * positions, otherwise it turns around when too far from its start. Update moves it along its
 * local z while enabled; StopMoving and ScriptEnable(false) stop the checks and the movement.
 */
using UnityEngine;
using System.Collections;

public class TWEAK_MovingPnj : AI_DisablableScript
{
    public AI_Malus scrptMalus;
    public bool bCheckForCollision;
    public bool bCantBeStopped;
    public int iAdditionnalRotationInit;
    public Animation aniAnimation;
    public float fDetectionDistance;
    public float fTimeDetection;
    public float fSpeedMax;
    public float fSpeedMin;
    public float fMaxDstFromInitPos;
    public Vector3 vPosDst1;
    public Vector3 vPosDst2;
    private Vector3 vCurDstPos;

    private bool bEnable;

    private Transform trsfPlayer;
    private Transform trsfCur;
    private Vector3 vInitPos;

    private float fSpeed;
    private bool bGoBack;
    private int iLayerMask;

    void Update()
    {
        if (bEnable)
        {
            trsfCur.Translate(0f, 0f, Time.smoothDeltaTime * fSpeed, Space.Self);
        }
    }

    IEnumerator DelayedCheckDst()
    {
        yield return new WaitForSeconds(fTimeDetection);
        CheckDst();
    }

    void CheckDst()
    {
        // Compares squared distances, so fDetectionDistance is a squared range: 100 means the
        // player must be within 10 units.
        if (Vector3.SqrMagnitude(trsfCur.position - trsfPlayer.position) < fDetectionDistance)
        {
            bEnable = true;
        }
        else
        {
            bEnable = false;
        }

        if (scrptMalus != null)
        {
            // A squared distance of 1 or less means the character is within 1 unit of its target,
            // so it flips to the other end and faces it.
            if (Vector3.SqrMagnitude(trsfCur.position - vCurDstPos) <= 1f)
            {
                if (vCurDstPos == vPosDst1)
                {
                    vCurDstPos = vPosDst2;
                }
                else
                {
                    vCurDstPos = vPosDst1;
                }

                transform.LookAt(vCurDstPos);
            }   
        }
        else
        {
            // fMaxDstFromInitPos is also squared. bGoBack makes the 180° turn happen once per
            // excursion; it resets only after the character is back inside the limit.
            if (!bGoBack && Vector3.SqrMagnitude(trsfCur.position - vInitPos) >= fMaxDstFromInitPos)
            {
                bGoBack = true;
                trsfCur.Rotate(0f, 180f, 0f, Space.Self);
            }
            else if (Vector3.SqrMagnitude(trsfCur.position - vInitPos) < fMaxDstFromInitPos)
            {
                bGoBack = false;
            }
        }

        // Rescheduling through DelayedCheckDst makes the check a periodic loop that runs until
        // StopAllCoroutines.
        StartCoroutine(DelayedCheckDst());
    }

    bool ColliderSomething()
    {
        if (bCheckForCollision)
        {
            // Looks 0.5 units ahead for colliders in iLayerMask, which DelayedEnable sets to layer
            // 15.
            if (Physics.Raycast(trsfCur.position, trsfCur.forward, .5f, iLayerMask))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    public void StopMoving()
    {
        // With bCantBeStopped set the call does nothing, so the character keeps walking and
        // checking.
        if (!bCantBeStopped)
        {
            StopAllCoroutines();

            bEnable = false;
        }
    }

    /// <summary>
    /// Places the character at the element of its own column and aims at another: column 0 targets
    /// 2, else 1; column 1 targets 2, else 0; column 2 targets 0, else 1. The two positions become
    /// the shuttle ends used by CheckDst.
    /// </summary>
    private void ComputeDstPos()
    {
        int iColumn = scrptMalus.iColumn;
        vCurDstPos = scrptMalus.tElementsPos[iColumn].position;

        vPosDst1 = vCurDstPos;

        switch(iColumn)
        {
            case 0: 
                if (scrptMalus.tElementsPos[2] != null)
                {
                    vPosDst2 = scrptMalus.tElementsPos[2].position; 
                }
                else
                {
                    vPosDst2 = scrptMalus.tElementsPos[1].position;
                }
                break;
            
            case 1: 
                if (scrptMalus.tElementsPos[2] != null)
                { 
                    vPosDst2 = scrptMalus.tElementsPos[2].position;
                }
                else
                {
                    vPosDst2 = scrptMalus.tElementsPos[0].position;
                }
                break;

            case 2:
                if (scrptMalus.tElementsPos[0] != null)
                {
                    vPosDst2 = scrptMalus.tElementsPos[0].position; 
                }
                else
                {
                    vPosDst2 = scrptMalus.tElementsPos[1].position;
                }
                break;
        }

        transform.position = vCurDstPos;
        transform.LookAt(vPosDst2);
    }

    IEnumerator DelayedEnable()
    {
        yield return new WaitForSeconds(.5f);

        if (scrptMalus != null)
        {
            ComputeDstPos();
        }

        // Bit 15 only, so the raycast sees layer 15 alone.
        iLayerMask = 1 << 15;

        fSpeed = Random.Range(fSpeedMin, fSpeedMax);
        // Animation speed follows walking speed, e.g. fSpeed 2 plays the clip at 2.6.
        aniAnimation[aniAnimation.clip.name].speed = 1.3f * fSpeed;

        // Transforms are cached here, before CheckDst first uses them.
        if (trsfCur == null)
        {
            trsfCur = transform;
        }

        if (trsfPlayer == null)
        {
            trsfPlayer = LANROREX_StaticFunctions.GetVariableStore().scrptPlayer.transform;
        }

        bGoBack = false;

        // The start position is read after ComputeDstPos may have moved the character, so the
        // turn-back distance is measured from there.
        vInitPos = trsfCur.position;
        if (iAdditionnalRotationInit != 0)
        {
            trsfCur.Rotate(0f, iAdditionnalRotationInit, 0f, Space.Self);
        }

        CheckDst();
    }

    public override void ScriptEnable(bool _b)
    {
        base.ScriptEnable(_b);

        if (_b)
        {
            StartCoroutine(DelayedEnable());
        }
        else
        {
            StopAllCoroutines();
            bEnable = false;
        }
    }
}
