// Stand-in for the Unity 4 engine: the base of every engine object. A destroyed object equals null,
// as in Unity.
namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = (object)x == null || x.destroyed;
			bool yNull = (object)y == null || y.destroyed;
			return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object o)
		{
			return o != null;
		}

		public override bool Equals(object other)
		{
			return other is Object ? this == (Object)other : other == null && destroyed;
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public static Object Instantiate(Object original)
		{
			return Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, true, position, rotation);
		}

		static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			// Only game objects and components can be copied here, any other Object fails the
			// cast; Unity's Instantiate copies any Object.
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			GameObject copy = Prefab.Clone(source);
			copy.name = source.name + "(Clone)";
			if (place)
			{
				copy.transform.position = position;
				copy.transform.rotation = rotation;
			}
			PlayerLoop.Awaken(copy);
			return original is Component ? (Object)copy.GetComponent(original.GetType()) : copy;
		}

		public static void Destroy(Object obj)
		{
			PlayerLoop.Destroy(obj, false);
		}

		public static void DestroyImmediate(Object obj)
		{
			PlayerLoop.Destroy(obj, true);
		}

		/// <summary>The first component of that type on an active object of the scene.</summary>
		public static Object FindObjectOfType(System.Type type)
		{
			foreach (GameObject go in PlayerLoop.Objects)
			{
				if (go.activeInHierarchy && go.GetComponent(type) != null)
				{
					return go.GetComponent(type);
				}
			}
			return null;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : (GameObject)target;
			go.transform.root.gameObject.keepOnLoad = true;
		}
	}
}
