// From the start: start-up, main menu, options, sign in, register, skip (game-server stand-in in this process).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Example;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class MenuTests : IDisposable
{
	/// <summary>
	/// One server is started for the whole class and its port, returned by Start(0), goes into the
	/// URL. Accounts made by one test stay on it for the others, which is why the tests build
	/// player names from a fresh Guid.
	/// </summary>
	static readonly GameServer.Server server = new GameServer.Server();
	static readonly string sServer = "http://127.0.0.1:" + server.Start(0);
	/// <summary>
	/// xUnit builds a new instance of the class for every test, so each test gets its own prefs
	/// file, and Dispose deletes it afterwards.
	/// </summary>
	readonly string sPrefs = Path.Combine(Path.GetTempPath(), "menu-" + Guid.NewGuid() + ".txt");
	/// <summary>
	/// Captured when the instance is built, so Dispose can put back whatever default proxy was in
	/// place before the test.
	/// </summary>
	readonly IWebProxy oldProxy = HttpClient.DefaultProxy;

	/// <summary>
	/// Runs after every test and puts back the shared engine state that the other classes in the
	/// "Engine" collection expect: a reset host, no prefs file and WindowsPlayer as the platform.
	/// </summary>
	public void Dispose()
	{
		Host.Reset();
		Host.PrefsFile = null;
		Host.Platform = RuntimePlatform.WindowsPlayer;
		HttpClient.DefaultProxy = oldProxy;
		File.Delete(sPrefs);
	}

	// Starts the game on these prefs; the quality is set unless measured, so the benchmark is skipped.
	void Start(RuntimePlatform _platform = RuntimePlatform.WindowsPlayer, bool _bMeasure = false)
	{
		Game.Start(new Options { PrefsFile = sPrefs, Server = sServer, Platform = _platform });
		// The quality is written right after Game.Start and before Host runs any frame. A value
		// kept from an earlier start wins, because the key already exists.
		if (!_bMeasure && !PlayerPrefs.HasKey("iQuality"))
		{
			PlayerPrefs.SetInt("iQuality", 2);
		}
	}

	/// <summary>
	/// Returns the first shown screen of type T, or null when none is shown.
	/// </summary>
	static T Shown<T>() where T : GUI_Base
	{
		return Game.ShownScreens().OfType<T>().FirstOrDefault();
	}

	// Clicks a button (if any), then waits until screen T is in place.
	static T To<T>(string _sButton = null, float _fTimeout = 10f) where T : GUI_Base
	{
		if (_sButton != null)
		{
			Assert.True(Game.Click(_sButton), "no button " + _sButton + " in\n" + Game.Render());
		}
		// The screen counts as in place only once its TweenPosition is disabled, which means it
		// has stopped moving. The next click then lands on a screen that has settled. A failure
		// prints Game.Render() so the current screens can be seen.
		Assert.True(Host.RunUntil(() => Shown<T>() != null && !Shown<T>().GetComponent<TweenPosition>().enabled, _fTimeout), typeof(T).Name + " not shown:\n" + Game.Render());
		return Shown<T>();
	}

	[Fact]
	public void StartUpMeasuresTheQualityOnceAndReachesTheMainMenuWithOneOfEachManager()
	{
		// With no quality preset, the first start has to measure it. The loading screen shows
		// first, and the home screen is given 20 s.
		Start(_bMeasure: true);
		Assert.True(Host.RunUntil(() => Shown<GUI_Loading>() != null, 5f));
		To<GUI_Home>(null, 20f);
		Assert.Equal("MainMenu", Host.LoadedLevel);
		int iQuality = PlayerPrefs.GetInt("iQuality", -1);
		Assert.InRange(iQuality, 1, 4);
		// Each manager tag must match exactly one scene object once the main menu is reached, so a
		// manager created twice fails here.
		foreach (string sTag in new[] { "DataManager", "NetworkManager", "LANROREX_StoreKit", "LANROREX_ShareManager" })
		{
			Assert.Single(Host.SceneObjects.Where(g => g.tag == sTag));
		}

		// The next start keeps the quality found (here another one) and measures nothing
		int iKept = iQuality % 4 + 1;
		PlayerPrefs.SetInt("iQuality", iKept);
		Start();
		bool bMeasured = false;
		// The flag is ORed on every polled frame, so a change seen on any frame before the home
		// screen appears is still counted, even if the value later changes back.
		Assert.True(Host.RunUntil(() => { bMeasured |= PlayerPrefs.GetInt("iQuality") != iKept; return Shown<GUI_Home>() != null; }, 10f));
		Assert.False(bMeasured);
	}

	[Fact]
	public void MainMenuScreensComeAndGoBackThenPlayLoadsTheLevel()
	{
		Start();
		To<GUI_Home>(null, 15f);
		To<GUI_Home2>("NextPage");
		To<GUI_Options>("Options");
		To<GUI_Home2>("Back");
		To<GUI_Nonos>("Nonos");
		To<GUI_Home2>("Back");
		To<GUI_HighScore>("HighScore");
		To<GUI_Home2>("Back");
		To<GUI_Achievements>("Achievements");
		To<GUI_Home2>("Back");
		// Billz without being signed in asks to sign in first; the log-in screen goes back where it came from
		Assert.True(Game.Click("Billz"));
		Assert.Contains("You need to sign in", To<GUI_Confirmation>().scrptLblText.text);
		To<GUI_Login>("Sign in");
		To<GUI_Home2>("Back");
		// Back from GUI_Home2 leads to GUI_Home, so GUI_Nonos is then opened and closed from the
		// first menu page as well.
		To<GUI_Home>("Back");
		To<GUI_Nonos>("Nonos");
		To<GUI_Home>("Back");
		Assert.True(Game.Click("Play"));
		Assert.True(Host.RunUntil(() => Host.LoadedLevel == "Level1", 10f));
		// The level's menu works on the root that lived on, not on its prefab
		Assert.True(Host.RunUntil(() => Shown<GUI_BoostSelection>() != null, 30f));
		Assert.Same(GameObject.FindGameObjectWithTag("GUIRoot"), UnityEngine.Object.FindObjectOfType<LANROREX_InGameMenu>().goRoot);
	}

	[Fact]
	public void OptionsToggleAreKeptAcrossStartsAndVolumesFollow()
	{
		Start();
		To<GUI_Home>(null, 15f);
		To<GUI_Home2>("NextPage");
		// These are the defaults on a fresh prefs file: tutorial off, sound on and music on.
		GUI_Options options = To<GUI_Options>("Options");
		Assert.Equal(new[] { "picto_tuto_off", "picto_son_on", "picto_musique_on" }, new[] { options.sprtTutorial.spriteName, options.sprtSound.spriteName, options.sprtMusics.spriteName });
		LANROREX_Sound scrptSound = LANROREX_StaticFunctions.GetVariableStore().scrptSound;
		Assert.Equal(1f, scrptSound.fGlobaleSoundVolume);
		// With && a failed click skips the remaining ones, and the assert then fails.
		Assert.True(Game.Click("Tutorial") && Game.Click("Sound") && Game.Click("Music"));
		Assert.Equal(new[] { "picto_tuto_on", "picto_son_off", "picto_musique_off" }, new[] { options.sprtTutorial.spriteName, options.sprtSound.spriteName, options.sprtMusics.spriteName });
		Assert.Equal(0f, scrptSound.fGlobaleSoundVolume);
		Assert.Equal(0f, scrptSound.fGlobaleMusicVolume);
		TWEAK_Sound scrptPlayer = LANROREX_StaticFunctions.GetVariableStore().scrptGlobalSound;
		// A clip played through the global player takes the global sound volume, so with sound off
		// it plays at 0.
		AudioSource tap = scrptPlayer.CreateSoundInMap(scrptPlayer.gameObject, "Tap", false);
		scrptPlayer.PlaySound("Tap");
		Assert.Equal(0f, tap.volume);

		// This restarts on the same prefs file. The sound bank is fetched again afterwards instead
		// of reusing the reference taken before the restart.
		Start();
		To<GUI_Home>(null, 15f);
		scrptSound = LANROREX_StaticFunctions.GetVariableStore().scrptSound;
		Assert.Equal(0f, scrptSound.fGlobaleSoundVolume + scrptSound.fGlobaleMusicVolume);
		To<GUI_Home2>("NextPage");
		options = To<GUI_Options>("Options");
		Assert.Equal(new[] { "picto_tuto_on", "picto_son_off", "picto_musique_off" }, new[] { options.sprtTutorial.spriteName, options.sprtSound.spriteName, options.sprtMusics.spriteName });
		Assert.True(Game.Click("Music"));
		Assert.Equal(1f, scrptSound.fGlobaleMusicVolume);
		// The tutorial toggle is stored as bNeedTutorial, and 1 matches the "picto_tuto_on"
		// sprite.
		Assert.Equal(1, PlayerPrefs.GetInt("bNeedTutorial"));
	}

	[Fact]
	public void RegisterChecksEachFieldAndTakenNamesThenThePlayerSignsInAndIsRememberedAtTheNextStart()
	{
		// The name has eight hex characters taken from a Guid, so it stays unique on the
		// class-wide server. The mail is built from the name.
		string sName = "p" + Guid.NewGuid().ToString("N").Substring(0, 8), sMail = sName + "@mail.info";
		Start();
		To<GUI_Home>(null, 15f);
		To<GUI_Login>("Connect");
		GUI_Inscription reg = To<GUI_Inscription>("Register");
		// Each row holds a field, the value typed into it and the error key expected after
		// clicking Register. Fields keep their earlier values, so each row clears one check and
		// reveals the next. For example, after Pass "secret1" the error is still PASS_MISSING
		// because Pass2 is empty. Once the year is typed, the mismatch with "secret2" shows.
		// "short"/"short" then gives TOOSHORT, and "secret1" twice gives DATE_INVALID because the
		// day is still "x".
		string[][] tsSteps =
		{
			new[] { "Mail", "", "REGISTER_ERROR_MAIL_MISSING" }, new[] { "Mail", "bad@mail", "REGISTER_ERROR_MAIL_INVALID" },
			new[] { "Mail", sMail, "REGISTER_ERROR_PSEUDO_MISSING" }, new[] { "Pseudo", "ab", "REGISTER_ERROR_LOGIN_TOOSHORT" },
			new[] { "Pseudo", sName, "REGISTER_ERROR_PASS_MISSING" }, new[] { "Pass", "secret1", "REGISTER_ERROR_PASS_MISSING" },
			new[] { "Pass2", "secret2", "REGISTER_ERROR_DATE_MISSING" }, new[] { "DateDay", "x", "REGISTER_ERROR_DATE_MISSING" },
			new[] { "DateMonth", "5", "REGISTER_ERROR_DATE_MISSING" }, new[] { "DateYear", "1990", "REGISTER_ERROR_PASS_MISMATCH" },
			new[] { "Pass", "short", "REGISTER_ERROR_PASS_MISMATCH" }, new[] { "Pass2", "short", "REGISTER_ERROR_PASS_TOOSHORT" },
			new[] { "Pass", "secret1", "REGISTER_ERROR_PASS_MISMATCH" }, new[] { "Pass2", "secret1", "REGISTER_ERROR_DATE_INVALID" },
		};
		foreach (string[] step in tsSteps)
		{
			Game.Type(step[0], step[1]);
			Assert.True(Game.Click("Register"));
			// The label is asserted with no wait, so the error must already be set when Click
			// returns.
			Assert.Equal(Language.Get(step[2]), reg.lblError.text);
		}
		// A numeric day makes the date valid, so the next click goes to the server.
		Game.Type("DateDay", "17");
		// A sponsor reaches the server, which knows no such player
		Game.Type("Parrain", "nobody" + sName);
		Assert.True(Game.Click("Register"));
		// This error comes back from the server, so the test waits for the label to be filled.
		Assert.True(Host.RunUntil(() => reg.lblError.text != "", 10f));
		Assert.Equal(Language.Get("REGISTER_GENERIC_ERROR"), reg.lblError.text);
		Game.Type("Parrain", "");
		Assert.True(Game.Click("Register"));
		// With the sponsor cleared the registration succeeds, and the screen falls back to the
		// log-in screen.
		To<GUI_Login>();

		// The name or the mail taken by that player
		foreach (string[] taken in new[] { new[] { "other" + sMail, sName, "REGISTER_PSEUDO_ALREADY_USED" }, new[] { sMail, "other" + sName, "REGISTER_MAIL_ALREADY_USED" } })
		{
			To<GUI_Inscription>("Register");
			foreach (string[] kv in new[] { new[] { "Mail", taken[0] }, new[] { "Pseudo", taken[1] }, new[] { "Pass", "secret1" }, new[] { "Pass2", "secret1" }, new[] { "DateDay", "1" }, new[] { "DateMonth", "2" }, new[] { "DateYear", "1999" } })
			{
				Game.Type(kv[0], kv[1]);
			}
			Assert.True(Game.Click("Register"));
			Assert.True(Host.RunUntil(() => reg.lblError.text != "", 10f));
			Assert.Equal(Language.Get(taken[2]), reg.lblError.text);
			To<GUI_Login>("Back");
		}

		// Sign in: unknown player, bad password, then the right one
		GUI_Login login = Shown<GUI_Login>();
		// After each failed sign-in the remember box stays unchecked.
		foreach (string[] bad in new[] { new[] { "nobody" + sName, "secret1", "LOGIN_USERNOTEXISTERROR" }, new[] { sName, "secret9", "LOGIN_USERBADPASSWORDERROR" } })
		{
			Game.Type("Mail", bad[0]);
			Game.Type("Pass", bad[1]);
			Assert.True(Game.Click("Sign in"));
			Assert.True(Host.RunUntil(() => login.lblError.text == Language.Get(bad[2]), 10f), login.lblError.text);
			Assert.False(login.chkRemember.isChecked);
		}
		// The Mail field still holds the player name from the last bad row, so only the password
		// is typed again, and the sign-in goes through by name.
		Game.Type("Pass", "secret1");
		Assert.True(Game.Click("Sign in"));
		To<GUI_Home>();
		Assert.True(LANROREX_StaticFunctions.GetNetworkManager().GetIsLogged());
		// A new account starts with 500 billz.
		Assert.True(Host.RunUntil(() => Game.Render().Contains("Billz: 500"), 5f));
		To<GUI_Billz>("Billz");

		Start();
		To<GUI_Home>(null, 15f);
		// After the restart, the Mail field shows what was typed there before, which here is the
		// player name.
		login = To<GUI_Login>("Connect");
		// The mail is remembered, the password is not kept
		Assert.Equal(new[] { sName, "" }, new[] { login.inputMail.text, login.inputPass.text });
	}

	[Fact]
	public void SkippedSignInPlaysOfflineWithBillzNonosAndBestScoreKeptAcrossStarts()
	{
		// On Android the game opens on the log-in screen instead of the main menu.
		Start(RuntimePlatform.Android);
		To<GUI_Login>(null, 15f);
		// All buttons of the shown screens are searched. That first log-in screen has no Back, so
		// Skip is the only way on.
		Assert.Null(Game.ShownScreens().SelectMany(s => s.GetComponentsInChildren<UIButtonMessage>()).FirstOrDefault(b => b.name == "Back"));
		To<GUI_Home>("Skip");
		Assert.True(LANROREX_StaticFunctions.GetNetworkManager().GetOffLineMode());
		// The checks below show that 120 becomes the billz, 7 the nonos and 4500 the best score.
		// The 300 is not checked anywhere.
		LANROREX_StaticFunctions.GetDataManager().EndGameDatasLocal(120, 300, 7, 4500);
		Assert.True(Host.RunUntil(() => Game.Render().Contains("Billz: 120"), 5f));
		// The log-in screen opened from the menu goes back to it
		To<GUI_Login>("Connect");
		To<GUI_Home>("Back");

		// Skipping is not remembered, so the restart opens on the log-in screen again. The offline
		// values must still come back from the prefs file.
		Start(RuntimePlatform.Android);
		To<GUI_Login>(null, 15f);
		To<GUI_Home>("Skip");
		LANROREX_DataManager data = LANROREX_StaticFunctions.GetDataManager();
		Assert.Equal(new[] { 120, 7, 4500 }, new[] { data.GetNbBillz(), data.GetNbNonos(), data.GetMaxScore() });
		Assert.Contains("NonosAmount: 7", Game.Render());
	}
}
