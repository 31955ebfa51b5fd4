// Stand-in for InControl's bindings (the plug-in is not here): keys (read from UnityEngine.Input), mouse
// buttons and pad controls of the active device, each with a name and equality by what it binds.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace InControl
{
	// The keyboard's keys, each the KeyCode of the same key.
	public enum Key
	{
		A = (int)KeyCode.A, B = (int)KeyCode.B, C = (int)KeyCode.C, D = (int)KeyCode.D, E = (int)KeyCode.E, F = (int)KeyCode.F, G = (int)KeyCode.G,
		H = (int)KeyCode.H, I = (int)KeyCode.I, J = (int)KeyCode.J, K = (int)KeyCode.K, L = (int)KeyCode.L, M = (int)KeyCode.M, N = (int)KeyCode.N,
		O = (int)KeyCode.O, P = (int)KeyCode.P, Q = (int)KeyCode.Q, R = (int)KeyCode.R, S = (int)KeyCode.S, T = (int)KeyCode.T, U = (int)KeyCode.U,
		V = (int)KeyCode.V, W = (int)KeyCode.W, X = (int)KeyCode.X, Y = (int)KeyCode.Y, Z = (int)KeyCode.Z,
		Key0 = (int)KeyCode.Alpha0, Key1 = (int)KeyCode.Alpha1, Key2 = (int)KeyCode.Alpha2, Key3 = (int)KeyCode.Alpha3, Key4 = (int)KeyCode.Alpha4,
		Key5 = (int)KeyCode.Alpha5, Key6 = (int)KeyCode.Alpha6, Key7 = (int)KeyCode.Alpha7, Key8 = (int)KeyCode.Alpha8, Key9 = (int)KeyCode.Alpha9,
		F1 = (int)KeyCode.F1, F2 = (int)KeyCode.F2, F3 = (int)KeyCode.F3, F4 = (int)KeyCode.F4, F5 = (int)KeyCode.F5, F6 = (int)KeyCode.F6,
		F7 = (int)KeyCode.F7, F8 = (int)KeyCode.F8, F9 = (int)KeyCode.F9, F10 = (int)KeyCode.F10, F11 = (int)KeyCode.F11, F12 = (int)KeyCode.F12,
		F13 = (int)KeyCode.F13, F14 = (int)KeyCode.F14, F15 = (int)KeyCode.F15,
		UpArrow = (int)KeyCode.UpArrow, DownArrow = (int)KeyCode.DownArrow, LeftArrow = (int)KeyCode.LeftArrow, RightArrow = (int)KeyCode.RightArrow,
		LeftShift = (int)KeyCode.LeftShift, RightShift = (int)KeyCode.RightShift, LeftControl = (int)KeyCode.LeftControl, RightControl = (int)KeyCode.RightControl,
		LeftAlt = (int)KeyCode.LeftAlt, RightAlt = (int)KeyCode.RightAlt,
		Escape = (int)KeyCode.Escape, Return = (int)KeyCode.Return, Space = (int)KeyCode.Space, Backspace = (int)KeyCode.Backspace, Tab = (int)KeyCode.Tab,
		Insert = (int)KeyCode.Insert, Delete = (int)KeyCode.Delete, Home = (int)KeyCode.Home, End = (int)KeyCode.End,
		PageUp = (int)KeyCode.PageUp, PageDown = (int)KeyCode.PageDown,
		Backquote = (int)KeyCode.BackQuote, Minus = (int)KeyCode.Minus, Equals = (int)KeyCode.Equals, LeftBracket = (int)KeyCode.LeftBracket,
		RightBracket = (int)KeyCode.RightBracket, Backslash = (int)KeyCode.Backslash, Semicolon = (int)KeyCode.Semicolon, Quote = (int)KeyCode.Quote,
		Comma = (int)KeyCode.Comma, Period = (int)KeyCode.Period, Slash = (int)KeyCode.Slash
	}

	public enum Mouse { LeftButton = 0, RightButton = 1, MiddleButton = 2 }

	public abstract class BindingSource
	{
		public abstract string Name { get; }
		public abstract InputDeviceClass DeviceClass { get; }
		internal abstract float GetValue(InputDevice device);
		// The binding as text for PlayerActionSet.Save: a letter for the kind, then what it binds.
		internal abstract string Save();

		internal static BindingSource Load(string text)
		{
			string value = text.Substring(2);
			switch (text[0])
			{
				case 'K': return new KeyBindingSource(value.Split('+').Select(k => Enum.Parse<Key>(k)).ToArray());
				case 'M': return new MouseBindingSource(Enum.Parse<Mouse>(value));
				default: return new DeviceBindingSource(Enum.Parse<InputControlType>(value));
			}
		}

		public override bool Equals(object other) { return other is BindingSource b && b.Save() == Save(); }
		public override int GetHashCode() { return Save().GetHashCode(); }
		public static bool operator ==(BindingSource a, BindingSource b) { return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b); }
		public static bool operator !=(BindingSource a, BindingSource b) { return !(a == b); }
		public override string ToString() { return Name; }
	}

	public class KeyBindingSource : BindingSource
	{
		readonly Key[] m_keys;

		/// <summary>One key, or several held together (a combo).</summary>
		public KeyBindingSource(params Key[] keys) { m_keys = keys; }

		public override string Name { get { return string.Join(" + ", m_keys.Select(KeyName)); } }
		public override InputDeviceClass DeviceClass { get { return InputDeviceClass.Keyboard; } }
		internal override float GetValue(InputDevice device) { return m_keys.Length > 0 && m_keys.All(k => Input.GetKey((KeyCode)k)) ? 1f : 0f; }
		internal override string Save() { return "K:" + string.Join("+", m_keys); }

		static string KeyName(Key key)
		{
			string name = key.ToString();
			if (name.Length == 4 && name.StartsWith("Key")) return name.Substring(3);
			return Regex.Replace(name, "(?<=[a-z])(?=[A-Z])", " ");
		}
	}

	public class MouseBindingSource : BindingSource
	{
		readonly Mouse m_button;

		public MouseBindingSource(Mouse button) { m_button = button; }

		public override string Name { get { return m_button.ToString().Replace("Button", "") + " Mouse Button"; } }
		public override InputDeviceClass DeviceClass { get { return InputDeviceClass.Mouse; } }
		internal override float GetValue(InputDevice device) { return Input.GetMouseButton((int)m_button) ? 1f : 0f; }
		internal override string Save() { return "M:" + m_button; }
	}

	public class DeviceBindingSource : BindingSource
	{
		readonly InputControlType m_control;

		public DeviceBindingSource(InputControlType control) { m_control = control; }

		public override string Name { get { return m_control.ToString(); } }
		public override InputDeviceClass DeviceClass { get { return InputDeviceClass.Controller; } }
		internal override float GetValue(InputDevice device) { return device.GetValue(m_control); }
		internal override string Save() { return "D:" + m_control; }
	}

	public class BindingListenOptions
	{
		public bool IncludeControllers { get; set; } = true;
		public bool IncludeKeys { get; set; } = true;
		public bool IncludeMouseButtons { get; set; }
		/// <summary>
		/// Listening reads only IncludeKeys, IncludeMouseButtons and IncludeControllers, so this
		/// flag and the three after it change nothing in this stub; InControl's listeners use them,
		/// for instance to take the scroll wheel or a lone modifier key as a binding.
		/// </summary>
		public bool IncludeMouseScrollWheel { get; set; }
		public bool IncludeModifiersAsFirstClassKeys { get; set; }
		public bool IncludeNonStandardControls { get; set; } = true;
		public bool IncludeUnknownControllers { get; set; }
		/// <summary>0 allows any number.</summary>
		public uint MaxAllowedBindingsPerType { get; set; }
		public bool UnsetDuplicateBindingsOnSet { get; set; }
		public Func<PlayerAction, BindingSource, bool> OnBindingFound { get; set; }
		public Action<PlayerAction, BindingSource> OnBindingAdded { get; set; }
	}
}
