/*
 * Runs one game session as a delegate state machine ticked from Update. Start enters preloading;
 * when the timer runs out it moves to Idle until BoostSelected picks tutorial or intro. Intro
 * counts down into Play, and public methods switch to pause, lose animation or end game. Play
 * refreshes the HUD every frame from the coin, nonos and distance counters, which AddBonus and the
 * player feed. The end state hands the totals to the in-game menu and deletes boosts. The player
 * object and camera target are created lazily on the first BoostSelected, and `state` mirrors the
 * current phase as an enum.
 */
using UnityEngine;
using System.Collections;

public class LANROREX_GameManager : IgnoreTimeScale 
{
	//============================================================================
	/// <summary>
	/// Variables
	/// </summary>
	//============================================================================
	#region Variables
		
	public AdditionnalCollection.eGameState state;
						
	/// <summary>
	/// Seconds of scaled time that Intro counts down before the player starts.
	/// </summary>
	public float fIntroDuration;
	
	public TWEAK_Sound scrptSound;
	/// <summary>
	/// Indexed 0 to 4 by the coin combo, so it needs at least five entries.
	/// </summary>
	public string[] sBonusSoundNames;
	
	/// <summary>
	/// Seconds per group of ten pooled objects, used for the preload duration.
	/// </summary>
	public float fPreLoadingTimeBetweenSwitchPooledGroup;
	
	public GameObject goPlayerToInstantiate;
	
	private LANROREX_Tutorial scrptTutorial;
	private GameObject goPlayer;
	private AI_Player scrptPlayer;
	private LANROREX_VariableStore scrptVariableStore;
	private LANROREX_BlockPlacer scrptBlockPlacer;
	
	private delegate void FState();
	/// <summary>
	/// Current step. Some Enter methods are called at once, while others only run on the next
	/// Update.
	/// </summary>
	private FState StateMethod;
	
	private float fIntroTimer;
	private float fPreLoadingTimer;
	
	private LANROREX_InGameMenu scrptInGameMenu;
	private LANROREX_DataManager scrptDataManager;
	private LANROREX_NetworkManager scrptNetworkManager;
	
	private float fTimerDelayedRestart;
	
	private float fDt;
	private int iNbCoins;
	private int iTotalDistance;
	private int iScore;
	private int iNbNonos;
	private int iNbUsedBoost;
	/// <summary>
	/// fSin1 + fUp always equals the coin count AddBonus last stored, for example 6 gives 2 + 4. A
	/// mismatch above 1 makes AddBonus restart the count at 0; fSin2 and fUp1 do the same for
	/// nonos.
	/// </summary>
	private float fSin1;
	private float fUp;
	private float fSin2;
	private float fUp1;
	/// <summary>
	/// Each is 1, or 2 when the matching x2 boost exists; set by ReInitGameValues.
	/// </summary>
	private int iCoinsBoostMultiplier;
	private int iNonosBoostMultiplier;
	
	private LANROREX_Sound scrptLANROREXSound;
	
	
	/// <summary>
	/// Time of the last coin and the current combo step, which choose the pickup sound.
	/// </summary>
	private float fLastBonusTimeTaken;
	private int iCurBonusSoundIndice;
	
	#endregion
	
	//============================================================================
	/// <summary>
	/// Monobehaviour Methods
	/// </summary>
	//============================================================================
	#region Monobehavior Methods
	
	private void Start()
	{
		scrptVariableStore = LANROREX_StaticFunctions.GetVariableStore();
		scrptNetworkManager = LANROREX_StaticFunctions.GetNetworkManager();
		scrptDataManager = LANROREX_StaticFunctions.GetDataManager();
		
		scrptInGameMenu = scrptVariableStore.scrptInGameMenu;
		scrptLANROREXSound =  scrptVariableStore.scrptSound;
		StateMethod = EnterPreLoading;
		// Called at once so that the state and timer are set during Start rather than on the first
		// Update.
		StateMethod();
	}
	
	#endregion
	
