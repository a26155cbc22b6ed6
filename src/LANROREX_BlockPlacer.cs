/*
 * Builds the track as a chain of pooled blocks, placing each new block at an exit point of the
 * previous one and keeping up to two parallel branches when a T block splits the path.
 * ReInitBlockPlacer resets all state and lays the first three blocks. After that,
 * PlayerReachNewBlock extends each live branch by one block and, once the player has passed a T
 * junction, removes the branch not taken. Choosing a block runs GetRandomBlockName, then
 * ComputeCompatibleBlock, then GetBlockByAvailablePath, then GetBlockUsingApparitionRate. The
 * candidates come from the current phase's I, L and T arrays, which NewPhase advances as the block
 * count passes each phase's limit.
 */
using UnityEngine;
using System.Collections.Generic;

public class LANROREX_BlockPlacer : MonoBehaviour {

	public GameObject goBlockStart;

	/// <summary>
	/// Candidate blocks for the current phase, reloaded from the working copies by NewPhase.
	/// </summary>
	private AI_Block[] tscrptBlockI;
	private AI_Block[] tscrptBlockL;
	private AI_Block[] tscrptBlockT;

	/// <summary>
	/// One entry per phase, each holding in tBlocs the blocks that may be picked during that phase.
	/// </summary>
	public AdditionnalCollection.BlockArray[] tbscrptBlockI;
	public AdditionnalCollection.BlockArray[] tbscrptBlockL;
	public AdditionnalCollection.BlockArray[] tbscrptBlockT;
	public int[] tiNbBlockPerPhase;

	/// <summary>
	/// Multiplier applied to exit-point vectors when placing a block relative to the previous one.
	/// </summary>
	public float fBlockSize;

	/// <summary>
	/// Working copies cloned from the public arrays in SetupVariables; NewPhase indexes into these.
	/// </summary>
	private AdditionnalCollection.BlockArray[] tbcurScrptBlockI;
	private AdditionnalCollection.BlockArray[] tbcurScrptBlockL;
	private AdditionnalCollection.BlockArray[] tbcurScrptBlockT;
	
	/// <summary>
	/// Blocks still in play for each branch, oldest first; branch 1 only fills after a T block and
	/// is later merged into branch 0 or cleared.
	/// </summary>
	private List<AI_Block> lCreatedBlocksBranch0;
	private List<AI_Block> lCreatedBlocksBranch1;
	
	/// <summary>
	/// Blocks created right after a T or L block in a branch, activated when the next block of that
	/// branch is created.
	/// </summary>
	private List<AI_Block> lWaitingForActivationBLocksBranch0;
	private List<AI_Block> lWaitingForActivationBLocksBranch1;
	
	/// <summary>
	/// 1 for a single path, 2 once a T block has opened a second branch.
	/// </summary>
	private int iNbBranch;
	
	private LANROREX_PoolManager scrptPoolManager;
	private LANROREX_VariableStore scrptVariableStore;
	private LANROREX_DifficultyManager scrptDifficultyManager;
	
	/// <summary>
	/// Index into the phase arrays; SetupVariables starts it at -1 so that its NewPhase call lands
	/// on phase 0.
	/// </summary>
	private int iCurPhase;
	private int iNbPhase;
	/// <summary>
	/// Counts blocks the player has reached in the current phase; NewPhase resets it.
	/// </summary>
	private int iNbCreatedBlock;
	private bool bFirstBlock = false;
	
	/// <summary>
	/// Moves to the next phase and reloads the three candidate arrays; iCurPhase+1 must be a valid
	/// index, which UpdatePhase checks before calling.
	/// </summary>
	public void NewPhase(){
		iNbCreatedBlock = 0;
		iCurPhase ++;
		tscrptBlockI = tbcurScrptBlockI[iCurPhase].tBlocs;
		tscrptBlockL = tbcurScrptBlockL[iCurPhase].tBlocs;
		tscrptBlockT = tbcurScrptBlockT[iCurPhase].tBlocs;
	}
	
