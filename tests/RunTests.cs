// Through the program as it starts: boost selection, a run, boosts in a run, pause, end of a run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Example;
using UnityEngine;
using Xunit;
using AC = AdditionnalCollection;
using Object = UnityEngine.Object;

/// <summary>
/// Drives the game end to end from its first screen through the boost selection into runs, checking
/// billz spent and given back, keys and swipes, track growth, boosts, pause and restart, and the
/// End screen. One server is started for the whole class on a free port, while each test gets its
/// own temporary prefs file, and Dispose resets the host, restores the proxy and deletes that file.
/// Every test calls ToBoostSelection first. SignInAndBuy and Buy then act on the boost selection,
/// and Play starts the run that Steer, Ahead and InLane read frame by frame. Steer keeps fNextMove
/// across calls to space out its key presses.
/// </summary>
[Collection("Engine")]
public class RunTests : IDisposable
{
	/// <summary>
	/// Static, so the server is created and started once, when the class is first used, and all
	/// tests of this class share it; Start(0) leaves the port choice to the server and returns the
	/// port, which sServer turns into the base address.
	/// </summary>
	static readonly GameServer.Server server = new GameServer.Server();
	static readonly string sServer = "http://127.0.0.1:" + server.Start(0);
	/// <summary>
	/// xUnit builds a new RunTests for each test, so every test writes its prefs to a fresh
	/// temporary file that Dispose deletes.
	/// </summary>
	readonly string sPrefs = Path.Combine(Path.GetTempPath(), "run-" + Guid.NewGuid() + ".txt");
	/// <summary>
	/// Captured at construction so Dispose can restore the default proxy if it was replaced during
	/// the test.
	/// </summary>
	readonly IWebProxy oldProxy = HttpClient.DefaultProxy;
	/// <summary>
	/// Real time before which Steer presses nothing; each press moves it 0.25 s ahead, so one
	/// obstacle gets one press rather than one per frame.
	/// </summary>
	float fNextMove;

	/// <summary>
	/// Runs after each test so nothing set by it, host state, prefs path, proxy or prefs file,
	/// carries into the next test of the Engine collection.
	/// </summary>
	public void Dispose()
	{
		Host.Reset();
		Host.PrefsFile = null;
		HttpClient.DefaultProxy = oldProxy;
		File.Delete(sPrefs);
	}

	/// <summary>
	/// Returns the first shown screen of type T, or null when none is shown, so it also serves as a
	/// visibility check inside WaitFor conditions.
	/// </summary>
	static T Shown<T>() where T : GUI_Base
	{
		return Game.ShownScreens().OfType<T>().FirstOrDefault();
	}

	/// <summary>
	/// Advances the host until the condition holds or _fTimeout runs out, and fails the test with
	/// _sWhat as the message when time runs out.
	/// </summary>
	static void WaitFor(Func<bool> _cond, float _fTimeout, string _sWhat)
	{
		Assert.True(Host.RunUntil(_cond, _fTimeout), _sWhat);
	}

	static LANROREX_VariableStore Store
	{
		get { return LANROREX_StaticFunctions.GetVariableStore(); }
	}

	// From the start to the boost selection; on a mobile platform the log-in screen is skipped (offline profile).
	void ToBoostSelection(RuntimePlatform _platform, int _iOfflineBillz)
	{
		// Each test starts a new game from here.
		Host.Reset();
		Game.Start(new Options { PrefsFile = sPrefs, Server = sServer, Platform = _platform });
		// The quality and billz prefs are written right after Start, before any screen is reached;
		// _iOfflineBillz is the balance the boost selection works with offline.
		PlayerPrefs.SetInt("iQuality", 2);
		EncryptedPlayerPrefs.SetInt("Billz", _iOfflineBillz);
		// Only WindowsPlayer goes straight to the home screen; on any other platform passed here
		// the log-in screen comes first and Skip leaves it.
		if (_platform != RuntimePlatform.WindowsPlayer)
		{
			WaitFor(() => Shown<GUI_Login>() != null, 30f, "log-in screen");
			Game.Click("Skip");
		}
		WaitFor(() => Shown<GUI_Home>() != null, 30f, "home");
		Assert.True(Game.Click("Play"));
		// Besides the screen itself, the rendered text must contain Magnet/100 before the method
		// returns, so callers can click the boost entries at once.
		WaitFor(() => Shown<GUI_BoostSelection>() != null && Game.Render().Contains("Magnet/100"), 30f, "boost selection");
	}

