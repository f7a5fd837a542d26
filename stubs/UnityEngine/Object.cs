// Stand-in for the engine (UnityEngine): its objects, components and behaviours, kept in one
// scene. Not the engine: only what the project's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal static List<Object> g_Live = new List<Object>();
		internal bool destroyed;

		public static implicit operator bool(Object obj)
		{
			return obj != null && !obj.destroyed;
		}

		public static Object FindObjectOfType(Type type)
		{
			return g_Live.Find(type.IsInstanceOfType);
		}

		/// <summary>
		/// The array is created as the asked type, so it can be cast to that type's array.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = g_Live.FindAll(type.IsInstanceOfType);
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}

		public static void Destroy(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject)
				foreach (Component c in ((GameObject)obj).components.ToArray())
					Destroy(c);
			obj.destroyed = true;
			g_Live.Remove(obj);
			if (obj is Component) {
				((Component)obj).gameObject.components.Remove((Component)obj);
				((Component)obj).sendMessage("OnDestroy");
			}
		}
	}

	public class GameObject : Object
	{
		public string name;
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			g_Live.Add(this);
		}

		/// <summary>
		/// Awake runs at once, as the engine does.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			g_Live.Add(c);
			c.sendMessage("Awake");
			return c;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal bool started;

		/// <summary>
		/// Engine messages are found at any access level, also on base classes.
		/// </summary>
		internal void sendMessage(string message)
		{
			for (Type t = GetType(); t != null; t = t.BaseType) {
				MethodInfo m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null) {
					m.Invoke(this, null);
					return;
				}
			}
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public void StartCoroutine(IEnumerator routine)
		{
			Player.startCoroutine(this, routine);
		}
	}
}
