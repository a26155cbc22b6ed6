// The host's running part: options, the frame loop at real pace, the commands and the text screen.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;
using AC = AdditionnalCollection;

namespace Example
{
	/// <summary>
	/// Command-line settings for a session, filled by Parse and read once by Game.Start.
	/// </summary>
	public class Options
	{
		public RuntimePlatform Platform = RuntimePlatform.WindowsPlayer;
		public bool GCluster;
		public bool StandAlone;
		public string PrefsFile;
		public string Server;

		/// <summary>
		/// Reads the arguments left to right. Options that carry a value take the next argument by
		/// advancing i, so "--prefs a.txt --gcluster" consumes three words. Any other word throws
		/// ArgumentException.
		/// </summary>
		public static Options Parse(string[] args)
		{
			Options o = new Options();
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
					// Enum.Parse is called with ignoreCase true, so the platform name may be
					// written in any case.
					case "--platform": o.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[++i], true); break;
					case "--gcluster": o.GCluster = true; break;
					case "--standalone": o.StandAlone = true; break;
					case "--prefs": o.PrefsFile = args[++i]; break;
					case "--server": o.Server = args[++i]; break;
					default: throw new ArgumentException("unknown option " + args[i]);
				}
			}
			return o;
		}

		/// <summary>
		/// The default is prefs.txt in a ".endless-runner" folder under the user profile. When the
		/// profile path is empty it falls back to "prefs/prefs.txt", relative to the working
		/// directory.
		/// </summary>
		public static string DefaultPrefsFile()
		{
			string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
			string dir = string.IsNullOrEmpty(home) ? "prefs" : Path.Combine(home, ".endless-runner");
			return Path.Combine(dir, "prefs.txt");
		}
	}

	public static class Game
	{
		// Where the text screen goes (Console.Out in the program; a StringWriter or nothing in tests).
		public static TextWriter Out = TextWriter.Null;

		/// <summary>
		/// Length of one frame in seconds, about 0.0167, so the loop paces itself to 60 frames a
		/// second.
		/// </summary>
		const float fFrame = 1f / 60f;
		static readonly Stopwatch swClock = Stopwatch.StartNew();
		/// <summary>
		/// The stopwatch time at which the next frame may start; Frame moves it forward by fFrame
		/// on each call.
		/// </summary>
		static double dNextFrame;
		/// <summary>
		/// Counts frames so that Watch can compare screens on every sixth frame only.
		/// </summary>
		static int iFrame;
		static string sScene = "";
		/// <summary>
		/// sPrintedScreens is the HUD-less text of the screens last printed. sPendingText is a
		/// newer text that has not settled yet.
		/// </summary>
		static string sPrintedScreens = "", sPendingText;
		/// <summary>
		/// dChange is when the pending change was first seen, and dTextChange is when the pending
		/// text last differed.
		/// </summary>
		static double dChange, dTextChange;
		static bool bPending;
		static double dNextRunLine;
		/// <summary>
		/// -1 means no game manager was seen on the previous frame.
		/// </summary>
		static int iLastState = -1;
		/// <summary>
		/// How many entries of Host.ExternalCalls and Host.OpenedUrls have already been printed, so
		/// each entry is printed once.
		/// </summary>
		static int iExternal, iUrls;

		/// <summary>
		/// Prepares the host for a session and loads the "Benchmark" scene. Platform and PrefsFile
		/// are set after Host.Reset. The scenes are registered before the first LoadLevel. The
		/// watch state is cleared so the first scene and screens are printed again.
		/// </summary>
		public static void Start(Options o)
		{
			if (!string.IsNullOrEmpty(o.Server))
			{
				// Setting HttpClient.DefaultProxy makes every HttpClient that has no proxy of its
				// own send its requests through this server.
				System.Net.Http.HttpClient.DefaultProxy = new System.Net.WebProxy(o.Server);
			}
			Host.Reset();
			Host.Platform = o.Platform;
			string prefs = o.PrefsFile ?? Options.DefaultPrefsFile();
			string dir = Path.GetDirectoryName(Path.GetFullPath(prefs));
			// Creates the folder that holds the prefs file, so that writing the file later finds
			// its directory.
			Directory.CreateDirectory(dir);
			Host.PrefsFile = prefs;
			LANROREX_StaticFunctions.bGClusterVersion = o.GCluster;
			LANROREX_StaticFunctions.bStandAloneVersion = o.StandAlone;
			Scenes.RegisterAll();
			sScene = "";
			sPrintedScreens = "";
			bPending = false;
			iLastState = -1;
			iExternal = iUrls = 0;
			Application.LoadLevel("Benchmark");
			// Starting the pace at the current time keeps the first Frame from sleeping or
			// counting itself late.
			dNextFrame = swClock.Elapsed.TotalSeconds;
		}

		#region Frames

		// One frame at 60 frames a second of real time, then the text screen is brought up to date.
		public static void Frame()
		{
			double now = swClock.Elapsed.TotalSeconds;
			// When the frame is early, the thread sleeps until the frame is due.
			if (dNextFrame > now)
			{
				System.Threading.Thread.Sleep(TimeSpan.FromSeconds(dNextFrame - now));
			}
			else if (now - dNextFrame > 0.25)
			{
				dNextFrame = now;
			}
			dNextFrame += fFrame;
			Host.Frame();
			iFrame++;
			Watch();
		}

		/// <summary>
		/// Runs frames until the given real time has passed. The do-while runs at least one frame
		/// even for 0 seconds, and one second gives about 60 frames at the paced rate.
		/// </summary>
		public static void RunFor(float seconds)
		{
			double end = swClock.Elapsed.TotalSeconds + seconds;
			do
			{
				Frame();
			}
			while (swClock.Elapsed.TotalSeconds < end);
		}

		/// <summary>
		/// Counts frames instead of time; Key uses it to hold an axis for a fixed number of frames.
		/// </summary>
		static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				Frame();
			}
		}

		#endregion

		#region Commands

		// Runs one command line; false once the game should quit.
		public static bool Execute(string line)
		{
			// Splits on spaces and tabs. Blank lines and lines that start with "#" are skipped
			// without echo and do not end the session.
			string[] a = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0 || a[0].StartsWith("#"))
			{
				return true;
			}
			Print("> " + line.Trim());
			try
			{
				switch (a[0].ToLowerInvariant())
				{
					case "wait": RunFor(Num(a[1])); break;
					case "click":
						int n;
						// A trailing number is read as a count only when at least two words come
						// before it. "click Play 2" clicks the second "Play", while "click 2"
						// looks for a button named "2".
						bool bN = a.Length > 2 && int.TryParse(a[a.Length - 1], out n);
						Click(string.Join(" ", a, 1, a.Length - (bN ? 2 : 1)), bN ? int.Parse(a[a.Length - 1]) : 1);
						break;
					// Rest keeps the typed text as written, inner spaces included, after the
					// command and the input name.
					case "type": Type(a[1], Rest(line, 2)); break;
					// Any word other than "on" unticks the box.
					case "check": Check(a[1], a[2] == "on"); break;
					case "key": Key(a[1]); break;
					case "axis":
						Host.SetAxis(a[1], Num(a[2]));
						// With a duration given, the axis is held for that many seconds and then
						// set back to 0.
						if (a.Length > 3)
						{
							RunFor(Num(a[3]));
							Host.SetAxis(a[1], 0f);
						}
						break;
					case "swipe": Swipe(a[1]); break;
					case "send": Send(a[1], a[2], a.Length > 3 ? Rest(line, 3) : null); break;
					case "pause": Host.ApplicationPause(a[1] == "on"); break;
					case "screen": Host.SetScreen(int.Parse(a[1]), int.Parse(a[2])); break;
					case "load": Application.LoadLevel(a[1]); break;
					case "show": Print(Render()); break;
					case "quit": return false;
					default: Print("? commands: wait S | click BUTTON [N] | type INPUT TEXT | check BOX on|off | key left|right|up|down | axis NAME V [S] | swipe DIR | send OBJ METHOD [ARG] | pause on|off | screen W H | load SCENE | show | quit"); break;
				}
			}
			catch (IndexOutOfRangeException)
			{
				Print("? missing argument");
			}
			catch (FormatException)
			{
				Print("? bad number");
			}
			return true;
		}

		// What follows the n first words of the line.
		static string Rest(string line, int n)
		{
			// Splitting into at most n+1 parts leaves everything after the first n words in the
			// last part. For "type Name  hi  there" with n = 2 the result is "hi  there". When
			// there are n words or fewer the result is "".
			string[] p = line.Trim().Split(new[] { ' ', '\t' }, n + 1, StringSplitOptions.RemoveEmptyEntries);
			return p.Length > n ? p[n] : "";
		}

		static float Num(string s)
		{
			// The invariant culture makes "0.5" parse the same on every system locale.
			return float.Parse(s, CultureInfo.InvariantCulture);
		}

		// Desktop: an axis pulse as a key press gives it (LANROREX_InputManager reacts to a change).
		static void Key(string dir)
		{
			// Only "left" and "right" choose the horizontal axis. "left" and "down" give -1; any
			// other word gives +1. The axis is held for three frames and then released for one
			// frame, so the release is also seen as a change.
			string axis = dir == "left" || dir == "right" ? "Horizontal" : "Vertical";
			Host.SetAxis(axis, dir == "left" || dir == "down" ? -1f : 1f);
			Frames(3);
			Host.SetAxis(axis, 0f);
			Frames(1);
		}

		// Mobile: a finger put down, moved fast, then lifted.
		static void Swipe(string dir)
		{
			// Any direction other than left, right or up is taken as down. The finger starts at
			// the screen centre and moves 120 pixels within one frame.
			Vector2 d = dir == "left" ? new Vector2(-120f, 0f) : dir == "right" ? new Vector2(120f, 0f) : dir == "up" ? new Vector2(0f, 120f) : new Vector2(0f, -120f);
			Vector2 p = new Vector2(Screen.width / 2f, Screen.height / 2f);
			Host.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began, position = p });
			Frame();
			Host.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Moved, position = p + d, deltaPosition = d });
			Frame();
			// Calling SetTouches with no touches is the lift, shown one frame after the move.
			Host.SetTouches();
			Frame();
		}

		static void Send(string obj, string method, string arg)
		{
			// Matches the exact name or the "(Clone)" name an instantiated copy gets. The first
			// match in Host.SceneObjects order is used.
			GameObject go = Host.SceneObjects.FirstOrDefault(g => g.name == obj || g.name == obj + "(Clone)");
			if (go == null)
			{
				Print("? no object " + obj);
			}
			else if (arg == null)
			{
				go.SendMessage(method, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				go.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
			}
		}

		/// <summary>
		/// Drops spaces and case, so "Play Again", "playagain" and "PLAY AGAIN" compare equal.
		/// </summary>
		static string Norm(string s)
		{
			return s.Replace(" ", "").ToLowerInvariant();
		}

		// Clicks the n-th shown button with that name or label (or picks that item of a shown list).
		public static bool Click(string name, int n = 1)
		{
			string k = Norm(name);
			foreach (GUI_Base scr in ShownScreens())
			{
				foreach (GameObject b in Buttons(scr))
				{
					if ((Norm(b.name) == k || Norm(ButtonText(b)) == k || Labels(b).Any(l => Norm(l) == k)) && --n == 0)
					{
						b.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
						return true;
					}
				}
				foreach (UIPopupList pop in scr.GetComponentsInChildren<UIPopupList>())
				{
					string item = pop.items.FirstOrDefault(i => Norm(i) == k);
					if (item != null && --n == 0)
					{
						pop.selection = item;
						return true;
					}
				}
			}
			Print("? no button " + name);
			return false;
		}

		/// <summary>
		/// Finds the first component on a shown screen whose normalized name, with the prefix
		/// removed, equals or ends with the asked name. For example "inputPassword" becomes
		/// "password", which matches both "password" and "word".
		/// </summary>
		static T Find<T>(string name, string prefix) where T : Component
		{
			string k = Norm(name);
			foreach (GUI_Base scr in ShownScreens())
			{
				foreach (T c in scr.GetComponentsInChildren<T>())
				{
					string s = Norm(c.name);
					if (s.StartsWith(prefix))
					{
						s = s.Substring(prefix.Length);
					}
					if (s == k || s.EndsWith(k))
					{
						return c;
					}
				}
			}
			return null;
		}

		// Types into a shown input, as a keyboard does: the old text is erased first.
		public static void Type(string name, string text)
		{
			UIInput input = Find<UIInput>(name, "input");
			if (input == null)
			{
				Print("? no input " + name);
				return;
			}
			// One backspace for each character already in the field comes before the new text, so
			// the field ends up holding only the new text.
			input.gameObject.SendMessage("OnInput", new string('\b', input.text.Length) + text, SendMessageOptions.DontRequireReceiver);
		}

		public static void Check(string name, bool on)
		{
			UICheckbox chk = Find<UICheckbox>(name, "chk");
			if (chk == null)
			{
				Print("? no checkbox " + name);
			}
			else if (chk.isChecked != on)
			{
				chk.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			}
		}

		#endregion

		#region Text screen

		/// <summary>
		/// Empty text is not printed. Each line is flushed so that it shows at once, even while the
		/// loop is sleeping.
		/// </summary>
		static void Print(string s)
		{
			if (!string.IsNullOrEmpty(s))
			{
				Out.WriteLine(s);
				Out.Flush();
			}
		}

		// The screens shown: active, and in place or on their way in (not parked aside, not on their way out).
		public static List<GUI_Base> ShownScreens()
		{
			List<GUI_Base> l = new List<GUI_Base>();
			foreach (GameObject go in Host.SceneObjects)
			{
				GUI_Base g = go.GetComponent<GUI_Base>();
				if (g != null && go.activeInHierarchy && !(g is GUI_Cursor))
				{
					TweenPosition tp = go.GetComponent<TweenPosition>();
					if ((tp != null && tp.enabled ? tp.to.x : go.transform.localPosition.x) == 0f)
					{
						l.Add(g);
					}
				}
			}
			return l;
		}

		/// <summary>
		/// Keeps buttons whose message component is enabled and whose collider is absent or
		/// enabled. Buttons that carry a UIInput are skipped, because inputs are typed into with
		/// Type instead.
		/// </summary>
		static IEnumerable<GameObject> Buttons(GUI_Base scr)
		{
			foreach (UIButtonMessage m in scr.GetComponentsInChildren<UIButtonMessage>())
			{
				Collider c = m.GetComponent<Collider>();
				if (m.enabled && (c == null || c.enabled) && m.GetComponent<UIInput>() == null)
				{
					yield return m.gameObject;
				}
			}
		}

		static IEnumerable<string> Labels(GameObject go)
		{
			// Covers the object itself and all its children, and drops empty texts.
			return go.GetComponentsInChildren<UILabel>().Select(l => l.text).Where(t => !string.IsNullOrEmpty(t));
		}

		/// <summary>
		/// Joins the button's labels with "/". With no labels it uses the first sprite's name, or
		/// the object name when that sprite name is empty. An active "goCheckBox" child adds "[x]".
		/// Click compares against this same text, so these marks are part of what must be typed.
		/// </summary>
		static string ButtonText(GameObject b)
		{
			string s = string.Join("/", Labels(b));
			if (s == "")
			{
				UISprite sp = b.GetComponentInChildren<UISprite>();
				s = sp != null && sp.spriteName != "" ? sp.spriteName : b.name;
			}
			Transform check = b.transform.Find("goCheckBox");
			if (check != null && check.gameObject.activeInHierarchy)
			{
				s += "[x]";
			}
			// The G-cluster cursor is over the button it has enlarged.
			return b.transform.localScale.x > 1.01f ? "(" + s + ")" : s;
		}

		/// <summary>
		/// Walks up from t, t included, and stops before root, so components on the screen's own
		/// root are not counted.
		/// </summary>
		static bool Under<T>(Transform t, Transform root) where T : Component
		{
			for (; t != null && t != root; t = t.parent)
			{
				if (t.GetComponent<T>() != null)
				{
					return true;
				}
			}
			return false;
		}

		public static string Render()
		{
			return Render(false);
		}

		/// <summary>
		/// Builds one block per shown screen. The first line has the screen name and the labels
		/// sitting directly under the screen, with "lbl" or "scrptLbl" removed from their names,
		/// for example "Score: 120". Labels under a high score or achievement window are grouped
		/// into one line per window. Labels inside buttons, inputs and popup lists are skipped,
		/// because those elements are listed on their own lines. With bNoHud the HUD shows as
		/// "[HUD]" only, so changing scores do not count as a screen change in Watch.
		/// </summary>
		static string Render(bool bNoHud)
		{
			StringBuilder sb = new StringBuilder();
			foreach (GUI_Base scr in ShownScreens())
			{
				if (bNoHud && scr is GUI_HUD)
				{
					sb.AppendLine("[HUD]");
					continue;
				}
				Transform root = scr.transform;
				List<string> head = new List<string>();
				Dictionary<Transform, List<string>> rows = new Dictionary<Transform, List<string>>();
				foreach (UILabel l in scr.GetComponentsInChildren<UILabel>())
				{
					if (l.text == "" || Under<UIButtonMessage>(l.transform, root) || Under<UIInput>(l.transform, root) || Under<UIPopupList>(l.transform, root))
					{
						continue;
					}
					Transform row = l.transform.parent;
					while (row != root && row.GetComponent<GUI_HighScoreWindow>() == null && row.GetComponent<GUI_AchievementWindow>() == null)
					{
						row = row.parent;
					}
					string s = l.text.Replace("\n", " ");
					if (row == root)
					{
						head.Add(l.name.Replace("scrptLbl", "").Replace("lbl", "") + ": " + s);
					}
					else
					{
						if (!rows.ContainsKey(row))
						{
							rows[row] = new List<string>();
						}
						rows[row].Add(s);
					}
				}
				sb.AppendLine("[" + scr.name.Replace("(Clone)", "") + "] " + string.Join(" | ", head));
				foreach (List<string> r in rows.Values)
				{
					sb.AppendLine("    " + string.Join(" | ", r));
				}
				List<string> more = new List<string>();
				foreach (UIInput i in scr.GetComponentsInChildren<UIInput>())
				{
					string sName = i.name.Replace("input", "");
					// Inputs whose name contains "Pass" show one star per character instead of the
					// text.
					more.Add(sName + "='" + (sName.Contains("Pass") ? new string('*', i.text.Length) : i.text) + "'");
				}
				foreach (UICheckbox c in scr.GetComponentsInChildren<UICheckbox>())
				{
					more.Add(c.name.Replace("chk", "") + "=" + (c.isChecked ? "on" : "off"));
				}
				foreach (UIPopupList p in scr.GetComponentsInChildren<UIPopupList>())
				{
					more.Add("list: " + string.Join(" ", p.items.Select(i => i == p.selection ? i + "*" : i)));
				}
				// GetFields returns the public fields. The public UISprite fields whose object is
				// active and has a sprite are shown by sprite name, with "sprt" removed from the
				// field name.
				foreach (System.Reflection.FieldInfo f in scr.GetType().GetFields())
				{
					UISprite sp = f.FieldType == typeof(UISprite) ? f.GetValue(scr) as UISprite : null;
					if (sp != null && sp.gameObject.activeInHierarchy && sp.spriteName != "")
					{
						more.Add(f.Name.Replace("sprt", "") + "=" + sp.spriteName);
					}
				}
				if (more.Count > 0)
				{
					sb.AppendLine("    " + string.Join("  ", more));
				}
				List<string> btns = Buttons(scr).Select(ButtonText).ToList();
				if (btns.Count > 0)
				{
					sb.AppendLine("    > " + string.Join("  ", btns));
				}
			}
			// TrimEnd removes the final line break; with no screen shown the result is "".
			return sb.ToString().TrimEnd();
		}

		// After each frame: scene loads, screen changes (printed once they settle), the web page's calls,
		// and during a run a line a second about the runner.
		static void Watch()
		{
			// The scene line is printed once each time Host.LoadedLevel changes to a new value
			// that is not null.
			if (Host.LoadedLevel != sScene && Host.LoadedLevel != null)
			{
				sScene = Host.LoadedLevel;
				Print("== scene " + sScene);
			}
			for (; iExternal < Host.ExternalCalls.Count; iExternal++)
			{
				Print("web page: " + Host.ExternalCalls[iExternal]);
			}
			for (; iUrls < Host.OpenedUrls.Count; iUrls++)
			{
				Print("open url: " + Host.OpenedUrls[iUrls]);
			}
			double now = swClock.Elapsed.TotalSeconds;
			// At 60 frames a second, every sixth frame means the screens are compared about ten
			// times a second.
			if (iFrame % 6 == 0)
			{
				string text = Render(true);
				// While a change is pending, the comparison goes on even if the text has gone back
				// to the printed one.
				if (text != sPrintedScreens || bPending)
				{
					if (!bPending)
					{
						bPending = true;
						dChange = dTextChange = now;
						sPendingText = text;
					}
					else if (text != sPendingText)
					{
						sPendingText = text;
						dTextChange = now;
					}
					// The change is printed once the HUD-less text has stayed the same for 0.3 s,
					// or 2.5 s after it first changed even if it keeps changing. Example: a change
					// at 1.0 s, a new text at 1.2 s and no more changes gives a print at the first
					// check at or after 1.5 s. The full Render, HUD included, is what gets
					// printed.
					if (now - dTextChange >= 0.3 || now - dChange >= 2.5)
					{
						bPending = false;
						sPrintedScreens = text;
						Print(text.Length > 0 ? Render() : "(no screen)");
					}
				}
			}
			LANROREX_VariableStore store = LANROREX_StaticFunctions.GetVariableStore();
			LANROREX_GameManager gm = store != null ? store.scrptGameManager : null;
			// Resetting the state makes the first state of a later game manager be treated as new.
			if (gm == null)
			{
				iLastState = -1;
				return;
			}
			// Any change of state is printed, except Preloading when it is the first state seen.
			if ((int)gm.state != iLastState && (iLastState != -1 || gm.state != AC.eGameState.Preloading))
			{
				Print("-- game " + gm.state);
			}
			iLastState = (int)gm.state;
			bool running = gm.state == AC.eGameState.Play || gm.state == AC.eGameState.Intro || gm.state == AC.eGameState.Tutorial || gm.state == AC.eGameState.LooseAnimation;
			// The run line is printed at most once a second of real time, only in the running
			// states and only while a player exists.
			if (running && store.scrptPlayer != null && now >= dNextRunLine)
			{
				dNextRunLine = now + 1.0;
				Print(RunLine(store.scrptPlayer));
			}
		}

		/// <summary>
		/// Letters for lanes 0, 1 and 2, in the order of the player's spline side.
		/// </summary>
		static readonly string[] tsLanes = { "L", "M", "R" };

		// lane, state, height, distance, the HUD, and what lies ahead in each lane (metres: what).
		public static string RunLine(AI_Player player)
		{
			Transform t = player.transform;
			int side = (int)player.GetPlayerSplineSide();
			List<KeyValuePair<float, string>>[] ahead = { new List<KeyValuePair<float, string>>(), new List<KeyValuePair<float, string>>(), new List<KeyValuePair<float, string>>() };
			foreach (GameObject go in Host.SceneObjects)
			{
				if (!go.activeInHierarchy || (go.layer != Scenes.LayerMalus && go.layer != Scenes.LayerBonus))
				{
					continue;
				}
				AI_Malus m = go.GetComponent<AI_Malus>();
				AI_Bonus b = go.GetComponent<AI_Bonus>();
				if ((m == null || !go.collider.enabled) && b == null)
				{
					continue;
				}
				Vector3 d = go.transform.position - t.position;
				float dist = d.magnitude;
				if (Vector3.Dot(d, t.forward) < -1f || dist > 60f)
				{
					continue;
				}
				// Obstacles know their lane; bonuses and walkers are placed by where they are.
				int lane = m != null && go.GetComponent<TWEAK_MovingPnj>() == null ? (int)m.eMalusSide
					: side + Mathf.RoundToInt(Vector3.Dot(d, t.right) / Scenes.W);
				string what = m == null ? (b.bonusType == AC.eBonusType.Coins ? "$" : "bone")
					: m.malusType == AC.eMalusType.Hole ? "HOLE(jump)" : m.malusType == AC.eMalusType.Slide ? "BAR(slide)"
					: go.GetComponent<TWEAK_MovingPnj>() != null ? "WALKER" : "WALL";
				for (int l = 0; l < 3; l++)
				{
					if (l == lane || (m != null && m.iCellSize == 3))
					{
						ahead[l].Add(new KeyValuePair<float, string>(dist, what));
					}
				}
			}
			StringBuilder sb = new StringBuilder();
			// The lane index is clamped only for this letter. The state is padded to five
			// characters and the height is shown with one decimal.
			sb.AppendFormat(CultureInfo.InvariantCulture, "run {0} {1,-5} h{2:0.0}", tsLanes[Mathf.Clamp(side, 0, 2)], player.GetPlayerState(), t.position.y);
			GUI_HUD hud = ShownScreens().OfType<GUI_HUD>().FirstOrDefault();
			if (hud != null)
			{
				sb.Append("  " + hud.lblScore.text + " " + hud.lblCoins.text + " " + hud.lblDistance.text);
			}
			for (int l = 0; l < 3; l++)
			{
				List<string> items = new List<string>();
				string coins = null;
				// The lists are sorted by distance. A run of coins shows as one entry at the
				// distance of its first coin: coins at 5, 7 and 9 m followed by a wall at 12 m
				// give "$5 WALL12". Each lane shows at most four entries, and the runner's lane is
				// marked with "*".
				foreach (KeyValuePair<float, string> kv in ahead[l].OrderBy(x => x.Key))
				{
					if (kv.Value == "$")
					{
						if (coins == null)
						{
							coins = "$" + Mathf.Max(0, Mathf.RoundToInt(kv.Key));
							items.Add(coins);
						}
						continue;
					}
					coins = null;
					items.Add(kv.Value + Mathf.Max(0, Mathf.RoundToInt(kv.Key)));
				}
				sb.Append(" | " + tsLanes[l] + (l == side ? "*" : "") + ": " + (items.Count == 0 ? "-" : string.Join(" ", items.Take(4))));
			}
			return sb.ToString();
		}

		#endregion
	}
}
