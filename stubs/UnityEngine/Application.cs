// Stand-in for UnityEngine.Application (engine not rebuilt): level loading and quitting are handed
// to the host (FrameRunner); the data path is the working directory, as the Player runs from the
// repository root.
namespace UnityEngine
{
	public enum RuntimePlatform { LinuxPlayer = 13 }

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static string unityVersion { get { return "4.6.0f1"; } }
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string dataPath { get { return System.IO.Directory.GetCurrentDirectory(); } }

		public static void LoadLevel(string name) { FrameRunner.RequestLevel(name); }

		public static void Quit() { FrameRunner.QuitRequested = true; }
	}

	public static class Screen
	{
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
	}
}
