/*
 * Options screen that shows and toggles three preferences, tutorial, sound and music, kept as 0/1
 * integers in PlayerPrefs. Each show refreshes the three icons from the stored values. Each toggle
 * flips its value and refreshes its icon; sound and music also tell the sound script, and the
 * tutorial toggle raises an event. Back, billz and connect only raise events.
 */
using UnityEngine;
using AdditionnalCollection;

public class GUI_Options : GUI_Base
{
    public UISprite sprtTutorial;

    public UISprite sprtSound;

    public UISprite sprtMusics;

    #region init

    protected override void GuiShown ()
    {
        base.GuiShown ();
        UpdateTutorialButton ();
        UpdateSndButton ();
        UpdateMusicButton ();
    }

    #endregion

    #region  events

    public event ButtonHandler evtBtnBackCliked;
    public event ButtonHandler evtBtnBillzCliked;
    public event ButtonHandler evtBtnBtnTutorialCliked;
    public event ButtonHandler evtBtnConnectCliked;

    public void OnBtnConnectClicked ()
    {
        if (evtBtnConnectCliked != null) {
            evtBtnConnectCliked (this);
        }
    }

    #endregion

    #region buttons

    private bool bIsWaiting;

    void UpdateTutorialButton ()
    {
        // Read without a default, so a missing key counts as 0 and shows off; sound and music
        // default to 1 and show on.
        if (PlayerPrefs.GetInt ("bNeedTutorial") == 1) {
            sprtTutorial.spriteName = "picto_tuto_on";
        } else {
            sprtTutorial.spriteName = "picto_tuto_off";
        }
    }

    void UpdateSndButton ()
    {
        if (PlayerPrefs.GetInt ("CfgSound", 1) == 1) {
            sprtSound.spriteName = "picto_son_on";
        } else {
            sprtSound.spriteName = "picto_son_off";
        }
    }

    void UpdateMusicButton ()
    {
        if (PlayerPrefs.GetInt ("CfgMusic", 1) == 1) {
            sprtMusics.spriteName = "picto_musique_on";
        } else {
            sprtMusics.spriteName = "picto_musique_off";
        }
    }

    public void OnBtnTutorialClicked ()
    {
        // Flips the value: 1 becomes 0, and anything else, including a missing key, becomes 1.
        if (PlayerPrefs.GetInt ("bNeedTutorial") == 1) {
            PlayerPrefs.SetInt ("bNeedTutorial", 0);
        } else {
            PlayerPrefs.SetInt ("bNeedTutorial", 1);
        }
        UpdateTutorialButton ();

        // Raised after the preference is saved and the icon updated.
        if (evtBtnBtnTutorialCliked != null) {
            evtBtnBtnTutorialCliked (this);
        }
    }

    public void OnBtnSoundClicked ()
    {
        if (PlayerPrefs.GetInt ("CfgSound", 1) == 1) {
            PlayerPrefs.SetInt ("CfgSound", 0);
        } else {
            PlayerPrefs.SetInt ("CfgSound", 1);
        }
        // The sound script is told after the preference is written.
        LANROREX_StaticFunctions.GetVariableStore ().scrptSound.MuteSoundChanged ();
        UpdateSndButton ();
    }

    public void OnBtnMusicClicked ()
    {
        if (PlayerPrefs.GetInt ("CfgMusic", 1) == 1) {
            PlayerPrefs.SetInt ("CfgMusic", 0);
        } else {
            PlayerPrefs.SetInt ("CfgMusic", 1);
        }
        LANROREX_StaticFunctions.GetVariableStore ().scrptSound.MuteMusicChanged ();
        UpdateMusicButton ();
    }

    public void OnBtnBackClicked ()
    {
        if (evtBtnBackCliked != null) {
            evtBtnBackCliked (this);
        }
    }

    public void OnBtnBillzClicked ()
    {
        if (evtBtnBillzCliked != null) {
            evtBtnBillzCliked (this);
        }
    }
    #endregion

}
