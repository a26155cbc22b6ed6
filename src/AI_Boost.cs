/*
 * Holds a buyable boost, with its boost type and the sprite names for its shop and icon states.
 * The parameterless constructor leaves the boost type at its default and the data manager unset.
 */
using UnityEngine;

[System.Serializable]
public class AI_Boost : AI_Buyable
{
	public AdditionnalCollection.eBoostType	boostType;
	
	public string							sSpriteName;
	public string							sSpriteBoughtName;
	public string							sSpriteIconeUsedName;
	public string							sSpriteIconeUnusedName;
	
	private LANROREX_DataManager scrptDataManager;
	
	public AI_Boost(AdditionnalCollection.eBoostType _boostType, LANROREX_DataManager _scrptDataManager)
	{
		boostType = _boostType;
		scrptDataManager = _scrptDataManager;
	}
	
	public AI_Boost()
	{
		
	}
	
	public AdditionnalCollection.eBoostType GetBoostType()
	{
		return boostType;
	}
}