	// A new player registered on the server signs in from the boost selection and buys (or gives back) boosts there.
	void SignInAndBuy(params string[] _tsBoosts)
	{
		// An 8-character hex suffix from a new GUID keeps each registered player distinct on the
		// server that all tests of the class share.
		string sName = "run" + Guid.NewGuid().ToString("N").Substring(0, 8);
		LANROREX_StaticFunctions.GetNetworkManager().Register(sName + "@mail.example", sName, "secret1", "secret1", "1990", "5", "17", "", "girl", Store.gameObject, "None");
		// Two host seconds for the registration request to finish before the log-in screen is
		// opened.
		Host.Run(2f);
		Game.Click("Connect");
		WaitFor(() => Shown<GUI_Login>() != null, 3f, "log-in screen");
		Game.Type("Mail", sName + "@mail.example");
		Game.Type("Pass", "secret1");
		Game.Click("Sign in");
		// Waits for both the logged-in flag and the boost entries shown again, so Buy clicks on
		// the boost selection.
		WaitFor(() => LANROREX_StaticFunctions.GetNetworkManager().GetIsLogged() && Game.Render().Contains("Magnet/100"), 10f, "signed in");
		Buy(_tsBoosts);
	}

	static void Buy(params string[] _tsBoosts)
	{
		LANROREX_DataManager data = LANROREX_StaticFunctions.GetDataManager();
		foreach (string s in _tsBoosts)
		{
			// The count is read before each click and the wait is for any change, so the same loop
			// covers a buy (count up) and the give-back of a boost already held (count down); a
			// click that changes nothing fails after 5 s.
			int iCount = data.GetAllBoughtBoost().Count;
			Game.Click(s);
			WaitFor(() => data.GetAllBoughtBoost().Count != iCount, 5f, s);
		}
	}

	AI_Player Play()
	{
		Assert.True(Game.Click("Play"));
		// Returns only once the game is in Play and the runner in Run, so callers can press keys
		// or steer at once.
		WaitFor(() => Store.scrptGameManager.state == AC.eGameState.Play && Store.scrptPlayer.GetPlayerState() == AC.ePlayerState.Run, 10f, "running");
		return Store.scrptPlayer;
	}

	// Obstacles ahead, nearest first.
	static List<KeyValuePair<float, AI_Malus>> Ahead(AI_Player _p, float _fRange)
	{
		Transform t = _p.transform;
		List<KeyValuePair<float, AI_Malus>> l = new List<KeyValuePair<float, AI_Malus>>();
		foreach (AI_Malus m in Object.FindObjectsOfType<AI_Malus>())
		{
			Vector3 d = m.transform.position - t.position;
			// Projecting onto the runner's forward axis gives the distance ahead; an obstacle 8
			// units ahead and 2 to the side gives 8.
			float fAhead = Vector3.Dot(d, t.forward);
			// Only active obstacles with an enabled collider count; the lower bound of -1 keeps
			// one the runner is just passing, and anything at _fRange or beyond is left out.
			if (m.gameObject.activeInHierarchy && m.collider.enabled && fAhead > -1f && fAhead < _fRange)
			{
				l.Add(new KeyValuePair<float, AI_Malus>(fAhead, m));
			}
		}
		// Sorted by that distance, so the first entry is the nearest.
		return l.OrderBy(kv => kv.Key).ToList();
	}

