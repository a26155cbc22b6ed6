/*
 * Runs one track block through reuse, flipping and lane travel. InitBlock restores a reused
 * block's default state and splines. FlipBlock mirrors it by rotating and swapping its left and
 * right splines and lanes. InitElementPlacer must run afterward, since it picks flipped or normal
 * content by that flag. GetSpline and SwitchSpline map the player's current lane side onto this
 * block's active splines. DestroyBlock undoes rotation and cached orientation so the next reuse
 * starts clean.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AI_Block : AI_GameElement
{
	public TWEAK_PNJ_Placer scrptPnjPlacer;
	
	public bool					bCantBeFliped;
	public float				fFlipAngle;
	public LANROREX_MalusStore		scrptMalusStore;
	public AdditionnalCollection.eBlockType	blockType;
	public int[]				tiAvailablePath;
	public int					iPercentApparationRate;
	public int					iNbOccurence;
	public bool					bIsTransitionBlock;
	
	public string[]				tsLanrorexElementsName;
	public string[]				tsLanrorexElementsNameFlipped;
	
	public BezierSplineComponent tSplineLeft;
	public BezierSplineComponent tSplineMiddle;
	public BezierSplineComponent tSplineRight;

	public BezierSplineComponent tSplineFlippedLeft;
	public BezierSplineComponent tSplineFlippedMiddle;
	public BezierSplineComponent tSplineFlippedRight;

	public TWEAK_BlockTrouPosition scrptHolePosition;
	
	[HideInInspector]public AI_Block			scrptPreviousBlock;
	[HideInInspector]public List<AI_Block>		lNextBlocks;
	
	private BezierSplineComponent usedSplineLeft;
	private BezierSplineComponent usedSplineMiddle;
	private BezierSplineComponent usedSplineRight;
	
	private TWEAK_ElementPlacer	scrptElementPlacer;
	private AdditionnalCollection.BlockOrientation boOrientation;
	private LANROREX_BlockPlacer scrptBlockPlacer;
	private bool				bIsFlipped;
	
	/// <summary>
	/// Snapshot of the inspector lane values, taken on the first InitBlock, so that flips on
	/// earlier uses cannot leak into later ones.
	/// </summary>
	private int[] tInitAvailablePath;
	private bool bIsFirstBlock;
	
	public void SetIsFirstBlock(bool _bIsFirstBlock)
	{
		bIsFirstBlock = _bIsFirstBlock;
	}
	
	public void InitBlock()
	{
		// Only three entries are copied, so tiAvailablePath must hold at least three values, one
		// per lane.
		if (tInitAvailablePath == null)
		{
			tInitAvailablePath = new int[tiAvailablePath.Length];
			tInitAvailablePath[0] = tiAvailablePath[0];
			tInitAvailablePath[1] = tiAvailablePath[1];
			tInitAvailablePath[2] = tiAvailablePath[2];
		}
		
		tiAvailablePath[0] = tInitAvailablePath[0];
		tiAvailablePath[1] = tInitAvailablePath[1];
		tiAvailablePath[2] = tInitAvailablePath[2];
		
		if (lNextBlocks == null)
			lNextBlocks = new List<AI_Block>();
		
		lNextBlocks.Clear();
		scrptPreviousBlock = null;
		
		bIsFlipped = false;
		
		usedSplineMiddle = tSplineMiddle;
		usedSplineLeft = tSplineLeft;
		usedSplineRight = tSplineRight;
	}
	
	public AdditionnalCollection.eBlockType GetBlockType()
	{
		return blockType;
	}
	
	public void InitElementPlacer()
	{
		if (tsLanrorexElementsName.Length > 0)
		{
			// The same index is used for the flipped name array, so tsLanrorexElementsNameFlipped must
			// be at least as long as tsLanrorexElementsName.
			int iIndice = Random.Range(0, tsLanrorexElementsName.Length);
			
			string sElementName;
			
			if (bIsFlipped)
				sElementName = tsLanrorexElementsNameFlipped[iIndice];
			else
				sElementName = tsLanrorexElementsName[iIndice];
			
			scrptElementPlacer = (TWEAK_ElementPlacer)LANROREX_StaticFunctions.GetVariableStore().scrptPoolManager.GetObject(sElementName);
			scrptElementPlacer.ActivateObject(true);
			
			// The placer copies the block's pose, so a flip must happen before this call for the
			// content to line up.
			scrptElementPlacer.transform.position = transform.position;
			scrptElementPlacer.transform.rotation = transform.rotation;
			
			scrptElementPlacer.ComputeElements(bIsFlipped, this, bIsFirstBlock);
			
		}
		
		if (scrptPnjPlacer != null)
		{
			scrptPnjPlacer.enabled = true;
			scrptPnjPlacer.EnablePnjPlacer();
		}
	}
	
	public TWEAK_ElementPlacer GetScrptElementPlacer()
	{
		return scrptElementPlacer;
	}
	
	public void FlipBlock()
	{
		if (blockType == AdditionnalCollection.eBlockType.L)
		{
			// Needs vExitPoint already built by GetOrientation. For L blocks, reverses the single
			// exit direction, and turns the element placer by the same angle as the block.
			boOrientation.vExitPoint[0] = -boOrientation.vExitPoint[0];
			
			if (scrptElementPlacer != null)
				scrptElementPlacer.transform.Rotate(0, fFlipAngle, 0, Space.World);
		}
		
		transform.Rotate(0, fFlipAngle, 0, Space.World);
		
		usedSplineMiddle = tSplineFlippedMiddle;
		usedSplineLeft = tSplineFlippedLeft;
		usedSplineRight = tSplineFlippedRight;
		
		bIsFlipped = true;
		
		// Swaps the left and right lane values while the middle stays put; the initial {a,b,c}
		// becomes {c,b,a}.
		tiAvailablePath[0] = tInitAvailablePath[2];
		tiAvailablePath[2] = tInitAvailablePath[0];
	}
	
	public bool GetIsFlipped()
	{
		return bIsFlipped;
	}
	
	public AdditionnalCollection.BlockOrientation GetOrientation()
	{
		// Built lazily from the block's current axes and cached until DestroyBlock clears it. A
		// type other than I, L or T leaves it null.
		if (boOrientation.vExitPoint == null)
		{
			switch(blockType)
			{
				case AdditionnalCollection.eBlockType.I:
					boOrientation.vExitPoint = new Vector3[1];
					boOrientation.vExitPoint[0] = transform.forward;
					break;
				case AdditionnalCollection.eBlockType.L:
					boOrientation.vExitPoint = new Vector3[1];
					boOrientation.vExitPoint[0] = transform.right;
					break;
				case AdditionnalCollection.eBlockType.T:
					boOrientation.vExitPoint = new Vector3[2];
					boOrientation.vExitPoint[0] = transform.right;
					// A T block exits both right and left.
					boOrientation.vExitPoint[1] = -boOrientation.vExitPoint[0];
					break;
			}
		}
		
		return boOrientation;
	}
	
	public LANROREX_BlockPlacer blockplacer
	{
		get
		{
			return scrptBlockPlacer;
		}
		
		set
		{
			scrptBlockPlacer = value;
		}
	}
	
	public void FillHoles()
	{
		if (scrptHolePosition != null)
			scrptHolePosition.EnableBlockFiller();
	}
	
	public void DestroyBlock()
	{
		
		if (scrptHolePosition != null)
			scrptHolePosition.EnableBlockFiller();
		
		if (scrptElementPlacer != null)
		{
			scrptElementPlacer.DestroyElementPlacer();
			scrptElementPlacer = null;
		}
		if (scrptPnjPlacer != null)
		{
			scrptPnjPlacer.DisablePnjPlacer();
			scrptPnjPlacer.enabled = false;
		}
		
		// The flip rotation is undone here, so a reused block does not pile one turn on another.
		transform.rotation = Quaternion.identity;
		boOrientation.vExitPoint = null;
		ActivateObject(false);
	}
	
	public void DelayedDestroyBlock(float _fDelay)
	{
		// Runs only while active, because a coroutine cannot start on an inactive object.
		if (gameObject.active)
		{
			// Cancels any pending destroy, so only the latest delay counts. The stop is by name
			// because the coroutine was started by name.
			StopCoroutine("CoRoutineDestroyBlock");
			StartCoroutine("CoRoutineDestroyBlock", _fDelay);
		}
	}
	
	private IEnumerator CoRoutineDestroyBlock(float _fDelay)
	{
		yield return new WaitForSeconds(_fDelay);
		
		DestroyBlock();
	}
	
	public BezierSplineComponent GetSplineByIndice(int _iIndice)
	{
		// 0, 1 and 2 mean left, middle and right on the active, possibly flipped, splines; any
		// other value gives the middle.
		switch (_iIndice)
		{
			case 0:
				return usedSplineLeft;
			case 1:
				return usedSplineMiddle;
			case 2:
				return usedSplineRight;
		}
		
		return usedSplineMiddle;
	}
	
	public BezierSplineComponent GetSpline(BezierSplineComponent _scrptCurPlayerSpline)
	{
		// With no current spline, returns the middle without telling the block placer that the
		// player arrived.
		if (_scrptCurPlayerSpline == null)
			return usedSplineMiddle;
		
		if (scrptBlockPlacer != null)
			scrptBlockPlacer.PlayerReachNewBlock(this);
		
		// The current spline's object needs a TWEAK_SplineType component. Its side picks the same
		// lane on this block.
		TWEAK_SplineType splineCur = _scrptCurPlayerSpline.gameObject.GetComponent<TWEAK_SplineType>();
		
	  	switch (splineCur.SplineSide)
	  	{
			case AdditionnalCollection.eSide.Left:
				return usedSplineLeft;
			case AdditionnalCollection.eSide.Middle:
				return usedSplineMiddle;
			case AdditionnalCollection.eSide.Right:
				return usedSplineRight;
	  	}
	  	
		return usedSplineMiddle;
	}
	
	public BezierSplineComponent SwitchSpline(BezierSplineComponent _scrptCurPlayerSpline, AdditionnalCollection.eGesture _gesture)
	{
		TWEAK_SplineType splineCur = _scrptCurPlayerSpline.gameObject.GetComponent<TWEAK_SplineType>();
		
		BezierSplineComponent	scrptNewSpline = _scrptCurPlayerSpline;
		
	  	// Moves at most one lane per gesture. A leftward gesture on the left lane, a rightward one
	  	// on the right, or any other gesture returns the spline given.
	  	switch (splineCur.SplineSide)
	  	{
			case AdditionnalCollection.eSide.Left:
				if (_gesture == AdditionnalCollection.eGesture.Right
					|| _gesture == AdditionnalCollection.eGesture.DownRight
					|| _gesture == AdditionnalCollection.eGesture.UpRight)
				{
					scrptNewSpline = usedSplineMiddle;
				}
				break;
			case AdditionnalCollection.eSide.Middle:
				if (_gesture == AdditionnalCollection.eGesture.Left
					|| _gesture == AdditionnalCollection.eGesture.DownLeft
					|| _gesture == AdditionnalCollection.eGesture.UpLeft)
				{
					scrptNewSpline = usedSplineLeft;
				}
				else if (_gesture == AdditionnalCollection.eGesture.Right
					|| _gesture == AdditionnalCollection.eGesture.DownRight
					|| _gesture == AdditionnalCollection.eGesture.UpRight)
				{
					scrptNewSpline = usedSplineRight;
				}
				break;
			case AdditionnalCollection.eSide.Right:
				if (_gesture == AdditionnalCollection.eGesture.Left
					|| _gesture == AdditionnalCollection.eGesture.DownLeft
					|| _gesture == AdditionnalCollection.eGesture.UpLeft)
				{
					scrptNewSpline = usedSplineMiddle;
				}
				break;
	  	}
	  	
		return scrptNewSpline;
	}
	
	protected override void MovedAwayForDeactivation()
	{
		base.MovedAwayForDeactivation();
		
		// The collider stays off while the block is moved away and comes back with it.
		collider.enabled = false;
	}
	
	protected override void MovedBackFromDeactivation()
	{
		base.MovedBackFromDeactivation();
		
		collider.enabled = true;
	}
}
