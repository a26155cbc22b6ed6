/*
 * Drives the in-game menus: it builds every GUI screen from its prefab, wires their button events
 * to handlers here, and moves between screens by hiding one and tweening in another.
 * scrptGUICurrentGUI tracks the screen in front, and most handlers use it as the screen to hide or
 * return to, so the order in which they reassign it matters. Other game code calls the public
 * methods (GameStarted, GameIsReady, the HUD setters, ShowMenuEnd) to push game events into the
 * menus. A small state machine, run by Update through StateMethod, covers the end-of-game phase.
 * Leaving for the main menu destroys the screens and loads the scene named Loading.
 */
using UnityEngine;
using LitJson;

public class LANROREX_InGameMenu : LANROREX_BaseMenu
{

    /// <summary>
    /// Prefab references set on the component; each is only used to create the live instance held
    /// in the matching private field below.
    /// </summary>
    public GUI_HUD scrptGUIHUDPrefab;
    public GUI_Pause scrptGUIPausePrefab;
    public GUI_Billz scrptGUIBillzPrefab;
    public GUI_Confirmation scrptGUIConfirmationPrefab;
    public GUI_Options scrptGUIOptionsPrefab;
    public GUI_Results scrptGUIResultsPrefab;
    public GUI_End scrptGUIEndPrefab;
    public GUI_BoostSelection scrptGUIBoostSelectionPrefab;
    public GUI_Loading scrptGUILoadingPrefab;
    public GUI_HighScore scrptGUIHighScorePrefab;
    public GUI_Waiter scrptGUIWaiterPrefab;
    public GUI_Login scrptGUILoginPrefab;
    public GUI_Inscription scrptGUIIncriptionPrefab;
    public GUI_Tutorial scrptGUITutorialPrefab;
    public GUI_Nonos scrptGUINonosPrefab;
    public GUI_Cursor scrptGUICursorPrefab;

    /// <summary>
    /// Live screen instances created in InitMenu; handlers and DestroyGuiBeforeSceneChange work
    /// only on these, never on the prefabs.
    /// </summary>
    private GUI_HUD scrptGUIHUD;
    private GUI_Pause scrptGUIPause;
    private GUI_Billz scrptGUIBillz;
    private GUI_Confirmation scrptGUIConfirmation;
    private GUI_Options scrptGUIOptions;
    private GUI_Results scrptGUIResults;
    private GUI_End scrptGUIEnd;
    private GUI_BoostSelection scrptGUIBoostSelection;
    private GUI_Loading scrptGUILoading;
    private GUI_HighScore scrptGUIHighScore;
    private GUI_Waiter scrptGUIWaiter;
    private GUI_Login scrptGUILogin;
    private GUI_Inscription scrptGUIIncription;
    private GUI_Tutorial scrptGUITutorial;
    private GUI_Nonos scrptGUINonos;
    private GUI_Cursor scrptGUICursor;

    private LANROREX_GameManager scrptGameManager;
    /// <summary>
    /// Screen currently in front; handlers hide it, return to it or read its scrptPreviousGUI, so
    /// it must be updated whenever a new main screen takes over.
    /// </summary>
    private GUI_Base scrptGUICurrentGUI;

    /// <summary>
    /// Per-frame state routine; swapping StateMethod changes what Update runs without any flags.
    /// </summary>
    private delegate void FState();
    private FState StateMethod;

    private TWEAK_Ambiance scrptSoundAmbiance;
    private TWEAK_Ambiance scrptSoundMusic;
    private LANROREX_Sound scrptLanrorexSound;

    /// <summary>
    /// Sum of the deltas returned by UpdateRealTimeDelta since EnterResults, checked by Results
    /// against 5.
    /// </summary>
    float fTimerShowResults;

    // Use this for initialization
    void Start()
    {
        // InitMenu runs before StateMethod is first set, and Unity runs Start before the first
        // Update, so StateMethod is Idle by the time Update calls it.
        InitMenu();
        StateMethod = Idle;
    }

    // Update is called once per frame
    void Update()
    {
        StateMethod();
    }

