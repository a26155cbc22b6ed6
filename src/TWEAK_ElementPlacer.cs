using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TWEAK_ElementPlacer : AI_GameElement {
	/***** PUBLIC *****/
	public string sBonusName;
	public string sNonosName;
	public float[] tfPointAvancementOnSpline;
	public AdditionnalCollection.Element2DArray[] tElementsPos;
	public Vector3 vBonusOffSet;
	/***** PRIVATE *****/
	private AI_Malus[] tscrptMalus;
	private LANROREX_MalusStore scrptMalusStore;
	private AdditionnalCollection.MalusArray[] tMalus;
	private LANROREX_DifficultyManager scrptDifficultyManager;
	private List<AI_Malus> lMalus;
	//bonus purpose
	private int iNBMalusPerBlock;
	private List<int> liRandTable;
	private int iNbObstacle;
	//bonus purpose
	private List<AI_Bonus> lBonus;
	private int iLastBonusSide;
	//*******
	private AI_Block scrptBlock;
	private BaseSpline.SplineIterator splineIterator;
	private BezierSplineComponent scrptCurSpline;
	private List<AI_Bonus[]> ltBonus;
	private bool bBlockIsTurn;
	private bool	bIsFirstBlock;
	//*******
	
	public void DestroyElementPlacer()
	{
		if(gameObject.active)
		{
			float fTmpDelay = 0;
			
			StopAllCoroutines();
			//destroy all the malus one by one by setting a timer
			if(lMalus != null)
			{
				//Malus
				foreach(AI_Malus m in lMalus)
				{
				  	m.DestroyMalus(fTmpDelay);
					fTmpDelay += Time.deltaTime;
				}
				lMalus.Clear();
			}
			//Bonus
			if(lBonus != null)
			{
				fTmpDelay = 0;
				foreach(AI_Bonus scrptBonus in lBonus)
				{
				  	scrptBonus.DestroyBonus(fTmpDelay);
					fTmpDelay += Time.deltaTime;
				}
				lBonus.Clear();
			}
			
			ActivateObject(false);
		}
	}
	
	public void DestroyOnlyMalus()
	{
		if(gameObject.active)
		{
			//destroy all the malus
			if(lMalus != null)
			{
				//Malus
				foreach(AI_Malus m in lMalus)
				{
				  	m.DestroyMalus(0);
				}
				lMalus.Clear();
			}
		}
	}
	
	public void BonusDestroyed(AI_Bonus _scrptBonus)
	{
		lBonus.Remove(_scrptBonus);
	}
	
	//functions for placing stuff on blocks ********************************************************
	public void ComputeElements(bool _bIsFlipped, AI_Block _scrptBlock, bool _bIsFirstBlock)
	{
		bIsFirstBlock = _bIsFirstBlock;
		scrptMalusStore = _scrptBlock.scrptMalusStore;
		
		StartCoroutine(DelayedComputeElementsBonus(_bIsFlipped,_scrptBlock));
	}
	
	private IEnumerator DelayedComputeElementsBonus(bool _bIsFlipped, AI_Block _scrptBlock)
	{
		//delay introudced because when the player start the game, all the block are creating malus and bonus at once, it freeze the game....
		yield return new WaitForSeconds(Random.Range(0.1f,0.3f));
		if(scrptDifficultyManager == null)
		{	
			scrptVariableStore = LANROREX_StaticFunctions.GetVariableStore();
			scrptDifficultyManager = scrptVariableStore.scrptDifficultyManager;
			scrptPoolManager = scrptVariableStore.scrptPoolManager;
		}
		
		scrptBlock = _scrptBlock;
		
		//Bonus computing
		ComputeBonus(_scrptBlock.GetBlockType(), _bIsFlipped);
		
		//delay introudced because when the player start the game, all the block are creating malus and bonus at once, it freeze the game....
		StartCoroutine(DelayedComputeElementsMalus(_bIsFlipped, _scrptBlock));
	}
	
	private IEnumerator DelayedComputeElementsMalus(bool _bIsFlipped, AI_Block _scrptBlock)
	{
		//delay introudced because when the player start the game, all the block are creating malus and bonus at once, it freeze the game....
		yield return new WaitForSeconds(Random.Range(0.4f,0.8f));
		if(scrptDifficultyManager == null)
		{	
			scrptVariableStore = LANROREX_StaticFunctions.GetVariableStore();
			scrptDifficultyManager = scrptVariableStore.scrptDifficultyManager;
			scrptPoolManager = scrptVariableStore.scrptPoolManager;
		}
		
		scrptBlock = _scrptBlock;
	
		//Malus computing
		ComputeMalus(_scrptBlock.GetBlockType(),_bIsFlipped);
	}
	
	//ELEMENT STUFF
	int GetRandomBetweenElementsOnRow(AdditionnalCollection.Element2DArray _ElementRowArray, int _iLenghtElementRowArray)
	{
		List<int> tmpElementList = new List<int>();
		for(int i = 0 ; i < _iLenghtElementRowArray; i++)
		{
			if(_ElementRowArray.element[i] != null)
			{
				tmpElementList.Add(i);
			}
		}
		
		return (tmpElementList[Random.Range(0, tmpElementList.Count)]);
	}
	
	//ELEMENT STUFF
	int GetNbElementPosOnRows(AdditionnalCollection.Element2DArray _ElementRowArray, int _iLenghtElementRowArray)
	{
		int nbElementNotNull = 0;
		for(int i = 0 ; i < _iLenghtElementRowArray; i++)
		{
			if(_ElementRowArray.element[i] != null)
			{
				nbElementNotNull++;
			}
		}
		
		return (nbElementNotNull);
	}
	
	// Bonus functions ***************************************************************************
	private void ComputeBonus(AdditionnalCollection.eBlockType _eBlockType,bool _bIsFlipped)
	{
		AI_Block scrptPrevBlock = scrptBlock.scrptPreviousBlock;
		ltBonus = new List<AI_Bonus[]>();
		lBonus = new List<AI_Bonus>();
		
		int iSide = 0;
		Transform trsfEmplacement = null;
		
		AdditionnalCollection.Element2DArray tmpArray;
		
		int iNbLigne = tElementsPos.Length;
		int iLastRow = -1;
		for(int i = 0 ; i < iNbLigne ; i++)
		{
			tmpArray = tElementsPos[i];
			int iNbColumns = tmpArray.element.Length;
			if(iLastRow == -1)
			{
				//we placed the first line and so we need to offset our next bonus in relation with the previous bonus placed
				TWEAK_ElementPlacer scrptElementPlacer = scrptPrevBlock.GetScrptElementPlacer();
				
				//if there is a previous bonus set position in relatin with it
				if(scrptElementPlacer != null)
				{
					iSide = scrptElementPlacer.GetLastBonusSide();
				}else
				{
					//if there is no previous bonus place him on the middle
					iSide = 1;
				}
				
				if(tmpArray.element[iSide] == null)
				{
					iSide = GetRandomBetweenElementsOnRow(tmpArray,iNbColumns);
				}
			}else
			{
				iSide = Random.Range(Mathf.Clamp(iLastRow-1,0,iLastRow),Mathf.Clamp(iLastRow+1,iLastRow,tmpArray.element.Length-1)+1);
				
				if(tmpArray.element[iSide] == null)
				{
					iSide = GetRandomBetweenElementsOnRow(tmpArray,iNbColumns);
				}
			}
			
			
			iLastRow = iSide;
			//Find transform where a BONUS will be
			trsfEmplacement = tmpArray.element[iSide];
			//then hide it 
			trsfEmplacement.gameObject.active = false;
			
			//choose randomly between nono and bonus and second bonus type
			string sRandomBoost;
			if(Random.Range(0,100)<93)
				sRandomBoost = sBonusName;
			else sRandomBoost = sNonosName;

			//take a instance of the bonus
			AI_GameElement scrptGameElement = scrptPoolManager.GetObject(sRandomBoost);
			//activate it
			scrptGameElement.ActivateObject(true);
			//get the AI_Bonus script
			AI_Bonus scrptBonus = scrptGameElement.GetComponent<AI_Bonus>();
			scrptBonus.scrptElementPlacer = this;

			//if this is an L set the right position
			if(scrptBlock.GetBlockType() == AdditionnalCollection.eBlockType.L)
			{
				ComputeElementsPositionBySplinePercent(i,tfPointAvancementOnSpline[i]);
			}

			ComputeBonusOrientationAndPosition(sRandomBoost, tfPointAvancementOnSpline[i],scrptBonus,
				iSide,trsfEmplacement,_bIsFlipped,  Random.Range(1,3));
		}
		
		iLastBonusSide = iSide;
	}

	private void ComputeElementsPositionBySplinePercent(int _iRowIndice, float _fAvancement)
	{
		AdditionnalCollection.Element2DArray tmpArray = tElementsPos[_iRowIndice];
		for(int i = 0; i < tmpArray.element.Length ; i++)
		{
			scrptCurSpline = scrptBlock.GetSplineByIndice(i);
			float fCurAvancement = _fAvancement*scrptCurSpline.Spline.Length;
			splineIterator = scrptCurSpline.Spline.GetIterator();
			splineIterator.SetTransform(scrptCurSpline.transform);
			splineIterator.SetOffset(fCurAvancement);
			tmpArray.element[i].position = splineIterator.GetPosition();
		}
	}
	
	
	//Compute Position and orientation of the bonus
	private void ComputeBonusOrientationAndPosition(string _sBonusTypeName, 
		float _fAvancement,AI_Bonus _scrptBonus, int _iSide,
		Transform _trsfElementPos, bool _bIsFlipped,int _iNbBonusToDuplicate)
	{
		//our current bonus in the spline
		Transform trsfBonusPosition = _scrptBonus.transform;
		//find the number of bonus to create for each line
		int iNbBonusOnLine = _iNbBonusToDuplicate*2+1;
		//on left we add one more element
		int iNbBonusToCreateOnLeft = iNbBonusOnLine/2;
		AI_Bonus[] tScrptBonu = new AI_Bonus[(_iNbBonusToDuplicate*2) +1];
		
		ltBonus.Add(tScrptBonu);
		lBonus.Add(_scrptBonus);
		
		//compute by default the ratio along the splines
		for(int k = 0; k < 3; k++)
		{
			scrptCurSpline = scrptBlock.GetSplineByIndice(k);
			float fCurSplineAvancement = _fAvancement*scrptCurSpline.Spline.Length;
			splineIterator = scrptCurSpline.Spline.GetIterator();
			splineIterator.SetTransform(scrptCurSpline.transform);
			splineIterator.SetOffset(fCurSplineAvancement);
		}
		
		scrptCurSpline = scrptBlock.GetSplineByIndice(_iSide);
		float fSplineAvancement = _fAvancement*scrptCurSpline.Spline.Length;
		splineIterator = scrptCurSpline.Spline.GetIterator();
		splineIterator.SetTransform(scrptCurSpline.transform);
		splineIterator.SetOffset(fSplineAvancement);
		trsfBonusPosition.position = splineIterator.GetPosition()+vBonusOffSet;
		
		int iNbCreatedPerSide = 0;

		tScrptBonu[iNbBonusToCreateOnLeft] = _scrptBonus;
		for(int i = 0 ; i < _iNbBonusToDuplicate; i++)
		{
			//offset setting
			float fOffSet = (i+1)*2.1f;
			//iNb of bonus created
			iNbCreatedPerSide++;
			//create 2 others bonus
			tScrptBonu[iNbBonusToCreateOnLeft+iNbCreatedPerSide] = CreateBonusAlongSpline(_sBonusTypeName,fSplineAvancement, fOffSet);
			tScrptBonu[iNbBonusToCreateOnLeft-iNbCreatedPerSide] = CreateBonusAlongSpline(_sBonusTypeName,fSplineAvancement, -fOffSet);
		}
		//set left right relation
		for(int i = 0; i < iNbBonusOnLine; i++)
		{
			if(i > 0)
			{
				tScrptBonu[i].scrptPrevBonus = tScrptBonu[i - 1];
	
			}
			if(i < iNbBonusOnLine-1)
			{
				tScrptBonu[i].scrptNextBonus = tScrptBonu[i + 1];
			}
		}
		
		_scrptBonus.SetLeader(true);
	}
	
	private AI_Bonus CreateBonusAlongSpline(string _sBonusTypeName, float _fSplineAvancement, float _fOffSet)
	{
		AI_GameElement scrptGameElement  = scrptPoolManager.GetObject(_sBonusTypeName);
		scrptGameElement.ActivateObject(true);

		AI_Bonus scrptBonus = scrptGameElement.GetComponent<AI_Bonus>();
		scrptBonus.scrptElementPlacer = this;
		lBonus.Add(scrptBonus);
		
		splineIterator.SetOffset(_fSplineAvancement+_fOffSet);
		scrptBonus.transform.position = splineIterator.GetPosition()+vBonusOffSet;

		return scrptBonus;
	}
	
	
	private IEnumerator DelayedActivateBonus(AI_GameElement scrptGameElement, float _fDelay)
	{
		yield return new WaitForSeconds(_fDelay);
		scrptGameElement.ActivateObject(true);
	}
	
	public int GetLastBonusSide()
	{
		return iLastBonusSide;
	}
	// ***************************************************************************************************
	//Manipulations functions for finding the malus needed
	AI_Malus GetMalusByWidth(int _iCellSizeMin, int _iCellSizeMax)
	{
		List<AI_Malus> tempScriptMalus = new List<AI_Malus>();
		
		foreach(AI_Malus scrptMalus in tscrptMalus)
		{
			if(scrptMalus.iCellSize >= _iCellSizeMin && scrptMalus.iCellSize <= _iCellSizeMax)
			{
				tempScriptMalus.Add(scrptMalus);
			}
		}
		
		return tempScriptMalus[Random.Range(0,tempScriptMalus.Count)];
	}
	
	AI_Malus GetMalusByWidthAndHeight(int _iCellSizeMin, int _iCellSizeMax, int _iCellHeightMin, int _iCellHeightMax, int _iColumn)
	{
		List<AI_Malus> tempScriptMalus = new List<AI_Malus>();
		
		foreach(AI_Malus scrptMalus in tscrptMalus)
		{
			if(scrptMalus.iCellSize >= _iCellSizeMin && 
				scrptMalus.iCellSize <= _iCellSizeMax && 
				scrptMalus.iCellHeight >= _iCellHeightMin &&
				scrptMalus.iCellHeight <= _iCellHeightMax)
			{
				//is needed
				if(!scrptMalus.bOnlyOnSide ||(scrptMalus.bOnlyOnSide && _iColumn != 1))
				{
					tempScriptMalus.Add(scrptMalus);
				}
			}
		}
		
		//if the list is 0, it means we don't have the malus required, or we have by chance not true one more time something optionnal...
		if(tempScriptMalus.Count == 0)
		{
			//change the difficulty level of the list by someting EASIER!!!--------------------------------
			tscrptMalus = scrptMalusStore.GetMalusListByDifficulty(Random.Range(0,1));
			
			//and try again !
			return GetMalusByWidthAndHeight(_iCellSizeMin, _iCellSizeMax, _iCellHeightMin, _iCellHeightMax, _iColumn);
		}
		
		return tempScriptMalus[Random.Range(0,tempScriptMalus.Count)];
	}
	
	AI_Malus GetMalusBySideExclusion(int _iColumn)
	{
		List<AI_Malus> tempScriptMalus = new List<AI_Malus>();
		
		foreach(AI_Malus scrptMalus in tscrptMalus)
		{
			//is needed
			if(!scrptMalus.bOnlyOnSide ||(scrptMalus.bOnlyOnSide && _iColumn != 1))
			{
				tempScriptMalus.Add(scrptMalus);
			}
		}

		//if the list is 0, it means we don't have the malus required, or we have by chance not true one more time something optionnal...
		if(tempScriptMalus.Count == 0)
		{
			//change the difficulty level of the list by someting EASIER!!!--------------------------------
			tscrptMalus = scrptMalusStore.GetMalusListByDifficulty(0);
			
			//and try again !
			return GetMalusBySideExclusion(_iColumn);
		}
		
		return tempScriptMalus[Random.Range(0,tempScriptMalus.Count)];
	}
	
	AI_Malus GetCompatibleMalusName(AdditionnalCollection.Element2DArray _Row, int _iNbElementsOnRow, int _iColumn)
	{	
		//On Ligne
		if(_iNbElementsOnRow == 1)
		{
			return GetMalusByWidthAndHeight(0, 1, 0, 1, _iColumn);
		}
		//Deux cases libres sur la ligne
		else if(_iNbElementsOnRow == 2)
		{
			if(_Row.element[1] == null)
			{
				return GetMalusByWidthAndHeight(0, 1, 0, 1, _iColumn);	// mode 1x1
			}
			else
			{
				if(Random.Range(0,2) == 0)
				{
					return GetMalusByWidthAndHeight(0, 1, 0, 2, _iColumn); 	//mode 2x1
				}else
				{
					return GetMalusByWidthAndHeight(0, 2, 0, 1, _iColumn); 	//mode 1x2
				}
			}
			
		}
		else if(_iNbElementsOnRow == 3)
		{
			return GetMalusBySideExclusion(_iColumn);
		}
		return null;
	}
	
	private void ComputeMalus(AdditionnalCollection.eBlockType _eBlockType, bool _bIsFlipped)
	{
		tscrptMalus = scrptMalusStore.GetMalusListByDifficulty(scrptDifficultyManager.GetGlobaleDifficulty());
		
		//saving malus
		lMalus = new List<AI_Malus>();
		
		//Nnumber of obstacle on one lineInb
		iNbObstacle = Mathf.Clamp(scrptDifficultyManager.GetNbObstaclesPerBlock(_eBlockType),0,tElementsPos.Length);
		if(bIsFirstBlock)
		{
			iNbObstacle = 1;
		}
		AI_Malus tmpScriptMalus;
		int iColumn;
		Transform tmpTrsfElementPos;
		AdditionnalCollection.Element2DArray tmpArray;
		
		int iFrom = 0;
		// if last block was a TURN block, we don't want it generate malus on the first line
		if(scrptBlock.scrptPreviousBlock.GetBlockType() == AdditionnalCollection.eBlockType.T)
		{
			iFrom = 1;
		}
		FillRandomList(iFrom,tElementsPos.Length);
		
		for(int i = iFrom ; i < iNbObstacle ; i++)
		{
			//we select one random line to put our obstacle
			int iRow = liRandTable[Random.Range(0,liRandTable.Count)];
			
			//we can't use it anymore for this block ;)
			liRandTable.Remove(iRow);
			
			//With the Indice Row we select INTO TWO OTHER ARRAY WHERE WE DIDN'T PUT SOME MALUS ONE RANDOM ELEMENT
			tmpArray = tElementsPos[iRow];
			
			// size of the array (is almost 3, can change)
			int iArrayColumn = tmpArray.element.Length;
			
			//we check below (GetElemenPosOnRows) the amount of free element - according to it we choose the right Malus to instanciate
			int iNbElementsOnRow = GetNbElementPosOnRows(tmpArray,iArrayColumn);
			
			if(iNbElementsOnRow > 0)
			{
				iColumn = GetRandomBetweenElementsOnRow(tmpArray,iArrayColumn);
				
				AI_Malus tmpNewMalus = GetCompatibleMalusName(tmpArray,iNbElementsOnRow, iColumn);
				
				//we are sure we have a free column, set it in the middle if it can hold the big malus
				if(tmpNewMalus.iCellSize == 3)
				{
					iColumn = 1;
				}
				
				tmpTrsfElementPos = tmpArray.element[iColumn];
				
				AI_GameElement scrptGameElement = scrptPoolManager.GetObject(tmpNewMalus.gameObject.name);
				tmpScriptMalus = scrptGameElement.GetComponent<AI_Malus>();
				tmpScriptMalus.eMalusSide = (AdditionnalCollection.eSide)iColumn;
				
				tmpScriptMalus.EnableColliders();
				tmpScriptMalus.tElementsPos = tmpArray.element;
				tmpScriptMalus.iColumn = iColumn;
				ComputeMalusOrientationAndPosition(tmpScriptMalus,iColumn,tmpTrsfElementPos,_bIsFlipped,iRow);
				
				scrptGameElement.ActivateObject(true);
				
				lMalus.Add(tmpScriptMalus);
			}
		}
	}
	
	private int GetMalusIntersectBonus(AI_Malus _tmpScrptMalus, AdditionnalCollection.Element2DArray _tmp2DArray, int _iIndice)
	{
		//top is one line on a 3 rows card 
		if(_tmpScrptMalus.iCellHeight > 1)
		{
			//middle and right side
			bool bMiddleSideIsTaken = !_tmp2DArray.element[1].gameObject.active;
			bool bLeftSideIsTaken = !_tmp2DArray.element[0].gameObject.active;
			bool bRightSideIsTaken = !_tmp2DArray.element[2].gameObject.active;
			
			int iWidth = _tmpScrptMalus.iCellSize;
			//if the middle is taken, an have only one case width malus or 2 with no symetry
			if(bMiddleSideIsTaken)
			{
				//no goona fit
				if(iWidth >= 2)
				{
					return -666;
				}
				
				//fit if on middle
				if(_iIndice == 1)
				{
					//cool!
					if(Random.Range(0,2) == 0)
						return 1;
					else return -1;
					
				}
				return 0;
			}
			//if left or middle is taken return on right one or next to middle depending of the width of the malus
			else if(bLeftSideIsTaken)
			{
				if(_iIndice == 0 || (_iIndice == 1 && iWidth == 2))
				{
					return 2-_iIndice;
				}
			}
			//if right is taken, put it on the right of the left OR on only one width left
			if(bRightSideIsTaken && _iIndice == 2)
			{
				return -1;
			}
			
			return 0;
		}
		
			
		return 0;
	}
	
	private void ComputeMalusOrientationAndPosition(AI_Malus _scrptMalus, int _iSide, Transform _trsfElementPos, bool _bIsFlipped, int _iRow)
	{
		Transform trsfMalusPos = _scrptMalus.transform;

		trsfMalusPos.position = _trsfElementPos.position;
		trsfMalusPos.rotation = _trsfElementPos.rotation;
		
		if(_iSide == 2)
		{
			if(_scrptMalus.iCellSize == 2 || _scrptMalus.bNeedToBeFlippedOnSide)
			{
				trsfMalusPos.Rotate(0,180,0);
			}
		}
		
		if(_scrptMalus.bStickOnHolePosition)
		{
			TWEAK_BlockTrouPosition scrptBlockHoles = scrptBlock.GetComponent<TWEAK_BlockTrouPosition>();
			if(scrptBlockHoles != null)
			{
				GameObject[] tBlockHoles = scrptBlockHoles.GetBlockHoles(scrptBlock.GetIsFlipped());
				trsfMalusPos.position = tBlockHoles[_iRow].transform.position;
				scrptBlockHoles.DisableHole(_iRow);
			}
		}
	}
	
	// Manipulations functions for compute Malus and bonus
	private void FillRandomList(int _iFrom, int _iSize)
	{
		liRandTable = new List<int>();
		for(int i = _iFrom ; i < _iSize ; i++)
		{
			liRandTable.Add(i);
		}
	}

}
