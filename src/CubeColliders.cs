/*
 * At Start, adds two square BoxCollider2D components: a trigger sized by touchSize, and a solid
 * collider sized by collisionSize that gets a frictionless physics material when that asset loads.
 * OnEnable re-enables both once they exist.
 */
using UnityEngine;

public class CubeColliders : MonoBehaviour
{
    /// <summary>
    /// Both values are side lengths in local units, limited to 0.01–1 in the Inspector.
    /// </summary>
    [Range(0.01f, 1)] [SerializeField] private float touchSize;
    [Range(0.01f, 1)] [SerializeField] private float collisionSize;

    private BoxCollider2D touchCollider;
    private BoxCollider2D collisionCollider;

    public BoxCollider2D CollisionCollider
    {
        get
        {
            return collisionCollider;
        }
    }

    private void Start()
    {
        CreateTouchCollider();
        CreateCollisionCollider();
    }

    private void OnEnable()
    {
        // The null checks cover the first OnEnable, which runs before Start has created the
        // colliders.
        if (touchCollider != null)
        touchCollider.enabled = true;

        if (collisionCollider != null)
        collisionCollider.enabled = true;
    }

    private void CreateTouchCollider()
    {
        touchCollider = gameObject.AddComponent<BoxCollider2D>();
        touchCollider.isTrigger = true;
        touchCollider.size = new Vector2(touchSize, touchSize);
    }

    private void CreateCollisionCollider()
    {
        collisionCollider = gameObject.AddComponent<BoxCollider2D>();
        collisionCollider.size = new Vector2(collisionSize, collisionSize);

        string path = "Prefabs/Shapes/FrictionlessMaterial";

        PhysicsMaterial2D material = Resources.Load(path) as PhysicsMaterial2D;

        // If the material is missing, the collider keeps its default material.
        if (material == null)
        {
            return;
        }

        collisionCollider.sharedMaterial = material;
    }
}
