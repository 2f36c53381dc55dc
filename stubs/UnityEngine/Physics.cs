// Stand-in for the Unity engine's scripting API, written for running the game's scripts outside
// the engine. Physics without a simulation: bodies hold state the host moves; raycasts hit box
// colliders as axis-aligned boxes.
using System;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Vector3 velocity { get; set; }
		public bool isKinematic { get; set; }
		public float maxAngularVelocity { get; set; } = 7f;
		public float mass { get; set; } = 1f;

		/// <summary>Changes velocity at once; Force and Acceleration act over one 0.02 s step.</summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			velocity += mode switch
			{
				ForceMode.VelocityChange => force,
				ForceMode.Impulse => force / mass,
				ForceMode.Acceleration => force * 0.02f,
				_ => force / mass * 0.02f,
			};
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
	}

	/// <summary>Made by the host and delivered with SendMessage("OnCollisionEnter", collision).</summary>
	public class Collision
	{
		public Collision(Rigidbody rigidbody) { this.rigidbody = rigidbody; }

		public Rigidbody rigidbody { get; }
	}

	public static class Physics
	{
		public static float defaultContactOffset { get; set; } = 0.01f;

		/// <summary>Nearest hit within maxDistance on an enabled BoxCollider of a live, active object
		/// whose layer is in layerMask. A ray starting inside a box does not hit it.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = maxDistance;
			foreach (GameObject go in EngineHost.objects)
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Component c in go.components)
				{
					if (!(c is BoxCollider box) || !box.enabled) continue;
					Vector3 s = go.transform.localScale, mid = go.transform.position + box.center;
					Vector3 half = new Vector3(Math.Abs(box.size.x * s.x), Math.Abs(box.size.y * s.y), Math.Abs(box.size.z * s.z)) * 0.5f;
					float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
					Slab(origin.x, d.x, mid.x - half.x, mid.x + half.x, ref enter, ref exit);
					Slab(origin.y, d.y, mid.y - half.y, mid.y + half.y, ref enter, ref exit);
					Slab(origin.z, d.z, mid.z - half.z, mid.z + half.z, ref enter, ref exit);
					if (d == Vector3.zero || enter > exit || enter < 0f || enter > best) continue;
					best = enter;
					hitInfo = new RaycastHit { point = origin + d * enter, distance = enter, collider = box };
				}
			}
			return hitInfo.collider != null;
		}

		private static void Slab(float o, float d, float min, float max, ref float enter, ref float exit)
		{
			if (d == 0f)
			{
				if (o < min || o > max) exit = float.NegativeInfinity; // parallel and outside: miss
				return;
			}
			float t1 = (min - o) / d, t2 = (max - o) / d;
			enter = Math.Max(enter, Math.Min(t1, t2));
			exit = Math.Min(exit, Math.Max(t1, t2));
		}
	}

	public struct LayerMask
	{
		/// <summary>The name's index in "layers" of ProjectSettings/TagManager.json; -1 if missing.</summary>
		public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(Layers(), layerName);

		private static string[] Layers()
		{
			string file = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.json");
			if (!File.Exists(file)) return new string[0];
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
			{
				if (doc.RootElement.ValueKind != JsonValueKind.Object || !doc.RootElement.TryGetProperty("layers", out JsonElement list)
					|| list.ValueKind != JsonValueKind.Array) return new string[0];
				var names = new string[list.GetArrayLength()];
				int i = 0;
				foreach (JsonElement e in list.EnumerateArray()) names[i++] = e.ValueKind == JsonValueKind.String ? e.GetString() : "";
				return names;
			}
		}
	}
}
