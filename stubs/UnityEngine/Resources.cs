// Stands in for Unity's Resources: prefabs the host registers by name, and text assets read from Resources/ beside the program.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public byte[] bytes { get; }
		public string text { get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); } }

		public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text), "") { }
		internal TextAsset(byte[] bytes, string name)
		{
			this.bytes = bytes;
			this.name = name;
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<string, TextAsset> texts = new Dictionary<string, TextAsset>();
		static readonly string[] extensions = { ".csv", ".txt", ".json", ".bytes" };

		// Makes the hierarchy an asset: out of the scene, no lifecycle calls, active itself so its copies are.
		public static void Register(string name, GameObject prefab)
		{
			MarkAsset(prefab);
			prefab._active = true;
			prefabs[name] = prefab;
		}

		static void MarkAsset(GameObject go)
		{
			go.isAsset = true;
			Engine.objects.Remove(go);
			foreach (var c in go.comps) if (c is MonoBehaviour b) Engine.behaviours.Remove(b);
			foreach (var child in go.transform.children) MarkAsset(child.gameObject);
		}

		public static Object Load(string path)
		{
			if (prefabs.TryGetValue(path, out GameObject prefab)) return prefab;
			if (texts.TryGetValue(path, out TextAsset asset)) return asset;
			foreach (string ext in extensions) {
				string file = Path.Combine(System.AppContext.BaseDirectory, "Resources", path + ext);
				if (File.Exists(file)) return texts[path] = new TextAsset(File.ReadAllBytes(file), Path.GetFileName(path));
			}
			return null;
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }

		// Loads at once; the request is already done.
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest { asset = Load<T>(path), isDone = true }; }

		// Forgets a loaded text asset; the next Load reads the file again.
		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var pair in texts) {
				if (pair.Value != assetToUnload) continue;
				texts.Remove(pair.Key);
				return;
			}
		}

		public static void UnloadUnusedAssets() { texts.Clear(); }

		internal static void Clear()
		{
			prefabs.Clear();
			texts.Clear();
		}
	}
}
