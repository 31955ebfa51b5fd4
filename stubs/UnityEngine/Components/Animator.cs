// Stand-in for UnityEngine.Animator and its types (the engine is not here): keeps parameters and the played state per layer, no clips; state behaviours that the host adds get enter/update/exit, and the host may declare the controller's bool transitions, curves and events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
	public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }
	public enum HumanBodyBones
	{
		Hips, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine, Chest, Neck, Head,
		LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftHand, RightHand,
		LeftToes, RightToes, LeftEye, RightEye, Jaw, UpperChest = 54
	}

	public class Avatar : Object { }
	public class RuntimeAnimatorController : Object { }

	public class AnimatorControllerParameter
	{
		public string name { get; set; }
		public AnimatorControllerParameterType type { get; set; }
	}

	public struct AnimatorStateInfo
	{
		internal int m_fullPathHash;
		internal float m_normalizedTime;

		public int fullPathHash { get { return m_fullPathHash; } }
		// Every state counts as one second long, so this is the seconds spent in it (times the animator's speed).
		public float normalizedTime { get { return m_normalizedTime; } }
		// No clips: every state loops, as the host's curves and events take it.
		public bool loop { get { return true; } }
	}

	public abstract class StateMachineBehaviour : Object
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }

		internal StateMachineBehaviour Copy() { return (StateMachineBehaviour)MemberwiseClone(); }
	}

	public class Animator : Behaviour
	{
		[Serializable] internal class Parameter { public string name; public int hash; public AnimatorControllerParameterType type; public float value; }
		[Serializable] internal class Layer { public int state; public float time; public float weight; }
		// Not copied by Instantiate (a plain reference): a clone sees another owner and makes its own behaviours.
		sealed class Behaviours
		{
			internal Animator owner;
			internal readonly List<KeyValuePair<int, StateMachineBehaviour>> list = new List<KeyValuePair<int, StateMachineBehaviour>>();
		}

		// Names seen by StringToHash, so that parameters set by hash have a name (a fixed table: nothing to reset).
		static readonly Dictionary<int, string> s_names = new Dictionary<int, string>();

		// What the controller asset held that the host declares: a state played while a bool is set, a curve
		// driving a float through a state's time, an event calling a script function at a time of a state.
		sealed class Controller
		{
			internal readonly List<(int flag, int state, int layer)> boolStates = new List<(int, int, int)>();
			internal readonly List<(int state, int parameter, Func<float, float> curve)> curves = new List<(int, int, Func<float, float>)>();
			internal readonly List<(int state, float time, string function, string argument)> events = new List<(int, float, string, string)>();
		}

		internal List<Parameter> m_parameters = new List<Parameter>();
		internal List<Layer> m_layers = new List<Layer> { new Layer { weight = 1f } };
		Behaviours m_behaviours;
		Controller m_controller = new Controller();

		public bool applyRootMotion { get; set; }
		public Avatar avatar { get; set; }
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;
		public Vector3 deltaPosition { get { return Vector3.zero; } }
		public Quaternion rootRotation { get { return transform.rotation; } }
		public int layerCount { get { return m_layers.Count; } }

		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char ch in name) { h ^= ch; h *= 16777619; }
			s_names[(int)h] = name;
			return (int)h;
		}

		Parameter Find(int hash)
		{
			foreach (Parameter p in m_parameters) if (p.hash == hash) return p;
			return null;
		}

		void Set(int hash, AnimatorControllerParameterType type, float value)
		{
			Parameter p = Find(hash);
			if (p == null)
			{
				s_names.TryGetValue(hash, out string name);
				p = new Parameter { name = name, hash = hash, type = type };
				m_parameters.Add(p);
			}
			bool changed = p.value != value;
			p.value = value;
			if (changed && type == AnimatorControllerParameterType.Bool)
				foreach ((int flag, int state, int layer) t in m_controller.boolStates)
				{
					if (t.flag != hash) continue;
					if (value != 0f) Play(t.state, t.layer, 0f);
					else if (LayerAt(t.layer).state == t.state) Play(0, t.layer, 0f);
				}
		}

		float Get(int hash) { Parameter p = Find(hash); return p == null ? 0f : p.value; }

		/// <summary>The host's side: declares a parameter as the controller asset would.</summary>
		public void AddParameter(string name, AnimatorControllerParameterType type)
		{
			int hash = StringToHash(name);
			if (Find(hash) == null) m_parameters.Add(new Parameter { name = name, hash = hash, type = type });
		}

		public void SetBool(int id, bool value) { Set(id, AnimatorControllerParameterType.Bool, value ? 1f : 0f); }
		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public bool GetBool(int id) { return Get(id) != 0f; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public void SetFloat(int id, float value) { Set(id, AnimatorControllerParameterType.Float, value); }
		public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
		// No damping: the value is set at once.
		public void SetFloat(int id, float value, float dampTime, float deltaTime) { SetFloat(id, value); }
		public float GetFloat(int id) { return Get(id); }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public void SetInteger(string name, int value) { Set(StringToHash(name), AnimatorControllerParameterType.Int, value); }
		public int GetInteger(string name) { return (int)Get(StringToHash(name)); }
		public bool IsParameterControlledByCurve(string name)
		{
			int hash = StringToHash(name);
			return m_controller.curves.Exists(c => c.parameter == hash);
		}

		public AnimatorControllerParameter[] parameters
		{
			get
			{
				List<AnimatorControllerParameter> list = new List<AnimatorControllerParameter>();
				foreach (Parameter p in m_parameters)
					if (p.name != null) list.Add(new AnimatorControllerParameter { name = p.name, type = p.type });
				return list.ToArray();
			}
		}

		Layer LayerAt(int index)
		{
			while (m_layers.Count <= index) m_layers.Add(new Layer());
			return m_layers[index];
		}

		public void SetLayerWeight(int layerIndex, float weight) { LayerAt(layerIndex).weight = weight; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return layerIndex >= 0 && layerIndex < m_layers.Count ? Info(m_layers[layerIndex]) : new AnimatorStateInfo();
		}

		static AnimatorStateInfo Info(Layer l) { return new AnimatorStateInfo { m_fullPathHash = l.state, m_normalizedTime = l.time }; }

		public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }

		// Layer -1 is the first layer; a time of -Infinity keeps the time when the state is already playing, else starts it at 0.
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			int index = layer < 0 ? 0 : layer;
			Layer l = LayerAt(index);
			if (l.state == stateNameHash)
			{
				if (!float.IsNegativeInfinity(normalizedTime)) l.time = normalizedTime;
				return;
			}
			AnimatorStateInfo old = Info(l);
			l.state = stateNameHash;
			l.time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
			Call(old.m_fullPathHash, 2, old, index);
			Call(stateNameHash, 0, Info(l), index);
		}

		public Transform GetBoneTransform(HumanBodyBones humanBoneId)
		{
			string boneName = humanBoneId.ToString();
			foreach (Transform t in GetComponentsInChildren<Transform>(true))
				if (t != transform && t.gameObject.name == boneName) return t;
			GameObject bone = new GameObject(boneName);
			bone.transform.SetParent(transform, false);
			return bone.transform;
		}

		// Inverse kinematics is not simulated.
		public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
		public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
		public void SetLookAtPosition(Vector3 lookAtPosition) { }
		public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight) { }

		/// <summary>The host's side: a behaviour for the named state (the name as its hash is given to Play), as the controller asset would hold.</summary>
		public void AddStateBehaviour(string stateName, StateMachineBehaviour behaviour)
		{
			StateBehaviours().Add(new KeyValuePair<int, StateMachineBehaviour>(StringToHash(stateName), behaviour));
		}

		/// <summary>The host's side: a transition into the named state when the bool is set, and back to the layer's
		/// entry state (hash 0) when it is cleared, as the controller asset would hold.</summary>
		public void AddBoolState(string boolName, string stateName, int layer = 0)
		{
			m_controller.boolStates.Add((StringToHash(boolName), StringToHash(stateName), layer));
		}

		/// <summary>The host's side: while the named state plays, the float follows the curve of the state's time
		/// within its loop (0 to 1), as a clip's curve drives a parameter.</summary>
		public void AddStateCurve(string stateName, string floatName, Func<float, float> curve)
		{
			m_controller.curves.Add((StringToHash(stateName), StringToHash(floatName), curve));
		}

		/// <summary>The host's side: each time the named state's loop passes the time (0 to 1), the function is
		/// called with the argument on the scripts of the animator's object, as a clip's animation event.</summary>
		public void AddStateEvent(string stateName, float time, string function, string argument)
		{
			m_controller.events.Add((StringToHash(stateName), time, function, argument));
		}

		List<KeyValuePair<int, StateMachineBehaviour>> StateBehaviours()
		{
			if (m_behaviours == null || !ReferenceEquals(m_behaviours.owner, this))
			{
				// Each animator has its own behaviour instances, as in the engine.
				Behaviours own = new Behaviours { owner = this };
				if (m_behaviours != null)
					foreach (KeyValuePair<int, StateMachineBehaviour> p in m_behaviours.list)
						own.list.Add(new KeyValuePair<int, StateMachineBehaviour>(p.Key, p.Value.Copy()));
				m_behaviours = own;
			}
			return m_behaviours.list;
		}

		// kind: 0 enter, 1 update, 2 exit.
		void Call(int state, int kind, AnimatorStateInfo info, int layer)
		{
			List<KeyValuePair<int, StateMachineBehaviour>> list = StateBehaviours();
			if (list.Count == 0) return;
			foreach (KeyValuePair<int, StateMachineBehaviour> p in list.ToArray())
			{
				if (p.Key != state) continue;
				try
				{
					if (kind == 0) p.Value.OnStateEnter(this, info, layer);
					else if (kind == 1) p.Value.OnStateUpdate(this, info, layer);
					else p.Value.OnStateExit(this, info, layer);
				}
				catch (Exception e) { Debug.LogError(e); }
			}
		}

		// Once a frame after Update: state time goes on (curves and events follow it), the current states'
		// behaviours update, and the started scripts on this object get OnAnimatorMove (root motion is zero).
		internal override void EngineUpdate()
		{
			for (int i = 0; i < m_layers.Count; i++)
			{
				Layer l = m_layers[i];
				float before = l.time;
				l.time += Time.deltaTime * speed;
				foreach ((int state, int parameter, Func<float, float> curve) c in m_controller.curves)
					if (c.state == l.state) Set(c.parameter, AnimatorControllerParameterType.Float, c.curve(l.time - (float)Math.Floor(l.time)));
				foreach ((int state, float time, string function, string argument) e in m_controller.events)
					if (e.state == l.state && Math.Floor(l.time - e.time) > Math.Floor(before - e.time))
						foreach (Component c in gameObject.m_components.ToArray())
							if (c is MonoBehaviour mb && mb.m_enabled && !mb.m_destroyed) Engine.Send(mb, e.function, e.argument);
				Call(l.state, 1, Info(l), i);
			}
			foreach (Component c in gameObject.m_components.ToArray())
				if (c is MonoBehaviour mb && mb.m_enabled && mb.m_started && !mb.m_destroyed) Engine.Send(mb, "OnAnimatorMove");
		}
	}
}
