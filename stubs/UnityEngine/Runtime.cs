// Stand-in for Unity's Time, Application, Resources and Physics (UnityEngine): time from the real clock (scaled,
// capped), scenes and resources registered by the Host, web-page calls recorded, colliders as bounds with trigger
// enter/exit between overlapping pairs and a layer collision matrix.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static float mScale = 1;
		internal static double now;
		internal static float realDelta, smoothReal;

		public static float time { get { return (float)now; } }
		public static float deltaTime { get; private set; }
		public static float smoothDeltaTime { get { return smoothReal * mScale; } }
		public static float timeScale { get { return mScale; } set { mScale = value < 0 ? 0 : value; } }
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
		public static int frameCount { get; private set; }
		internal static double Clock { get { return clock.Elapsed.TotalSeconds; } }

		// One frame of `real` seconds (already capped): game time moves by real * timeScale.
		internal static void Advance(float real)
		{
			frameCount++;
			realDelta = real;
			smoothReal = frameCount == 1 ? real : smoothReal * 0.8f + real * 0.2f;
			deltaTime = real * mScale;
			now += deltaTime;
		}

		internal static void Reset()
		{
			now = 0;
			mScale = 1;
			frameCount = 0;
			deltaTime = 0;
			smoothReal = 0;
		}
	}

	public static class Application
	{
		public static RuntimePlatform platform { get { return Host.Platform; } }
		public static int targetFrameRate { get; set; } = -1;

		// The load happens at the end of the frame.
		public static void LoadLevel(string name) { Host.pendingLevel = name; }
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			AsyncOperation op = new AsyncOperation();
			Host.pendingLevel = levelName;
			Host.pendingOps.Add(op);
			return op;
		}

		// Recorded as "fn(args)", string arguments in double quotes, as the page would receive the call.
		public static void ExternalCall(string functionName, params object[] args)
		{
			StringBuilder sb = new StringBuilder(functionName).Append('(');
			for (int i = 0; args != null && i < args.Length; i++)
			{
				if (i > 0)
				{
					sb.Append(',');
				}
				sb.Append(args[i] is string s ? "\"" + s + "\"" : Convert.ToString(args[i], CultureInfo.InvariantCulture));
			}
			Host.ExternalCalls.Add(sb.Append(')').ToString());
		}
		public static void ExternalEval(string script) { Host.ExternalCalls.Add(script); }
		public static void OpenURL(string url) { Host.OpenedUrls.Add(url); }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Host.resources.TryGetValue(path, out Object o) ? o : null; }

		// A component type finds that component on a registered prefab, as with Unity's resource prefabs.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o = Load(path);
			if (o is GameObject g && typeof(Component).IsAssignableFrom(systemTypeInstance))
			{
				return g.GetComponent(systemTypeInstance);
			}
			return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = -5, AllLayers = -1;
		static readonly bool[] ignore = new bool[32 * 32];
		static Dictionary<long, (Collider, Collider)> touching = new Dictionary<long, (Collider, Collider)>();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			Physics.ignore[layer1 * 32 + layer2] = Physics.ignore[layer2 * 32 + layer1] = ignore;
		}

		static bool Live(Collider c) { return !c.destroyed && c.enabled && c.gameObject.activeInHierarchy; }

		// Ray against the colliders' bounds (triggers included, as in Unity 3.5/4).
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			Vector3 d = direction.normalized;
			foreach (Collider c in Host.colliders)
			{
				if (Live(c) && (layerMask & (1 << c.gameObject.layer)) != 0 && Hit(c.bounds, origin, d, distance))
				{
					return true;
				}
			}
			return false;
		}

		static bool Hit(Bounds b, Vector3 o, Vector3 d, float dist)
		{
			float tmin = 0, tmax = dist;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
				float lo = i == 0 ? b.min.x : i == 1 ? b.min.y : b.min.z, hi = i == 0 ? b.max.x : i == 1 ? b.max.y : b.max.z;
				if (Math.Abs(di) < 1e-8f)
				{
					if (oi < lo || oi > hi)
					{
						return false;
					}
					continue;
				}
				float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
				if (tmin > tmax)
				{
					return false;
				}
			}
			return true;
		}

		// A pair can trigger: one is a trigger, the layers collide, and neither object contains the other.
		static bool Pair(Collider a, Collider b)
		{
			return (a.isTrigger || b.isTrigger) && !ignore[a.gameObject.layer * 32 + b.gameObject.layer]
				&& !a.transform.IsChildOf(b.transform) && !b.transform.IsChildOf(a.transform);
		}

		// Each frame (not at timeScale 0): pairs that start overlapping get OnTriggerEnter on both objects, pairs that stop
		// get OnTriggerExit; a pair whose collider was disabled, deactivated or destroyed is dropped without a message.
		internal static void Triggers()
		{
			List<Collider> live = Host.colliders.FindAll(Live);
			Bounds[] b = new Bounds[live.Count];
			for (int i = 0; i < live.Count; i++)
			{
				b[i] = live[i].bounds;
			}
			int[] order = new int[live.Count];
			for (int i = 0; i < order.Length; i++)
			{
				order[i] = i;
			}
			Array.Sort(order, (x, y) => b[x].min.x.CompareTo(b[y].min.x));
			Dictionary<long, (Collider, Collider)> now = new Dictionary<long, (Collider, Collider)>();
			for (int i = 0; i < order.Length; i++)
			{
				Bounds bi = b[order[i]];
				for (int j = i + 1; j < order.Length && b[order[j]].min.x <= bi.max.x; j++)
				{
					Bounds bj = b[order[j]];
					Collider c1 = live[order[i]], c2 = live[order[j]];
					if (bi.min.y <= bj.max.y && bj.min.y <= bi.max.y && bi.min.z <= bj.max.z && bj.min.z <= bi.max.z && Pair(c1, c2))
					{
						if (c1.GetInstanceID() > c2.GetInstanceID())
						{
							(c1, c2) = (c2, c1);
						}
						now[((long)c1.GetInstanceID() << 32) | (uint)c2.GetInstanceID()] = (c1, c2);
					}
				}
			}
			Dictionary<long, (Collider, Collider)> before = touching;
			touching = now;
			foreach (KeyValuePair<long, (Collider, Collider)> p in now)
			{
				if (!before.ContainsKey(p.Key))
				{
					Send(p.Value.Item1, p.Value.Item2, "OnTriggerEnter");
				}
			}
			foreach (KeyValuePair<long, (Collider, Collider)> p in before)
			{
				if (!now.ContainsKey(p.Key) && Live(p.Value.Item1) && Live(p.Value.Item2))
				{
					Send(p.Value.Item1, p.Value.Item2, "OnTriggerExit");
				}
			}
		}

		static void Send(Collider a, Collider b, string message)
		{
			if (!a.destroyed && !b.destroyed)
			{
				Msg.Send(a.gameObject, message, b, true, SendMessageOptions.DontRequireReceiver, true);
			}
			if (!a.destroyed && !b.destroyed)
			{
				Msg.Send(b.gameObject, message, a, true, SendMessageOptions.DontRequireReceiver, true);
			}
		}

		internal static void Reset()
		{
			Array.Clear(ignore, 0, ignore.Length);
			touching.Clear();
		}
	}
}