	static bool InLane(AI_Player _p, AI_Malus _m, int _iOffset)
	{
		// The side offset divided by Scenes.W is in lanes: 0 is the runner's lane, -1 the lane to
		// its left, 1 the lane to its right.
		float fSide = Vector3.Dot(_m.transform.position - _p.transform.position, _p.transform.right) / Scenes.W;
		// An obstacle with iCellSize 3 counts as in every lane; otherwise the offset must be
		// within 0.6 of the lane asked for, or within 1 for one with TWEAK_MovingPnj. E.g. at 1.4
		// lanes to the right it is in lane 1 (|1.4 - 1| = 0.4) but not in lane 0.
		return _m.iCellSize == 3 || Mathf.Abs(fSide - _iOffset) < (_m.GetComponent<TWEAK_MovingPnj>() != null ? 1f : 0.6f);
	}

	/// <summary>
	/// Steer calls this every frame, so each axis it sets lasts only until its next call.
	/// </summary>
	static void Release()
	{
		Host.SetAxis("Horizontal", 0f);
		Host.SetAxis("Vertical", 0f);
	}

	// One frame of a careful player on the keys: jump holes, slide under bars, leave a lane a wall blocks.
	void Steer(AI_Player _p)
	{
		// Releasing first makes every press last one frame, and leaves the keys up on every early
		// return.
		Release();
		AC.ePlayerState state = _p.GetPlayerState();
		// Does nothing in Idle or Intro, or while the last press still holds it back.
		if (state == AC.ePlayerState.Idle || state == AC.ePlayerState.Intro || Time.realtimeSinceStartup < fNextMove)
		{
			return;
		}
		// Looks 14 units ahead and takes the nearest obstacle in the runner's own lane.
		List<KeyValuePair<float, AI_Malus>> l = Ahead(_p, 14f);
		KeyValuePair<float, AI_Malus> kv = l.FirstOrDefault(x => InLane(_p, x.Value, 0));
		// With nothing in the lane, or a Slide obstacle while not in Run, it waits until the
		// runner is back in Run.
		if (kv.Value == null || (state != AC.ePlayerState.Run && kv.Value.malusType == AC.eMalusType.Slide))
		{
			return;
		}
		// A hole is jumped when nearer than 5 units while running, or nearer than 9 in any other
		// state.
		if (kv.Value.malusType == AC.eMalusType.Hole && kv.Key < (state == AC.ePlayerState.Run ? 5f : 9f))
		{
			Host.SetAxis("Vertical", 1f);
		}
		else if (kv.Value.malusType == AC.eMalusType.Slide && kv.Key < 7f)
		{
			Host.SetAxis("Vertical", -1f);
		}
		else if (kv.Value.malusType == AC.eMalusType.Stop && kv.Key < 12f)
		{
			// For a wall (Stop) within 12 units, the side is cast to 0..2 and Blocking(o) counts
			// the walls within 12 in lane offset o.
			int iSide = (int)_p.GetPlayerSplineSide();
			Func<int, int> Blocking = o => l.Count(x => x.Key < 12f && x.Value.malusType == AC.eMalusType.Stop && InLane(_p, x.Value, o));
			// Only moves that stay on sides 0..2 are kept and the one with fewest walls wins; LINQ
			// OrderBy is stable, so -1 wins ties. E.g. on side 1 with a wall in the own lane and
			// one on the left, Blocking(-1) = 1 and Blocking(1) = 0, so the runner goes right.
			int iTo = new[] { -1, 1 }.Where(o => iSide + o >= 0 && iSide + o <= 2).OrderBy(Blocking).First();
			// Blocking(0) is at least 1 here, since the nearest obstacle is a wall in this lane;
			// the runner moves only if the target lane has fewer walls.
			if (Blocking(iTo) >= Blocking(0))
			{
				return;
			}
			Host.SetAxis("Horizontal", iTo);
		}
		else
		{
			// Other obstacle types, or ones still farther off, get no press, and fNextMove stays
			// as it is.
			return;
		}
		// Only after a press is the next one held back, by 0.25 s of real time.
		fNextMove = Time.realtimeSinceStartup + 0.25f;
	}

