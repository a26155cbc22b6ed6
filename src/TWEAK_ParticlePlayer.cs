/*
 * Spawns pooled effects by slot index; each slot is one entry in the parallel arrays.
 * CreateParticleByIndex fetches the effect by name, places it at the slot's anchor plus offset,
 * optionally copies rotation and either parents it to the anchor or gives it the player's
 * rotation, then activates it.
 */
using UnityEngine;

public class TWEAK_ParticlePlayer : AI_DisablableScript
{
    public bool[] tbNeedToBeParent;
    public Vector3[] tvOffSet;
    public string[] tsParticleNames;
    public Transform[] ttrsfParticlePos;
    public bool[] tbOnlyOnFloor;
    public bool[] tbMatchRotation;
    public bool[] tbNeedToBeParentToPlayer;
    
    private Transform trsfPlayer;

    private LANROREX_PoolManager scrptPoolManager;

    /// <summary>
    /// Pool and player are looked up at Start, so calls must come after it.
    /// </summary>
    void Start()
    {
        scrptPoolManager = LANROREX_StaticFunctions.GetVariableStore().scrptPoolManager;
        trsfPlayer = LANROREX_StaticFunctions.GetVariableStore().scrptPlayer.transform;
    }

    public void CreateParticleByIndex(int _iIndex)
    {
        bool bOk = false;
        if (tbOnlyOnFloor[_iIndex])
        {
            // Floor-only slots spawn only while the anchor is below a height of 0.1.
            if (ttrsfParticlePos[_iIndex].position.y < .1f)
            {
                bOk = true;
            }
        }
        else
        {
            bOk = true;
        }

        if (bOk)
        {
            AI_GameElement scrptGameElement;
            scrptGameElement = scrptPoolManager.GetObject(tsParticleNames[_iIndex]);
            scrptGameElement.transform.position = ttrsfParticlePos[_iIndex].position + tvOffSet[_iIndex];

            if (tbMatchRotation[_iIndex])
            {
                scrptGameElement.transform.rotation = ttrsfParticlePos[_iIndex].rotation;
            }

            // Parenting to the anchor and taking the player's rotation are exclusive, parenting
            // wins; the player rotation replaces any rotation matched above.
            if (tbNeedToBeParent[_iIndex])
            {
                scrptGameElement.transform.parent = ttrsfParticlePos[_iIndex];
            }
            else if (tbNeedToBeParentToPlayer != null && tbNeedToBeParentToPlayer[_iIndex])
            {
                scrptGameElement.transform.rotation = trsfPlayer.rotation;
            }

            scrptGameElement.ActivateObject (true);
        }
    }

}
