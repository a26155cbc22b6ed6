/*
 * Replaces the object's local scale with vScale each time Scale is called.
 */
using UnityEngine;

public class TWEAK_Scale : MonoBehaviour
{
    public Vector3 vScale;

    public void Scale()
    {
        transform.localScale = vScale;
    }
}
