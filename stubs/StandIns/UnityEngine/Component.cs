// Stand-in for the Unity 4 engine: components and the scripts' base class.
namespace UnityEngine
{
	public class Component : Object
	{
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
	}
}
