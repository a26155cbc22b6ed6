/*
 * Handles one collectible bonus that is linked to its neighbours in a chain. Hitting an obstacle
 * makes the bonus either shift up or down or destroy the whole chain. A shift moves the neighbours
 * by half. Destruction is delayed by a coroutine and ends by unlinking the bonus and telling its
 * element placer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AI_Bonus : AI_GameElement
{
	public AdditionnalCollection.eBonusType	bonusType;
	public TWEAK_ElementPlacer				scrptElementPlacer;
	public TWEAK_ParticlePlayer				scrptParticlePlayer;
	public int								iBonusValue;
	
	private bool 							bDestroyed;
	
	public AI_Bonus scrptPrevBonus;
	public AI_Bonus scrptNextBonus;
	
	private bool bPositionAlreadyChanged;
	
	protected override void Awake()
	{
		base.Awake();
	}
	
	private void BeforeDestroy()
	{
		StopAllCoroutines();
		// Clears the chain flag, so the object can be chain-destroyed again when it is
		// reactivated.
		bDestroyed = false;
		
		if (scrptPrevBonus != null)
		{
			scrptPrevBonus.scrptNextBonus = null;
			scrptPrevBonus = null;
		}
		
		if (scrptNextBonus != null)
		{
			scrptNextBonus.scrptPrevBonus = null;
			scrptNextBonus = null;
		}
		
		bPositionAlreadyChanged = false;
		
		scrptElementPlacer.BonusDestroyed(this);
	}
	
	public void DestroyBonus(float _fDelay)
	{
		if (gameObject.active)
		{
			StartCoroutine(DelayedDestroyBonus(_fDelay));
		}
	}
	
	/// <summary>
	/// Even a zero delay waits one frame before the bonus unlinks and deactivates.
	/// </summary>
	private IEnumerator DelayedDestroyBonus(float _fDelay)
	{
		yield return new WaitForSeconds(_fDelay);
		
		BeforeDestroy();
		
		ActivateObject(false);
	}
	
	public void BonusTaken(Transform _trsfTarget)
	{
		// Moves the bonus onto the target before the particle plays and the bonus is destroyed.
		trsfCur.position = _trsfTarget.position;
		
		scrptParticlePlayer.CreateParticleByIndex(0);
		
		DestroyBonus(0);
	}
	
	public void BonusTaken()
	{
		scrptParticlePlayer.CreateParticleByIndex(0);
		
		DestroyBonus(0);
	}
	
	public void SetLeader(bool _bIsLeader)
	{
		
	}
	
	private IEnumerator DelayedRandomOffSet()
	{
		yield return new WaitForSeconds(0.5f);
		
		// After half a second, gives a one-in-ten chance of lifting the bonus, unless it has
		// already moved.
		if (!bPositionAlreadyChanged && Random.Range(0, 10) == 0)
		{
			ChangePosition(new Vector3(0, 1.5f, 0));
		}
	}
	
	public void DestroyBonusChained()
	{
		// The flag stops the recursion from coming back. Each neighbour's back-link is cleared
		// before it recurses.
		if (!bDestroyed)
		{
			bDestroyed = true;
			
			if (scrptPrevBonus != null)
			{
				scrptPrevBonus.scrptNextBonus = null;
				scrptPrevBonus.DestroyBonusChained();
			}
			
			if (scrptNextBonus != null)
			{
				scrptNextBonus.scrptPrevBonus = null;
				scrptNextBonus.DestroyBonusChained();
			}
			
			DestroyBonus(0);
		}
	}
	
	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == 15)
		{
			AI_Malus scrptCurMalus = other.gameObject.GetComponent<AI_Malus>();
			
			if (scrptCurMalus != null)
			{
				if (!scrptCurMalus.bDontInteractWithBonus)
				{
					// A tall obstacle removes the chain. A ground-level one lifts the bonus by
					// 1.5, and any other lowers it by 0.7. A non-malus object on this layer
					// removes the chain.
					if (scrptCurMalus.iCellHeight == 2)
					{
						DestroyBonusChained();
					}
					else if (scrptCurMalus.iCellYPos == 0)
					{
						ChangePosition(new Vector3(0, 1.5f, 0));
					}
					else
					{
						ChangePosition(new Vector3(0, -0.7f, 0));
					}
				}
			}
			else
			{
				DestroyBonusChained();
			}
		}
	}
	
	public void AddManualOffSet()
	{
		ChangePosition(new Vector3(0, 2, 0));
	}
	
	private void OnEnable()
	{
		bPositionAlreadyChanged = false;
	}
	
	public void ChangePosition(Vector3 vOffSet)
	{
		// Only one shift per activation, which OnEnable resets. Each step outward halves the
		// shift: 1.5, then 0.75, then 0.375. The flag stops it bouncing back.
		if (!bPositionAlreadyChanged)
		{
			bPositionAlreadyChanged = true;
			
			trsfCur.Translate(vOffSet, Space.World);
			
			if (scrptPrevBonus != null)
			{
				scrptPrevBonus.ChangePosition(vOffSet * 0.5f);
			}
			
			if (scrptNextBonus != null)
			{
				scrptNextBonus.ChangePosition(vOffSet * 0.5f);
			}
		}
	}
}
