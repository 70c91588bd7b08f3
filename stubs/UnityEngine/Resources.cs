// Stand-in for Unity's UnityEngine.Resources: a TextAsset is the file of that path, without its extension, under Resources/
// beside the program (the game's src/Resources, copied there), or null; every other path answers with a blank placeholder
// asset (kept per path).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		// Without a type: a prefab, i.e. a placeholder GameObject that is not in the scene.
		public static Object Load(string path) { return Load(path, typeof(GameObject)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		static Object Load(string path, Type type)
		{
			string key = type.FullName + ":" + path;
			Object o;
			if (!loaded.TryGetValue(key, out o)) {
				string name = path.Substring(path.LastIndexOf('/') + 1);
				if (type == typeof(TextAsset)) {
					string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
					string file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault() : null;
					if (file == null) return null;
					o = new TextAsset { text = File.ReadAllText(file), name = name };
				} else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) {
					GameObject go = new GameObject(name, true, true) { placeholder = true };
					o = type == typeof(GameObject) ? go : (Object)Engine.AddBlank(go, type);
				} else {
					o = (Object)Activator.CreateInstance(type);
					o.name = name;
				}
				loaded[key] = o;
			}
			return o;
		}

		internal static void Clear() { loaded.Clear(); }
	}
}
