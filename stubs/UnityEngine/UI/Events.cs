// Stand-in for UnityEngine.Events (the engine is not here): UnityEvent and UnityAction with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class UnityEvent
	{
		List<UnityAction> m_calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { m_calls.Add(call); }
		public void RemoveListener(UnityAction call) { m_calls.RemoveAll(c => c == call); }
		public void Invoke()
		{
			foreach (UnityAction c in m_calls.ToArray()) if (c != null) c();
		}
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { m_calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { m_calls.RemoveAll(c => c == call); }
		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> c in m_calls.ToArray()) if (c != null) c(arg0);
		}
	}
}
