// Stand-in for the Unity 4 player: the frame loop that sends the scripts their messages, runs
// coroutines and Invoke, destroys objects and loads levels. Not a Unity type: the host (and tests)
// drive it, set the data folder, platform and reachability, press keys and build scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<Invocation> invocations = new List<Invocation>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Action> posted = new List<Action>();
		static readonly Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();
		static object pendingLevel;

		/// <summary>Builds a scene by name when a level loads; set by the host.</summary>
		public static Action<string> sceneBuilder;
		/// <summary>Scene names by build index.</summary>
		public static string[] scenes = { "Update", "Home", "LoadScene", "Game" };
		public static string loadedLevelName;
		public static bool quitRequested;
		public static string dataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-data");
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static NetworkReachability reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static float frameTime = 1 / 30f;
		/// <summary>The device's attitude, set by the host: the device has a gyroscope once it has one.</summary>
		public static Quaternion? gyroAttitude;
		/// <summary>The boxes OnGUI drew in the last frame, for the host's screen.</summary>
		public static readonly List<string> guiBoxes = new List<string>();

		/// <summary>Every live object of the scene, in creation order.</summary>
		public static IEnumerable<GameObject> Objects
		{
			get { return objects.Where(o => !o.destroyed).ToArray(); }
		}

		public static void PressKey(KeyCode key)
		{
			Input.pressed.Add(key);
		}

		/// <summary>Runs an action on the main thread at the start of the next frame (a native plug-in's callback).</summary>
		public static void Post(Action action)
		{
			lock (posted)
			{
				posted.Add(action);
			}
		}

		public static void LoadLevel(object level)
		{
			pendingLevel = level;
		}

		/// <summary>Loads a level at once, as the player does at its start.</summary>
		public static void LoadLevelNow(object level)
		{
			string name = level is int ? scenes[(int)level] : (string)level;
			foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToArray())
			{
				Destroy(go, true);
			}
			loadedLevelName = name;
			sceneBuilder(name);
		}

		public static void Frame()
		{
			// Game time moves by the fixed frameTime each frame, not by real elapsed time as in
			// Unity.
			Time.Advance(frameTime);
			Action[] actions;
			lock (posted)
			{
				actions = posted.ToArray();
				posted.Clear();
			}
			foreach (Action action in actions)
			{
				Guard(action);
			}
			StartPending();
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Physics.Step(objects.Where(o => !o.destroyed).ToArray());
				Resume(r => r.wait is WaitForFixedUpdate);
			}
			Broadcast("Update");
			Resume(r => r.Ready());
			RunInvocations();
			Broadcast("LateUpdate");
			guiBoxes.Clear();
			// Sent once a frame here; Unity sends OnGUI once per GUI event, several times a frame.
			Broadcast("OnGUI");
			Resume(r => r.wait is WaitForEndOfFrame);
			Input.pressed.Clear();
			foreach (Object obj in destroyQueue.ToArray())
			{
				Destroy(obj, true);
			}
			destroyQueue.Clear();
			if (pendingLevel != null)
			{
				object level = pendingLevel;
				pendingLevel = null;
				LoadLevelNow(level);
			}
		}

		/// <summary>Sends a message to every started, enabled behaviour of every active object.</summary>
		public static void Broadcast(string message, object value = null)
		{
			foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started))
			{
				Call(behaviour, message, value);
			}
		}

		/// <summary>Runs the [ContextMenu(item)] methods of the object's components, as the editor's
		/// context menu does; false when it has none.</summary>
		public static bool RunMenuItem(GameObject go, string item)
		{
			bool found = false;
			foreach (Component component in go.components.ToArray())
			{
				foreach (MethodInfo method in component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.Where(m => m.GetCustomAttributes(typeof(ContextMenu), true).Any(a => ((ContextMenu)a).menuItem == item)))
				{
					Call(component, method.Name, null);
					found = true;
				}
			}
			return found;
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return objects.Where(o => !o.destroyed && o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>())
				.Where(b => b.enabled && !b.destroyed).ToArray();
		}

		static void StartPending()
		{
			MonoBehaviour[] pending;
			while ((pending = Behaviours().Where(b => !b.started).ToArray()).Length > 0)
			{
				foreach (MonoBehaviour behaviour in pending)
				{
					behaviour.started = true;
					Call(behaviour, "Start", null);
				}
			}
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
			go.awoken = true;
		}

		/// <summary>Awake and OnEnable for each component of an active object tree that has not had them.</summary>
		internal static void Awaken(GameObject root)
		{
			if (!root.activeInHierarchy)
			{
				return;
			}
			root.awoken = true;
			foreach (Component component in root.components.ToArray())
			{
				Awaken(component);
			}
			foreach (Transform child in root.transform.children.ToArray())
			{
				Awaken(child.gameObject);
			}
		}

		internal static void Awaken(Component component)
		{
			if (component.awoken)
			{
				return;
			}
			component.awoken = true;
			Call(component, "Awake", null);
			if (!(component is Behaviour) || ((Behaviour)component).enabled)
			{
				Call(component, "OnEnable", null);
			}
		}

		internal static void ActiveChanged(GameObject root, bool active)
		{
			if (active)
			{
				foreach (Component component in root.components.ToArray())
				{
					if (component.awoken)
					{
						if (!(component is Behaviour) || ((Behaviour)component).enabled)
						{
							Call(component, "OnEnable", null);
						}
					}
					else
					{
						Awaken(component);
					}
				}
			}
			else
			{
				foreach (Component component in root.components.ToArray())
				{
					if (component.awoken && (!(component is Behaviour) || ((Behaviour)component).enabled))
					{
						Call(component, "OnDisable", null);
					}
				}
				routines.RemoveAll(r => r.owner.gameObject == root);
			}
			root.awoken = true;
			foreach (Transform child in root.transform.children.ToArray())
			{
				if (child.gameObject.activeSelf)
				{
					ActiveChanged(child.gameObject, active);
				}
			}
		}

		internal static void EnabledChanged(Behaviour behaviour)
		{
			if (behaviour.awoken && behaviour.gameObject.activeInHierarchy)
			{
				Call(behaviour, behaviour.enabled ? "OnEnable" : "OnDisable", null);
			}
		}

		internal static void Destroy(Object obj, bool immediate)
		{
			if ((object)obj == null || obj.destroyed)
			{
				return;
			}
			if (!immediate)
			{
				destroyQueue.Add(obj);
				return;
			}
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component component = (Component)obj;
				// A Transform is kept silently; Unity logs an error when asked to destroy one.
				if (component is Transform)
				{
					return;
				}
				Dispose(component);
				component.gameObject.components.Remove(component);
				return;
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				Destroy(child.gameObject, true);
			}
			bool active = go.activeInHierarchy;
			foreach (Component component in go.components.ToArray())
			{
				if (active && component is Behaviour && ((Behaviour)component).enabled && component.awoken)
				{
					Call(component, "OnDisable", null);
				}
			}
			foreach (Component component in go.components.ToArray())
			{
				if (component.awoken)
				{
					Call(component, "OnDestroy", null);
				}
				component.destroyed = true;
			}
			go.destroyed = true;
			go.transform.parent = null;
			objects.Remove(go);
			routines.RemoveAll(r => r.owner.gameObject == go);
			invocations.RemoveAll(i => i.owner.gameObject == go);
		}

		static void Dispose(Component component)
		{
			if (component.awoken && component.gameObject.activeInHierarchy && component is Behaviour && ((Behaviour)component).enabled)
			{
				Call(component, "OnDisable", null);
			}
			if (component.awoken)
			{
				Call(component, "OnDestroy", null);
			}
			component.destroyed = true;
			routines.RemoveAll(r => r.owner == component);
			invocations.RemoveAll(i => i.owner == component);
		}

		/// <summary>Calls a message by name on the most derived class that declares it, private ones included.
		/// An exception inside it is logged and the frame goes on, as in Unity.</summary>
		public static void Call(Component target, string name, object value)
		{
			MethodInfo method = Find(target.GetType(), name, value);
			if (method == null)
			{
				return;
			}
			object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
			try
			{
				object result = method.Invoke(target, args);
				if (result is IEnumerator && target is MonoBehaviour)
				{
					StartCoroutine((MonoBehaviour)target, (IEnumerator)result);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
		}

		static MethodInfo Find(Type type, string name, object value)
		{
			string key = type.FullName + ":" + name;
			MethodInfo[] found;
			if (!methods.TryGetValue(key, out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
				{
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= 1));
				}
				methods[key] = found = list.ToArray();
			}
			MethodInfo match = found.FirstOrDefault(m => value == null ? m.GetParameters().Length == 0
				: m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
			return match ?? found.FirstOrDefault();
		}

		static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			// Starts even when the owner's object is inactive; Unity refuses there and logs an
			// error.
			Routine r = new Routine { owner = owner, body = routine, handle = new Coroutine() };
			routines.Add(r);
			r.Step();
			return r.handle;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			routines.RemoveAll(r => r.owner == owner);
		}

		static void Resume(Func<Routine, bool> due)
		{
			foreach (Routine r in routines.Where(due).ToArray())
			{
				if (routines.Contains(r))
				{
					r.Step();
				}
			}
		}

		internal static void Invoke(MonoBehaviour owner, string name, float time, float repeatRate)
		{
			invocations.Add(new Invocation { owner = owner, name = name, time = Time.time + time, repeatRate = repeatRate });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string name)
		{
			invocations.RemoveAll(i => i.owner == owner && (name == null || i.name == name));
		}

		static void RunInvocations()
		{
			foreach (Invocation invocation in invocations.Where(i => i.time <= Time.time).OrderBy(i => i.time).ToArray())
			{
				if (!invocations.Contains(invocation) || !invocation.owner.gameObject.activeInHierarchy)
				{
					continue;
				}
				if (invocation.repeatRate > 0)
				{
					invocation.time += invocation.repeatRate;
				}
				else
				{
					invocations.Remove(invocation);
				}
				Call(invocation.owner, invocation.name, null);
			}
		}

		/// <summary>Ends the scene and forgets all state, for a new run in the same process.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToArray())
			{
				Destroy(go, true);
			}
			objects.Clear();
			routines.Clear();
			invocations.Clear();
			destroyQueue.Clear();
			posted.Clear();
			pendingLevel = null;
			quitRequested = false;
			gyroAttitude = null;
			Input.gyro.enabled = false;
			guiBoxes.Clear();
			PlayerPrefs.Reload();
			Time.Reset();
		}

		class Invocation
		{
			public MonoBehaviour owner;
			public string name;
			public float time;
			public float repeatRate;
		}

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public Coroutine handle;
			public object wait;
			public float resumeAt;
			public int readyFrame;

			public bool Ready()
			{
				if (wait is WaitForFixedUpdate || wait is WaitForEndOfFrame)
				{
					return false;
				}
				if (wait is WaitForSeconds)
				{
					return Time.time >= resumeAt;
				}
				if (wait is WWW)
				{
					return ((WWW)wait).isDone;
				}
				if (wait is Coroutine)
				{
					return ((Coroutine)wait).done;
				}
				if (wait is AsyncOperation)
				{
					return ((AsyncOperation)wait).isDone;
				}
				return Time.frameCount >= readyFrame;
			}

			public void Step()
			{
				bool more;
				try
				{
					more = body.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogError(e);
					more = false;
				}
				if (!more || owner.destroyed)
				{
					handle.done = true;
					routines.Remove(this);
					return;
				}
				wait = body.Current;
				readyFrame = Time.frameCount + 1;
				if (wait is WaitForSeconds)
				{
					resumeAt = Time.time + ((WaitForSeconds)wait).seconds;
				}
			}
		}
	}
}
