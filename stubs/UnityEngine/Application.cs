// Stand-in for Unity's UnityEngine.Application: an Android player; data folder from MIMITOS_DATA, network from MIMITOS_OFFLINE.
using System;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// OpenURL only prints the address to the console, where Unity opens it in a browser;
	/// persistentDataPath is created on every read.
	/// </summary>
	public enum RuntimePlatform { Android, IPhonePlayer }
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
	public enum ThreadPriority { Low, Normal }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static LogCallback logMessageReceived;

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;

		public static string persistentDataPath {
			get {
				string path = Path.GetFullPath(Environment.GetEnvironmentVariable("MIMITOS_DATA") ?? "data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static NetworkReachability internetReachability {
			get { return Environment.GetEnvironmentVariable("MIMITOS_OFFLINE") != null ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }
	}
}
