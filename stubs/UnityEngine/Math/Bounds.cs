// Stand-in for UnityEngine.Bounds (the engine is not here): an axis-aligned box kept as center and extents.
using System;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	[Serializable]
	public struct Bounds
	{
		Vector3 m_Center;
		Vector3 m_Extents;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }
		[JsonIgnore] public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
		[JsonIgnore] public Vector3 min { get { return m_Center - m_Extents; } set { SetMinMax(value, max); } }
		[JsonIgnore] public Vector3 max { get { return m_Center + m_Extents; } set { SetMinMax(min, value); } }

		void SetMinMax(Vector3 min, Vector3 max)
		{
			m_Extents = (max - min) * 0.5f;
			m_Center = min + m_Extents;
		}
	}
}
