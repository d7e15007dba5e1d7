// Stand-in for the Unity engine's rendering parts (not the real engine): Renderer, Material, Light and Camera keep their state, ParticleSystem prints when played; Camera does the viewport/world maths.
using System;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
		internal Renderer m_InstanceOf;

		public Material() { }
		public Material(Material source) { name = source.name; color = source.color; }
	}

	public class Renderer : Component
	{
		[SerializeField] Material[] m_Materials = new Material[1];
		public string sortingLayerName = "Default";
		public int sortingOrder;

		public Material sharedMaterial
		{
			get => m_Materials.Length > 0 ? m_Materials[0] : null;
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
		}

		// Like Unity: the first access replaces the shared material with this renderer's own copy.
		public Material material
		{
			get { if (m_Materials.Length == 0) m_Materials = new Material[1]; return Own(0); }
		}

		Material Own(int i)
		{
			var m = m_Materials[i];
			if (m == null || m.m_InstanceOf != this)
			{
				m = m == null ? new Material { name = "Default-Material" } : new Material(m);
				m.name += " (Instance)";
				m.m_InstanceOf = this;
				m_Materials[i] = m;
			}
			return m;
		}
	}

	public class ParticleSystem : Component
	{
		public void Play()
		{
			Console.WriteLine("[Particle] " + name + " play");
		}
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
	}

	public class Camera : Behaviour
	{
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float depth;

		public float aspect => (float)Screen.width / Screen.height;


		// Half extents of the view at distance z in front of the camera.
		Vector2 HalfSize(float z)
		{
			float h = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector2 half = HalfSize(v.z);
			var local = new Vector3((v.x * 2f - 1f) * half.x, (v.y * 2f - 1f) * half.y, v.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Vector2 half = HalfSize(local.z);
			return new Vector3(local.x / half.x * 0.5f + 0.5f, local.y / half.y * 0.5f + 0.5f, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s) =>
			ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}
}
