// Stand-in for UnityEngine.Time (engine not rebuilt): deterministic; each frame advances a fixed step
// (scaled by timeScale) and nothing reads the wall clock.
namespace UnityEngine
{
	public static class Time
	{
		public const float Step = 0.02f;
		public static float time, deltaTime, smoothDeltaTime, realtimeSinceStartup;
		public static float fixedDeltaTime = Step;
		public static float timeScale = 1f;
		public static int frameCount, captureFramerate;

		internal static void Advance()
		{
			frameCount++;
			deltaTime = smoothDeltaTime = Step * timeScale;
			time += deltaTime;
			realtimeSinceStartup += Step;
		}

		internal static void Reset()
		{
			time = deltaTime = smoothDeltaTime = realtimeSinceStartup = 0;
			fixedDeltaTime = Step;
			timeScale = 1f;
			frameCount = captureFramerate = 0;
		}
	}
}
