/*
 * Shows a leaderboard chosen from a popup of score, distance or billz. A choice turns on the
 * waiting state and asks the data manager for scores, which answers by calling OnHighScoreReceived
 * by name. A successful reply replaces every row in the scrolling grid with the top list, a dotted
 * separator row and, when logged in, the entries around the player. The player's own row is
 * highlighted and its rank and value are kept for the share text. Failures reinitialise the
 * network on a security error and raise evtConnexionError.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class GUI_HighScore : GUI_Base {
	
	
	/*
		 * Delegate
		 */
	public event ButtonHandler				evtBtnBackCliked;
	public event ButtonHandler				evtBtnBillzCliked;
	public event ButtonHandler				evtBtnConnectCliked;
	public event ButtonHandler				evtConnexionError;

	/*
		 * Prefab
		 */
	
	public UIGrid						scrptGrid;
	public UIDraggablePanel				scrptDragablePanel;
	public GameObject					goHighScoreWindowPrefab;
	public Transform					trsfLine0;
	public Transform					trsfLine1;

	/*
		 * Pop up list
		 */
	public UIPopupList					scrptPopUp;

	private int							iCurLevel;
	private string						sCurSelection;
	private string						sCurRank;
	private string						sCurValue;
	private string						sCurType;
	private Dictionary<string, GUI_HighScoreWindow>	dHighScoreWindows;

	protected override void GuiShown()
	{
		base.GuiShown();
	}


	/// <summary>
	/// No direct caller in this class; it is reached by name through a message, which Unity can
	/// deliver to private methods.
	/// </summary>
	private void OnSelectionChange(string _sItem)
	{
		SwitchHighScore(_sItem);
	}

	private void SwitchHighScore(string _sItem)
	{
		Wait(true);
		
		sCurSelection = _sItem;
		FillHighScore(_sItem);
	}
	
	public void OnBtnShareCliked()
	{
		StopAllCoroutines();

		// Rank "1" picks one phrasing and every other rank picks the alternative; a null rank or
		// value concatenates as empty text.
		string sSituation = sCurRank == "1" ? "SHARE_SHARE_GAME_TEXT_HIGHSCORE_PART2" : "SHARE_SHARE_GAME_TEXT_HIGHSCORE_PART2b";
		LANROREX_StaticFunctions.GetShareManager().FacebookShare(Language.Get("SHARE_SHARE_GAME_TEXT_HIGHSCORE_PART1") + " " + sCurRank + Language.Get(sSituation) + " " + Language.Get("SHARE_SHARE_GAME_TEXT_HIGHSCORE_PART3") + " " + sCurValue + " " + sCurType);
	}

	protected override void TweenShownFinished()
	{
		// The first show fills the popup with three localized entries and selects the first,
		// leaving the load to the selection change; later shows reload the last selection
		// directly.
		if(scrptPopUp.items.Count == 0)
		{
			scrptPopUp.items.Add(Language.Get("HIGHSCORE_SCORE"));
			scrptPopUp.items.Add(Language.Get("HIGHSCORE_DISTANCE"));
			scrptPopUp.items.Add(Language.Get("HIGHSCORE_BILLZ"));
			scrptPopUp.selection = scrptPopUp.items[0];
		}
		else
		{
			SwitchHighScore(sCurSelection);
		}
	}

	/***************************
	 * 
	 * 		HIGH SCORES
	 * 
	 * ************************/
	
	public void FillHighScore(string _sSort)
	{
		// The reply comes later through OnHighScoreReceived, named here as a string, so renaming
		// that method breaks the callback.
		LANROREX_StaticFunctions.GetDataManager().GetHighScores(gameObject, "OnHighScoreReceived", _sSort);
	}
	
	private void OnHighScoreReceived(JsonData _dataHighScore)
	{
		// The wait ends before the status check, so success and failure both release the screen.
		Wait(false);

		if(_dataHighScore["status"].ToString() == "success")
		{
			// Byte channels divided by 255 give Unity's 0 to 1 range with alpha 1; the first two
			// colours alternate by row index and the third marks the player's row.
			Color bgRef1 = new Color(218 / 255f, 083 / 255f, 030 / 255f);
			Color bgRef2 = new Color(243 / 255f, 138 / 255f, 039 / 255f);
			Color bgRef3 = new Color(122 / 255f, 166 / 255f, 061 / 255f);
			
			ClearScrollView();
			
			Dictionary<string, AdditionnalCollection.HighScore> dHighScoresToSort = new Dictionary<string, AdditionnalCollection.HighScore>();
			
			AdditionnalCollection.HighScore highScore;

			string highScoreType = string.Empty;
			
			// A selection matching none of these cases leaves the unit empty.
			switch(sCurSelection)
			{
			case "score":
				highScoreType = Language.Get("HIGHSCORE_UNIT_SCORE");
				break;
			case "billz":
				highScoreType = Language.Get("HIGHSCORE_UNIT_BILLZ");
				break;
			case "distance":
				highScoreType = Language.Get("HIGHSCORE_UNIT_DISTANCE");
				break;
			}

			sCurType = highScoreType;
			// Cleared so a share after this reply never reuses the previous list's rank; a match
			// in the others list overwrites one from the top list.
			sCurRank = null;
			sCurValue = null;

			string sCurPsuedo = LANROREX_StaticFunctions.GetNetworkManager().GetUserPseudo();
			
			int iCurId = 0;
			
			for(int i = 0; i < _dataHighScore["data"]["highscore"].Count; i++)
			{
				JsonData hsData = _dataHighScore["data"]["highscore"][i];

				highScore = new AdditionnalCollection.HighScore();
				highScore.sId = i + string.Empty;
				highScore.sName = hsData["pseudo"].ToString();
				highScore.sScore = hsData["score"].ToString();
				highScore.sRank = hsData["rank"].ToString();
				highScore.sScoreType = highScoreType;
				
				if(highScore.sName == sCurPsuedo)
				{
					highScore.bgColor = bgRef3;
					sCurRank = highScore.sRank;
					sCurValue = highScore.sScore;
				}
				else if(i % 2 == 0)
				{
					highScore.bgColor = bgRef1;
				}
				else
				{
					highScore.bgColor = bgRef2;
				}

				dHighScoresToSort.Add(highScore.sId, highScore);
				iCurId++;
			}

			// Separator row after the top list, coloured by its own position so the alternation
			// continues, e.g. after 10 entries it gets id "10" and the first colour.
			highScore = new AdditionnalCollection.HighScore();
			highScore.sId = iCurId + string.Empty;
			highScore.sName = ".........................";
			highScore.sScore = "...........";
			highScore.sRank = "...........";
			highScore.sScoreType = string.Empty;

			if(iCurId % 2 == 0)
			{
				highScore.bgColor = bgRef1;
			}
			else
			{
				highScore.bgColor = bgRef2;
			}
			
			dHighScoresToSort.Add(highScore.sId, highScore);
			iCurId++;
			
			if(LANROREX_StaticFunctions.GetNetworkManager().GetIsLogged())
			{
				for(int i = 0; i < _dataHighScore["data"]["highscore_others"].Count; i++)
				{
					JsonData hsOtherData = _dataHighScore["data"]["highscore_others"][i];
					
					highScore = new AdditionnalCollection.HighScore();
					// Ids stay distinct although iCurId also grows in this loop: with iCurId at
					// 11, entries get "11", "13", "15".
					highScore.sId = (iCurId + i) + string.Empty;
					highScore.sName = hsOtherData["pseudo"].ToString();
					highScore.sScore = hsOtherData["score"].ToString();
					highScore.sRank = hsOtherData["rank"].ToString();
					highScore.sScoreType = highScoreType;

					if(highScore.sName == sCurPsuedo)
					{
						highScore.bgColor = bgRef3;
						sCurRank = highScore.sRank;
						sCurValue = highScore.sScore;
					}
					else if(i % 2 == 0)
					{
						highScore.bgColor = bgRef1;
					}
					else
					{
						highScore.bgColor = bgRef2;
					}
					
					dHighScoresToSort.Add(highScore.sId, highScore);
					iCurId++;
				}
			}

			// A new window map is built for this reply; ClearScrollView has already destroyed the
			// old rows.
			dHighScoreWindows = new Dictionary<string, GUI_HighScoreWindow>();
			
			foreach(KeyValuePair<string, AdditionnalCollection.HighScore> kvp in dHighScoresToSort)
			{
				CreateHighScore(kvp.Value);
			}

			scrptGrid.Reposition();
			// Both divider lines are stretched to the content height after repositioning so they
			// span every row.
			trsfLine0.localScale = new Vector3(1, scrptDragablePanel.bounds.size.y, 0);
			trsfLine1.localScale = new Vector3(1, scrptDragablePanel.bounds.size.y, 0);

		}
		else
		{
			if(_dataHighScore["error"]["type"].ToString() == "SecurityError")
			{
				LANROREX_StaticFunctions.GetNetworkManager().ReInitNetwork();
			}

			if(evtConnexionError != null)
			{
				evtConnexionError(this);
			}
		}
	}
	
	private void CreateHighScore(AdditionnalCollection.HighScore _scrptHighScore)
	{
		GameObject		goNewHighScore = Instantiate(goHighScoreWindowPrefab) as GameObject;
		GUI_HighScoreWindow scrptGUIHighScore = goNewHighScore.GetComponent<GUI_HighScoreWindow>();

		dHighScoreWindows.Add(_scrptHighScore.sId, scrptGUIHighScore);

		goNewHighScore.transform.parent = scrptGrid.transform;
		goNewHighScore.transform.localScale = Vector3.one;

		scrptGUIHighScore.Init(scrptDragablePanel, _scrptHighScore);
	}
	
	private void ClearScrollView()
	{
		// Lines collapse to zero height while the list is empty.
		trsfLine0.localScale = new Vector3(1, 0, 0);
		trsfLine1.localScale = new Vector3(1, 0, 0);

		if(dHighScoreWindows != null)
		{
			foreach(KeyValuePair<string,GUI_HighScoreWindow> kvp in dHighScoreWindows)
			{
				// Detaching first takes the row out of the grid at once, since Destroy only
				// removes the object at the end of the frame and the grid is repositioned in the
				// same call.
				kvp.Value.transform.parent = null;
				Destroy(kvp.Value.gameObject);
			}
			dHighScoreWindows.Clear();
		}
	}

	/*
	 * Button actions
	 */
	
	/*
	 * Delegate function when button back has clicked
	 */
	public void OnBtnBackClicked()
	{
		if(evtBtnBackCliked != null)
		{
			evtBtnBackCliked(this);
		}
	}

	/*
	 * Delegate function when button billz has clicked
	 */
	public void OnBtnBillzClicked()
	{
		if(evtBtnBillzCliked != null)
		{
			evtBtnBillzCliked(this);
		}
	}
	
	/*
	 * Delegate function when button Connect has clicked
	 */
	public void OnBtnConnectClicked()
	{
		if(evtBtnConnectCliked != null)
		{
			evtBtnConnectCliked(this);
		}
	}
}