    void InitMenu()
    {
        // Shared sound objects and the game manager all come from the one variable store, read
        // once here and cached for every handler.
        scrptSoundAmbiance = LANROREX_StaticFunctions.GetVariableStore().scrptAmbiance;
        scrptSoundMusic = LANROREX_StaticFunctions.GetVariableStore().scrptMusic;
        scrptLanrorexSound = LANROREX_StaticFunctions.GetVariableStore().scrptSound;
        scrptGameManager = LANROREX_StaticFunctions.GetVariableStore().scrptGameManager;

        CreateUICamera();
        CreateAtlases(scrptRoot);

        // Each CreateGUI call receives the still-empty instance field and its result is cast back
        // to the concrete screen type.
        scrptGUIHUD = scrptGUIHUDPrefab.CreateGUI(scrptGUIHUD) as GUI_HUD;
        scrptGUIPause = scrptGUIPausePrefab.CreateGUI(scrptGUIPause) as GUI_Pause;
        scrptGUIBillz = scrptGUIBillzPrefab.CreateGUI(scrptGUIBillz) as GUI_Billz;
        scrptGUIConfirmation = scrptGUIConfirmationPrefab.CreateGUI(scrptGUIConfirmation) as GUI_Confirmation;
        scrptGUIOptions = scrptGUIOptionsPrefab.CreateGUI(scrptGUIOptions) as GUI_Options;
        scrptGUIResults = scrptGUIResultsPrefab.CreateGUI(scrptGUIResults) as GUI_Results;
        scrptGUIEnd = scrptGUIEndPrefab.CreateGUI(scrptGUIEnd) as GUI_End;
        scrptGUILogin = scrptGUILoginPrefab.CreateGUI(scrptGUILogin) as GUI_Login;
        scrptGUIBoostSelection = scrptGUIBoostSelectionPrefab.CreateGUI(scrptGUIBoostSelection) as GUI_BoostSelection;
        scrptGUIWaiter = scrptGUIWaiterPrefab.CreateGUI(scrptGUIWaiter) as GUI_Waiter;
        scrptGUIHighScore = scrptGUIHighScorePrefab.CreateGUI(scrptGUIHighScore) as GUI_HighScore;
        scrptGUIIncription = scrptGUIIncriptionPrefab.CreateGUI(scrptGUIIncription) as GUI_Inscription;
        scrptGUITutorial = scrptGUITutorialPrefab.CreateGUI(scrptGUITutorial) as GUI_Tutorial;
        scrptGUINonos = scrptGUINonosPrefab.CreateGUI(scrptGUINonos) as GUI_Nonos;

        // A loading screen already tagged GUI_Loading is reused as is; only a newly created one is
        // initialized here, so an existing one is never initialized twice.
        GameObject goLoading = GameObject.FindGameObjectWithTag("GUI_Loading");
        if( goLoading == null )
        {
            scrptGUILoading = scrptGUILoadingPrefab.CreateGUI(scrptGUILoading) as GUI_Loading;
            scrptGUILoading.InitGUI(camCameraGui, true, 1, scrptRoot);
        }
        else
        {
            scrptGUILoading = goLoading.GetComponent<GUI_Loading>();
        }

        // The cursor exists only for the GCluster build when it is not standalone, so
        // scrptGUICursor stays null otherwise and later uses repeat this test or check for null.
        if ( LANROREX_StaticFunctions.GetIsGClusterVersion() && !LANROREX_StaticFunctions.GetIsStandAloneVersion() )
        {
            scrptGUICursor = scrptGUICursorPrefab.CreateGUI(scrptGUICursor) as GUI_Cursor;
            scrptGUICursor.InitGUI(camCameraGui, true, 1, scrptRoot);
        }

        // The waiter is initialized before any screen receives it through SetGUIWaiter.
        scrptGUIWaiter.InitGUI(camCameraGui, true, 1, scrptRoot);

        scrptGUIOptions.InitGUI(camCameraGui, true, 1, scrptRoot);
        // Several screens share the Billz, Login and connection-error handlers, which act on
        // scrptGUICurrentGUI rather than on the sender, so they work no matter which screen raised
        // the event.
        scrptGUIOptions.evtBtnBackCliked += OnBtnBackFromOptions;
        scrptGUIOptions.evtBtnBillzCliked += OnBtnBillz;
        scrptGUIOptions.evtBtnConnectCliked += OnBtnLogin;

        scrptGUIBoostSelection.InitGUI(camCameraGui, true, 1, scrptRoot);
        scrptGUIBoostSelection.evtBtnPlayCliked += OnBtnPlayGame;
        scrptGUIBoostSelection.evtBtnBillzCliked += OnBtnBillz;
        scrptGUIBoostSelection.evtBtnNotEnoughtMoney += OnNotEnoughMoney;
        scrptGUIBoostSelection.SetGUIWaiter(scrptGUIWaiter);
        scrptGUIBoostSelection.evtBtnConnectCliked += OnBtnLogin;
        scrptGUIBoostSelection.evtConnexionError += OnConnexionError;

        scrptGUINonos.InitGUI(camCameraGui, true, 1, scrptRoot);
        scrptGUINonos.evtBtnBackCliked += OnBtnBackFromNonos;
        scrptGUINonos.evtBtnBillzCliked += OnBtnBillz;
        scrptGUINonos.evtBtnConnectCliked += OnBtnLogin;

        scrptGUIHUD.InitGUI(camCameraGui, true, 1, scrptRoot);
        scrptGUIHUD.evtBtnPauseCliked += OnBtnPauseClicked;

        scrptGUIPause.InitGUI(camCameraGui, true, 1, scrptRoot);
        scrptGUIPause.evtBtnResumeCliked += OnBtnResumeClicked;
        scrptGUIPause.evtBtnBillzCliked += OnBtnBillz;
        scrptGUIPause.evtBtnOptionsCliked += OnBtnOptionsClicked;
        scrptGUIPause.evtBtnRestartCliked += OnBtnRestartClicked;
        scrptGUIPause.evtBtnGoBackToMenuCliked += OnBtnBackToMenuClicked;
        scrptGUIPause.evtBtnConnectCliked += OnBtnLogin;

        scrptGUIBillz.InitGUI(camCameraGui, true, 1, scrptRoot);
        scrptGUIBillz.evtBtnGoBackFromBillzCliked += OnBtnBackFromBillz;
        scrptGUIBillz.SetGUIWaiter(scrptGUIWaiter);

        scrptGUIConfirmation.InitGUI(camCameraGui, true, 1, scrptRoot);
        scrptGUIConfirmation.evtBtnLeftCliked += OnBtnLeftConfirmationClicked;
        scrptGUIConfirmation.evtBtnRightCliked += OnBtnRightConfirmationClicked;
        scrptGUIConfirmation.SetGUIWaiter(scrptGUIWaiter);

        scrptGUIResults.InitGUI(camCameraGui, true, 1, scrptRoot);

        scrptGUIEnd.InitGUI(camCameraGui, true, 1, scrptRoot);
        scrptGUIEnd.evtBtnBillzCliked += OnBtnBillz;
        scrptGUIEnd.evtBtnRestartCliked += OnBtnRestartFromEndClicked;
        scrptGUIEnd.evtBtnGoBackToMenuCliked += OnBtnBackToMenuClicked;
        scrptGUIEnd.evtBtnOptionsCliked += OnBtnOptionsClicked;
        scrptGUIEnd.evtBtnHighScoreCliked += OnBtnHighScore;
        scrptGUIEnd.SetGUIWaiter( scrptGUIWaiter );
        scrptGUIEnd.evtBtnConnectCliked += OnBtnLogin;
        scrptGUIEnd.evtConnexionError += OnConnexionErrorWithRetry;
        scrptGUIEnd.evtBtnNonosClicked += OnBtnNonosClicked;

        scrptGUILogin.InitGUI(camCameraGui, true, 1, scrptRoot);
        scrptGUILogin.evtBtnGoBackCliked += OnBtnBackFromLogin;
        scrptGUILogin.evtSignedIn += OnUserSignedIn;
        scrptGUILogin.evtBtnSkipCliked += OnUserSkipedAuthentification;
        scrptGUILogin.evtBtnRegisterCliked += OnBtnRegisterClicked;
        scrptGUILogin.SetGUIWaiter(scrptGUIWaiter);

        scrptGUIHighScore.InitGUI(camCameraGui, true, 1, scrptRoot);
        scrptGUIHighScore.evtBtnBillzCliked += OnBtnBillz;
        scrptGUIHighScore.evtBtnBackCliked += OnBtnBackFromHighScore;
        scrptGUIHighScore.evtBtnConnectCliked += OnBtnLogin;
        scrptGUIHighScore.SetGUIWaiter(scrptGUIWaiter);
        scrptGUIHighScore.evtConnexionError += OnConnexionError;

        scrptGUIIncription.InitGUI(camCameraGui, true, 1, scrptRoot);
        scrptGUIIncription.evtBtnGoBackCliked += OnBtnBackFromRegisterClicked;
        scrptGUIIncription.evtOnRegisterSuccess += OnRegisterSuccess;
        scrptGUIIncription.SetGUIWaiter( scrptGUIWaiter );

        scrptGUITutorial.InitGUI(camCameraGui, true, 1, scrptRoot);

        // Zeroes coins, distance and score only after the HUD has been initialized above.
        ReInitHudValues();
    }

