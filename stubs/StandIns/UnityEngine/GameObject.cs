// Stand-in for the Unity 4 engine: a scene object holding components.
namespace UnityEngine
{
	public sealed class GameObject : Object
	{
	}
}
