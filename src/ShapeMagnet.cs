/*
 * Adds trigger edges along the left and right screen borders and pushes touching shapes sideways
 * toward the nearer edge. Each OnTriggerStay2D with a shape's collider first raises the ready
 * event, then, unless the shape is held, calls PullSideways and raises the started event. A shape
 * already being pulled, or one that has rested against something since it was last touched, is
 * ignored, so it is not pushed again until it is touched again. Both events are static and shared
 * by every magnet, and their add accessors drop a handler that is already subscribed.
 */
using System;
using UnityEngine;

/// <summary>
/// This class handles cube magnet logic.
/// </summary>
public class ShapeMagnet : MonoBehaviour
{
    const float magnetPower = 15;
    EdgeCollider2D leftSide;
    EdgeCollider2D rightSide;

    static OnShapeEventHandler onShapeStartedBeingPulled;
    static public event OnShapeEventHandler OnShapeStartedBeingPulled
    {
        add
        {
            if (onShapeStartedBeingPulled != null)
            {
                // Delegate equality compares target and method, so subscribing the same method on
                // the same object twice leaves one entry; the static handler added in Start is
                // therefore registered once however many magnets exist.
                Delegate[] invocationList = onShapeStartedBeingPulled.GetInvocationList();

                for (int i = 0; i < invocationList.Length; i++)
                {
                    if (invocationList[i].Equals(value))
                    {
                        return;
                    }
                }
            }
            onShapeStartedBeingPulled += value;
        }
        remove
        {
            onShapeStartedBeingPulled -= value;
        }
    }

    static OnShapeEventHandler onShapeIsReadyToBePulled;
    static public event OnShapeEventHandler OnShapeIsReadyToBePulled
    {
        add
        {
            if (onShapeIsReadyToBePulled != null)
            {
                Delegate[] invocationList = onShapeIsReadyToBePulled.GetInvocationList();

                for (int i = 0; i < invocationList.Length; i++)
                {
                    if (invocationList[i].Equals(value))
                    {
                        return;
                    }
                }
            }
            onShapeIsReadyToBePulled += value;
        }
        remove
        {
            onShapeIsReadyToBePulled -= value;
        }
    }


    public delegate void OnShapeEventHandler(ShapeController shape);

    static void OnShapeStartedBeingPulledHandler(ShapeController shape)
    {
    }

    void Awake()
    {
        CreateSideColliders();
    }

    private void Start()
    {
        OnShapeStartedBeingPulled += OnShapeStartedBeingPulledHandler;
    }

    private void OnTriggerStay2D(Collider2D collider)
    {
        ShapeController shape;
        if (IsObjectShapeAndReadyToBePulled(collider, out shape))
        {
            if (onShapeIsReadyToBePulled != null)
            {
                onShapeIsReadyToBePulled(shape);
            }
            if (!ShouldShapeBePulled(shape))
            {
                return;
            }
            shape.PullSideways(GetPullVelocity(collider));
            if (onShapeStartedBeingPulled != null)
            {
                onShapeStartedBeingPulled(shape);
            }
        }
    }

    Vector2 GetPullVelocity(Collider2D cube)
    {
        // The direction follows the side of the screen the touching cube is on: past the viewport
        // middle it goes right at 15, otherwise left.
        return (Camera.main.WorldToViewportPoint(cube.transform.position).x > 0.5f ? Vector2.right : Vector2.left) * magnetPower;
    }

    bool ShouldShapeBePulled(ShapeController shape)
    {
        if (shape.IsSelected) { return false; }
        return true;
    }

    bool IsObjectShapeAndReadyToBePulled(Collider2D collider, out ShapeController shape)
    {
        shape = collider.GetComponentInParent<ShapeController>();
        if (shape == null || shape.IsBeingPulled || shape.HasCollidedAfterLastSelect)
        {
            return false;
        }
        return true;
    }

    void CreateSideColliders()
    {
        Camera cam = Camera.main;

        leftSide = gameObject.AddComponent<EdgeCollider2D>();
        rightSide = gameObject.AddComponent<EdgeCollider2D>();

        // Each edge runs from 95% down to 5% of the screen height at the near clip plane, leaving
        // the top and bottom 5% without a magnet.
        leftSide.points = new Vector2[]
        {
            cam.ViewportToWorldPoint(new Vector3(0, 0.95f, cam.nearClipPlane)),
            cam.ViewportToWorldPoint(new Vector3(0, 0.05f, cam.nearClipPlane))
        };

        rightSide.points = new Vector2[]
        {
            cam.ViewportToWorldPoint(new Vector3(1, 0.95f, cam.nearClipPlane)),
            cam.ViewportToWorldPoint(new Vector3(1, 0.05f, cam.nearClipPlane))
        };

        leftSide.isTrigger = true;
        rightSide.isTrigger = true;
    }
}
