// Stand-in for Unity's UnityEngine.Screen: a 1080x1920 portrait phone; landscape swaps the sides.
namespace UnityEngine
{
	public enum ScreenOrientation { Portrait, LandscapeLeft }

	public static class Screen
	{
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
		public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;

		static bool landscape { get { return orientation == ScreenOrientation.LandscapeLeft; } }
		public static int width { get { return landscape ? 1920 : 1080; } }
		public static int height { get { return landscape ? 1080 : 1920; } }
		/// <summary>
		/// Always the full screen here, while Unity's follows the device and can be smaller.
		/// </summary>
		public static Rect safeArea { get { return new Rect(0, 0, width, height); } }
	}
}
