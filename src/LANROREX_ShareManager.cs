/*
 * Posts a given text to the player's Facebook feed through the FacebookPC wrapper, whose login and
 * feed events are hooked up while the component is enabled. FacebookShare stores the text and
 * starts a login. A successful login opens the feed dialog with that text. A successful post
 * raises evtFacebookShare with "complete".
 */
using System.Security.Cryptography;
using UnityEngine;

using LitJson;
using AdditionnalCollection;

public class LANROREX_ShareManager : MonoBehaviour
{
    private string sShareText;

    #region ### EVENTS ###
    public event EventHandlerString evtFacebookShare;
    #endregion


    #region :::: FACEBOOK ::::
    void OnEnable()
    {
        // Subscribing in OnEnable and unsubscribing in OnDisable keeps a disabled or destroyed
        // component off the static events.
        FacebookPC.onLogin += OnFacebookPCLogin;
        FacebookPC.onFeedRequest += OnFacebookPCFeedRequest;
    }

    void OnDisable()
    {
        FacebookPC.onLogin -= OnFacebookPCLogin;
        FacebookPC.onFeedRequest -= OnFacebookPCFeedRequest;
    }



    public void FacebookShare(string _sShareText)
    {
        sShareText = _sShareText;
        // The share flow leaves full screen first, then asks for login permissions.
        if (Screen.fullScreen)
        {
            LANROREX_StaticFunctions.SwitchFullScreen();
        }
        FacebookPC.login("email,publish_actions,publish_stream");
    }

    #region FacebookPC
    public void OnFacebookPCLogin(bool result, JsonData reply)
    {
        if (result)
        {
            // sShareText is read here, so it holds the text of the latest FacebookShare call.
            FacebookPC.uiFeedRequest("http://www.game-site.example", "http://www.game-site.example/assets/header/header_logo.png", sShareText, string.Empty, string.Empty);
        }
    }



    public void OnFacebookPCFeedRequest(bool result, JsonData reply)
    {
        if (result && evtFacebookShare != null)
        {
            evtFacebookShare("complete");
        }
    }

    #endregion

    public void OnEventFacebookLoginFailed(string error)
    {
    }

    void OnEventFacebookLogin()
    {
    }

    void OnPostCompleted()
    {

    }

    void OnPostCompletedWithUrl(string url)
    {
    }

    void OnDialogFailed(string error)
    {
    }

    void OnDialogDidNotComplete()
    {

    }
    
    #endregion


}
