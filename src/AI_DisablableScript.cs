/*
 * A base component whose ScriptEnable just switches its own enabled flag.
 */
using UnityEngine;

public class AI_DisablableScript : MonoBehaviour {

	public virtual void ScriptEnable(bool _b)
	{
		enabled = _b;
	}
}
