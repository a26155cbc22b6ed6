/*
 * Turns the number of created track blocks into a difficulty index that decides how many obstacles
 * each block type receives. BlockCreated and UpdateBifficulty advance the counters, and
 * GetNbObstaclesPerBlock reads the current tDifficultyByNbBlock entry to look up the count for a
 * block type.
 */
using UnityEngine;

public class LANROREX_DifficultyManager : MonoBehaviour {

	private int iLevel;
	private int[] tiCurDifficultyBlock;
	public AdditionnalCollection.int2DArray[] tiDifficultyTab;
	public AdditionnalCollection.int2DArray[] tiNbObstaclePerBlockTab;
	public AdditionnalCollection.DifficultyByBlockDistance[] tDifficultyByNbBlock;
	public AdditionnalCollection.int2DArray[] tiDifficultyTabForced;
	private int iCurDifficultyByNbBlock;
	
	private LANROREX_GameManager scrptGameManager;
	private int iNbCreatedBlock;
	public int iCurDifficulty;

	public void ReInit(){
		iCurDifficulty = 0;
		iNbCreatedBlock = 0;
		iCurDifficultyByNbBlock = 0;
	}
	
	public void BlockCreated(){
		
		iNbCreatedBlock ++;
		// The level is the block count divided by 10, clamped to 0..4; for example, 37 blocks
		// gives level 3.
		iLevel = Mathf.Clamp(iNbCreatedBlock/10, 0, 4);
	}
	
	public int GetGlobaleDifficulty(){
		return iCurDifficulty;
	}
	
	// Use this for initialization
	void Awake () {
		ComputeDifficulty();
	}
	
	private void ComputeDifficulty(){
		tiCurDifficultyBlock = tiDifficultyTab[iLevel].element;
	}
	
	// Use this for initialization
	void Start () {
		scrptGameManager = LANROREX_StaticFunctions.GetVariableStore().scrptGameManager;
	}

	public void UpdateBifficulty(){

		//Calcul de la difficulté en fonction du nombre de blocks crée
		while(iNbCreatedBlock > tDifficultyByNbBlock[iCurDifficultyByNbBlock].iNbBlock){
			iCurDifficultyByNbBlock ++;
		}
	}
	
	public int GetNbObstaclesPerBlock(AdditionnalCollection.eBlockType _eBlockType){
	
		iCurDifficulty = tDifficultyByNbBlock[iCurDifficultyByNbBlock].iDifficulty;

		// The row is indexed by the block type's enum value.
		return tiNbObstaclePerBlockTab[iCurDifficulty].element[(int)_eBlockType];
	}

	private int GetDifficulty(){
		
		int iNbAlea = Random.Range(0, 101);
		
		int iTimeMax = 0;
		int iIndex = 0;
		int iResult = 0;
	
		foreach( int iCur in tiCurDifficultyBlock){
			iResult = iCur + iTimeMax;
			if(iNbAlea <= iResult){
				return iIndex;
			}else{
				iIndex ++;
				iTimeMax = iResult;
			}
		}
		return 0;
	}
}
