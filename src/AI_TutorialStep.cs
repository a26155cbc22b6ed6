/*
 * Trigger marker that reports itself to the tutorial whenever any collider enters or leaves it.
 * The tutorial is taken from the variable store in Start.
 */
using UnityEngine;

public class AI_TutorialStep : MonoBehaviour
{
    public AdditionnalCollection.eTutorialStep tutorialStep;

    LANROREX_Tutorial scrptTutorial;

    // Use this for initialization
    void Start() {
        scrptTutorial = LANROREX_StaticFunctions.GetVariableStore().scrptTutorial;
    }
	
	void OnTriggerEnter(Collider other)
    {
        scrptTutorial.PlayerReachAStep(this);
	}

    void OnTriggerExit(Collider other)
    {
        scrptTutorial.PlayerExitAStep(this);
    }
}
