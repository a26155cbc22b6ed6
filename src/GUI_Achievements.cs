/*
 * Builds one achievement line per entry of the data manager's achievement dictionary under a grid,
 * and forwards its three buttons as events that carry this screen. FillAchievement clears the
 * earlier lines first, so calling it again rebuilds the list rather than adding to it.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * List of the game's achievements (from the data manager, filled after sign-in), the awarded ones marked.
 */
public class GUI_Achievements : GUI_Base
{
	#region Events

	/// <summary>
	/// Each event is raised by its OnBtn method; with no listener the click is dropped.
	/// </summary>
	public event ButtonHandler evtBtnBillzCliked;
	public event ButtonHandler evtBtnBackCliked;
	public event ButtonHandler evtBtnConnectCliked;

	#endregion

	#region Tweaking

	public UIGrid scrptGrid;

	// A line of the list: carries a GUI_AchievementWindow
	public GameObject goAchievementWindowPrefab;

	#endregion

	#region Private members

	/// <summary>
	/// Lines made by CreateAchievement, kept so ClearAchievements can destroy them.
	/// </summary>
	private List<GUI_AchievementWindow> lAchievementWindows = new List<GUI_AchievementWindow>();

	#endregion

	#region Achievements

	public void FillAchievement()
	{
		ClearAchievements();

		Dictionary<string, AdditionnalCollection.Achievement> dAchievements = LANROREX_StaticFunctions.GetDataManager().GetAchievements();
		if (dAchievements == null)
		{
			return;
		}

		foreach (KeyValuePair<string, AdditionnalCollection.Achievement> kvp in dAchievements)
		{
			CreateAchievement(kvp.Value);
		}
		// Comes after the loop so the grid lays out every new child at once.
		scrptGrid.Reposition();
	}

	private void CreateAchievement(AdditionnalCollection.Achievement _achievement)
	{
		GameObject goNewAchievement = Instantiate(goAchievementWindowPrefab) as GameObject;
		goNewAchievement.transform.parent = scrptGrid.transform;
		// Setting parent keeps the world scale, so the local scale is reset to one.
		goNewAchievement.transform.localScale = Vector3.one;

		GUI_AchievementWindow scrptWindow = goNewAchievement.GetComponent<GUI_AchievementWindow>();
		scrptWindow.SetAchievement(_achievement);
		lAchievementWindows.Add(scrptWindow);
	}

	private void ClearAchievements()
	{
		foreach (GUI_AchievementWindow scrptWindow in lAchievementWindows)
		{
			if (scrptWindow != null)
			{
				// Unparented first because Destroy waits for the frame's end, and the grid would
				// still count the old line as a child until then.
				scrptWindow.transform.parent = null;
				Destroy(scrptWindow.gameObject);
			}
		}
		lAchievementWindows.Clear();
	}

	#endregion

	#region Button Click

	public void OnBtnBackClicked()
	{
		if (evtBtnBackCliked != null)
		{
			evtBtnBackCliked(this);
		}
	}

	public void OnBtnBillzClicked()
	{
		if (evtBtnBillzCliked != null)
		{
			evtBtnBillzCliked(this);
		}
	}

	public void OnBtnConnectClicked()
	{
		if (evtBtnConnectCliked != null)
		{
			evtBtnConnectCliked(this);
		}
	}

	#endregion
}
