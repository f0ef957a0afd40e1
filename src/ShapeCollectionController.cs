/*
 * Holds speed modifier settings for a collection of shapes and reports whether any shape in it can
 * still be moved by the player.
 */
using UnityEngine;

/// <summary>
/// Handles collection speed modifiers
/// </summary>
public class ShapeCollectionController : MonoBehaviour
{
    public float SpeedModifierDelay;

    [SerializeField]
    [Range(0.05f, 1f)]
    public float SpeedModifier = 1f;

    [HideInInspector]
    public bool SpeedModifierApplied;

    public bool HasControllableCubes()
    {
        if (gameObject.transform.childCount == 0)
        {
            return false;
        }

        // IsStatic is only set in each ShapeController's Start, so before that every shape counts
        // as movable.
        ShapeController[] shapeControllers = gameObject.GetComponentsInChildren<ShapeController>();
        foreach (ShapeController shapeController in shapeControllers)
        {
            if (!shapeController.IsStatic)
            {
                return true;
            }
        }
        return false;
    }
}
