using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using LitJson;

namespace Webservice
{
	/// <summary>
	/// Client of the game's web service.
	/// Each request is a POST of a JSON body to {url}/{action}, with the key and the session in headers;
	/// each answer, a failure or a time-out included, reaches the callback as JsonData with "status".
	/// </summary>
	public class WebServiceExchange : MonoBehaviour
	{
		#region |||||||| VARIABLES ||||||||
		#region :: Private ::
		private string sUrl;
		private string sKey;
		//Session given by the server at sign in
		private string sSession;
		#endregion
		#endregion

		#region |||||||| METHODS ||||||||

		#region :: Init ::
		public void init(string _sUrl, string _sKey)
		{
			sUrl = _sUrl;
			sKey = _sKey;
		}
		#endregion

		#region :: Requests ::
		public void signIn(string _sLogin, string _sPassword, MonoBehaviour _scrptReceiver, string _sCallback)
		{
			JsonData jsonBody = new JsonData();
			jsonBody["login"] = _sLogin ?? string.Empty;
			jsonBody["password"] = _sPassword ?? string.Empty;
			sendRequestCustom("SignInAction", jsonBody.ToJson(), _scrptReceiver, _sCallback, 20f);
		}

		public void altSignIn(string _sId, MonoBehaviour _scrptReceiver, string _sCallback)
		{
			JsonData jsonBody = new JsonData();
			jsonBody["id"] = _sId ?? string.Empty;
			sendRequestCustom("AltSignInAction", jsonBody.ToJson(), _scrptReceiver, _sCallback, 20f);
		}

		public void sendRequestCustom(string _sAction, string _sJsonBody, MonoBehaviour _scrptReceiver, string _sCallback, float _fTimeout)
		{
			StartCoroutine(CoRoutineRequest(_sAction, _sJsonBody, _scrptReceiver, _sCallback, _fTimeout));
		}
		#endregion

		#region :: Exchange ::
		private IEnumerator CoRoutineRequest(string _sAction, string _sJsonBody, MonoBehaviour _scrptReceiver, string _sCallback, float _fTimeout)
		{
			Dictionary<string, string> dHeaders = new Dictionary<string, string>();
			dHeaders["Content-Type"] = "application/json";
			dHeaders["X-Webservice-Key"] = sKey ?? string.Empty;
			if (!string.IsNullOrEmpty(sSession))
			{
				dHeaders["X-Webservice-Session"] = sSession;
			}
			byte[] tBody = Encoding.UTF8.GetBytes(string.IsNullOrEmpty(_sJsonBody) ? "{}" : _sJsonBody);

			WWW www = new WWW(sUrl + "/" + _sAction, tBody, dHeaders);
			//Real time: the time-out runs on while the game is paused
			float fEndTime = Time.realtimeSinceStartup + _fTimeout;
			while (!www.isDone && Time.realtimeSinceStartup < fEndTime)
			{
				yield return null;
			}

			JsonData data;
			if (!www.isDone)
			{
				data = BuildError("TimeoutError", "timeout");
			}
			else
			{
				data = ReadAnswer(www);
			}
			www.Dispose();

			//The session of the signed in player goes with every next request
			if ((_sAction == "SignInAction" || _sAction == "AltSignInAction") && data["status"].ToString() == "success")
			{
				sSession = data["data"]["token"].ToString();
			}

			if (_scrptReceiver != null)
			{
				_scrptReceiver.SendMessage(_sCallback, data, SendMessageOptions.DontRequireReceiver);
			}
		}

		/// <summary>
		/// The server's answer, or an error when there is none or it cannot be read
		/// </summary>
		private JsonData ReadAnswer(WWW _www)
		{
			try
			{
				JsonData data = JsonMapper.ToObject(_www.text);
				if (data.IsObject && ((IDictionary)data).Contains("status"))
				{
					return data;
				}
			}
			catch (System.Exception)
			{
			}
			if (_www.error != null)
			{
				return BuildError("ConnectionError", _www.error);
			}
			return BuildError("BadAnswerError", "answer");
		}

		/// <summary>
		/// Error in the server's shape: {"status":"error","error":{"type":..,"infos":{"errors":[..]}}}
		/// </summary>
		private JsonData BuildError(string _sType, string _sInfo)
		{
			JsonData jsonErrors = new JsonData();
			jsonErrors.Add(_sInfo);
			JsonData jsonInfos = new JsonData();
			jsonInfos["errors"] = jsonErrors;
			JsonData jsonError = new JsonData();
			jsonError["type"] = _sType;
			jsonError["infos"] = jsonInfos;
			JsonData data = new JsonData();
			data["status"] = "error";
			data["error"] = jsonError;
			return data;
		}
		#endregion

		#endregion
	}
}
