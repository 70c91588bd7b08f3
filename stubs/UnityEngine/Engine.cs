// Stand-in only (no Unity counterpart): the world and frame loop of the engine stand-in, driven by the player and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		// Scene name -> builder of the scene's root objects (the host's scene table).
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		// Told after each scene load, with the scene name.
		public static Action<string> onSceneLoaded;
		// Set by the DOTween stand-in; gets each step unscaled.
		public static Action<float> tweenUpdate;
		// Other stand-ins add their own clearing of static state for Reset.
		public static Action onReset;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static string activeScene = "";
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<Timer> timers = new List<Timer>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		const BindingFlags DeclaredMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		const float Eps = 1e-4f;

		class Timer
		{
			public Object target;
			public MonoBehaviour owner;
			public string method;
			public float due, repeat;
		}

		// One frame: time, Starts, FixedUpdate, physics, mouse messages, Update, scene loads, coroutines, Invoke timers, tweens, LateUpdate, destroys.
		public static void Step(float dt)
		{
			Time.unscaledDeltaTime = dt;
			// The step is not clamped, unlike Unity, which limits deltaTime to
			// Time.maximumDeltaTime.
			Time.deltaTime = dt * Time.timeScale;
			Time.unscaledTime += dt;
			Time.time += Time.deltaTime;
			Time.frameCount++;
			Input.NextFrame();
			for (int pass = 0; pass < 10 && RunStarts(); pass++) { }
			// FixedUpdate and the 2D physics run once per frame with the frame's step. Unity runs
			// them zero or more times a frame on a fixed timestep.
			foreach (Component c in Live(true)) Send(c, "FixedUpdate");
			foreach (Component c in Live(false)) if (c is Rigidbody2D) ((Rigidbody2D)c).Simulate(Time.deltaTime);
			MouseMessages();
			foreach (Component c in Live(true)) Send(c, "Update");
			RunLoads();
			RunCoroutines();
			RunTimers();
			if (tweenUpdate != null) {
				try { tweenUpdate(dt); } catch (Exception e) { Debug.LogException(e); }
			}
			foreach (Component c in Live(true)) Send(c, "LateUpdate");
			while (doomed.Count > 0) {
				Object[] now = doomed.ToArray();
				doomed.Clear();
				foreach (Object o in now) DestroyNow(o);
			}
		}

		// Steps 1/fps at a time for that many seconds of game time.
		public static void Run(float seconds, float fps = 30f)
		{
			for (int i = (int)Math.Round(seconds * fps); i > 0; i--) Step(1f / fps);
		}

		// A clean world: every object gone (no messages), no coroutines or timers, time 0, PlayerPrefs read again, no input.
		public static void Reset()
		{
			foreach (GameObject go in objects) {
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear();
			routines.Clear();
			timers.Clear();
			doomed.Clear();
			loads.Clear();
			activeScene = "";
			mouseTarget = null;
			Application.logMessageReceived = null;
			Screen.orientation = ScreenOrientation.Portrait;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reload();
			Resources.Clear();
			if (onReset != null) onReset();
		}

		// For scene builders: an object with T made inactive, setup (the inspector's values) run, then activated (Awake, OnEnable)
		// unless the scene holds it inactive (active false: Awake waits until the game activates it).
		public static T Spawn<T>(string name, Action<T> setup = null, Transform parent = null, bool active = true) where T : Component
		{
			GameObject go = new GameObject(name, false, false);
			if (parent != null) go.transform.SetParent(parent, false);
			T c = go.AddComponent<T>();
			if (setup != null) setup(c);
			go.SetActive(active);
			return c;
		}

		// Calls that message on every live component, as Unity does for OnApplicationPause: with the argument where the
		// method takes one, and without where it takes none (a behaviour that has both gets both).
		public static void SendToAll(string message, object arg)
		{
			foreach (Component c in Live(false)) {
				MethodInfo m = Method(c.GetType(), message, 1);
				if (m != null) Call(c, m, new[] { arg });
				if ((m = Method(c.GetType(), message, 0)) != null) Call(c, m, null);
			}
		}

		// Whether a live behaviour of the object has that message with that many parameters.
		public static bool Has(GameObject go, string message, int args)
		{
			return go.components.Any(c => Running(c) && Method(c.GetType(), message, args) != null);
		}

		// Calls that message (taking those arguments) on every live behaviour of the object, as the engine sends a collision or a click.
		public static void SendTo(GameObject go, string message, params object[] args)
		{
			foreach (Component c in go.components.ToArray()) {
				MethodInfo m = Method(c.GetType(), message, args.Length);
				if (m != null && Running(c)) Call(c, m, args.Length == 0 ? null : args);
			}
		}

		// As Unity does for a click or a touch: OnMouseDown to the behaviours of the enabled collider under it that take
		// mouse messages, and OnMouseUp to the same object when it is lifted.
		static GameObject mouseTarget;

		static void MouseMessages()
		{
			// OnMouseUpAsButton, OnMouseDrag, OnMouseEnter and OnMouseExit are never sent, though
			// Unity sends them.
			if (Input.GetKeyUp(KeyCode.Mouse0) && mouseTarget != null) {
				SendTo(mouseTarget, "OnMouseUp");
				mouseTarget = null;
			}
			if (!Input.GetKeyDown(KeyCode.Mouse0)) return;
			Func<Component, bool> clickable = c => Has(c.gameObject, "OnMouseDown", 0) || Has(c.gameObject, "OnMouseUp", 0);
			if (!FindAll(typeof(Collider2D)).Any(c => clickable((Component)c))) return;
			Vector2 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			RaycastHit2D hit = Physics2D.RaycastAll(point, Vector2.zero).FirstOrDefault(h => clickable(h.collider));
			mouseTarget = hit.collider != null ? hit.collider.gameObject : null;
			if (mouseTarget != null) SendTo(mouseTarget, "OnMouseDown");
		}

		static IEnumerable<Component> Live(bool started)
		{
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components.ToArray())
					if (c.awakened && (c.started || !started) && Running(c)) yield return c;
		}

		static bool Running(Component c) { return !c.destroyed && c.go.activeInHierarchy && Enabled(c); }
		static bool Enabled(Component c) { Behaviour b = c as Behaviour; return b == null || b.enabled; }

		static bool RunStarts()
		{
			bool any = false;
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components.ToArray())
					if (c.awakened && !c.started && Running(c)) {
						c.started = any = true;
						Send(c, "Start");
					}
			return any;
		}

		// Messages: found by name, private and inherited too; an exception is logged and the frame goes on.
		static MethodInfo Method(Type type, string name, int args)
		{
			MethodInfo found;
			if (methods.TryGetValue((type, name, args), out found)) return found;
			for (Type t = type; found == null && t != typeof(Object); t = t.BaseType)
				found = t.GetMethods(DeclaredMembers).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethodDefinition);
			return methods[(type, name, args)] = found;
		}

		static void Send(Component c, string message)
		{
			MethodInfo m = Method(c.GetType(), message, 0);
			if (m != null) Call(c, m, null);
		}

		static void Call(Component c, MethodInfo m, object[] args)
		{
			try {
				IEnumerator routine = m.Invoke(c, args) as IEnumerator;
				if (routine != null && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, routine);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}

		// Activation: Awake once and OnEnable when an object becomes active in the hierarchy; OnDisable and coroutines stopped when it stops being.
		internal static void ActiveChanged(GameObject go, bool was)
		{
			if (go.activeInHierarchy == was) return;
			if (was) Disable(go); else Awaken(go);
		}

		static void Awaken(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) Wake(c);
			foreach (Transform child in go.transform.children.ToArray())
				if (child.go.activeInHierarchy) Awaken(child.go);
		}

		static void Wake(Component c)
		{
			if (c.destroyed || !c.go.activeInHierarchy) return;
			if (!c.awakened) {
				c.awakened = true;
				Prune(c);
				Send(c, "Awake");
			}
			if (!c.destroyed && c.go.activeInHierarchy && Enabled(c)) Send(c, "OnEnable");
		}

		static void Disable(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) {
				if (c.awakened && !c.destroyed && Enabled(c)) Send(c, "OnDisable");
				StopCoroutines(c);
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.go.self) Disable(child.go);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.awakened && !b.destroyed && b.go.activeInHierarchy) Send(b, b.enabled ? "OnEnable" : "OnDisable");
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
			Component c = (Component)Activator.CreateInstance(type);
			go.Attach(c);
			Fill(c);
			if (go.activeInHierarchy) Wake(c);
			return c;
		}

		internal static Component AddBlank(GameObject go, Type type)
		{
			return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract ? AddComponent(go, type) : null;
		}

		// Placeholders: a new game component's null serialized fields get blank objects (GameObjects as children of its object,
		// two levels deep at most; a game behaviour type takes the live one first), arrays and lists get empty ones.
		static IEnumerable<FieldInfo> SerializedFields(Component c)
		{
			for (Type t = c.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(DeclaredMembers))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) yield return f;
		}

		static void Fill(Component c)
		{
			foreach (FieldInfo f in SerializedFields(c)) {
				Type ft = f.FieldType;
				if (f.GetValue(c) != null) continue;
				object value = null;
				if (ft.IsArray && ft.GetArrayRank() == 1) value = Array.CreateInstance(ft.GetElementType(), 0);
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(ft);
				else if (typeof(Object).IsAssignableFrom(ft) && !f.IsDefined(typeof(HideInInspector), false)) {
					value = Existing(ft, c);
					if (value == null && (value = Blank(ft, f.Name, c.go)) != null) (c.placeholders = c.placeholders ?? new List<Object>()).Add((Object)value);
				}
				if (value != null) f.SetValue(c, value);
			}
		}

		// A field of a game behaviour type points at the live one if there is one, as the scene's would.
		static Object Existing(Type type, Component owner)
		{
			return typeof(Component).IsAssignableFrom(type) && type.Assembly != typeof(Object).Assembly ? FindAll(type).FirstOrDefault(o => o != owner) : null;
		}

		static Object Blank(Type type, string name, GameObject owner)
		{
			if (type.IsAbstract || type == typeof(Object)) return null;
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) {
				if (owner.depth >= 2) return null;
				GameObject go = new GameObject(name, true, owner.asset) { placeholder = true, depth = owner.depth + 1 };
				go.transform.SetParent(owner.transform, false);
				return type == typeof(GameObject) ? go : (Object)AddComponent(go, type);
			}
			if (type.GetConstructor(Type.EmptyTypes) == null) return null;
			Object o = (Object)Activator.CreateInstance(type);
			o.name = name;
			return o;
		}

		// Before Awake: placeholders that the scene table replaced are removed without a trace.
		static void Prune(Component c)
		{
			if (c.placeholders == null) return;
			HashSet<object> held = new HashSet<object>(SerializedFields(c).Select(f => f.GetValue(c)), ReferenceEqualityComparer.Instance);
			foreach (Object o in c.placeholders) {
				Transform t = TransformOf(o);
				if (!held.Contains(o) && t != null && !t.go.components.Any(x => x.awakened)) Vanish(t.go);
			}
			c.placeholders = null;
		}

		static void Vanish(GameObject go)
		{
			if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
			foreach (Transform child in go.transform.children.ToArray()) Vanish(child.go);
			foreach (Component c in go.components) c.destroyed = true;
			go.destroyed = true;
			objects.Remove(go);
		}

		internal static Transform TransformOf(Object o)
		{
			GameObject go = o as GameObject;
			Component c = o as Component;
			return go != null ? go.transform : c != null ? c.transform : null;
		}

		internal static List<Object> FindAll(Type type, bool includeInactive = false)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in objects) {
				if (!go.activeInHierarchy && !includeInactive) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			return found;
		}

		// Instantiate: the object with its children and components, fields copied, references inside the copy remapped to the copy.
		internal static T Clone<T>(T original, Transform parent) where T : Object
		{
			Transform t = TransformOf(original);
			if (t == null) {
				Object copy = (Object)Activator.CreateInstance(original.GetType());
				CopyFields(original, copy, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance), 0);
				copy.name = original.name + "(Clone)";
				return (T)copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(t.go, map);
			root.name = t.go.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map.ToArray())
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
			if (parent != null) root.transform.SetParent(parent, false);
			else if (t.parentT != null) {
				root.transform.position = t.position;
				root.transform.rotation = t.rotation;
			}
			root.self = t.go.self;
			ActiveChanged(root, false);
			return (T)map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name, false, false) { tag = src.tag, layer = src.layer, placeholder = src.placeholder, depth = src.depth };
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.components.Skip(1)) {
				if (c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType());
				go.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.children) {
				GameObject childCopy = CopyTree(child.go, map);
				childCopy.self = child.go.self;
				childCopy.transform.parentT = go.transform;
				go.transform.children.Add(childCopy.transform);
			}
			return go;
		}

		// Game fields: the serialized ones; stand-in fields: all but [NonSerialized]; plain stand-in or [Serializable] objects are copied too.
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			Assembly stubs = typeof(Object).Assembly;
			for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(DeclaredMembers))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsLiteral && (depth > 0 || !f.IsInitOnly) && (depth > 0 || t.Assembly == stubs || f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
						f.SetValue(dst, Copy(f.GetValue(src), map, depth));
		}

		static object Copy(object v, Dictionary<Object, Object> map, int depth)
		{
			Object o = v as Object;
			Array a = v as Array;
			if (v == null || v is string || v is Delegate || v.GetType().IsValueType) return v;
			if ((object)o != null) return map.TryGetValue(o, out o) ? o : v;
			if (a != null && a.Rank == 1) {
				Array b = (Array)a.Clone();
				for (int i = 0; i < b.Length; i++) b.SetValue(Copy(a.GetValue(i), map, depth), i);
				return b;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) list.Add(Copy(x, map, depth));
				return list;
			}
			if (depth > 4 || !(t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false))) return v;
			object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}

		// Destroy: at the end of the frame (OnDisable, OnDestroy, then gone), or t seconds later.
		internal static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			if (t > 0f) timers.Add(new Timer { target = obj, due = Time.time + t });
			else if (!doomed.Contains(obj)) doomed.Add(obj);
		}

		static void DestroyNow(Object o)
		{
			// A Transform is skipped without a word, whereas Unity logs an error and leaves it in
			// place.
			if (o == null || o is Transform) return;
			Component c = o as Component;
			GameObject go = o as GameObject;
			if (c != null) {
				Gone(c, c.go.activeInHierarchy);
				c.go.components.Remove(c);
			} else if (go != null) {
				Kill(go, go.activeInHierarchy);
				if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
			} else {
				o.destroyed = true;
			}
		}

		static void Kill(GameObject go, bool active)
		{
			foreach (Component c in go.components.ToArray()) Gone(c, active);
			foreach (Transform child in go.transform.children.ToArray()) Kill(child.go, active && child.go.self);
			go.destroyed = true;
			objects.Remove(go);
		}

		static void Gone(Component c, bool active)
		{
			if (c.destroyed) return;
			if (active && c.awakened && Enabled(c)) Send(c, "OnDisable");
			if (c.awakened) Send(c, "OnDestroy");
			c.destroyed = true;
			StopCoroutines(c);
		}

		// Scenes: every object not kept by DontDestroyOnLoad is destroyed, then the table builds the scene.
		internal static void LoadScene(string name)
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parentT == null && !go.keep && !go.destroyed) DestroyNow(go);
			activeScene = name;
			Action build;
			if (!scenes.TryGetValue(name, out build)) Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not in Engine.scenes");
			else {
				try { build(); } catch (Exception e) { Debug.LogException(e); }
			}
			if (onSceneLoaded != null) onSceneLoaded(name);
		}

		static void RunLoads()
		{
			foreach (AsyncOperation op in loads.ToArray()) {
				if (op.progress < 0.9f) op.progress = Math.Min(0.9f, op.progress + 0.3f);
				else if (op.allowSceneActivation) {
					loads.Remove(op);
					LoadScene(op.scene);
					op.progress = 1f;
					op.isDone = true;
				}
			}
		}

		// Coroutines: run at once up to the first yield, then resumed each frame once what they wait on is over.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.go.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine r = new Coroutine { owner = owner };
			r.stack.Push(routine);
			Advance(r);
			if (!r.done) routines.Add(r);
			return r;
		}

		internal static void StopCoroutines(Component owner)
		{
			foreach (Coroutine r in routines) if (ReferenceEquals(r.owner, owner)) r.done = true;
		}

		static void Advance(Coroutine r)
		{
			r.frame = Time.frameCount;
			while (!r.done) {
				IEnumerator top = r.stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					more = false;
					r.stack.Clear();
					r.stack.Push(top);
				}
				if (!more) {
					r.stack.Pop();
					r.done = r.stack.Count == 0;
					continue;
				}
				IEnumerator nested = top.Current as IEnumerator;
				if (nested != null) {
					r.stack.Push(nested);
					continue;
				}
				r.wait = top.Current;
				WaitForSeconds w = r.wait as WaitForSeconds;
				if (w != null) r.resumeAt = Time.time + w.seconds;
				return;
			}
		}

		static bool Ready(Coroutine r)
		{
			if (r.wait is WaitForSeconds) return Time.time + Eps >= r.resumeAt;
			if (r.wait is Coroutine) return ((Coroutine)r.wait).done;
			if (r.wait is AsyncOperation) return ((AsyncOperation)r.wait).isDone;
			if (r.wait is WWW) ((WWW)r.wait).Wait();
			// Anything else resumes on the next frame. In Unity a WaitForEndOfFrame resumes later
			// in the same frame.
			return true;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine r in routines.ToArray()) {
				if (r.owner.destroyed || !r.owner.go.activeInHierarchy) r.done = true;
				if (!r.done && r.frame != Time.frameCount && Ready(r)) Advance(r);
			}
			routines.RemoveAll(r => r.done);
		}

		// Invoke / InvokeRepeating (they run on inactive objects and disabled scripts too, as in Unity) and delayed destroys.
		internal static void AddTimer(MonoBehaviour owner, string method, float time, float repeat)
		{
			timers.Add(new Timer { target = owner, owner = owner, method = method, due = Time.time + time, repeat = repeat });
		}

		internal static void CancelTimers(MonoBehaviour owner) { timers.RemoveAll(t => ReferenceEquals(t.owner, owner)); }

		static void RunTimers()
		{
			foreach (Timer t in timers.ToArray()) {
				if (!timers.Contains(t)) continue;
				if (t.target == null) timers.Remove(t);
				if (t.target == null || Time.time + Eps < t.due) continue;
				if (t.repeat > 0f) t.due += t.repeat;
				else timers.Remove(t);
				if ((object)t.owner == null) {
					Destroy(t.target, 0f);
					continue;
				}
				MethodInfo m = Method(t.owner.GetType(), t.method, 0);
				if (m != null) Call(t.owner, m, null);
				else Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
			}
		}
	}
}