	private void UpdatePhase(){
		// Only moves on while a later phase exists, so the last phase lasts indefinitely. With
		// limits {5, 8}, phase 0 ends after 5 blocks and phase 1 never ends.
		if(iCurPhase < iNbPhase-1 && iNbCreatedBlock >= tiNbBlockPerPhase[iCurPhase]){
			NewPhase();
		}
	}
	
	/// <summary>
	/// Takes one block from the pool, links and places it after the tail of the given branch,
	/// handles activation and phase changes, then trims the branch. _bAllowT is false for the
	/// opening blocks.
	/// </summary>
	private void CreateNewBlock(List<AI_Block> _lCreatedBlocks, bool _bAllowT, List<AI_Block> _lWaitingForActivationBlocks){
		
		//Calcul de la difficulté de génération de obstacles en fonction du nombre de block créé
		if(_lCreatedBlocks == lCreatedBlocksBranch0)
			scrptDifficultyManager.BlockCreated();
		
		AI_GameElement scrptGameElement = null;
		// An empty list gets the start block instead of a random one.
		if(_lCreatedBlocks.Count == 0){
			scrptGameElement = scrptPoolManager.GetObject(goBlockStart.name);
		}
		else
		{
				scrptGameElement = scrptPoolManager.GetObject(GetRandomBlockName(_lCreatedBlocks, _bAllowT));
		}


		
		AI_Block scrptBlock;
				
		GameObject goBlock = scrptGameElement.gameObject;
		scrptBlock = goBlock.GetComponent<AI_Block>();
		scrptBlock.InitBlock();
		// A one-block phase ends as soon as its single block is created rather than waiting for
		// the player to reach it.
		if(tiNbBlockPerPhase[iCurPhase] == 1){
			iNbCreatedBlock = 1;
			UpdatePhase();
		}
		// A T block opens branch 1 and is also stored at the head of that list, so both branches
		// continue from the same junction.
		if(scrptBlock.GetBlockType() == AdditionnalCollection.eBlockType.T){
			iNbBranch = 2;
			lCreatedBlocksBranch1.Add(scrptBlock);
		}
		else if(scrptBlock.GetBlockType() == AdditionnalCollection.eBlockType.L&& iNbBranch == 1 && tiNbBlockPerPhase[iCurPhase] != 1){
			UpdatePhase();
		}
		scrptBlock.blockplacer = this;
		scrptBlock.SetIsFirstBlock(bFirstBlock);
		_lCreatedBlocks.Add(scrptBlock);
		
		// Blocks held back after an earlier T or L in this branch are activated now that a further
		// block exists.
		ActiveWaitingForActivationBlocks(_lWaitingForActivationBlocks);
		if(_lCreatedBlocks.Count > 1){
			AI_Block scrptPreviousBlock = _lCreatedBlocks[_lCreatedBlocks.Count-2];
			if(scrptPreviousBlock.GetBlockType() == AdditionnalCollection.eBlockType.T ||
			   scrptPreviousBlock.GetBlockType() == AdditionnalCollection.eBlockType.L){
				_lWaitingForActivationBlocks.Add(scrptBlock);
			}
			else{
				scrptBlock.ActivateObject(true);
			}
			scrptBlock.ActivateObject(true);
		}
		else{
			scrptBlock.ActivateObject(true);
		}
		// Must run after the append, because ComputeBlockPosition reads the last two entries of
		// the list.
		ComputeBlockPosition(goBlock, _lCreatedBlocks);
		scrptBlock.InitElementPlacer();

		// Trimming comes last so the predecessor is still in the list while the new block is
		// placed.
		UpdateObsoleteBlock(_lCreatedBlocks);
	}
	
	/// <summary>
	/// Activates every queued block, skipping null entries, then empties the queue.
	/// </summary>
	private void ActiveWaitingForActivationBlocks(List<AI_Block> _lWaitingForActivationBlocks){
		foreach(AI_Block scrptWaitingBlock in _lWaitingForActivationBlocks){
			if(scrptWaitingBlock != null)
				scrptWaitingBlock.ActivateObject(true);
		}
		_lWaitingForActivationBlocks.Clear();
	}
	
