/*
 * A boost with iNbLife charges: each BoostUsed call spends one, and at zero the boost and its icon
 * are destroyed.
 */
using UnityEngine;

public class AI_BoostLifeGiver : AI_CreatedBoost
{

    public int iNbLife;

    public void BoostUsed()
    {
        UpdateBoostUsed();
        iNbLife--;
        if (iNbLife == 0)
        {
            DestroyBoost();
        }
    }

    public override void DestroyBoost()
    {
        Destroy(this.gameObject);
        if (scrptBoostIcone != null)
        {
            Destroy(scrptBoostIcone.gameObject);
        }
    }
}
