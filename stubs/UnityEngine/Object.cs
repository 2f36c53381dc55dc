// Stand-in for the Unity engine's scripting API, written for running the game's scripts outside
// the engine. Object: names, destruction, cloning and Unity's "destroyed equals null" rule.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

	public class Object
	{
		private string _name = "";
		internal bool destroyed;

		public virtual string name { get => _name; set => _name = value; }

		internal Object CloneRaw() => (Object)MemberwiseClone();

		/// <summary>Destroys at once (not at the end of the frame), running OnDestroy on awoken scripts.</summary>
		public static void Destroy(Object obj)
		{
			if (IsNull(obj)) return;
			if (obj is GameObject go) DestroyGameObject(go);
			else if (obj is Component c)
			{
				if (c is Transform) return; // Unity refuses to remove a Transform
				c.gameObject?.components.Remove(c);
				DestroyComponent(c);
			}
			else obj.destroyed = true;
		}

		private static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb && mb.awoken) EngineHost.Call(mb, "OnDestroy", null);
			c.destroyed = true;
		}

		private static void DestroyGameObject(GameObject go)
		{
			if (go.dying) return;
			go.dying = true;
			foreach (Transform child in go.transform.children.ToArray()) DestroyGameObject(child.gameObject);
			foreach (Component c in go.components.ToArray()) DestroyComponent(c);
			go.destroyed = true;
			go.components.Clear();
			go.transform.parent = null;
			EngineHost.objects.Remove(go);
		}

		/// <summary>
		/// A GameObject (or a component's GameObject) is deep-copied into the scene; references the
		/// copied scripts hold into the original hierarchy are pointed at the copy, as in Unity.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null)
			{
				Object copy = original.CloneRaw();
				copy.destroyed = false;
				copy.name = original.name + " (Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var made = new List<GameObject>();
			GameObject clone = CloneTree(go, map, made);
			clone.name = go.name + " (Clone)";
			foreach (GameObject g in made)
				foreach (Component c in g.components)
					for (Type t = c.GetType(); c is MonoBehaviour && t != typeof(MonoBehaviour); t = t.BaseType)
						foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							if (!f.FieldType.IsValueType && f.GetValue(c) is object v && map.TryGetValue(v, out object mapped)) f.SetValue(c, mapped);
			foreach (GameObject g in made) GameObject.AwakeAll(g, false);
			return (Object)map[original];
		}

		private static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<GameObject> made)
		{
			var go = new GameObject(src.name) { layer = src.layer, tag = src.tag, activeSelfRaw = src.activeSelf };
			go.transform.localPosition = src.transform.localPosition;
			go.transform.eulerAngles = src.transform.eulerAngles;
			go.transform.localScale = src.transform.localScale;
			map[src] = go;
			map[src.transform] = go.transform;
			made.Add(go);
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component copy = (Component)c.CloneRaw();
				copy.destroyed = false;
				copy.gameObject = go;
				copy.OnCloned();
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.children)
				CloneTree(child.gameObject, map, made).transform.SetParent(go.transform, false);
			return go;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.dontDestroy = true;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in EngineHost.objects)
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) return go;
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		private static bool IsNull(Object o) => (object)o == null || o.destroyed;

		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => other == null ? destroyed : other is Object o && this == o;
		public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
		public override string ToString() => name + " (" + GetType().FullName + ")";
	}
}
