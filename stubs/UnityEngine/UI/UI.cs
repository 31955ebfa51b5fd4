// Stand-in for UnityEngine.UI (the engine is not here): the UI components' state and change events, no drawing;
// UIScreen lets the host read the text on screen.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;

		public RectTransform rectTransform { get { return transform as RectTransform; } }
		internal override void OnAttached() { gameObject.AddComponent<RectTransform>(); }
	}

	public class Text : Graphic
	{
		public string text = "";
		public Font font;
		public int fontSize = 14;

		// An estimate: lines wrapped at the rect's width, half the font size a character, 1.15 the font size a line.
		public float preferredHeight
		{
			get
			{
				if (string.IsNullOrEmpty(text)) return 0f;
				float width = rectTransform != null ? rectTransform.rect.width : 0f;
				int perLine = Math.Max(1, (int)(width / (fontSize * 0.5f)));
				int lines = 0;
				foreach (string line in text.Split('\n')) lines += Math.Max(1, (line.Length + perLine - 1) / perLine);
				return lines * fontSize * 1.15f;
			}
		}
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public struct ColorBlock
	{
		public Color disabledColor;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
		public ColorBlock colors = new ColorBlock { disabledColor = new Color(0.784f, 0.784f, 0.784f, 0.502f) };

		internal override void OnAttached() { gameObject.AddComponent<RectTransform>(); }

		public virtual void Select()
		{
			if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
		}

		// Interactable, and every enabled CanvasGroup above allows interaction.
		internal bool IsInteractable()
		{
			foreach (CanvasGroup g in CanvasGroup.Above(gameObject)) if (!g.interactable) return false;
			return interactable;
		}
	}

	public class Button : Selectable
	{
		public UnityEvent onClick = new UnityEvent();
	}

	public class Toggle : Selectable
	{
		bool m_IsOn;
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class Slider : Selectable
	{
		float m_MinValue;
		float m_MaxValue = 1f;
		float m_Value;
		public RectTransform fillRect;
		public RectTransform handleRect;
		public UnityEvent<float> onValueChanged = new UnityEvent<float>();

		public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
		public float value { get { return m_Value; } set { Set(value); } }

		public float normalizedValue
		{
			get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.Clamp01((m_Value - m_MinValue) / (m_MaxValue - m_MinValue)); }
			set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
		}

		void Set(float input)
		{
			float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_Value == v) return;
			m_Value = v;
			onValueChanged.Invoke(v);
		}
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			public string text;
			public OptionData() { }
			public OptionData(string text) { this.text = text; }
		}

		int m_Value;
		public List<OptionData> options = new List<OptionData>();
		public UnityEvent<int> onValueChanged = new UnityEvent<int>();

		// As the engine does: no change with no options; clamped to the options; onValueChanged when it changes.
		public int value
		{
			get { return m_Value; }
			set
			{
				if (value == m_Value || options.Count == 0) return;
				m_Value = Math.Max(0, Math.Min(value, options.Count - 1));
				onValueChanged.Invoke(m_Value);
			}
		}

		GameObject m_list;

		// Submit shows the list, as the engine does: one Toggle item per option under the dropdown, the current
		// one on and selected; choosing an item makes it the value and hides the list.
		internal void Show()
		{
			if (m_list != null) return;
			m_list = new GameObject("Dropdown List");
			m_list.AddComponent<RectTransform>();
			m_list.transform.SetParent(transform, false);
			for (int i = 0; i < options.Count; i++)
			{
				int index = i;
				GameObject item = new GameObject("Item " + i);
				item.transform.SetParent(m_list.transform, false);
				item.transform.localPosition = new Vector3(0f, -20f * (i + 1), 0f);
				Toggle toggle = item.AddComponent<Toggle>();
				toggle.isOn = i == m_Value;
				toggle.onValueChanged.AddListener(on => { value = index; Hide(); });
				GameObject label = new GameObject("Item Label");
				label.transform.SetParent(item.transform, false);
				label.AddComponent<Text>().text = options[i].text;
				if (i == m_Value && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(item);
			}
		}

		// Closes the list if it is shown and selects the dropdown again.
		public void Hide()
		{
			if (m_list == null) return;
			Destroy(m_list);
			m_list = null;
			Select();
		}
	}

	public class InputField : Selectable
	{
		public string text = "";
	}

	/// <summary>What the host reads off the screen.</summary>
	public static class UIScreen
	{
		/// <summary>The text of every enabled Text with text, active in the hierarchy and under no CanvasGroup with
		/// alpha 0, in hierarchy order (roots in creation order, depth first).</summary>
		public static List<string> VisibleTexts()
		{
			List<GameObject> order = new List<GameObject>();
			foreach (GameObject go in Engine.Loaded())
				if (go.transform.m_parent == null) Walk(go, order);
			List<string> texts = new List<string>();
			foreach (GameObject go in order)
			{
				if (!go.activeInHierarchy || Hidden(go)) continue;
				foreach (Component c in go.m_components)
					if (c is Text t && !t.m_destroyed && t.enabled && !string.IsNullOrEmpty(t.text)) texts.Add(t.text);
			}
			return texts;
		}

		static bool Hidden(GameObject go)
		{
			foreach (CanvasGroup g in CanvasGroup.Above(go)) if (g.alpha <= 0f) return true;
			return false;
		}

		// The object and its descendants, depth first.
		internal static void Walk(GameObject go, List<GameObject> order)
		{
			order.Add(go);
			foreach (Transform child in go.transform.m_children) Walk(child.gameObject, order);
		}
	}
}
