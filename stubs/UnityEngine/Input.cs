// Stands in for Unity's Input; the host sets axes and presses keys through SetAxisRaw and PressKey.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
	}

	public static class Input
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<KeyCode> next = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

		public static float GetAxisRaw(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
		public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKey(KeyCode key) { return down.Contains(key); }

		// The axis keeps this value until it is set again.
		public static void SetAxisRaw(string axisName, float value) { axes[axisName] = value; }
		// The key is down during the next frame only.
		public static void PressKey(KeyCode key) { next.Add(key); }

		internal static void BeginFrame()
		{
			down.UnionWith(next);
			next.Clear();
		}

		internal static void EndFrame() { down.Clear(); }

		internal static void Clear()
		{
			axes.Clear();
			next.Clear();
			down.Clear();
		}
	}
}
