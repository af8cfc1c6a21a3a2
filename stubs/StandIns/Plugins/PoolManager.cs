// Stand-in for the PathologicalGames PoolManager plug-in: pools of reusable instances. A SpawnPool
// registers under its name when it awakes; Spawn reuses a despawned instance of the prefab or
// instantiates one under the pool and sends it OnSpawned; Despawn sends OnDespawned and deactivates it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	public class SpawnPoolsDict
	{
		readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

		/// <summary>The pool of that name, or null.</summary>
		public SpawnPool this[string key]
		{
			// An unknown name gives null in this stub, unlike PoolManager, which throws
			// KeyNotFoundException.
			get
			{
				SpawnPool pool;
				return pools.TryGetValue(key, out pool) ? pool : null;
			}
		}

		internal void Add(SpawnPool pool)
		{
			pools[pool.poolName] = pool;
		}

		internal void Remove(SpawnPool pool)
		{
			SpawnPool registered;
			if (pools.TryGetValue(pool.poolName, out registered) && ReferenceEquals(registered, pool))
			{
				pools.Remove(pool.poolName);
			}
		}
	}

	[Serializable]
	public class PrefabPool
	{
		public Transform prefab;
		internal readonly List<Transform> spawned = new List<Transform>();
		internal readonly List<Transform> despawned = new List<Transform>();

		public PrefabPool()
		{
		}

		public PrefabPool(Transform prefab)
		{
			this.prefab = prefab;
		}
	}

	public class SpawnPool : MonoBehaviour
	{
		public string poolName = "";
		/// <summary>The prefab pools set up with the pool (in its prefab file).</summary>
		public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();
		readonly List<PrefabPool> prefabPools = new List<PrefabPool>();

		void Awake()
		{
			if (poolName == "")
			{
				poolName = name.Replace("Pool", "").Replace("(Clone)", "");
			}
			foreach (PrefabPool prefabPool in _perPrefabPoolOptions.Where(p => p.prefab != null))
			{
				CreatePrefabPool(prefabPool);
			}
			PoolManager.Pools.Add(this);
		}

		void OnDestroy()
		{
			PoolManager.Pools.Remove(this);
		}

		public void CreatePrefabPool(PrefabPool prefabPool)
		{
			if (prefabPools.Any(p => p.prefab == prefabPool.prefab))
			{
				throw new ArgumentException("Pool " + poolName + " already has a prefab pool for " + prefabPool.prefab.name);
			}
			prefabPools.Add(prefabPool);
		}

		public Transform Spawn(Transform prefab)
		{
			PrefabPool prefabPool = prefabPools.FirstOrDefault(p => p.prefab == prefab);
			if (prefabPool == null)
			{
				prefabPool = new PrefabPool(prefab);
				CreatePrefabPool(prefabPool);
			}
			prefabPool.despawned.RemoveAll(t => t == null);
			Transform instance = prefabPool.despawned.FirstOrDefault();
			if (instance != null)
			{
				prefabPool.despawned.Remove(instance);
			}
			else
			{
				instance = (Transform)Instantiate(prefab);
				instance.name += (prefabPool.spawned.Count + prefabPool.despawned.Count + 1).ToString("000");
			}
			prefabPool.spawned.Add(instance);
			instance.parent = transform;
			instance.position = Vector3.zero;
			instance.rotation = Quaternion.identity;
			instance.gameObject.SetActive(true);
			instance.gameObject.BroadcastMessage("OnSpawned", this);
			return instance;
		}

		public Transform Spawn(string prefabName)
		{
			PrefabPool prefabPool = prefabPools.FirstOrDefault(p => p.prefab.name == prefabName);
			if (prefabPool == null)
			{
				throw new KeyNotFoundException("Pool " + poolName + " has no prefab " + prefabName);
			}
			return Spawn(prefabPool.prefab);
		}

		public void Despawn(Transform instance)
		{
			PrefabPool prefabPool = prefabPools.FirstOrDefault(p => p.spawned.Contains(instance));
			if (prefabPool == null)
			{
				Debug.LogError("Pool " + poolName + ": " + instance + " was not spawned from this pool");
				return;
			}
			prefabPool.spawned.Remove(instance);
			prefabPool.despawned.Add(instance);
			instance.gameObject.BroadcastMessage("OnDespawned", this);
			instance.gameObject.SetActive(false);
		}

		public void DespawnAll()
		{
			foreach (Transform instance in prefabPools.SelectMany(p => p.spawned).ToArray())
			{
				Despawn(instance);
			}
		}

		public bool IsSpawned(Transform instance)
		{
			return prefabPools.Any(p => p.spawned.Contains(instance));
		}
	}
}
