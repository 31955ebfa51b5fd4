using UnityEngine;

// Camera nodes towards end goal
public class CameraMovementNode : MonoBehaviour {
	public CameraMovementNode m_nextNode;
	public float m_movementSpeed = 3;
	public float m_turnSpeed = 5;
	public float m_cameraTurnSpeed = 5;
	/// <summary>
	/// Set once a node has drawn, so looping paths do not recurse forever. It is cleared on each
	/// OnDrawGizmos pass.
	/// </summary>
	private bool m_gizmosDrawn;

	void Awake () {
	}

	void OnDrawGizmosSelected() {
		// Only draw arrow from here if there are more nodes after
		bool shouldDrawArrow = DrawGizmoArrows();
		if (shouldDrawArrow && m_nextNode != null) {
			// Selecting one node draws the whole chain after it by recursing through m_nextNode.
			m_nextNode.OnDrawGizmosSelected();
		}
	}

	bool DrawGizmoArrows() {
		bool madeArrow = false;
		if (!m_gizmosDrawn) { // Debug
			Gizmos.color = Color.cyan;
			if (m_nextNode != null) {
				// Line for previous -> next line
				Gizmos.DrawLine(transform.position, m_nextNode.transform.position);
				Vector3 nextDir = m_nextNode.transform.position - transform.position;
				// A small sphere just before the next node marks the direction of travel.
				Gizmos.DrawWireSphere(m_nextNode.transform.position - nextDir.normalized*0.3f, 0.1f);
			}

			madeArrow = true;
			m_gizmosDrawn = true;

			// Draw direction facing of camera orientation as well as position
			Gizmos.color = Color.red;
			Gizmos.DrawSphere(transform.position, 0.2f);
			Gizmos.DrawLine(transform.position, transform.position + transform.forward*2);
		}
		return madeArrow;
	}


	void OnDrawGizmos() {
		// Resets the drawn flag every editor repaint so a selected chain is drawn again each
		// frame.
		m_gizmosDrawn = false;
	}
}
