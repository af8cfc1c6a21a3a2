using UnityEngine;

/// <summary>
/// An object of the endless lane, spawned from and despawned to a pool.
/// </summary>
public class InfiniteObject : MonoBehaviour
{
	public virtual void OnSpawned()
	{
	}

	public virtual void OnDespawned()
	{
	}

	/// <summary>
	/// What the object does once the runner comes within reach.
	/// </summary>
	public virtual void PerformAnimation()
	{
	}
}
