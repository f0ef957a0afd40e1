/*
 * Every 0.1 seconds from Start, checks whether any child renderer of the shape is visible. Once
 * the shape has been seen and then none of its renderers are visible, it records whether it left
 * while being pulled by the deadline magnet, raises the shared OnShapeDestroyed event and hands
 * the object to GameObjectPool.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// This class destroys the shape after it has been visible and then left the screen. Attached to a shape.
/// </summary>
[RequireComponent(typeof(ShapeController))]
[RequireComponent(typeof(Transform))]
public class ShapeDestroyer : MonoBehaviour
{
    private ShapeController shapeController;
    private Renderer[] children;
    private Renderer[] Children
    {
        // Cached on first use, so renderers added later are not checked.
        get { return children ?? (children = GetComponentsInChildren<Renderer>()); }
    }

    static ShapeDestroyedEvent shapeDestroyed;
    static public ShapeDestroyedEvent OnShapeDestroyed
    {
        get { return shapeDestroyed ?? (shapeDestroyed = new ShapeDestroyedEvent()); }
    }
    public bool Failed { get; set; }

    private bool wasVisable;

    private void Start()
    {
        shapeController = GetComponent<ShapeController>();
        InvokeRepeating("DestroyIfOffScreen", 0, 0.1f);
        Failed = false;
    }

    private void DestroyIfOffScreen()
    {
        if (!wasVisable)
        {
            wasVisable = IsShapeVisable();
            return;
        }
        if (wasVisable && IsShapeVisable())
        {
            return;
        }

        Failed = shapeController.IsBeingPulledByDeadLineMagnet;

        // The backing field is checked, so the event is raised only if something has read
        // OnShapeDestroyed before.
        if (shapeDestroyed != null)
        {
            shapeDestroyed.Invoke(gameObject);
        }

        GameObjectPool.Instance.DestroySmart(gameObject);
    }

    bool IsShapeVisable()
    {
        foreach (Renderer ren in Children)
        {
            if (ren.isVisible)
            {
                return true;
            }
        }
        return false;
    }

    public class ShapeDestroyedEvent : UnityEvent<GameObject>
    {
    }
}
