// Stands in for UnityEngine.Time: frame time that the host advances by a fixed step.
namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1f;

		public static float deltaTime { get; private set; } = 1f / 30f;
		public static float unscaledDeltaTime { get; private set; } = 1f / 30f;
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get; private set; }
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;

		public static float fixedTime
		{
			// Equals time here; Unity steps it by fixedDeltaTime.
			get { return time; }
		}

		public static float smoothDeltaTime
		{
			// Unsmoothed, unlike Unity.
			get { return deltaTime; }
		}

		public static float timeScale
		{
			get { return scale; }
			set { scale = value < 0f ? 0f : value; }
		}

		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			// The step is not clamped by maximumDeltaTime, as Unity's is.
			deltaTime = step * scale;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
			unscaledTime += step;
			realtimeSinceStartup += step;
		}

		internal static void Reset()
		{
			scale = 1f;
			deltaTime = Engine.FrameStep;
			unscaledDeltaTime = Engine.FrameStep;
			time = 0f;
			unscaledTime = 0f;
			realtimeSinceStartup = 0f;
			timeSinceLevelLoad = 0f;
			frameCount = 0;
		}
	}
}