	//============================================================================
	/// <summary>
	/// API Methods
	/// </summary>
	//============================================================================
	#region API Methods
	
	private void PreLoadingEnded()
	{
		scrptInGameMenu.GameIsReady();
		scrptVariableStore.scrptCamera.PreLoadingEnded();
		StateMethod = EnterIdle;
		StateMethod();
	}
	
	public void BoostSelected()
	{
		// Cancels a pending DelayedCleanBlockPlacer from a previous end game, so it cannot clean
		// the block placer during the new run.
		StopAllCoroutines();
		
			// Creation du player si il n'exist pas (i.e: si on active pas le player avant).
		if (goPlayer == null)
		{
			scrptVariableStore = LANROREX_StaticFunctions.GetVariableStore();
			CreatePlayer();
			SetupCamera();
		}
		
		// Only sets the next step, which runs on the following Update. The stored flag defaults to
		// 0, so a missing key means no tutorial.
		if (!GetNeedTutorial())
		{
			StateMethod = EnterIntro;
		}
		else
		{
			StateMethod = EnterTutorial;	
		}
	}
	
	public int GetTotalDistance ()
	{
		return iTotalDistance;
	}
	
	private bool GetNeedTutorial()
	{
		return (PlayerPrefs.GetInt("bNeedTutorial", 0) == 1);
	}
	
	private void SetNeedTutorial(int _iTutorial)
	{
		PlayerPrefs.SetInt("bNeedTutorial", _iTutorial);
	}
	
	private void SetupCamera()
	{
		scrptVariableStore.scrptCamera.SetTarget(goPlayer.transform);
	}
	
	private void CreatePlayer()
	{
		goPlayer = Instantiate(goPlayerToInstantiate) as GameObject;
		scrptPlayer = goPlayer.GetComponent<AI_Player>();
		scrptVariableStore.scrptPlayer = scrptPlayer;
		scrptPlayer.InitPlayer();
	}
	
	public void PlayerEnterLooseAnimation()
	{
		scrptInGameMenu.HideButtonPause();
		StateMethod = EnterLooseAnimation;
	}
	
	public void PlayerEnterPlay()
	{
		scrptInGameMenu.ShowButtonPause();
		StateMethod = EnterPlay;
	}
	
	public void PlayerLoose()
	{
		StateMethod = EnterEndGame;
	}
	
	public void StopPlayer()
	{
		scrptPlayer.StopPlayerForRestart();
	}
	
	public void ClearForRestart()
	{
		scrptDataManager.DeleteAllBoost();
		
			// On arrête le temps pendant qu'on rejoue le boost selected pour eviter certain bug
		Time.timeScale = 0;
	}
	
	public void TutorialEnded()
	{
		SetNeedTutorial(0);
		scrptInGameMenu.TutorialEnded();
		// DelayedTutorialEnd runs after one second; Invoke counts scaled time.
		Invoke("DelayedTutorialEnd", 1);
	}
	
	private void DelayedTutorialEnd()
	{
		scrptPlayer.SetDriven(false);
		StateMethod = EnterIntro;
	}
	
	#endregion
	
	//============================================================================
	/// <summary>
	/// Private API
	/// </summary>
	//============================================================================
	#region Private API

	private void UpdateHud()
	{
		// The score reads iTotalDistance from before the update on the next line, so it trails
		// distance by one frame.
		scrptInGameMenu.SetScore(ComputeScore());
		iTotalDistance = Mathf.FloorToInt(scrptPlayer.GetTotalDistance());
		scrptInGameMenu.SetTotalDistance(iTotalDistance);
	}
	
