/***********************************************
  * TWEAK_SplineType
  ***********************************************/

using UnityEngine;


/// <summary>
/// Marks a block's spline with the lane it runs on.
/// </summary>
public class TWEAK_SplineType : MonoBehaviour
{
	public AdditionnalCollection.eSide	SplineSide;
}