	[Fact]
	public void OfflineBoostsAreBoughtAndGivenBackTwoAtMostAndShortBillzAskForMore()
	{
		ToBoostSelection(RuntimePlatform.Android, 400);
		LANROREX_DataManager data = LANROREX_StaticFunctions.GetDataManager();
		string[] tsClicks = { "Magnet", "SlowMotion", "ExtraLife", "Magnet", "ExtraLife", "BillzX2", "SlowMotion", "BillzX2" };
		// Balance after each click, from 400: Magnet costs 100, SlowMotion 150, ExtraLife 250. A
		// third boost is refused with two held (ExtraLife at 150 stays 150). A click on a held
		// boost gives it back (Magnet 150 to 250, SlowMotion 0 to 150). BillzX2 with 150 left
		// changes nothing.
		int[] tiBillz = { 300, 150, 150, 250, 0, 0, 150, 150 };
		for (int i = 0; i < tsClicks.Length; i++)
		{
			Assert.True(Game.Click(tsClicks[i]));
			// A tenth of a second lets each click take effect before the balance is read.
			Host.Run(0.1f);
			Assert.Equal(tiBillz[i], EncryptedPlayerPrefs.GetInt("Billz"));
		}
		// Only the ExtraLife boost is left, under the type LifeX3.
		Assert.Equal(new[] { AC.eBoostType.LifeX3 }, data.GetAllBoughtBoost().Select(b => b.boostType));
		// The last BillzX2 click, short of billz, brings up the confirmation with the balance of
		// 150 shown.
		WaitFor(() => Shown<GUI_Confirmation>() != null, 3f, "not enough billz");
		Assert.Contains("Billz: 150", Game.Render());
	}

