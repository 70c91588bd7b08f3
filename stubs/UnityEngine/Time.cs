// Stand-in for Unity's UnityEngine.Time: game time, advanced only by Engine.Step.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale = 1f;

		// Game time, unscaled: the stand-in has no real clock.
		public static float realtimeSinceStartup { get { return unscaledTime; } }

		internal static void Reset()
		{
			deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}
}
