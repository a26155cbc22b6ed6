/***********************************************
  * TWEAK_AnimTrigger
  ***********************************************/

using UnityEngine;
using System.Collections;


/*
 * This script allows to trigger specific animations
 * for the malus when the player gets near the malus.
*/
public class TWEAK_AnimTrigger : AI_DisablableScript
{
	/// <summary>
	/// Its eMalusSide is compared with the player's spline side in CheckSameSpline.
	/// </summary>
	public AI_Malus						scrptMalus;
	/// <summary>
	/// When true, the player counts as on the same spline whatever side it is on.
	/// </summary>
	public bool							bDontCheckSameSpline;
	/// <summary>
	/// Lets the first clip play on distance alone, while the queued clip still needs the same
	/// spline.
	/// </summary>
	public bool							bDontCheckSameSplineOnlyForFirstAnimation;
	public Animation					aniAnimation;
	/// <summary>
	/// Compared with a squared distance, so it is a squared length: for a 5 unit radius, enter 25.
	/// </summary>
	public float						fDetectionDistance;

	public string						sClipToPlayFirst;					// If check of same spline could be problematic, you can uncheck "Check Same Spline" to force the first anime to be played no matter what.
	public string						sClipToPlayQueued;					// The queued animation.
	public bool							bCrossFadeQueued;					// Tells if the queued anime should be crossfaded to the previous anime.
	public bool							bCrossFadeFirst;					// Tells if the first anime should be crossfaded to the previous anime.
	public string						sInitClip;							// The animation to play at malus spawn time.
	
	public TWEAK_ParticlePlayer			scrptParticlePlayer;				// The particle gestioner.
	public int[]						tiParticleToPlayOnFirstAnime;		// The indexes of the particle to play on the first anime.
	public int[]						tiParticleToPlayOnQueuedAnime;		// The indexes of the particle to play on the second anime.

	public TWEAK_Sound					scrptSoundPlayer;					// The sound gestioner.
	public string						sSoundToPlayOnFirstAnime;			// The sound to play on the first anime.
	public string						sSoundToPlayOnQueuedAnime;			// The sound to play on the second anime.

	/// <summary>
	/// Set by this object's render visibility callbacks; polling does nothing while it is false,
	/// and it is cleared once the queued step has been handled.
	/// </summary>
	private bool						bVisible;
	private Transform					trsfPlayer;
	private AI_Player					scrptPlayer;
	private Transform					trsfCur;
	/// <summary>
	/// Each clip plays at most once per ScriptEnable(true), which resets both flags.
	/// </summary>
	private bool						bFirstAnimePlayed;
	private bool						bQueuedAnimePlayed;

	/// <summary>
	/// Seconds between two proximity checks.
	/// </summary>
	public float						fTimeDetection = 0.3f;


	// Check for play the animations.
	private IEnumerator		CheckPlayerNear()
	{
		// Each pass waits fTimeDetection, checks once, then starts a fresh copy of itself. The
		// chain runs until StopAllCoroutines in ScriptEnable(false).
		yield return new WaitForSeconds( fTimeDetection );

		if ( bVisible && trsfPlayer != null )
		{
			// Squared distance avoids a square root; the spline check below runs on every pass,
			// even when the player is far.
			float fDst = Vector3.SqrMagnitude( trsfCur.position - trsfPlayer.position );
			bool bOnSameSpline = true;
			if ( !bDontCheckSameSpline )
			{
				bOnSameSpline = CheckSameSpline();
			}
			// Example: with fDetectionDistance 25 and the player 4 units away, 16 < 25, so the
			// clips may trigger.
			if ( fDst < fDetectionDistance )
			{
				// If first anime hasn't been played yet...
				if ( !bFirstAnimePlayed )
				{
					// ...If the player is on the same spline as the malus or if we dont need to.
					if ( ( bOnSameSpline || bDontCheckSameSplineOnlyForFirstAnimation ) )
					{
						// An empty name leaves bFirstAnimePlayed false, so this branch is tried
						// again on every pass.
						if ( sClipToPlayFirst != string.Empty )
						{
							// The flag is set before playing, so later passes never replay the
							// first clip.
							bFirstAnimePlayed = true;
							if ( !bCrossFadeFirst )
							{
								aniAnimation.Play( sClipToPlayFirst );
							}
							else
							{
								aniAnimation.CrossFade( sClipToPlayFirst );
							}

							PlayParticleFirstAnime();

							PlaySoundFirstAnime();
						}
					}
				}
				
				// If the queued anime hasn't been played yet...
				if ( !bQueuedAnimePlayed )
				{
					// ...and the player is on the same spline.
					if ( bOnSameSpline )
					{
						// With no queued clip, only bVisible is cleared below, and that still
						// stops further checks until the object becomes visible again.
						if ( sClipToPlayQueued != string.Empty )
						{
							bQueuedAnimePlayed = true;
							if ( !bCrossFadeQueued )
							{
								// PlayQueued waits for the clip already playing, normally the
								// first one, to end.
								aniAnimation.PlayQueued( sClipToPlayQueued );
							}
							else
							{
								aniAnimation.CrossFadeQueued( sClipToPlayQueued );
							}

							PlayParticleQueuedAnime();

							PlaySoundQueuedAnime();
						}

						// Desactivate the chcek.
						bVisible = false;
					}
				}
			}
		}
		
		// Restarting rather than looping keeps each pass short. This line runs whatever the checks
		// above decided.
		StartCoroutine( CheckPlayerNear() );
	}

