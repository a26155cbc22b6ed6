/***********************************************
  * TWEAK_AvoidPlayer
  ***********************************************/

using UnityEngine;


/*
 * This script allows the malus to avoid the player
 * by playing an anime when the player is gliding.
*/
public class TWEAK_AvoidPlayer : MonoBehaviour
{
	public float						fAnimeSpeed;
	public AI_Malus						scrptMalus;
	public Animation					aniAnimation;
	public string						sAvoidAnimationName;
	public AdditionnalCollection.ePlayerState	stateToAvoid;



	// Called by Unity when a collider pass the trigger.
	private void	OnTriggerEnter( Collider other )
	{
		// Only colliders carrying an AI_Player count; the dodge happens only while that player is
		// in stateToAvoid.
		AI_Player scrptPlayer = other.gameObject.GetComponent<AI_Player>();
		if ( scrptPlayer != null && scrptPlayer.GetPlayerState() == stateToAvoid )
		{
			aniAnimation.Play( sAvoidAnimationName );
			// The speed is set on the clip's state after Play starts it, so it applies to this
			// playback.
			aniAnimation[sAvoidAnimationName].speed = fAnimeSpeed;
			// Turns off the malus collider so it stops colliding once the dodge has started.
			scrptMalus.gameObject.collider.enabled = false;
		}
	}
}
