/***********************************************
  * LANROREX_VariableStore
  ***********************************************/

using UnityEngine;


/// <summary>
/// The scene's shared references, set in the scene; reached through
/// LANROREX_StaticFunctions.GetVariableStore(). Only scrptPlayer is set at run time, by the game
/// manager when it creates the runner.
/// </summary>
public class LANROREX_VariableStore : MonoBehaviour
{
	#region :: VARIABLES ::
	#region :::: Menus ::::
	public int							iNbAvailableLevel;
	public LANROREX_InGameMenu			scrptInGameMenu;
	#endregion

	#region :::: Game ::::
	public LANROREX_GameManager			scrptGameManager;
	public LANROREX_BlockPlacer			scrptBlockPlacer;
	public LANROREX_DifficultyManager	scrptDifficultyManager;
	public LANROREX_PoolManager			scrptPoolManager;
	public LANROREX_InputManager		scrptInputManager;
	public LANROREX_Tutorial			scrptTutorial;
	public AI_Camera					scrptCamera;
	public AI_Player					scrptPlayer;
	#endregion

	#region :::: Sounds ::::
	public LANROREX_Sound				scrptSound;
	public TWEAK_Sound					scrptGlobalSound;
	public TWEAK_Ambiance				scrptAmbiance;
	public TWEAK_Ambiance				scrptMusic;
	#endregion
	#endregion
}
