/***********************************************
  * TWEAK_SoundFilter
  ***********************************************/

using UnityEngine;


/// <summary>
/// Muffles the music played on this object with a low-pass filter, e.g. while a menu is shown.
/// </summary>
public class TWEAK_SoundFilter : MonoBehaviour
{
	#region :: VARIABLES ::
	private AudioLowPassFilter	scrptLowPassFilter;
	#endregion

	#region ::: METHODS :::
	// Called by Unity.
	private void Awake()
	{
		scrptLowPassFilter = GetComponent<AudioLowPassFilter>();
		if (scrptLowPassFilter == null)
		{
			scrptLowPassFilter = gameObject.AddComponent<AudioLowPassFilter>();
		}
	}

	// Switch the low-pass filter on or off.
	public void ActivateFilter(bool _bActivate)
	{
		scrptLowPassFilter.enabled = _bActivate;
	}
	#endregion
}
