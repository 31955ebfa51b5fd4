// Stand-in for UnityEngine.EventSystems (the engine is not here): selection, select/pointer-exit events, and a
// raycast over the UI objects' screen rectangles.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position { get; set; }
	}

	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
	}

	public class EventSystem : MonoBehaviour
	{
		static readonly List<EventSystem> s_enabled = new List<EventSystem>();
		GameObject m_currentSelected;

		public static EventSystem current { get; set; }
		public GameObject currentSelectedGameObject { get { return m_currentSelected; } }

		void OnEnable() { s_enabled.Add(this); current = this; }
		void OnDisable()
		{
			s_enabled.Remove(this);
			if (current == this) current = s_enabled.Count > 0 ? s_enabled[s_enabled.Count - 1] : null;
		}

		// Selecting an object sends OnSelect to its select handlers, as the engine does.
		public void SetSelectedGameObject(GameObject selected)
		{
			if (selected == m_currentSelected) return;
			m_currentSelected = selected;
			ExecuteEvents.Execute(selected, new BaseEventData(this), ExecuteEvents.selectHandler);
		}

		// The UI objects (an enabled Graphic or Selectable, not under a CanvasGroup that blocks no raycasts)
		// whose screen rectangle (world x,y as pixels plus the RectTransform's rect) holds the position; topmost first.
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			List<GameObject> order = new List<GameObject>();
			foreach (GameObject go in Engine.Loaded())
				if (go.transform.m_parent == null) UIScreen.Walk(go, order);
			for (int i = order.Count - 1; i >= 0; i--)
			{
				GameObject go = order[i];
				if (!go.activeInHierarchy || !(go.transform is RectTransform rt) || !IsTarget(go)) continue;
				Rect r = rt.rect;
				Vector3 p = rt.position;
				if (new Rect(p.x + r.x, p.y + r.y, r.width, r.height).Contains(eventData.position))
					raycastResults.Add(new RaycastResult { gameObject = go });
			}
		}

		static bool IsTarget(GameObject go)
		{
			bool target = false;
			foreach (Component c in go.m_components)
				if ((c is Graphic || c is Selectable) && !c.m_destroyed && ((Behaviour)c).enabled) target = true;
			if (!target) return false;
			foreach (CanvasGroup g in CanvasGroup.Above(go)) if (!g.blocksRaycasts) return false;
			return true;
		}

		internal static void Reset() { s_enabled.Clear(); current = null; }
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static EventFunction<IPointerExitHandler> pointerExitHandler { get { return (h, d) => h.OnPointerExit((PointerEventData)d); } }
		internal static EventFunction<ISelectHandler> selectHandler { get { return (h, d) => h.OnSelect(d); } }

		// Calls the function on each active, enabled component of the target that handles T.
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			if (target == null) return false;
			bool handled = false;
			foreach (Component c in target.m_components.ToArray())
			{
				if (!(c is T handler) || c.m_destroyed || (c is Behaviour b && !b.isActiveAndEnabled)) continue;
				try { functor(handler, eventData); }
				catch (Exception e) { Debug.LogError(e); }
				handled = true;
			}
			return handled;
		}

		/// <summary>The submit action on the selected object (for input modules): an interactable Button invokes
		/// onClick; an interactable Toggle flips isOn; an interactable Dropdown shows its list. True if something was submitted.</summary>
		public static bool Submit(GameObject target)
		{
			if (target == null || !target.activeInHierarchy) return false;
			Selectable s = target.GetComponent<Selectable>();
			if (s == null || !s.enabled || !s.IsInteractable()) return false;
			if (s is Button button) { button.onClick.Invoke(); return true; }
			if (s is Toggle toggle) { toggle.isOn = !toggle.isOn; return true; }
			if (s is Dropdown dropdown) { dropdown.Show(); return true; }
			return false;
		}
	}
}