	[Fact]
	public void RunGrowsItsTrackTakesKeysAndBillzAndEndsOnAnObstacleWithItsValuesSavedAndCounted()
	{
		// With no billz at the start, the billz saved at the end equal the coins of this run.
		ToBoostSelection(RuntimePlatform.WindowsPlayer, 0);
		AI_Player p = Play();
		GUI_HUD hud = Shown<GUI_HUD>();
		// Moves once the track ahead is clear.
		int iDir = 0;
		WaitFor(() =>
		{
			Steer(p);
			// iDir points to a side the runner can move to: right from Left, left from any other
			// side.
			iDir = p.GetPlayerSplineSide() == AC.eSide.Left ? 1 : -1;
			// Steers past obstacles until the runner is past 5 m, running, with nothing within 30
			// units ahead, so the keys below meet no obstacle.
			return Store.scrptGameManager.GetTotalDistance() > 5 && p.GetPlayerState() == AC.ePlayerState.Run && !Ahead(p, 30f).Any();
		}, 15f, "a clear stretch");
		// Clears any axis Steer left set before the keys are sent.
		Release();
		int iSide = (int)p.GetPlayerSplineSide();
		Game.Execute(iDir < 0 ? "key left" : "key right");
		Assert.Equal(iSide + iDir, (int)p.GetPlayerSplineSide());
		Game.Execute("key down");
		Assert.Equal(AC.ePlayerState.Slide, p.GetPlayerState());
		Game.Execute("key up"); // buffered until the runner gets up
		// The jump is checked by state and by a height over 2, within 2 s.
		WaitFor(() => p.GetPlayerState() == AC.ePlayerState.Jump && p.transform.position.y > 2f, 2f, "buffered jump");
		// A nonos put 1.5 units ahead gives the nonos count checked on the End screen something to
		// count.
		PutAhead(p, "Bonus_Nonos");

		// Distinct root-level active blocks seen while steering for up to 12 s; at least 4 shows
		// the track is built on as the runner advances. The loop stops early if the run ends.
		HashSet<AI_Block> blocks = new HashSet<AI_Block>();
		Host.RunUntil(() =>
		{
			Steer(p);
			foreach (AI_Block b in Object.FindObjectsOfType<AI_Block>().Where(b => b.gameObject.activeInHierarchy && b.transform.parent == null))
			{
				blocks.Add(b);
			}
			return Store.scrptGameManager.state != AC.eGameState.Play;
		}, 12f);
		Assert.True(blocks.Count >= 4);
		// The HUD distance label is the total distance with a " m" suffix.
		Assert.Equal(Store.scrptGameManager.GetTotalDistance() + " m", hud.lblDistance.text);

		// Left alone the runner meets an obstacle; the End screen counts the score up and shows the nonos with the one taken.
		Release();
		WaitFor(() => Store.scrptGameManager.state != AC.eGameState.Play, 20f, "an obstacle ends the run");
		// The HUD values are read once the run is over; the coins label drops its first character
		// so it compares with the End screen and the saved billz as a plain number.
		string sScore = hud.lblScore.text, sCoins = hud.lblCoins.text.Substring(1), sDistance = hud.lblDistance.text;
		WaitFor(() => Shown<GUI_End>() != null, 5f, "end screen");
		GUI_End end = Shown<GUI_End>();
		List<string> lScores = new List<string>();
		// The condition always returns false, so the End score label is sampled every frame for
		// the whole 1.5 s.
		Host.RunUntil(() =>
		{
			lScores.Add(end.lblTotalScore.text);
			return false;
		}, 1.5f);
		// More than two distinct values shows the score counted up rather than jumping to the
		// total, and the last sample must match the HUD score.
		Assert.True(lScores.Distinct().Count() > 2, "score counted up: " + string.Join(",", lScores.Distinct()));
		Assert.Equal(sScore, lScores.Last());
		Assert.Equal(sCoins, end.lblCoins.text);
		Assert.Equal(sDistance, end.lblDistance.text);
		LANROREX_DataManager data = LANROREX_StaticFunctions.GetDataManager();
		// The score is saved as the best score with " pts"; billz equal the run's coins because
		// the test started with none.
		Assert.Equal(sScore, data.GetMaxScore() + " pts");
		Assert.Equal(sCoins, data.GetNbBillz().ToString());
		Assert.True(data.GetNbNonos() > 0);
		Assert.Equal(data.GetNbNonos().ToString(), end.lblNonosAmount.text);
	}

	[Fact]
	public void OnlineBoostsPauseRestartAndEndGoThroughTheServerWithRanksAndARetryWhenItFails()
	{
		ToBoostSelection(RuntimePlatform.WindowsPlayer, 0);
		LANROREX_DataManager data = LANROREX_StaticFunctions.GetDataManager();
		// A second Magnet click gives the first back, so only BillzX2 is held, with 300 billz
		// left.
		SignInAndBuy("Magnet", "Magnet", "BillzX2");
		Assert.Equal(300, data.GetNbBillz());

		// Pause: resume, options and back, restart with its confirmation (a new play on the server).
		Play();
		// Id of the current play on the server, compared after the restart.
		string sPlay = data.sCurGameId;
		// Each click is followed by 0.6 s; time stays stopped at every step but Resume, also after
		// Restart is confirmed, which leads back to the boost selection.
		foreach (string s in new[] { "Pause", "Resume", "Pause", "Options", "Back", "Restart", "Yes" })
		{
			Assert.True(Game.Click(s), s);
			Host.Run(0.6f);
			Assert.Equal(s == "Resume" ? 1f : 0f, Time.timeScale);
		}
		Assert.NotNull(Shown<GUI_BoostSelection>());
		Play();
		// A new play id shows the restart began a new play on the server.
		Assert.NotEqual(sPlay, data.sCurGameId);
		Assert.True(Game.Click("Pause"), "pause button after a restart");
		Game.Click("Resume");

		// The server refuses the end of an unknown play: retry confirmation; a retry with the play known gives the ranks.
		sPlay = data.sCurGameId;
		// The id is swapped so the end of this run, reached without steering, names a play the
		// server refuses; 40 s leaves time for the run to end on its own.
		data.sCurGameId = "unknown";
		WaitFor(() => Shown<GUI_Confirmation>() != null, 40f, "retry confirmation");
		// The real id is put back before Retry, so the second request is accepted and the End
		// screen shows the ranks.
		data.sCurGameId = sPlay;
		Assert.True(Game.Click("Retry"));
		GUI_End end = null;
		// The assignment inside the condition keeps the End screen found on the frame the
		// condition holds.
		WaitFor(() => (end = Shown<GUI_End>()) != null && Shown<GUI_Confirmation>() == null && end.lblRankScore.text == "1", 10f, "ranks");
		Assert.Equal(300 + int.Parse(end.lblCoins.text) + 10, data.GetNbBillz());

		// Restart from the End screen: the pause button is back.
		Game.Click("Restart");
		WaitFor(() => Shown<GUI_BoostSelection>() != null, 3f, "boost selection");
		Play();
		Assert.True(Game.Click("Pause"), "pause button after a loss and restart");
	}

