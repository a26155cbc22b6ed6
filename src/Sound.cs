/***********************************************
  * Sound
  ***********************************************/

using UnityEngine;


/// <summary>
/// A named source made by TWEAK_Sound, with the volume and pitch it was last played at, so
/// LANROREX_Sound can pause, resume and mute it.
/// </summary>
public class Sound
{
	public AudioSource	asSource;
	public float		fVolume;
	public float		fPitch;
}
