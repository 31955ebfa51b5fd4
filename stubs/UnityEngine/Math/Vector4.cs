// Stand-in for UnityEngine.Vector4 (the engine is not here): four public float fields.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;
	}
}
