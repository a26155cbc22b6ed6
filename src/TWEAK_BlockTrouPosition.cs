/*
 * Hands out a block's hole objects in normal or reversed order and hides or shows their renderers.
 * GetBlockHoles must run before DisableHole, because it records which ordering the caller received
 * in tUsedBlockHole.
 */
using UnityEngine;

public class TWEAK_BlockTrouPosition : MonoBehaviour {

	/****** PUBLICS *****/
	
	//references to blockholes
	public GameObject[] tgoBlockHole;
	
	/****** HIDDENS *****/
	[HideInInspector]
	public GameObject[] tBlockHole;
	
	/****** PRIVATES *****/
	
	private GameObject[] tUsedBlockHole;
	/// <summary>
	/// Lazily built renderer cache, one slot per entry of tgoBlockHole.
	/// </summary>
	private Renderer[] trdrBlockHole;
	
	//normal [0-3], flipped [3-0]
	public GameObject[] GetBlockHoles(bool _bIsFlipped)
	{
		//if block is corresponding to what is expected
		if(!_bIsFlipped)
		{
			tUsedBlockHole = tgoBlockHole;
			return tgoBlockHole;
		}
		// The reversed copy is built only while this array is empty, then reused. With 4 holes,
		// flipped index 0 maps to original index 3.
		if(tBlockHole == null || tBlockHole.Length == 0)
		{
			int length = tgoBlockHole.Length;
			tBlockHole = new GameObject[length];
			//for all blockholes
			for(int i = 0; i < length; i++)
			{
				//inverse index in our local array
				tBlockHole[i] = tgoBlockHole[length - 1 - i];
			}
		}
		
		// Recorded so DisableHole indexes the same ordering the caller was given.
		tUsedBlockHole = tBlockHole;
		return tBlockHole;
	}
	
	public void EnableBlockFiller()
	{
		if(trdrBlockHole == null)
		{
			trdrBlockHole = new Renderer[tgoBlockHole.Length];
			int i = 0;
			foreach(GameObject blockHole in tgoBlockHole)
			{
				trdrBlockHole[i] = blockHole.renderer;
				i++;
			}
		}
		
		foreach(Renderer blockHole in trdrBlockHole)
		{
			blockHole.enabled = true;
		}
	}
	
	/// <summary>
	/// Hides the hole at _i within the ordering last returned by GetBlockHoles.
	/// </summary>
	public void DisableHole(int _i)
	{
		if(trdrBlockHole == null)
		{
			trdrBlockHole = new Renderer[tgoBlockHole.Length];
			int i = 0;
			foreach(GameObject blockHole in tUsedBlockHole)
			{
				trdrBlockHole[i] = blockHole.renderer;
				i++;
			}
		}
		
		tUsedBlockHole[_i].renderer.enabled = false;
	}
}
