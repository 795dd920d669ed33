// Stand-in for Unity's engine API: Time, the clock that Engine advances by a fixed step per frame.
namespace UnityEngine
{
	public static class Time
	{
		// Scaled game time at the start of this frame (the fixed step's time inside FixedUpdate).
		public static float time { get; internal set; }

		public static float deltaTime { get; internal set; }

		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float timeScale { get; set; } = 1f;

		public static int frameCount { get; internal set; }

		// Unscaled: advances by Engine.FrameStep each frame whatever the time scale.
		public static float realtimeSinceStartup { get; internal set; }

		internal static float fixedTime;

		internal static void Reset()
		{
			time = 0f;
			deltaTime = 0f;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
			frameCount = 0;
			realtimeSinceStartup = 0f;
			fixedTime = 0f;
		}
	}
}
