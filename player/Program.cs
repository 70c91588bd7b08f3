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
		Type type = typeof(SceneTable).Assembly.GetType(typeName) ?? typeof(Singleton<>).Assembly.GetType(typeName);
		if (type == null) throw new Exception("no type " + typeName);
		UnityEngine.Object live = UnityEngine.Object.FindObjectOfType(type);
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
			if (arg == null && ps.Length == 0) { m.Invoke(live, null); return; }
			if (arg != null && ps.Length == 1) {
				object value;
				if (ps[0].ParameterType == typeof(int)) value = int.Parse(arg, CultureInfo.InvariantCulture);
				else if (ps[0].ParameterType == typeof(string)) value = arg;
				else if (ps[0].ParameterType.IsEnum) value = Enum.Parse(ps[0].ParameterType, arg);
				else continue;
				m.Invoke(live, new[] { value });
				return;
			}
		}
		throw new Exception("no method " + target + (arg == null ? "()" : "(" + arg + ")"));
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
