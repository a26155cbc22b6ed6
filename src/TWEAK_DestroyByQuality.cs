/*
 * At start, destroys its GameObject when the saved iQuality setting falls outside the inclusive
 * min–max range.
 */
using UnityEngine;

public class TWEAK_DestroyByQuality : MonoBehaviour

{
	public int iMinQuality;
	public int iMaxQuality;

	// Use this for initialization
	void Start ()
	{
		if(PlayerPrefs.GetInt("iQuality") < iMinQuality || PlayerPrefs.GetInt("iQuality") > iMaxQuality)
		{
			Destroy(gameObject);
		}
	}
}
