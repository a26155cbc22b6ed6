/*
 * Acts as a persistent front for the game's web service, which is reached through the static
 * WebServiceExchange component. Each public request method stores a caller GameObject and a method
 * name, then sends a named action with a JSON body. The matching response handler forwards the
 * reply to that caller through SendMessage. Sign-in is the only path that changes state here:
 * PlayerLoggedIn records login status, the pseudo and the profile switch, and it pushes
 * achievements, purchases and game data into the data manager. Several requests share one callback
 * slot, so the latest of them decides who gets the reply.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Webservice;


public class LANROREX_NetworkManager : MonoBehaviour
{
    #region |||||||| VARIABLES ||||||||
    #region :: Public ::
    /// <summary>
    /// Static so other scripts can reach the service; it is created by InitNetwork on this
    /// persistent object.
    /// </summary>
    public static WebServiceExchange scrptWebService;
    #endregion

    #region :: Private ::

    #region # CallBack #
    /// <summary>
    /// Each object/name pair is the SendMessage target for one kind of response. A null object
    /// means the reply is applied but not forwarded.
    /// </summary>
    private GameObject goObjectCallBackInitialise;
    private string sCallBackInitialise;

    private GameObject goObjectCallEndGameDatas;
    private string sCallBackEndGameDatas;

    /// <summary>
    /// Shared by BuyBoost, PayBackBoost and GetHighScores; a later call overwrites the target of an
    /// earlier one still waiting.
    /// </summary>
    private GameObject goObjectCallGeneric;
    private string sCallBackNameGeneric;

    private GameObject goObjectCallIAP;
    private string sCallBackNameIAP;

    private GameObject goObjectCallFacebookShare;
    private string sCallBackNameFacebookShare;

    private GameObject goObjectCallRegister;
    private string sCallBackNameRegister;

    private GameObject goObjectCallBillzUpdate;
    private string sCallBackNameBillzUpdate;

    private GameObject goObjectCallTestConnexion;
    private string sCallBackNameTestConnexion;
    #endregion

    #region # Strings #
    /// <summary>
    /// Port text that is put between the host and the path of the service address; it is empty
    /// outside the web players and set from jsSignIn inside them.
    /// </summary>
    string sPort;
    string sUserId;
    string sUserPseudo;
    string sSecurityKey;
    bool bIsLogged;
    bool bOffLineMode;

    /// <summary>
    /// Compared on each successful login to tell whether a different user has signed in.
    /// </summary>
    string sPrevLoggedName;
    string sCurLoggedName;

    bool bNewProfil;

    private string sTmpIdentifier;

    //Server Datas
    private LitJson.JsonData dataHighScore;

    #endregion

    #endregion

    #endregion

    #region GETTERS ####
    public bool GetOffLineMode()
    {
        return bOffLineMode;
    }

    public bool GetIsNewProfil()
    {
        return bNewProfil;
    }
    public bool GetIsLogged()
    {
        return bIsLogged;
    }
    public string GetUserPseudo()
    {
        return sUserPseudo;
    }
    #endregion

    #region |||||||| METHODS ||||||||

    #region :: General ::
    /// <summary>
    /// DontDestroyOnLoad keeps the connection and login state across scene changes. The GCluster
    /// check runs after InitNetwork, so that build still gets a service component but starts
    /// offline and not logged in.
    /// </summary>
    public void Awake()
    {
        DontDestroyOnLoad(gameObject);
        InitNetwork();

        //If GCluster version no signIn
        //We are in offline mode
        if (LANROREX_StaticFunctions.GetIsGClusterVersion())
        {
            bOffLineMode = true;
            bIsLogged = false;
        }
    }

    /// <summary>
    /// Clearing sPrevLoggedName makes the next successful login count as a new profile. Local data
    /// is then loaded in place of server data.
    /// </summary>
    public void SkipAuthentification()
    {
        sPrevLoggedName = string.Empty;
        bNewProfil = true;
        bOffLineMode = true;
        bIsLogged = false;

        LANROREX_StaticFunctions.GetDataManager().UpdateDataFromLocal();
    }

    #endregion

    #region ## WEBSERVICE ##

    #region :::: Init ::::
    /// <summary>
    /// Initialisation of webservice
    /// </summary>
    public void InitNetwork()
    {
        // Adds a new WebServiceExchange component on each call, so this is meant to run once, from
        // Awake.
        scrptWebService = gameObject.AddComponent<WebServiceExchange>();

        // && binds tighter than ||, so this reads as (not a Windows or OSX web player) or
        // standalone. In a non-standalone web player the service is left uninitialised until
        // jsSignIn supplies a port.
        if (Application.platform != RuntimePlatform.WindowsWebPlayer && 
            Application.platform != RuntimePlatform.OSXWebPlayer || 
            LANROREX_StaticFunctions.GetIsStandAloneVersion())
        {
            sPort = string.Empty;

            scrptWebService.init("http://game-server.example" + sPort + "/webservice", "YOUR_WEBSERVICE_KEY");
        }
    }

    /// <summary>
    /// Rebuilds the service address from the last stored sPort.
    /// </summary>
    public void ReInitNetwork()
    {
        scrptWebService.init("http://game-server.example" + sPort + "/webservice", "YOUR_WEBSERVICE_KEY");
    }

    /// <summary>
    /// Builds a JSON object from alternating property names and string values
    /// </summary>
    private static string BuildJson(params string[] _tKeysAndValues)
    {
        JsonData jsonBody = new JsonData();
        for (int i = 0; i + 1 < _tKeysAndValues.Length; i += 2)
        {
            jsonBody[_tKeysAndValues[i]] = _tKeysAndValues[i + 1] ?? string.Empty;
        }
        return jsonBody.ToJson();
    }
    #endregion

    #region :::: Log of users ::::
    /// <summary>
    /// Only stores the sign-in callback and tells the hosting page through ExternalCall; the login
    /// itself starts in jsSignIn.
    /// </summary>
    public void WebVersionAltSignIn(GameObject _objCallback, string _sCallbackName)
    {
        goObjectCallBackInitialise = _objCallback;
        sCallBackInitialise = _sCallbackName;

        Application.ExternalCall("UnityFinishLoading", string.Empty);
    }
    /// <summary>
    /// Expects a JSON string with "p" (port) and "i" (identifier). The service is re-initialised
    /// with that port before altSignIn, and the port is kept for ReInitNetwork. sCurLoggedName is
    /// not set here.
    /// </summary>
    public void jsSignIn(string param)
    {
        LitJson.JsonData data = LitJson.JsonMapper.ToObject(param);

        scrptWebService.init("http://game-server.example" + data["p"].ToString() + "/webservice", "YOUR_WEBSERVICE_KEY");

        sPort = data["p"].ToString();

        scrptWebService.altSignIn(data["i"].ToString(), this, "PlayerLoggedIn");
    }
    public void jsSignIn(string _sId, string _sPort)
    {
        scrptWebService.init("http://game-server.example" + _sPort + "/webservice", "YOUR_WEBSERVICE_KEY");

        sPort = _sPort;

        scrptWebService.altSignIn(_sId, this, "PlayerLoggedIn");
    }
    /// <summary>
    /// The reply's data.billz sets the data manager's amount before the caller is told.
    /// </summary>
    public void UpdateBillzAmount(GameObject _objCallback, string _sCallbackName)
    {
        goObjectCallBillzUpdate = _objCallback;
        sCallBackNameBillzUpdate = _sCallbackName;

        scrptWebService.sendRequestCustom("GetBillzAction",
                                          BuildJson("username", sCurLoggedName),
                                          this, "OnBillzUpdatedResponse", 20f);
    }

    public void OnBillzUpdatedResponse(LitJson.JsonData data)
    {
        int iBillz = 0;
        // If the value is not an integer, TryParse leaves iBillz at 0, and 0 is stored.
        int.TryParse(data["data"]["billz"].ToString(), out iBillz);

        LANROREX_StaticFunctions.GetDataManager().SetBillz(iBillz);

        if (goObjectCallBillzUpdate != null)
        {
            goObjectCallBillzUpdate.SendMessage(sCallBackNameBillzUpdate, data, SendMessageOptions.DontRequireReceiver);
        }
    }

    //Standard signIn
    public void SignIn(string _sLogin, string _sPassword, GameObject _objCallback, string _sCallbackName)
    {
        sCurLoggedName = _sLogin;
        goObjectCallBackInitialise = _objCallback;
        sUserPseudo = sCurLoggedName;
        sCallBackInitialise = _sCallbackName;

        scrptWebService.signIn(_sLogin, _sPassword, this, "PlayerLoggedIn");
    }
    /// <summary>
    /// The birth date goes as three separate fields (year, month, day). The reply is only forwarded
    /// and changes no state here.
    /// </summary>
    public void Register(string _sMail, string _sLogin, string _sPassword, string _sPassword2, string _sDateYear, string _sDateMonth, string _sDateDay, string _sParrain, string _sSex, GameObject _objCallback, string _sCallbackName)
    {
        goObjectCallRegister = _objCallback;
        sCallBackNameRegister = _sCallbackName;

        scrptWebService.sendRequestCustom("SignUpAction",
                                   BuildJson("name", _sLogin,
                                             "email", _sMail,
                                             "password", _sPassword,
                                             "password_confirmation", _sPassword2,
                                             "date_of_birth(1i)", _sDateYear,
                                             "date_of_birth(2i)", _sDateMonth,
                                             "date_of_birth(3i)", _sDateDay,
                                             "civ", _sSex,
                                             "sponsor", _sParrain),
                                   this, "RegisterResponseFromServer", 20f);
    }

    public void RegisterResponseFromServer(LitJson.JsonData data)
    {
        if (goObjectCallRegister != null)
        {
            goObjectCallRegister.SendMessage(sCallBackNameRegister, data, SendMessageOptions.DontRequireReceiver);
        }
    }
    /// <summary>
    /// Runs for both sign-in paths. On "success", bNewProfil is worked out before sPrevLoggedName
    /// is moved forward. NewProfil runs before achievements, IAP items and game data are loaded, so
    /// the reset comes before the new data. Example: the previous user is "a" and SignIn gives "b",
    /// so the profile is new and the previous name becomes "b".
    /// </summary>
    public void PlayerLoggedIn(LitJson.JsonData data)
    {
        if (data["status"].ToString() == "success")
        {
            //LE CHARGEMENT DES DONNEES
            dataHighScore = data;

            bNewProfil = sCurLoggedName != sPrevLoggedName;

            if (bNewProfil)
            {
                LANROREX_StaticFunctions.GetDataManager().NewProfil();
            }
            LANROREX_StaticFunctions.GetDataManager().SetAchievements(data["data"]["game_achievements"], data["data"]["user_data"]["user_achievements"]);
            LANROREX_StaticFunctions.GetDataManager().SetIAPItems(data["data"]["user_data"]["pack"]);
            sUserPseudo = data["data"]["user_data"]["name"].ToString();
            sPrevLoggedName = sCurLoggedName;

            // From here on, requests that send "username" use the name returned by the server, not
            // the typed login.
            sCurLoggedName = sUserPseudo;

            bIsLogged = true;
            bOffLineMode = false;

            LANROREX_StaticFunctions.GetDataManager().SetGameData(data);


            if (goObjectCallBackInitialise != null)
            {
                goObjectCallBackInitialise.SendMessage(sCallBackInitialise, data, SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            // On failure only bIsLogged is cleared; offline mode is left as it was, and the caller
            // still gets the reply so it can read the status.
            bIsLogged = false;
            //LE CHARGEMENT DES DONNEES
            if (goObjectCallBackInitialise != null)
            {
                goObjectCallBackInitialise.SendMessage(sCallBackInitialise, data, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
    #endregion

    #region :::: Game Data End (Score) ::::
    /// <summary>
    /// Shares its callback slot with EndGameDatas, so the end-of-game target replaces this one once
    /// it is set.
    /// </summary>
    public void StartGameDatas(GameObject _objCallback, string _sCallbackName)
    {
        goObjectCallEndGameDatas = _objCallback;
        sCallBackEndGameDatas = _sCallbackName;

        scrptWebService.sendRequestCustom("StartGameAction",
                                   "{}",
                                   this, "StartGameResponse", 20f);
    }

    public void StartGameResponse(LitJson.JsonData data)
    {
        if (goObjectCallEndGameDatas != null)
        {
            goObjectCallEndGameDatas.SendMessage(sCallBackEndGameDatas, data, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// play_id comes from the data manager's current game id; every number is sent as a JSON
    /// string.
    /// </summary>
    public void EndGameDatas(GameObject _objCallback, string _sCallbackName, int _iNbCoins, int _iTotalDistance, int _iNbNonos, int _iNbUsedBoost, int _iScore)
    {
        goObjectCallEndGameDatas = _objCallback;
        sCallBackEndGameDatas = _sCallbackName;

        scrptWebService.sendRequestCustom("EndGameAction",
                                   BuildJson("play_id", System.Convert.ToString(LANROREX_StaticFunctions.GetDataManager().sCurGameId),
                                             "_iNbCoins", _iNbCoins.ToString(),
                                             "_iTotalDistance", _iTotalDistance.ToString(),
                                             "_iNbNonos", _iNbNonos.ToString(),
                                             "_iScore", _iScore.ToString(),
                                             "_iNbUsedBoost", _iNbUsedBoost.ToString()),
                                   this, "EndGameResponse", 20f);
     }

    public void EndCleanResponse(LitJson.JsonData data)
    {

    }

    public void EndGameResponse(LitJson.JsonData data)
    {
        if (goObjectCallEndGameDatas != null)
        {
            goObjectCallEndGameDatas.SendMessage(sCallBackEndGameDatas, data, SendMessageOptions.DontRequireReceiver);
        }
    }
    #endregion
    #region :::: In-App Purchase ::::

    public void BuyBoost(GameObject _objCallback, string _sCallbackName, AI_Boost _scrptBoost)
    {
        goObjectCallGeneric = _objCallback;
        sCallBackNameGeneric = _sCallbackName;

        scrptWebService.sendRequestCustom("BuyBoostAction",
                                   BuildJson("item", System.Convert.ToString(_scrptBoost.sId)),
                                   this, "BoostBought", 20f);
    }

    /// <summary>
    /// Forwards to the shared generic target without a null check, unlike the other handlers.
    /// </summary>
    public void BoostBought(LitJson.JsonData data)
    {
        goObjectCallGeneric.SendMessage(sCallBackNameGeneric, data, SendMessageOptions.DontRequireReceiver);
    }

    public void PayBackBoost(GameObject _objCallback, string _sCallbackName, AI_Boost _scrptBoost)
    {
        goObjectCallGeneric = _objCallback;
        sCallBackNameGeneric = _sCallbackName;
        scrptWebService.sendRequestCustom("RemoveBoostAction",
                                   BuildJson("item", System.Convert.ToString(_scrptBoost.sId)),
                                   this, "BoostPayBackResponse", 20f);
    }
    public void BoostPayBackResponse(LitJson.JsonData data)
    {
        goObjectCallGeneric.SendMessage(sCallBackNameGeneric, data, SendMessageOptions.DontRequireReceiver);
    }
    #endregion

    #region :::: Facebook ::::
    public void GameSharedOnFacebook(GameObject _objCallback, string _sCallbackName, string _sId)
    {
        goObjectCallFacebookShare = _objCallback;
        sCallBackNameFacebookShare = _sCallbackName;

        // Only the current username is sent; _sId takes no part in the request.
        scrptWebService.sendRequestCustom("HasAlreadyShareAction",
                                   BuildJson("username", sCurLoggedName),
                                   this, "ResponseGameSharedOnFacebook", 20f);
    }

    public void ResponseGameSharedOnFacebook(LitJson.JsonData data)
    {
        if (goObjectCallFacebookShare != null)
        {
            goObjectCallFacebookShare.SendMessage(sCallBackNameFacebookShare, data, SendMessageOptions.DontRequireReceiver);
        }
    }
    #endregion

    #region :::: Test connexion ::::

    public void TestConnexion(GameObject _objCallback, string _sCallbackName)
    {
        goObjectCallTestConnexion = _objCallback;
        sCallBackNameTestConnexion = _sCallbackName;

        scrptWebService.sendRequestCustom("GetStateServerAction",
                                          "{}",
                                          this, "OnTestConnexionResponse", 20f);
    }

    public void OnTestConnexionResponse(LitJson.JsonData data)
    {
        if (goObjectCallTestConnexion != null)
        {
            goObjectCallTestConnexion.SendMessage(sCallBackNameTestConnexion, data, SendMessageOptions.DontRequireReceiver);
        }
    }
    #endregion

    #region :::: High Scores :::://
    /// <summary>
    /// When logged in, the sort picks the action. A sort other than "score", "billz" or "distance"
    /// sends nothing, so no callback follows. When not logged in, a single action is used and the
    /// sort goes along as "type".
    /// </summary>
    public void GetHighScores(GameObject _goCallBack, string _sCallBackName, string _sort)
    {
        goObjectCallGeneric = _goCallBack;
        sCallBackNameGeneric = _sCallBackName;

        if (bIsLogged)
        {
            switch (_sort)
            {
                case "score":
                    scrptWebService.sendRequestCustom("HighscoreByScoreAction",
                                               BuildJson("username", sCurLoggedName, "type", _sort),
                                               this, "HighScoreReceived", 20f);
                    break;
                case "billz":
                    scrptWebService.sendRequestCustom("HighscoreByBillzAction",
                                               BuildJson("username", sCurLoggedName, "type", _sort),
                                               this, "HighScoreReceived", 20f);
                    break;
                case "distance":
                    scrptWebService.sendRequestCustom("HighscoreByDistanceAction",
                                               BuildJson("username", sCurLoggedName, "type", _sort),
                                               this, "HighScoreReceived", 20f);
                    break;
            }
        }
        else
        {
            scrptWebService.sendRequestCustom("HighscoreHsAction",
                                        BuildJson("username", sCurLoggedName, "type", _sort),
                                        this, "HighScoreReceived", 20f);
        }
    }
    public void HighScoreReceived(LitJson.JsonData data)
    {
        goObjectCallGeneric.SendMessage(sCallBackNameGeneric, data, SendMessageOptions.DontRequireReceiver);
    }
    #endregion

    #endregion


    #endregion
}
