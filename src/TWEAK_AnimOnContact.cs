/***********************************************
  * TWEAK_AnimOnContact
  ***********************************************/

using UnityEngine;


public class TWEAK_AnimOnContact : MonoBehaviour
{
	public string	sAnimeName;


	// Called by Unity when another object collides with the object's trigger.
	private void	OnTriggerEnter( Collider other )
	{
		// Any collider entering the trigger plays the named clip on this object's own Animation
		// component.
		animation.Play( sAnimeName );
	}
}