	[Fact]
	public void SwipesAndBoostsOnMobileSlowMotionRecoversAndExtraLifeRevivesThenBackToTheMenu()
	{
		// The 400 billz pay for SlowMotion (150) and ExtraLife (250).
		ToBoostSelection(RuntimePlatform.Android, 400);
		Game.Click("SlowMotion");
		Game.Click("ExtraLife");
		AI_Player p = Play();
		Game.Execute("swipe left");
		Assert.Equal(AC.eSide.Left, p.GetPlayerSplineSide());
		Game.Execute("swipe up");
		Assert.Equal(AC.ePlayerState.Jump, p.GetPlayerState());

		// The HUD icon of the SlowMotion boost, clicked by its sprite name.
		TWEAK_BoostIcone icon = Shown<GUI_HUD>().GetComponentsInChildren<TWEAK_BoostIcone>().Single(b => b.scrptBoost.boostType == AC.eBoostType.SlowMotion);
		Assert.True(Game.Click(icon.spriteIcone.spriteName));
		Host.Run(0.2f);
		// Time runs at 0.6, and at least one playing sound is pitched to 0.6 as well.
		Assert.Equal(0.6f, Time.timeScale, 3);
		Assert.Contains(Object.FindObjectsOfType<AudioSource>(), a => a.isPlaying && Mathf.Approximately(a.pitch, 0.6f));
		// Led into an obstacle, the runner is revived on open track.
		WaitFor(() =>
		{
			// The nearest obstacle within 15 units; while it sits in another lane and the runner
			// is in Run, a swipe moves toward it, left if it is one lane to the left, else right,
			// until the hit starts the LooseAnimation state.
			KeyValuePair<float, AI_Malus> o = Ahead(p, 15f).FirstOrDefault();
			if (o.Value != null && !InLane(p, o.Value, 0) && p.GetPlayerState() == AC.ePlayerState.Run)
			{
				Game.Execute(InLane(p, o.Value, -1) ? "swipe left" : "swipe right");
			}
			return Store.scrptGameManager.state == AC.eGameState.LooseAnimation;
		}, 20f, "a hit");
		// At the hit, time is back at normal speed.
		Assert.Equal(1f, Time.timeScale);
		WaitFor(() => Store.scrptGameManager.state == AC.eGameState.Play, 3f, "revived");
		// Revived within 3 s, the runner has no obstacle in its lane for 20 units ahead.
		Assert.DoesNotContain(Ahead(p, 20f), kv => InLane(p, kv.Value, 0));
		// The slow motion must then be over within 20 s: normal time and every playing sound back
		// at pitch 1.
		WaitFor(() => Time.timeScale == 1f && Object.FindObjectsOfType<AudioSource>().All(a => !a.isPlaying || a.pitch == 1f), 20f, "slow motion over");

		// Pause, back to the menu, confirm, with 0.6 s after each click.
		foreach (string s in new[] { "Pause", "GoBackToMenu", "Yes" })
		{
			Assert.True(Game.Click(s), s);
			Host.Run(0.6f);
		}
		WaitFor(() => Host.LoadedLevel == "MainMenu" && Shown<GUI_Home>() != null, 20f, "main menu");
	}

