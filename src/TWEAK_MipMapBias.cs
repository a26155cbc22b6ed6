/*
 * At Start, sets fMipMapBias on the main texture of the renderer's shared material; the texture
 * asset is shared, so its other users see the bias too.
 */
using UnityEngine;

public class TWEAK_MipMapBias : MonoBehaviour 
{
    public float fMipMapBias;
	// Use this for initialization
	void Start ()
    {
        renderer.sharedMaterial.mainTexture.mipMapBias = fMipMapBias;
	}
}
