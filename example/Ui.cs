// Screen prefabs with blank art: a GUI_ class gets a blank widget for each public widget field and a
// button for each button method, wired as NGUI prefabs are (UIButtonMessage, UICheckbox, UIInput, UIPopupList).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Example
{
	public static class Ui
	{
		const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static GameObject Child(GameObject parent, string name)
		{
			GameObject go = new GameObject(name);
			go.layer = parent.layer;
			go.transform.parent = parent.transform;
			go.transform.localPosition = Vector3.zero;
			return go;
		}

		// The screen of type T (a prefab unless asPrefab is false). special runs after the generic fill;
		// buttonFields names GameObject fields that are buttons of a given method.
		public static T Screen<T>(bool asPrefab, Action<T> special = null, Dictionary<string, string> buttonFields = null) where T : GUI_Base
		{
			GameObject go = new GameObject(typeof(T).Name.Replace("GUI_", ""));
			go.AddComponent<UIPanel>();
			T scr = go.AddComponent<T>();
			if (special != null)
			{
				special(scr);
			}
			Fill(scr, go);
			Buttons(scr, go, buttonFields ?? new Dictionary<string, string>());
			if (asPrefab)
			{
				Host.MakePrefab(go);
			}
			return scr;
		}

		// A blank widget (or object) for each unset public field of comp whose type is a GameObject, a
		// Transform or a component; the game's own components are filled the same way.
		public static void Fill(Component comp, GameObject screen)
		{
			foreach (FieldInfo f in comp.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				Type t = f.FieldType;
				if (f.Name.EndsWith("Prefab") || typeof(GUI_Base).IsAssignableFrom(t) || t == typeof(MonoBehaviour))
				{
					continue;
				}
				object cur = f.GetValue(comp);
				if (t.IsArray)
				{
					Type e = t.GetElementType();
					if ((e == typeof(GameObject) || typeof(Component).IsAssignableFrom(e)) && (cur == null || ((Array)cur).Length == 0))
					{
						Array a = Array.CreateInstance(e, 1);
						a.SetValue(Widget(comp.gameObject, f.Name + "0", e, screen), 0);
						f.SetValue(comp, a);
					}
				}
				else if ((t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) && (cur == null || (cur is Object o && o == null)))
				{
					f.SetValue(comp, Widget(comp.gameObject, f.Name, t, screen));
				}
			}
		}

		static object Widget(GameObject parent, string name, Type t, GameObject screen)
		{
			GameObject go = Child(parent, name);
			if (t == typeof(GameObject))
			{
				return go;
			}
			if (t == typeof(Transform))
			{
				return go.transform;
			}
			if (t == typeof(UITweener))
			{
				t = typeof(TweenScale);
			}
			Component c = go.AddComponent(t);
			if (c is UITweener tw)
			{
				tw.enabled = false;
			}
			else if (c is UIInput input)
			{
				input.label = Child(go, "text").AddComponent<UILabel>();
				input.eventReceiver = screen;
				string key = name.Replace("input", "").Replace("Date", "");
				input.functionName = Method(screen, "OnSubmit" + key) ?? "";
				if (Method(screen, "OnInputClicked") != null)
				{
					MakeButton(go, screen, "OnInputClicked", name.Replace("input", ""));
				}
			}
			else if (c is UICheckbox chk)
			{
				chk.eventReceiver = screen;
				chk.functionName = Method(screen, "OnBtnCheckBox" + name.Replace("chk", "") + "Cliked") ?? Method(screen, "OnBtnCheckBoxCliked") ?? "";
				go.AddComponent<BoxCollider>();
			}
			else if (c is UIPopupList pop)
			{
				pop.eventReceiver = screen;
				pop.textLabel = Child(go, "text").AddComponent<UILabel>();
			}
			if (t.Assembly == typeof(GUI_Base).Assembly)
			{
				Fill(c, screen);
			}
			return c;
		}

		// The name of a method of the screen's components, or null.
		static string Method(GameObject screen, string name)
		{
			foreach (MonoBehaviour mb in screen.GetComponents<MonoBehaviour>())
			{
				if (mb.GetType().GetMethod(name, Inst) != null)
				{
					return name;
				}
			}
			return null;
		}

		// A button for each parameterless OnBtn... method of the screen class: the GameObject field named
		// after it when there is one (goBtnPause for OnBtnPauseClicked), else a new child.
		static void Buttons(GUI_Base scr, GameObject go, Dictionary<string, string> buttonFields)
		{
			HashSet<string> done = new HashSet<string>();
			foreach (UIButtonMessage msg in go.GetComponentsInChildren<UIButtonMessage>(true))
			{
				done.Add(msg.functionName);
			}
			foreach (KeyValuePair<string, string> kv in buttonFields)
			{
				GameObject b = (GameObject)scr.GetType().GetField(kv.Key).GetValue(scr);
				MakeButton(b, go, kv.Value, kv.Key.Replace("scrptBtn", "").Replace("scprtBtn", "").Replace("go", ""));
				done.Add(kv.Value);
			}
			for (Type t = scr.GetType(); t != typeof(GUI_Base); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Inst | BindingFlags.DeclaredOnly))
				{
					if (!m.Name.StartsWith("OnBtn") || m.GetParameters().Length != 0 || done.Contains(m.Name))
					{
						continue;
					}
					done.Add(m.Name);
					string sName = ButtonName(m.Name);
					GameObject b = null;
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public))
					{
						if (f.FieldType == typeof(GameObject) && (f.Name == "goBtn" + sName || f.Name == "btn" + sName))
						{
							b = (GameObject)f.GetValue(scr);
						}
					}
					if (b == null)
					{
						b = Child(go, sName);
						b.transform.localPosition = new Vector3(0f, 200f - 50f * done.Count, 0f);
					}
					MakeButton(b, go, m.Name, sName);
				}
			}
		}

		public static string ButtonName(string method)
		{
			string s = method.Substring(5);
			foreach (string end in new[] { "Clicked", "Cliked", "Click" })
			{
				if (s.EndsWith(end))
				{
					s = s.Substring(0, s.Length - end.Length);
				}
			}
			return s;
		}

		// Makes go a button that sends function to target when clicked; its label reads text.
		public static GameObject MakeButton(GameObject go, GameObject target, string function, string text, bool bLabel = true)
		{
			go.name = text;
			if (go.GetComponent<Collider>() == null)
			{
				go.AddComponent<BoxCollider>().size = new Vector3(120f, 40f, 1f);
			}
			go.AddComponent<UIButton>();
			UIButtonMessage msg = go.AddComponent<UIButtonMessage>();
			msg.target = target;
			msg.functionName = function;
			go.AddComponent<UIButtonScale>();
			go.AddComponent<UIButtonSound>();
			if (bLabel && go.GetComponentInChildren<UILabel>() == null && go.GetComponent<UIInput>() == null)
			{
				GameObject l = Child(go, "lbl" + text);
				l.AddComponent<UILabel>().text = text;
				l.AddComponent<TWEAK_Localize>();
			}
			return go;
		}

		public static UILabel Label(GameObject parent, string name, string text)
		{
			UILabel l = Child(parent, name).AddComponent<UILabel>();
			l.text = text;
			return l;
		}

		public static UISprite Sprite(GameObject parent, string name, string sprite)
		{
			UISprite s = Child(parent, name).AddComponent<UISprite>();
			s.spriteName = sprite;
			return s;
		}
	}
}
