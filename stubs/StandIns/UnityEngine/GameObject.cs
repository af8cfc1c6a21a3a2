// Stand-in for the Unity 4 engine: a scene object holding components, in a tree of transforms.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		internal bool keepOnLoad;
		internal bool isAsset;
		internal bool awoken;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool isAsset)
		{
			this.name = name;
			this.isAsset = isAsset;
			AddComponent(typeof(Transform));
			if (!isAsset)
			{
				PlayerLoop.Register(this);
			}
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public string tag = "Untagged";
		public int layer;

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (value == activeSelf)
			{
				return;
			}
			bool was = activeInHierarchy;
			activeSelf = value;
			if (!isAsset && was != activeInHierarchy)
			{
				PlayerLoop.ActiveChanged(this, value);
			}
		}

		/// <summary>An active object of the scene by name.</summary>
		public static GameObject Find(string name)
		{
			// Matches the name only; Unity also accepts a path through the hierarchy such as
			// parent/child.
			return PlayerLoop.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
				{
					if (needed != null && GetComponent(needed) == null)
					{
						AddComponent(needed);
					}
				}
			}
			Component component = (Component)Activator.CreateInstance(type);
			Attach(component);
			if (!isAsset && awoken && activeInHierarchy)
			{
				PlayerLoop.Awaken(component);
			}
			return component;
		}

		internal void Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return GetComponentsInChildren<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> found = new List<T>();
			Collect(found, includeInactive);
			return found.ToArray();
		}

		void Collect<T>(List<T> found, bool includeInactive) where T : Component
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			found.AddRange(components.OfType<T>().Where(c => !c.destroyed));
			foreach (Transform child in transform.children.ToArray())
			{
				child.gameObject.Collect(found, includeInactive);
			}
		}

		/// <summary>
		/// A message no component receives is skipped silently; Unity by default logs an error for
		/// it.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component component in components.ToArray())
			{
				PlayerLoop.Call(component, methodName, value);
			}
		}

		public void BroadcastMessage(string methodName, object value = null)
		{
			foreach (MonoBehaviour behaviour in GetComponentsInChildren<MonoBehaviour>())
			{
				PlayerLoop.Call(behaviour, methodName, value);
			}
		}
	}
}
