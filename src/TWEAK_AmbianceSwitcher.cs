/***********************************************
  * TWEAK_AmbianceSwitcher
  ***********************************************/

using UnityEngine;


public class TWEAK_AmbianceSwitcher : MonoBehaviour
{
	public string	sAmbianceName;

	/// <summary>
	/// Taken from the shared variable store in Awake, so that store must be reachable before this
	/// object wakes.
	/// </summary>
	private TWEAK_Ambiance	scrptAmbiance;


	// Called by Unity.
	private void	Awake()
	{
		scrptAmbiance = LANROREX_StaticFunctions.GetVariableStore().scrptAmbiance;
	}

	// Called by Unity when someone collides with our trigger.
	private void	OnTriggerEnter( Collider other )
	{
		// Any collider entering the trigger switches the ambiance: the current one stops before
		// the named one plays.
		scrptAmbiance.StopCurrentAmbiance();
		scrptAmbiance.PlayAmbiance( sAmbianceName );
	}
}
