// Stand-in for Unity's UnityEngine.Object: names, instance ids, the "fake null" of destroyed objects, Instantiate with
// Unity's cloning rules (serialized fields copied deep, references into the cloned hierarchy remapped, other fields
// fresh, unset strings/arrays/lists/[Serializable] classes filled in as the serializer does), Destroy, DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int sNextId;
		/// <summary>
		/// Ids here count up from 1 for every object, assets and runtime objects alike; in Unity,
		/// objects created at runtime get negative instance IDs.
		/// </summary>
		int id = ++sNextId;
		string mName = "";
		internal bool destroyed;

		public virtual string name { get { return mName; } set { mName = value; } }
		public int GetInstanceID() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override int GetHashCode() { return id; }
		public override bool Equals(object o) { return (o == null || o is Object) && this == (Object)o; }

		// A destroyed object equals null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null, bn = (object)b == null;
			if (an && bn)
			{
				return true;
			}
			if (bn)
			{
				return a.destroyed;
			}
			if (an)
			{
				return b.destroyed;
			}
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }

		public static Object Instantiate(Object original) { return Serial.Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Serial.Clone(original, true, position, rotation); }

		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { Host.QueueDestroy(obj, t); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.gameObject;
			if (g != null)
			{
				g.dontDestroy = true;
			}
		}

		// Components (or GameObjects) of active objects only, as in Unity.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> l = new List<Object>();
			foreach (GameObject g in Host.objects.ToArray())
			{
				if (!g.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(g))
				{
					l.Add(g);
				}
				foreach (Component c in g.comps)
				{
					if (type.IsInstanceOfType(c))
					{
						l.Add(c);
					}
				}
			}
			return l.ToArray();
		}
		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		internal Object CloneAsset()
		{
			// Objects other than GameObjects and components are copied with MemberwiseClone, so
			// the clone shares any arrays, lists and class instances its fields point to; Unity's
			// Instantiate copies such an asset's serialized data instead, giving the clone its own
			// lists and arrays.
			Object o = (Object)MemberwiseClone();
			o.id = ++sNextId;
			o.destroyed = false;
			o.mName = mName + "(Clone)";
			return o;
		}
	}

	// What Unity's serializer does to components: which fields it keeps, the copy Instantiate makes, the defaults it fills.
	internal static class Serial
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		const int MaxDepth = 7;
		static readonly Dictionary<Type, FieldInfo[]> sFields = new Dictionary<Type, FieldInfo[]>();
		static readonly Assembly Engine = typeof(Object).Assembly;

		// Public or [SerializeField] instance fields of serializable types, declared below the engine base classes.
		internal static FieldInfo[] Fields(Type t)
		{
			if (!sFields.TryGetValue(t, out FieldInfo[] r))
			{
				List<FieldInfo> l = new List<FieldInfo>();
				for (Type k = t; k != null && k != typeof(object) && k != typeof(Object) && k != typeof(Component)
					&& k != typeof(Behaviour) && k != typeof(MonoBehaviour); k = k.BaseType)
				{
					foreach (FieldInfo f in k.GetFields(Declared))
					{
						if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsNotSerialized
							&& Serializable(f.FieldType))
						{
							l.Add(f);
						}
					}
				}
				sFields[t] = r = l.ToArray();
			}
			return r;
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && Element(t.GetElementType());
			}
			if (IsList(t))
			{
				return Element(t.GetGenericArguments()[0]);
			}
			return (t.IsValueType && t.Assembly == Engine) || IsCustom(t);
		}
		static bool Element(Type t) { return !t.IsArray && !IsList(t) && Serializable(t); }
		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
		static bool IsCustom(Type t)
		{
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface && !t.IsGenericType
				&& t.Assembly != Engine && t.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(t)
				&& !typeof(Delegate).IsAssignableFrom(t) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}
		static bool Fillable(Type t) { return t == typeof(string) || !(Plain(t) || typeof(Object).IsAssignableFrom(t)); }
		static bool Plain(Type t) { return t.IsPrimitive || t.IsEnum || t == typeof(string) || (t.IsValueType && t.Assembly == Engine); }

		internal static object New(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}

		// The value an unset field gets from the serializer.
		static object Default(Type t, int depth)
		{
			if (t == typeof(string))
			{
				return "";
			}
			if (t.IsArray)
			{
				return Array.CreateInstance(t.GetElementType(), 0);
			}
			if (IsList(t))
			{
				return Activator.CreateInstance(t);
			}
			if (!t.IsValueType && IsCustom(t) && depth <= MaxDepth)
			{
				return Fill(New(t), t, depth);
			}
			return null;
		}

		// Fills the nulls inside a serialized value (in place for arrays, lists and classes; returns the value).
		static object Fill(object v, Type t, int depth)
		{
			if (v == null)
			{
				return Default(t, depth);
			}
			if (depth > MaxDepth || v is Object || Plain(t))
			{
				return v;
			}
			if (v is Array a)
			{
				Type et = t.GetElementType();
				if (Fillable(et))
				{
					for (int i = 0; i < a.Length; i++)
					{
						a.SetValue(Fill(a.GetValue(i), et, depth + 1), i);
					}
				}
			}
			else if (IsList(t))
			{
				IList l = (IList)v;
				Type et = t.GetGenericArguments()[0];
				if (Fillable(et))
				{
					for (int i = 0; i < l.Count; i++)
					{
						l[i] = Fill(l[i], et, depth + 1);
					}
				}
			}
			else if (IsCustom(t))
			{
				FillFields(v, depth);
			}
			return v;
		}

		static void FillFields(object target, int depth)
		{
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				object v = f.GetValue(target);
				if (Plain(f.FieldType) && v != null)
				{
					continue;
				}
				object n = Fill(v, f.FieldType, depth + 1);
				if (v == null || f.FieldType.IsValueType)
				{
					f.SetValue(target, n);
				}
			}
		}

		internal static void Normalize(Component c) { FillFields(c, 0); }

		static object Copy(object v, Type t, Dictionary<Object, Object> map, int depth)
		{
			if (v == null)
			{
				return Default(t, depth);
			}
			if (v is Object o)
			{
				return map.TryGetValue(o, out Object m) ? m : o;
			}
			if (Plain(t))
			{
				return v;
			}
			if (v is Array a)
			{
				Type et = t.GetElementType();
				if (Plain(et))
				{
					return a.Clone();
				}
				Array n = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					n.SetValue(Copy(a.GetValue(i), et, map, depth + 1), i);
				}
				return n;
			}
			if (IsList(t))
			{
				Type et = t.GetGenericArguments()[0];
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
				{
					n.Add(Copy(e, et, map, depth + 1));
				}
				return n;
			}
			if (depth > MaxDepth)
			{
				return t.IsValueType ? v : null;
			}
			object c = t.IsValueType ? v : New(v.GetType());
			CopyFields(v, c, map, depth);
			return c;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
			{
				f.SetValue(dst, Copy(f.GetValue(src), f.FieldType, map, depth + 1));
			}
		}

		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				return original.CloneAsset();
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> srcComps = new List<Component>(), dstComps = new List<Component>();
			GameObject dst = CloneObject(src, null, map, srcComps, dstComps);
			for (int i = 0; i < srcComps.Count; i++)
			{
				CopyFields(srcComps[i], dstComps[i], map, 0);
				if (srcComps[i] is Behaviour b)
				{
					((Behaviour)dstComps[i]).mEnabled = b.mEnabled;
				}
			}
			dst.name = src.name + "(Clone)";
			if (place)
			{
				dst.transform.localPosition = position;
				dst.transform.localRotation = rotation;
			}
			Host.Wake(dstComps);
			return original is GameObject ? dst : map[original];
		}

		static GameObject CloneObject(GameObject s, Transform parent, Dictionary<Object, Object> map, List<Component> sc, List<Component> dc)
		{
			GameObject d = new GameObject(s.name);
			d.tag = s.tag;
			d.layer = s.layer;
			d.activeFlag = s.activeFlag;
			Transform st = s.transform, dt = d.transform;
			dt.localPosition = parent == null ? st.position : st.localPosition;
			dt.localRotation = parent == null ? st.rotation : st.localRotation;
			dt.localScale = st.localScale;
			if (parent != null)
			{
				dt.mParent = parent;
				parent.children.Add(dt);
			}
			map[s] = d;
			map[st] = dt;
			foreach (Component c in s.comps)
			{
				if (c is Transform)
				{
					continue;
				}
				Component n = d.Attach((Component)New(c.GetType()));
				map[c] = n;
				sc.Add(c);
				dc.Add(n);
			}
			foreach (Transform child in st.children)
			{
				CloneObject(child.gameObject, dt, map, sc, dc);
			}
			return d;
		}
	}
}
