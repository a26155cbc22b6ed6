/*
 * Drives the in-game overlay. Score, coin and distance labels are built from numbers and localized
 * units cached in InitTexts, the coin sprite switches while the BillzX2 boost is present, and one
 * clickable icon is created per bought boost. The pause button and the Pause input both raise
 * evtBtnPauseCliked for another object to handle, and HideButtonPause and ShowButtonPause toggle
 * that button together with the boost icon anchor.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUI_HUD : GUI_Base {

	/*
	 * Prefabs
	 */
	public GameObject		goBtnPause;
	public GameObject		goBtnIconeBoostPrefab;
	public GameObject		goAnchorIconBoost;

	/*
	 * Labels
	 */
	public UILabel			lblScore;
	public UILabel			lblCoins;
	public UILabel			lblDistance;
	public UILabel			lblScoreText;
	public UILabel			lblDistanceText;

	/*
	 * Sprites
	 */
	public UISprite			sprtBillz;
	
	public TWEAK_TweenPlayer	scrptTweenShakeCoins;
	private string			sScoreText;
	private string			sCoinsText;
	private string			sDistanceText;

	/*
	 * Boost icones
	 */
	private List<TWEAK_BoostIcone>		lBoostIcone;

	/*
	 * Delagates
	 */
	public event ButtonHandler				evtBtnPauseCliked;

	void Start()
	{
		// Unit texts are cached once here; the Set methods only concatenate them.
		InitTexts();
	}

	protected override void GuiShown()
	{
		base.GuiShown();
		scrptPanel.widgetsAreStatic = true;
		UpdateBillzIcone();
	}

	/*
	 * If the pause input is pressed while the game is running, signal the pause
	 */
	void Update()
	{
		// Checked every frame: while time scale is non-zero and the Pause axis stays above zero,
		// the event is raised again on each frame.
		if(Time.timeScale != 0 && Input.GetAxis("Pause") > 0)
		{
			OnBtnPauseClicked();
		}
	}

	/*
	 * Change the billz icone if boost are present
	 */
	public void UpdateBillzIcone()
	{
		// A null result from GetBoost means the boost is absent; any other result selects the
		// boosted sprite.
		bool			bBillzX2 = LANROREX_StaticFunctions.GetDataManager().GetBoost(AdditionnalCollection.eBoostType.BillzX2) == null ? false : true;

		if(bBillzX2)
		{
			sprtBillz.spriteName = "boost_billz";
		}
		else
		{
			sprtBillz.spriteName = "billz";
		}
	}

	/*
	 * Button functions
	 */

	/*
	 * Delegate function when button pause has clicked
	 */
	public void OnBtnPauseClicked()
	{
		if(evtBtnPauseCliked != null)
		{
			evtBtnPauseCliked(this);
		}
	}

	/*****************************
	 * Texts
	 * 
	 * ***************************/

	public void InitTexts()
	{
		lblScoreText.text = Language.Get("INGAME_SCORE");
		// Suffixes keep their leading space, so SetScore(150) gives "150", a space and the
		// localized points unit; coins use a prefix instead, 12 giving "X12".
		sScoreText = " " + Language.Get("RESULTS_PTS");
		sDistanceText = " " + Language.Get("RESULTS_DISTANCEUNIT");
		sCoinsText = "X";
	}

	public void SetScore(int _iScore)
	{
		lblScore.text = _iScore + sScoreText;
	}
	
	public void SetCoins(int _iCoins)
	{
		lblCoins.text = sCoinsText + _iCoins;
	}
	
	public void SetDistance(int _iDistance)
	{
		lblDistance.text = _iDistance + sDistanceText;
	}

	/*
	 * Unactived or actived pause button
	 */
	public void HideButtonPause()
	{
		NGUITools.SetActive(goBtnPause, false);
		NGUITools.SetActive(goAnchorIconBoost, false);
	}

	public void ShowButtonPause()
	{
		NGUITools.SetActive(goBtnPause, true);
		NGUITools.SetActive(goAnchorIconBoost, true);
	}

	/***********************
	 * 
	 * 		ICONE BOOST
	 * 
	 * **********************/
	public void CreateBoostIcons()
	{
		// Icons from an earlier call are destroyed first, so calling this again rebuilds the row
		// instead of stacking duplicates.
		if(lBoostIcone != null)
		{
			foreach(TWEAK_BoostIcone scrptBoostIcone in lBoostIcone)
			{
				if(scrptBoostIcone != null)
				{
					scrptBoostIcone.DestroyIcone();
				}
			}

			lBoostIcone.Clear();
		}

		List<AI_Boost>	lBoosts = LANROREX_StaticFunctions.GetDataManager().GetAllBoughtBoost();
		lBoostIcone = new List<TWEAK_BoostIcone>();

		GameObject		goNewIcon;
		TWEAK_BoostIcone scrptNewIcone;
		int iIndice = 0;
		foreach(AI_Boost boost in lBoosts)
		{
			
			goNewIcon = Instantiate(goBtnIconeBoostPrefab) as GameObject;
			scrptNewIcone = goNewIcon.GetComponent<TWEAK_BoostIcone>();
			scrptNewIcone.scrptBoost = boost;
			scrptNewIcone.Unused();

			lBoostIcone.Add(scrptNewIcone);

			// Icons run leftward from the anchor, 80 units apart: index 0 at x = -40, 1 at -120, 2
			// at -200.
			SetupButton(scrptNewIcone, (iIndice * -80) - 40);
			iIndice++;
		}
	}

	private void SetupButton(TWEAK_BoostIcone _scrptButton, float _fX)
	{
		// Parenting comes before localPosition so the offset is relative to the boost anchor; the
		// button message targets the icon itself so its clicks reach the icon's own handlers.
		_scrptButton.transform.parent = goAnchorIconBoost.transform;
		_scrptButton.transform.localPosition = new Vector3(_fX, 35, 0);

		UIButtonMessage scrptBtnMessage = _scrptButton.GetComponent<UIButtonMessage>();
		scrptBtnMessage.target = _scrptButton.gameObject;
		_scrptButton.Setup();
	}
	
}
