// Stand-in for Unity's UnityEngine.SystemInfo: a fixed made-up phone.
namespace UnityEngine
{
	public enum DeviceType { Handheld }

	public static class SystemInfo
	{
		public static DeviceType deviceType { get { return DeviceType.Handheld; } }
		public static string deviceModel { get { return "Mimitos stand-in"; } }
		public static string deviceName { get { return "stand-in"; } }
		public static string operatingSystem { get { return System.Environment.OSVersion.ToString(); } }
		public static string processorType { get { return "stand-in"; } }
		/// <summary>
		/// Always 0 here, whereas Unity reports the processor's frequency in MHz.
		/// </summary>
		public static int processorFrequency { get { return 0; } }
		public static int processorCount { get { return System.Environment.ProcessorCount; } }
	}
}
