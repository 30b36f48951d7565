// Stand-in for UnityEngine.Resources and TextAsset: text files from the Resources folder, blank named placeholders for other assets (shaders under Shaders/).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { data = bytes; }
		public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
		public byte[] bytes => data;
		public override string ToString() => text;
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type type)
		{
			string key = type.FullName + ":" + path;
			if (cache.TryGetValue(key, out var found) && found) return found;
			return cache[key] = Create(path, type);
		}

		static Object Create(string path, Type type)
		{
			if (Headless.Assets.TryGetValue(path, out var asset)) return type.IsInstanceOfType(asset) ? asset : null;
			string last = path.Split('/').Last();
			if (type == typeof(Object) && path.StartsWith("Shaders/")) return Shader.Find(last);
			if (type == typeof(Object) || type == typeof(TextAsset))
			{
				string file = FindFile(path);
				if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = last };
				if (type == typeof(TextAsset)) return null;
			}
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				var prefab = Headless.MakePrefab(new GameObject(last));
				var script = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(last, false))
					.FirstOrDefault(t => t != null && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract);
				if (script != null) prefab.AddComponent(script);
				if (type == typeof(Object) || type == typeof(GameObject)) return prefab;
				return prefab.GetComponent(type) ?? prefab.AddComponent(type);
			}
			var placeholder = (Object)Activator.CreateInstance(type, true);
			placeholder.name = path;
			return placeholder;
		}

		static string FindFile(string path)
		{
			foreach (var root in Headless.ResourceFolders)
			{
				string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
				if (!Directory.Exists(dir)) continue;
				var match = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
				if (match != null) return match;
			}
			return null;
		}
	}
}
