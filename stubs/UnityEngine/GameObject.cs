// Stand-in for the Unity engine: scene objects, their components, activity and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		private static readonly List<GameObject> all = new List<GameObject>();

		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool isAsset;
		[NonSerialized] internal bool keptOnLoad;
		[NonSerialized] private bool active = true;

		/// <summary>
		/// Any string is accepted as a tag here; Unity throws when a tag is not defined.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			isAsset = EngineHost.creatingAsset;
			all.Add(this);
			Transform t = new Transform();
			t.Attach(this);
			components.Add(t);
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (isAsset || destroyed) return false;
				for (Transform t = transform; t != null; t = t.parent)
				{
					if (!t.gameObject.active) return false;
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			List<GameObject> before = EngineHost.ActiveSubtree(this);
			active = value;
			EngineHost.OnActivityChanged(this, before);
		}

		internal static List<GameObject> SceneObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in all)
			{
				if (!go.destroyed && !go.isAsset) list.Add(go);
			}
			return list;
		}

		internal static void Forget(GameObject go)
		{
			all.Remove(go);
		}

		internal static void ForgetAll()
		{
			all.Clear();
		}

		// ----- lookup -----

		/// <summary>An active object by name, or by a path of names ("a/b", "/root/b").</summary>
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.Trim('/').Split('/');
				foreach (GameObject go in SceneObjects())
				{
					if (go.transform.parent != null && name.StartsWith("/")) continue;
					if (go.name != parts[0]) continue;
					Transform found = go.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
					if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
				}
				return null;
			}
			foreach (GameObject go in SceneObjects())
			{
				if (go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in SceneObjects())
			{
				if (go.tag == tag && go.activeInHierarchy) found.Add(go);
			}
			return found.ToArray();
		}

		// ----- components -----

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type required in r.types)
				{
					if (GetComponent(required) == null) AddComponent(required);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.Attach(this);
			components.Add(c);
			EngineHost.OnComponentAdded(c);
			return c;
		}

		public T GetComponent<T>()
		{
			Component c = GetComponent(typeof(T));
			return c == null ? default(T) : (T)(object)c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
			{
				if (!c.destroyed && c is T t) found.Add(t);
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] found = GetComponentsInChildren<T>(includeInactive);
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			CollectInChildren(transform, includeInactive, found);
			return found.ToArray();
		}

		private static void CollectInChildren<T>(Transform t, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy) return;
			found.AddRange(t.gameObject.GetComponents<T>());
			foreach (Transform child in t.children.ToArray()) CollectInChildren(child, includeInactive, found);
		}

		// ----- messages -----

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = EngineHost.Deliver(this, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void SendMessageUpwards(string methodName)
		{
			SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessageUpwards(string methodName, object value)
		{
			SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			SendMessageUpwards(methodName, null, options);
		}

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				received |= EngineHost.Deliver(t.gameObject, methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Transform t in transform.GetComponentsInChildren<Transform>())
			{
				received |= EngineHost.Deliver(t.gameObject, methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
			}
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
