/*
 * An empty component whose Start and Update do nothing.
 */
using UnityEngine;

public class AI_BoostBillX2 : MonoBehaviour {
	
	
	
	void Start() {}
	
	void Update() {}
	
}
