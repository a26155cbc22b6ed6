/*
 * The base class for boosts. Start fetches the game manager from the variable store, and
 * UpdateBoostUsed tells it about the boost only once, guarded by bUsed. Subclasses override
 * DestroyBoost to do their own cleanup.
 */
using UnityEngine;

public class AI_CreatedBoost : MonoBehaviour
{

    [HideInInspector]
    public TWEAK_BoostIcone scrptBoostIcone;
    public AdditionnalCollection.eBoostType boostType;
    protected LANROREX_GameManager scrptGameManager;
    protected bool bUsed = false;

    [HideInInspector]
    public bool bIsReady = false;
    public virtual void DestroyBoost()
    {

    }

    protected virtual void UpdateBoostUsed()
    {
        // scrptGameManager is set only in Start, so subclasses call base.Start before this.
        if (!bUsed)
        {
            scrptGameManager.BoostUsed();
        }
        bUsed = true;
    }

    protected virtual void Start()
    {
        scrptGameManager = LANROREX_StaticFunctions.GetVariableStore().scrptGameManager;
    }

}
