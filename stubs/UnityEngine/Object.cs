// Stand-in for Unity's UnityEngine.Object: null after destruction, find, clone and destroy (see Engine).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && (object)a == (object)b; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return this == o as Object; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		// Destroyed at the end of the current frame (Engine.Step), or t seconds of game time later.
		public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
		public static void DestroyObject(Object obj) { Engine.Destroy(obj, 0f); }

		public static T Instantiate<T>(T original) where T : Object { return Engine.Clone(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return Engine.Clone(original, parent); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
		{
			T clone = Engine.Clone(original, parent);
			Transform t = Engine.TransformOf(clone);
			if (t != null) {
				t.position = position;
				t.rotation = rotation;
			}
			return clone;
		}

		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindAll(typeof(T)).Cast<T>().ToArray(); }
		public static Object FindObjectOfType(Type type) { return Engine.FindAll(type).FirstOrDefault(); }
		public static Object[] FindObjectsOfType(Type type) { return Engine.FindAll(type).ToArray(); }
		public static Object[] FindObjectsOfType(Type type, bool includeInactive) { return Engine.FindAll(type, includeInactive).ToArray(); }

		public static void DontDestroyOnLoad(Object target)
		{
			Transform t = Engine.TransformOf(target);
			// Marks the object's GameObject even when it has a parent, whereas Unity only keeps
			// root GameObjects (or components on them) and just logs a warning for any other
			// object.
			if (t != null) t.gameObject.keep = true;
		}
	}
}
