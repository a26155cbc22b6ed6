/*
 * In the G-cluster version, as reported by GetIsGClusterVersion, removes this object's
 * UIButtonMessage at Start so the button sends no message.
 */
using UnityEngine;

public class TWEAK_GClusterButtonMessageDestructor : MonoBehaviour {

	void Start () 
    {
        if (LANROREX_StaticFunctions.GetIsGClusterVersion())
        {
            UIButtonMessage scrptButtonMessage = GetComponent<UIButtonMessage>();
            if (scrptButtonMessage != null)
            {
                Destroy(scrptButtonMessage);
            }
        }
	}
}
