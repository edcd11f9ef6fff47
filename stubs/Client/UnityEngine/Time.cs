// Stand-in for UnityEngine.Time: simulated clock advanced by Runtime.Frame (fixed step scaled by timeScale).
namespace UnityEngine
{
	public static class Time
	{
		internal static double now, unscaledNow;

		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// Unity averages this over recent frames, but this stub returns the plain deltaTime.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		internal static int frameCount;

		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			unscaledNow += step;
			deltaTime = step * timeScale;
			now += (double)step * timeScale;
		}

		internal static void ResetClock()
		{
			now = unscaledNow = 0.0;
			deltaTime = unscaledDeltaTime = 0f;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
