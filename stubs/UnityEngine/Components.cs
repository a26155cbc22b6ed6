// Stand-in for Unity's built-in components and assets (UnityEngine): colliders (as bounds), Camera (plain projection),
// Renderer, MeshFilter, Material, Texture, Mesh, legacy Animation with named clips, fades and queues, AudioSource
// (plays for the clip's length; nothing is heard), ParticleSystem, GUIText, GUITexture. Headless: nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	#region colliders
	public class Collider : Component
	{
		[SerializeField] bool mEnabled = true;
		[SerializeField] bool mTrigger;

		public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
		public bool isTrigger { get { return mTrigger; } set { mTrigger = value; } }
		/// <summary>
		/// For every collider kind the enabled flag is ignored, and a collider with no shape
		/// subclass gets a zero-size box at its transform's position. Unity returns an empty box
		/// when the collider is disabled or its object is inactive, and otherwise the box around
		/// the collider's real shape.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		internal override bool IsOn { get { return mEnabled; } }

		// World-space box around a local box.
		internal Bounds Box(Vector3 center, Vector3 extents)
		{
			Transform t = transform;
			Bounds b = new Bounds(t.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) == 0 ? -extents.x : extents.x,
					(i & 2) == 0 ? -extents.y : extents.y, (i & 4) == 0 ? -extents.z : extents.z)));
			}
			return b;
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds { get { return Box(center, size * 0.5f); } }
	}

	public sealed class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		/// <summary>
		/// The cube around the sphere turns and scales with the transform, so a rotated or unevenly
		/// scaled sphere gets a larger or stretched box. Unity keeps the collider a sphere and
		/// scales its radius by the largest axis of the scale.
		/// </summary>
		public override Bounds bounds { get { return Box(center, Vector3.one * radius); } }
	}

	public sealed class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2;
		public int direction = 1;

		public override Bounds bounds
		{
			get
			{
				Vector3 e = Vector3.one * radius;
				float h = Math.Max(height * 0.5f, radius);
				if (direction == 0) e.x = h; else if (direction == 1) e.y = h; else e.z = h;
				return Box(center, e);
			}
		}
	}
	#endregion

	#region camera and rendering
	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public float farClipPlane = 1000;
		public bool orthographic;
		public float orthographicSize = 5;
		public Rect rect = new Rect(0, 0, 1, 1);
		public float[] layerCullDistances = new float[32];

		public float far { get { return farClipPlane; } set { farClipPlane = value; } }
		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
		}
		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }
		/// <summary>
		/// Read-only here and always worked out from the pixel rect. In Unity a script can also set
		/// the aspect.
		/// </summary>
		public float aspect { get { return pixelHeight > 0 ? pixelWidth / pixelHeight : 1; } }

		// The first enabled camera tagged MainCamera on an active object.
		public static Camera main { get { return Host.cameras.Find(c => !c.destroyed && c.enabled && c.CompareTag("MainCamera") && c.gameObject.activeInHierarchy); } }

		// Half sizes of the view at distance z (perspective) or of the box (orthographic).
		Vector2 Half(float z)
		{
			float h = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
			return new Vector2(h * aspect, h);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 d = transform.InverseTransformDirection(position - transform.position);
			Vector2 h = Half(d.z);
			return new Vector3(h.x != 0 ? (d.x / h.x + 1) * 0.5f : 0.5f, h.y != 0 ? (d.y / h.y + 1) * 0.5f : 0.5f, d.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}
	}

	public class Renderer : Component
	{
		[SerializeField] bool mEnabled = true;
		[SerializeField] Material[] mMaterials = new Material[0];

		public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
		internal override bool IsOn { get { return mEnabled; } }
		public Material sharedMaterial
		{
			get { return mMaterials.Length > 0 ? mMaterials[0] : null; }
			set { mMaterials = new Material[] { value }; }
		}
	}

	public sealed class MeshRenderer : Renderer { }

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public sealed class Mesh : Object
	{
		public Mesh() { name = ""; }
	}

	public sealed class Material : Object
	{
		public Texture mainTexture;

		public Material() { }
	}

	public class Texture : Object
	{
		public float mipMapBias;
		public int width;
		public int height;
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
	#endregion

	#region animation
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public sealed class AnimationClip : Object
	{
		// Host side: a blank clip with a name, a length in seconds and a wrap mode.
		public AnimationClip(string name, float length, WrapMode wrapMode = WrapMode.Default)
		{
			this.name = name;
			this.length = length;
			this.wrapMode = wrapMode;
		}

		public float length { get; private set; }
		public WrapMode wrapMode { get; set; }
	}

	public sealed class AnimationState
	{
		internal float target, fadeSpeed;

		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public bool enabled { get; set; }
		public float weight { get; set; }
		public float speed { get; set; } = 1;
		public float time { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip != null ? clip.length : 0; } }
		public float normalizedTime { get { return length > 0 ? time / length : 0; } set { time = value * length; } }
	}

	// Legacy Animation: states advance with game time; a Once state stops at its end; faded-out states stop; queued
	// clips (CompleteOthers) start when nothing else plays; Play/CrossFade drop what was queued.
	public sealed class Animation : Behaviour
	{
		[SerializeField] AnimationClip mClip;
		[SerializeField] List<AnimationClip> mClips = new List<AnimationClip>();
		[SerializeField] List<string> mNames = new List<string>();
		public bool playAutomatically = true;
		Dictionary<string, AnimationState> states;
		readonly List<(string name, float fade)> queue = new List<(string, float)>();

		public AnimationClip clip
		{
			get { return mClip; }
			set
			{
				mClip = value;
				if (states != null && value != null && !states.ContainsKey(value.name))
				{
					AddState(value, value.name);
				}
			}
		}

		Dictionary<string, AnimationState> States
		{
			get
			{
				if (states == null)
				{
					states = new Dictionary<string, AnimationState>();
					for (int i = 0; i < mClips.Count; i++)
					{
						AddState(mClips[i], mNames[i]);
					}
					if (mClip != null && !states.ContainsKey(mClip.name))
					{
						AddState(mClip, mClip.name);
					}
				}
				return states;
			}
		}

		void AddState(AnimationClip c, string n)
		{
			states[n] = new AnimationState { name = n, clip = c, wrapMode = c != null ? c.wrapMode : WrapMode.Default };
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			mClips.Add(clip);
			mNames.Add(newName);
			if (states != null)
			{
				AddState(clip, newName);
			}
		}

		public AnimationState this[string name] { get { return name != null && States.TryGetValue(name, out AnimationState s) ? s : null; } }
		public bool isPlaying { get { foreach (AnimationState s in States.Values) if (s.enabled) return true; return false; } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		/// <summary>
		/// mode is ignored, and every other state is stopped. Unity's StopSameLayer stops only the
		/// states on the played state's layer, and the states in this stub have no layer.
		/// </summary>
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = this[animation];
			if (s == null)
			{
				return false;
			}
			queue.Clear();
			foreach (AnimationState o in States.Values)
			{
				if (o != s)
				{
					StopState(o);
				}
			}
			s.enabled = true;
			s.weight = 1;
			s.fadeSpeed = 0;
			return true;
		}

		public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }
		/// <summary>
		/// mode is ignored here too, and every other enabled state fades out. Unity's StopSameLayer
		/// fades only the states on the target's layer.
		/// </summary>
		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			AnimationState s = this[animation];
			if (s == null)
			{
				return;
			}
			queue.Clear();
			foreach (AnimationState o in States.Values)
			{
				if (o != s && o.enabled)
				{
					Fade(o, 0, fadeLength);
				}
			}
			s.enabled = true;
			Fade(s, 1, fadeLength);
		}

		public AnimationState PlayQueued(string animation) { return Queue(animation, -1); }
		public AnimationState CrossFadeQueued(string animation) { return Queue(animation, 0.3f); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength) { return Queue(animation, fadeLength); }

		AnimationState Queue(string animation, float fade)
		{
			AnimationState s = this[animation];
			if (s == null)
			{
				return null;
			}
			if (!isPlaying)
			{
				StartQueued(animation, fade);
			}
			else
			{
				queue.Add((animation, fade));
			}
			// Returns the named state itself, so queuing the same clip twice shares one state.
			// Unity returns a new copy of the state for each queued play.
			return s;
		}

		void StartQueued(string animation, float fade)
		{
			List<(string, float)> rest = new List<(string, float)>(queue);
			AnimationState s = this[animation];
			s.time = 0;
			if (fade < 0)
			{
				Play(animation);
			}
			else
			{
				s.weight = 0;
				CrossFade(animation, fade);
			}
			queue.AddRange(rest);
		}

		public void Stop()
		{
			queue.Clear();
			foreach (AnimationState s in States.Values)
			{
				StopState(s);
			}
		}

		static void StopState(AnimationState s)
		{
			s.enabled = false;
			s.weight = 0;
			s.time = 0;
			s.fadeSpeed = 0;
		}

		static void Fade(AnimationState s, float target, float length)
		{
			s.target = target;
			if (length <= 0)
			{
				s.weight = target;
				s.fadeSpeed = 0;
				if (target == 0)
				{
					StopState(s);
				}
			}
			else
			{
				s.fadeSpeed = 1 / length;
			}
		}

		WrapMode Wrap(AnimationState s)
		{
			WrapMode w = s.wrapMode;
			return w == WrapMode.Default ? WrapMode.Once : w;
		}

		internal override void Tick()
		{
			float dt = Time.deltaTime;
			foreach (AnimationState s in States.Values)
			{
				if (!s.enabled)
				{
					continue;
				}
				s.time += dt * s.speed;
				if (s.fadeSpeed > 0)
				{
					s.weight = Mathf.MoveTowards(s.weight, s.target, s.fadeSpeed * dt);
					if (s.weight == s.target)
					{
						s.fadeSpeed = 0;
						if (s.target == 0)
						{
							StopState(s);
							continue;
						}
					}
				}
				WrapMode w = Wrap(s);
				if (w == WrapMode.Once && (s.speed >= 0 ? s.time >= s.length : s.time <= 0))
				{
					StopState(s);
				}
				else if (w == WrapMode.ClampForever)
				{
					s.time = Mathf.Clamp(s.time, 0, s.length);
				}
			}
			if (queue.Count > 0 && !isPlaying)
			{
				(string name, float fade) q = queue[0];
				queue.RemoveAt(0);
				StartQueued(q.name, q.fade);
			}
		}

		internal override void EngineEnable()
		{
			if (playAutomatically && mClip != null && !isPlaying)
			{
				Play(mClip.name);
			}
		}
	}
	#endregion

	#region audio
	public sealed class AudioClip : Object
	{
		// Host side: a blank clip with a name and a length in seconds.
		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public float length { get; private set; }
	}

	// Plays for the clip's length (times pitch, on the real clock) or until stopped; nothing is heard.
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake = true;
		public float pitch = 1;
		public float dopplerLevel = 1;
		public float maxDistance = 500;
		[SerializeField] float mVolume = 1;
		bool playing, paused;
		float mTime;

		public float volume { get { return mVolume; } set { mVolume = Mathf.Clamp01(value); } }
		public bool isPlaying { get { return playing && !paused; } }
		public float time
		{
			get { return mTime; }
			set { mTime = clip != null ? Mathf.Clamp(value, 0, clip.length) : 0; }
		}

		public void Play()
		{
			if (clip == null)
			{
				return;
			}
			playing = true;
			paused = false;
			mTime = 0;
		}
		public void Stop()
		{
			playing = paused = false;
			mTime = 0;
		}
		public void Pause() { paused = playing; }

		internal override void Tick()
		{
			if (!playing || paused)
			{
				return;
			}
			mTime += Time.realDelta * Math.Abs(pitch);
			float len = clip != null ? clip.length : 0;
			if (mTime >= len)
			{
				if (loop && len > 0)
				{
					mTime %= len;
				}
				else
				{
					Stop();
				}
			}
		}

		internal override void EngineEnable()
		{
			if (playOnAwake && clip != null)
			{
				Play();
			}
		}
		internal override void EngineDisable() { Stop(); }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1;
	}

	public sealed class AudioLowPassFilter : Behaviour
	{
	}
	#endregion

	#region particles and GUI elements
	public sealed class ParticleSystem : Component
	{
		public bool playOnAwake = true;
		public bool loop = true;
		public float duration = 5;
		bool playing, paused;
		float mTime;

		public void Play(bool withChildren)
		{
			if (!playing)
			{
				mTime = 0;
			}
			playing = true;
			paused = false;
			Children(withChildren, p => p.Play(false));
		}

		void Children(bool withChildren, Action<ParticleSystem> a)
		{
			if (withChildren)
			{
				foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
				{
					if (p != this)
					{
						a(p);
					}
				}
			}
		}

		internal override void Tick()
		{
			if (playing && !paused)
			{
				mTime += Time.deltaTime;
				if (!loop && mTime >= duration)
				{
					playing = false;
				}
			}
		}

		internal override void EngineEnable()
		{
			if (playOnAwake)
			{
				Play(false);
			}
		}
	}

	public class GUIElement : Behaviour { }

	public sealed class GUIText : GUIElement
	{
		public string text = "";
	}

	public sealed class GUITexture : GUIElement
	{
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
	}
	#endregion
}
