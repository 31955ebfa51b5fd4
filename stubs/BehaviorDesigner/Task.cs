// Stand-in for Behavior Designer's tasks (the plug-in is not here): the task base classes the project's tasks
// derive from, their attributes, and the Sequence and Selector composites the host builds a tree from.
using System;
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
	public enum TaskStatus { Inactive, Failure, Success, Running }

	public abstract class Task
	{
		internal Behavior m_owner;
		internal bool m_running;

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
		int m_index;

		protected ParentTask(Task[] children) { Children.AddRange(children); }

		// The child status that ends the run, and the status when every child has run.
		internal abstract TaskStatus StopOn { get; }
		internal abstract TaskStatus WhenDone { get; }

		internal override void Begin() { m_index = 0; }

		internal override TaskStatus Execute()
		{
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
