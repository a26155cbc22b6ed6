// Tutorial run on a mobile, high scores, achievements, sharing, and the billz shop, from the start against the game-server stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using Example;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// End-to-end tests of the tutorial on a mobile platform, the high-score lists, achievements,
/// sharing and the billz shop, each started from the first screen. FromStart gives every test its
/// own server on a free port and its own prefs file, runs the body, and in a finally block puts the
/// host, platform, paid flag and proxy back, stops the server and deletes the file. Post talks to
/// that server directly over HTTP to set up players, plays and shares as another device would,
/// while Shown, Go and SignIn move the game through its screens. server and iPort are set only by
/// FromStart, so Post works only inside a test body.
/// </summary>
[Collection("Engine")]
public class ScoresShopTests
{
	/// <summary>
	/// Set by FromStart for the current test; test bodies stop it to make the game's next requests
	/// fail.
	/// </summary>
	GameServer.Server server;
	int iPort;

	// Runs the test body from the start on the platform, against a server of its own, then cleans up.
	void FromStart(RuntimePlatform _platform, Action _body)
	{
		string sPrefs = Path.Combine(Path.GetTempPath(), "scoreshop-" + Guid.NewGuid() + ".txt");
		IWebProxy oldProxy = HttpClient.DefaultProxy;
		server = new GameServer.Server();
		// Start(0) leaves the port choice to the server; the game and Post both use the returned
		// port.
		iPort = server.Start(0);
		try
		{
			Game.Start(new Options { Platform = _platform, PrefsFile = sPrefs, Server = "http://127.0.0.1:" + iPort });
			PlayerPrefs.SetInt("iQuality", 2);
			_body();
		}
		finally
		{
			// The finally block runs even when an assertion in the body fails, so the next test
			// starts on the default platform, with the paid flag off and the original proxy.
			Host.Reset();
			Host.PrefsFile = null;
			Host.Platform = RuntimePlatform.WindowsPlayer;
			PlatformStore.bPaid = false;
			HttpClient.DefaultProxy = oldProxy;
			server.Stop();
			File.Delete(sPrefs);
		}
	}

