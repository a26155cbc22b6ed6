/*
 * Spawns one copy of its object at (20, 20, 20), without this script.
 */
using UnityEngine;


public class test : MonoBehaviour {


	void Start ()
	{
		GameObject g = GameObject.Instantiate( gameObject, new Vector3( 20f, 20f, 20f ), transform.rotation ) as GameObject;
		Destroy( g.GetComponent<test>() );
	}

	void Update ()
	{

	}
}
