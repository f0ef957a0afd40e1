using UnityEngine;

/// <summary>
/// Instantiates Shape prefab instance in the placeholder position and destroys
/// itself in Awake. Moves all children cubes to the newly created ShapeCollection and sets
/// all cube positions accordingly.<br />
/// 
/// Usage: <br />
/// Drag and drop this script inside the desired ShapeCollection folder object to replace it with a real Shape.<br />
/// Note: transform.position of the object with this script defines the pivot position of the resulting shape.
/// </summary>
public class ShapePlaceholder : MonoBehaviour
{
    void Awake()
    {
        // A placeholder with no cubes just removes itself.
        if (transform.childCount == 0)
        {
            Destroy(gameObject);
            return;
        }

        GameObject shapePrefab = Prefabs.Shape;

        // The shape spawns at the placeholder's position and rotation, so moved cubes keep the
        // same local positions.
        GameObject newObj = Instantiate(shapePrefab, transform.position, transform.rotation);
        newObj.name = gameObject.name;
        if (transform.parent != null)
        {
            newObj.transform.parent = transform.parent;
        }
        // Always takes child 0, because each move removes it from this transform. A foreach would
        // skip children.
        while (transform.childCount > 0)
        {
            transform.GetChild(0).SetParent(newObj.transform, true);
        }

        Destroy(gameObject);
    }
}
