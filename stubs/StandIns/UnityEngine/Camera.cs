// Stand-in for the Unity 4 engine: a camera that maps world points to the screen.
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		/// <summary>
		/// Orthographic with size 1 by default; a new Unity camera is perspective with size 5.
		/// </summary>
		public bool orthographic = true;
		public float orthographicSize = 1;
		public float fieldOfView = 60;

		public static Camera main
		{
			get
			{
				return PlayerLoop.Objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera")
					.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
			}
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfHeight = orthographic ? orthographicSize : local.z * Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			float halfWidth = halfHeight * Screen.width / Screen.height;
			return new Vector3((local.x / halfWidth + 1) * Screen.width / 2, (local.y / halfHeight + 1) * Screen.height / 2, local.z);
		}
	}
}
