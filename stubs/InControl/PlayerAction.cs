// Stand-in for InControl's player actions and action sets (the plug-in is not here): bindings, per-frame
// state (IsPressed, WasPressed, value), listening for a new binding, and Save/Load of every binding as a string.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

namespace InControl
{
	public class OneAxisInputControl
	{
		internal float m_value;
		bool m_pressed, m_lastPressed, m_cleared;

		public bool IsPressed { get { return m_pressed; } }
		/// <summary>Pressed this frame and not the frame before.</summary>
		public bool WasPressed { get { return m_pressed && !m_lastPressed; } }

		/// <summary>Forgets the state: a control still held does not count as pressed again.</summary>
		public void ClearInputState()
		{
			m_value = 0f;
			m_pressed = m_lastPressed = false;
			m_cleared = true;
		}

		internal void Commit(float value)
		{
			m_lastPressed = m_pressed;
			m_value = value;
			m_pressed = Mathf.Abs(value) > 0f;
			if (m_cleared) m_lastPressed = m_pressed;
			m_cleared = false;
		}

		public static implicit operator float(OneAxisInputControl control) { return control.m_value; }
	}

	public class TwoAxisInputControl
	{
		Vector2 m_vector, m_lastVector;

		public Vector2 Vector { get { return m_vector; } }
		public float X { get { return m_vector.x; } }
		public float Y { get { return m_vector.y; } }
		public bool HasChanged { get { return m_vector != m_lastVector; } }

		internal void Commit(Vector2 value)
		{
			m_lastVector = m_vector;
			float length = value.magnitude;
			m_vector = length > 1f ? new Vector2(value.x / length, value.y / length) : value;
		}
	}

	public class PlayerTwoAxisAction : TwoAxisInputControl
	{
		readonly PlayerAction m_negativeX, m_positiveX, m_negativeY, m_positiveY;

		internal PlayerTwoAxisAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
		{
			m_negativeX = negativeX; m_positiveX = positiveX; m_negativeY = negativeY; m_positiveY = positiveY;
		}

		internal void Update()
		{
			Commit(new Vector2(m_positiveX.m_value - m_negativeX.m_value, m_positiveY.m_value - m_negativeY.m_value));
		}
	}

	public class PlayerAction : OneAxisInputControl
	{
		internal readonly string m_name;
		readonly PlayerActionSet m_owner;
		readonly List<BindingSource> m_bindings = new List<BindingSource>();
		readonly ReadOnlyCollection<BindingSource> m_readOnlyBindings;
		bool m_listening;
		BindingSource m_listenFound;

		internal PlayerAction(string name, PlayerActionSet owner)
		{
			m_name = name;
			m_owner = owner;
			m_readOnlyBindings = m_bindings.AsReadOnly();
		}

		public ReadOnlyCollection<BindingSource> Bindings { get { return m_readOnlyBindings; } }

		public void AddDefaultBinding(params Key[] keys) { AddBinding(new KeyBindingSource(keys)); }
		public void AddDefaultBinding(Mouse button) { AddBinding(new MouseBindingSource(button)); }
		public void AddDefaultBinding(InputControlType control) { AddBinding(new DeviceBindingSource(control)); }

		internal bool AddBinding(BindingSource binding)
		{
			if (m_bindings.Contains(binding)) return false;
			m_bindings.Add(binding);
			return true;
		}

		public bool RemoveBinding(BindingSource binding) { return m_bindings.Remove(binding); }
		public void ClearBindings() { m_bindings.Clear(); }

		/// <summary>The next key, mouse button or pad control pressed becomes a binding (see the set's ListenOptions).</summary>
		public void ListenForBinding()
		{
			foreach (PlayerAction action in m_owner.m_actions) action.m_listening = false;
			m_listening = true;
			m_listenFound = null;
		}

		public void StopListeningForBinding() { m_listening = false; m_listenFound = null; }

		internal void Update(InputDevice device)
		{
			if (m_listening) Listen(device);
			float value = 0f;
			// A set gives no input while one of its actions listens (InControl's PreventInputWhileListeningForBinding).
			if (m_owner.Enabled && !m_owner.m_actions.Any(a => a.m_listening))
				foreach (BindingSource binding in m_bindings)
				{
					float v = binding.GetValue(device);
					if (Mathf.Abs(v) > Mathf.Abs(value)) value = v;
				}
			Commit(value);
		}

