/*
 * Level asset holding one level's shape collections, a spawn delay for each collection and extra
 * objects to load. ShapeDelaysData pads the delay list with zeros up to the collection count and
 * wraps it in a ShapeDelays, which turns zero entries into defaultDelay. SetShapeDelaysByHeight
 * rebuilds the list from each collection's cube height plus a fixed extra delay.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class Level : ScriptableObject
{
    [SerializeField]
    private string uniqueName;

    [SerializeField]
    private List<GameObject> shapeCollections;

    [SerializeField]
    private List<int> shapeDelays;

    [SerializeField]
    private int additionalDelayOnAutoset;

    [SerializeField]
    private List<GameObject> additionalObjectsToLoad;

    private ShapeDelays shapeDelaysData;

    [SerializeField]
    private int defaultDelay = 3;

    public string UniqueName
    {
        get
        {
            return this.uniqueName;
        }
    }

    public List<GameObject> ShapeCollections
    {
        get
        {
            return this.shapeCollections;
        }
    }

    public List<GameObject> AdditionalObjectsToLoad
    {
        get
        {
            return this.additionalObjectsToLoad;
        }
    }

    public ShapeDelays ShapeDelaysData
    {
        get
        {
            // Pads with 0 (ShapeDelays.Undefined), so a collection without its own delay gets
            // defaultDelay. The padding changes the serialized list itself.
            while (this.shapeDelays.Count < this.shapeCollections.Count)
            {
                this.shapeDelays.Add(0);
            }

            // A new wrapper is built on every read, over the same list object rather than a copy.
            this.shapeDelaysData = new ShapeDelays(this.shapeDelays, this.defaultDelay);
            return this.shapeDelaysData;
        }
    }

    public void SetShapeDelaysByHeight()
    {
        this.shapeDelaysData = null;
        this.shapeDelays = new List<int>();

        foreach (GameObject shapeCollection in this.ShapeCollections)
        {
            // Example: cubes at local y 0.4, 1.6 and 3.2 round to 0, 2 and 3, giving height 3.
            // With additionalDelayOnAutoset 2 the delay is 5. A total of 0 later reads as
            // defaultDelay.
            int delay = GetShapeCollectionHeight(shapeCollection) + this.additionalDelayOnAutoset;
            this.shapeDelays.Add(delay);
        }
    }

    /// <summary>
    /// Height is the spread of rounded local y over cube placeholders. Returns 0 when the tag
    /// differs or no cube is found.
    /// </summary>
    private static int GetShapeCollectionHeight(GameObject shapeCollection)
    {
        if (shapeCollection.tag != Tags.ShapeCollection)
        {
            return 0;
        }

        int minHeight = int.MaxValue;
        int maxHeight = int.MinValue;

        foreach (Transform shape in shapeCollection.transform)
        {
            if (shape.GetComponent<ShapePlaceholder>() == null)
            {
                continue;
            }

            // Only grandchildren count: cubes directly under a ShapePlaceholder child. Their y is
            // local to that shape, so the shape's own offset is not added.
            foreach (Transform cube in shape.transform)
            {
                if (cube.GetComponent<CubePlaceholder>() == null)
                {
                    continue;
                }

                minHeight = Mathf.Min(minHeight, Mathf.RoundToInt(cube.transform.localPosition.y));
                maxHeight = Mathf.Max(maxHeight, Mathf.RoundToInt(cube.transform.localPosition.y));
            }
        }

        // With no cube, min stays at int.MaxValue above max at int.MinValue, and this turns that
        // case into 0.
        return maxHeight < minHeight ? 0 : maxHeight - minHeight;
    }
}
