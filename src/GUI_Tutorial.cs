/*
 * Tutorial hint overlay: reaching a step shows a localized gesture text, PC or mobile, and starts
 * the sprite animation; leaving the step stops the animation and clears the text.
 */
using UnityEngine;
using AdditionnalCollection;
public class GUI_Tutorial : GUI_Base
{
	#region Members
	public UILabel lblText;

	public TWEAK_AnimatedTutorialSprite scrptAnimatedSprite;

	bool bMobile;
	#endregion

	void Start ()
	{
		// Read once in Start, so a step reached before Start runs uses false and shows the PC
		// texts.
		bMobile = LANROREX_StaticFunctions.GetIsMobileDevice ();
	}

	public void PlayerReachAStep (AI_TutorialStep _scrptTutorialStep)
	{
		if (!bMobile) {
			// A step other than the four listed keeps the previous text, but the animation still
			// starts.
			switch (_scrptTutorialStep.tutorialStep) {
				case eTutorialStep.SwitchSplineLeft:
					lblText.text = Language.Get ("TUTORIAL_PC_GESTURE_LEFT");
					break;
				case eTutorialStep.SwitchSplineRight:
					lblText.text = Language.Get ("TUTORIAL_PC_GESTURE_RIGHT");
					break;
				case eTutorialStep.Slide:
					lblText.text = Language.Get ("TUTORIAL_PC_GESTURE_DOWN");
					break;
				case eTutorialStep.Jump:
					lblText.text = Language.Get ("TUTORIAL_PC_GESTURE_UP");
					break;
			}
		} else {
			switch (_scrptTutorialStep.tutorialStep) {
				case eTutorialStep.SwitchSplineLeft:
					lblText.text = Language.Get ("TUTORIAL_MOBILE_GESTURE_LEFT");
					break;
				case eTutorialStep.SwitchSplineRight:
					lblText.text = Language.Get ("TUTORIAL_MOBILE_GESTURE_RIGHT");
					break;
				case eTutorialStep.Slide:
					lblText.text = Language.Get ("TUTORIAL_MOBILE_GESTURE_DOWN");
					break;
				case eTutorialStep.Jump:
					lblText.text = Language.Get ("TUTORIAL_MOBILE_GESTURE_UP");
					break;
			}
		}
		scrptAnimatedSprite.StartAnimation (_scrptTutorialStep);
	}

	public void PlayerExitAStep (AI_TutorialStep _scrptTutorialStep)
	{
		scrptAnimatedSprite.StopAnimation ();
		// The step argument is not read, so any exit clears the text.
		lblText.text = string.Empty;
	}
}