	public void AddBonus(AI_Bonus _scrptBonus)
	{
		switch (_scrptBonus.bonusType)
		{
			case AdditionnalCollection.eBonusType.Coins:
				
				// Coins taken less than 0.2 s apart raise the sound index, capped at 4; a longer
				// gap resets it. Three coins 0.1 s apart play entries 0, 1 and 2.
				if (Time.time - fLastBonusTimeTaken < 0.2f)
				{
					iCurBonusSoundIndice = Mathf.Clamp(iCurBonusSoundIndice + 1, 0, 4);
				}
				else
				{
					iCurBonusSoundIndice = 0;
				}
				
				fLastBonusTimeTaken = Time.time;
				scrptSound.PlaySound(sBonusSoundNames[iCurBonusSoundIndice], 0.3f);
				
				if(Mathf.Abs(iNbCoins - (fSin1 + fUp)) > 1)
				{
					iNbCoins = 0;
				}
				
				// The gain per pickup is clamped to 0..2. A value of 1 with the x2 boost adds 2; a
				// value of 3 with x2 gives 6, clamped to 2.
				iNbCoins += Mathf.Clamp(_scrptBonus.iBonusValue * iCoinsBoostMultiplier, 0, 2);
				
				fSin1 = (float)iNbCoins/3;
				fUp = 2*((float)iNbCoins/3);
				
				// Only coins are pushed to the HUD here; nonos reach the menu only through
				// ShowMenuEnd.
				scrptInGameMenu.SetCoinsAmount(iNbCoins);
				break;
			case AdditionnalCollection.eBonusType.Nonos:
				scrptSound.PlaySound("gamePlay_nonos", 0.3f);
				
				if(Mathf.Abs(iNbNonos - (fSin2 + fUp1)) > 1)
				{
					iNbNonos = 0;
				}
				
				iNbNonos += Mathf.Clamp(_scrptBonus.iBonusValue * iNonosBoostMultiplier, 0, 2);
				
				fSin2 = (float)iNbNonos/3;
				fUp1 = 2*((float)iNbNonos/3);
			
				break;
		}
	}
	
	private int ComputeScore()
	{
		// For example, 10 coins, 5 nonos and 200 distance give 9 + 5.5 + 19 = 33.5, floored to 33.
		iScore = Mathf.FloorToInt(iNbCoins * 0.9f + iNbNonos * 1.1f + iTotalDistance * 0.95f / 10);
		return iScore;
	}
	
	public void BoostUsed()
	{
		iNbUsedBoost++;
	}
	
	private void ReInitGameValues()
	{
		// A null boost from the data manager means the x2 is not owned.
		iCoinsBoostMultiplier = scrptDataManager.GetBoost(AdditionnalCollection.eBoostType.BillzX2) == null ?  1 :  2;
		iNonosBoostMultiplier = scrptDataManager.GetBoost(AdditionnalCollection.eBoostType.NoNosX2) == null ?  1 :  2;
		iNbNonos = 0;
		iNbCoins = 0;
		fSin1 = 0;
		fUp = 0;
		iTotalDistance = 0;
		iScore = 0;
		iNbUsedBoost = 0;
	}
	
	public void SetPause(bool _b)
	{
		// The Enter step runs at once so that `state` changes within this call. Unpausing always
		// enters Play, whatever the phase was before pausing.
		if (_b)
			StateMethod = EnterPause;
		else
			StateMethod = EnterPlay;
		
		StateMethod();
	}
	#endregion
	
	//============================================================================
	/// <summary>
	/// State Methods
	/// </summary>
	//============================================================================
	#region State Methods
	
	private void Update()
	{
		fDt = UpdateRealTimeDelta();
		StateMethod();
	}
	
	private void EnterPreLoading()
	{
		state = AdditionnalCollection.eGameState.Preloading;
		// Integer division: 250 pooled objects with 0.5 s gives 25 * 0.5 + 2 = 14.5 s.
		fPreLoadingTimer = ((scrptVariableStore.scrptPoolManager.GetNbObjectToPool()/10) * fPreLoadingTimeBetweenSwitchPooledGroup)+2;
		
		// In the editor the wait is cut to 0.1 s.
		if (Application.platform == RuntimePlatform.OSXEditor
			|| Application.platform == RuntimePlatform.WindowsEditor )
		{
			fPreLoadingTimer = 0.1f;
		}
		
		scrptVariableStore.scrptCamera.PreLoading(scrptVariableStore.scrptPoolManager.GetNbObjectToPool()/10,60,fPreLoadingTimeBetweenSwitchPooledGroup);
		StateMethod = PreLoading;
	}
	
