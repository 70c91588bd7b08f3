// The start: does what the Unity player would do. It loads LoadingScene from the scene table and
// runs frames; each line read from standard input is a thing the person playing does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	const float Fps = 30f;

	public static int Main(string[] args)
	{
		SceneTable.Register();
		Engine.onSceneLoaded = name => Console.WriteLine("[scene] " + name);
		UnityEngine.SceneManagement.SceneManager.LoadScene("LoadingScene");
		Engine.Step(1f / Fps);

		string line;
		while ((line = Console.ReadLine()) != null) {
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			if (line == "quit") break;
			try {
				Do(line);
			} catch (Exception e) {
				Console.WriteLine("[player] " + line + ": " + (e.InnerException ?? e).Message);
			}
		}
		if (line == null) Engine.Run(2f, Fps);
		// As a phone does when an app is closed: it goes to the background first.
		Engine.SendToAll("OnApplicationPause", true);
		return 0;
	}

	static void Do(string line)
	{
		string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		switch (words[0]) {
		case "wait":
			Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture), Fps);
			break;
		case "tap":
			Tap(words[1], words.Length > 2 ? words[2] : null);
			break;
		case "type":
			TypeText(words[1], words.Length > 2 ? words[2] : "");
			break;
		case "touch":
			Finger(Point(words, 1), Point(words, 1), 0);
			break;
		case "drag":
			Finger(Point(words, 1), Point(words, 3), 8);
			break;
		case "key":
			KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1]);
			Input.QueueKey(key, true);
			Engine.Step(1f / Fps);
			Input.QueueKey(key, false);
			Engine.Step(1f / Fps);
			break;
		case "hit":
			Hit(words[1], words[2]);
			break;
		case "show":
			Show(words[1]);
			break;
		case "rate":
			if (!EasyMobile.StoreReview.Answer(int.Parse(words[1], CultureInfo.InvariantCulture))) Console.WriteLine("[player] no rating asked");
			break;
		case "pause":
			Engine.SendToAll("OnApplicationPause", true);
			break;
		case "resume":
			Engine.SendToAll("OnApplicationPause", false);
			break;
		default:
			Console.WriteLine("[player] unknown line: " + line);
			break;
		}
	}

	// Screen points: "X Y" from that word on (drag gives "X1 Y1 X2 Y2").
	static Vector2 Point(string[] words, int at)
	{
		string[] xy = string.Join(" ", words, 1, words.Length - 1).Split(' ', StringSplitOptions.RemoveEmptyEntries);
		return new Vector2(float.Parse(xy[at - 1], CultureInfo.InvariantCulture), float.Parse(xy[at], CultureInfo.InvariantCulture));
	}

	// A finger: pressed at one point, moved to the other over that many frames, and lifted there; one phase a frame.
	static void Finger(Vector2 from, Vector2 to, int moves)
	{
		Input.QueueTouch(from, TouchPhase.Began);
		Engine.Step(1f / Fps);
		for (int i = 1; i <= moves; i++) {
			Input.QueueTouch(from + (to - from) * ((float)i / moves), TouchPhase.Moved);
			Engine.Step(1f / Fps);
		}
		Input.QueueTouch(to, TouchPhase.Ended);
		Engine.Step(1f / Fps);
	}

	// The collision Unity's physics would report: TARGET's behaviours get OnTriggerEnter2D (a trigger on either side, or the only
	// message they have) or else OnCollisionEnter2D, with OTHER's collider; OTHER is the one nearest TARGET of those that match.
	static void Hit(string targetName, string otherName)
	{
		Collider2D target = Colliders(targetName, null).FirstOrDefault();
		if (target == null) throw new Exception("nothing live named " + targetName);
		Vector2 at = target.transform.position;
		Collider2D other = Colliders(otherName, target).OrderBy(c => Vector2.Distance(c.transform.position, at)).FirstOrDefault();
		if (other == null) throw new Exception("nothing live named " + otherName + " to hit");
		bool trigger = Engine.Has(target.gameObject, "OnTriggerEnter2D", 1);
		bool collision = Engine.Has(target.gameObject, "OnCollisionEnter2D", 1);
		if (trigger && (!collision || target.isTrigger || other.isTrigger)) Engine.SendTo(target.gameObject, "OnTriggerEnter2D", other);
		else if (collision) Engine.SendTo(target.gameObject, "OnCollisionEnter2D", new Collision2D(other.gameObject));
		else throw new Exception(targetName + " takes no collisions");
	}

	// The enabled colliders of live objects with that tag, or else that name (a copy of a prefab is named "X(Clone)"); a collider
	// scaled to nothing touches nothing.
	static IEnumerable<Collider2D> Colliders(string name, Collider2D besides)
	{
		Collider2D[] all = UnityEngine.Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && c != besides && c.transform.lossyScale.x != 0f && c.transform.lossyScale.y != 0f).ToArray();
		Collider2D[] tagged = all.Where(c => c.CompareTag(name)).ToArray();
		return tagged.Length > 0 ? tagged : all.Where(c => c.name == name || c.name == name + "(Clone)");
	}

	// What the screen shows there (fields, properties and getters without parameters): a text, a bar's fill, whether an object is
	// shown, or a number or name; a list, each of its elements.
	static void Show(string path)
	{
		string[] members = path.Split('.');
		UnityEngine.Object one = Live(members[0]);
		// Several alike live behaviours (the badges of the buttons) each say where they stand.
		UnityEngine.Object[] all = UnityEngine.Object.FindObjectsOfType(one.GetType());
		foreach (UnityEngine.Object live in all.Length > 1 ? all : new[] { one }) {
			Transform at = ((Component)live).transform;
			string where = all.Length > 1 ? " (" + (at.parent != null ? at.parent.name + "/" : "") + at.name + ")" : "";
			foreach (object value in Walk(live, members, 1)) Console.WriteLine("[show] " + path + where + ": " + Shown(value));
		}
	}

	static IEnumerable<object> Walk(object value, string[] members, int at)
	{
		Func<object> member = at < members.Length && value != null ? Member(value, members[at]) : null;
		if (member == null && value is IEnumerable && !(value is string) && !(value is Transform)) return ((IEnumerable)value).Cast<object>().SelectMany(v => Walk(v, members, at));
		if (at == members.Length || value == null) return new[] { value };
		if (member == null) throw new Exception("no member " + members[at] + " in " + value.GetType().Name);
		return Walk(member(), members, at + 1);
	}

	static Func<object> Member(object value, string name)
	{
		const BindingFlags any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
		for (Type t = value.GetType(); t != null; t = t.BaseType) {
			FieldInfo f = t.GetField(name, any);
			if (f != null) return () => f.GetValue(value);
			PropertyInfo p = t.GetProperty(name, any);
			if (p != null && p.GetIndexParameters().Length == 0) return () => p.GetValue(value);
			MethodInfo m = t.GetMethod(name, any, null, Type.EmptyTypes, null);
			if (m != null) return () => m.Invoke(value, null);
		}
		return null;
	}

	static string Shown(object value)
	{
		UnityEngine.Object o = value as UnityEngine.Object;
		if (value is UnityEngine.Object && o == null) return "none";
		if (o is Component && !((Component)o).gameObject.activeInHierarchy) return "hidden";
		if (o is Text) return ((Text)o).text;
		if (o is Image) return ((Image)o).fillAmount.ToString(CultureInfo.InvariantCulture);
		if (o is GameObject) return ((GameObject)o).activeInHierarchy ? "shown" : "hidden";
		if (o != null) return o.name;
		return value == null ? "none" : Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	static UnityEngine.Object Live(string typeName)
	{
		Type type = typeof(Singleton<>).Assembly.GetType(typeName);
		if (type == null) throw new Exception("no type " + typeName);
		// A live behaviour, or else an inactive panel of the scene, as the button that opens it would reach it.
		UnityEngine.Object live = UnityEngine.Object.FindObjectOfType(type);
		if (live == null) live = Array.Find(UnityEngine.Object.FindObjectsOfType(type, true), o => o != null);
		if (live == null) throw new Exception("no live " + typeName);
		return live;
	}

	static void Tap(string target, string arg)
	{
		int dot = target.LastIndexOf('.');
		UnityEngine.Object live = Live(target.Substring(0, dot));
		string name = target.Substring(dot + 1);
		foreach (MethodInfo m in live.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)) {
			if (m.Name != name) continue;
			ParameterInfo[] ps = m.GetParameters();
			int n;
			if (ps.Length == 0 && arg != null && int.TryParse(arg, out n)) {
				// The Nth of several alike buttons, each on its own behaviour (e.g. the minigame icons).
				m.Invoke(UnityEngine.Object.FindObjectsOfType(live.GetType())[n], null);
				return;
			}
			int given = arg == null ? 0 : 1;
			if (ps.Length < given || Array.Exists(ps, p => p.Position >= given && !p.IsOptional)) continue;
			object[] values = Array.ConvertAll(ps, p => p.DefaultValue);
			if (arg != null) {
				Type t = ps[0].ParameterType;
				if (t == typeof(int)) values[0] = int.Parse(arg, CultureInfo.InvariantCulture);
				else if (t == typeof(string)) values[0] = arg;
				// A button that hands on its own object: the one of that name, or the Nth live element of that type.
				else if (t == typeof(GameObject)) values[0] = GameObject.Find(arg);
				else if (typeof(Component).IsAssignableFrom(t) && int.TryParse(arg, out n)) values[0] = UnityEngine.Object.FindObjectsOfType(t)[n];
				else continue;
			}
			m.Invoke(live, values);
			return;
		}
		// Else a Button of that behaviour, pressed.
		FieldInfo field = live.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		Button button = arg == null && field != null ? field.GetValue(live) as Button : null;
		if (button == null) throw new Exception("no method " + target + (arg == null ? "()" : "(" + arg + ")"));
		button.onClick.Invoke();
	}

	static void TypeText(string target, string text)
	{
		int dot = target.LastIndexOf('.');
		UnityEngine.Object live = Live(target.Substring(0, dot));
		FieldInfo field = live.GetType().GetField(target.Substring(dot + 1), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		InputField input = field == null ? null : field.GetValue(live) as InputField;
		if (input == null) throw new Exception("no InputField " + target);
		input.text = text;
	}
}
