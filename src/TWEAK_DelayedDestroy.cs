using UnityEngine;

public class TWEAK_DelayedDestroy : MonoBehaviour
{
	public float fDelay;

	// Use this for initialization
	void Start ()
	{
		Destroy(this.gameObject, fDelay);
	}
}
