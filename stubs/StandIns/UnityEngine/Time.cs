// Stand-in for the Unity 4 engine: game time, advanced one frame at a time by the player loop.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float timeScale = 1;
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float fixedDeltaTime = 0.02f;
		internal static float fixedTime;

		internal static void Advance(float frameTime)
		{
			frameCount++;
			deltaTime = frameTime * timeScale;
			time += deltaTime;
			realtimeSinceStartup += frameTime;
		}

		internal static void Reset()
		{
			time = deltaTime = realtimeSinceStartup = fixedTime = 0;
			frameCount = 0;
			timeScale = 1;
		}
	}
}
