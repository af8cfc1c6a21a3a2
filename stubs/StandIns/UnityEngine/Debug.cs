// Stand-in for the Unity 4 engine: the game's log, printed on the console. A development build is
// the stand-ins built in the Debug configuration.
namespace UnityEngine
{
	public static class Debug
	{
#if DEBUG
		public static readonly bool isDebugBuild = true;
#else
		public static readonly bool isDebugBuild = false;
#endif

		public static void Log(object message)
		{
			System.Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			System.Console.WriteLine("Error: " + message);
		}
	}
}
