// The start: does what the Unity player would do. It loads LoadingScene from the scene table and
// runs frames; each line read from standard input is a thing the person playing does.
using System;
using System.Globalization;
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
			if (line == "quit") return 0;
			try {
				Do(line);
			} catch (Exception e) {
				Console.WriteLine("[player] " + line + ": " + (e.InnerException ?? e).Message);
			}
		}
		Engine.Run(2f, Fps);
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
