// Stand-in for UnityEngine.Time (engine not rebuilt): each frame advances the game clock a fixed step
// (scaled by timeScale); realtimeSinceStartup is the real time elapsed since the start (Reset).
namespace UnityEngine
{
	public static class Time
	{
		public const float Step = 0.02f;
		public static float time, deltaTime, smoothDeltaTime;
		public static float fixedDeltaTime = Step;
		public static float timeScale = 1f;
		public static int frameCount, captureFramerate;
		static readonly System.Diagnostics.Stopwatch horloge = System.Diagnostics.Stopwatch.StartNew();

		public static float realtimeSinceStartup { get { return (float)horloge.Elapsed.TotalSeconds; } }

		internal static void Advance()
		{
			frameCount++;
			deltaTime = smoothDeltaTime = Step * timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			time = deltaTime = smoothDeltaTime = 0;
			fixedDeltaTime = Step;
			timeScale = 1f;
			frameCount = captureFramerate = 0;
			horloge.Restart();
		}
	}
}
