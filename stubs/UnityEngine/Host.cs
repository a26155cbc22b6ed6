// Host-side API of the engine stand-in (not part of Unity): what a host (the example, the tests) calls to play Unity's
// part — scenes built in code, prefabs, resources, the frame loop at real pace, inputs, and what the game sent outside.
// Also the engine's bookkeeping: live objects, lifecycle (Awake/OnEnable/Start), coroutines, Invoke, destroy queue.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
	public static class Host
	{
		internal sealed class Invoking
		{
			internal MonoBehaviour owner;
			internal string name;
			internal double due;
			internal float repeat;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Camera> cameras = new List<Camera>();
		internal static readonly List<Component> tickers = new List<Component>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invoking> invokes = new List<Invoking>();
		static readonly List<(Object obj, double due)> destroyQueue = new List<(Object, double)>();
		static readonly List<Component> pendingWake = new List<Component>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly List<string> sceneNames = new List<string>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static string pendingLevel;
		internal static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();
		static int loading;
		static bool resetting;
		static double lastFrame = -1;
		static string prefsFile;

		public static List<string> ExternalCalls { get; } = new List<string>();
		public static List<string> OpenedUrls { get; } = new List<string>();
		public static RuntimePlatform Platform { get; set; } = RuntimePlatform.WindowsPlayer;
		public static string LoadedLevel { get; private set; }

		public static string PrefsFile
		{
			get { return prefsFile; }
			set { prefsFile = value; PlayerPrefs.SetFile(value); }
		}

		public static void SetAxis(string name, float value) { Input.SetAxis(name, value); }
		public static void SetTouches(params Touch[] touches) { Input.SetTouches(touches); }
		public static void SetScreen(int width, int height) { Screen.SetSize(width, height); }

		public static IEnumerable<GameObject> SceneObjects
		{
			get { return objects.FindAll(g => !g.destroyed && !g.prefab); }
		}

		#region setup
		public static void Reset()
		{
			resetting = true;
			try
			{
				foreach (GameObject g in objects.ToArray())
				{
					if (!g.destroyed && g.transform.parent == null)
					{
						DestroyNow(g);
					}
				}
			}
			finally
			{
				resetting = false;
			}
			objects.Clear();
			behaviours.Clear();
			colliders.Clear();
			cameras.Clear();
			tickers.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			pendingWake.Clear();
			scenes.Clear();
			sceneNames.Clear();
			resources.Clear();
			pendingLevel = null;
			pendingOps.Clear();
			loading = 0;
			LoadedLevel = null;
			ExternalCalls.Clear();
			OpenedUrls.Clear();
			Physics.Reset();
			Input.Reset();
			Time.Reset();
			lastFrame = -1;
		}

		public static void RegisterScene(string name, Action build)
		{
			if (!scenes.ContainsKey(name))
			{
				sceneNames.Add(name);
			}
			scenes[name] = build;
		}

		public static void RegisterResource(string path, Object asset) { resources[path] = asset; }

		// Loading mode: what build creates gets Awake (all), then OnEnable, once build has returned.
		public static void Load(Action build)
		{
			loading++;
			try
			{
				build();
			}
			finally
			{
				loading--;
			}
			if (loading > 0)
			{
				return;
			}
			List<Component> l = new List<Component>(pendingWake);
			pendingWake.Clear();
			foreach (Component c in l)
			{
				c.pending = false;
				if (!c.destroyed)
				{
					Serial.Normalize(c);
				}
			}
			foreach (Component c in l)
			{
				if (!c.destroyed && !c.awoken && c.gameObject.activeInHierarchy)
				{
					c.awoken = true;
					Safe(c.EngineAwake);
				}
			}
			foreach (Component c in l)
			{
				Enable(c);
			}
			ProcessDestroys();
		}

		// An inactive template outside the scene: never updated, kept across loads, cloned by Instantiate.
		public static GameObject MakePrefab(GameObject root)
		{
			GameObject.ChangeActive(root, () =>
			{
				if (root.transform.parent != null)
				{
					root.transform.mParent.children.Remove(root.transform);
					root.transform.mParent = null;
				}
				foreach (GameObject g in GameObject.Subtree(root))
				{
					g.prefab = true;
				}
			});
			return root;
		}
		#endregion

		#region lifecycle
		internal static void Register(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				behaviours.Add(mb);
			}
			else if (c is Collider col)
			{
				colliders.Add(col);
			}
			else if (c is Camera cam)
			{
				cameras.Add(cam);
			}
			if (c is Animation || c is AudioSource || c is ParticleSystem)
			{
				tickers.Add(c);
			}
		}

		static void Safe(Action a)
		{
			try
			{
				a();
			}
			catch (Exception e)
			{
				Msg.Log(e);
			}
		}

		// Awake then OnEnable for each component of an active object (deferred while loading).
		internal static void Wake(IList<Component> l)
		{
			foreach (Component c in l)
			{
				if (c.destroyed)
				{
					continue;
				}
				if (loading > 0 && !c.awoken)
				{
					if (!c.pending)
					{
						c.pending = true;
						pendingWake.Add(c);
					}
					continue;
				}
				if (!c.gameObject.activeInHierarchy)
				{
					continue;
				}
				if (!c.awoken)
				{
					c.awoken = true;
					Safe(c.EngineAwake);
				}
				Enable(c);
			}
		}

		internal static void Enable(Component c)
		{
			if (c.awoken && !c.enabledCalled && !c.destroyed && c.IsOn && c.gameObject.activeInHierarchy)
			{
				c.enabledCalled = true;
				Safe(c.EngineEnable);
			}
		}

		internal static void Disable(Component c)
		{
			if (c.enabledCalled)
			{
				c.enabledCalled = false;
				Safe(c.EngineDisable);
			}
		}
		#endregion

		#region destroy
		internal static void QueueDestroy(Object obj, float t)
		{
			if ((object)obj != null)
			{
				destroyQueue.Add((obj, Time.now + t));
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
			{
				return;
			}
			GameObject g = obj as GameObject;
			Component c = obj as Component;
			if (!resetting && (g ?? c?.gameObject)?.prefab == true)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			// Destroying a Transform here destroys its whole game object. Unity refuses to destroy
			// a Transform component and logs an error instead.
			if (c is Transform)
			{
				g = c.gameObject;
			}
			if (g != null)
			{
				List<GameObject> all = GameObject.Subtree(g);
				foreach (GameObject x in all)
				{
					if (x.activeInHierarchy)
					{
						GameObject.Deactivate(x);
					}
				}
				foreach (GameObject x in all)
				{
					foreach (Component k in x.comps)
					{
						Finish(k);
					}
					x.destroyed = true;
				}
				Transform p = g.transform.mParent;
				if (p != null)
				{
					p.children.Remove(g.transform);
				}
			}
			else if (c != null)
			{
				Disable(c);
				Finish(c);
				c.gameObject.comps.Remove(c);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		static void Finish(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				StopCoroutines(mb, null);
				if (mb.awoken && !mb.destroyed)
				{
					Msg.Call(mb, "OnDestroy");
				}
			}
			c.destroyed = true;
		}

		static void ProcessDestroys()
		{
			for (int i = 0; i < destroyQueue.Count; i++)
			{
				if (destroyQueue[i].due <= Time.now)
				{
					Object o = destroyQueue[i].obj;
					destroyQueue.RemoveAt(i--);
					DestroyNow(o);
				}
			}
		}
		#endregion

		#region coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			Coroutine co = new Coroutine { routine = routine, owner = owner, method = method };
			if (routine == null || owner.destroyed || !owner.gameObject.activeInHierarchy)
			{
				if (routine != null)
				{
					Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				}
				co.done = true;
				return co;
			}
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			bool more;
			try
			{
				more = co.routine.MoveNext();
			}
			catch (Exception e)
			{
				Msg.Log(e);
				more = false;
			}
			if (!more)
			{
				co.done = true;
				return;
			}
			co.wait = co.routine.Current;
			co.frame = Time.frameCount + 1;
			if (co.wait is WaitForSeconds w)
			{
				co.until = Time.now + w.seconds;
			}
		}

		static bool Ready(Coroutine co)
		{
			if (Time.frameCount < co.frame)
			{
				return false;
			}
			switch (co.wait)
			{
				case WaitForSeconds _: return Time.now >= co.until;
				case Coroutine c: return c.done;
				case AsyncOperation a: return a.isDone;
				case WWW w: return w.isDone;
				default: return true;
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, string method)
		{
			foreach (Coroutine co in coroutines)
			{
				if (co.owner == (object)owner && (method == null || co.method == method))
				{
					co.done = true;
				}
			}
		}
		#endregion

		#region frame
		// One frame: Start, Update, coroutines, Invoke, animation/audio, LateUpdate, visibility, triggers, destroys, level load.
		public static void Frame()
		{
			double t = Time.Clock;
			float real = lastFrame < 0 ? 1f / 60f : (float)(t - lastFrame);
			lastFrame = t;
			Time.Advance(Math.Min(Math.Max(real, 1e-4f), Time.maximumDeltaTime));
			WWW.PollAll();

			int n = behaviours.Count;
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour mb = behaviours[i];
				if (!mb.started && !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy)
				{
					mb.started = true;
					Msg.Call(mb, "Start");
				}
			}
			RunUpdates(false, n);

			for (int i = 0; i < coroutines.Count; i++)
			{
				Coroutine co = coroutines[i];
				if (!co.done && co.owner.destroyed)
				{
					co.done = true;
				}
				if (!co.done && Ready(co))
				{
					Step(co);
				}
			}
			coroutines.RemoveAll(co => co.done);

			foreach (Invoking inv in invokes.ToArray())
			{
				if (!invokes.Contains(inv) || inv.due > Time.now)
				{
					continue;
				}
				if (inv.repeat > 0 && !inv.owner.destroyed)
				{
					inv.due += inv.repeat;
				}
				else
				{
					invokes.Remove(inv);
				}
				if (!inv.owner.destroyed && !Msg.Call(inv.owner, inv.name))
				{
					Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.name + " couldn't be called.");
				}
			}

			foreach (Component c in tickers.ToArray())
			{
				if (!c.destroyed && c.IsOn && c.gameObject.activeInHierarchy)
				{
					c.Tick();
				}
			}
			RunUpdates(true, behaviours.Count);
			Visibility();
			// Triggers are checked once a frame, after LateUpdate, and not at all while timeScale
			// is 0. Unity sends trigger messages from its physics steps, which run before Update.
			if (Time.timeScale > 0)
			{
				Physics.Triggers();
			}
			ProcessDestroys();
			LoadPendingLevel();

			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(c => c.destroyed);
			colliders.RemoveAll(c => c.destroyed);
			cameras.RemoveAll(c => c.destroyed);
			tickers.RemoveAll(c => c.destroyed);
		}

		static void RunUpdates(bool late, int n)
		{
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour mb = behaviours[i];
				if (mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
				{
					mb.CallUpdate(late);
				}
			}
		}

		// OnBecameVisible / OnBecameInvisible when an object comes into or leaves every camera's view:
		// active, its position in front of an enabled camera, inside its view and short of its far clip plane.
		static void Visibility()
		{
			int f = Time.frameCount;
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				GameObject g = mb.gameObject;
				if (mb.destroyed || g.visFrame == f || !mb.awoken
					|| !(Msg.Has(mb.GetType(), "OnBecameVisible") || Msg.Has(mb.GetType(), "OnBecameInvisible")))
				{
					continue;
				}
				g.visFrame = f;
				Vector3 p = g.transform.position;
				// Only the object's position is tested here, with or without a renderer. Unity
				// sends these messages only for objects with a Renderer and decides visibility
				// from the renderer's bounds.
				bool now = g.activeInHierarchy && cameras.Exists(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy && InView(c.WorldToViewportPoint(p), c.farClipPlane));
				if (now != g.visible)
				{
					g.visible = now;
					Msg.Send(g, now ? "OnBecameVisible" : "OnBecameInvisible", null, false, SendMessageOptions.DontRequireReceiver, true);
				}
			}
		}

		static bool InView(Vector3 v, float far)
		{
			return v.z > 0 && v.z < far && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
		}

		static void LoadPendingLevel()
		{
			if (pendingLevel == null)
			{
				return;
			}
			string name = pendingLevel;
			pendingLevel = null;
			if (scenes.TryGetValue(name, out Action build))
			{
				foreach (GameObject g in objects.ToArray())
				{
					if (!g.destroyed && !g.prefab && g.transform.parent == null && !GameObject.Subtree(g).Exists(x => x.dontDestroy))
					{
						DestroyNow(g);
					}
				}
				LoadedLevel = name;
				Load(build);
			}
			else
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			}
			foreach (AsyncOperation op in pendingOps)
			{
				op.isDone = true;
			}
			pendingOps.Clear();
		}

		public static void ApplicationPause(bool paused)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.destroyed && mb.awoken && mb.gameObject.activeInHierarchy)
				{
					Msg.Call(mb, "OnApplicationPause", paused);
				}
			}
		}

		// Frames at 60 a second of real time, sleeping between them.
		public static void Run(float seconds)
		{
			RunUntil(() => false, seconds);
		}

		public static bool RunUntil(Func<bool> cond, float timeoutSeconds)
		{
			double start = Time.Clock;
			for (int n = 1; ; n++)
			{
				if (cond())
				{
					return true;
				}
				if (Time.Clock - start >= timeoutSeconds)
				{
					return false;
				}
				Frame();
				double wait = start + n / 60.0 - Time.Clock;
				if (wait > 0)
				{
					Thread.Sleep(TimeSpan.FromSeconds(wait));
				}
			}
		}
		#endregion
	}
}
