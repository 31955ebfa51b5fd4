// Stand-in for UnityEngine.AI (the engine is not here): a NavMeshAgent walks a straight line to its destination; every path is a straight line.
using System;

namespace UnityEngine.AI
{
	public enum ObstacleAvoidanceType
	{
		NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance
	}

	public sealed class NavMeshPath
	{
		public Vector3[] corners { get; internal set; } = new Vector3[0];
	}

	public static class NavMesh
	{
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			// This stub always returns true with a two-corner straight line from source to target,
			// whatever the mask; Unity's NavMesh.CalculatePath searches the baked nav mesh and can
			// return false or a path with more corners.
			path.corners = new Vector3[] { sourcePosition, targetPosition };
			return true;
		}
	}

	public class NavMeshAgent : Behaviour
	{
		internal bool m_hasPath;
		internal Vector3 m_destination;

		public float acceleration { get; set; } = 8f;
		public float angularSpeed { get; set; } = 120f;
		public int areaMask { get; set; } = -1;
		public bool autoBraking { get; set; } = true;
		public bool autoRepath { get; set; } = true;
		public bool autoTraverseOffMeshLink { get; set; } = true;
		public int avoidancePriority { get; set; } = 50;
		public float baseOffset { get; set; }
		public float height { get; set; } = 2f;
		public float radius { get; set; } = 0.5f;
		public float speed { get; set; } = 3.5f;
		public float stoppingDistance { get; set; }
		public bool isStopped { get; set; }
		public bool updatePosition { get; set; } = true;
		public bool updateRotation { get; set; } = true;
		public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
		// Kept only: the agent moves at speed.
		public Vector3 velocity { get; set; }

		public Vector3 destination { get { return m_hasPath ? m_destination : transform.position; } set { SetDestination(value); } }
		public bool hasPath { get { return m_hasPath; } }
		/// <summary>
		/// This stub never reports a pending path because destinations are set at once; in Unity
		/// this is true while an asynchronous path request is still being computed.
		/// </summary>
		public bool pathPending { get { return false; } }
		/// <summary>
		/// This stub always reports the agent as on the nav mesh; in Unity it is false when the
		/// agent is not placed on a baked mesh.
		/// </summary>
		public bool isOnNavMesh { get { return true; } }
		public bool isOnOffMeshLink { get { return false; } }
		public float remainingDistance { get { return m_hasPath ? Vector3.Distance(transform.position, m_destination) : 0f; } }
		public Vector3 nextPosition { get { return transform.position; } }
		public Vector3 steeringTarget { get { return destination; } }
		public Vector3 pathEndPosition { get { return destination; } }

		public Vector3 desiredVelocity
		{
			get
			{
				if (!m_hasPath || isStopped) return Vector3.zero;
				Vector3 to = m_destination - transform.position;
				float dist = to.magnitude;
				return dist <= 0f || dist < stoppingDistance ? Vector3.zero : to / dist * speed;
			}
		}

		public bool SetDestination(Vector3 target) { m_destination = target; m_hasPath = true; return true; }
		public void ResetPath() { m_hasPath = false; }
		public bool Warp(Vector3 newPosition) { transform.position = newPosition; m_hasPath = false; return true; }
		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path) { return NavMesh.CalculatePath(transform.position, targetPosition, areaMask, path); }

		public bool SetPath(NavMeshPath path)
		{
			if (path.corners.Length == 0) return false;
			return SetDestination(path.corners[path.corners.Length - 1]);
		}

		// Once a frame: a step of speed * deltaTime toward the destination until inside the stopping distance.
		internal override void EngineUpdate()
		{
			if (!m_hasPath || isStopped || !updatePosition) return;
			Vector3 pos = transform.position, to = m_destination - pos;
			float dist = to.magnitude, step = speed * Time.deltaTime;
			if (dist <= 0f || dist < stoppingDistance || step <= 0f) return;
			// This stub moves at full speed in a straight line, ignoring acceleration and
			// angularSpeed; the Unity agent speeds up, slows down and turns gradually.
			transform.position = step >= dist ? m_destination : pos + to * (step / dist);
			Vector3 flat = new Vector3(to.x, 0f, to.z);
			if (updateRotation && flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
		}
	}
}
