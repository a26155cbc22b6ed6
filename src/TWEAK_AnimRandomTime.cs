/***********************************************
  * TWEAK_AnimRandomTime
  ***********************************************/

using UnityEngine;


public class TWEAK_AnimRandomTime : MonoBehaviour
{
	public Animation	aniAnimation;


	// Called by Unity.
	private void	Start()
	{
		// Setting a random start time within the clip length keeps copies that share this clip out
		// of step.
		aniAnimation[aniAnimation.clip.name].time = Random.Range( 0f, aniAnimation.clip.length );
	}
}