	[Fact]
	public void TrackTakesFullMalusListsARefilledPoolTheHoleInUseTheBonusTrailAndEveryRow()
	{
		ToBoostSelection(RuntimePlatform.WindowsPlayer, 0);
		Play();
		// Ten maluses from fractions that do not give whole counts: every list is full
		LANROREX_MalusStore store = Object.FindObjectOfType<LANROREX_MalusStore>();
		// Ten maluses per difficulty, then ComputeMalusArray is run again by message; no malus
		// list may keep a null slot.
		store.iNbMalusPerDifficulty = 10;
		store.gameObject.SendMessage("ComputeMalusArray");
		Assert.All(store.tMalusList, l => Assert.DoesNotContain(null, l.malus));

		// Asked by index past what it holds, the pool fills up again
		LANROREX_PoolManager pool = Store.scrptPoolManager;
		// Index of the coin prefab in the pool's arrays.
		int iCoin = Array.FindIndex(pool.tObjects, o => o.name == "Bonus_Coin");
		// i runs from 0 to the pool's coin count inclusive, one request more than the pool holds,
		// and every request must still return an object.
		for (int i = 0; i <= pool.tiNbObjectInPool[iCoin]; i++)
		{
			Assert.NotNull(pool.GetObject(iCoin));
		}

		// A flipped block hides the hole of its flipped order, even after its fillers were shown
		TWEAK_BlockTrouPosition holes = Object.FindObjectsOfType<TWEAK_BlockTrouPosition>().First(h => h.gameObject.activeInHierarchy);
		// The first active hole block has its fillers shown, then its flipped hole set is taken
		// before hole 0 is disabled.
		holes.EnableBlockFiller();
		GameObject[] tFlipped = holes.GetBlockHoles(true);
		holes.DisableHole(0);
		// Disabling hole 0 hides hole 0 of the flipped set while the unflipped one stays visible.
		Assert.False(tFlipped[0].renderer.enabled);
		Assert.True(holes.tgoBlockHole[0].renderer.enabled);

		// Obstacles go on any row of a block, the last ones too
		AI_Block[] blocks = Object.FindObjectsOfType<AI_Block>().Where(b => b.gameObject.activeInHierarchy && b.scrptPreviousBlock != null && b.GetBlockType() != AC.eBlockType.T).ToArray();
		for (int i = 0; i < 30; i++)
		{
			blocks[i % blocks.Length].InitElementPlacer();
		}
		// 1.5 s for the placers to put their elements out.
		Host.Run(1.5f);
		TWEAK_ElementPlacer[] placers = Object.FindObjectsOfType<TWEAK_ElementPlacer>().Where(x => x.gameObject.activeInHierarchy).ToArray();
		// Reference equality ties a malus to the element array of a placer's last row, so at least
		// one obstacle must sit on a last row.
		Assert.Contains(Object.FindObjectsOfType<AI_Malus>(), m => m.gameObject.activeInHierarchy && placers.Any(x => ReferenceEquals(m.tElementsPos, x.tElementsPos.Last().element)));

		// The first bonus row of a block goes on from the last one of the block before
		// (a side other than the new placers' first one when the track has it)
		AI_Block next = blocks.Where(b => b.scrptPreviousBlock.GetScrptElementPlacer() != null).OrderBy(b => b.scrptPreviousBlock.GetScrptElementPlacer().GetLastBonusSide() == 0).First();
		int iLastSide = next.scrptPreviousBlock.GetScrptElementPlacer().GetLastBonusSide();
		List<TWEAK_ElementPlacer> lPlacers = new List<TWEAK_ElementPlacer>();
		for (int i = 0; i < 5; i++)
		{
			// Five new placements of the same block; each placer's first row must leave its
			// element on iLastSide inactive.
			next.InitElementPlacer();
			lPlacers.Add(next.GetScrptElementPlacer());
		}
		Host.Run(0.5f);
		Assert.All(lPlacers, x => Assert.False(x.tElementsPos[0].element[iLastSide].gameObject.activeSelf));
	}

