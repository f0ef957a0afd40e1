/*
 * Lets a player drag a shape: a touch selects it and anchors a TargetJoint2D at the touched point,
 * and each FixedUpdate moves the joint target toward the finger or snaps an axis to the grid. Once
 * released, the shape snaps on axes that have slowed, turns kinematic at rest and records its
 * first resting collision, after which side magnets leave it alone. Shapes with a StaticCube child
 * disable themselves and only raise the shared static-click event. Selection, sideways pulls and
 * deadline-magnet pulls are tracked by properties whose setters switch the body between kinematic
 * and dynamic and raise the matching events.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// This script is responsible for grabbing the shape with a finger and changing it's position to the touch position.
/// Attached to a shape inside a shape collection. 
/// </summary>
[RequireComponent(typeof(TargetJoint2D))]
[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(GridSnapper))]
public class ShapeController : MonoBehaviour
{
    private TargetJoint2D target;

    private TargetJoint2D Target
    { get { return target ?? (target = GetComponent<TargetJoint2D>()); } }

    public bool IsSelected
    {
        get { return isShapeSelected; }
        protected set
        {
            // FinishedSelecting fires only on a change from selected to not selected; selecting
            // cancels any deadline-magnet pull and sets wasShapeSelected, which nothing here
            // clears again.
            bool wasSelected = isShapeSelected;
            if (wasSelected && !value && FinishedSelecting != null)
            {
                FinishedSelecting.Invoke();
            }

            if (value)
            {
                IsBeingPulledByDeadLineMagnet = false;
                Body.isKinematic = false;
                wasShapeSelected = true;
            }

            isShapeSelected = value;
        }
    }
    bool isShapeSelected;
    bool wasShapeSelected;
    public UnityEvent FinishedSelecting;

    public bool WasShapeSelected { get { return wasShapeSelected; } }

    public Rigidbody2D Body
    { get { return rigidbody ?? (rigidbody = GetComponent<Rigidbody2D>()); } }

    public bool IsStatic { get { return isStatic; } }

    static UnityEvent onStaticShapeClick;
    static public UnityEvent OnStaticShapeClick
    { get { return onStaticShapeClick ?? (onStaticShapeClick = new UnityEvent()); } }

    public CubeFrontHighlighter[] CubeHighlighters { get; private set; }

    public event OnSelectedHandler OnSelected;
    public event OnSelectedHandler OnDeselected;

    public bool HasCollidedAfterLastSelect { get; private set; }

    bool isBeingPulled;
    public bool IsBeingPulled
    {
        get { return isBeingPulled; }
        private set
        {

            // This setter raises its event on every assignment, so setting false when nothing was
            // being pulled still invokes OnFinishedPullingSideways, as OnTouchDown does.
            isBeingPulled = value;

            if (value)
            {
                Body.isKinematic = false;
            }

            if (value && OnStartedPullingSideways != null)
            {
                OnStartedPullingSideways();
            }
            else if (!value && OnFinishedPullingSideways != null)
            {
                OnFinishedPullingSideways();
            }
        }
    }

    public event OnPullingSidewaysHandler OnStartedPullingSideways;
    public event OnPullingSidewaysHandler OnFinishedPullingSideways;
    public event OnPullingDownwardsHandler OnStartedPullingDownwards;

    bool isBeingPulledByDeadLineMagnet;
    public bool IsBeingPulledByDeadLineMagnet
    {
        get { return isBeingPulledByDeadLineMagnet; }
        set
        {
            // Work happens only on a change: starting adds 2 units of downward velocity and makes
            // the body dynamic, and stopping adds the same 2 back upward and makes it kinematic,
            // so a resting body goes to (0, -2) and back to (0, 0).
            if (value != isBeingPulledByDeadLineMagnet)
            {
                Body.velocity += (Vector2.up * 2) * (value ? -1 : 1);
                Body.isKinematic = !value;

                if (value && OnStartedPullingDownwards != null)
                {
                    OnStartedPullingDownwards();
                }
            }

            isBeingPulledByDeadLineMagnet = value;
        }
    }

    public void PullSideways(Vector2 velocity)
    {
        rigidbody.velocity = velocity;
        rigidbody.isKinematic = false;
        IsBeingPulled = true;
    }

    public delegate void OnPullingDownwardsHandler();

    public delegate void OnPullingSidewaysHandler();

    public void Start()
    {
        transform = GetComponent<Transform>();
        rigidbody = GetComponent<Rigidbody2D>();
        snapper = GetComponent<GridSnapper>();
        wobblyCubes = GetComponentsInChildren<CubeOutlineHighlighter>();
        CubeHighlighters = GetComponentsInChildren<CubeFrontHighlighter>();
        touchInputHandler = TouchInputHandler.GetHandler();
        // A direct child tagged StaticCube disables the component, which stops FixedUpdate and
        // makes both touch handlers return early.
        isStatic = false;
        foreach (Transform child in transform)
        {
            if (child.gameObject.tag == Tags.StaticCube)
            {
                enabled = false;
                isStatic = true;
                break;
            }
        }
        // Shapes start kinematic and become dynamic only when grabbed or pulled; continuous
        // detection keeps fast drags from passing through other colliders.
        rigidbody.isKinematic = true;
        rigidbody.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
    }

    private Transform transform;
    private Rigidbody2D rigidbody;
    private GridSnapper snapper;
    public delegate void OnSelectedHandler();

    private CubeOutlineHighlighter[] wobblyCubes;
    private TouchInputHandler touchInputHandler;

    [SerializeField]
    private float MinDragPowerToIgnoreSnapping;

    private int fingerID;

    bool isStatic;

    void FixedUpdate()
    {
        if (IsSelected)
        {
            // Switched off first so it stays off when both axes snap this step; either follow
            // branch turns it back on.
            Target.enabled = false;

            Vector2 touchPos = GetInputWorldPosition();
            Vector2 localTouchPos = transform.InverseTransformPoint(touchPos);
            float distX = Math.Abs(Target.anchor.x - localTouchPos.x);
            float distY = Math.Abs(Target.anchor.y - localTouchPos.y);

            // An axis follows the finger when the body moves faster than the snapper's auto-snap
            // speed, the finger is further than MinDragPowerToIgnoreSnapping from the grab point,
            // or that coordinate is off the grid; otherwise the target stays on the grab point and
            // the axis snaps at speed 1. X runs first because the Y step reuses the target's x.
            if (Math.Abs(rigidbody.velocity.x) > snapper.MinAutoSnapVelocity || distX > MinDragPowerToIgnoreSnapping || !snapper.IsNearGrid(transform.localPosition.x))
            {
                Target.target = new Vector2(touchPos.x, Target.target.y);
                Target.enabled = true;
            }
            else
            {
                Target.target = new Vector2(transform.TransformPoint(Target.anchor).x, Target.target.y);
                snapper.SnapToGrid(GridSnapper.SnapCoordinates.X, 1f);
            }

            if (Math.Abs(rigidbody.velocity.y) > snapper.MinAutoSnapVelocity || distY > MinDragPowerToIgnoreSnapping || !snapper.IsNearGrid(transform.localPosition.y))
            {
                Target.target = new Vector2(Target.target.x, touchPos.y);
                Target.enabled = true;
            }
            else
            {
                Target.target = new Vector2(Target.target.x, transform.TransformPoint(Target.anchor).y);
                snapper.SnapToGrid(GridSnapper.SnapCoordinates.Y, 1f);
            }
        }
        else
        {
            // A released shape snaps each axis whose speed is 0.05 or less, leaving an axis that
            // is still sliding alone; only an exact zero velocity makes it kinematic again.
            if (Mathf.Abs(rigidbody.velocity.x) <= 0.05)
            {
                snapper.SnapToGrid(GridSnapper.SnapCoordinates.X, snapper.SnappingsSpeed);
            }
            if (Mathf.Abs(rigidbody.velocity.y) <= 0.05)
            {
                snapper.SnapToGrid(GridSnapper.SnapCoordinates.Y, snapper.SnappingsSpeed);
            }
            if (rigidbody.velocity == Vector2.zero)
            {
                if (!rigidbody.isKinematic) { rigidbody.isKinematic = true; }
            }
            else
            {
                foreach (Transform child in transform)
                {
                    // Any cube above the top of the viewport clears the vertical velocity, so a
                    // moving shape cannot keep rising off screen.
                    if (Camera.main.WorldToViewportPoint(child.position).y > 1)
                    {
                        Vector2 velocity = rigidbody.velocity;
                        velocity.y = 0;
                        rigidbody.velocity = velocity;
                        break;
                    }
                }
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        HandleCollisionHistoryAndPullState();
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        HandleCollisionHistoryAndPullState();
    }

    private void HandleCollisionHistoryAndPullState()
    {
        // Skips while held or moving, and once a resting collision is recorded skips unless a
        // sideways pull is still active, so a shape pulled to rest against something has its pull
        // cleared here. The recorded flag makes ShapeMagnet ignore the shape until a touch clears
        // it.
        if (IsSelected || Body.velocity.magnitude != 0 || (HasCollidedAfterLastSelect && !IsBeingPulled))
        {
            return;
        }

        HasCollidedAfterLastSelect = true;
        IsBeingPulled = false;
    }

    public void SetGrabPositionInCubes(Vector3 grabPosition)
    {
        for (int i = 0; i < wobblyCubes.Length; i++)
        {
            // The grab point is in the shape's local space and is offset by each highlighter's
            // parent's local position.
            wobblyCubes[i].GrabPosition = grabPosition - wobblyCubes[i].transform.parent.localPosition;
        }
        foreach (Transform child in transform)
        {
            // While held every child cube is on layer 8; OnTouchUp moves them back to layer 0.
            child.gameObject.layer = 8;
        }
    }

    public bool IsVisible()
    {
        foreach (Renderer rend in GetComponentsInChildren<Renderer>())
        {
            if (rend.isVisible)
                return true;
        }

        return false;
    }

    public void OnTouchDown(Vector2 touchWorldPosition, int fingerID)
    {
        // The static-click event fires before the enabled check, so a disabled static shape still
        // reports the tap but is never selected.
        if (isStatic)
        {
            OnStaticShapeClick.Invoke();
        }

        if (!enabled)
        {
            return;
        }
        this.fingerID = fingerID;
        rigidbody.isKinematic = false;

        IsSelected = true;

        Target.enabled = true;
        // The Target getter above has filled the field by now; anchoring at the local touch point
        // makes the joint pull that exact spot toward the finger.
        target.anchor = transform.InverseTransformPoint(touchWorldPosition);
        SetGrabPositionInCubes(target.anchor);
        HasCollidedAfterLastSelect = false;
        IsBeingPulled = false;
        if (OnSelected != null)
        {
            OnSelected();
        }
    }

    public void OnTouchUp(Vector2 touchWorldPosition)
    {
        if (!enabled)
        {
            return;
        }
        IsSelected = false;
        Target.enabled = false;
        foreach (Transform child in transform)
        {
            child.gameObject.layer = 0;
        }
        HasCollidedAfterLastSelect = false;

        if (OnDeselected != null)
        {
            OnDeselected();
        }
    }

    private Vector2 GetInputWorldPosition()
    {
        return touchInputHandler.GetTouchWorldPosition(fingerID);
    }

    static public Vector2 GetShapeCollectionSize(GameObject shapeCollection)
    {
        if (shapeCollection.tag != Tags.ShapeCollection)
        {
            return Vector2.zero;
        }

        int minY = int.MaxValue, maxY = int.MinValue;
        int minX = int.MaxValue, maxX = int.MinValue;

        foreach (Transform child in shapeCollection.transform)
        {
            // Only children that are shapes or shape placeholders count; other objects in the
            // collection are skipped.
            if (child.GetComponent<ShapePlaceholder>() == null && child.GetComponent<ShapeController>() == null)
            {
                continue;
            }

            CubeColliders[] cubes = child.GetComponentsInChildren<CubeColliders>();
            for (int i = 0; i < cubes.Length; i++)
            {
                minY = Mathf.Min(minY, Mathf.RoundToInt(cubes[i].transform.localPosition.y));
                maxY = Mathf.Max(maxY, Mathf.RoundToInt(cubes[i].transform.localPosition.y));

                minX = Mathf.Min(minX, Mathf.RoundToInt(cubes[i].transform.localPosition.x));
                maxX = Mathf.Max(maxX, Mathf.RoundToInt(cubes[i].transform.localPosition.x));
            }
        }

        // The size is the span between the extreme rounded cube positions, so a single cube gives
        // (0, 0) and cubes at x 0, 1 and 2 give a width of 2; positions are local to each cube's
        // parent.
        return new Vector2(maxX - minX, maxY - minY);
    }
}
