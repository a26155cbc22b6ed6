// The screen prefabs of the menus: the generic fill (Ui.Screen) plus what each screen needs besides.
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Example
{
	/// <summary>
	/// Each public method returns the prefab for one screen type: the generic fill from Ui.Screen,
	/// plus the setup passed to Make for that screen.
	/// </summary>
	public static class Screens
	{
		/// <summary>
		/// Kept apart from the Scenes cache and keyed by the screen type's name.
		/// </summary>
		static readonly Dictionary<string, Object> dCache = new Dictionary<string, Object>();

		/// <summary>
		/// Since the key is typeof(T).Name, each screen type is built once. special and
		/// buttonFields take effect only on that first build, and later calls return the stored
		/// object whatever they pass. A destroyed entry compares equal to null and is built again.
		/// </summary>
		static T Make<T>(System.Action<T> special = null, Dictionary<string, string> buttonFields = null) where T : GUI_Base
		{
			Object o;
			string key = typeof(T).Name;
			if (!dCache.TryGetValue(key, out o) || o == null)
			{
				o = Ui.Screen<T>(true, special, buttonFields);
				dCache[key] = o;
			}
			return (T)o;
		}

		// A billz counter (screens with a billz button show the player's billz).
		static void BillzCounter(GameObject screen)
		{
			// The counter label starts at 0, and a TWEAK_BillzUpdater on it updates it.
			Ui.Label(screen, "lblBillz", "0").gameObject.AddComponent<TWEAK_BillzUpdater>();
		}

		// The log-in button's look follows the log-in state; hidden in the G-cluster build.
		static GameObject ConnectButton(GameObject screen)
		{
			// A goBtnConnect child whose handler controls the img, bg and frame sprites. The
			// button sends OnBtnConnectClicked to the screen, and what Ui.MakeButton returns is
			// passed back so Home2 can find the label inside.
			GameObject go = Ui.Child(screen, "goBtnConnect");
			TWEAK_BtnLoginSpriteHandler h = go.AddComponent<TWEAK_BtnLoginSpriteHandler>();
			h.sprtLoginImg = Ui.Sprite(go, "img", "log_out");
			h.sprtLoginBg = Ui.Sprite(go, "bg", "bg");
			h.sprtLoginCadre = Ui.Sprite(go, "frame", "frame");
			go.AddComponent<TWEAK_GClusterModeDisable>();
			return Ui.MakeButton(go, screen, "OnBtnConnectClicked", "Connect");
		}

		/// <summary>
		/// Reads the arguments as alternating key and value. An odd trailing key is dropped because
		/// the loop needs i + 1 &lt; Length, and a repeated key keeps its last value. For example,
		/// Fields("a", "x", "b") gives {a: x}.
		/// </summary>
		static Dictionary<string, string> Fields(params string[] kv)
		{
			Dictionary<string, string> d = new Dictionary<string, string>();
			for (int i = 0; i + 1 < kv.Length; i += 2)
			{
				d[kv[i]] = kv[i + 1];
			}
			return d;
		}

		public static GUI_Home Home()
		{
			return Make<GUI_Home>(s =>
			{
				GameObject go = s.gameObject;
				BillzCounter(go);
				ConnectButton(go);
				GameObject fs = Ui.Child(go, "FullScreen");
				TWEAK_BtnFSHandler fsh = fs.AddComponent<TWEAK_BtnFSHandler>();
				fsh.sprite = Ui.Sprite(fs, "sprite", "btn_full_screen");
				// The full-screen button sends its message to its own object, where the
				// TWEAK_BtnFSHandler is, not to the screen.
				Ui.MakeButton(fs, fs, "OnBtnFullScreen", "FullScreen");
				Ui.Sprite(go, "SwipeHint", "tuto_main_on").gameObject.AddComponent<TWEAK_NotMobile_Disabler>();
				GameObject market = Ui.Child(go, "Market");
				market.AddComponent<TWEAK_OffLineModeDisable>();
				Ui.MakeButton(market, go, "OnBtnMarketClicked", "Market");
			});
		}

		public static GUI_Home2 Home2()
		{
			return Make<GUI_Home2>(s =>
			{
				BillzCounter(s.gameObject);
				s.lblBtnConnect = ConnectButton(s.gameObject).GetComponentInChildren<UILabel>();
			});
		}

		public static GUI_LevelSelection LevelSelection()
		{
			return Make<GUI_LevelSelection>(s =>
			{
				BillzCounter(s.gameObject);
				GameObject go = Ui.Child(s.gameObject, "LevelPicture");
				go.AddComponent<UITexture>();
				TWEAK_LevelSelectionTextureSwitcher sw = go.AddComponent<TWEAK_LevelSelectionTextureSwitcher>();
				// Prev and Next send their messages to the LevelPicture object that holds the
				// texture switcher.
				sw.goButtonLeft = Ui.MakeButton(Ui.Child(go, "Prev"), go, "PrevLevel", "PrevLevel");
				sw.goButtonRight = Ui.MakeButton(Ui.Child(go, "Next"), go, "NextLevel", "NextLevel");
			});
		}

		public static GUI_Billz Billz()
		{
			return Make<GUI_Billz>(s =>
			{
				// Five packs, so all four arrays are sized 5. Each pack's amount label is stored
				// both on its button script and in lblBillzAmount at the same index.
				int n = 5;
				s.goBtnPack = new GameObject[n];
				s.tscrptBtnBillz = new GUI_ButtonBillz[n];
				s.lblPrices = new UILabel[n];
				s.lblBillzAmount = new UILabel[n];
				for (int i = 0; i < n; i++)
				{
					GameObject b = Ui.Child(s.gameObject, "Pack" + (i + 1));
					s.tscrptBtnBillz[i] = b.AddComponent<GUI_ButtonBillz>();
					s.tscrptBtnBillz[i].lblPackBillzName = Ui.Label(b, "lblName", "Pack" + (i + 1));
					s.tscrptBtnBillz[i].lblPackBillzAmount = s.lblBillzAmount[i] = Ui.Label(b, "lblAmount", "");
					s.lblPrices[i] = Ui.Label(b, "lblPrice", "");
					// All five packs send OnBtnBillzClicked to the screen and differ only by Pack1
					// to Pack5.
					Ui.MakeButton(b, s.gameObject, "OnBtnBillzClicked", "Pack" + (i + 1));
					s.goBtnPack[i] = b;
				}
				BillzCounter(s.gameObject);
			}, Fields("goRecoverButton", "OnBtnRecoverBillzClicked"));
		}

		public static GUI_Options Options()
		{
			return Make<GUI_Options>(s => { BillzCounter(s.gameObject); ConnectButton(s.gameObject); });
		}

		public static GUI_Achievements Achievements()
		{
			return Make<GUI_Achievements>(s =>
			{
				BillzCounter(s.gameObject);
				ConnectButton(s.gameObject);
				GameObject w = new GameObject("Achievement");
				// The achievement row is a separate prefab, filled by Ui.Fill on its own object
				// and stored as the screen's row prefab.
				Ui.Fill(w.AddComponent<GUI_AchievementWindow>(), w);
				Host.MakePrefab(w);
				s.goAchievementWindowPrefab = w;
			});
		}

		public static GUI_Login Login()
		{
			return Make<GUI_Login>(s =>
			{
				GameObject go = s.gameObject;
				GameObject connect = Ui.Child(go, "Connect");
				s.lblBtnConnect = Ui.Label(connect, "lbl", "Connect");
				Ui.MakeButton(connect, go, "OnBtnConnectCliked", "Connect");
				// inputPass, lblPass and goBtnSkip are read only after this Ui.Fill call on the
				// screen, so it has to stay before them.
				Ui.Fill(s, go);
				// Password edits send OnPasswordChanged to the screen, and the password label is
				// masked.
				TWEAK_InputChangedReceiver r = s.inputPass.gameObject.AddComponent<TWEAK_InputChangedReceiver>();
				r.EventReceiver = go;
				r.sFunctionName = "OnPasswordChanged";
				s.lblPass.password = true;
				s.goBtnSkip.AddComponent<TWEAK_LoggedModeDisabler>();
			});
		}

		public static GUI_Confirmation Confirmation()
		{
			// Ui.Fill runs before the five button labels are added. In the field map, scrptBtnLeft
			// and the three Yes buttons send OnBtnRightClicked, and scrptBtnRight sends
			// OnBtnLeftClicked.
			return Make<GUI_Confirmation>(s =>
			{
				Ui.Fill(s, s.gameObject);
				Ui.Label(s.scrptBtnLeft, "lbl", "Yes");
				Ui.Label(s.scrptBtnRight, "lbl", "No");
				Ui.Label(s.scprtBtnYesMoreBillz, "lbl", "Billz");
				Ui.Label(s.scrptBtnYesLogin, "lbl", "Connect");
				Ui.Label(s.scrptBtnYesRetry, "lbl", "Retry");
			}, Fields("scrptBtnLeft", "OnBtnRightClicked", "scrptBtnRight", "OnBtnLeftClicked",
				"scprtBtnYesMoreBillz", "OnBtnRightClicked", "scrptBtnYesLogin", "OnBtnRightClicked", "scrptBtnYesRetry", "OnBtnRightClicked"));
		}

		public static GUI_HighScore HighScore()
		{
			return Make<GUI_HighScore>(s =>
			{
				BillzCounter(s.gameObject);
				ConnectButton(s.gameObject);
				GameObject w = new GameObject("HighScoreLine");
				Ui.Fill(w.AddComponent<GUI_HighScoreWindow>(), w);
				Host.MakePrefab(w);
				s.goHighScoreWindowPrefab = w;
			});
		}

		public static GUI_Waiter Waiter()
		{
			return Make<GUI_Waiter>(s => Ui.Label(s.gameObject, "lblWait", "Please wait..."));
		}

		public static GUI_Inscription Inscription()
		{
			// Gets only the generic fill, since no extra setup or button fields are passed.
			return Make<GUI_Inscription>();
		}

		public static GUI_Nonos Nonos()
		{
			return Make<GUI_Nonos>(s => { BillzCounter(s.gameObject); ConnectButton(s.gameObject); });
		}

		public static GUI_Cursor Cursor()
		{
			return Make<GUI_Cursor>(s =>
			{
				s.trsfCursor = Ui.Child(s.gameObject, "Cursor").transform;
				s.trsfCursor.gameObject.AddComponent<LANROREX_Cursor>();
				Ui.Sprite(s.trsfCursor.gameObject, "sprite", "cursor");
			});
		}

		public static GUI_HUD HUD()
		{
			return Make<GUI_HUD>(s =>
			{
				Ui.Fill(s, s.gameObject);
				s.goBtnPause.AddComponent<TWEAK_GClusterButtonMessageDestructor>();
				// The boost icon is its own prefab. It carries AI_BoostBillX2 and a button that
				// sends OnBtnBoost to itself, with false as the extra MakeButton argument.
				GameObject icon = new GameObject("BoostIcon");
				TWEAK_BoostIcone bi = icon.AddComponent<TWEAK_BoostIcone>();
				icon.AddComponent<AI_BoostBillX2>();
				Ui.Fill(bi, icon);
				Ui.MakeButton(icon, icon, "OnBtnBoost", "Boost", false);
				Host.MakePrefab(icon);
				s.goBtnIconeBoostPrefab = icon;
				s.sprtBillz.spriteName = "billz";
			});
		}

		public static GUI_Pause Pause()
		{
			return Make<GUI_Pause>(s => { BillzCounter(s.gameObject); ConnectButton(s.gameObject); });
		}

		public static GUI_Results Results()
		{
			return Make<GUI_Results>();
		}

		public static GUI_End End()
		{
			return Make<GUI_End>(s =>
			{
				// The score, distance and coin buttons tween in from y offsets of 100, 40 and −20.
				s.gameObject.AddComponent<TWEAK_NumberIncrement>();
				BillzCounter(s.gameObject);
				ConnectButton(s.gameObject);
				Ui.Fill(s, s.gameObject);
				s.tweenBtnScore.from = new Vector3(0f, 100f, 0f);
				s.tweenBtnDistance.from = new Vector3(0f, 40f, 0f);
				s.tweenBtnCoins.from = new Vector3(0f, -20f, 0f);
			});
		}

		public static GUI_BoostSelection BoostSelection()
		{
			return Make<GUI_BoostSelection>(s =>
			{
				BillzCounter(s.gameObject);
				ConnectButton(s.gameObject);
				// Boost buttons are placed between y −200 and 200.
				s.iMaxYButtonPos = 200;
				s.iMinYButtonPos = -200;
				GameObject b = new GameObject("BoostButton");
				TWEAK_BoostButton bb = b.AddComponent<TWEAK_BoostButton>();
				// The button is made with no target. Its message component and label are then read
				// back from the new object.
				Ui.MakeButton(b, null, "OnBtnBoost", "Boost");
				bb.btnMessage = b.GetComponent<UIButtonMessage>();
				bb.lblText = b.GetComponentInChildren<UILabel>();
				Ui.Fill(bb, b);
				Host.MakePrefab(b);
				s.goBtnBoostPrefab = b;
			});
		}

		public static GUI_Tutorial Tutorial()
		{
			return Make<GUI_Tutorial>();
		}

		public static GUI_Market Market()
		{
			return Make<GUI_Market>(s => BillzCounter(s.gameObject));
		}
	}
}
