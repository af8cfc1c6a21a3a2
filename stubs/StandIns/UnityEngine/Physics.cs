// Stand-in for the Unity 4 engine: colliders as boxes round their transforms, and trigger contacts.
// After each fixed step, a new overlap of two enabled colliders of active objects (one of them a
// trigger, their layers not ignored) sends OnTriggerEnter(other) to the scripts of both.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// <summary>
		/// An axis-aligned box in world space, so rotation is ignored, unlike a rotated Unity
		/// BoxCollider.
		/// </summary>
		internal bool Overlaps(Collider other)
		{
			Vector3 a = transform.TransformPoint(center), b = other.transform.TransformPoint(other.center);
			Vector3 ha = Vector3.Scale(size, transform.lossyScale) / 2, hb = Vector3.Scale(other.size, other.transform.lossyScale) / 2;
			return System.Math.Abs(a.x - b.x) <= System.Math.Abs(ha.x) + System.Math.Abs(hb.x) && System.Math.Abs(a.y - b.y) <= System.Math.Abs(ha.y) + System.Math.Abs(hb.y)
				&& System.Math.Abs(a.z - b.z) <= System.Math.Abs(ha.z) + System.Math.Abs(hb.z);
		}
	}

	public static class Physics
	{
		static readonly HashSet<int> ignored = new HashSet<int>();
		static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

		public static void IgnoreLayerCollision(int layer1, int layer2)
		{
			ignored.Add(layer1 * 32 + layer2);
			ignored.Add(layer2 * 32 + layer1);
		}

		/// <summary>
		/// Sends only OnTriggerEnter and needs no Rigidbody; Unity also sends OnTriggerStay and
		/// OnTriggerExit, and only when one of the two has a Rigidbody.
		/// </summary>
		internal static void Step(IEnumerable<GameObject> objects)
		{
			Collider[] colliders = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>())
				.Where(c => c.enabled && !c.destroyed).ToArray();
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < colliders.Length; i++)
			{
				for (int j = i + 1; j < colliders.Length; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && !ignored.Contains(a.gameObject.layer * 32 + b.gameObject.layer) && a.Overlaps(b))
					{
						KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(a, b);
						now.Add(pair);
						if (!touching.Contains(pair))
						{
							Enter(a, b);
							Enter(b, a);
						}
					}
				}
			}
			touching = now;
		}

		static void Enter(Collider self, Collider other)
		{
			foreach (MonoBehaviour behaviour in self.gameObject.components.OfType<MonoBehaviour>().Where(b => b.enabled && !b.destroyed).ToArray())
			{
				PlayerLoop.Call(behaviour, "OnTriggerEnter", other);
			}
		}
	}

	public struct LayerMask
	{
		/// <summary>
		/// A fixed table; Unity reads the layer names from the project's settings.
		/// </summary>
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "PlayerLayer" };

		public static int NameToLayer(string layerName)
		{
			return System.Array.IndexOf(names, layerName);
		}
	}
}
