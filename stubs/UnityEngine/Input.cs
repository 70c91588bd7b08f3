// Stand-in for Unity's UnityEngine.Input: touches, mouse and keys queued by the player or tests (Queue*), read by the game.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Ended }

	public enum KeyCode { Escape = 27, Space = 32, UpArrow = 273, RightArrow = 275, LeftArrow = 276, Mouse0 = 323 }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static Touch[] current = new Touch[0];
		static readonly List<Touch> next = new List<Touch>();
		static readonly List<Action> queued = new List<Action>();
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; private set; }
		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static int touchCount { get { return current.Length; } }
		public static Touch GetTouch(int index) { return current[index]; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !before.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && before.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		// Stand-in only: a touch seen during the next frame only (queue Began, step, Moved..., step, Ended).
		public static void QueueTouch(Vector2 position, TouchPhase phase, int fingerId = 0)
		{
			next.Add(new Touch { position = position, phase = phase, fingerId = fingerId });
		}

		// Stand-in only: from the next frame on, the key is held (down) or released.
		public static void QueueKey(KeyCode key, bool down) { queued.Add(() => { if (down) held.Add(key); else held.Remove(key); }); }

		// Stand-in only: from the next frame on, the mouse is at position with button 0 held (down) or released.
		public static void QueueMouse(Vector2 position, bool down)
		{
			queued.Add(() => mousePosition = position);
			QueueKey(KeyCode.Mouse0, down);
		}

		internal static void NextFrame()
		{
			before = new HashSet<KeyCode>(held);
			foreach (Action a in queued) a();
			queued.Clear();
			current = next.ToArray();
			next.Clear();
			// As on the phone, the first touch also drives mouse button 0.
			if (current.Length == 0) return;
			mousePosition = current[0].position;
			if (current[0].phase == TouchPhase.Ended) held.Remove(KeyCode.Mouse0);
			else held.Add(KeyCode.Mouse0);
		}

		internal static void Reset()
		{
			current = new Touch[0];
			next.Clear();
			queued.Clear();
			held.Clear();
			before.Clear();
			mousePosition = Vector3.zero;
		}
	}
}
