/***********************************************
  * TWEAK_Ambiance
  ***********************************************/

using UnityEngine;


/// <summary>
/// Wraps a TWEAK_Sound with name tables, so music and ambiance can be started by index and later
/// stopped or paused without the caller keeping the name.
/// </summary>
public class TWEAK_Ambiance : MonoBehaviour
{
	public TWEAK_SoundFilter	scrptSoundFilter;
	public TWEAK_Sound			scrptSound;

	public string[]				tsAmbianceNames;
	public string[]				tsMusicNames;

	/// <summary>
	/// These hold the last music and ambiance started here. Empty means none has started since
	/// Awake, and then stop and pause do nothing.
	/// </summary>
	private string				sCurMusic;
	private string				sCurAmbiance;


	// Called by Unity.
	private void	Awake()
	{
		sCurMusic = string.Empty;
		sCurAmbiance = string.Empty;
	}

	// Play a music.
	public void		PlayMusic( int _iMusic )
	{
		// The index must lie inside tsMusicNames, or the array access throws before anything
		// plays.
		sCurMusic = tsMusicNames[_iMusic];
		scrptSound.PlayMusic( sCurMusic, 0.2f );
	}

	// Activate the low-pass filter for music.
	public void		ActiveFilter( bool _b )
	{
		// The filter is optional; without one, this call does nothing.
		if ( scrptSoundFilter != null )
		{
			scrptSoundFilter.ActivateFilter( _b );
		}
	}

	// Play an ambiance by its name.
	public void		PlayAmbiance( string _sAmbiance )
	{
		sCurAmbiance = _sAmbiance;
		scrptSound.PlaySound( sCurAmbiance, 0.1f );
	}

	// Play an ambiance by its index.
	public void		PlayAmbiance( int _iAmbiance )
	{
		sCurAmbiance = tsAmbianceNames[_iAmbiance];
		scrptSound.PlaySound( sCurAmbiance, 0.1f );
	}

	// Stop the current music.
	public void		StopCurrentMusic()
	{
		// Only the last music started through PlayMusic is stopped.
		if ( sCurMusic != string.Empty )
		{
			scrptSound.StopSound( sCurMusic );
		}
	}

	// Pause the current music.
	public void		PauseCurrentMusic()
	{
		if ( sCurMusic != string.Empty )
		{
			scrptSound.PauseSound( sCurMusic );
		}
	}

	// Stop the current ambiance.
	public void		StopCurrentAmbiance()
	{
		if ( sCurAmbiance != string.Empty )
		{
			scrptSound.StopSound( sCurAmbiance );
		}
	}

	// Pause the current ambiance.
	public void		PauseCurrentAmbiance()
	{
		if ( sCurAmbiance != string.Empty )
		{
			scrptSound.PauseSound( sCurAmbiance );
		}
	}
}
