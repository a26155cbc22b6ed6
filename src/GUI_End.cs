/*
 * Shows the results at the end of a run. SetValues fills the score, distance and coin labels,
 * places the three result buttons at their tween start and turns on the waiting state. Either
 * DataReceivedFromServer or ForceIsReady then ends the wait, slides the buttons in and plays one
 * sound per button at staggered delays; only the server path fills the rank labels and records
 * achievements, and only ForceIsReady counts the score up. Queued achievements are shown one after
 * another, each finished window tween pulling the next. Button handlers just raise the matching
 * event for another object to act on.
 */
using UnityEngine;
using LitJson;

public class GUI_End : GUI_Base {

	/*
	 * Delegate
	 */
	public event ButtonHandler					evtBtnBillzCliked;
	public event ButtonHandler					evtBtnRestartCliked;
	public event ButtonHandler					evtBtnMarketCliked;
	public event ButtonHandler					evtBtnGoBackToMenuCliked;
	public event ButtonHandler					evtBtnOptionsCliked;
	public event ButtonHandler					evtBtnHighScoreCliked;
	public event ButtonHandler					evtBtnConnectCliked;
	public event ButtonHandler					evtConnexionError;
	public event ButtonHandler					evtBtnNonosClicked;

	public UILabel lblNonosAmount;
	/*
	 * Score animator
	 */
	public UITweener tweenScoreLbl;

	/*
	 * Texts
	 */
	public UILabel lblTotalScore;
	public UILabel lblCoins;
	public UILabel lblDistance;

	/*
	 * Button Calculations
	 */
	public TweenPosition 	tweenBtnScore;
	public TweenPosition 	tweenBtnDistance;
	public TweenPosition	tweenBtnCoins;
	public UIButtonSound	scrptBtnSoundScore;
	public UIButtonSound	scrptBtnSoundDistance;
	public UIButtonSound	scrptBtnSoundCoins;
	public Transform 		trsfScore;
	public Transform		trsfDistance;
	public Transform 		trsfCoins;
	public UILabel 			lblRankScore;
	public UILabel 			lblRankDistance;
	public UILabel 			lblRankCoins;
	private int				iCoins;
	private int				iDistance;
	private int				iScore;
	private bool			bAchievmentToDisplay;
	private bool			bDataReceived;

	/*
	 * Achivement window
	 */
	public GUI_AchievementWindow	scrptAchivementWindow;

	private LANROREX_DataManager scrptDataManager;

	private LANROREX_ShareManager scrptShare;

	/// <summary>
	/// Removing the handler before adding it keeps a single subscription however often the screen
	/// is shown, so one finished tween never triggers several ShowAchievements calls.
	/// </summary>
	protected override void GuiShown()
	{
		base.GuiShown();

		scrptDataManager = LANROREX_StaticFunctions.GetDataManager();

		scrptShare = LANROREX_StaticFunctions.GetShareManager();

		scrptAchivementWindow.evtTweenFinished -= OnAchiementShown;
		scrptAchivementWindow.evtTweenFinished += OnAchiementShown;
	}

	public void EndWait(bool _b)
	{
		Wait(_b);
	}
	
	/**
	 * Receive the score data from the server
	 */
	public void DataReceivedFromServer(JsonData _data)
	{
		// The reply must carry a "status" field; anything other than "success" is handled as a
		// failure and is then expected to carry error.type instead.
		if(_data["status"].ToString() == "success")
		{
			bDataReceived = true;

			Wait(false);

			lblNonosAmount.text = LANROREX_StaticFunctions.GetDataManager().GetNbNonos() + string.Empty;

			// Achievements are recorded before the tweens start; ParseAchievements queues the
			// first window with a two-second delay.
			ParseAchievements(_data["achievements"]);

			// Reset before enabling so each tween replays from the from position written in
			// SetValues instead of resuming where an earlier run stopped.
			tweenBtnCoins.Reset();
			tweenBtnDistance.Reset();
			tweenBtnScore.Reset();
			tweenBtnCoins.enabled = true;
			tweenBtnDistance.enabled = true;
			tweenBtnScore.enabled = true;

			Debug.Log(_data["data"]["pos_distance"].ToString());
			// Ranks are shown as the raw strings the server sends under data.pos_distance,
			// pos_score and pos_billz.
			lblRankDistance.text = _data["data"]["pos_distance"].ToString();
			lblRankScore.text = _data["data"]["pos_score"].ToString();
			lblRankCoins.text = _data["data"]["pos_billz"].ToString();

			// Sounds follow a quarter second apart: distance at 0.25 s, coins at 0.5 s, score at
			// 0.75 s.
			Invoke("PlaySoundDistance", 0.25f);
			Invoke("PlaySoundCoins", 0.5f);
			Invoke("PlaySoundScore", 0.75f);
		}
		else
		{
			bDataReceived = false;

			Wait(false);

			// On a security error the network is reinitialised before listeners are told, so
			// handlers of evtConnexionError run after the reinitialisation.
			if(_data["error"]["type"].ToString() == "SecurityError")
			{
				LANROREX_StaticFunctions.GetNetworkManager().ReInitNetwork();
			}

			if(evtConnexionError != null)
			{
				evtConnexionError(this);
			}
		}
	}

