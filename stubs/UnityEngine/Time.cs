// Stands in for Unity's Time: simulated time, advanced by one frame of 1/Application.targetFrameRate (60 when unset).
namespace UnityEngine
{
	public static class Time
	{
		internal static double now, real, step = 1.0 / 60;
		internal static int frames;
		public static float timeScale = 1f;

		public static float time { get { return (float)now; } }
		public static float deltaTime { get { return (float)(step * timeScale); } }
		public static float unscaledDeltaTime { get { return (float)step; } }
		/// <summary>
		/// This counts simulated frame steps here, whereas Unity reads the real clock.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)real; } }
		public static int frameCount { get { return frames; } }

		internal static void BeginFrame() { step = 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60); }

		internal static void EndFrame()
		{
			now += step * timeScale;
			real += step;
			frames++;
		}

		internal static void Clear()
		{
			now = real = 0;
			step = 1.0 / 60;
			frames = 0;
			timeScale = 1f;
		}
	}
}
