// Stands in for Unity's GameObject: a named, activatable holder of components in the scene tree.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool _active = true, isAsset;
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _active; } }
		public bool activeInHierarchy { get { return !isAsset && _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (_active == value) return;
			bool was = activeInHierarchy;
			_active = value;
			if (activeInHierarchy != was) Engine.Walk(this, !was);
		}

		internal void Attach(Component c)
		{
			c.go = this;
			comps.Add(c);
			if (c is MonoBehaviour b && !isAsset) Engine.behaviours.Add(b);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is MonoBehaviour b && activeInHierarchy) Engine.Activate(b);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (var c in comps) if (c is T t) return t;
			return default(T);
		}
		public Component GetComponent(Type type) { return comps.Find(type.IsInstanceOfType); }
		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (var c in comps) if (c is T t) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (var c in go.comps) if (c is T t) list.Add(t);
			foreach (var child in go.transform.children) Collect(child.gameObject, includeInactive, list);
		}

		// Calls the named method (public or not) on every MonoBehaviour of this object.
		public void SendMessage(string methodName, object value = null)
		{
			foreach (var c in comps.ToArray()) {
				if (!(c is MonoBehaviour)) continue;
				// A message that no component answers is dropped silently here, whereas Unity's
				// default RequireReceiver option logs an error.
				MethodInfo m = Engine.FindMethod(c.GetType(), methodName, value == null ? null : value.GetType());
				if (m != null) Engine.Invoke(c, m, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
		}

		/// <summary>
		/// Only an exact name matches here, whereas Unity also reads a name containing '/' as a
		/// path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) { return Engine.objects.Find(o => o.name == name && o.activeInHierarchy); }
	}
}
