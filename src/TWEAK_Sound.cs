/***********************************************
  * TWEAK_Sound
  ***********************************************/

using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Plays LANROREX_Sound's clips by name, each on its own AudioSource. Sounds follow the global
/// sound volume and are paused with the game; musics follow the global music volume.
/// </summary>
public class TWEAK_Sound : MonoBehaviour
{
	#region :: VARIABLES ::
	#region :::: Private ::::
	private LANROREX_Sound				scrptLanrorexSound;

	/// <summary>
	/// The sources made so far, by clip name.
	/// </summary>
	private Dictionary<string, Sound>	dSounds = new Dictionary<string, Sound>();

	/// <summary>
	/// Names already handed to LANROREX_Sound as musics.
	/// </summary>
	private List<string>				lsMusics = new List<string>();
	#endregion
	#endregion

	#region ::: METHODS :::
	#region :::: Sources ::::
	/// <summary>
	/// Makes the source of a named clip on _goHost, so the sound comes from that object.
	/// </summary>
	public AudioSource CreateSoundInMap(GameObject _goHost, string _sSoundName, bool _bLoop)
	{
		AudioSource asSource = _goHost.AddComponent<AudioSource>();
		asSource.clip = GetLanrorexSound().GetSoundByName(_sSoundName);
		asSource.loop = _bLoop;
		asSource.playOnAwake = false;

		Sound sSound = new Sound();
		sSound.asSource = asSource;
		sSound.fVolume = 1f;
		sSound.fPitch = 1f;
		dSounds[_sSoundName] = sSound;

		return asSource;
	}

	/// <summary>
	/// A name played before being made gets its source on this object.
	/// </summary>
	private Sound GetSound(string _sSoundName, bool _bLoop)
	{
		if (!dSounds.ContainsKey(_sSoundName))
		{
			CreateSoundInMap(gameObject, _sSoundName, _bLoop);
		}
		return dSounds[_sSoundName];
	}

	private LANROREX_Sound GetLanrorexSound()
	{
		if (scrptLanrorexSound == null)
		{
			scrptLanrorexSound = LANROREX_StaticFunctions.GetVariableStore().scrptSound;
		}
		return scrptLanrorexSound;
	}
	#endregion

	#region :::: Play ::::
	public void PlaySound(string _sSoundName)
	{
		PlaySound(_sSoundName, 1f);
	}

	/// <summary>
	/// Plays at _fVolume times the global sound volume, from the start; the sound is paused with
	/// the game and slowed with the time scale, also when started during slow motion.
	/// </summary>
	public void PlaySound(string _sSoundName, float _fVolume)
	{
		Sound sSound = GetSound(_sSoundName, false);
		Play(sSound, _fVolume, GetLanrorexSound().fGlobaleSoundVolume, GetLanrorexSound().fPausableSoundPitch);
		GetLanrorexSound().AddSoundToPausable(sSound);
	}

	/// <summary>
	/// Plays at the global sound volume, left out of the pause and of the time scale.
	/// </summary>
	public void PlaySoundTimeScaleIndependant(string _sSoundName)
	{
		Sound sSound = GetSound(_sSoundName, false);
		GetLanrorexSound().RemoveSoundFromPausable(sSound);
		Play(sSound, 1f, GetLanrorexSound().fGlobaleSoundVolume, 1f);
	}

	/// <summary>
	/// Plays a looping music at _fVolume times the global music volume.
	/// </summary>
	public void PlayMusic(string _sMusicName, float _fVolume)
	{
		Sound sSound = GetSound(_sMusicName, true);
		sSound.asSource.loop = true;
		if (!lsMusics.Contains(_sMusicName))
		{
			lsMusics.Add(_sMusicName);
			GetLanrorexSound().AddMutableMusic(sSound);
		}
		Play(sSound, _fVolume, GetLanrorexSound().fGlobaleMusicVolume, 1f);
	}

	private void Play(Sound _sSound, float _fVolume, float _fGlobalVolume, float _fPitch)
	{
		_sSound.fVolume = _fVolume;
		_sSound.fPitch = _fPitch;
		_sSound.asSource.volume = _fVolume * _fGlobalVolume;
		_sSound.asSource.pitch = _sSound.fPitch;
		_sSound.asSource.Play();
	}
	#endregion

	#region :::: Stop ::::
	public void StopSound(string _sSoundName)
	{
		if (dSounds.ContainsKey(_sSoundName))
		{
			Sound sSound = dSounds[_sSoundName];
			sSound.asSource.Stop();
			GetLanrorexSound().RemoveSoundFromPausable(sSound);
		}
	}

	public void PauseSound(string _sSoundName)
	{
		if (dSounds.ContainsKey(_sSoundName))
		{
			dSounds[_sSoundName].asSource.Pause();
		}
	}
	#endregion
	#endregion
}
