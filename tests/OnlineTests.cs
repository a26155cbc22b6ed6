// Online play: the game's WebServiceExchange on the engine stand-in, against the game-server stand-in run in this process.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using LitJson;
using UnityEngine;
using Webservice;
using Xunit;

/// <summary>
/// Keeps every answer passed to OnAnswer, in the order they arrive. The game reaches this method
/// through the receiver object and the method name it is handed.
/// </summary>
public class OnlineReceiver : MonoBehaviour
{
	public List<JsonData> lAnswers = new List<JsonData>();

	public void OnAnswer(JsonData _data)
	{
		lAnswers.Add(_data);
	}
}

/// <summary>
/// Shares the "Engine" collection so xUnit never runs it alongside the other classes that drive the
/// same static Host.
/// </summary>
[Collection("Engine")]
public class OnlineTests
{
	const string Key = "YOUR_WEBSERVICE_KEY";
	static readonly GameServer.Server server = new GameServer.Server();
	static readonly IWebProxy proxy;

	/// <summary>
	/// A static constructor runs once, so a single server serves every test here. Each test makes
	/// this proxy the HttpClient default, so requests to any non-loopback host reach that server.
	/// </summary>
	static OnlineTests()
	{
		// Loopback addresses bypass the proxy, so a test can also reach a silent or closed local port directly.
		proxy = new WebProxy("http://127.0.0.1:" + server.Start(0), true);
	}

	LANROREX_NetworkManager scrptNetwork;
	OnlineReceiver scrptReceiver;

	/// <summary>
	/// Runs before each test. The proxy is set first, then Host.Reset drops the previous test's
	/// objects, and Host.Load creates a fresh network manager and receiver.
	/// </summary>
	public OnlineTests()
	{
		HttpClient.DefaultProxy = proxy;
		Host.Reset();
		Host.Load(() =>
		{
			scrptNetwork = new GameObject("NetworkManager").AddComponent<LANROREX_NetworkManager>();
			scrptReceiver = new GameObject("Receiver").AddComponent<OnlineReceiver>();
		});
	}

	/// <summary>
	/// Records the answer count before sending, so answers from earlier requests are ignored. It
	/// then returns the first new one. For example, with 3 stored answers it waits for a fourth and
	/// returns index 3.
	/// </summary>
	JsonData Answer(Action _send, float _fTimeout = 10f)
	{
		int iCount = scrptReceiver.lAnswers.Count;
		_send();
		Assert.True(Host.RunUntil(() => scrptReceiver.lAnswers.Count > iCount, _fTimeout), "no answer reached the callback");
		return scrptReceiver.lAnswers[iCount];
	}

	/// <summary>
	/// Fails the test unless the server reports success, so that later steps can sign in as this
	/// player.
	/// </summary>
	void Register(string _sName)
	{
		JsonData data = Answer(() => scrptNetwork.Register(_sName + "@mail.example", _sName, "secret1", "secret1",
			"1990", "5", "17", string.Empty, "girl", scrptReceiver.gameObject, "OnAnswer"));
		Assert.Equal("success", data["status"].ToString());
	}

	[Fact]
	public void SignedInPlayerGetsDataAndSessionGoesWithNextRequests()
	{
		string sName = "run" + Guid.NewGuid().ToString("N").Substring(0, 8);
		Register(sName);

		// The web service is a static field of the network manager, so the one set up for this
		// test instance is used.
		WebServiceExchange ws = LANROREX_NetworkManager.scrptWebService;
		JsonData data = Answer(() => ws.signIn(sName + "@mail.example", "secret1", scrptReceiver, "OnAnswer"));
		Assert.Equal("success", data["status"].ToString());
		Assert.Equal(sName, data["data"]["user_data"]["name"].ToString());
		Assert.Equal("500", data["data"]["user_data"]["bills"].ToString());
		Assert.Equal(5, data["data"]["user_data"]["pack"].Count);

		// The numbers show that LifeX3 costs 250: buying it takes 500 down to 250, and removing it
		// gives the 250 back.
		data = Answer(() => ws.sendRequestCustom("BuyBoostAction", "{\"item\":\"LifeX3\"}", scrptReceiver, "OnAnswer", 20f));
		Assert.Equal("success", data["status"].ToString());
		Assert.Equal("250", data["data"]["billz"].ToString());
		data = Answer(() => ws.sendRequestCustom("RemoveBoostAction", "{\"item\":\"LifeX3\"}", scrptReceiver, "OnAnswer", 20f));
		Assert.Equal("500", data["data"]["billz"].ToString());

		data = Answer(() => scrptNetwork.TestConnexion(scrptReceiver.gameObject, "OnAnswer"));
		Assert.Equal("success", data["status"].ToString());
	}

