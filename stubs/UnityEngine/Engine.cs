// Stands in for the Unity player loop: object lifecycle, frames, coroutines, destruction and copying of hierarchies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<(Object obj, double due)> pending = new List<(Object, double)>();
		static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();
		static bool inFrame;

		public static IEnumerable<GameObject> RootObjects { get { return objects.Where(o => o.transform.parent == null).ToArray(); } }

		// The frame a coroutine yielded in; between frames that is the frame just run.
		static int Stamp { get { return inFrame ? Time.frames : Time.frames - 1; } }

		public static void RunFrame()
		{
			inFrame = true;
			Time.BeginFrame();
			Input.BeginFrame();
			foreach (var b in behaviours.ToArray()) {
				if (b.started || !b.awoken || !b.enabled || b.destroyed || !b.gameObject.activeInHierarchy) continue;
				b.started = true;
				if (Call(b, "Start") is IEnumerator e) b.StartCoroutine(e);
			}
			foreach (var b in behaviours.ToArray())
				if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "Update");
			foreach (var c in routines.ToArray())
				if (!c.done && !(c.wait is WaitForEndOfFrame) && Ready(c)) Step(c);
			foreach (var c in routines.Where(r => r.wait is WaitForEndOfFrame).ToArray())
				if (!c.done) Step(c);
			for (int i; (i = pending.FindIndex(p => p.due <= Time.now + 1e-6)) >= 0; ) {
				Object o = pending[i].obj;
				pending.RemoveAt(i);
				DestroyNow(o);
			}
			routines.RemoveAll(c => c.done);
			Input.EndFrame();
			Time.EndFrame();
			inFrame = false;
		}

		// Destroys every object and forgets all engine state, so a test can build a fresh scene.
		public static void Reset()
		{
			foreach (var root in RootObjects) DestroyNow(root);
			objects.Clear();
			behaviours.Clear();
			routines.Clear();
			pending.Clear();
			inFrame = false;
			Resources.Clear();
			Input.Clear();
			Time.Clear();
			Application.Clear();
			PlayerPrefs.prefs = null;
			Random.InitState(Random.Seed());
		}

		// Sends OnApplicationPause(paused) to the behaviours of active objects, as the device does on going to or leaving the background.
		public static void Pause(bool paused)
		{
			foreach (var b in behaviours.ToArray())
				if (b.awoken && b.gameObject.activeInHierarchy) Call(b, "OnApplicationPause", paused);
		}

		// Runs Awake/OnEnable (on) or OnDisable and coroutine stops (off) for an object whose activeInHierarchy changed.
		internal static void Walk(GameObject go, bool on)
		{
			foreach (var c in go.comps.ToArray()) {
				if (!(c is MonoBehaviour b)) continue;
				if (on) Activate(b);
				else {
					Deactivate(b);
					StopRoutines(b);
				}
			}
			foreach (var child in go.transform.children.ToArray())
				if (child.gameObject._active && !child.destroyed) Walk(child.gameObject, on);
		}

		internal static void Activate(MonoBehaviour b)
		{
			if (!b.awoken) {
				b.awoken = true;
				Call(b, "Awake");
			}
			if (b.enabled && !b.on && !b.destroyed && b.gameObject.activeInHierarchy) {
				b.on = true;
				Call(b, "OnEnable");
			}
		}

		internal static void Deactivate(MonoBehaviour b)
		{
			if (!b.on) return;
			b.on = false;
			Call(b, "OnDisable");
		}

		internal static void StopRoutines(MonoBehaviour b)
		{
			foreach (var c in routines) if (c.owner == b) c.done = true;
		}

		static void DestroyNow(Object o)
		{
			if ((object)o == null || o.destroyed) return;
			if (o is GameObject go) {
				if (go.activeInHierarchy) Walk(go, false);
				Kill(go);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			} else if (o is MonoBehaviour b) {
				Deactivate(b);
				StopRoutines(b);
				if (b.awoken) Call(b, "OnDestroy");
				Drop(b);
			} else if (o is Component c) {
				if (!(c is Transform)) Drop(c);
			} else o.destroyed = true;
		}

		static void Kill(GameObject go)
		{
			foreach (var c in go.comps.ToArray()) {
				if (c is MonoBehaviour b) {
					StopRoutines(b);
					if (b.awoken) Call(b, "OnDestroy");
				}
				Drop(c);
			}
			foreach (var child in go.transform.children.ToArray()) Kill(child.gameObject);
			go.destroyed = true;
			objects.Remove(go);
		}

		static void Drop(Component c)
		{
			c.destroyed = true;
			if (!(c is Transform)) c.gameObject.comps.Remove(c);
			if (c is MonoBehaviour b) behaviours.Remove(b);
		}

		// Runs a coroutine until it waits on something that has not happened yet, or ends.
		internal static void Step(Coroutine c)
		{
			while (true) {
				IEnumerator e = c.stack[c.stack.Count - 1];
				bool more;
				try {
					more = e.MoveNext();
				} catch (Exception ex) {
					Debug.LogException(ex);
					c.done = true;
					return;
				}
				if (c.done) return;
				if (!more) {
					c.stack.RemoveAt(c.stack.Count - 1);
					if (c.stack.Count == 0) {
						c.done = true;
						// Coroutines waiting on this one go on at once, as in Unity.
						foreach (var r in routines.ToArray()) if (!r.done && r.wait == c && Time.frames > r.stamp) Step(r);
						return;
					}
					continue;
				}
				object y = e.Current;
				if (y is IEnumerator nested) {
					c.stack.Add(nested);
					continue;
				}
				c.wait = y;
				c.stamp = Stamp;
				if (y is WaitForSeconds w) c.until = Time.now + w.seconds;
				if (y is WWW www) www.Wait();
				return;
			}
		}

		static bool Ready(Coroutine c)
		{
			if (Time.frames <= c.stamp) return false;
			switch (c.wait) {
			case WaitForSeconds _: return Time.now + 1e-6 >= c.until;
			case Coroutine other: return other.done;
			case AsyncOperation op: return op.isDone;
			case WWW www: return www.isDone;
			default: return true;
			}
		}

		// Looks up a method by name on the type or its bases (any visibility): no parameters, or one taking argType.
		internal static MethodInfo FindMethod(Type type, string name, Type argType)
		{
			var key = (type, name, argType);
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; found == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType) {
				foreach (var m in t.GetMethods(flags)) {
					if (m.Name != name) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (argType != null && ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(argType)) {
						found = m;
						break;
					}
					if (ps.Length == 0) found = m;
				}
			}
			return methods[key] = found;
		}

		// Calls a method as Unity does: an exception is logged and the caller goes on.
		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try {
				return m.Invoke(target, args);
			} catch (TargetInvocationException ex) {
				Debug.LogException(ex.InnerException);
				return null;
			}
		}

		static object Call(MonoBehaviour b, string name, object arg = null)
		{
			MethodInfo m = FindMethod(b.GetType(), name, arg == null ? null : arg.GetType());
			if (m == null || (arg != null && m.GetParameters().Length == 0)) return null;
			return Invoke(b, m, arg == null ? null : new[] { arg });
		}

		// Copies a hierarchy without lifecycle calls; the root copy stays inactive until Instantiate activates it.
		internal static GameObject Copy(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name) { _active = false };
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (var c in src.comps) {
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(copy);
				map[c] = copy;
			}
			foreach (var child in src.transform.children) {
				GameObject cc = Copy(child.gameObject, map);
				cc.transform.SetParent(go.transform, false);
				cc._active = child.gameObject._active;
			}
			return go;
		}

		// Copies the fields of src into dst; Object references inside the copied hierarchy (also in arrays and lists) point at the copies.
		internal static void Remap(Object src, Component dst, Dictionary<Object, Object> map)
		{
			if (dst is Transform t) {
				var s = (Transform)src;
				t.localPosition = s.localPosition;
				t.localRotation = s.localRotation;
				t.localScale = s.localScale;
				return;
			}
			if (dst is Behaviour bh) bh.enabled = ((Behaviour)src).enabled;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type type = dst.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
				foreach (var f in type.GetFields(flags)) f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (v is Array a && a.Rank == 1) {
				var arr = (Array)a.Clone();
				for (int i = 0; i < arr.Length; i++) arr.SetValue(CopyValue(arr.GetValue(i), map), i);
				return arr;
			}
			if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>)) {
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			return v;
		}
	}
}
