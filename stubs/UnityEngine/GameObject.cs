// Stand-in for the Unity engine's scripting API, written for running the game's scripts outside
// the engine. GameObject, Component, Transform, Behaviour, MonoBehaviour and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfRaw = true, dontDestroy, dying;
		/// <summary>An asset (a prefab placeholder from Resources): not in the scene, never awoken.</summary>
		internal readonly bool isAsset;

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			if (!asset) EngineHost.objects.Add(this);
		}

		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";
		public Transform transform { get; }
		public bool activeSelf => activeSelfRaw;
		public bool activeInHierarchy => activeSelfRaw && (transform.parentRaw == null || transform.parentRaw.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			activeSelfRaw = value;
			// Only Awake runs here, and only for scripts not yet awoken. Unlike Unity, turning an
			// object on or off calls no OnEnable or OnDisable.
			if (!was && activeInHierarchy) AwakeAll(this, true);
		}

		/// <summary>Runs Awake on every script not yet awoken, once the object is active.</summary>
		internal static void AwakeAll(GameObject go, bool children)
		{
			if (go.destroyed || go.isAsset || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed)
				{
					mb.awoken = true;
					EngineHost.Call(mb, "Awake", null);
				}
			if (children)
				foreach (Transform t in go.transform.children.ToArray()) AwakeAll(t.gameObject, true);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return null;
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour mb && !isAsset && activeInHierarchy)
			{
				mb.awoken = true;
				// Only Awake is called when the component joins an active object. Unity would call
				// OnEnable right after it, and this stub does not.
				EngineHost.Call(mb, "Awake", null);
			}
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

		/// <summary>This object's and all descendants' components of the type, depth first.</summary>
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var found = new List<Component>();
			Collect(this, type, includeInactive, found);
			return found.ToArray();
		}

		private static void Collect(GameObject go, Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			found.AddRange(go.components.FindAll(type.IsInstanceOfType));
			foreach (Transform t in go.transform.children) Collect(t.gameObject, type, includeInactive, found);
		}

		/// <summary>
		/// Matches the whole name only. Unity's GameObject.Find also accepts a path through the
		/// hierarchy separated by '/', which this stub finds only if an object carries that exact
		/// name.
		/// </summary>
		public static GameObject Find(string name) => EngineHost.objects.Find(go => go.name == name && go.activeInHierarchy);

		public void SendMessage(string methodName) => SendMessage(methodName, null);

		/// <summary>Calls the named method (0 or 1 parameter, any visibility) on every enabled script.</summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed) EngineHost.Call(mb, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject?.transform;
		public override string name { get => gameObject?.name; set => gameObject.name = value; }

		/// <summary>Resets engine bookkeeping on a copy made by Instantiate.</summary>
		internal virtual void OnCloned() { }

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) => gameObject.GetComponentsInChildren(type, includeInactive);
		public bool CompareTag(string tag) => gameObject.tag == tag;
	}

	/// <summary>Position only: no rotation; world position = parent's position + localPosition.</summary>
	public class Transform : Component
	{
		internal Transform parentRaw;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 eulerAngles { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;

		/// <summary>Re-parents keeping the world position, as Unity does.</summary>
		public Transform parent { get => parentRaw; set { Vector3 p = position; SetParent(value, true); position = p; } }

		internal void SetParent(Transform value, bool awake)
		{
			if (ReferenceEquals(value, parentRaw)) return;
			for (Transform t = value; t != null; t = t.parentRaw)
				if (t == this) throw new InvalidOperationException("A transform cannot be parented to itself or its child.");
			bool was = gameObject.activeInHierarchy;
			parentRaw?.children.Remove(this);
			parentRaw = value;
			value?.children.Add(this);
			if (awake && !was && gameObject.activeInHierarchy) GameObject.AwakeAll(gameObject, true);
		}

		public Vector3 position
		{
			get => parentRaw == null ? localPosition : parentRaw.position + localPosition;
			set => localPosition = parentRaw == null ? value : value - parentRaw.position;
		}

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain flag in this stub: setting it calls no OnEnable or OnDisable, as Unity would.
		/// </summary>
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		internal override void OnCloned() { awoken = false; started = false; }
		public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

		/// <summary>Creates the instance and runs its Awake, as Unity does.</summary>
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			EngineHost.Call(so, "Awake", null);
			return so;
		}
	}
}