	[Fact]
	public void ErrorAnswersReachTheCallbackWithTypeAndInfos()
	{
		string sName = "err" + Guid.NewGuid().ToString("N").Substring(0, 8);
		Register(sName);

		// The name is taken, but the mail is new. The ValidationError lists "name" as its first
		// field in error.
		JsonData data = Answer(() => scrptNetwork.Register("other@mail.example", sName, "secret1", "secret1",
			"1990", "5", "17", string.Empty, "boy", scrptReceiver.gameObject, "OnAnswer"));
		Assert.Equal("error", data["status"].ToString());
		Assert.Equal("ValidationError", data["error"]["type"].ToString());
		Assert.Equal("name", data["error"]["infos"]["errors"][0].ToString());

		WebServiceExchange ws = LANROREX_NetworkManager.scrptWebService;
		// Signing in here uses the player name rather than the mail.
		data = Answer(() => ws.signIn(sName, "wrong-password", scrptReceiver, "OnAnswer"));
		Assert.Equal("UserBadPasswordError", data["error"]["type"].ToString());

		// Boosts bought until the billz run out (a run started keeps the boosts bought before it)
		Answer(() => ws.signIn(sName, "secret1", scrptReceiver, "OnAnswer"));
		Answer(() => ws.sendRequestCustom("BuyBoostAction", "{\"item\":\"LifeX3\"}", scrptReceiver, "OnAnswer", 20f));
		Answer(() => ws.sendRequestCustom("StartGameAction", "{}", scrptReceiver, "OnAnswer", 20f));
		data = Answer(() => ws.sendRequestCustom("BuyBoostAction", "{\"item\":\"LifeX3\"}", scrptReceiver, "OnAnswer", 20f));
		// The billz go 500 - 250 - 250 = 0, and with nothing left the Aimant purchase is refused.
		Assert.Equal("0", data["data"]["billz"].ToString());
		data = Answer(() => ws.sendRequestCustom("BuyBoostAction", "{\"item\":\"Aimant\"}", scrptReceiver, "OnAnswer", 20f));
		Assert.Equal("error", data["status"].ToString());
		Assert.Equal("NotEnoughMoneyError", data["error"]["type"].ToString());
	}

	[Fact]
	public void TimeOutReachesTheCallbackAsAnError()
	{
		// Port 0 lets the system pick a free port. The listener never accepts or answers, so the
		// request connects but only the time-out can end it.
		TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
		silent.Start();
		try
		{
			WebServiceExchange ws = LANROREX_NetworkManager.scrptWebService;
			// Points the shared web service at the silent port. Every later request of this test
			// goes there.
			ws.init("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/webservice", Key);
			Stopwatch watch = Stopwatch.StartNew();
			JsonData data = Answer(() => ws.sendRequestCustom("GetStateServerAction", "{}", scrptReceiver, "OnAnswer", 0.5f));
			// The answer must not come before the 0.5 s time-out. The 0.05 s margin allows for
			// clock granularity.
			Assert.True(watch.Elapsed.TotalSeconds >= 0.45, "answered before the time-out");
			Assert.Equal("error", data["status"].ToString());
			Assert.Equal("TimeoutError", data["error"]["type"].ToString());
			Assert.Equal(1, data["error"]["infos"]["errors"].Count);
		}
		finally
		{
			silent.Stop();
		}
	}

	[Fact]
	public void RefusedConnectionReachesTheCallbackAsAnError()
	{
		// The server is started and then stopped, which gives a port that was just in use and now
		// has nothing listening, so the connection is refused.
		GameServer.Server stopped = new GameServer.Server();
		int iPort = stopped.Start(0);
		stopped.Stop();

		LANROREX_NetworkManager.scrptWebService.init("http://127.0.0.1:" + iPort + "/webservice", Key);
		JsonData data = Answer(() => scrptNetwork.TestConnexion(scrptReceiver.gameObject, "OnAnswer"));
		Assert.Equal("error", data["status"].ToString());
		Assert.Equal("ConnectionError", data["error"]["type"].ToString());
		Assert.Equal(1, data["error"]["infos"]["errors"].Count);
	}
}
