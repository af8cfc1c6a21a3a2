// Stand-in for the Unity 4 engine: random numbers.
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random random = new System.Random();

		/// <summary>A random number from 0 to 1.</summary>
		public static float value
		{
			get { return (float)random.NextDouble(); }
		}
	}
}
