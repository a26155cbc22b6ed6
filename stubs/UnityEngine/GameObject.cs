// Stand-in for Unity's GameObject, Component, Behaviour and Transform (UnityEngine): tag, layer, active state
// (Unity 3.5 `active` with Unity 4 semantics, SetActive, SetActiveRecursively), components with is-a lookups,
// SendMessage, the obsolete shortcut properties, and the transform hierarchy with local/world space.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		readonly Transform mTransform;
		internal bool activeFlag = true, dontDestroy, prefab, visible;
		internal int visFrame = -1;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Host.objects.Add(this);
			mTransform = new Transform();
			Attach(mTransform);
			foreach (Type t in components)
			{
				AddComponent(t);
			}
		}

		/// <summary>
		/// Any string can be set as a tag here. Unity throws when the tag is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is accepted here. Unity allows only the layers 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return mTransform; } }

		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!activeFlag || destroyed)
				{
					return false;
				}
				Transform p = mTransform.mParent;
				return p == null ? !prefab : p.gameObject.activeInHierarchy;
			}
		}
		// Unity 4 reading of the Unity 3.5 property: get = activeInHierarchy, set = SetActive.
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeFlag != value)
			{
				ChangeActive(this, () => activeFlag = value);
			}
		}

		public void SetActiveRecursively(bool state)
		{
			ChangeActive(this, () =>
			{
				foreach (GameObject g in Subtree(this))
				{
					g.activeFlag = state;
				}
			});
		}

		#region components
		internal Component Attach(Component c)
		{
			c.go = this;
			comps.Add(c);
			Host.Register(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform))
			{
				return mTransform;
			}
			Component c = Attach((Component)Serial.New(componentType));
			Serial.Normalize(c);
			Host.Wake(new List<Component> { c });
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in comps)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>() where T : Component { return Collect<T>(this, false, true); }
		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = Collect<T>(this, false, false);
			return all.Length > 0 ? all[0] : null;
		}
		public T[] GetComponentsInChildren<T>() where T : Component { return Collect<T>(this, false, false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return Collect<T>(this, includeInactive, false); }

		// Self first, then descendants depth-first; inactive objects are skipped unless asked for.
		static T[] Collect<T>(GameObject root, bool includeInactive, bool selfOnly) where T : Component
		{
			List<T> l = new List<T>();
			foreach (GameObject g in selfOnly ? new List<GameObject> { root } : Subtree(root))
			{
				if (selfOnly || includeInactive || g.activeInHierarchy)
				{
					foreach (Component c in g.comps)
					{
						if (c is T t)
						{
							l.Add(t);
						}
					}
				}
			}
			return l.ToArray();
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		#endregion

		#region messages
		public void SendMessage(string methodName) { Msg.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver, false); }
		public void SendMessage(string methodName, SendMessageOptions options) { Msg.Send(this, methodName, null, false, options, false); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Msg.Send(this, methodName, value, true, options, false); }

		#endregion

		#region finding
		/// <summary>
		/// An undefined tag just finds nothing here and returns null. Unity throws for a tag that
		/// is not defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject g in Host.objects)
			{
				if (g.tag == tag && g.activeInHierarchy)
				{
					return g;
				}
			}
			return null;
		}
		#endregion

		#region activation
		internal static List<GameObject> Subtree(GameObject root)
		{
			List<GameObject> l = new List<GameObject>();
			AddSubtree(root, l);
			return l;
		}
		static void AddSubtree(GameObject g, List<GameObject> l)
		{
			l.Add(g);
			foreach (Transform t in g.mTransform.children.ToArray())
			{
				AddSubtree(t.gameObject, l);
			}
		}

		// Runs change, then wakes/enables or disables each object of root's hierarchy whose activeInHierarchy changed.
		internal static void ChangeActive(GameObject root, Action change)
		{
			List<GameObject> l = Subtree(root);
			bool[] was = new bool[l.Count];
			for (int i = 0; i < l.Count; i++)
			{
				was[i] = l[i].activeInHierarchy;
			}
			change();
			for (int i = 0; i < l.Count; i++)
			{
				bool now = l[i].activeInHierarchy;
				if (now != was[i])
				{
					if (now)
					{
						Host.Wake(l[i].comps.ToArray());
					}
					else
					{
						Deactivate(l[i]);
					}
				}
			}
		}

		internal static void Deactivate(GameObject g)
		{
			foreach (Component c in g.comps.ToArray())
			{
				Host.Disable(c);
				if (c is MonoBehaviour mb)
				{
					Host.StopCoroutines(mb, null);
				}
				c.EngineDeactivate();
			}
		}
		#endregion
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, enabledCalled, pending;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go != null ? go.transform : null; } }
		public override string name
		{
			get { return go != null ? go.name : base.name; }
			set { if (go != null) go.name = value; else base.name = value; }
		}
		public bool CompareTag(string tag) { return go.tag == tag; }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : Component { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return go.GetComponentsInChildren<T>(); }

		public Collider collider { get { return go.collider; } }
		public Animation animation { get { return go.animation; } }
		public Camera camera { get { return go.camera; } }
		public Renderer renderer { get { return go.renderer; } }
		public GUIText guiText { get { return go.guiText; } }
		public GUITexture guiTexture { get { return go.guiTexture; } }

		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }

		// Engine hooks: the switch that gates OnEnable, and what built-in components do on the lifecycle steps.
		internal virtual bool IsOn { get { return true; } }
		internal virtual void EngineAwake() { }
		internal virtual void EngineEnable() { }
		internal virtual void EngineDisable() { }
		internal virtual void EngineDeactivate() { }
		internal virtual void Tick() { }
	}

	public class Behaviour : Component
	{
		internal bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value)
				{
					return;
				}
				mEnabled = value;
				if (go == null || destroyed)
				{
					return;
				}
				if (value)
				{
					Host.Enable(this);
				}
				else
				{
					Host.Disable(this);
				}
			}
		}

		internal override bool IsOn { get { return mEnabled; } }
	}

	public sealed class Transform : Component, IEnumerable
	{
		internal Transform mParent;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 lp;
		Quaternion lr = Quaternion.identity;
		Vector3 ls = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }

		public Vector3 position
		{
			get { return mParent == null ? lp : mParent.TransformPoint(lp); }
			set { lp = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return mParent == null ? lr : mParent.rotation * lr; }
			set { lr = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}
		public Vector3 lossyScale { get { return mParent == null ? ls : Vector3.Scale(mParent.lossyScale, ls); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = lp + lr * Vector3.Scale(ls, p);
			return mParent == null ? v : mParent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(lr) * ((mParent == null ? p : mParent.InverseTransformPoint(p)) - lp);
			return Div(v, ls);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x != 0 ? a.x / b.x : 0, b.y != 0 ? a.y / b.y : 0, b.z != 0 ? a.z / b.z : 0);
		}

		#region hierarchy
		public Transform parent { get { return mParent; } set { SetParent(value, true); } }

		// Keeps the world position, rotation and scale when worldPositionStays (Unity 3.5 `parent =` does).
		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			if ((object)p == mParent)
			{
				return;
			}
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			GameObject.ChangeActive(gameObject, () =>
			{
				if (mParent != null)
				{
					mParent.children.Remove(this);
				}
				mParent = p;
				if (p != null)
				{
					p.children.Add(this);
				}
				if (worldPositionStays)
				{
					position = wp;
					rotation = wr;
					ls = p == null ? ws : Div(ws, p.lossyScale);
				}
			});
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; t != null; t = t.mParent)
			{
				if (t == p)
				{
					return true;
				}
			}
			return false;
		}

		// Path of child names separated by '/'.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if (t == null)
				{
					return null;
				}
			}
			return t;
		}

		/// <summary>
		/// Enumerates a copy of the child list taken when the loop starts, so reparenting children
		/// inside a foreach does not skip any. Unity walks the live child list, so the same loop
		/// there can miss children.
		/// </summary>
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
		#endregion

		#region moves
		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}
		public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }

		public void Rotate(Vector3 eulerAngles, Space relativeTo) { Turn(Quaternion.Euler(eulerAngles), relativeTo); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }

		void Turn(Quaternion q, Space relativeTo)
		{
			if (relativeTo == Space.Self)
			{
				lr = lr * q;
			}
			else
			{
				rotation = q * rotation;
			}
		}

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 0)
			{
				rotation = Quaternion.LookRotation(d, worldUp);
			}
		}
		#endregion
	}
}
