// Stand-in for Unity's static services and attributes (UnityEngine): Debug, PlayerPrefs, Input, Screen, SystemInfo,
// QualitySettings, RenderSettings, HideInInspector, SerializeField, ExecuteInEditMode, RequireComponent, AddComponentMenu.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	// Log lines go to stderr so the host's text screen on stdout stays clean.
	public static class Debug
	{
		/// <summary>
		/// Unlike Unity, the stub does not show messages in an editor console or write a player
		/// log; each line goes only to standard error, and LogWarning and LogError mark the level
		/// with a text prefix.
		/// </summary>
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	// In memory; persisted to the file given to SetFile, one entry a line: type TAB key TAB value (escaped).
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string file;

		// Loads the file (missing file = empty); null = memory only, starting empty.
		public static void SetFile(string path)
		{
			file = path;
			values.Clear();
			if (path == null || !File.Exists(path))
			{
				return;
			}
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
			{
				string[] p = line.Split('\t');
				if (p.Length != 3)
				{
					continue;
				}
				string key = Unescape(p[1]), v = Unescape(p[2]);
				if (p[0] == "i")
				{
					values[key] = int.Parse(v, CultureInfo.InvariantCulture);
				}
				else if (p[0] == "f")
				{
					values[key] = float.Parse(v, CultureInfo.InvariantCulture);
				}
				else
				{
					values[key] = v;
				}
			}
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }

		/// <summary>
		/// Every set or delete rewrites the whole file at once, while Unity writes PlayerPrefs to
		/// disk only on Save or when the application quits.
		/// </summary>
		public static void SetInt(string key, int value) { values[key] = value; Save(); }
		public static void SetString(string key, string value) { values[key] = value ?? ""; Save(); }
		public static void DeleteKey(string key) { values.Remove(key); Save(); }

		public static void Save()
		{
			if (file == null)
			{
				return;
			}
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture)
					: Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(file));
			Directory.CreateDirectory(dir);
			string tmp = file + ".tmp";
			File.WriteAllText(tmp, sb.ToString(), new UTF8Encoding(false));
			File.Move(tmp, file, true);
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					c = s[++i];
					c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
				}
				sb.Append(c);
			}
			return sb.ToString();
		}
	}

	// Axes and touches are what the host last set; they stay until changed.
	public static class Input
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static Touch[] sTouches = new Touch[0];

		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0; }
		/// <summary>
		/// This gives exactly what SetAxis stored, the same as GetAxis, whereas Unity's raw axis
		/// skips the input smoothing that GetAxis applies.
		/// </summary>
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
		public static int touchCount { get { return sTouches.Length; } }
		public static Touch[] touches { get { return (Touch[])sTouches.Clone(); } }

		public static void SetAxis(string name, float value) { axes[name] = value; }
		public static void SetTouches(Touch[] touches) { sTouches = touches == null ? new Touch[0] : (Touch[])touches.Clone(); }

		// For Host.Reset: no axis held, no touch.
		internal static void Reset()
		{
			axes.Clear();
			sTouches = new Touch[0];
		}
	}

	public static class Screen
	{
		static int sWidth = 1024;
		static int sHeight = 768;

		public static int width { get { return sWidth; } }
		public static int height { get { return sHeight; } }
		public static bool fullScreen { get; set; }

		/// <summary>
		/// The new size shows at once in width and height, whereas Unity applies a resolution
		/// switch only after the current frame.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			SetSize(width, height);
			fullScreen = fullscreen;
		}

		public static void SetSize(int w, int h)
		{
			sWidth = w;
			sHeight = h;
		}
	}

	public static class SystemInfo
	{
		static string sId;

		// Stable per machine: SHA-1 of the machine name, 40 hex digits as Unity gives on desktop.
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (sId == null)
				{
					byte[] h = System.Security.Cryptography.SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
					sId = Convert.ToHexString(h).ToLowerInvariant();
				}
				return sId;
			}
		}
	}

	public static class QualitySettings
	{
		/// <summary>
		/// Only stored, with no effect here, while Unity syncs frame presentation to it.
		/// </summary>
		public static int vSyncCount { get; set; }
	}

	public static class RenderSettings
	{
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { componentMenu = menuName; }
		public string componentMenu { get; private set; }
	}
}