	/// <summary>
	/// Links the new tail block to its predecessor and places it at the predecessor's exit point
	/// scaled by fBlockSize, facing along that exit direction. For example, an exit of (0,0,1) with
	/// fBlockSize 10 puts the block 10 units along +z from the predecessor.
	/// </summary>
	private void ComputeBlockPosition(GameObject _goBlock, List<AI_Block> _lCreatedBlocks){
		
		if(_lCreatedBlocks.Count > 1){
			
			AI_Block scrptBlock = _lCreatedBlocks[_lCreatedBlocks.Count-1];
			AI_Block scrptLastBlock = _lCreatedBlocks[_lCreatedBlocks.Count-2];
			
			scrptBlock.scrptPreviousBlock = scrptLastBlock;
			scrptLastBlock.lNextBlocks.Add(scrptBlock);

			AdditionnalCollection.BlockOrientation sOrientation = scrptLastBlock.GetOrientation();
			
			Vector3 vNewPosition;
			// Branch 1 leaves a T through its second exit; branch 0 and any non-T predecessor use
			// the first.
			if(scrptLastBlock.GetBlockType() == AdditionnalCollection.eBlockType.T &&
			    _lCreatedBlocks == lCreatedBlocksBranch1){
				vNewPosition = sOrientation.vExitPoint[1];
			}else{
				vNewPosition = sOrientation.vExitPoint[0];
			}

			Vector3 vGlobalCoord = scrptLastBlock.gameObject.transform.position + vNewPosition*fBlockSize;
			_goBlock.transform.position = vGlobalCoord;
			_goBlock.transform.LookAt(vGlobalCoord+vNewPosition);
			
			if( (scrptBlock.GetBlockType() == AdditionnalCollection.eBlockType.L || scrptBlock.GetBlockType() == AdditionnalCollection.eBlockType.I) &&
			    scrptBlock.bCantBeFliped == false
				){
				AdditionnalCollection.BlockOrientation sCurorientation = scrptBlock.GetOrientation();
				bool bInactiveObject = false;
				// The object is activated only for the flip and is set back to inactive
				// afterwards.
				if(scrptBlock.gameObject.active == false){
					scrptBlock.gameObject.active = true;
					bInactiveObject = true;
				}
				float fRandomFlip = Random.Range(0.0f, 1.0f);
				if(fRandomFlip < .5f && BlockCanBeFlipped(scrptBlock, scrptLastBlock, _lCreatedBlocks)){
					scrptBlock.FlipBlock();
				}
				if(bInactiveObject == true){
					scrptBlock.gameObject.active = false;
				}

			} 
		}
		else{
			// A block with no predecessor in its list sits at the world origin.
			_goBlock.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
		}
	}
	
	/// <summary>
	/// Chooses a type index (0 for I, 1 for L, 2 for T) from the previous block's type, then picks
	/// a concrete block name of that type.
	/// </summary>
	private string GetRandomBlockName(List<AI_Block> _lCreatedBlocks, bool _bAllowT){
				
		int iNbPileTypes = 3;
		
		AI_Block scrptLastBlock = _lCreatedBlocks[_lCreatedBlocks.Count-1];
		
		int iBlockType;
		
		//Si une seule ligne est le type de block sera un I
		if(tiNbBlockPerPhase[iCurPhase] == 1){
			iBlockType = 0;
		}
		else{
			switch(scrptLastBlock.GetBlockType()){
			case AdditionnalCollection.eBlockType.I:
				// The integer Random.Range excludes its upper bound, so this yields L or T while
				// no second branch exists and T is allowed. Otherwise Range(1, 2) yields L only.
				if(lCreatedBlocksBranch1.Count == 0 && _bAllowT){
					iBlockType = Random.Range(1, iNbPileTypes);
				}
				else{
					iBlockType = Random.Range(1, iNbPileTypes-1);
				}
				break;
			case AdditionnalCollection.eBlockType.L :
				// After an L or a T, the next block is always an I.
				iBlockType = 0;
				break;
			case AdditionnalCollection.eBlockType.T :
				iBlockType = 0;
				break;
			case AdditionnalCollection.eBlockType.TStart :
				// After a TStart block, any of the three types may follow.
				iBlockType = Random.Range(0, iNbPileTypes);
			break;
			default:
				iBlockType = Random.Range(0, iNbPileTypes);	
				break;
			}			 
		}
		
		return ComputeCompatibleBlock(iBlockType, scrptLastBlock, _lCreatedBlocks);
	}
	
