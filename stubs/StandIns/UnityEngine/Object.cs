// Stand-in for the Unity 4 engine: the base of every engine object.
namespace UnityEngine
{
	public class Object
	{
	}
}