    /// <summary>
    /// Starts a fade lasting the given duration, with 0 as the second argument, before loading.
    /// </summary>
    public void PreLoading( float _fDuration )
    {
        FadeToBlack(_fDuration, 0f);
    }

    public void GameStarted()
    {
        FadeToBlack(0.5f, 1f, 1f);
        // Only hides the boost screen if it is still active, since a game can start without it on
        // screen; TutorialStarted hides it without this check.
        if(scrptGUIBoostSelection.gameObject.active)
        {
            scrptGUIBoostSelection.HideGUITweenToLeft(0.5f);
        }
        scrptGUIHUD.ShowGUITween(null, 1, 2f);
        // Turns the music filter off for play; pause, end and the boost screen turn it back on.
        scrptSoundMusic.ActiveFilter(false);
        scrptGUIHUD.CreateBoostIcons();
    }

    public void TutorialStarted()
    {
        FadeToBlack(0.5f, 1f, 1f);
        scrptGUIBoostSelection.HideGUITweenToLeft(0.5f);
        scrptGUITutorial.OffSetGUIForTweenIn();
        scrptGUITutorial.ShowGUITween();
    }

    public void TutorialEnded()
    {
        FadeToBlack(0.5f, 1f, 1f);
    }

    public void ReInitHudValues()
    {
        scrptGUIHUD.SetCoins( 0 );
        scrptGUIHUD.SetDistance( 0 );
        scrptGUIHUD.SetScore( 0 );
    }

