// Stand-in for UnityEngine's rendering types (the engine is not here): Renderer, Material, Shader, Light, Camera (its projection), LineRenderer, ParticleSystem and blank Sprite/Texture/Font; nothing is drawn.
using System;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off = 0, On = 1, ShadowsOnly = 3 }
}

namespace UnityEngine
{
	public class Sprite : Object { }
	public class Texture : Object { }
	public class Font : Object { }

	public class Shader : Object
	{
		public int maximumLOD { get; set; }
	}

	public class Material : Object
	{
		internal Renderer m_owner;

		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }

		// Only "_Color" is kept (as color); other properties have nothing to show.
		public void SetColor(string name, Color value) { if (name == "_Color") color = value; }

		internal Material Instance(Renderer owner)
		{
			Material m = (Material)MemberwiseClone();
			m.m_owner = owner;
			m.name = name + " (Instance)";
			return m;
		}
	}

	public class Renderer : Component
	{
		internal Material[] m_materials;

		public bool enabled { get; set; } = true;
		public bool isVisible { get { return true; } }
		public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;

		// A unit cube scaled by the transform (there is no mesh).
		public Bounds bounds
		{
			get
			{
				Bounds b = new Bounds();
				b.center = transform.position;
				Vector3 s = transform.lossyScale;
				b.size = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
				return b;
			}
		}

		public Material material { get { return Own()[0]; } }

		// Per-renderer instances of the materials, made on first use as the engine does (one default material
		// unless the host sets more).
		public Material[] materials
		{
			get { return (Material[])Own().Clone(); }
			set { m_materials = value == null ? null : (Material[])value.Clone(); }
		}

		Material[] Own()
		{
			if (m_materials == null || m_materials.Length == 0) m_materials = new Material[] { new Material { name = "Default-Material" } };
			for (int i = 0; i < m_materials.Length; i++)
				if (m_materials[i] != null && !ReferenceEquals(m_materials[i].m_owner, this)) m_materials[i] = m_materials[i].Instance(this);
			return m_materials;
		}
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		internal Vector3[] m_positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position)
		{
			if (index >= m_positions.Length) Array.Resize(ref m_positions, index + 1);
			m_positions[index] = position;
		}
	}

	public class ParticleSystem : Component
	{
		// Nothing to emit.
		public void Play() { }
	}

	public class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
	}

	public class Camera : Behaviour
	{
		public float farClipPlane { get; set; } = 1000f;
		public float fieldOfView { get; set; } = 60f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.Loaded())
				{
					if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
					foreach (Camera c in go.GetComponents<Camera>()) if (c.enabled) return c;
				}
				return null;
			}
		}

		float TanHalfFov { get { return (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0); } }
		float Aspect
		{
			get { float h = Screen.height * rect.height; return h > 0f ? Screen.width * rect.width / h : 1f; }
		}

		// A perspective projection from the camera's transform: x, y in 0..1 across the view, z the depth.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfH = TanHalfFov * p.z, halfW = halfH * Aspect;
			return new Vector3(0.5f + p.x / (2f * halfW), 0.5f + p.y / (2f * halfH), p.z);
		}

		// Screen pixels (inside the camera's rect) and a depth in z to a world point.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect r = rect;
			float vx = (position.x - r.x * Screen.width) / (Screen.width * r.width);
			float vy = (position.y - r.y * Screen.height) / (Screen.height * r.height);
			float halfH = TanHalfFov * position.z, halfW = halfH * Aspect;
			Vector3 local = new Vector3((vx - 0.5f) * 2f * halfW, (vy - 0.5f) * 2f * halfH, position.z);
			return transform.position + transform.rotation * local;
		}
	}
}
