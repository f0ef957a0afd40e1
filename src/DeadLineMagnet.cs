using UnityEngine;

/// <summary>
/// A trigger line across the bottom of the view: a shape whose cube reaches it is pulled down and
/// out, unless it is static or held.
/// </summary>
public class DeadLineMagnet : MonoBehaviour
{
    void Awake()
    {
        Camera cam = Camera.main;

        // Computed once from the camera at Awake, like the side edges of ShapeMagnet, so it matches
        // the bottom of the view only when this object sits at the camera's origin.
        EdgeCollider2D deadLine = gameObject.AddComponent<EdgeCollider2D>();
        deadLine.points = new Vector2[]
        {
            cam.ViewportToWorldPoint(new Vector3(0, 0, cam.nearClipPlane)),
            cam.ViewportToWorldPoint(new Vector3(1, 0, cam.nearClipPlane))
        };
        deadLine.isTrigger = true;
    }

    private void OnTriggerStay2D(Collider2D collider)
    {
        ShapeController shape = collider.GetComponentInParent<ShapeController>();
        if (shape == null || shape.IsStatic || shape.IsSelected)
        {
            return;
        }

        shape.IsBeingPulledByDeadLineMagnet = true;
    }
}