    public void GameIsReady()
    {
        scrptGUIBoostSelection.OffSetGUIForTweenInLeft();
        scrptGUITutorial.HideGUITweenToLeft();
        scrptSoundMusic.ActiveFilter(true);
        // Invoke uses scaled time and finds the method by name, so renaming ShowGuiAfterPreloading
        // or keeping Time.timeScale at 0 would stop the boost screen from appearing.
        Invoke("ShowGuiAfterPreloading", 1f);
    }

    void ShowGuiAfterPreloading()
    {
        scrptGUILoading.HideGUITweenToLeft();
        // The boost selection becomes the reference screen before it is shown, so events it raises
        // (login, not enough money) return to it.
        scrptGUICurrentGUI = scrptGUIBoostSelection;
        scrptGUIBoostSelection.ShowGUITween(null, 1);
        scrptSoundMusic.PlayMusic(0);
        scrptSoundMusic.ActiveFilter(true);

        if (LANROREX_StaticFunctions.GetIsGClusterVersion() && !LANROREX_StaticFunctions.GetIsStandAloneVersion())
        {
            scrptGUICursor.ShowGUI();
        }
    }

    void OnNotEnoughMoney(object _sender)
    {
        scrptGUIConfirmation.OffSetGUIForTweenIn();
        if ( LANROREX_StaticFunctions.GetIsGClusterVersion() )
        {
            // GCluster builds get a plain OK message, while others get a buy-more button;
            // OnBtnRightConfirmationClicked routes the NotEnoughBillz type to Billz or Login and
            // has no case for the GCluster type.
            scrptGUIConfirmation.ShowGUITween(scrptGUICurrentGUI, 1, "CONFIRMATION_OK", string.Empty, "CONFIRMATION_NOT_ENOUGH_BILLZ_GCLUSTER", AdditionnalCollection.eConfirmationType.NotEnoughBillzGCluster );
        }
        else
        {
            scrptGUIConfirmation.ShowGUITween(scrptGUICurrentGUI, 1, "CONFIRMATION_BUY_MORE_BILLZ", string.Empty, "CONFIRMATION_NOT_ENOUGH_BILLZ", AdditionnalCollection.eConfirmationType.NotEnoughBillz );
        }
    }

    void OnBtnLogin(object _sender)
    {
        // scrptGUICurrentGUI is left unchanged, so closing, skipping or finishing login brings
        // this same screen back.
        scrptGUICurrentGUI.HideGUITweenToRight();
        scrptGUILogin.ShowGUITween(scrptGUICurrentGUI, -1);
    }

    void OnConnexionErrorWithRetry(object _sender)
    {
        scrptGUIConfirmation.OffSetGUIForTweenIn();
        // The retry type makes the right button resend the last end-game data to the server; see
        // OnBtnRightConfirmationClicked.
        scrptGUIConfirmation.ShowGUITween(scrptGUICurrentGUI, 1, "CONFIRMATION_RETRY", string.Empty, "CONFIRMATION_SERVER_ERROR", AdditionnalCollection.eConfirmationType.ComunicationErrorWithRetry);
    }

