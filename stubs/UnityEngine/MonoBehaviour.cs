// Stand-in for Unity's MonoBehaviour (UnityEngine): message methods found by name (private and inherited ones too),
// SendMessage dispatch, Invoke, coroutines and their yield instructions (WaitForSeconds on game time, Coroutine,
// AsyncOperation; WWW is in WWW.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's MonoBehaviour, this stub has no CancelInvoke, IsInvoking or print; only the
	/// members declared here exist.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		Action update, lateUpdate;
		bool bound;

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartByName(methodName, null, false); }
		public Coroutine StartCoroutine(string methodName, object value) { return StartByName(methodName, value, true); }

		Coroutine StartByName(string methodName, object value, bool hasArg)
		{
			Msg.Method m = Msg.Pick(GetType(), methodName, value, hasArg);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.info.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return new Coroutine { done = true };
			}
			return Host.StartCoroutine(this, (IEnumerator)m.info.Invoke(this, m.Args(value)), methodName);
		}

		// Only stops coroutines that were started by this name.
		public void StopCoroutine(string methodName) { Host.StopCoroutines(this, methodName); }
		public void StopAllCoroutines() { Host.StopCoroutines(this, null); }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Host.invokes.Add(new Host.Invoking { owner = this, name = methodName, due = Time.now + time, repeat = repeatRate });
		}

		internal override void EngineAwake() { Msg.Call(this, "Awake"); }
		internal override void EngineEnable() { Msg.Call(this, "OnEnable"); }
		internal override void EngineDisable() { Msg.Call(this, "OnDisable"); }

		internal void CallUpdate(bool late)
		{
			if (!bound)
			{
				bound = true;
				update = Msg.Bind(this, "Update");
				lateUpdate = Msg.Bind(this, "LateUpdate");
			}
			Action a = late ? lateUpdate : update;
			if (a != null)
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
		}
	}

	// Finding and calling message methods by name.
	internal static class Msg
	{
		internal sealed class Method
		{
			internal MethodInfo info;
			internal Type param;

			// The argument list: none, the value, or the parameter type's default when no value fits.
			internal object[] Args(object value)
			{
				if (param == null)
				{
					return null;
				}
				if (value == null && param.IsValueType)
				{
					value = Activator.CreateInstance(param);
				}
				return new object[] { value };
			}
		}

		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), List<Method>> sCache = new Dictionary<(Type, string), List<Method>>();

		// Methods named `name` with at most one parameter, most-derived class first, up to MonoBehaviour.
		internal static List<Method> Methods(Type t, string name)
		{
			if (!sCache.TryGetValue((t, name), out List<Method> l))
			{
				l = new List<Method>();
				for (Type k = t; k != null && k != typeof(MonoBehaviour) && k != typeof(object); k = k.BaseType)
				{
					foreach (MethodInfo m in k.GetMethods(Declared))
					{
						if (m.Name != name || m.IsGenericMethodDefinition)
						{
							continue;
						}
						ParameterInfo[] p = m.GetParameters();
						if (p.Length <= 1)
						{
							l.Add(new Method { info = m, param = p.Length == 1 ? p[0].ParameterType : null });
						}
					}
				}
				sCache[(t, name)] = l;
			}
			return l;
		}

		// The one-parameter overload that takes the value's runtime type, else the parameterless one.
		internal static Method Pick(Type t, string name, object value, bool hasArg)
		{
			List<Method> l = Methods(t, name);
			if (hasArg)
			{
				foreach (Method m in l)
				{
					if (m.param != null && (value == null ? !m.param.IsValueType : m.param.IsInstanceOfType(value)))
					{
						return m;
					}
				}
			}
			foreach (Method m in l)
			{
				if (m.param == null)
				{
					return m;
				}
			}
			if (!hasArg && l.Count > 0)
			{
				return l[0];
			}
			return null;
		}

		internal static bool Has(Type t, string name) { return Methods(t, name).Count > 0; }
		internal static Method Zero(Type t, string name) { return Methods(t, name).Find(m => m.param == null); }

		internal static void Log(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null)
			{
				e = e.InnerException;
			}
			Debug.LogError(e.ToString());
		}

		internal static bool Invoke(MonoBehaviour mb, Method m, object value)
		{
			if (m == null)
			{
				return false;
			}
			try
			{
				object r = m.info.Invoke(mb, m.Args(value));
				if (r is IEnumerator e)
				{
					mb.StartCoroutine(e);
				}
			}
			catch (Exception e)
			{
				Log(e);
			}
			return true;
		}

		internal static bool Call(MonoBehaviour mb, string name) { return Invoke(mb, Zero(mb.GetType(), name), null); }
		internal static bool Call(MonoBehaviour mb, string name, object value) { return Invoke(mb, Pick(mb.GetType(), name, value, true), value); }

		internal static Action Bind(MonoBehaviour mb, string name)
		{
			Method m = Zero(mb.GetType(), name);
			if (m == null)
			{
				return null;
			}
			if (m.info.ReturnType == typeof(void))
			{
				return (Action)m.info.CreateDelegate(typeof(Action), mb);
			}
			return () => Invoke(mb, m, null);
		}

		// SendMessage: every MonoBehaviour of an active object (disabled ones included) gets its one best method.
		internal static void Send(GameObject go, string name, object value, bool hasArg, SendMessageOptions options, bool evenInactive)
		{
			// A null or destroyed object only logs an error here and the call returns, whereas in
			// Unity calling SendMessage on a destroyed GameObject throws a
			// MissingReferenceException.
			if (go == null)
			{
				Debug.LogError("SendMessage " + name + ": the object has been destroyed.");
				return;
			}
			bool any = false;
			if (evenInactive || go.activeInHierarchy)
			{
				foreach (Component c in go.comps.ToArray())
				{
					if (c is MonoBehaviour mb && !mb.destroyed)
					{
						any |= Invoke(mb, Pick(mb.GetType(), name, value, hasArg), value);
					}
				}
			}
			if (!any && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + name + " has no receiver!");
			}
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal string method;
		internal bool done;
		internal object wait;
		internal double until;
		internal int frame;
	}

	/// <summary>
	/// Only isDone is offered here, while Unity's AsyncOperation also reports progress.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
}