	private void PlaySoundDistance()
	{
		// SendMessage sends a press to the button object so its UIButtonSound can play;
		// DontRequireReceiver means no error if nothing handles OnPress.
		scrptBtnSoundDistance.gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
	}
	
	private void PlaySoundCoins()
	{
		scrptBtnSoundCoins.gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
	}
	
	private void PlaySoundScore()
	{
		scrptBtnSoundScore.gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
	}

	private void ParseAchievements(JsonData achievements)
	{
		// Each entry's _id goes to the data manager; an empty array unlocks nothing, but
		// ShowAchievements still runs for anything already pending.
		for(int i = 0; i < achievements.Count; i++)
		{
			JsonData data = achievements[i];

			scrptDataManager.AchievementUnlocked(data["_id"].ToString());
		}
		
		ShowAchievements(2);
	}
	
	/*
	 * Shows achivement
	 */
	private void ShowAchievements(float _fDelay)
	{
		// An empty id means nothing is pending; then every coroutine on this component is stopped
		// instead of showing a window.
		string sAchievementId = scrptDataManager.GetPendingAchievement();
		if(sAchievementId != string.Empty)
		{
			AdditionnalCollection.Achievement scrptAchievementToShow = scrptDataManager.ConsumeAchievement(sAchievementId);
			scrptAchivementWindow.ShowAnimatedAchivement(scrptAchievementToShow, _fDelay);
		}
		else
		{
			StopAllCoroutines();
		}
	}

	/// <summary>
	/// The window's finished tween lands here and asks again with no delay, so pending achievements
	/// appear in turn until the id comes back empty.
	/// </summary>
	private void OnAchiementShown()
	{
		ShowAchievements(0);
	}

	/// <summary>
	/// Ends the wait without a server reply: rank labels keep their previous text and the score
	/// label counts up through StartScoreIncrement.
	/// </summary>
	public void ForceIsReady()
	{
		Wait(false);

		bAchievmentToDisplay = false;

		lblNonosAmount.text = LANROREX_StaticFunctions.GetDataManager().GetNbNonos() + string.Empty;

		StartScoreIncrement();
		
		tweenBtnCoins.Reset();
		tweenBtnDistance.Reset();
		tweenBtnScore.Reset();
		tweenBtnCoins.enabled = true;
		tweenBtnDistance.enabled = true;
		tweenBtnScore.enabled = true;
		
		Invoke("PlaySoundDistance", 0.25f);
		Invoke("PlaySoundCoins", 0.5f);
		Invoke("PlaySoundScore", 0.75f);
	}

	/*
	 * Set coins and distances
	 */
	public void SetValues(int _iCoins, int _iDistance, int _iScore)
	{
		// The wait stays on until DataReceivedFromServer or ForceIsReady calls Wait(false).
		Wait(true);
		
		// "n0" adds group separators and no decimals for the current culture, e.g. 12345 gives
		// "12,345" under en-US.
		lblTotalScore.text = _iScore.ToString("n0") + " " + Language.Get("RESULTS_PTS");
		lblDistance.text = _iDistance.ToString("n0") + " " + Language.Get("RESULTS_DISTANCEUNIT");
		lblCoins.text = _iCoins.ToString("n0") + string.Empty;
		iCoins = _iCoins;
		iDistance = _iDistance;
		iScore = _iScore;

		lblNonosAmount.text = LANROREX_StaticFunctions.GetDataManager().GetNbNonos() + string.Empty;

		// Each button keeps its tween's start y but takes the inherited horizontal offset as x;
		// copying that back into from makes the slide-in begin here.
		trsfScore.localPosition = new Vector3(vGUIOffSetFOrTween.x, tweenBtnScore.from.y, 0);
		trsfDistance.localPosition = new Vector3(vGUIOffSetFOrTween.x, tweenBtnDistance.from.y, 0);
		trsfCoins.localPosition = new Vector3(vGUIOffSetFOrTween.x, tweenBtnCoins.from.y, 0);
		tweenBtnCoins.from = trsfCoins.localPosition;
		tweenBtnDistance.from = trsfDistance.localPosition;
		tweenBtnScore.from = trsfScore.localPosition;
	}

