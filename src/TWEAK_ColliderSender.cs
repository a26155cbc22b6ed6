/*
 * Holds an editor-assigned script so code that finds this component can reach it.
 */
using UnityEngine;

public class TWEAK_ColliderSender : MonoBehaviour
{
	public MonoBehaviour 	script;
	
	public MonoBehaviour GetAttachedScript()
	{
		return script;
	}
}
