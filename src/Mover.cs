/*
 * Moves a Rigidbody2D each physics step, either at a set velocity or straight toward a target
 * position. A check repeated every 0.1 s looks for cube colliders in a strip at the bottom of the
 * view. While the strip has no cubes and the current shape collection is missing, disabled or has
 * no controllable cubes, speed ramps up toward areaEmptySpeedMultiplier; otherwise it ramps back
 * down. When a new shape enters the strip, its collection's speed modifier is applied after that
 * collection's delay.
 */
using System.Linq;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

[ExecuteInEditMode]
public class Mover : Singleton<Mover> {

    [SerializeField]
    private Vector2 velocity;

    [SerializeField]
    private bool isMoving;

    private bool goToTarget;

    [SerializeField]
    private Vector3 targetPosition = Vector3.zero;

    [SerializeField]
    private float velocityToTargetPosition = 1;

    /// <summary>
    /// Height of the bottom strip as a fraction of the viewport. A value of 0 makes the strip
    /// empty.
    /// </summary>
    [SerializeField]
    [Range(0f, 1f)]
    private float shapeAreaSize = 0f;

    public UnityEvent OnArrivedAtTargetPosition = new UnityEvent();

    private Rigidbody2D body;
    /// <summary>
    /// Blend factor between normal speed and areaEmptySpeedMultiplier.
    /// </summary>
    private float currentAreaEmptySpeedPercent;

    public ShapeCollectionController currentShapeCollectionController;
    private float shapeAreaHeight;
    private float shapeAreaWidth;

    private Vector2 shapeAreaPointA;
    private Vector2 shapeAreaPointB;

    private bool isShapeAreaEmpty;

    private Camera camera;
    private Transform transform;
    private Coroutine changeShapeCollectionSpeedModifier;

    [SerializeField]
    private float areaEmptySpeedMultiplier = 1f;

    [SerializeField]
    [Range(0f, 1f)]
    private float multiplierAcceleration = 0.1f;

    public float ShapeCollectionSpeedModifier = 1f;

    public Vector2 Velocity
    {
        get { return this.velocity; }
        set { this.velocity = value; }
    }

    public bool IsMoving
    {
        get { return this.isMoving; }
        set { this.isMoving = value; }
    }

    public Vector3 TargetPosition
    {
        get
        {
            return this.targetPosition;
        }
        set
        {
            this.targetPosition = value;
            // Setting a target switches movement to target mode until arrival.
            this.goToTarget = true;
        }
    }

    public int MovementDirection
    {
        get
        {
            if (this.goToTarget)
            {
                // Mathf.Sign returns 1 for 0, so zero distance or zero velocity reads as upward.
                return (int)Mathf.Sign(this.targetPosition.y - this.Transform.position.y);
            }
            else
            {
                return (int)Mathf.Sign(this.velocity.y);
            }
        }
    }

    private Transform Transform
    {
        get
        {
            return this.transform ?? (this.transform = GetComponent<Transform>());
        }
    }

    protected void Start()
    {
        this.body = GetComponent<Rigidbody2D>();
        this.camera = Camera.main;

        this.shapeAreaPointA = this.camera.ViewportToWorldPoint(new Vector3(0, shapeAreaSize, camera.nearClipPlane));
        // Corner B (bottom right) is fixed here. Corner A is recomputed on each check.
        this.shapeAreaPointB = this.camera.ViewportToWorldPoint(new Vector3(1, 0, camera.nearClipPlane));

        // Started by name, and it polls ten times a second rather than every physics step.
        InvokeRepeating("CheckIfShapeAreaIsEmpty", 0, 0.1f);
    }

    private void FixedUpdate()
    {
        if (!this.IsMoving)
        {
            return;
        }

        if (!goToTarget)
        {
            if (this.isShapeAreaEmpty
                && (this.currentShapeCollectionController == null
                    || !this.currentShapeCollectionController.enabled
                    || !this.currentShapeCollectionController.HasControllableCubes())
                    )
            {
                // Resets to normal speed while no shape is being controlled.
                this.ShapeCollectionSpeedModifier = 1;

                // Moving up or down by multiplierAcceleration per step can overshoot 1 or 0.
                // Mathf.Lerp clamps its factor, so the overshoot acts as 1 or 0.
                if (this.currentAreaEmptySpeedPercent < 1)
                {
                   this.currentAreaEmptySpeedPercent += multiplierAcceleration;
                }
            }
            else
            {
                if (this.currentAreaEmptySpeedPercent > 0)
                {
                    this.currentAreaEmptySpeedPercent -= multiplierAcceleration;
                }
            }

            // Example: velocity (0, -0.1), modifier 1, multiplier 3 and percent 0.5 give a Lerp
            // factor of 2 and a step of (0, -0.2).
            body.position += this.Velocity * this.ShapeCollectionSpeedModifier * Mathf.Lerp(1, this.areaEmptySpeedMultiplier, this.currentAreaEmptySpeedPercent);
        }
        else
        {
            // Moves at most velocityToTargetPosition world units per physics step.
            this.body.position = Vector2.MoveTowards(body.position, targetPosition, velocityToTargetPosition);

            if (targetPosition == this.Transform.position)
            {
                this.goToTarget = false;
                this.OnArrivedAtTargetPosition.Invoke();
            }
        }
    }

    private void CheckIfShapeAreaIsEmpty()
    {
        if (Singleton<GameOverController>.Instance.IsGameOver)
        {
            // After game over the strip counts as empty, so speed ramps up.
            this.isShapeAreaEmpty = true;
            return;
        }

        bool wasShapeAreaEmpty = this.isShapeAreaEmpty;

        this.shapeAreaPointA = this.camera.ViewportToWorldPoint(new Vector3(0, this.shapeAreaSize, this.camera.nearClipPlane));

        var hits = Physics2D.OverlapAreaAll(this.shapeAreaPointA, this.shapeAreaPointB);
        this.isShapeAreaEmpty = !hits.Any(x => x.GetComponent<CubeColliders>() != null);

        // Fires only on the change from empty to occupied, not on every check while the strip
        // stays occupied.
        if (wasShapeAreaEmpty && !this.isShapeAreaEmpty)
        {
            this.NewShapeInArea(hits);
        }
    }

    private void NewShapeInArea(Collider2D[] colliders)
    {
        // The strip is occupied at this point, so at least one such collider exists.
        Collider2D colliderToCheck = colliders.FirstOrDefault(x => x.GetComponent<CubeColliders>() != null);
        this.currentShapeCollectionController = colliderToCheck.gameObject.GetComponentInParent<ShapeCollectionController>();
            if (this.currentShapeCollectionController == null)
            {
                return;
            }

            // Restarting replaces any pending modifier change left from an earlier shape.
            if (this.changeShapeCollectionSpeedModifier != null)
            {
                StopCoroutine(this.changeShapeCollectionSpeedModifier);
            }

            this.changeShapeCollectionSpeedModifier = StartCoroutine(this.ChangeShapeCollectionSpeedModifier(this.currentShapeCollectionController.SpeedModifier, this.currentShapeCollectionController.SpeedModifierDelay));
    }

    private IEnumerator ChangeShapeCollectionSpeedModifier(float modifier, float delay)
    {
        yield return new WaitForSeconds(delay);

        // Reads the controller that is current when the wait ends, which may differ from the one
        // that started it. SpeedModifierApplied sets the modifier back to 1.
        this.ShapeCollectionSpeedModifier = this.currentShapeCollectionController.SpeedModifierApplied ? 1 : this.currentShapeCollectionController.SpeedModifier;
    }
}