	public void DelayedHideGUI()
	{
		DeActivateAllButtons(false);
		// HideGUI is reached by name through Invoke one second after the buttons are deactivated.
		Invoke("HideGUI", 1);
	}
	
	/*
	 * Start animation of the score
	 */
	private void StartScoreIncrement()
	{
		// Counts up to iScore, with ScoreIncremented called for each step and ScoreIncrementEnded
		// at the end.
		GetComponent<TWEAK_NumberIncrement>().StartNumberIncrement(iScore, ScoreIncremented, 1f, 0.05f, ScoreIncrementEnded);
	}

	/*
	 * Stop the incrementation of the score
	 */
	private void ScoreIncrementEnded(bool _bEnd)
	{
		// Disabling the label tween stops the replays started on each step.
		tweenScoreLbl.enabled = false;
	}

	private void ScoreIncremented(string _sScore)
	{
		// Steps arrive as strings and are parsed back to int before formatting; a non-numeric
		// string would throw FormatException. Each step replays the label tween from its start.
		lblTotalScore.text = int.Parse(_sScore).ToString("n0") + " " + Language.Get("RESULTS_PTS");
		tweenScoreLbl.Reset();
		tweenScoreLbl.Play(true);
	}

	/*
	 * Button actions
	 */

	/*
	 * Delegate function when button restart has clicked
	 */
	public void OnBtnRestartClicked()
	{
		// Unsubscribing and stopping the achievement tween first means no further queued
		// achievement is chained in after the restart.
		scrptAchivementWindow.evtTweenFinished -= OnAchiementShown;

		scrptAchivementWindow.StopTween();

		if(evtBtnRestartCliked != null)
		{
			evtBtnRestartCliked(this);
		}
	}

	/*
	 * Delegate function when button nonos has clicked
	 */
	public void OnBtnNonosClicked()
	{
		if(evtBtnNonosClicked != null)
		{
			evtBtnNonosClicked(this);
		}
	}
	
	/*
	 * Delegate function when button share on facebook has clicked
	 */
	public void OnBtnShareCliked()
	{
		StopAllCoroutines();

		// The handler is added on each click and removed in OnShareResponse, so each request gets
		// one callback, after which pending achievements resume half a second later.
		scrptShare.evtFacebookShare += OnShareResponse;
		scrptShare.FacebookShare(Language.Get("SHARE_SHARE_GAME_TEXT_SCORE_PART1") + " " + iDistance.ToString("n0") + " " + Language.Get("SHARE_SHARE_GAME_TEXT_SCORE_PART2"));
	}

	private void OnShareResponse(string _sResponse)
	{
		scrptShare.evtFacebookShare -= OnShareResponse;

		ShowAchievements(0.5f);
	}
	
	/**
	 * Delegate function when button connect has clicked
	 */
	public void OnBtnConnectClicked()
	{
		if(evtBtnConnectCliked != null)
		{
			evtBtnConnectCliked(this);
		}
	}
	
	/*
	 * Delegate function when button Highscore has clicked
	 */
	public void OnBtnHighScoreClicked()
	{
		if(evtBtnHighScoreCliked != null)
		{
			evtBtnHighScoreCliked(this);
		}
	}
	
	/*
	 * Delegate function when button Market has clicked
	 */
	public void OnBtnMarketClicked()
	{
		if(evtBtnMarketCliked != null)
		{
			evtBtnMarketCliked(this);
		}
	}
	
	/*
	 * Delegate function when button options has clicked
	 */
	public void OnBtnOptionsClicked()
	{
		if(evtBtnOptionsCliked != null)
		{
			evtBtnOptionsCliked(this);
		}
	}
	
	/*
	 * Delegate function when button go back to menu has clicked
	 */
	public void OnBtnGoBackToMenuClicked()
	{
		if(evtBtnGoBackToMenuCliked != null)
		{
			evtBtnGoBackToMenuCliked(this);
		}
	}
	
	/*
	 * Delegate function when button billz market has clicked
	 */
	public void OnBtnBillzClicked()
	{
		if(evtBtnBillzCliked != null)
		{
			evtBtnBillzCliked(this);
		}
	}
}