	// What another device does on the server (straight, not through the game).
	JsonData Post(string _sAction, object _body, string _sSession = null)
	{
		// The handler turns the proxy off so these requests go straight to the local server
		// whatever default proxy is set.
		using (HttpClient http = new HttpClient(new HttpClientHandler { UseProxy = false }))
		{
			// Every action is a POST to /webservice/ plus the action name, with the key header
			// and, when a session is given, the session header.
			HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Post, "http://127.0.0.1:" + iPort + "/webservice/" + _sAction);
			req.Headers.Add("X-Webservice-Key", "YOUR_WEBSERVICE_KEY");
			if (_sSession != null)
			{
				req.Headers.Add("X-Webservice-Session", _sSession);
			}
			req.Content = new StringContent(JsonMapper.ToJson(_body), Encoding.UTF8, "application/json");
			// The call blocks until the reply is read, and the body is returned parsed as JSON.
			return JsonMapper.ToObject(http.Send(req).Content.ReadAsStringAsync().Result);
		}
	}

	string SignInOnServer(string _sName)
	{
		// The session token is at data.token of the sign-in reply.
		return Post("SignInAction", new Dictionary<string, string> { { "login", _sName }, { "password", "secret1" } })["data"]["token"].ToString();
	}

	// A player (mail NAME@mail.com, password secret1), with one run when _iScore >= 0.
	void Player(string _sName, int _iScore = -1)
	{
		Post("SignUpAction", new Dictionary<string, string> { { "email", _sName + "@mail.com" }, { "name", _sName }, { "password", "secret1" },
			{ "password_confirmation", "secret1" }, { "date_of_birth(1i)", "1990" }, { "date_of_birth(2i)", "5" }, { "date_of_birth(3i)", "17" }, { "civ", "girl" } });
		// With a score, one whole play is recorded: sign in, start a play for its id, end it with
		// distance twice and coins three times the score; e.g. 5 gives 5 pts, 10 m and 15 billz.
		if (_iScore >= 0)
		{
			string sSession = SignInOnServer(_sName);
			string sPlay = Post("StartGameAction", new Dictionary<string, string>(), sSession)["data"]["play_id"].ToString();
			Post("EndGameAction", new Dictionary<string, object> { { "play_id", sPlay }, { "_iScore", _iScore }, { "_iTotalDistance", _iScore * 2 },
				{ "_iNbCoins", _iScore * 3 }, { "_iNbNonos", 0 }, { "_iNbUsedBoost", 0 } }, sSession);
		}
	}

	static void Shown<T>() where T : GUI_Base
	{
		// Waits up to 30 s for a screen of type T, then 0.6 s more before the next step.
		Assert.True(Host.RunUntil(() => Game.ShownScreens().Any(s => s is T), 30f), typeof(T).Name + " not shown");
		Host.Run(0.6f);
	}

	static void Go<T>(string _sButton, int _iN = 1) where T : GUI_Base
	{
		// Clicks the _iN-th button with that caption, then waits for screen T.
		Assert.True(Game.Click(_sButton, _iN));
		Shown<T>();
	}

	static void SignIn(string _sName)
	{
		Game.Type("Mail", _sName + "@mail.com");
		Game.Type("Pass", "secret1");
		Go<GUI_Home>("Sign in");
		// Fails unless the network manager reports the player logged in once the home screen is
		// shown.
		Assert.True(LANROREX_StaticFunctions.GetNetworkManager().GetIsLogged());
	}

	static int Billz()
	{
		return LANROREX_StaticFunctions.GetDataManager().GetNbBillz();
	}

	static List<T> Live<T>() where T : Component
	{
		// Active scene objects that carry a component T.
		return Host.SceneObjects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).Where(c => c != null).ToList();
	}

	// High score rows from the top of the list down.
	static List<GUI_HighScoreWindow> Rows()
	{
		// Sorted top to bottom by local y, then left to right by x.
		return Live<GUI_HighScoreWindow>().OrderByDescending(w => w.transform.localPosition.y).ThenBy(w => w.transform.localPosition.x).ToList();
	}

	/// <summary>
	/// Background colour of the signed-in player's own row, compared exactly.
	/// </summary>
	static readonly Color cOwnRow = new Color(122 / 255f, 166 / 255f, 061 / 255f);

	[Fact]
	public void MobileTutorialGoesThroughEveryStepThenTheRealRunWithTheOptionOff()
	{
		FromStart(RuntimePlatform.Android, () =>
		{
			// Set before the first screen, so the next run starts with the tutorial.
			PlayerPrefs.SetInt("bNeedTutorial", 1);
			Shown<GUI_Login>();
			Go<GUI_Home>("Skip");
			Go<GUI_BoostSelection>("Play");
			Assert.True(Game.Click("Play"));
			LANROREX_VariableStore store = LANROREX_StaticFunctions.GetVariableStore();
			UILabel lblHint = store.scrptInGameMenu.GetGuiTutorial().lblText;
			// Each gesture hint must appear, in this order, with the game still in Tutorial,
			// before its swipe is sent.
			foreach (string sDir in new[] { "left", "right", "down", "up" })
			{
				string sHint = Language.Get("TUTORIAL_MOBILE_GESTURE_" + sDir.ToUpperInvariant());
				Assert.True(Host.RunUntil(() => lblHint.text == sHint, 20f), "no hint " + sHint + " (shows '" + lblHint.text + "')");
				Assert.Equal(AdditionnalCollection.eGameState.Tutorial, store.scrptGameManager.state);
				Game.Execute("swipe " + sDir);
			}
			Assert.True(Host.RunUntil(() => store.scrptGameManager.state == AdditionnalCollection.eGameState.Play, 20f));
			// After the tutorial the real run starts and the flag is off.
			Assert.Equal(0, PlayerPrefs.GetInt("bNeedTutorial"));
		});
	}

	[Fact]
	public void SignedInHighScoresMarkTheOwnRowAndListThoseAroundItThenAchievementsAndShares()
	{
		FromStart(RuntimePlatform.WindowsPlayer, () =>
		{
			// Twelve players score 100 to 1200, top12 highest, and mine scores 5, so mine ranks
			// 13th by score, distance and billz alike.
			for (int i = 1; i <= 12; i++)
			{
				Player("top" + i, 100 * i);
			}
			Player("mine", 5);
			Shown<GUI_Home>();
			Go<GUI_Login>("Connect");
			SignIn("mine");
			Go<GUI_Home2>("NextPage");
			Go<GUI_HighScore>("HighScore");

			string[] tsUnits = { "pts", "m", "billz" };
			string[] tsSorts = { "score", "distance", "billz" };
			for (int k = 0; k < 3; k++)
			{
				if (k > 0)
				{
					// The billz sort button is the second one with that caption.
					Assert.True(Game.Click(tsSorts[k], k == 2 ? 2 : 1));
				}
				// Mine's value under each sort: 5 pts, 10 m, 15 billz.
				string sOwn = 5 * (k + 1) + " " + tsUnits[k];
				Assert.True(Host.RunUntil(() => Live<GUI_HighScoreWindow>().Any(w => w.lblScore.text == sOwn), 10f), "no own row " + sOwn);
				Host.Run(0.2f);
				List<GUI_HighScoreWindow> lRows = Rows();
				Assert.Equal(new[] { "top12", "top11" }, lRows.Take(2).Select(w => w.lblName.text));
				// 14 rows in all, with the last three ranked 11 to 13.
				Assert.Equal(14, lRows.Count);
				Assert.Equal(new[] { "11", "12", "13" }, lRows.Skip(11).Select(w => w.lblRank.text));
				// Exactly one row has the own-row colour, and it is mine's.
				GUI_HighScoreWindow own = lRows.Single(w => w.sprtBg.color == cOwnRow);
				Assert.Equal("mine", own.lblName.text);
				Assert.Equal(sOwn, own.lblScore.text);
			}

			int iPosts = FacebookPC.SharedPosts.Count;
			Assert.True(Game.Click("Share"));
			Assert.Equal(iPosts + 1, FacebookPC.SharedPosts.Count);
			// The share after the billz sort names rank 13 and the billz best.
			Assert.Equal("I am number 13 in the game's high scores. My best: 15 billz", FacebookPC.SharedPosts.Last().text);

			Go<GUI_Home2>("Back");
			Go<GUI_Achievements>("Achievements");
			List<GUI_AchievementWindow> lAch = Live<GUI_AchievementWindow>();
			// Seven achievements, with only First run unlocked by mine's single play.
			Assert.Equal(7, lAch.Count);
			Assert.Equal(new[] { "First run" }, lAch.Where(a => a.sprtAwarded.spriteName == "achievement_unlocked").Select(a => a.lblTitle.text));

			Go<GUI_Home2>("Back");
			Go<GUI_Home>("Back");
			int iBillz = Billz();
			Assert.True(Game.Click("Share"));
			// Share from the home screen rewards 100 billz and posts a second time.
			Assert.True(Host.RunUntil(() => Billz() == iBillz + 100, 10f), "no share reward");
			Assert.Equal(iPosts + 2, FacebookPC.SharedPosts.Count);
		});
	}

	[Fact]
	public void HighScoresNotSignedInHaveNoOwnRowAndAServerErrorBringsTheConfirmation()
	{
		FromStart(RuntimePlatform.WindowsPlayer, () =>
		{
			Player("alone", 50);
			Shown<GUI_Home>();
			Go<GUI_Home2>("NextPage");
			Go<GUI_HighScore>("HighScore");
			// Not signed in, the list holds 2 rows for the one player, the first naming alone.
			Assert.True(Host.RunUntil(() => Live<GUI_HighScoreWindow>().Count == 2, 10f));
			Assert.Equal("alone", Rows().First().lblName.text);
			Assert.DoesNotContain(Live<GUI_HighScoreWindow>(), w => w.sprtBg.color == cOwnRow);

			// With the server stopped, the distance sort request fails and the server-error
			// confirmation appears.
			server.Stop();
			Assert.True(Game.Click("distance"));
			Assert.True(Host.RunUntil(() => Live<GUI_Confirmation>().Any(c => c.scrptLblText.text == Language.Get("CONFIRMATION_SERVER_ERROR")), 10f));
		});
	}

	[Fact]
	public void EndScreenPopsUpTheRunsAchievementsOneAfterAnotherAndSharesTheRun()
	{
		FromStart(RuntimePlatform.WindowsPlayer, () =>
		{
			// No score, so the run in this test is the player's first.
			Player("runner");
			Shown<GUI_Home>();
			Go<GUI_Login>("Connect");
			SignIn("runner");
			Go<GUI_BoostSelection>("Play");
			Assert.True(Game.Click("Magnet"));
			Host.Run(1f);
			Go<GUI_HUD>("Play");
			// The click is tried every frame until the magnet icon is there to take it.
			Assert.True(Host.RunUntil(() => Game.Click("icon_magnet"), 10f));

			List<string> lSeen = new List<string>();
			// Titles are gathered in the order their windows first appear, until two different
			// ones were seen.
			Assert.True(Host.RunUntil(() =>
			{
				GUI_AchievementWindow w = Live<GUI_AchievementWindow>().FirstOrDefault();
				if (w != null && !lSeen.Contains(w.lblTitle.text))
				{
					lSeen.Add(w.lblTitle.text);
				}
				return lSeen.Count == 2;
			}, 40f), "seen: " + string.Join(", ", lSeen));
			Assert.Equal(new[] { "First run", "Boosted" }, lSeen);

			int iPosts = FacebookPC.SharedPosts.Count;
			Assert.True(Game.Click("Share"));
			Assert.Equal(iPosts + 1, FacebookPC.SharedPosts.Count);
			Assert.StartsWith("I just ran ", FacebookPC.SharedPosts.Last().text);

			// Shown again after the high scores, the End screen still answers each achievement once.
			Go<GUI_HighScore>("HighScore");
			Go<GUI_End>("Back");
			// Back on the End screen after the high scores, the window's private evtTweenFinished
			// event is read by reflection; a single handler shows the End screen did not subscribe
			// again.
			GUI_AchievementWindow window = Game.ShownScreens().OfType<GUI_End>().First().scrptAchivementWindow;
			Delegate handlers = (Delegate)typeof(GUI_AchievementWindow).GetField("evtTweenFinished", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);
			Assert.Single(handlers.GetInvocationList());
		});
	}

	[Fact]
	public void MobileBillzShopBuysAndRecoversThroughTheStoreAndShowsAFailedConnection()
	{
		FromStart(RuntimePlatform.Android, () =>
		{
			Player("buyer");
			Shown<GUI_Login>();
			SignIn("buyer");
			Go<GUI_Billz>("Billz");
			GUI_Billz billz = Game.ShownScreens().OfType<GUI_Billz>().Single();
			// Five packs with their prices and billz amounts.
			Assert.Equal(new[] { "0,89 €", "1,79 €", "3,59 €", "7,99 €", "15,99 €" }, billz.lblPrices.Select(l => l.text));
			Assert.Equal(new[] { "1000", "2500", "6000", "15000", "40000" }, billz.lblBillzAmount.Select(l => l.text));

			// Clicks a button, then waits for the error label to show the localized text of sKey.
			Action<string, string> answer = (sButton, sKey) =>
			{
				Assert.True(Game.Click(sButton));
				Assert.True(Host.RunUntil(() => billz.lblError.text == Language.Get(sKey), 10f), sButton + ": '" + billz.lblError.text + "'");
			};
			// With PlatformStore.bPaid false the purchase fails, and there is nothing pending to
			// recover.
			answer("Pack2", "MAIN_BILL_PURCHASEFAILED");
			answer("RecoverButton", "MAIN_BILL_NOPENDINGPURCHASE");

			// A paid purchase: the billz come back from the server (here raised by a share from another device)
			Post("HasAlreadyShareAction", new Dictionary<string, string>(), SignInOnServer("buyer"));
			PlatformStore.bPaid = true;
			answer("Pack1", "MAIN_BILL_PURCHASESUCCESSFULL");
			Assert.True(Host.RunUntil(() => Billz() == 600, 10f));

			// With the server gone, the same purchase shows MAIN_BILL_ERROR2.
			server.Stop();
			answer("Pack1", "MAIN_BILL_ERROR2");
		});
	}

	[Fact]
	public void WebBillzButtonOpensTheShopPageAndComingBackRefreshesTheBillz()
	{
		FromStart(RuntimePlatform.WindowsWebPlayer, () =>
		{
			Player("surfer");
			// Waits for the game to make the UnityFinishLoading external call, then signs in
			// through the NetworkManager jsSignIn message.
			Assert.True(Host.RunUntil(() => Host.ExternalCalls.Any(c => c.StartsWith("UnityFinishLoading")), 30f));
			Game.Execute("send NetworkManager jsSignIn {\"i\":\"1\",\"p\":\"\"}");
			Shown<GUI_Home>();
			// A new player starts with 500 billz.
			Assert.Equal(500, Billz());
			Go<GUI_Billz>("Billz");
			Assert.True(Game.Click("Pack2"));
			// On this platform the pack button opens the shop page through an external call.
			Assert.Contains("window.open('http://www.game-shop.example/buy')", Host.ExternalCalls);

			// The share happens while the game is paused; unpausing must fetch the balance again,
			// 600 with the share reward.
			Game.Execute("pause on");
			Post("HasAlreadyShareAction", new Dictionary<string, string>(), SignInOnServer("surfer"));
			Game.Execute("pause off");
			Assert.True(Host.RunUntil(() => Billz() == 600, 10f));
		});
	}
}
