/*
 * Builds the main menu. At start it instantiates every menu screen from its prefab, initialises
 * each with the shared GUI camera and root, and subscribes this class's handlers to their button
 * events. Handlers move between screens by hiding one with a tween and showing another.
 * scrptGUICurrentGUI records the screen to return to; the login, shop (Billz), registration and
 * confirmation overlays leave it unchanged, so their back and close paths can re-show it. A
 * coroutine waits one second before showing the first screen. Leaving for a level destroys the
 * screens, stores the level name in PlayerPrefs and loads the Loading scene.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class LANROREX_MainMenu : LANROREX_BaseMenu 
{
	public GUI_Home						scrptGUIHomePrefab;
	public GUI_LevelSelection			scrptGUILevelSelectionPrefab;
	public GUI_Billz					scrptGUIBillzPrefab;
	public GUI_Options					scrptGUIOptionsPrefab;
	public GUI_Home2					scrptGUIHome2Prefab;
	public GUI_Achievements				scrptGUIAchievementsPrefab;	
	public GUI_Login					scrptGUILoginPrefab;
	public GUI_Confirmation				scrptGUIConfirmationPrefab;
	public GUI_Loading					scrptGUILoadingPrefab;
	public GUI_HighScore				scrptGUIHighScorePrefab;
	public GUI_Waiter					scrptGUIWaiterPrefab;
	public GUI_Inscription				scrptGUIIncriptionPrefab;
	public GUI_Nonos					scrptGUINonosPrefab;
	public GUI_Cursor					scrptGUICursorPrefab;
	
	private GUI_Home					scrptGUIHome;
	private GUI_LevelSelection			scrptGUILevelSelection;
	private GUI_Billz					scrptGUIBillz;
	private GUI_Options					scrptGUIOptions;
	private GUI_Home2					scrptGUIHome2;
	private GUI_Achievements			scrptGUIAchievements;	
	private GUI_Login					scrptGUILogin;
	private GUI_Confirmation			scrptGUIConfirmation;
	private GUI_Loading					scrptGUILoading;
	private GUI_HighScore				scrptGUIHighScore;
	private GUI_Waiter					scrptGUIWaiter;
	private GUI_Inscription				scrptGUIIncription;
	private GUI_Nonos					scrptGUINonos;
	private GUI_Cursor					scrptGUICursor;

	/// <summary>
	/// Screen that back, close and sign-in handlers re-show. Full-screen handlers and the
	/// first-screen logic set it; overlays leave it alone. It stays null until DelayedShowMenu
	/// shows the first screen.
	/// </summary>
	private GUI_Base 					scrptGUICurrentGUI;
		
	private void Start()
	{
		LANROREX_StaticFunctions.ComputeScreenInitSize();
		InitMenu();
	}

    private void InitMenu()
	{
		//--------------------------
		CreateUICamera();
		
		CreateAtlases(scrptRoot);
		
		//Home Menu ------------------------
        scrptGUIHome            = scrptGUIHomePrefab.CreateGUI(scrptGUIHome)				as GUI_Home;
		// Each CreateGUI is handed the still-null field, and its result is cast with as, which
		// yields null rather than throwing if the type does not match.
		scrptGUILevelSelection	= scrptGUILevelSelectionPrefab.CreateGUI(scrptGUILevelSelection)		as GUI_LevelSelection;
		scrptGUIBillz			= scrptGUIBillzPrefab.CreateGUI(scrptGUIBillz)						as GUI_Billz;
		scrptGUIHome2			= scrptGUIHome2Prefab.CreateGUI(scrptGUIHome2)						as GUI_Home2;
		scrptGUIOptions			= scrptGUIOptionsPrefab.CreateGUI(scrptGUIOptions)					as GUI_Options;		
		scrptGUIAchievements	= scrptGUIAchievementsPrefab.CreateGUI(scrptGUIAchievements)		as GUI_Achievements;
		scrptGUILogin			= scrptGUILoginPrefab.CreateGUI(scrptGUILogin)						as GUI_Login;
		scrptGUIConfirmation	= scrptGUIConfirmationPrefab.CreateGUI(scrptGUIConfirmation)		as GUI_Confirmation;
		scrptGUIHighScore		= scrptGUIHighScorePrefab.CreateGUI(scrptGUIHighScore)				as GUI_HighScore;
		scrptGUIWaiter			= scrptGUIWaiterPrefab.CreateGUI(scrptGUIWaiter)					as GUI_Waiter;
		scrptGUIIncription		= scrptGUIIncriptionPrefab.CreateGUI(scrptGUIIncription)			as GUI_Inscription;
		scrptGUINonos			= scrptGUINonosPrefab.CreateGUI(scrptGUINonos)						as GUI_Nonos;
		
		// Reuses a loading screen already in the scene, found by its GUI_Loading tag, and only
		// creates and initialises one when none exists; a found one is not initialised again here.
		GameObject goGUILoading = GameObject.FindGameObjectWithTag("GUI_Loading");
		
		if(goGUILoading == null)
		{
			scrptGUILoading		= scrptGUILoadingPrefab.CreateGUI(scrptGUILoading)					as GUI_Loading;
			scrptGUILoading.InitGUI(camCameraGui, true, 1, scrptRoot);
		}	
		else
		{
			scrptGUILoading 	=  goGUILoading.GetComponent<GUI_Loading>();
		}
	
		// The cursor exists only in the GCluster build that is not standalone; otherwise the field
		// stays null, so DelayedShowMenu repeats this test and DestroyGuiBeforeSceneChange checks
		// for null.
		if(LANROREX_StaticFunctions.GetIsGClusterVersion() == true && LANROREX_StaticFunctions.GetIsStandAloneVersion() == false)
		{
			scrptGUICursor = scrptGUICursorPrefab.CreateGUI(scrptGUICursor) as GUI_Cursor;
			scrptGUICursor.InitGUI(camCameraGui, true, 1, scrptRoot);
		}

		// The waiter is initialised first, then handed to the screens that call SetGUIWaiter.
		scrptGUIWaiter.InitGUI(camCameraGui, true, 1, scrptRoot);
		
		//scrptGUIHome
        scrptGUIHome.InitGUI(camCameraGui, true, 1, scrptRoot);
        scrptGUIHome.evtBtnPlayCliked		+= OnBtnPlay;
		scrptGUIHome.evtBtnBillzCliked		+= OnBtnBillz;
		scrptGUIHome.evtBtnNextPageCliked	+= OnBtnNextPage;
		scrptGUIHome.evtBtnConnectCliked	+= OnBtnLogin;
		// Nonos can be opened from Home or from Home2; each opener has its own handler, so the
		// back button knows where to return.
		scrptGUIHome.evtBtnNonosClicked		+= OnBtnNonosHomeClicked;
		scrptGUIHome.SetGUIWaiter(scrptGUIWaiter);

		//scrptGUIHome2
		scrptGUIHome2.InitGUI(camCameraGui, true, 1, scrptRoot);
		scrptGUIHome2.evtBtnBackCliked			+= OnBtnBackFromHome2;
		scrptGUIHome2.evtBtnAchievementsCliked	+= OnBtnAchievements;
		scrptGUIHome2.evtBtnOptionsCliked		+= OnBtnOptions;
		scrptGUIHome2.evtBtnBillzCliked			+= OnBtnBillz;
		scrptGUIHome2.evtBtnHighScoreCliked		+= OnBtnHighScore;
		scrptGUIHome2.evtBtnConnectCliked		+= OnBtnLogin;
		scrptGUIHome2.evtBtnNonosClicked		+= OnBtnNonosClicked;
		
		//scrptGUINonos
		scrptGUINonos.InitGUI(camCameraGui, true, 1, scrptRoot);
		scrptGUINonos.evtBtnBackCliked		+= OnBtnBackFromNonos;
		scrptGUINonos.evtBtnBillzCliked		+= OnBtnBillz;
		scrptGUINonos.evtBtnConnectCliked	+= OnBtnLogin;
		
		//scrptGUILogin
		scrptGUILogin.InitGUI(camCameraGui, true, 1, scrptRoot);
		scrptGUILogin.evtBtnGoBackCliked	+= OnBtnBackFromLogin;
		scrptGUILogin.evtSignedIn			+= OnUserSignedIn;
		scrptGUILogin.evtBtnSkipCliked		+= OnUserSkipedAuthentification;
		scrptGUILogin.evtBtnRegisterCliked	+= OnBtnRegisterClicked;
		scrptGUILogin.SetGUIWaiter(scrptGUIWaiter);
		
		//scrptGUIAchievements
		scrptGUIAchievements.InitGUI(camCameraGui, true, 1, scrptRoot);
		scrptGUIAchievements.evtBtnBillzCliked	+= OnBtnBillz;
		scrptGUIAchievements.evtBtnBackCliked	+= OnBtnBackFromAchievements;
		scrptGUIAchievements.SetGUIWaiter(scrptGUIWaiter);
		scrptGUIAchievements.evtBtnConnectCliked+= OnBtnLogin;

		//scrptGUIOptions
		scrptGUIOptions.InitGUI(camCameraGui, true, 1, scrptRoot);
		scrptGUIOptions.evtBtnBackCliked		+= OnBtnBackFromOptions;
		scrptGUIOptions.evtBtnBillzCliked		+= OnBtnBillz;
		scrptGUIOptions.evtBtnConnectCliked		+= OnBtnLogin;
		scrptGUIOptions.SetGUIWaiter(scrptGUIWaiter);

		//scrptGUILevelSelection
		scrptGUILevelSelection.InitGUI(camCameraGui, true, 1, scrptRoot);
		scrptGUILevelSelection.evtBtnBackCliked		+= OnBtnBackFromLevelSelection;
		scrptGUILevelSelection.evtBtnLevelCliked	+= OnBtnLevelSelected;
		scrptGUILevelSelection.evtBtnBillzCliked	+= OnBtnBillz;
		
		//scrptGUIBillz
		scrptGUIBillz.InitGUI(camCameraGui, true, 1, scrptRoot);
		scrptGUIBillz.evtBtnGoBackFromBillzCliked	+= OnBtnBackFromBillz;
		scrptGUIBillz.SetGUIWaiter(scrptGUIWaiter);
	
		//scrptGUIConfirmation
		scrptGUIConfirmation.InitGUI(camCameraGui, true, 1, scrptRoot);
		scrptGUIConfirmation.evtBtnLeftCliked	+= OnBtnLeftConfirmationClicked;
		scrptGUIConfirmation.evtBtnRightCliked	+= OnBtnRightConfirmationClicked;
		
		//scrptGUIHighScore
		scrptGUIHighScore.InitGUI(camCameraGui, true, 1, scrptRoot);
		scrptGUIHighScore.evtBtnBillzCliked		+= OnBtnBillz;
		scrptGUIHighScore.evtBtnBackCliked		+= OnBtnBackFromHighScore;
		scrptGUIHighScore.SetGUIWaiter(scrptGUIWaiter);
		scrptGUIHighScore.evtBtnConnectCliked	+= OnBtnLogin;
		scrptGUIHighScore.evtConnexionError		+= OnConnexionError;
		
		//scrptGUIIncription
		scrptGUIIncription.InitGUI(camCameraGui, true, 1, scrptRoot);	
		scrptGUIIncription.evtBtnGoBackCliked	+= OnBtnBackFromRegisterClicked;
		scrptGUIIncription.evtOnRegisterSuccess	+= OnRegisterSuccess;
		scrptGUIIncription.SetGUIWaiter(scrptGUIWaiter);
		
		// The first screen is shown only after this coroutine's delay.
		StartCoroutine(DelayedShowMenu());
    }

	//---------------------------------------------------------
	private void OnNotEnoughMoney(object _sender)
	{
		scrptGUICurrentGUI.HideGUITweenToLeft();
		
		if(LANROREX_StaticFunctions.GetIsGClusterVersion() == true){
			scrptGUIConfirmation.ShowGUITween(scrptGUICurrentGUI, 1, string.Empty, "CONFIRMATION_OK", "CONFIRMATION_NOT_ENOUGH_BILLZ_GCLUSTER", AdditionnalCollection.eConfirmationType.NotEnoughBillzGCluster);
		}else{
			scrptGUIConfirmation.ShowGUITween(scrptGUICurrentGUI, 1, "CONFIRMATION_YES", "CONFIRMATION_NO", "CONFIRMATION_NOT_ENOUGH_BILLZ", AdditionnalCollection.eConfirmationType.NotEnoughBillz);
		}
	}
	
	//---------------------------------------------------------
	private void OnConnexionError(object _sender)
	{
		// The dialog is placed for a tween in and shown over the current screen, which is not
		// hidden; OnBtnRightConfirmationClicked closes it for the ComunicationError type.
		scrptGUIConfirmation.OffSetGUIForTweenIn();
		scrptGUIConfirmation.ShowGUITween(scrptGUICurrentGUI, 1, "CONFIRMATION_OK", string.Empty, "CONFIRMATION_SERVER_ERROR", AdditionnalCollection.eConfirmationType.ComunicationError);
	}
	
	
	//---------------------------------------------------------
	private void OnBtnBackFromRegisterClicked(object _sender)
	{		
		// Registration returns to login, which OnBtnRegisterClicked slid out to the right;
		// scrptGUICurrentGUI still holds the screen under login.
		scrptGUIIncription.HideGUITweenToLeft();
		scrptGUILogin.ShowGUITween(scrptGUICurrentGUI);
	}

	//---------------------------------------------------------
	private void OnRegisterSuccess(object _sender)
	{
		// A successful registration goes back to login as well, so the player signs in there.
		scrptGUIIncription.HideGUITweenToLeft();
		scrptGUILogin.ShowGUITween(scrptGUICurrentGUI);
	}
	
	//---------------------------------------------------------	
	private void OnUserSignedIn(object _sender)
	{
		scrptGUILogin.HideGUITweenToLeft();
		
		// Current is login only when login was the first screen, on the mobile start in
		// DelayedShowMenu, and then sign-in lands on Home. Otherwise OnBtnLogin opened login over
		// another screen and left current unchanged, so that screen is shown again.
		if(scrptGUICurrentGUI == scrptGUILogin)
		{
			scrptGUIHome.ShowGUITween(scrptGUILogin, 1);
			scrptGUICurrentGUI = scrptGUIHome;
		}
		else
		{
			scrptGUICurrentGUI.ShowGUITween(null, 1);	
		}
		
		// Refreshes achievements now that login data exist.
		InitMenuWithLoginDatas();
	}
	
	//---------------------------------------------------------	
	private void OnUserSkipedAuthentification(object _sender)
	{
		scrptGUILogin.HideGUITweenToLeft();
		
		if(scrptGUICurrentGUI == scrptGUILogin)
		{
			scrptGUIHome.ShowGUITween(scrptGUILogin, 1);
			scrptGUICurrentGUI = scrptGUIHome;
		}
		else
		{
			// Without a login, High Score and Achievements are not shown again; the player goes
			// back to Home2 instead.
			if(scrptGUICurrentGUI == scrptGUIHighScore || scrptGUICurrentGUI == scrptGUIAchievements)
			{
				scrptGUICurrentGUI = scrptGUIHome2;
			}
			
			
			scrptGUICurrentGUI.ShowGUITween(null, 1);	
		}
	}

	//---------------------------------------------------------	
	private void OnBtnBackFromLogin(object _sender)
	{
		scrptGUILogin.HideGUITweenToLeft();
		// Returns to the screen login was opened from.
		scrptGUICurrentGUI.ShowGUITween(null, 1);
	}
	
	//---------------------------------------------------------
	private void OnBtnRegisterClicked(object _sender)
	{
		scrptGUILogin.HideGUITweenToRight();
		// Registration enters from the left while login leaves to the right.
		scrptGUIIncription.OffSetGUIForTweenInLeft();
		scrptGUIIncription.ShowGUITween(scrptGUILogin);
	}
	
	//---------------------------------------------------------	
	private void OnBtnBillz(object _sender)
	{
		// Buying Billz needs a login. A logged-in player gets the shop over the current screen.
		// Otherwise a non-GCluster build asks the player to log in, and the GCluster build does
		// nothing.
		if(LANROREX_StaticFunctions.GetNetworkManager().GetIsLogged())
		{
			scrptGUICurrentGUI.HideGUITweenToLeft();
			// Current is not changed, so OnBtnBackFromBillz can show it again.
			scrptGUIBillz.ShowGUITween(scrptGUICurrentGUI, 1);
		}
		else
		{
			if(LANROREX_StaticFunctions.GetIsGClusterVersion() == false){
				scrptGUIConfirmation.ShowGUITween(scrptGUICurrentGUI, 1, "LOGIN_BTN_CONNECT", string.Empty, "CONFIRMATION_NEED_TO_LOGIN_TO_BUY_BILLZ", AdditionnalCollection.eConfirmationType.NeedToLoginToBuyBillz);
			}
			
		}
	}
	
	//---------------------------------------------------------
	private void OnBtnBackFromBillz(object _sender)
	{
		scrptGUIBillz.HideGUITweenToRight();
		scrptGUICurrentGUI.ShowGUITween(scrptGUIBillz);	
	}
	
	//---------------------------------------------------------	
	private void OnBtnPlay(object _sender)
	{
		scrptGUIHome.HideGUITweenToLeft();
		
		// With a single available level the selection screen is skipped: the loading screen is
		// shown and Level1 is loaded after one second.
		if(LANROREX_StaticFunctions.GetVariableStore().iNbAvailableLevel == 1)
		{
			scrptGUICurrentGUI.HideGUITweenToLeft();
			scrptGUILoading.ShowGUITween(null, 1);
			scrptGUILoading.StartLoading();
			StartCoroutine(DelayedLoadScene("Level1", 1.0f));
		}
		else
		{
	
			scrptGUILevelSelection.ShowGUITween(scrptGUIHome, 1);
			scrptGUICurrentGUI = scrptGUILevelSelection;
		}
	}
	
	//---------------------------------------------------------
	private void OnBtnNextPage(object _sender)
	{
		scrptGUIHome.HideGUITweenToLeft();
		scrptGUIHome2.ShowGUITween(scrptGUIHome, 1);	
		scrptGUICurrentGUI = scrptGUIHome2;
	}
	
	//---------------------------------------------------------
	private void OnBtnBackFromHome2(object _sender)
	{
		scrptGUIHome2.HideGUITweenToRight();
		scrptGUIHome.ShowGUITween(scrptGUIHome2, -1);	
		scrptGUICurrentGUI = scrptGUIHome;
	}
	
	//---------------------------------------------------------	
	private void OnBtnAchievements(object _sender)
	{
		scrptGUIHome2.HideGUITweenToLeft();
		scrptGUIAchievements.ShowGUITween(scrptGUIHome2, 1);	
		scrptGUICurrentGUI = scrptGUIAchievements;
	}
	
	
	//---------------------------------------------------------
	private void OnBtnLogin(object _sender)
	{
		scrptGUICurrentGUI.HideGUITweenToRight();
		scrptGUILogin.ShowGUITween(scrptGUICurrentGUI, -1);	
	}
	
	//---------------------------------------------------------
	private void OnBtnOptions(object _sender)
	{
		scrptGUIHome2.HideGUITweenToLeft();
		scrptGUIOptions.ShowGUITween(scrptGUIHome2);
		scrptGUICurrentGUI = scrptGUIOptions;
	}
	
	//---------------------------------------------------------
	private void OnBtnNonosClicked(object _sender)
	{
		scrptGUIHome2.HideGUITweenToLeft();
		scrptGUINonos.ShowGUITween(scrptGUIHome2);
		// Records the opener so OnBtnBackFromNonos can return to Home or Home2.
		scrptGUINonos.scrptMainPrevious = scrptGUIHome2;
		scrptGUICurrentGUI = scrptGUINonos;
	}
	
	//---------------------------------------------------------
	private void OnBtnNonosHomeClicked(object _sender)
	{
		scrptGUIHome.HideGUITweenToLeft();
		scrptGUINonos.ShowGUITween(scrptGUIHome);
		scrptGUINonos.scrptMainPrevious = scrptGUIHome;
		scrptGUICurrentGUI = scrptGUINonos;
	}
	
	
	//---------------------------------------------------------	
	private void OnBtnHighScore(object _sender)
	{
		scrptGUIHome2.HideGUITweenToLeft();
		scrptGUIHighScore.ShowGUITween(scrptGUIHome2);
		scrptGUICurrentGUI = scrptGUIHighScore;
	}
	
	//---------------------------------------------------------
	private void OnBtnBackFromNonos(object _sender)
	{
		scrptGUINonos.HideGUITweenToRight();
		// Returns to whichever screen opened Nonos and makes it current again.
		scrptGUINonos.scrptMainPrevious.ShowGUITween(scrptGUINonos, -1);
		scrptGUICurrentGUI = scrptGUINonos.scrptMainPrevious;
	}
	
	//---------------------------------------------------------	
	private void OnBtnBackFromOptions(object _sender)
	{
		scrptGUIOptions.HideGUITweenToRight();
		scrptGUIHome2.ShowGUITween(scrptGUIOptions, -1);	
		scrptGUICurrentGUI = scrptGUIHome2;
	}
	
	//---------------------------------------------------------
	private void OnBtnBackFromAchievements(object _sender)
	{
		scrptGUIAchievements.HideGUITweenToRight();
		scrptGUIHome2.ShowGUITween(scrptGUIAchievements, -1);	
		scrptGUICurrentGUI = scrptGUIHome2;
	}

	//---------------------------------------------------------
	private void OnBtnBackFromLevelSelection(object _sender)
	{
		scrptGUILevelSelection.HideGUITweenToRight();
		scrptGUIHome.ShowGUITween(scrptGUILevelSelection);	
		scrptGUICurrentGUI = scrptGUIHome;
	}
	
	//------------------------------------
	private void OnBtnLevelSelected(object _sender)
	{
		// The sender is not read; Level1 is loaded after one second without showing the loading
		// screen.
		StartCoroutine(DelayedLoadScene("Level1", 1.0f));
	}
	
	//---------------------------------------------------------
	private void OnBtnLeftConfirmationClicked(object _sender)
	{
		// The cast throws InvalidCastException for a sender that is not a GUI_Confirmation;
		// confirmation types not listed here do nothing.
		GUI_Confirmation scrptSender = (GUI_Confirmation)_sender;

		switch(scrptSender.confirmationType)
		{
			case AdditionnalCollection.eConfirmationType.NeedToLoginToBuyBillz:
				// OnBtnBillz showed this dialog without hiding the current screen, so closing the
				// dialog is enough.
				scrptGUIConfirmation.HideGUITweenToRight();
			break;
			
			case AdditionnalCollection.eConfirmationType.NotEnoughBillzGCluster:
				// The screen under the dialog is shown again before the dialog leaves.
				scrptGUICurrentGUI.ShowGUITween(scrptGUIConfirmation, -1);
				scrptGUIConfirmation.HideGUITweenToRight();
			break;
			
			case AdditionnalCollection.eConfirmationType.NotEnoughBillz:
				scrptGUICurrentGUI.ShowGUITween(scrptGUIConfirmation, -1);	
				scrptGUIConfirmation.HideGUITweenToRight();
			break;
		}
	}
	
	//---------------------------------------------------------
	private void OnBtnRightConfirmationClicked(object _sender)
	{
		GUI_Confirmation scrptSender = (GUI_Confirmation)_sender;
		switch(scrptSender.confirmationType)
		{
			case AdditionnalCollection.eConfirmationType.NeedToLoginToBuyBillz:
				scrptGUIConfirmation.HideGUITweenToRight();
				// Hides the screen under the dialog too, then shows login. Current stays set, so
				// OnUserSignedIn or OnBtnBackFromLogin can bring it back.
				scrptGUICurrentGUI.HideGUITweenToRight();
				scrptGUILogin.ShowGUITween(scrptGUICurrentGUI, -1);	
			break;

			case AdditionnalCollection.eConfirmationType.NotEnoughBillz:
				// When logged in, OnBtnBillz(null) checks the login again and opens the shop; when
				// not, login is shown instead.
				if(LANROREX_StaticFunctions.GetNetworkManager().GetIsLogged())
				{
					scrptGUIConfirmation.HideGUITweenToLeft();
					OnBtnBillz(null);
				}
				else
				{
					scrptGUIConfirmation.HideGUITweenToRight();
					scrptGUILogin.ShowGUITween(scrptGUICurrentGUI, -1);
				}
			break;

			case AdditionnalCollection.eConfirmationType.ComunicationError:
				scrptGUIConfirmation.HideGUITweenToRight();
			break;
		}
	}
	
	//---------------------------------------------------------
	private void OnBtnBackFromHighScore(object _sender)
	{
		scrptGUIHighScore.HideGUITweenToRight();
		scrptGUIHome2.ShowGUITween(scrptGUIHighScore);
		scrptGUICurrentGUI = scrptGUIHome2;
	}

	//---------------------------------------------------------	
	private IEnumerator DelayedShowMenu()
	{
		// WaitForSeconds counts scaled time, so this delay stalls while timeScale is 0.
		yield return new WaitForSeconds(1.0f);
			
		bool bForceMobile = false;
		// The web build outside GCluster signs in through the network manager, which is given this
		// GameObject and the name OnSignInResponse; in that build the menu is shown only from that
		// callback.
		if(LANROREX_StaticFunctions.GetIsWebVersion() && !LANROREX_StaticFunctions.GetIsGClusterVersion())
		{
			LANROREX_StaticFunctions.GetNetworkManager().WebVersionAltSignIn(gameObject, "OnSignInResponse");
		}
		else
		{
			// bForceMobile is false, so only a mobile device that is neither logged in nor in
			// offline mode starts on the login screen; yield break then skips showing Home.
			if( !LANROREX_StaticFunctions.GetNetworkManager().GetIsLogged() && !LANROREX_StaticFunctions.GetNetworkManager().GetOffLineMode())
			{
				if(bForceMobile || LANROREX_StaticFunctions.GetIsMobileDevice())
				{
					scrptGUILoading.HideGUITweenToLeft();
					scrptGUILogin.ShowGUITween(null, 1);	
	       			scrptGUICurrentGUI = scrptGUILogin;			
					yield break;
				}		
			}
		
			scrptGUILoading.HideGUITweenToLeft();
			
			if(LANROREX_StaticFunctions.GetNetworkManager().GetIsLogged())
			{
				InitMenuWithLoginDatas();
			}
			
			if(LANROREX_StaticFunctions.GetIsGClusterVersion() && !LANROREX_StaticFunctions.GetIsStandAloneVersion())
			{
				 scrptGUICursor.ShowGUI(null);	
			}
			
			// Home becomes both the first screen shown and the current one.
			scrptGUICurrentGUI = scrptGUIHome;
			scrptGUIHome.ShowGUITween(null);
		}
	}


    //---------------------------------------------------------
    public void OnSignInResponse(JsonData _data)
    {		
		// The JSON payload is not read; any response fills the achievements and shows Home.
		InitMenuWithLoginDatas();
	
		scrptGUICurrentGUI = scrptGUIHome;
		
		scrptGUILoading.HideGUITweenToLeft();
		scrptGUIHome.ShowGUITween(null, 1);	
    }
	
	//---------------------------------------------------------
	private void InitMenuWithLoginDatas()
	{
		// Runs after sign-in, and at start when the player is already logged in.
		scrptGUIAchievements.FillAchievement();
	}
	
	//---------------------------------------------------------	
	private IEnumerator DelayedLoadScene(string _sScene, float _fDelay)
	{ 
		yield return new WaitForSeconds(_fDelay);

		DestroyGuiBeforeSceneChange();
        // The level name is passed on through PlayerPrefs under the LevelToLoad key, and the
        // Loading scene is loaded instead of the level itself.
        PlayerPrefs.SetString("LevelToLoad", _sScene);
        Application.LoadLevel("Loading");
	}
	
	//---------------------------------------------------------
	private void DestroyGuiBeforeSceneChange()
	{
		// The loading screen is not destroyed here; InitMenu reuses any object tagged GUI_Loading
		// rather than creating another.
		Destroy(scrptGUIHome.gameObject);
		
		if(scrptGUICursor != null)
		{
			Destroy(scrptGUICursor.gameObject);
		}
		
		Destroy(scrptGUILevelSelection.gameObject);
		Destroy(scrptGUIBillz.gameObject);	
		Destroy(scrptGUIOptions.gameObject);
		Destroy(scrptGUIHome2.gameObject);	
		Destroy(scrptGUIAchievements.gameObject);	
		Destroy(scrptGUILogin.gameObject);	
		Destroy(scrptGUIConfirmation.gameObject);
		Destroy(scrptGUIWaiter.gameObject);
		Destroy(scrptGUIIncription.gameObject);
	}
}