	/// <summary>
	/// Maps the type index to the phase's candidate array; any other index falls back to I.
	/// </summary>
	private string ComputeCompatibleBlock(int _iBlockType, AI_Block _scrptPreviousBlock, List<AI_Block> _lCreatedBlocks){
		switch(_iBlockType){
		case 0:
			return GetBlockByAvailablePath(tscrptBlockI, _scrptPreviousBlock, _lCreatedBlocks);
		case 1:
				return GetBlockByAvailablePath(tscrptBlockL, _scrptPreviousBlock, _lCreatedBlocks);
		case 2:
				return GetBlockByAvailablePath(tscrptBlockT, _scrptPreviousBlock, _lCreatedBlocks);
		default:
			return GetBlockByAvailablePath(tscrptBlockI, _scrptPreviousBlock, _lCreatedBlocks);
		}
	}

	/// <summary>
	/// Checks tiAvailablePath flags, each slot counting as open when it holds 1, so a sum of 2
	/// means both sides are open. After a T, branch 0 needs slot 0 of the block and slot 2 of the
	/// T, and branch 1 needs the reverse. Otherwise any of the crossed pairs (2,0), (1,1) or (0,2)
	/// being open on both sides is enough.
	/// </summary>
	private bool BlockCanBeFlipped(AI_Block _scrptBlock, AI_Block _scrptPreviousBlock, List<AI_Block> _lCreatedBlocks){

		if(_scrptPreviousBlock.GetBlockType() == AdditionnalCollection.eBlockType.T)
		{
			if(_lCreatedBlocks == lCreatedBlocksBranch0){
				if(_scrptBlock.tiAvailablePath[0] + _scrptPreviousBlock.tiAvailablePath[2] == 2)
				{
					return true;
				}
			}
			else{
				if(_scrptBlock.tiAvailablePath[2] + _scrptPreviousBlock.tiAvailablePath[0] == 2)
				{
					return true;
				}
			}
		}
		else{

			if(_scrptBlock.tiAvailablePath[2] + _scrptPreviousBlock.tiAvailablePath[0] == 2 ||
		   	_scrptBlock.tiAvailablePath[1] + _scrptPreviousBlock.tiAvailablePath[1] == 2 ||
		   	_scrptBlock.tiAvailablePath[0] + _scrptPreviousBlock.tiAvailablePath[2] == 2){
				
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Collects candidates that connect to the predecessor. After a T, branch 0 needs slot 2 open
	/// and branch 1 needs slot 0. Otherwise a slot open on both blocks at the same index is enough:
	/// a previous block {0,1,0} matches a candidate {1,1,0} through slot 1.
	/// </summary>
	private string GetBlockByAvailablePath(AI_Block[] _tscrptBlock, AI_Block _scrptPreviousBlock, List<AI_Block> _lCreatedBlocks){

		List<AI_Block> lBlockToRand = new List<AI_Block>();
		
		if(_scrptPreviousBlock.GetBlockType() == AdditionnalCollection.eBlockType.T){
			
			if(_lCreatedBlocks == lCreatedBlocksBranch0){
				foreach(AI_Block scrptBlock in _tscrptBlock){
					if(scrptBlock.tiAvailablePath[2] == 1){
						lBlockToRand.Add(scrptBlock);
					}
				}
			}
			else{
				foreach(AI_Block scrptBlock in _tscrptBlock){
					if(scrptBlock.tiAvailablePath[0] == 1){
						lBlockToRand.Add(scrptBlock);
					}
				}
			}
		}
		else{

			foreach(AI_Block scrptBlock in _tscrptBlock){
				if(scrptBlock.tiAvailablePath[0] + _scrptPreviousBlock.tiAvailablePath[0] == 2 ||
				   scrptBlock.tiAvailablePath[1] + _scrptPreviousBlock.tiAvailablePath[1] == 2 ||
				   scrptBlock.tiAvailablePath[2] + _scrptPreviousBlock.tiAvailablePath[2] == 2){
					
					lBlockToRand.Add(scrptBlock);
				}
			}
		}
		
		return GetBlockUsingApparitionRate(lBlockToRand).gameObject.name;
	}
	
	/// <summary>
	/// Weighted pick: rolls 0 to 99, then walks the list summing iPercentApparationRate until the
	/// sum reaches the roll. With rates 30 and 70, a roll of 30 returns the first block and 31
	/// returns the second. If the rates add up to less than the roll, the last block is returned.
	/// </summary>
	private AI_Block GetBlockUsingApparitionRate(List<AI_Block> lBlocks){
		
		int iRandrate = Random.Range(0, 100);
		
		bool bFind = false;
		int iIndex = -1;
		int iCumul = 0;
		int iNbBlocks = lBlocks.Count;
		
		while (!bFind && iIndex < iNbBlocks - 1){
			iIndex ++;
			iCumul += lBlocks[iIndex].iPercentApparationRate;
			bFind = iRandrate <= iCumul;
		}
		return lBlocks[iIndex];
	}
	
	private void UpdateObsoleteBlock(List<AI_Block> _lCreatedBlocks){
		// Each branch keeps at most three blocks; when a fourth is added, the oldest is destroyed
		// after a half-second delay.
		if(_lCreatedBlocks.Count > 3){
			AI_Block scrptObsoleteBlock = _lCreatedBlocks[0];
			scrptObsoleteBlock.DelayedDestroyBlock(0.5f);
			_lCreatedBlocks.RemoveAt(0);
		}
	}
	
	/// <summary>
	/// Removes the branch the player did not take, leaving T blocks alive because the junction is
	/// shared by both lists. When branch 0 is the one cleared, branch 1's blocks and queue move
	/// into branch 0, so the surviving path always ends up in branch 0.
	/// </summary>
	private void ClearAdditionnalBranch(List<AI_Block> _lCreatedBlocks, List<AI_Block> _lWaitingForActivationBlocks){
		foreach(AI_Block scrptBlock in _lCreatedBlocks){
			if(scrptBlock.GetBlockType() != AdditionnalCollection.eBlockType.T){
				scrptBlock.DestroyBlock();
			}
		}
		
		_lWaitingForActivationBlocks.Clear();
		_lCreatedBlocks.Clear();
		
		iNbBranch = 1;
		if(_lCreatedBlocks == lCreatedBlocksBranch0){
			
			foreach(AI_Block scrptBlock in lCreatedBlocksBranch1){
				lCreatedBlocksBranch0.Add(scrptBlock);
			}
			
			foreach(AI_Block scrptBlock in lWaitingForActivationBLocksBranch1){
				lWaitingForActivationBLocksBranch0.Add(scrptBlock);
			}
			
			lWaitingForActivationBLocksBranch1.Clear();
			lCreatedBlocksBranch1.Clear();
		}
	}
	
	/// <summary>
	/// Gathers the blocks of all four lists without duplicates, so the shared T block is destroyed
	/// only once; it does nothing before the first SetupVariables.
	/// </summary>
	private void CleanBranches(){
		
		if(lCreatedBlocksBranch0 != null){
			List<AI_Block> lBlockToClear = new List<AI_Block>();
			
			CopyList(lCreatedBlocksBranch0, lBlockToClear);
			CopyList(lCreatedBlocksBranch1, lBlockToClear);
			CopyList(lWaitingForActivationBLocksBranch0, lBlockToClear);
			CopyList(lWaitingForActivationBLocksBranch1, lBlockToClear);

			foreach(AI_Block scrptBlock in lBlockToClear){
				if(scrptBlock != null)
				{
					scrptBlock.DestroyBlock();
				}
			}
		}
	}
	
	public void CopyList(List<AI_Block> _lListToCopy, List<AI_Block> _lListToFill){
		
		foreach(AI_Block scrptBlock in _lListToCopy){
			if(_lListToFill.Contains(scrptBlock) == false){
				_lListToFill.Add(scrptBlock);
			}
		}
	}
	
	public void CleanBlockPlacer(){
		CleanBranches();
	}
	
	/// <summary>
	/// The old blocks are destroyed before SetupVariables replaces the lists. Then the start block,
	/// a block created with bFirstBlock set, and one more block are laid on branch 0 with T blocks
	/// disallowed.
	/// </summary>
	public void ReInitBlockPlacer(){
		
		CleanBranches();
	
		SetupVariables();
		
		CreateNewBlock(lCreatedBlocksBranch0, false, lWaitingForActivationBLocksBranch0); //Block de départ
		bFirstBlock = true;
		CreateNewBlock(lCreatedBlocksBranch0, false, lWaitingForActivationBLocksBranch0); //Block sans obstacle
		bFirstBlock = false;
		CreateNewBlock(lCreatedBlocksBranch0, false, lWaitingForActivationBLocksBranch0); //Premier block avec obstacle
	}
	
	/// <summary>
	/// Resets counters and phase, rebuilds the lists, fetches the pool and difficulty managers from
	/// the variable store and resets difficulty; CreateNewBlock needs all of these.
	/// </summary>
	private void SetupVariables(){
		iNbCreatedBlock = 0;
		iCurPhase = -1;
		iNbPhase = tiNbBlockPerPhase.Length;
		
		iNbBranch = 1;

		tbcurScrptBlockI = (AdditionnalCollection.BlockArray[])tbscrptBlockI.Clone() ;
		tbcurScrptBlockT = (AdditionnalCollection.BlockArray[])tbscrptBlockT.Clone() ;
		tbcurScrptBlockL = (AdditionnalCollection.BlockArray[])tbscrptBlockL.Clone() ;
		
		NewPhase();
		
		lWaitingForActivationBLocksBranch0 = new List<AI_Block>();
		lWaitingForActivationBLocksBranch1 = new List<AI_Block>();
		
		lCreatedBlocksBranch0 = new List<AI_Block>();
		lCreatedBlocksBranch1 = new List<AI_Block>();
		
		scrptVariableStore = LANROREX_StaticFunctions.GetVariableStore();

		scrptDifficultyManager = scrptVariableStore.scrptDifficultyManager;
		scrptPoolManager = scrptVariableStore.scrptPoolManager;
				
		scrptDifficultyManager.ReInit();
	}
	
	/// <summary>
	/// Counts the reached block for the phase, extends branch 1 first if it exists, updates
	/// difficulty, then extends branch 0. If the reached block follows a T, it keeps the branch
	/// that contains it and clears the other.
	/// </summary>
	public void PlayerReachNewBlock(AI_Block _scrptBlock){
		iNbCreatedBlock ++;
		
		if(iNbBranch == 2){
			CreateNewBlock(lCreatedBlocksBranch1, true, lWaitingForActivationBLocksBranch1);
		}
		
		scrptDifficultyManager.UpdateBifficulty();
		CreateNewBlock(lCreatedBlocksBranch0, true, lWaitingForActivationBLocksBranch0);
		
		if(_scrptBlock.scrptPreviousBlock.GetBlockType() == AdditionnalCollection.eBlockType.T){
			if(lCreatedBlocksBranch0.Contains(_scrptBlock)){
				ClearAdditionnalBranch(lCreatedBlocksBranch1, lWaitingForActivationBLocksBranch1);
			}
			else{
				ClearAdditionnalBranch(lCreatedBlocksBranch0, lWaitingForActivationBLocksBranch0);
			}
		}
	}
}
