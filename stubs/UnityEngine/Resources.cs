// Stand-in for Unity's UnityEngine.Resources: every path answers with a blank placeholder asset (kept per path).
using System;
using System.Collections.Generic;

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
				if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) {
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
