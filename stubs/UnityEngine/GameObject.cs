// Stand-in for Unity's UnityEngine.GameObject: components, hierarchy (through its RectTransform), active flag, tag.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Unity's Find gives null for a missing object; the placeholder returned here instead answers
	/// GetComponent and GetComponentInChildren by adding a blank component of the asked type. Every
	/// object that is not an asset joins Engine.objects, which Find and the tag searches walk in
	/// that order.
	/// </summary>
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool self = true, keep, asset;
		// A placeholder answers GetComponent<T>() by adding a blank T; depth counts placeholders made for fields.
		[NonSerialized] internal bool placeholder;
		[NonSerialized] internal int depth;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true, false) { }

		internal GameObject(string name, bool active, bool asset)
		{
			this.name = name;
			self = active;
			this.asset = asset;
			Attach(new RectTransform());
			if (!asset) Engine.objects.Add(this);
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return self; } }

		public bool activeInHierarchy {
			get { return self && !asset && !destroyed && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (value == self) return;
			bool was = activeInHierarchy;
			self = value;
			Engine.ActiveChanged(this, was);
		}

		public bool CompareTag(string t) { return tag == t; }

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T) return (T)(object)c;
			return placeholder ? (T)(object)Engine.AddBlank(this, typeof(T)) : default(T);
		}

		public T GetComponentInChildren<T>()
		{
			T found = GetComponentsInChildren<T>().FirstOrDefault();
			return found != null || !placeholder ? found : (T)(object)Engine.AddBlank(this, typeof(T));
		}

		// Depth first, self first, active objects only (as Unity's default).
		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			if (activeInHierarchy) Collect(this, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> found)
		{
			if (!go.self) return;
			foreach (Component c in go.components) if (c is T) found.Add((T)(object)c);
			foreach (Transform child in go.transform.children) Collect(child.gameObject, found);
		}

		public T AddComponent<T>() where T : Component { return (T)Engine.AddComponent(this, typeof(T)); }

		// Active objects only; a missing one is answered with a placeholder of that name.
		public static GameObject Find(string name)
		{
			string tail = name.StartsWith("/") ? name : "/" + name;
			foreach (GameObject go in Engine.objects) {
				if (!go.activeInHierarchy) continue;
				string path = "";
				for (Transform t = go.transform; t != null; t = t.parentT) path = "/" + t.name + path;
				if (name.StartsWith("/") ? path == name : path.EndsWith(tail)) return go;
			}
			return new GameObject(tail.Substring(tail.LastIndexOf('/') + 1)) { placeholder = true };
		}

		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.objects.Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}
	}
}
