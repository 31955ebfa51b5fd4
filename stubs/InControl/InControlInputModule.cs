// Stand-in for InControl's InControlInputModule (the plug-in is not here): the move action moves the
// EventSystem selection to the nearest selectable in that direction (or steps a selected slider); the submit action clicks the selected Button
// (ExecuteEvents.Submit of the UI stand-in).
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace InControl
{
	public class InControlInputModule : MonoBehaviour
	{
		public bool allowMouseInput = true;
		public bool focusOnMouseHover;
		Vector2 m_lastMove;

		public PlayerAction SubmitAction { get; set; }
		public PlayerAction CancelAction { get; set; }
		public PlayerTwoAxisAction MoveAction { get; set; }

		void Update()
		{
			EventSystem system = EventSystem.current;
			if (system == null) return;
			if (MoveAction != null)
			{
				Vector2 move = MoveAction.Vector;
				if (m_lastMove.magnitude < 0.5f && move.magnitude >= 0.5f) Navigate(system, move);
				m_lastMove = move;
			}
			if (SubmitAction != null && SubmitAction.WasPressed) ExecuteEvents.Submit(system.currentSelectedGameObject);
		}

		// The selectable that lies furthest along the direction for its distance, as the UI's navigation picks one.
		static void Navigate(EventSystem system, Vector2 move)
		{
			GameObject current = system.currentSelectedGameObject;
			if (current == null) return;
			// A selected slider takes left and right as a step of a tenth of its range, as the UI's sliders do.
			Slider slider = current.GetComponent<Slider>();
			if (slider != null && slider.IsInteractable() && Mathf.Abs(move.x) > Mathf.Abs(move.y))
			{
				slider.value += Mathf.Sign(move.x) * (slider.maxValue - slider.minValue) * 0.1f;
				return;
			}
			Vector3 direction = Mathf.Abs(move.x) > Mathf.Abs(move.y) ? new Vector3(Mathf.Sign(move.x), 0f, 0f) : new Vector3(0f, Mathf.Sign(move.y), 0f);
			// The items of a shown dropdown list lead only to each other, as the UI sets their navigation explicitly.
			Transform parent = current.transform.parent;
			Transform list = current.GetComponent<Toggle>() != null && parent != null && parent.GetComponentInParent<Dropdown>() != null ? parent : null;
			Selectable best = null;
			float bestScore = 0f;
			foreach (GameObject go in Engine.Loaded())
			{
				Selectable candidate = go.GetComponent<Selectable>();
				if (go == current || candidate == null || !candidate.isActiveAndEnabled || !candidate.IsInteractable()) continue;
				if (list != null && go.transform.parent != list) continue;
				Vector3 offset = go.transform.position - current.transform.position;
				float along = Vector3.Dot(direction, offset);
				if (along <= 0f) continue;
				float score = along / offset.sqrMagnitude;
				if (score > bestScore) { bestScore = score; best = candidate; }
			}
			if (best != null) system.SetSelectedGameObject(best.gameObject);
		}
	}
}
