/*
 * Runs the end-of-game screens as a small state machine whose current step Update calls every
 * frame. After about one second it shows the results panel. About three seconds later it slides
 * the results out and the end panel in, then stays in End. From then on only button callbacks
 * change what is shown. The end, market and billz panels are linked by events that swap them with
 * tweens. scrptGUICurrentGUI remembers the panel that billz returns to. InitMenu must build and
 * wire every panel before the first state step uses them.
 */
using UnityEngine;

public class LANROREX_EndMenu :LANROREX_BaseMenu  {
	//============================================================================
	/// <summary>
	/// Variables
	/// </summary>
	//============================================================================
	#region Variables
	
	public GUI_Results scrptGUIResultsPrefab;
	/// <summary>
	/// Prefabs whose CreateGUI builds the live panels kept in the private fields below.
	/// </summary>
	public GUI_End scrptGUIEndPrefab;
	public GUI_Market scrptGUIMarketPrefab;
	public GUI_Billz scrptGUIBillzPrefab;
	
	/// <summary>
	/// Live panel instances, filled once by InitMenu.
	/// </summary>
	private GUI_Results scrptGUIResults;
	private GUI_End scrptGUIEnd;
	private GUI_Market scrptGUIMarket;
	private GUI_Billz scrptGUIBillz;
	
	private LANROREX_GameManager scrptGameManager;
	
	private delegate void FState();
	/// <summary>
	/// Step run once per frame by Update. Each Enter method does one-shot setup and then points
	/// this at the steady step.
	/// </summary>
	private FState StateMethod;
	/// <summary>
	/// Panel that billz was opened from, and the one it returns to: results, end or market.
	/// </summary>
	private GUI_Base scrptGUICurrentGUI;
	
	/// <summary>
	/// Shared timer: Idle counts it past 1, EnterResults resets it to 0, and Results counts it past
	/// 3.
	/// </summary>
	private float		fTimerShowResults;
	
	#endregion
	
	//============================================================================
	/// <summary>
	/// Monobehaviour Methods
	/// </summary>
	//============================================================================
	#region MonoBehaviour Methods

	void Start () 
	{
		InitMenu();
		// Update calls StateMethod without a null check, so it must be set here before the first
		// frame.
		StateMethod = Idle;
	}
	void Update () 
	{
		StateMethod();
	}
	
	/// <summary>
    /// Initializes the end menu
    /// </summary>
	private void InitMenu()
	{
		scrptGameManager = LANROREX_StaticFunctions.GetVariableStore().scrptGameManager;
		
		CreateUICamera();
		CreateAtlases(scrptRoot);
		
		// Each field is still null when passed to CreateGUI. The `as` cast yields null if a prefab
		// returns another panel type, and InitGUI below would then fail.
		scrptGUIResults		= scrptGUIResultsPrefab.CreateGUI(scrptGUIResults) as GUI_Results;
		scrptGUIEnd			= scrptGUIEndPrefab.CreateGUI(scrptGUIEnd) as GUI_End;
		scrptGUIMarket      = scrptGUIMarketPrefab.CreateGUI(scrptGUIMarket) as GUI_Market;
		scrptGUIBillz		= scrptGUIBillzPrefab.CreateGUI(scrptGUIBillz) as GUI_Billz;
		
		scrptGUIResults.InitGUI(camCameraGui, true, 1, scrptRoot);
		scrptGUIEnd.InitGUI(camCameraGui, true, 1, scrptRoot);
		// End offers billz and market, market offers back and billz, and billz offers only back.
		scrptGUIEnd.evtBtnBillzCliked += OnBtnBillz;
		scrptGUIEnd.evtBtnMarketCliked += OnBtnMarket;
		
		scrptGUIMarket.InitGUI(camCameraGui, true, 1, scrptRoot);
		scrptGUIMarket.evtBtnGoBackFromMarketCliked += OnBtnBackFromMarket;
		scrptGUIMarket.evtBtnBillzCliked += OnBtnBillz;
		
		scrptGUIBillz.InitGUI(camCameraGui, true, 1, scrptRoot);
		scrptGUIBillz.evtBtnGoBackFromBillzCliked += OnBtnBackFromBillz;
	}
	
	#endregion
	
	//============================================================================
	/// <summary>
	/// Callbacks Methods
	/// </summary>
	//============================================================================
	#region Callbacks Methods
	
	private void OnBtnMarket(object _sender)
	{
		// Market becomes current so that billz opened from market later returns to market, not to
		// end.
		scrptGUIEnd.HideGUITweenToLeft();
		scrptGUIMarket.ShowGUITween(scrptGUIEnd);
		scrptGUICurrentGUI = scrptGUIMarket;
	}
	
	private void OnBtnBillz(object _sender)
	{
		// Hides whichever panel is current, so the same handler serves both end and market.
		// Current is left unchanged so that back can return to it.
		scrptGUICurrentGUI.HideGUITweenToLeft();
		scrptGUIBillz.ShowGUITween(scrptGUICurrentGUI);
	}
	
	private void OnBtnBackFromBillz(object _sender)
	{
		// Leaves to the right, the opposite of how billz was reached.
		scrptGUIBillz.HideGUITweenToRight();
		scrptGUICurrentGUI.ShowGUITween(scrptGUIBillz);
		
	}
	private void OnBtnBackFromMarket(object _sender)
	{
		scrptGUIMarket.HideGUITweenToRight();
		scrptGUIEnd.ShowGUITween(scrptGUIMarket);
		// Restored so that billz opened from end returns to end.
		scrptGUICurrentGUI = scrptGUIEnd;
		
	}
	
	#endregion
	
	//============================================================================
	/// <summary>
	/// Menu API Methods
	/// </summary>
	//============================================================================
	#region MenuAPI Methods
	
	public void ShowMenu(int _iCoins, int _iDistance, int _iScore) {}
	
	#endregion
	
	//============================================================================
	/// <summary>
	/// State Methods
	/// </summary>
	//============================================================================
	#region StateMethods
	
	private void Idle()
	{
		// Scaled time, so this wait stalls while Time.timeScale is 0.
		fTimerShowResults += Time.deltaTime;
		if (fTimerShowResults > 1)
		{
			StateMethod = EnterResults;
		}
	}
	
	private void EnterResults()
	{
		
		scrptGUICurrentGUI = scrptGUIResults;
		// Appears without a tween, since there is no previous panel to slide from.
		scrptGUIResults.ShowGUI(null);
		fTimerShowResults = 0;
		StateMethod = Results;
	}
	private void Results()
	{
		// Real-time delta from the base menu, so this advances even when timeScale is 0.
		fTimerShowResults += UpdateRealTimeDelta();
		if (fTimerShowResults > 3)
		{
			StateMethod = EnterEnd;
		}
	}
	
	private void EnterEnd()
	{
		scrptGUICurrentGUI = scrptGUIEnd;
		scrptGUIResults.HideGUITweenToLeft();
		scrptGUIEnd.ShowGUITween(scrptGUIResults);
		
		StateMethod = End;
	}
	/// <summary>
	/// Terminal step; later changes come only from button callbacks.
	/// </summary>
	private void End () {}
	
	#endregion
}
