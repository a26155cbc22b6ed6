/*
 * An obstacle element that carries grid placement data: cell size and height, row, column and
 * side. It is removed at once or after a delay through ActivateObject(false). Its move-away
 * overrides also switch tObjectToDeactivate and the collider, because in that mode the object
 * stays active while parked away.
 */
using UnityEngine;


public class AI_Malus : AI_GameElement
{

    public int iCellSize;
    public int iCellHeight;
    public int iCellYPos;
    public bool bOnlyOnSide;
    public bool bNeedToBeFlippedOnSide;
    public bool bDontInteractWithBonus;
    public bool bStickOnHolePosition;
    [HideInInspector]
    public AdditionnalCollection.eSide eMalusSide;
    [HideInInspector]
    public Transform[] trsfRow;
    public AdditionnalCollection.eMalusType malusType;
    public GameObject[] tObjectToDeactivate;

    [HideInInspector]
    public int iRow;
    [HideInInspector]
    public int iColumn;
    [HideInInspector]
    public Transform[] tElementsPos;

    public void DestroyMalus()
    {
        // Pending coroutines are stopped first, so a queued delayed destroy cannot fire later on
        // the recycled object.
        StopAllCoroutines();
        ActivateObject(false);
    }
    public void DestroyMalus(float _fDelay)
    {
        // Unity cannot start a coroutine on an inactive object, so an inactive malus ignores the
        // delayed request.
        if (gameObject.active)
        {
            StartCoroutine(DelayedDestroyMalus(_fDelay));
        }
    }

    public System.Collections.IEnumerator DelayedDestroyMalus(float _fDelay)
    {
        yield return new WaitForSeconds(_fDelay);
        ActivateObject(false);

    }

    public void StopMalus()
    {
        // Only the first TWEAK_MovingPnj found in the children is stopped.
        TWEAK_MovingPnj scrptTweakMovingPnj = gameObject.GetComponentInChildren<TWEAK_MovingPnj>();
        if (scrptTweakMovingPnj != null)
        {
            scrptTweakMovingPnj.StopMoving();
            
        }
    }
    protected override void MovedAwayForDeactivation()
    {
        base.MovedAwayForDeactivation();
        ActivateAdditionnalObject(false);
        
        // The object stays active while parked, so its collider has to be turned off by hand.
        collider.enabled = false;
    }

    protected override void MovedBackFromDeactivation()
    {
        base.MovedBackFromDeactivation();
        ActivateAdditionnalObject(true);
       
        collider.enabled = true;

    }
    void ActivateAdditionnalObject(bool _bActivate)
    {
        if (tObjectToDeactivate != null)
        {
            for (int i = 0; i < tObjectToDeactivate.Length; i++)
            {
                tObjectToDeactivate[i].SetActiveRecursively(_bActivate);
            }
        }
    }
    public void EnableColliders()
    {
        if (gameObject.collider != null)
        {
            gameObject.collider.enabled = true;
        }
    }


}