    void OnConnexionError(object _sender)
    {
        scrptGUIConfirmation.OffSetGUIForTweenIn();
        scrptGUIConfirmation.ShowGUITween(scrptGUICurrentGUI, 1, "CONFIRMATION_OK", string.Empty, "CONFIRMATION_SERVER_ERROR", AdditionnalCollection.eConfirmationType.ComunicationError );
    }

    void InitMenuWithLoginDatas()
    {
    }

    void OnBtnPlayGame(object _sender)
    {
        // Starting play after boost choice is left to the game manager, which is expected to call
        // back GameStarted.
        scrptGameManager.BoostSelected();
    }

    public GUI_Tutorial GetGuiTutorial()
    {
        return scrptGUITutorial;
    }

    void OnBtnPauseClicked(object _sender)
    {
        // Sounds are paused and Time.timeScale set to 0 to freeze the game; OnBtnResumeClicked
        // undoes each step in the same order, and the go-back-to-menu confirmation resets
        // timeScale to 1.
        scrptLanrorexSound.PauseAllSound();
        scrptSoundMusic.ActiveFilter(true);
        scrptGameManager.SetPause(true);
        Time.timeScale = 0;
        scrptGUIHUD.HideGUI();
        scrptGUIPause.ShowGUI(scrptGUIHUD);
        scrptGUICurrentGUI = scrptGUIPause;
    }

    void OnBtnBackFromRegisterClicked(object _sender)
    {
        scrptGUIIncription.HideGUITweenToLeft();
        // Register screen returns to login whether the user backed out or registered successfully.
        scrptGUILogin.ShowGUITween(scrptGUICurrentGUI);
    }

    void OnRegisterSuccess(object _sender)
    {
        scrptGUIIncription.HideGUITweenToLeft();
        scrptGUILogin.ShowGUITween(scrptGUICurrentGUI);
    }

    void OnUserSignedIn(object _sender)
    {
        scrptGUILogin.HideGUITweenToLeft();
        // Reshows the screen login was opened from, with that screen's own scrptPreviousGUI passed
        // again so its back path still works.
        scrptGUICurrentGUI.ShowGUITween(scrptGUICurrentGUI.scrptPreviousGUI, 1);
        InitMenuWithLoginDatas();
    }

    void OnUserSkipedAuthentification(object _sender)
    {
        scrptGUILogin.HideGUITweenToLeft();
        // From the high score screen, skipping login goes back to the end screen instead, since
        // the high score view was the one asking for login.
        if (scrptGUICurrentGUI == scrptGUIHighScore)
        {
            scrptGUICurrentGUI = scrptGUIEnd;
        }
        scrptGUICurrentGUI.ShowGUITween(scrptGUICurrentGUI.scrptPreviousGUI, 1);
    }

    void OnBtnBackFromLogin(object _sender)
    {
        scrptGUILogin.HideGUITweenToLeft();
        scrptGUICurrentGUI.ShowGUITween(scrptGUICurrentGUI.scrptPreviousGUI, 1);
    }

    void OnBtnRegisterClicked(object _sender)
    {
        scrptGUILogin.HideGUITweenToRight();
        scrptGUIIncription.OffSetGUIForTweenInLeft();
        scrptGUIIncription.ShowGUITween(scrptGUILogin);
    }

    void OnBtnResumeClicked(object _sender)
    {
        scrptLanrorexSound.UnpauseAllSound();
        scrptSoundMusic.ActiveFilter(false);
        scrptGameManager.SetPause(false);
        Time.timeScale = 1;
        scrptGUIPause.HideGUI();
        scrptGUIHUD.ShowGUI(scrptGUIPause);
    }

    void OnBtnRestartClicked(object _sender)
    {
        scrptGUIConfirmation.OffSetGUIForTweenIn();
        // This overload has no direction argument; the right button clears the game and reopens
        // boost selection.
        scrptGUIConfirmation.ShowGUITween(scrptGUICurrentGUI, "CONFIRMATION_YES", string.Empty, "CONFIRMATION_RESTART_GAME", AdditionnalCollection.eConfirmationType.RestartConfirmation );
    }

    void OnBtnOptionsClicked(object _sender)
    {
        // The current screen is passed to Options before scrptGUICurrentGUI switches to Options,
        // which is what OnBtnBackFromOptions reads through scrptPreviousGUI to return.
        scrptGUICurrentGUI.HideGUITweenToLeft();
        scrptGUIOptions.ShowGUITween(scrptGUICurrentGUI);
        scrptGUICurrentGUI = scrptGUIOptions;
    }

