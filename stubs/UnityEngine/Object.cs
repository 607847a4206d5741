// Stand-in for Unity's UnityEngine.Object, GameObject and Component: not the engine, only what the
// library and its host call.
namespace UnityEngine
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;

	/// <summary>
	/// A destroyed object compares equal to null, as in Unity. Destroy takes effect at the end of the frame.
	/// </summary>
	public class Object
	{
		private static readonly List<Object> m_pending = new List<Object>();
		private bool m_destroyed;

		public static void Destroy(Object obj)
		{
			m_pending.Add(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj)
			{
				obj.m_destroyed = true;
				obj.OnDestroyed();
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			// The stand-in has no scenes to load, so every object already outlives them.
		}

		internal static void DestroyPending()
		{
			while (m_pending.Count > 0)
			{
				var obj = m_pending[0];
				m_pending.RemoveAt(0);
				DestroyImmediate(obj);
			}
		}

		internal virtual void OnDestroyed() { }

		public static implicit operator bool(Object obj)
		{
			return !ReferenceEquals(obj, null) && !obj.m_destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			return a ? ReferenceEquals(a, b) : !b;
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return base.Equals(other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	public sealed class GameObject : Object
	{
		private static readonly List<GameObject> m_live = new List<GameObject>();
		private readonly List<Component> m_components = new List<Component>();
		private readonly string m_name;

		public GameObject(string name, params Type[] components)
		{
			m_name = name;
			m_live.Add(this);
			foreach (var type in components)
			{
				AddComponent(type);
			}
		}

		public static GameObject Find(string name)
		{
			return m_live.Find(o => o.m_name == name);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)m_components.Find(c => c is T);
		}

		private Component AddComponent(Type type)
		{
			var component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			m_components.Add(component);
			component.Send("Awake");
			return component;
		}

		internal override void OnDestroyed()
		{
			m_live.Remove(this);
			m_components.ForEach(DestroyImmediate);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		/// <summary>
		/// Calls the message method by name, private or public, as Unity does.
		/// </summary>
		internal void Send(string message)
		{
			var method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (null != method)
			{
				method.Invoke(this, null);
			}
		}

		internal override void OnDestroyed()
		{
			Send("OnDestroy");
		}
	}
}
