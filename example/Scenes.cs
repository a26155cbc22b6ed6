// The game's scenes, built in code with blank art, and the assets the game loads from Resources.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Example
{
	public static partial class Scenes
	{
		public const string EndMenuScene = "EndMenu";

		// Prefabs are made once and kept across scene loads (Host.Reset destroys them).
		static readonly Dictionary<string, Object> dCache = new Dictionary<string, Object>();

		public static void RegisterAll()
		{
			Host.RegisterScene("Benchmark", Benchmark);
			Host.RegisterScene("Loading", Loading);
			Host.RegisterScene("MainMenu", MainMenu);
			Host.RegisterScene("Level1", Level1);
			Host.RegisterScene(EndMenuScene, EndMenu);
		}

		/// <summary>
		/// Returns the object stored under key, building and storing it when the key is absent or
		/// the stored object compares equal to null. Because o is typed as UnityEngine.Object, its
		/// overloaded == treats a destroyed object as null, so a prefab destroyed by Host.Reset is
		/// rebuilt on the next call. Reusing a key with a different T makes the cast throw
		/// InvalidCastException.
		/// </summary>
		static T Cached<T>(string key, Func<T> build) where T : Object
		{
			Object o;
			if (!dCache.TryGetValue(key, out o) || o == null)
			{
				o = build();
				dCache[key] = o;
			}
			return (T)o;
		}

		/// <summary>
		/// Marks the object as a prefab through Host and hands back the same object, so a builder
		/// can end with return Prefab(go).
		/// </summary>
		static GameObject Prefab(GameObject go)
		{
			Host.MakePrefab(go);
			return go;
		}

		/// <summary>
		/// Makes a new GameObject with the given name and one component T, and returns the
		/// component; the object itself is reached through its gameObject.
		/// </summary>
		static T Add<T>(string name) where T : Component
		{
			return new GameObject(name).AddComponent<T>();
		}

		#region Shared

		// Layers and collision matrix the scripts rely on (15 obstacle, 17 bonus, 20 tutorial step).
		public const int LayerPlayer = 8, LayerFollower = 9, LayerBlock = 10, LayerMalus = 15, LayerDetect = 16,
			LayerBonus = 17, LayerMagnet = 18, LayerStep = 20, LayerAmbiance = 21;

		/// <summary>
		/// First ignores collisions between every pair of the 32 layers, each layer with itself
		/// included, then turns collisions back on for only the eight listed pairs. For example,
		/// Player against Player stays ignored, while Player against Malus collides. Swapping the
		/// two loops would leave every pair ignored.
		/// </summary>
		static void SetLayers()
		{
			int[,] pairs = { { LayerPlayer, LayerMalus }, { LayerPlayer, LayerBonus }, { LayerPlayer, LayerDetect }, { LayerPlayer, LayerStep },
				{ LayerPlayer, LayerAmbiance }, { LayerFollower, LayerBlock }, { LayerMalus, LayerBonus }, { LayerMagnet, LayerBonus } };
			for (int a = 0; a < 32; a++)
			{
				// b starts at a because IgnoreLayerCollision applies to both orders of a pair, so
				// each unordered pair and each layer with itself is set once.
				for (int b = a; b < 32; b++)
				{
					Physics.IgnoreLayerCollision(a, b, true);
				}
			}
			for (int i = 0; i < pairs.GetLength(0); i++)
			{
				Physics.IgnoreLayerCollision(pairs[i, 0], pairs[i, 1], false);
			}
		}

		// Creates the managers that do not exist yet (they live across scenes).
		static void Creator()
		{
			// A new creator object is added each time a scene is built, but its four manager
			// fields point at prefabs that Cached builds only once and then reuses.
			TWEAK_LANROREXCreator c = Add<TWEAK_LANROREXCreator>("LANROREXCreator");
			c.goDataManager = Cached("DataManager", () =>
			{
				GameObject go = new GameObject("DataManager");
				go.tag = "DataManager";
				// The data manager carries the five boosts that can be bought, each made by Boost
				// with its price, title, type and sprite stem.
				go.AddComponent<LANROREX_DataManager>().tAvailableBoost = new AI_Boost[]
				{
					Boost(100, "Magnet", AdditionnalCollection.eBoostType.Aimant, "magnet"),
					Boost(150, "SlowMotion", AdditionnalCollection.eBoostType.SlowMotion, "slowmo"),
					Boost(250, "ExtraLife", AdditionnalCollection.eBoostType.LifeX3, "life"),
					Boost(200, "BillzX2", AdditionnalCollection.eBoostType.BillzX2, "billzx2"),
					Boost(200, "NonosX2", AdditionnalCollection.eBoostType.NoNosX2, "nonosx2"),
				};
				return Prefab(go);
			});
			c.goNetworkManager = Cached("NetworkManager", () =>
			{
				GameObject go = new GameObject("NetworkManager");
				go.tag = "NetworkManager";
				go.AddComponent<LANROREX_NetworkManager>();
				return Prefab(go);
			});
			// StoreKit and ShareManager also get TWEAK_DontDestroyOnLoadHandler, which the data
			// and network managers do not.
			c.goStoreKit = Cached("StoreKit", () =>
			{
				GameObject go = new GameObject("StoreKit");
				go.tag = "LANROREX_StoreKit";
				go.AddComponent<LANROREX_StoreKit>();
				go.AddComponent<TWEAK_DontDestroyOnLoadHandler>();
				return Prefab(go);
			});
			c.goShareManager = Cached("ShareManager", () =>
			{
				GameObject go = new GameObject("ShareManager");
				go.tag = "LANROREX_ShareManager";
				go.AddComponent<LANROREX_ShareManager>();
				go.AddComponent<TWEAK_DontDestroyOnLoadHandler>();
				return Prefab(go);
			});
		}

		/// <summary>
		/// The id is the enum member's name, and four sprite names come from one stem. For example,
		/// the stem magnet gives boost_magnet, boost_magnet_bought, icon_magnet_used and
		/// icon_magnet. Price and title are stored as given.
		/// </summary>
		static AI_Boost Boost(int price, string title, AdditionnalCollection.eBoostType type, string sprite)
		{
			AI_Boost b = new AI_Boost(type, null);
			b.sId = type.ToString();
			b.iPrice = price;
			b.sTitle = title;
			b.sSpriteName = "boost_" + sprite;
			b.sSpriteBoughtName = "boost_" + sprite + "_bought";
			b.sSpriteIconeUsedName = "icon_" + sprite + "_used";
			b.sSpriteIconeUnusedName = "icon_" + sprite;
			return b;
		}

		// The NGUI root with its GUI camera and the reference atlas and fonts.
		static GameObject RootPrefab()
		{
			// Built once: a GUIRoot-tagged root with a GUICamera child, plus Atlas, Font and Font2
			// children. Each child holds its component and a TWEAK_AtlasSwitcher that is told
			// which kind it swaps and points back at that same component.
			return Cached("UIRoot", () =>
			{
				GameObject go = new GameObject("UIRoot");
				go.tag = "GUIRoot";
				UIRoot root = go.AddComponent<UIRoot>();
				GameObject cam = Ui.Child(go, "Camera");
				cam.tag = "GUICamera";
				cam.AddComponent<Camera>();
				root.scrptAtlas = Ui.Child(go, "Atlas").AddComponent<UIAtlas>();
				TWEAK_AtlasSwitcher sw = root.scrptAtlas.gameObject.AddComponent<TWEAK_AtlasSwitcher>();
				sw.atlasType = AdditionnalCollection.eAtlasType.Atlas;
				sw.scrptAtlas = root.scrptAtlas;
				root.scrptFont = Ui.Child(go, "Font").AddComponent<UIFont>();
				sw = root.scrptFont.gameObject.AddComponent<TWEAK_AtlasSwitcher>();
				sw.atlasType = AdditionnalCollection.eAtlasType.AtlasFont;
				sw.scrptFont = root.scrptFont;
				root.scrptFont2 = Ui.Child(go, "Font2").AddComponent<UIFont>();
				sw = root.scrptFont2.gameObject.AddComponent<TWEAK_AtlasSwitcher>();
				sw.atlasType = AdditionnalCollection.eAtlasType.AtlasFont2;
				sw.scrptFont = root.scrptFont2;
				return Prefab(go);
			});
		}

		static TWEAK_FadeToBlack FadePrefab()
		{
			// The cache entry is the TWEAK_FadeToBlack component rather than its GameObject, so
			// Cached<TWEAK_FadeToBlack> casts it back. The GameObject is still marked as a prefab.
			return Cached("Fade", () =>
			{
				GameObject go = new GameObject("FadeToBlack");
				go.AddComponent<GUITexture>();
				TWEAK_FadeToBlack f = go.AddComponent<TWEAK_FadeToBlack>();
				Prefab(go);
				return f;
			});
		}

		// In Unity the screens of a scene whose root already lived stay out of the root (see Menu) and go
		// with the scene; here they are under the live root, so they go when the next scene is built.
		static void DropOldScreens()
		{
			// In the first scene no GUIRoot exists yet, so there is nothing to drop.
			GameObject live = GameObject.FindGameObjectWithTag("GUIRoot");
			if (live == null)
			{
				return;
			}
			// Only direct children of the live root are checked. Those with a GUI_Base component
			// are destroyed, except the one tagged GUI_Loading, so the loading screen survives the
			// scene switch.
			foreach (Transform t in live.transform)
			{
				if (t.GetComponent<GUI_Base>() != null && !t.CompareTag("GUI_Loading"))
				{
					Object.Destroy(t.gameObject);
				}
			}
		}

		/// <summary>
		/// Every menu gets the same cached root and fade prefabs, so the root and its atlas and
		/// fonts are shared across scenes.
		/// </summary>
		static void Menu(LANROREX_BaseMenu menu)
		{
			// The root prefab: LANROREX_BaseMenu.CreateUICamera makes it, or takes the root that lived on.
			menu.goRoot = RootPrefab();
			menu.scrptFadeToBlackPrefab = FadePrefab();
		}

		// What Resources.Load finds: boost prefabs, atlases and fonts, level textures.
		static void Resources()
		{
			// The Resources marker in the cache guards against registering twice. Once Host.Reset
			// destroys the marker it compares equal to null, and everything below is registered
			// again.
			if (dCache.ContainsKey("Resources") && dCache["Resources"] != null)
			{
				return;
			}
			// The marker is stored before the registrations and is made a prefab, so it is
			// destroyed together with them.
			GameObject mark = Prefab(new GameObject("Resources"));
			dCache["Resources"] = mark;
			// For each quality this registers one atlas, two fonts and LevelCount 4x4 textures.
			// With LevelCount 1 that is 3 × 4 = 12 entries, and the three boost prefabs after the
			// loop bring it to 15.
			foreach (string s in new[] { "SD", "HD", "UD" })
			{
				Host.RegisterResource("Atlas/Atlas_" + s, Prefab(new GameObject("Atlas_" + s)).AddComponent<UIAtlas>());
				Host.RegisterResource("Atlas/Font_" + s, Prefab(new GameObject("Font_" + s)).AddComponent<UIFont>());
				Host.RegisterResource("Atlas/Font_" + s + "_Floraless", Prefab(new GameObject("Font_" + s + "_Floraless")).AddComponent<UIFont>());
				for (int i = 1; i <= LevelCount; i++)
				{
					Texture2D tex = new Texture2D(4, 4);
					tex.name = "level" + i;
					// Paths take the form TexturesHud/HD/level1.
					Host.RegisterResource("TexturesHud/" + s + "/level" + i, tex);
				}
			}
			// The magnet is a trigger sphere of radius 7 on LayerMagnet, and it starts disabled.
			// In SetLayers this layer is paired only with LayerBonus. It lasts 10 and has a
			// fRecupTime of 5.
			GameObject magnet = new GameObject("AI_BoostAimant");
			magnet.layer = LayerMagnet;
			SphereCollider sc = magnet.AddComponent<SphereCollider>();
			sc.radius = 7f;
			sc.isTrigger = true;
			sc.enabled = false;
			AI_BoostAimant a = magnet.AddComponent<AI_BoostAimant>();
			a.boostType = AdditionnalCollection.eBoostType.Aimant;
			a.fDuration = 10f;
			a.fRecupTime = 5f;
			Host.RegisterResource("Boost/AI_BoostAimant", Prefab(magnet));
			// Slow motion runs for 6 with factor 0.6 and has a fRecupTime of 5.
			AI_BoostSlowMotion slow = Add<AI_BoostSlowMotion>("AI_BoostSlowMotion");
			slow.boostType = AdditionnalCollection.eBoostType.SlowMotion;
			slow.fDuration = 6f;
			slow.fRecupTime = 5f;
			slow.fFactor = 0.6f;
			Host.RegisterResource("Boost/AI_BoostSlowMotion", Prefab(slow.gameObject));
			// The life giver is tagged by its own name and sets iNbLife to 3.
			AI_BoostLifeGiver life = Add<AI_BoostLifeGiver>("AI_BoostLifeGiver");
			life.gameObject.tag = "AI_BoostLifeGiver";
			life.boostType = AdditionnalCollection.eBoostType.LifeX3;
			life.iNbLife = 3;
			Host.RegisterResource("Boost/AI_BoostLifeGiver", Prefab(life.gameObject));
		}

		/// <summary>
		/// Sets both the store's count of available levels and how many level textures Resources
		/// registers for each quality.
		/// </summary>
		public const int LevelCount = 1;

		// Sounds of a scene: the clip bank, the global player, and the music and ambiance players.
		static LANROREX_VariableStore Store(string music)
		{
			// Not cached: each call builds a fresh store with Sound, GlobalSound, Music and
			// Ambiance objects.
			LANROREX_VariableStore store = Add<LANROREX_VariableStore>("VariableStore");
			store.iNbAvailableLevel = LevelCount;
			store.scrptSound = Add<LANROREX_Sound>("Sound");
			List<AudioClip> clips = new List<AudioClip>();
			foreach (string s in new[] { "_default", "Tap", "Swipe", "Crumple", "Choc", "boule_switch", "boule_atterrissage",
				"boule_chute_desequilibre", "ItemBonus_aimant-1", "ItemBonus_aimant_fin", "ItemBonus_pensement", "ItemBonus_ralenti",
				"gamePlay_nonos", "coin_1", "coin_2", "coin_3", "coin_4", "coin_5", "hud_score", "music_menu", "music_level1",
				"ambiance_city", "ambiance_park", "fountain", "swing", "crash", "dust", "dodge" })
			{
				// Names starting with music or ambiance get a 60-second clip and all others 0.5.
				// For example, music_menu gives 60 and fountain gives 0.5.
				clips.Add(Clip(s, s.StartsWith("music") || s.StartsWith("ambiance") ? 60f : 0.5f));
			}
			store.scrptSound.acSounds = clips.ToArray();
			store.scrptGlobalSound = Add<TWEAK_Sound>("GlobalSound");
			store.scrptMusic = Add<TWEAK_Ambiance>("Music");
			// The music player gets a sound and a filter and plays only the given track. The
			// ambiance player gets only a sound and plays city and park. Each side's unused name
			// list is set to an empty array.
			store.scrptMusic.scrptSound = store.scrptMusic.gameObject.AddComponent<TWEAK_Sound>();
			store.scrptMusic.scrptSoundFilter = store.scrptMusic.gameObject.AddComponent<TWEAK_SoundFilter>();
			store.scrptMusic.tsMusicNames = new[] { music };
			store.scrptMusic.tsAmbianceNames = new string[0];
			store.scrptAmbiance = Add<TWEAK_Ambiance>("Ambiance");
			store.scrptAmbiance.scrptSound = store.scrptAmbiance.gameObject.AddComponent<TWEAK_Sound>();
			store.scrptAmbiance.tsAmbianceNames = new[] { "ambiance_city", "ambiance_park" };
			store.scrptAmbiance.tsMusicNames = new string[0];
			return store;
		}

		static AudioClip Clip(string name, float length)
		{
			return new AudioClip(name, length);
		}

		#endregion

		#region Scenes

		/// <summary>
		/// Unlike the other scene builders shown here, this one does not call DropOldScreens. Its
		/// loading screen is a fresh scene object, not the cached prefab.
		/// </summary>
		static void Benchmark()
		{
			Resources();
			Creator();
			Add<LANROREX_HardwareSettings>("HardwareSettings");
			GameObject cam = new GameObject("BenchmarkCamera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			LANROREX_Benchmark bench = cam.AddComponent<LANROREX_Benchmark>();
			BenchmarkFields(bench);
			bench.text = Ui.Child(cam, "Text").AddComponent<GUIText>();
			bench.trsfBenchmarkObjs = Ui.Child(cam, "BenchmarkObjs").transform;
			// The High and Medium groups each hold a single child transform under BenchmarkObjs.
			bench.trsfHighObjs = new[] { Ui.Child(bench.trsfBenchmarkObjs.gameObject, "High").transform };
			bench.trsfMediumObjs = new[] { Ui.Child(bench.trsfBenchmarkObjs.gameObject, "Medium").transform };
			cam.AddComponent<TWEAK_Benchmark_Launcher>().scrptBenchmark = bench;
			LANROREX_BenchmarkMenu menu = Add<LANROREX_BenchmarkMenu>("BenchmarkMenu");
			Menu(menu);
			menu.scrptGUILoading = LoadingScreen(false);
		}

		static void BenchmarkFields(LANROREX_Benchmark bench)
		{
			bench.fUpdateInterval = 0.5f;
			bench.fRestInterval = 0.25f;
			// One cull distance per layer, 32 entries, all left at zero.
			bench.tLayersCullDistancesLow = new float[32];
			bench.bSetFogDistance = true;
		}

		static void Loading()
		{
			// Every screen under the live root is dropped except the GUI_Loading one, which stays
			// up while the loader runs.
			DropOldScreens();
			Add<TWEAK_Loader>("Loader");
		}

		static void MainMenu()
		{
			DropOldScreens();
			Resources();
			// The input manager is attached to this scene's store. The returned store is kept only
			// for that.
			LANROREX_VariableStore store = Store("music_menu");
			store.scrptInputManager = Add<LANROREX_InputManager>("InputManager");
			Creator();
			LANROREX_MainMenu menu = Add<LANROREX_MainMenu>("MainMenu");
			Menu(menu);
			menu.scrptGUIHomePrefab = Screens.Home();
			menu.scrptGUILevelSelectionPrefab = Screens.LevelSelection();
			menu.scrptGUIBillzPrefab = Screens.Billz();
			menu.scrptGUIOptionsPrefab = Screens.Options();
			menu.scrptGUIHome2Prefab = Screens.Home2();
			menu.scrptGUIAchievementsPrefab = Screens.Achievements();
			menu.scrptGUILoginPrefab = Screens.Login();
			menu.scrptGUIConfirmationPrefab = Screens.Confirmation();
			menu.scrptGUILoadingPrefab = LoadingScreen(true);
			menu.scrptGUIHighScorePrefab = Screens.HighScore();
			menu.scrptGUIWaiterPrefab = Screens.Waiter();
			menu.scrptGUIIncriptionPrefab = Screens.Inscription();
			menu.scrptGUINonosPrefab = Screens.Nonos();
			menu.scrptGUICursorPrefab = Screens.Cursor();
			// The resolution listener is given the main menu as its base menu.
			Add<TWEAK_ResolutionListener>("ResolutionListener").scrptBaseMenu = menu;
		}

		static void EndMenu()
		{
			DropOldScreens();
			Resources();
			// EndMenu does not use the store it gets back.
			Store("music_menu");
			Creator();
			LANROREX_EndMenu menu = Add<LANROREX_EndMenu>("EndMenu");
			Menu(menu);
			menu.scrptGUIResultsPrefab = Screens.Results();
			menu.scrptGUIEndPrefab = Screens.End();
			menu.scrptGUIMarketPrefab = Screens.Market();
			menu.scrptGUIBillzPrefab = Screens.Billz();
		}

		// The loading screen: a scene object in the first scene, a prefab for the menus.
		static GUI_Loading LoadingScreen(bool asPrefab)
		{
			// A false argument builds a new scene object on every call. A true argument caches the
			// result under Screen_Loading, so the main menu reuses one prefab. The GUI_Loading tag
			// set here is what DropOldScreens spares.
			Func<GUI_Loading> build = () => Ui.Screen<GUI_Loading>(asPrefab, s =>
			{
				s.gameObject.tag = "GUI_Loading";
				s.tTweakScale = new[] { Ui.Child(s.gameObject, "Logo").AddComponent<TWEAK_Scale>() };
				// The logo is scaled to 256 by 128.
				s.tTweakScale[0].vScale = new Vector3(256f, 128f, 1f);
				Ui.Label(s.gameObject, "lblLoading", "Loading...");
			});
			return asPrefab ? Cached("Screen_Loading", build) : build();
		}

		#endregion
	}
}