    void OnBtnBackToMenuClicked(object _sender)
    {
        scrptGUIConfirmation.OffSetGUIForTweenIn();
        scrptGUIConfirmation.ShowGUITween(scrptGUICurrentGUI, "CONFIRMATION_YES", string.Empty, "CONFIRMATION_GO_BACK_TO_MENU", AdditionnalCollection.eConfirmationType.GoBackToMenuConfirmation );

    }

    void OnBtnBackFromOptions(object _sender)
    {
        scrptGUIOptions.HideGUITweenToRight();
        scrptGUIOptions.scrptPreviousGUI.ShowGUITween(scrptGUIOptions);
        scrptGUICurrentGUI = scrptGUIOptions.scrptPreviousGUI;
    }

    void OnBtnBillz(object _sender)
    {
        // Logged-in players open the Billz screen; others outside GCluster get a prompt to log in,
        // and GCluster players who are not logged in get nothing. scrptGUICurrentGUI is not
        // changed, so leaving Billz reshows it.
        if (LANROREX_StaticFunctions.GetNetworkManager().GetIsLogged())
        {
            scrptGUICurrentGUI.HideGUITweenToLeft();
            scrptGUIBillz.ShowGUITween(scrptGUICurrentGUI, 1);
        }
        else 
        {
            if ( !LANROREX_StaticFunctions.GetIsGClusterVersion() )
            {
                scrptGUIConfirmation.OffSetGUIForTweenIn();
                scrptGUIConfirmation.ShowGUITween(
                    scrptGUICurrentGUI,
                    1,
                    "LOGIN_BTN_CONNECT",
                    string.Empty,
                    "CONFIRMATION_NEED_TO_LOGIN_TO_BUY_BILLZ_IN_GAME",
                    AdditionnalCollection.eConfirmationType.NeedToLoginToBuyBillz);
            }
        }
    }

    void OnBtnBackFromBillz(object _sender)
    {
        scrptGUIBillz.HideGUITweenToRight();
        scrptGUICurrentGUI.ShowGUITween(scrptGUICurrentGUI.scrptPreviousGUI, -1);
    }

    void OnBtnLeftConfirmationClicked(object _sender)
    {
        // The sender is cast to GUI_Confirmation; the left button only dismisses the dialog, and
        // types not listed here, such as ComunicationError, do nothing.
        GUI_Confirmation scrptSender = (GUI_Confirmation)_sender;

        switch ( scrptSender.confirmationType )
        {
            case AdditionnalCollection.eConfirmationType.ComunicationErrorWithRetry:
                // Clears the waiting state set by a retry before closing the dialog.
                scrptGUIConfirmation.ConfirmationWait( false );
                scrptGUIConfirmation.HideGUITweenToRight();
                break;

            case AdditionnalCollection.eConfirmationType.RestartConfirmation:
                scrptGUIConfirmation.HideGUITweenToRight();
                break;

            case AdditionnalCollection.eConfirmationType.GoBackToMenuConfirmation:
                scrptGUIConfirmation.HideGUITweenToRight();
                break;

            case AdditionnalCollection.eConfirmationType.NeedToLoginToBuyBillz:
                scrptGUIConfirmation.HideGUITweenToRight();
                break;

            case AdditionnalCollection.eConfirmationType.NotEnoughBillzGCluster:
                scrptGUIConfirmation.HideGUITweenToRight();
                break;

            case AdditionnalCollection.eConfirmationType.NotEnoughBillz:
                scrptGUIConfirmation.HideGUITweenToRight();
                break;
        }
    }

