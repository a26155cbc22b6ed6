/***********************************************
  * TWEAK_TranslateToObject
  ***********************************************/

using UnityEngine;


/// <summary>
/// Added at run time by the magnet: pulls this object onto trsfTarget, slowly at first and
/// faster and faster, so it is on the target after 1 / fSpeed seconds. It removes itself then,
/// when its object is put away (pooled bonuses come back clean) or when the target is gone.
/// </summary>
public class TWEAK_TranslateToObject : MonoBehaviour
{
	#region :: VARIABLES ::
	public Transform	trsfTarget;
	public float		fSpeed;

	private Transform	trsfCur;
	private float		fCpt;
	#endregion

	#region ::: METHODS :::
	// Called by Unity.
	private void Awake()
	{
		trsfCur = transform;
		fCpt = 0;
	}

	// Called by Unity.
	private void Update()
	{
		if (trsfTarget == null)
		{
			Destroy(this);
			return;
		}

		fCpt += Time.deltaTime * fSpeed;
		trsfCur.position = Vector3.Lerp(trsfCur.position, trsfTarget.position, Mathf.Clamp(fCpt, 0f, 1f));

		// On the target: the runner's trigger takes it from here.
		if (fCpt >= 1f)
		{
			Destroy(this);
		}
	}

	// Called by Unity.
	private void OnDisable()
	{
		Destroy(this);
	}
	#endregion
}
