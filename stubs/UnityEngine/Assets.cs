// Stand-in for the Unity engine's scripting API, written for running the game's scripts outside
// the engine. Asset types, and Resources, which loads assets from JSON files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Mesh : Object { }
	public class AssetBundle : Object { }
	public class AudioClip : Object { }

	public class Material : Object
	{
		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			mainTextureScale = source.mainTextureScale;
			color = source.color;
			mainTexture = source.mainTexture;
		}

		public Vector2 mainTextureScale { get; set; } = new Vector2(1f, 1f);
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; } = "";
	}

	/// <summary>
	/// Loads assets from the Resources folder beside the program: &lt;path&gt;.json holds the
	/// asset's serialized fields; a TextAsset is the raw text of &lt;path&gt;.txt/.json/.csv/.bytes.
	/// Loaded assets are cached by path until EngineHost.Reset.
	/// </summary>
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path, Type type)
		{
			if (string.IsNullOrEmpty(path) || type == null) return null;
			if (cache.TryGetValue(path, out Object hit) && hit && type.IsInstanceOfType(hit)) return hit;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path), name = LastSegment(path);
			if (type == typeof(TextAsset) || type == typeof(Object))
			{
				foreach (string ext in new[] { ".txt", ".json", ".csv", ".bytes" })
					if (File.Exists(file + ext))
						return cache[path] = new TextAsset { text = File.ReadAllText(file + ext), name = name };
				return null;
			}
			if (!File.Exists(file + ".json") || !(Blank(type, name, false) is Object obj)) return null;
			cache[path] = obj; // cached before filling, so assets referring to each other resolve
			var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file + ".json"), options))
				if (!(obj is GameObject) && doc.RootElement.ValueKind == JsonValueKind.Object) Fill(obj, obj.GetType(), doc.RootElement);
			if (obj is ScriptableObject) EngineHost.Call(obj, "Awake", null);
			return obj;
		}

		private static string LastSegment(string path) => path.Substring(path.LastIndexOf('/') + 1);

		/// <summary>
		/// A new empty object of the type: a 64x64 Texture2D for textures, a GameObject kept out of
		/// the scene (a prefab) for GameObject and component types; null for abstract types.
		/// </summary>
		private static Object Blank(Type type, string name, bool awake)
		{
			Object o;
			if (typeof(Texture).IsAssignableFrom(type) && type.IsAssignableFrom(typeof(Texture2D))) o = new Texture2D(64, 64);
			else if (type.IsAbstract) return null;
			else if (type == typeof(GameObject)) o = new GameObject(name, true);
			else if (typeof(Component).IsAssignableFrom(type)) o = new GameObject(name, true).AddComponent(type);
			else if (awake && typeof(ScriptableObject).IsAssignableFrom(type)) o = ScriptableObject.CreateInstance(type);
			else o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}

		/// <summary>Sets the serialized fields (public, or [SerializeField], not [NonSerialized] or
		/// readonly) declared on the type and its bases from the JSON object's matching keys.</summary>
		private static void Fill(object target, Type type, JsonElement json)
		{
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
						&& json.TryGetProperty(f.Name, out JsonElement v) && TryRead(v, f.FieldType, out object value))
						f.SetValue(target, value);
		}

		private static bool TryRead(JsonElement v, Type t, out object result)
		{
			result = null;
			JsonValueKind kind = v.ValueKind;
			if (kind == JsonValueKind.Null) return !t.IsValueType;
			if (typeof(Object).IsAssignableFrom(t))
			{
				// An asset reference is its Resources path; a missing file gives a blank placeholder.
				if (kind != JsonValueKind.String) return false;
				string path = v.GetString();
				if (path.Length > 0) result = Load(path, t) ?? Blank(t, LastSegment(path), true);
				return true;
			}
			if (t == typeof(string)) result = kind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			else if (t == typeof(bool)) result = kind == JsonValueKind.Number ? v.GetDouble() != 0 : kind == JsonValueKind.True ? true : kind == JsonValueKind.False ? false : (object)null;
			else if (t.IsEnum) result = kind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : kind == JsonValueKind.Number ? Enum.ToObject(t, v.GetInt64()) : null;
			else if (t.IsPrimitive)
			{
				object n = kind == JsonValueKind.String ? v.GetString() : kind != JsonValueKind.Number ? null : v.TryGetInt64(out long l) ? l : (object)v.GetDouble();
				result = n == null ? null : Convert.ChangeType(n, t, CultureInfo.InvariantCulture);
			}
			else if ((t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && kind == JsonValueKind.Array)
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				IList list = t.IsArray ? Array.CreateInstance(et, v.GetArrayLength()) : (IList)Activator.CreateInstance(t);
				int i = 0;
				foreach (JsonElement item in v.EnumerateArray())
				{
					object x = TryRead(item, et, out object read) ? read : et.IsValueType ? Activator.CreateInstance(et) : null;
					if (t.IsArray) list[i++] = x; else list.Add(x);
				}
				result = list;
			}
			else if (kind == JsonValueKind.Object && !t.IsGenericType && !t.IsArray && t.IsDefined(typeof(SerializableAttribute), false))
			{
				// [Serializable] class or struct (not generic, so no Dictionary); a struct is
				// filled while boxed, and the box is what gets stored.
				result = Activator.CreateInstance(t, true);
				Fill(result, t, v);
			}
			return result != null;
		}
	}
}
