/*
 * Component with an empty Start, so attaching it does nothing.
 */
using UnityEngine;

public class LANROREX_HardwareSettings : MonoBehaviour {
	
	
	void Start () {
	}
}
