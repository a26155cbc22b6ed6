// From the start: the web build, the G-cluster build, the end-menu scene, decor and effects in Level1.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Example;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class PlatformTests
{
	static readonly GameServer.Server server = new GameServer.Server();
	/// <summary>
	/// One server per class. Its port goes both into every game start and into SignUp.
	/// </summary>
	static readonly int iPort = server.Start(0);

	// Starts the game (quality preset so the benchmark is skipped), runs the body, then leaves nothing behind.
	static void Play(Options o, Action body, int iQuality = 2)
	{
		// Each game start gets a fresh prefs file, deleted in the finally block.
		string sPrefs = Path.Combine(Path.GetTempPath(), "platform-" + Guid.NewGuid() + ".txt");
		IWebProxy old = HttpClient.DefaultProxy;
		TextWriter err = Console.Error;
		StringWriter swErr = new StringWriter();
		// Standard error is captured for the whole body, and any text containing "Exception" fails
		// the test. The check sits inside try, so it runs only once the body has passed.
		Console.SetError(swErr);
		try
		{
			o.PrefsFile = sPrefs;
			o.Server = "http://127.0.0.1:" + iPort;
			Host.Reset();
			Game.Start(o);
			PlayerPrefs.SetInt("iQuality", iQuality);
			body();
			Assert.DoesNotContain("Exception", swErr.ToString());
		}
		finally
		{
			// Puts back every static the body can change: error stream, host, platform, screen
			// size, full screen, the G-cluster flag and the proxy.
			Console.SetError(err);
			Host.Reset();
			Host.PrefsFile = null;
			Host.Platform = RuntimePlatform.WindowsPlayer;
			Host.SetScreen(1024, 768);
			Screen.fullScreen = false;
			LANROREX_StaticFunctions.bGClusterVersion = false;
			HttpClient.DefaultProxy = old;
			File.Delete(sPrefs);
		}
	}

	static bool Shown<T>() where T : GUI_Base
	{
		return Game.ShownScreens().Any(s => s is T);
	}

	static void WaitFor<T>(float fTimeout = 20f) where T : GUI_Base
	{
		Assert.True(Host.RunUntil(Shown<T>, fTimeout), typeof(T).Name + " not shown:\n" + Game.Render());
	}

	// Clicks the button once it is shown and enabled.
	static void Click(string _sName, float fTimeout = 5f)
	{
		// RunUntil calls Game.Click on each frame until it returns true, so the click waits for
		// the button to appear and become enabled.
		Assert.True(Host.RunUntil(() => Game.Click(_sName), fTimeout), "no button " + _sName + ":\n" + Game.Render());
	}

	// The name of the button the G-cluster cursor is over (Game.Render puts it in brackets).
	static string Hovered()
	{
		// Waits 0.3 s so the cursor settles before rendering. For example, a render holding
		// "(Play)" returns "Play".
		Game.Execute("wait 0.3");
		string s = Game.Render();
		int i = s.IndexOf('(');
		return i < 0 ? null : s.Substring(i + 1, s.IndexOf(')', i) - i - 1);
	}

	static string SignUp(string _sName)
	{
		// The request is made directly, not through the game. The proxy sends this host name to
		// the local server.
		using (HttpClient http = new HttpClient(new HttpClientHandler { Proxy = new WebProxy("http://127.0.0.1:" + iPort) }))
		{
			HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Post, "http://game-server.example/webservice/SignUpAction");
			req.Headers.Add("X-Webservice-Key", "YOUR_WEBSERVICE_KEY");
			req.Content = new StringContent("{\"name\":\"" + _sName + "\",\"email\":\"" + _sName + "@mail.example\",\"password\":\"secret1\",\"password_confirmation\":\"secret1\","
				+ "\"date_of_birth(1i)\":\"1990\",\"date_of_birth(2i)\":\"5\",\"date_of_birth(3i)\":\"5\",\"civ\":\"girl\"}", Encoding.UTF8, "application/json");
			string s = http.Send(req).Content.ReadAsStringAsync().Result;
			// Returns the new player's _id, which the web page later passes to jsSignIn.
			return LitJson.JsonMapper.ToObject(s)["data"]["_id"].ToString();
		}
	}

	[Fact]
	public void WebBuildWaitsForThePageSignsInFromItAndFollowsTheWindow()
	{
		string sId = SignUp("webby" + Guid.NewGuid().ToString("N").Substring(0, 6));
		Play(new Options { Platform = RuntimePlatform.WindowsWebPlayer }, () =>
		{
			// The game first tells the page it has loaded. 1.5 s later it is still on the loading
			// screen, because it waits for the page to sign in or not.
			Assert.True(Host.RunUntil(() => Host.ExternalCalls.Contains("UnityFinishLoading(\"\")"), 30f));
			Host.Run(1.5f);
			Assert.True(Shown<GUI_Loading>() && !Shown<GUI_Home>());

			// An id the server does not know: the menu opens, signed out.
			Game.Execute("send NetworkManager jsSignIn {\"i\":\"no-such-id\",\"p\":\"\"}");
			WaitFor<GUI_Home>();
			Assert.False(LANROREX_StaticFunctions.GetNetworkManager().GetIsLogged());

			// A known id with an empty password signs the player in.
			Game.Execute("send NetworkManager jsSignIn {\"i\":\"" + sId + "\",\"p\":\"\"}");
			Assert.True(Host.RunUntil(() => LANROREX_StaticFunctions.GetNetworkManager().GetIsLogged(), 10f));
			Host.Run(0.3f);
			Assert.Equal(500, LANROREX_StaticFunctions.GetDataManager().GetNbBillz());
			Assert.True(Host.RunUntil(() => Game.Render().Contains("Billz: 500"), 2f), Game.Render());

			UISprite sprtFS = UnityEngine.Object.FindObjectOfType<TWEAK_BtnFSHandler>().sprite;
			Assert.Equal("btn_full_screen", sprtFS.spriteName);
			Assert.True(Game.Click("FullScreen"));
			Host.Run(0.1f);
			Assert.True(Screen.fullScreen);
			Assert.Equal("btn_full_screen_off", sprtFS.spriteName);

			// The root's reference atlas and fonts stay; what they are replaced with follows the window.
			UIRoot root = GameObject.FindGameObjectWithTag("GUIRoot").GetComponent<UIRoot>();
			TWEAK_AtlasSwitcher atlas = root.scrptAtlas.GetComponent<TWEAK_AtlasSwitcher>();
			// The switcher works on the root's own reference atlas. Only its replacement changes
			// with the window: HD at 1024×768 and SD at 800×600.
			Assert.Same(root.scrptAtlas, atlas.scrptAtlas);
			Assert.Equal("Atlas_HD", atlas.scrptAtlas.replacement.name);
			Assert.Equal("Font_HD", root.scrptFont.replacement.name);
			Game.Execute("screen 800 600");
			Host.Run(0.1f);
			Assert.Equal("Atlas_SD", atlas.scrptAtlas.replacement.name);
			Assert.Equal("Font_SD_Floraless", root.scrptFont2.replacement.name);

			Assert.True(Game.Click("FullScreen"));
			Host.Run(0.1f);
			Assert.False(Screen.fullScreen);
			// Leaving full screen brings back the 1024-wide window, and with it the HD atlas and
			// the button's first sprite.
			Assert.Equal(1024, Screen.width);
			Assert.Equal("Atlas_HD", atlas.scrptAtlas.replacement.name);
			Assert.Equal("btn_full_screen", sprtFS.spriteName);
		});
	}
	[Fact]
	public void GClusterCursorMovesOverTheButtonsAndClicksWithTheJoystick()
	{
		Play(new Options { GCluster = true }, () =>
		{
			WaitFor<GUI_Home>();
			// The G-cluster build starts offline. The cursor starts on Share, and each vertical
			// pulse moves it one button.
			Assert.True(LANROREX_StaticFunctions.GetNetworkManager().GetOffLineMode());
			Assert.Equal("Share", Hovered());
			Game.Execute("axis Vertical 1 0.1");
			Assert.Equal("Billz", Hovered());
			// Two downward pulses with a pause between them move from Billz down to Play.
			Game.Execute("axis Vertical -1 0.1");
			Game.Execute("wait 0.1");
			Game.Execute("axis Vertical -1 0.1");
			Assert.Equal("Play", Hovered());

			// Trigger1 clicks the lowest button, Trigger2 the next one.
			Game.Execute("axis Trigger1 1 0.1");
			WaitFor<GUI_Home2>(3f);
			Game.Execute("wait 0.5");
			Game.Execute("axis Trigger2 1 0.1");
			WaitFor<GUI_Options>(3f);
			Game.Execute("wait 0.5");
			Game.Execute("axis Vertical -1 0.1");
			Assert.Equal("Back", Hovered());
			// Fire1 clicks the button under the cursor, here Back.
			Game.Execute("axis Fire1 1 0.1");
			WaitFor<GUI_Home2>(3f);
		});
	}

	[Fact]
	public void GClusterLevelShowsItsConfirmationAndPausesWithThePauseAxis()
	{
		Play(new Options { GCluster = true }, () =>
		{
			WaitFor<GUI_Home>();
			Assert.True(Game.Click("Play"));
			WaitFor<GUI_BoostSelection>(30f);
			// Offline with no billz, the magnet boost cannot be bought, so the build shows its own
			// G-cluster confirmation.
			Click("Magnet/100");
			WaitFor<GUI_Confirmation>(3f);
			GUI_Confirmation conf = Game.ShownScreens().OfType<GUI_Confirmation>().First();
			Assert.Equal(AdditionnalCollection.eConfirmationType.NotEnoughBillzGCluster, conf.confirmationType);
			Assert.Equal(Language.Get("CONFIRMATION_NOT_ENOUGH_BILLZ_GCLUSTER"), conf.scrptLblText.text);
			Click("No");
			Assert.True(Host.RunUntil(() => !Shown<GUI_Confirmation>(), 3f));

			Click("Play");
			LANROREX_GameManager gm = LANROREX_StaticFunctions.GetVariableStore().scrptGameManager;
			Assert.True(Host.RunUntil(() => gm.state == AdditionnalCollection.eGameState.Play, 10f));
			Game.Execute("axis Pause 1 0.1");
			// The pause axis pauses the game at once: the state and the time scale are checked
			// before any frame is run.
			Assert.Equal(AdditionnalCollection.eGameState.Pause, gm.state);
			Assert.Equal(0f, Time.timeScale);
			WaitFor<GUI_Pause>(3f);
		});
	}
	[Fact]
	public void EndMenuSceneShowsResultsThenEndMarketAndBillzAndBack()
	{
		Play(new Options(), () =>
		{
			WaitFor<GUI_Home>();
			Game.Execute("load EndMenu");
			// 0.6 s after the load the results are not shown yet. They appear within 2 s, and the
			// end screen only after them.
			Host.Run(0.6f);
			Assert.Equal(Scenes.EndMenuScene, Host.LoadedLevel);
			Assert.False(Shown<GUI_Results>());
			WaitFor<GUI_Results>(2f);
			Assert.False(Shown<GUI_End>());
			WaitFor<GUI_End>(5f);
			Click("Market");
			WaitFor<GUI_Market>(3f);

			// Signed out no pack is known yet: the billz screen opens with its packs hidden.
			Click("Billz");
			WaitFor<GUI_Billz>(3f);
			GUI_Billz billz = Game.ShownScreens().OfType<GUI_Billz>().First();
			// Every pack button is inactive.
			Assert.All(billz.goBtnPack, b => Assert.False(b.activeSelf));
			Click("Back");
			WaitFor<GUI_Market>(3f);
			Click("Back");
			WaitFor<GUI_End>(3f);
			// Backing out twice closes both screens, leaving only the end screen.
			Assert.False(Shown<GUI_Market>() || Shown<GUI_Billz>());
		});
	}
	[Fact]
	public void RunPlacesPeopleByQualityAndPlaysTheDecorAndSoundEffects()
	{
		Play(new Options(), () =>
		{
			WaitFor<GUI_Home>();
			Click("Play");
			WaitFor<GUI_BoostSelection>(30f);
			LANROREX_VariableStore store = LANROREX_StaticFunctions.GetVariableStore();
			// The music's low-pass filter is on at the boost selection, off during play and on
			// again in pause.
			AudioLowPassFilter filter = store.scrptMusic.GetComponent<AudioLowPassFilter>();
			Assert.True(filter.enabled);
			Click("Play");
			LANROREX_GameManager gm = store.scrptGameManager;
			// The fade lasts the time it is given: 0.5 s to black, 1 s black, 1 s back.
			TWEAK_FadeToBlack fade = null;
			float fStart = 0f, fBlack = 0f;
			Assert.True(Host.RunUntil(() =>
			{
				// ReferenceEquals tests the C# reference, while == null uses Unity's equality and
				// becomes true once the object is destroyed. So fStart is taken only when the fade
				// first appears, and the loop ends once the fade is gone.
				if (ReferenceEquals(fade, null) && (fade = UnityEngine.Object.FindObjectOfType<TWEAK_FadeToBlack>()) != null)
				{
					fStart = Time.realtimeSinceStartup;
				}
				fBlack = fBlack == 0f && fade != null && fade.guiTexture.color.a > 0.99f ? Time.realtimeSinceStartup : fBlack;
				return gm.state == AdditionnalCollection.eGameState.Play && fade == null;
			}, 10f));
			// 0.5 s to black gives the 0.45..0.75 window. The whole fade lasts 0.5 + 1 + 1 = 2.5
			// s, checked as 2.45..3.
			Assert.InRange(fBlack - fStart, 0.45f, 0.75f);
			Assert.InRange(Time.realtimeSinceStartup - fStart, 2.45f, 3f);
			Assert.False(filter.enabled);

			// Quality 4: four people on each straight block, the high-quality tree kept.
			TWEAK_PNJ_Placer[] placers = UnityEngine.Object.FindObjectsOfType<TWEAK_PNJ_Placer>().Where(p => p.gameObject.activeInHierarchy && p.tCreatedPnj != null).ToArray();
			Assert.NotEmpty(placers);
			Assert.All(placers, p => Assert.Equal(4, p.tCreatedPnj.Length));
			Assert.All(placers, p => Assert.NotNull(p.transform.parent.Find("TreeHQ")));
			AI_Pnj[] people = placers.SelectMany(p => p.tCreatedPnj).ToArray();
			Assert.All(people, p => Assert.Contains(p.pnjParent, placers.SelectMany(x => x.ttrsfPnjPos)));
			Transform[] coins = UnityEngine.Object.FindObjectsOfType<TWEAK_Rotator>().Where(r => r.gameObject.activeInHierarchy).Select(r => r.transform).ToArray();
			Quaternion[] rot = coins.Select(c => c.rotation).ToArray();
			Vector3[] pos = people.Select(p => p.transform.position).ToArray();
			Host.Run(1f);
			// After one second, at least one coin has turned and at least one person has moved.
			Assert.Contains(coins.Select((c, i) => c.rotation != rot[i]), b => b);
			Assert.Contains(people.Select((p, i) => p.transform.position != pos[i]), b => b);
			// A stroller placed from the pool walks at its own speed.
			AI_Pnj stroller = (AI_Pnj)store.scrptPoolManager.GetObject("Pnj_Stroller");
			stroller.ActivateObject(true);
			stroller.transform.position = store.scrptPlayer.transform.position + store.scrptPlayer.transform.forward * 10f;
			stroller.GetComponent<TWEAK_PNJ_Translator>().fSpeed = 3f;
			Vector3 vFrom = stroller.transform.position;
			Host.Run(1f);
			// At speed 3, one second should cover 3 units. The 2.4..3.6 range allows ±20% for
			// frame timing.
			Assert.InRange(Vector3.Distance(vFrom, stroller.transform.position), 2.4f, 3.6f);

			// Game sounds stop with the pause and come back slowed while slow motion lasts, those started during it too.
			store.scrptGlobalSound.PlaySound("ambiance_city");
			AudioSource src = store.scrptGlobalSound.GetComponents<AudioSource>().First(a => a.clip.name == "ambiance_city");
			// Slow motion at 0.6 sets the pitch of the playing sound, and of a sound started after
			// it.
			store.scrptSound.TimeScaleChange(0.6f);
			Assert.Equal(0.6f, src.pitch);
			store.scrptGlobalSound.PlaySound("coin_1");
			Assert.Equal(0.6f, store.scrptGlobalSound.GetComponents<AudioSource>().First(a => a.clip.name == "coin_1").pitch);
			Click("Pause");
			WaitFor<GUI_Pause>(3f);
			Assert.False(src.isPlaying);
			Assert.True(filter.enabled);
			// A fade while the game is paused goes through to its end.
			UnityEngine.Object.FindObjectOfType<LANROREX_InGameMenu>().FadeToBlack(0.2f, 0.3f, 0.2f);
			Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectOfType<TWEAK_FadeToBlack>() == null, 2f), "fade in pause");
			Click("Resume");
			Assert.True(Host.RunUntil(() => gm.state == AdditionnalCollection.eGameState.Play, 3f));
			Assert.True(src.isPlaying);
			// After resuming, the ambiance plays again and keeps the slowed pitch.
			Assert.Equal(0.6f, src.pitch);

			// A bar swings when the runner nears it, again once the pool has moved it away and placed it anew.
			AI_Player p = store.scrptPlayer;
			AI_Malus bar = (AI_Malus)store.scrptPoolManager.GetObject("Malus_Slide");
			Animation ani = bar.GetComponent<TWEAK_AnimTrigger>().aniAnimation;
			for (int i = 0; i < 2; i++)
			{
				bar.ActivateObject(true);
				bar.eMalusSide = p.GetPlayerSplineSide();
				// The bar is placed 15 units ahead in the runner's own lane, so the runner reaches
				// it.
				bar.transform.position = p.transform.position + p.transform.forward * 15f;
				Assert.True(Host.RunUntil(() => ani.IsPlaying("swing"), 2f), "swing " + i);
				bar.ActivateObject(false);
				Host.Run(0.1f);
				// Spins until the pool hands back this same bar, so the second pass checks a
				// reused bar rather than a new one.
				while (store.scrptPoolManager.GetObject("Malus_Slide") != bar) { }
			}
		}, 4);
	}
}