	// A bonus from the pool, as an element placer takes one, put in the runner's path.
	static void PutAhead(AI_Player _p, string _sBonus)
	{
		// Takes the bonus by name from the pool, activates it and gives it an element placer as
		// placed bonuses have, then sets it 1.5 units ahead on the runner's forward axis.
		AI_Bonus b = Store.scrptPoolManager.GetObject(_sBonus).GetComponent<AI_Bonus>();
		b.ActivateObject(true);
		b.scrptElementPlacer = Object.FindObjectsOfType<TWEAK_ElementPlacer>().First();
		b.transform.position = _p.transform.position + _p.transform.forward * 1.5f;
	}

	[Fact]
	public void BillzX2AndNonosX2DoubleWhatIsTakenAndTheMagnetPullsBonusesIn()
	{
		ToBoostSelection(RuntimePlatform.WindowsPlayer, 0);
		// A new signed-in player buys BillzX2 and NonosX2.
		SignInAndBuy("BillzX2", "NonosX2");
		AI_Player p = Play();
		GUI_HUD hud = Shown<GUI_HUD>();
		foreach (string s in new[] { "Bonus_Coin", "Bonus_Nonos" })
		{
			string sCoins = hud.lblCoins.text;
			PutAhead(p, s);
			Host.Run(0.2f);
			// A coin raises the HUD count, shown as X then the number, by 2; a nonos leaves it
			// unchanged.
			Assert.Equal(s == "Bonus_Coin" ? "X" + (int.Parse(sCoins.Substring(1)) + 2) : sCoins, hud.lblCoins.text);
		}
		GUI_End end = null;
		// Left alone the runner ends the run; the wait lasts until the rank label is filled.
		WaitFor(() => (end = Shown<GUI_End>()) != null && !string.IsNullOrEmpty(end.lblRankScore.text), 30f, "end screen with the ranks");
		int iNonos = LANROREX_StaticFunctions.GetDataManager().GetNbNonos();
		// Doubled nonos give an even count of at least 2.
		Assert.True(iNonos >= 2 && iNonos % 2 == 0, iNonos + " nonos");
		Assert.Equal(iNonos.ToString(), end.lblNonosAmount.text);

		// Another run with the magnet: a bonus within its reach is pulled onto the runner and taken.
		Game.Click("Restart");
		WaitFor(() => Shown<GUI_BoostSelection>() != null, 3f, "boost selection");
		Buy("Magnet");
		p = Play();
		// The magnet's HUD icon, found by its boost type Aimant.
		TWEAK_BoostIcone icon = Shown<GUI_HUD>().GetComponentsInChildren<TWEAK_BoostIcone>().Single(b => b.scrptBoost.boostType == AC.eBoostType.Aimant);
		string sBefore = hud.lblCoins.text;
		Assert.True(Game.Click(icon.spriteIcone.spriteName));
		TWEAK_TranslateToObject pull = null;
		// Steers until an object with a TWEAK_TranslateToObject component shows up, kept as pull.
		WaitFor(() => { Steer(p); return (pull = Object.FindObjectsOfType<TWEAK_TranslateToObject>().FirstOrDefault()) != null; }, 10f, "a bonus pulled");
		AI_Bonus pulled = pull.GetComponent<AI_Bonus>();
		// That bonus must turn inactive and the coin label change within 3 s.
		WaitFor(() => { Steer(p); return !pulled.gameObject.activeInHierarchy && hud.lblCoins.text != sBefore; }, 3f, "the pulled bonus taken");
	}
}
