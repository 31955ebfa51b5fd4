// Stand-in for InControl's InputManager and InputDevice (the plug-in is not here): the action sets are updated
// once a frame from the player loop; pad controls are values the host sets on a device.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl
{
	public enum InputDeviceClass { Unknown, Keyboard, Mouse, Controller }

	public enum InputControlType
	{
		LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight,
		RightStickUp, RightStickDown, RightStickLeft, RightStickRight, RightStickButton,
		DPadUp, DPadDown, DPadLeft, DPadRight,
		Action1, Action2, Action3, Action4,
		LeftTrigger, RightTrigger, LeftBumper, RightBumper,
		Back, Start, Menu, Options, View, Plus, Minus, TouchPadButton
	}

	public class InputDevice
	{
		/// <summary>The device InputManager.ActiveDevice gives when none is attached.</summary>
		public static readonly InputDevice Null = new InputDevice("None");

		readonly Dictionary<InputControlType, float> m_controls = new Dictionary<InputControlType, float>();
		readonly Dictionary<InputControlType, float> m_lastControls = new Dictionary<InputControlType, float>();

		public InputDevice(string name) { Name = name; }

		public string Name { get; private set; }

		/// <summary>The host's side: a control's value (0 released, 1 fully pressed) from the next frame on.</summary>
		public void SetControl(InputControlType control, float value) { m_controls[control] = value; }

		internal float GetValue(InputControlType control) { return m_controls.TryGetValue(control, out float v) ? v : 0f; }
		internal bool WentDown(InputControlType control)
		{
			return GetValue(control) > 0.5f && !(m_lastControls.TryGetValue(control, out float v) && v > 0.5f);
		}
		internal void Commit()
		{
			m_lastControls.Clear();
			foreach (KeyValuePair<InputControlType, float> pair in m_controls) m_lastControls[pair.Key] = pair.Value;
		}
		internal void Clear() { m_controls.Clear(); m_lastControls.Clear(); }
	}

	public static class InputManager
	{
		static readonly List<PlayerActionSet> s_sets = new List<PlayerActionSet>();
		static readonly List<InputDevice> s_devices = new List<InputDevice>();
		static readonly ReadOnlyCollection<InputDevice> s_readOnlyDevices = s_devices.AsReadOnly();

		static InputManager() { Engine.PreUpdate += Update; }

		/// <summary>The device pad bindings read: the last one attached, or InputDevice.Null.</summary>
		public static InputDevice ActiveDevice { get { return s_devices.Count > 0 ? s_devices[s_devices.Count - 1] : InputDevice.Null; } }
		public static ReadOnlyCollection<InputDevice> Devices { get { return s_readOnlyDevices; } }
		public static bool SuspendInBackground { get; set; }

		/// <summary>The host's side: a pad is plugged in or taken out.</summary>
		public static void AttachDevice(InputDevice device) { if (!s_devices.Contains(device)) s_devices.Add(device); }
		public static void DetachDevice(InputDevice device) { s_devices.Remove(device); }

		internal static void AddActionSet(PlayerActionSet set) { s_sets.Add(set); }
		internal static void RemoveActionSet(PlayerActionSet set) { s_sets.Remove(set); }

		static void Update()
		{
			foreach (PlayerActionSet set in s_sets.ToArray()) set.Update();
			InputDevice.Null.Commit();
			foreach (InputDevice device in s_devices) device.Commit();
		}

		internal static void Reset()
		{
			s_sets.Clear();
			s_devices.Clear();
			InputDevice.Null.Clear();
			SuspendInBackground = false;
		}
	}
}
