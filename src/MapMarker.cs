/*
 * Marks a map section using this object's position and a lower-right marker object. It computes
 * the section's centre and outlines the section as editor gizmos.
 */
using UnityEngine;

public class MapMarker : MonoBehaviour 
{
    public GameObject m_lowerRightMarker;
    public GameObject m_parentMarker;

    public Vector3 MapSectionCenter()
    {
        // Midpoint of the two corners; for example, (0,0,10) and (20,0,0) give (10,0,5).
        // m_lowerRightMarker must be set.
        Vector3 center = (transform.position + m_lowerRightMarker.transform.position) / 2.0f;
        return center;
    }

    public void DrawMyGizmoArrows()
    {
        if (m_lowerRightMarker != null)
        {
            // The other two corners mix coordinates: point3 keeps this x and y with the marker's
            // z, and point4 takes the marker's x with this y and z. Together they outline the
            // section on the x-z plane.
            Vector3 point3 = Vector2.zero;
            point3.x = transform.position.x;
            point3.y = transform.position.y;
            point3.z = m_lowerRightMarker.transform.position.z;

            Vector3 point4 = Vector2.zero;
            point4.x = m_lowerRightMarker.transform.position.x;
            point4.y = transform.position.y;
            point4.z = transform.position.z;

            MyGizmoHelper.DrawLineArrow(transform.position, point4);
            MyGizmoHelper.DrawLineArrow(transform.position, point3);

            MyGizmoHelper.DrawLineArrow(point4, m_lowerRightMarker.transform.position);
            MyGizmoHelper.DrawLineArrow(point3, m_lowerRightMarker.transform.position);
        }
    }

    void OnDrawGizmosSelected()
    {
        DrawMyGizmoArrows();

        // Also outlines the parent's section; the parent object must carry a MapMarker.
        if (m_parentMarker != null)
        {
            MapMarker temp = m_parentMarker.GetComponent<MapMarker>();
            temp.DrawMyGizmoArrows();
        }
    }
}
