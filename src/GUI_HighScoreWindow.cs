/*
 * Displays one leaderboard row: Init stores the entry, links the row to the scroll panel so
 * dragging it scrolls the list, then writes the background colour, name, score with unit and rank.
 */
using UnityEngine;

public class GUI_HighScoreWindow : MonoBehaviour {

	public UIDragPanelContents		scrptDragPanelContent;
	private AdditionnalCollection.HighScore	scrptHighScore;

	public UILabel					lblName;
	public UILabel					lblScore;
	public UILabel					lblRank;
	public UISprite					sprtBg;

	public void Init(UIDraggablePanel _scrptDraggablePanel, AdditionnalCollection.HighScore _scrptHighScore)
	{
		scrptHighScore = _scrptHighScore;
		scrptDragPanelContent.draggablePanel = _scrptDraggablePanel;
		UpdateHighScore();
	}

	public void UpdateHighScore()
	{
		sprtBg.color = scrptHighScore.bgColor;
		lblName.text = scrptHighScore.sName;
		lblScore.text = scrptHighScore.sScore + " " + scrptHighScore.sScoreType;
		lblRank.text = scrptHighScore.sRank;
	}
}