    void OnBtnRightConfirmationClicked(object _sender)
    {
        GUI_Confirmation scrptSender = (GUI_Confirmation)_sender;

        switch ( scrptSender.confirmationType )
        {
            case AdditionnalCollection.eConfirmationType.RestartConfirmation:
                // Restart: the game manager clears the run, the dialog closes at once, and boost
                // selection becomes the current screen with the state machine back at Idle, as in
                // OnBtnRestartFromEndClicked.
                scrptGameManager.ClearForRestart();
                scrptGUIConfirmation.HideGUI();
                scrptGUICurrentGUI.HideGUITweenToRight();
                scrptGUIBoostSelection.ShowGUITween(null, -1);
                scrptGUICurrentGUI = scrptGUIBoostSelection;
                StateMethod = Idle;
                break;

            case AdditionnalCollection.eConfirmationType.GoBackToMenuConfirmation:
                // timeScale goes back to 1 first because the pause set it to 0 and the 0.7 second
                // Invoke below waits on scaled time; without it the main menu would never load.
                Time.timeScale = 1;
                scrptGameManager.StopPlayer();
                scrptGUIConfirmation.HideGUI();
                scrptGUICurrentGUI.HideGUITweenToLeft();
                scrptGUILoading.OffSetGUIForTweenIn();
                scrptGUILoading.ShowGUITween();
                scrptGUILoading.StartLoading();
                Invoke( "DelayedLoadMainMenu", 0.7f );
                break;

            case AdditionnalCollection.eConfirmationType.NeedToLoginToBuyBillz:
                scrptGUIConfirmation.HideGUITweenToRight();
                scrptGUICurrentGUI.HideGUITweenToRight();
                scrptGUILogin.OffSetGUIForTweenInLeft();
                scrptGUILogin.ShowGUITween(scrptGUICurrentGUI, -1);
                break;

            case AdditionnalCollection.eConfirmationType.NotEnoughBillz:
                // Login is checked again: a logged-in player goes to Billz through OnBtnBillz
                // (which checks once more), and anyone else is sent to Login with the current
                // screen kept as the return point.
                if ( LANROREX_StaticFunctions.GetNetworkManager().GetIsLogged() )
                {
                    scrptGUIConfirmation.HideGUITweenToLeft();
                    OnBtnBillz( null );
                }
                else
                {
                    scrptGUIConfirmation.HideGUITweenToRight();
                    scrptGUICurrentGUI.HideGUITweenToRight();
                    scrptGUILogin.OffSetGUIForTweenInLeft();
                    scrptGUILogin.ShowGUITween(scrptGUICurrentGUI, -1);
                }
                break;

            case AdditionnalCollection.eConfirmationType.ComunicationErrorWithRetry:
                // Puts the dialog in waiting mode, then asks the data manager to resend the stored
                // end-game values; the reply comes back by name to OnEndDataFromServerReceived on
                // this object.
                scrptGUIConfirmation.ConfirmationWait( true );
                scrptGUIConfirmation.HideGUITweenToRight();
                LANROREX_StaticFunctions.GetDataManager().EndGameDatasFromLastValues( gameObject, "OnEndDataFromServerReceived" );
                break;

            case AdditionnalCollection.eConfirmationType.ComunicationError:
                scrptGUIConfirmation.HideGUITweenToRight();
                break;
        }
    }

    void DelayedLoadMainMenu()
    {
        // Named in the Invoke above; keep the string and method name in step.
        LoadScene("MainMenu");
    }

    void OnBtnHighScore(object _sender)
    {
        scrptGUIEnd.HideGUITweenToLeft();
        scrptGUIHighScore.ShowGUITween(scrptGUIEnd);
        scrptGUICurrentGUI = scrptGUIHighScore;
    }

    void OnBtnNonosClicked(object _sender)
    {
        scrptGUIEnd.HideGUITweenToLeft();
        scrptGUINonos.ShowGUITween(scrptGUIEnd);
        // Nonos keeps its own return screen in scrptMainPrevious, set to the end screen, and
        // OnBtnBackFromNonos uses it to return.
        scrptGUINonos.scrptMainPrevious = scrptGUIEnd;
        scrptGUICurrentGUI = scrptGUINonos;
    }

    void OnBtnBackFromNonos(object _sender)
    {
        scrptGUINonos.HideGUITweenToRight();
        scrptGUINonos.scrptMainPrevious.ShowGUITween(scrptGUINonos, -1);
        scrptGUICurrentGUI = scrptGUINonos.scrptMainPrevious;
    }

    void OnBtnRestartFromEndClicked(object _sender)
    {
        // Restarting from the end screen needs no confirmation; it clears the game, resets the
        // state to Idle and shows boost selection again.
        scrptGameManager.ClearForRestart();
        StateMethod = Idle;
        scrptGUIEnd.HideGUITweenToRight();
        scrptGUICurrentGUI = scrptGUIBoostSelection;
        scrptGUIBoostSelection.ShowGUITween(null, -1);
    }

    void OnBtnBackFromHighScore(object _sender)
    {
        scrptGUIHighScore.HideGUITweenToRight();
        scrptGUIEnd.ShowGUITween(scrptGUIHighScore);
        scrptGUICurrentGUI = scrptGUIEnd;
    }

    public void SetScore( int _iScore )
    {
        scrptGUIHUD.SetScore( _iScore );
    }

    public void SetTotalDistance( int _iDistance )
    {
        scrptGUIHUD.SetDistance( _iDistance );
    }

