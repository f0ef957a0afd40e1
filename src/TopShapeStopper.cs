/*
 * On Start, adds a one-way edge across the top of the main camera's view, lowered by buffer in
 * local units, made from an EdgeCollider2D and a PlatformEffector2D.
 */
using UnityEngine;

public class TopShapeStopper : MonoBehaviour
{
	[SerializeField]
	float buffer = 1f;
    // Use this for initialization
    void Start()
    {
        Vector2 topLeft = Camera.main.ViewportToWorldPoint(new Vector3(0, 1, Camera.main.nearClipPlane));
        // The corners are converted to this object's local space because edge collider points are
        // local.
        topLeft = transform.InverseTransformPoint(topLeft);
        Vector2 topRight = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, Camera.main.nearClipPlane));
        topRight = transform.InverseTransformPoint(topRight);

        topLeft.y -= buffer;
        topRight.y -= buffer;

        Vector2[] points = {topLeft, topRight};
        
        CreateEdgeCollider(points);
    }

    EdgeCollider2D CreateEdgeCollider(Vector2[] points)
    {
        EdgeCollider2D collider = gameObject.AddComponent<EdgeCollider2D>();
        collider.points = points;
        collider.usedByEffector = true;

        PlatformEffector2D effector = gameObject.AddComponent<PlatformEffector2D>();
        // The effector is turned half a circle so the one-way surface faces down, and it acts on
        // every collider because the mask is off.
        effector.rotationalOffset = 180f;
        effector.useColliderMask = false;

        return collider;
    }
}
