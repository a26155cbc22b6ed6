/*
 * Drives a boost icon in the HUD. Presses switch it to its used sprite and, for magnet and
 * slow-motion boosts, spawn the boost object on the first press. Later presses pause that object.
 * Start spawns the life boost immediately and reports the doubling boosts to the game manager as
 * used. Setup disables the collider of the doubling boosts so they cannot be pressed.
 */
using UnityEngine;
/*******************************************
 * This class allow to trigguer a script when the 
 * player has pressed on the button
 */
public class TWEAK_BoostIcone : MonoBehaviour
{
	public AI_Boost			scrptBoost;			// set it by editor :)
	public UISprite			spriteIcone;
	public TWEAK_SpriteFiller	scrptFillerSprite;
	private AI_CreatedBoost scrptCreatedBoost;
	
	public void OnBtnBoost()
	{
		// The used sprite is shown only before a boost object exists or while the existing one
		// reports ready.
		if(scrptCreatedBoost == null || scrptCreatedBoost.bIsReady)
		{
			Used();
		}
		switch(scrptBoost.boostType)
		{
			case AdditionnalCollection.eBoostType.Aimant:
			{
				// The spawned boost gets a back-reference to this icon and is registered with the
				// data manager. It is cached, so later presses take the pause branch.
				if(scrptCreatedBoost == null)
				{
					GameObject goCreatedBoost = Instantiate(Resources.Load("Boost/AI_BoostAimant")) as GameObject;
					scrptCreatedBoost = goCreatedBoost.GetComponent<AI_BoostAimant>();
					scrptCreatedBoost.scrptBoostIcone = this;
					LANROREX_StaticFunctions.GetDataManager().BoostCreated(scrptCreatedBoost);
				}else
				{
					AI_BoostAimant scrptAimant = (AI_BoostAimant)scrptCreatedBoost;
					scrptAimant.PauseBoost();
				}
				break;
			}
			// These two types do nothing on press.
			case AdditionnalCollection.eBoostType.BillzX2: break;
			case AdditionnalCollection.eBoostType.LifeX3: break;
			case AdditionnalCollection.eBoostType.SlowMotion:
			{
				if(scrptCreatedBoost == null)
				{
					GameObject goCreatedBoost = Instantiate(Resources.Load("Boost/AI_BoostSlowMotion")) as GameObject;
					scrptCreatedBoost = goCreatedBoost.GetComponent<AI_BoostSlowMotion>();
					scrptCreatedBoost.scrptBoostIcone = this;
					LANROREX_StaticFunctions.GetDataManager().BoostCreated(scrptCreatedBoost);
				}else
				{
					AI_BoostSlowMotion scrptSlowMotion = (AI_BoostSlowMotion)scrptCreatedBoost;
					scrptSlowMotion.PauseBoost();
				}
				break;
			}
		}
	}
	
	public void Setup()
	{
		// Only the two doubling types lose their collider; other types stay pressable.
		switch(scrptBoost.boostType)
		{
			case AdditionnalCollection.eBoostType.NoNosX2:
				Collider coli = this.GetComponent<Collider>();
				if(coli != null)
					coli.enabled = false;
				break;
			case AdditionnalCollection.eBoostType.BillzX2: 
				Collider col = this.GetComponent<Collider>();
				if(col != null)
					col.enabled = false;
				break;
		}
	}
	
	private void Start()
	{
		switch(scrptBoost.boostType)
		{
			case AdditionnalCollection.eBoostType.NoNosX2:
				LANROREX_StaticFunctions.GetVariableStore().scrptGameManager.BoostUsed();
				break;
			case AdditionnalCollection.eBoostType.BillzX2:
				LANROREX_StaticFunctions.GetVariableStore().scrptGameManager.BoostUsed();
				break;
			case AdditionnalCollection.eBoostType.LifeX3:
				// The life boost is created at start rather than on press.
				if(scrptCreatedBoost == null)
				{
					GameObject goCreatedBoost = Instantiate(Resources.Load("Boost/AI_BoostLifeGiver")) as GameObject;
					scrptCreatedBoost = goCreatedBoost.GetComponent<AI_BoostLifeGiver>();
					scrptCreatedBoost.scrptBoostIcone = this;
					LANROREX_StaticFunctions.GetDataManager().BoostCreated(scrptCreatedBoost);
				}
				break;
			case AdditionnalCollection.eBoostType.SlowMotion:
				break;
		}
		//set the scale of the icone boost
		spriteIcone.transform.localScale = new Vector3(spriteIcone.sprite.inner.width,spriteIcone.sprite.inner.height, 1);
	}
	
	public void UpdateSpriteFiller(float _fFillValue)
	{
		scrptFillerSprite.UpdateSpriteFiller(_fFillValue);
	}
	
	public void Used()
	{
		spriteIcone.spriteName = scrptBoost.sSpriteIconeUsedName;
	}
	
	public void Unused()
	{
		spriteIcone.spriteName = scrptBoost.sSpriteIconeUnusedName;
	}

	public void DestroyIcone()
	{
		Destroy(this.gameObject);
	}
}