	private void PreLoading()
	{
		// Scaled time, so preloading stalls while timeScale is 0.
		fPreLoadingTimer -= Time.deltaTime;
		if (fPreLoadingTimer < 0)
		{
			PreLoadingEnded();
		}
	}
	
	private void EnterTutorial()
	{
		// Clears counters and sets timeScale to 1, undoing ClearForRestart's pause.
		ReInitGameValues();
		state = AdditionnalCollection.eGameState.Tutorial;
		Time.timeScale = 1;
		scrptTutorial = scrptVariableStore.scrptTutorial;
		scrptTutorial.InitTutorial();
	    scrptInGameMenu.ReInitHudValues();
		scrptInGameMenu.TutorialStarted();
	    scrptPlayer.ReInitPlayer("SpawnerTutorial");
	    scrptVariableStore.scrptCamera.ReInitCamera();
	    
			//Start because we skip intro
	    scrptPlayer.StartGame();
	        
		StateMethod = Tutorial;
	}
	
	/// <summary>
	/// Left only by TutorialEnded through DelayedTutorialEnd.
	/// </summary>
	private void Tutorial()
	{
	}
	
	private void EnterIntro()
	{
		ReInitGameValues();
		state = AdditionnalCollection.eGameState.Intro;
		Time.timeScale = 1;
		scrptInGameMenu.ReInitHudValues();
		scrptInGameMenu.GameStarted();
		scrptInGameMenu.ShowButtonPause();
		scrptBlockPlacer = scrptVariableStore.scrptBlockPlacer;
		scrptBlockPlacer.ReInitBlockPlacer();
	    scrptPlayer.ReInitPlayer("Spawner");
	    scrptPlayer.PrepareMeshForIntro();
	    scrptVariableStore.scrptCamera.ReInitCamera();
	    fIntroTimer = fIntroDuration;
		StateMethod = Intro;
	}
	
	private void Intro()
	{
		fIntroTimer -= Time.deltaTime;
		
		// Play begins on the frame the timer reaches 0 or below.
		if (fIntroTimer <= 0)
		{
			scrptPlayer.StartGame();
			StateMethod = EnterPlay;
			
		}
		
	}
	
	private void EnterIdle()
	{
		StateMethod = Idle;
	}
	
	/// <summary>
	/// Waits for BoostSelected.
	/// </summary>
	private void Idle(){}
	
	private void EnterLooseAnimation()
	{
		state = AdditionnalCollection.eGameState.LooseAnimation;
		Time.timeScale = 1;
		StateMethod = LooseAnimation;
	}
	
	private void LooseAnimation(){}
	
	private void EnterEndGame()
	{
		state = AdditionnalCollection.eGameState.EndGame;
		StateMethod = EndGame;
		
		StartCoroutine(DelayedCleanBlockPlacer());
		
		// Passes the score last computed by UpdateHud; it is not recomputed here.
		scrptInGameMenu.ShowMenuEnd(iNbCoins, iTotalDistance, iScore, iNbNonos, iNbUsedBoost);
		scrptDataManager.DeleteAllBoost();
	}
	
	IEnumerator DelayedCleanBlockPlacer()
	{
		// WaitForSeconds counts scaled time, so a timeScale of 0 delays the cleanup.
		yield return new WaitForSeconds(2);
		scrptBlockPlacer.CleanBlockPlacer();
	}
	
	private void EndGame(){}
	
	private void EnterPlay ()
	{
		state = AdditionnalCollection.eGameState.Play;
		StateMethod = Play;
	}
	
	private void Play()
	{
		UpdateHud();
	}
	
	private void EnterPause()
	{
		state = AdditionnalCollection.eGameState.Pause;
		StateMethod = Pause;
	}
	
	private void Pause(){}
	
	#endregion
}
