// Stand-in for Behavior Designer's Behavior and BehaviorTree components (the plug-in is not here): while
// enabled, the tree's root task is ticked once a frame, and the tree starts again from the root when it ends.
using System.Linq;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
	public abstract class Behavior : MonoBehaviour
	{
		/// <summary>Start again from the root after the tree finishes (the host may turn it off).</summary>
		public bool restartWhenComplete = true;
		Task m_root;
		TaskStatus m_status = TaskStatus.Inactive;
		bool m_tasksAwoken;

		public TaskStatus ExecutionStatus { get { return m_status; } }

		/// <summary>The host's side: the tree's root task (a Sequence or Selector of the project's tasks, or one task).</summary>
		public void SetRoot(Task root)
		{
			if (m_root != null) m_root.Abort();
			Adopt(root);
		}

		void Adopt(Task root)
		{
			m_root = root;
			m_tasksAwoken = false;
			foreach (Task task in root.Tree()) task.m_owner = this;
		}

		/// <summary>Starts the tree, or resumes it where it was paused.</summary>
		public void EnableBehavior() { m_status = TaskStatus.Running; }

		/// <summary>Stops the tree: the running tasks end, and the next start is from the root.</summary>
		public void DisableBehavior()
		{
			if (m_root != null) m_root.Abort();
			m_status = TaskStatus.Inactive;
		}

		/// <summary>With pause, the tree stops where it is and EnableBehavior resumes it there.</summary>
		public void DisableBehavior(bool pause)
		{
			if (pause) m_status = TaskStatus.Inactive;
			else DisableBehavior();
		}

		// A copy made by Instantiate shares the original's tasks: it takes copies of its own.
		void Awake()
		{
			if (m_root == null || m_root.m_owner == this) return;
			Adopt(m_root.Clone());
			m_status = TaskStatus.Inactive;
		}

		void OnEnable() { EnableBehavior(); }
		void OnDisable() { DisableBehavior(); }

		void Update()
		{
			if (m_status != TaskStatus.Running || m_root == null) return;
			if (!m_tasksAwoken)
			{
				m_tasksAwoken = true;
				foreach (Task task in m_root.Tree().ToList()) task.OnAwake();
			}
			TaskStatus status = m_root.Run();
			if (status != TaskStatus.Running && !restartWhenComplete) m_status = status;
		}
	}

	public class BehaviorTree : Behavior { }
}
