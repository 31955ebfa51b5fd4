// Stand-in for UnityEngine.Canvas, CanvasGroup and CanvasRenderer (the engine is not here): plain components, no drawing.
namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		internal override void OnAttached() { gameObject.AddComponent<RectTransform>(); }
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;

		// The enabled CanvasGroups on the object and its parents, nearest first.
		internal static System.Collections.Generic.IEnumerable<CanvasGroup> Above(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.m_parent)
				foreach (Component c in t.gameObject.m_components)
					if (c is CanvasGroup g && !g.m_destroyed && g.enabled) yield return g;
		}
	}

	public sealed class CanvasRenderer : Component
	{
	}
}
