// Stand-in for the Unity engine's scripting API, written for running the game's scripts outside
// the engine. Renderers, mesh filters and particle systems: state only, nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material _material;
		private bool _own;

		/// <summary>On first read makes this renderer its own copy of sharedMaterial, as Unity does.</summary>
		public Material material
		{
			get
			{
				if (!_own) _material = _material == null ? new Material() : new Material(_material) { name = _material.name + " (Instance)" };
				_own = true;
				return _material;
			}
			set { _material = value; _own = true; }
		}

		public Material sharedMaterial { get => _material; set { _material = value; _own = false; } }

		/// <summary>A unit cube scaled by localScale, centred on the transform.</summary>
		public Bounds bounds => new Bounds(transform.position, transform.localScale);

		internal override void OnCloned() { _own = false; }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
	}

	public class TrailRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
	}

	public class ParticleSystem : Component
	{
		public bool playOnAwake { get; set; } = true;
		public float startLifetime { get; set; } = 5f;
		/// <summary>How far the system has been simulated, in seconds.</summary>
		public float time { get; set; }

		/// <summary>Advances by t seconds (from 0 when restart), child systems too when asked.</summary>
		public void Simulate(float t, bool withChildren = true, bool restart = true)
		{
			time = (restart ? 0f : time) + t;
			if (withChildren)
				foreach (Component c in GetComponentsInChildren(typeof(ParticleSystem), true))
					if (c != this) ((ParticleSystem)c).Simulate(t, false, restart);
		}
	}
}
