/***********************************************
  * LANROREX_Tutorial
  ***********************************************/

using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Drives the tutorial track. The runner is driven: at each step it stops until the step's
/// gesture is made (AI_Player lets only that gesture through and starts again on it), while
/// GUI_Tutorial shows the hint. The End step hands over to the game manager.
/// </summary>
public class LANROREX_Tutorial : MonoBehaviour
{
	#region :: VARIABLES ::
	#region :::: Public ::::
	/// <summary>
	/// The blocks of the tutorial track, in the scene.
	/// </summary>
	public AI_Block[]				tscrptBlocks;
	#endregion

	#region :::: Private ::::
	private AI_Player				scrptPlayer;
	private GUI_Tutorial			scrptGUITutorial;
	private LANROREX_GameManager	scrptGameManager;

	/// <summary>
	/// The step the runner stands in, and those already done: the runner and its spline follower
	/// both cross each step, so each step acts once.
	/// </summary>
	private AI_TutorialStep			scrptCurStep;
	private List<AI_TutorialStep>	lPassedSteps = new List<AI_TutorialStep>();
	#endregion
	#endregion

	#region ::: METHODS :::
	#region :::: Init ::::
	/// <summary>
	/// Readies the track and drives the runner; called before the runner starts on it.
	/// </summary>
	public void InitTutorial()
	{
		LANROREX_VariableStore scrptVariableStore = LANROREX_StaticFunctions.GetVariableStore();
		scrptPlayer = scrptVariableStore.scrptPlayer;
		scrptGameManager = scrptVariableStore.scrptGameManager;
		scrptGUITutorial = scrptVariableStore.scrptInGameMenu.GetGuiTutorial();

		foreach (AI_Block scrptBlock in tscrptBlocks)
		{
			scrptBlock.InitBlock();
		}

		// A tutorial restarted from the pause leaves no hint behind.
		if (scrptCurStep != null)
		{
			scrptGUITutorial.PlayerExitAStep(scrptCurStep);
		}
		scrptCurStep = null;
		lPassedSteps.Clear();

		scrptPlayer.SetDriven(true);
		scrptPlayer.SetAuthorizedGesture(AdditionnalCollection.eGesture.None);
	}
	#endregion

	#region :::: Steps ::::
	public void PlayerReachAStep(AI_TutorialStep _scrptStep)
	{
		if (_scrptStep == scrptCurStep || lPassedSteps.Contains(_scrptStep))
		{
			return;
		}
		scrptCurStep = _scrptStep;

		scrptGUITutorial.PlayerReachAStep(_scrptStep);

		if (_scrptStep.tutorialStep == AdditionnalCollection.eTutorialStep.End)
		{
			lPassedSteps.Add(_scrptStep);
			scrptGUITutorial.HideGUITweenToLeft();
			scrptGameManager.TutorialEnded();
		}
		else
		{
			scrptPlayer.SetAuthorizedGesture(GetStepGesture(_scrptStep.tutorialStep));
			scrptPlayer.PausePlayer(true);
		}
	}

	public void PlayerExitAStep(AI_TutorialStep _scrptStep)
	{
		if (_scrptStep != scrptCurStep)
		{
			return;
		}
		scrptCurStep = null;
		lPassedSteps.Add(_scrptStep);

		scrptGUITutorial.PlayerExitAStep(_scrptStep);
	}

	private AdditionnalCollection.eGesture GetStepGesture(AdditionnalCollection.eTutorialStep _eStep)
	{
		switch (_eStep)
		{
			case AdditionnalCollection.eTutorialStep.SwitchSplineLeft:
				return AdditionnalCollection.eGesture.Left;
			case AdditionnalCollection.eTutorialStep.SwitchSplineRight:
				return AdditionnalCollection.eGesture.Right;
			case AdditionnalCollection.eTutorialStep.Slide:
				return AdditionnalCollection.eGesture.Down;
			case AdditionnalCollection.eTutorialStep.Jump:
				return AdditionnalCollection.eGesture.Up;
		}
		return AdditionnalCollection.eGesture.None;
	}
	#endregion
	#endregion
}
