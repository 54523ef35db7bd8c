// Stands in for the Unity components the game holds: Camera, Collider and TextMesh (no rendering or physics).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		// The first enabled camera on an active object.
		public static Camera main {
			get {
				foreach (var o in Engine.objects) {
					var c = o.GetComponent<Camera>();
					if (c != null && c.enabled && o.activeInHierarchy) return c;
				}
				return null;
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class TextMesh : Component
	{
		public string text;
	}
}