	// Play the first set of sounds.
	private void			PlaySoundFirstAnime()
	{
		// Skipped when there is no sound player or the name is null.
		if ( scrptSoundPlayer != null && sSoundToPlayOnFirstAnime != null )
		{
			scrptSoundPlayer.PlaySound( sSoundToPlayOnFirstAnime );
		}
	}

	// Play the second set of sounds.
	private void			PlaySoundQueuedAnime()
	{
		if ( scrptSoundPlayer != null && sSoundToPlayOnQueuedAnime != null )
		{
			scrptSoundPlayer.PlaySound( sSoundToPlayOnQueuedAnime );
		}
	}

	// Play the first set of particles.
	private void			PlayParticleFirstAnime()
	{
		// Every listed index is passed in order to CreateParticleByIndex; a null array or missing
		// player skips all of them.
		if ( scrptParticlePlayer != null && tiParticleToPlayOnFirstAnime != null )
		{
			for ( int i = 0; i < tiParticleToPlayOnFirstAnime.Length; i++ )
			{
				scrptParticlePlayer.CreateParticleByIndex( tiParticleToPlayOnFirstAnime[i] );
			}
		}
	}

	// Play the second set of particles.
	private void			PlayParticleQueuedAnime()
	{
		if ( scrptParticlePlayer != null && tiParticleToPlayOnQueuedAnime != null )
		{
			for ( int i = 0; i < tiParticleToPlayOnQueuedAnime.Length; i++ )
			{
				scrptParticlePlayer.CreateParticleByIndex( tiParticleToPlayOnQueuedAnime[i] );
			}
		}
	}


	// Check if the player is on the same spline as the malus.
	private bool			CheckSameSpline()
	{
		// Uses scrptPlayer, which is set in Start. Polling waits before its first check, so Start
		// has run by then.
		return scrptMalus.eMalusSide == scrptPlayer.GetPlayerSplineSide();
	}

	// Called by Unity.
	private void			Start()
	{
		// The player comes from the shared variable store; its transform is cached for the
		// distance checks.
		scrptPlayer = LANROREX_StaticFunctions.GetVariableStore().scrptPlayer;
		trsfPlayer = scrptPlayer.transform;
		trsfCur = transform;
	}

	// Called by Unity.
	private void			OnBecameVisible()
	{
		// Unity calls this from a renderer on this object, so polling only acts while that
		// renderer is seen by a camera.
		bVisible = true;
	}

	// Called by Unity.
	private void			OnBecameInvisible()
	{
		bVisible = false;
	}

	// Can be called by outside scripts for change this script's state.
	public override void	ScriptEnable( bool _b )
	{
		// Enabling plays the spawn clip, clears both played flags and starts polling. Disabling
		// stops polling and clears visibility.
		base.ScriptEnable( _b );

		if ( _b )
		{
			if ( sInitClip != string.Empty )
			{
				aniAnimation.Play( sInitClip );
			}

			bFirstAnimePlayed = false;
			bQueuedAnimePlayed = false;

			StartCoroutine( CheckPlayerNear() );
		}
		else
		{
			// Stops the polling chain, and any other coroutine on this component.
			StopAllCoroutines();

			bVisible = false;
		}
	}
}