		// As InControl's listeners do, the key or control pressed is taken once it is let go again.
		void Listen(InputDevice device)
		{
			BindingListenOptions options = m_owner.ListenOptions;
			if (m_listenFound != null)
			{
				if (m_listenFound.GetValue(device) > 0f) return;
				BindingSource released = m_listenFound;
				m_listenFound = null;
				Found(released, options);
				return;
			}
			BindingSource found = null;
			if (options.IncludeKeys)
				foreach (Key key in Enum.GetValues<Key>())
					if (found == null && Input.GetKeyDown((KeyCode)key)) found = new KeyBindingSource(key);
			if (options.IncludeMouseButtons)
				foreach (Mouse button in Enum.GetValues<Mouse>())
					if (found == null && Input.GetMouseButtonDown((int)button)) found = new MouseBindingSource(button);
			if (options.IncludeControllers)
				foreach (InputControlType control in Enum.GetValues<InputControlType>())
					if (found == null && device.WentDown(control)) found = new DeviceBindingSource(control);
			m_listenFound = found;
		}

		void Found(BindingSource found, BindingListenOptions options)
		{
			if (options.OnBindingFound != null && !options.OnBindingFound(this, found)) return;
			StopListeningForBinding();
			// An action that already has the binding stops listening and keeps its bindings with
			// no callback; InControl reports this case through ListenOptions.OnBindingRejected,
			// which this stub lacks.
			if (m_bindings.Contains(found)) return;
			// A binding that another action of the set already has is added here too, unless this
			// option removes it from that action; InControl by default rejects such a binding,
			// since its AllowDuplicateBindingsPerSet option is off.
			if (options.UnsetDuplicateBindingsOnSet)
				foreach (PlayerAction other in m_owner.m_actions)
					if (other != this) other.RemoveBinding(found);
			if (options.MaxAllowedBindingsPerType > 0)
				while (m_bindings.Count(b => b.GetType() == found.GetType()) >= options.MaxAllowedBindingsPerType)
					m_bindings.Remove(m_bindings.First(b => b.GetType() == found.GetType()));
			AddBinding(found);
			options.OnBindingAdded?.Invoke(this, found);
		}
	}

	public abstract class PlayerActionSet
	{
		internal readonly List<PlayerAction> m_actions = new List<PlayerAction>();
		readonly List<PlayerTwoAxisAction> m_twoAxisActions = new List<PlayerTwoAxisAction>();

		protected PlayerActionSet() { InputManager.AddActionSet(this); }

		public bool Enabled { get; set; } = true;
		public BindingListenOptions ListenOptions { get; } = new BindingListenOptions();

		public PlayerAction CreatePlayerAction(string name)
		{
			PlayerAction action = new PlayerAction(name, this);
			m_actions.Add(action);
			return action;
		}

		public PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeXAction, PlayerAction positiveXAction, PlayerAction negativeYAction, PlayerAction positiveYAction)
		{
			PlayerTwoAxisAction action = new PlayerTwoAxisAction(negativeXAction, positiveXAction, negativeYAction, positiveYAction);
			m_twoAxisActions.Add(action);
			return action;
		}

		/// <summary>Stops updating the set.</summary>
		public void Destroy() { InputManager.RemoveActionSet(this); }

		/// <summary>Every binding of every action, one action a line: its name, then its bindings, tab separated.</summary>
		public string Save()
		{
			// The stub saves plain text, one tab-separated line per action, while InControl's Save
			// gives base64 of binary data, so a string saved by one does not load in the other.
			return string.Join("\n", m_actions.Select(a => string.Join("\t", new[] { a.m_name }.Concat(a.Bindings.Select(b => b.Save())))));
		}

		/// <summary>Replaces the bindings of each action named in the string with the saved ones.</summary>
		public void Load(string data)
		{
			foreach (string line in data.Split('\n'))
			{
				string[] parts = line.Split('\t');
				PlayerAction action = m_actions.FirstOrDefault(a => a.m_name == parts[0]);
				if (action == null) continue;
				action.ClearBindings();
				foreach (string binding in parts.Skip(1)) action.AddBinding(BindingSource.Load(binding));
			}
		}

		internal void Update()
		{
			InputDevice device = InputManager.ActiveDevice;
			foreach (PlayerAction action in m_actions) action.Update(device);
			foreach (PlayerTwoAxisAction action in m_twoAxisActions) action.Update();
		}
	}
}
