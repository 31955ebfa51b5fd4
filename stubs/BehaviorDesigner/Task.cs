// Stand-in for Behavior Designer's tasks (the plug-in is not here): the task base classes the project's tasks
// derive from, their attributes, and the Sequence and Selector composites (with conditional aborts) the host
// builds a tree from.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BehaviorDesigner.Runtime;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
	public enum TaskStatus { Inactive, Failure, Success, Running }

	/// <summary>Which running tasks a composite's conditionals may abort when their result changes.</summary>
	public enum AbortType { None, Self, LowerPriority, Both }

	public abstract class Task
	{
		internal Behavior m_owner;
		internal bool m_running;
		internal TaskStatus m_lastStatus = TaskStatus.Inactive;

		// Behavior Designer gives a task's public arrays that the tree sets nothing in as empty arrays.
		protected Task()
		{
			for (Type t = GetType(); t != typeof(Task); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
					if (f.FieldType.IsArray && f.GetValue(this) == null) f.SetValue(this, Array.CreateInstance(f.FieldType.GetElementType(), 0));
		}

		public GameObject gameObject { get { return m_owner != null ? m_owner.gameObject : null; } }
		public Transform transform { get { return m_owner != null ? m_owner.transform : null; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		public virtual void OnAwake() { }
		public virtual void OnStart() { }
		public virtual TaskStatus OnUpdate() { return TaskStatus.Success; }
		public virtual void OnEnd() { }
		public virtual void OnReset() { }
		public virtual void OnDrawGizmos() { }

		// One tick of this task: OnStart when it starts, then its update, OnEnd when it finishes.
		internal TaskStatus Run()
		{
			if (!m_running)
			{
				m_running = true;
				Begin();
				OnStart();
			}
			TaskStatus status = Execute();
			m_lastStatus = status;
			if (status != TaskStatus.Running)
			{
				m_running = false;
				OnEnd();
			}
			return status;
		}

		internal virtual void Begin() { }
		internal virtual TaskStatus Execute() { return OnUpdate(); }

		// Stops the task where it is (the tree is disabled): OnEnd for every task still running.
		internal virtual void Abort()
		{
			if (!m_running) return;
			m_running = false;
			OnEnd();
		}

		internal virtual IEnumerable<Task> Tree() { yield return this; }

		internal virtual Task Clone()
		{
			Task task = (Task)MemberwiseClone();
			task.m_running = false;
			return task;
		}
	}

	public abstract class Action : Task { }

	public abstract class Conditional : Task { }

	/// <summary>A task with children, run in order.</summary>
	public abstract class ParentTask : Task
	{
		public List<Task> Children = new List<Task>();
		/// <summary>Self: while a later child runs, this composite's conditionals are checked again each tick and
		/// a change restarts the composite there. LowerPriority: while a branch after this composite (under the
		/// same parent) runs, a change of this composite's conditionals aborts that branch for this one.</summary>
		public AbortType abortType = AbortType.None;
		int m_index;

		protected ParentTask(Task[] children) { Children.AddRange(children); }

		// The child status that ends the run, and the status when every child has run.
		internal abstract TaskStatus StopOn { get; }
		internal abstract TaskStatus WhenDone { get; }

		internal override void Begin() { m_index = 0; }

		internal override TaskStatus Execute()
		{
			if (m_index < Children.Count && Children[m_index].m_running)
			{
				int from = AbortFrom();
				if (from >= 0)
				{
					Children[m_index].Abort();
					m_index = from;
				}
			}
			for (; m_index < Children.Count; m_index++)
			{
				TaskStatus status = Children[m_index].Run();
				if (status == TaskStatus.Running) return status;
				if (status == StopOn) return status;
			}
			return WhenDone;
		}

		internal override void Abort()
		{
			if (m_running && m_index < Children.Count) Children[m_index].Abort();
			base.Abort();
		}

		// The first earlier child whose conditionals now give another result: a conditional child of this
		// composite (Self), or one of the conditionals a lower-priority-aborting composite child starts with.
		int AbortFrom()
		{
			for (int i = 0; i < m_index; i++)
			{
				Task child = Children[i];
				if (child is Conditional && (abortType == AbortType.Self || abortType == AbortType.Both) && Changed(child)) return i;
				ParentTask composite = child as ParentTask;
				if (composite != null && (composite.abortType == AbortType.LowerPriority || composite.abortType == AbortType.Both) && composite.ConditionsChanged()) return i;
			}
			return -1;
		}

		bool ConditionsChanged()
		{
			foreach (Task child in Children)
			{
				if (!(child is Conditional)) return false;
				if (Changed(child)) return true;
				if (child.m_lastStatus == StopOn) return false;
			}
			return false;
		}

		static bool Changed(Task conditional)
		{
			return conditional.m_lastStatus != TaskStatus.Inactive && conditional.OnUpdate() != conditional.m_lastStatus;
		}

		internal override IEnumerable<Task> Tree() { return new[] { this }.Concat(Children.SelectMany(c => c.Tree())); }

		internal override Task Clone()
		{
			ParentTask task = (ParentTask)base.Clone();
			task.Children = Children.Select(c => c.Clone()).ToList();
			return task;
		}
	}

	/// <summary>Runs its children in order until one fails.</summary>
	public class Sequence : ParentTask
	{
		public Sequence(params Task[] children) : base(children) { }
		internal override TaskStatus StopOn { get { return TaskStatus.Failure; } }
		internal override TaskStatus WhenDone { get { return TaskStatus.Success; } }
	}

	/// <summary>Runs its children in order until one succeeds.</summary>
	public class Selector : ParentTask
	{
		public Selector(params Task[] children) : base(children) { }
		internal override TaskStatus StopOn { get { return TaskStatus.Success; } }
		internal override TaskStatus WhenDone { get { return TaskStatus.Failure; } }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class TaskCategoryAttribute : Attribute { public TaskCategoryAttribute(string category) { } }

	[AttributeUsage(AttributeTargets.Class)]
	public class TaskDescriptionAttribute : Attribute { public TaskDescriptionAttribute(string description) { } }

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
}