    public void SetCoinsAmount( int _iAmount )
    {
        scrptGUIHUD.SetCoins( _iAmount );
    }
    #region Partie de fin
    /// <summary>
    /// Affiche les résultats de la partie
    /// </summary>
    public void ShowMenuEnd( int _iCoins, int _iDistance, int _iScore, int _iNonos, int _iNbUsedBoost )
    {
        scrptLanrorexSound.StopAllSound();
        scrptSoundMusic.ActiveFilter(true);
        scrptGUIEnd.OffSetGUIForTweenIn();
        scrptGUICurrentGUI = scrptGUIEnd;
        scrptGUIHUD.HideGUITweenToLeft();
        scrptGUIEnd.ShowGUITween(scrptGUIResults);
        scrptGUIEnd.SetValues( _iCoins, _iDistance, _iScore );

        // Logged in: results go to the server and the end screen waits for
        // OnEndDataFromServerReceived. Otherwise they are saved locally, without the boost count,
        // and ForceIsReady marks the screen ready since no server reply will come.
        if (LANROREX_StaticFunctions.GetNetworkManager().GetIsLogged())
        {
            LANROREX_StaticFunctions.GetDataManager().EndGameDatas( gameObject, "OnEndDataFromServerReceived", _iCoins, _iDistance, _iNonos, _iNbUsedBoost, _iScore );
        } 
        else
        {
            LANROREX_StaticFunctions.GetDataManager().EndGameDatasLocal( _iCoins, _iDistance, _iNonos, _iScore );
            scrptGUIEnd.ForceIsReady();
        }

        // EnterEnd moves on to End at the next frame, after which Update does nothing until a
        // restart sets Idle.
        StateMethod = EnterEnd;
    }

    /// <summary>
    /// Public callback named by string in the end-game data requests; it hands the server JSON
    /// straight to the end screen.
    /// </summary>
    public void OnEndDataFromServerReceived( JsonData _data )
    {
        scrptGUIEnd.DataReceivedFromServer( _data );
    }

    #endregion

    public void HideButtonPause()
    {
        scrptGUIHUD.HideButtonPause();
    }

    public void ShowButtonPause()
    {
        scrptGUIHUD.ShowButtonPause();
    }

    #region Base methods to manage the end of the game
    /// <summary>
    /// Only keeps the real-time delta updated; Results relies on the same routine.
    /// </summary>
    void Idle()
    {
        UpdateRealTimeDelta();
    }

    /// <summary>
    /// Swaps the HUD for the results screen, resets the timer and hands control to Results from the
    /// next frame.
    /// </summary>
    void EnterResults()
    {
        scrptGUIHUD.HideGUI();
        scrptGUIResults.OffSetGUIForTweenIn();
        scrptGUICurrentGUI = scrptGUIResults;
        scrptGUIResults.ShowGUITween();
        fTimerShowResults = 0f;
        StateMethod = Results;
    }

    void Results()
    {
        // With a steady delta of 0.02, the sum passes 5 on about the 251st frame, since 250 frames
        // give exactly 5 and the test is strictly greater.
        float fDt = UpdateRealTimeDelta();
        fTimerShowResults += fDt;
        if( fTimerShowResults > 5f )
        {
            StateMethod = EnterEnd;
        }
    }

    void EnterEnd()
    {
        StateMethod = End;
    }

    void End()
    {
    }
    #endregion

    void LoadScene( string _sScene )
    {
        // Screens are destroyed before the scene changes; the loading screen is not in that list,
        // so it still exists when the scene named Loading is requested.
        DestroyGuiBeforeSceneChange();
        // The target scene name is stored under LevelToLoad, then the Loading scene is loaded in
        // its place.
        PlayerPrefs.SetString("LevelToLoad", _sScene);
        Application.LoadLevel("Loading");
    }

    void DestroyGuiBeforeSceneChange()
    {
        Destroy(scrptGUIHUD.gameObject);
        Destroy(scrptGUIPause.gameObject);
        Destroy(scrptGUIBillz.gameObject);
        Destroy(scrptGUIConfirmation.gameObject);
        Destroy(scrptGUIOptions.gameObject);
        Destroy(scrptGUIEnd.gameObject);
        Destroy(scrptGUIResults.gameObject);

        // The cursor is created only in the GCluster, non-standalone build, so it can be null
        // here.
        if ( scrptGUICursor != null )
        {
            Destroy(scrptGUICursor.gameObject);
        }

        Destroy(scrptGUIWaiter.gameObject);
        Destroy(scrptGUIHighScore.gameObject);
        Destroy(scrptGUIBoostSelection.gameObject);
        Destroy(scrptGUIIncription.gameObject);
        Destroy(scrptGUILogin.gameObject);
        Destroy(scrptGUITutorial.gameObject);
        Destroy(scrptGUINonos.gameObject);
    }
}
