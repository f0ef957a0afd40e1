/*
 * At Awake, spawns the extra objects listed by the static Level and then sets the main camera's
 * orthographic size from the horizontal extent of the level's shapes. Without a Level nothing is
 * spawned, and the shapes are found through the ShapeCollection tag instead.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Instantiate the current level gameobjects
/// </summary>
public class SceneController : Singleton<SceneController>
{
    static public Level Level { get; set; }

    public List<GameObject> AdditionalLoadedObjects { get { return additionalLoadedObjects; } }
    List<GameObject> additionalLoadedObjects = new List<GameObject>();

    protected void Awake()
    {
        InstantiateLevel();
    }

    void InstantiateLevel()
    {
        LoadLevelAdditionalObjects();
        UpdateCameraSizeToLevelWidth();
    }

    void UpdateCameraSizeToLevelWidth()
    {
        List<Transform> cubeColliders = new List<Transform>();
        if (Level != null)
        {
            foreach (var sc in Level.ShapeCollections)
            {
                // The true argument includes inactive children, and each collection's own
                // transform is counted as well.
                cubeColliders.AddRange(sc.GetComponentsInChildren<Transform>(true));
            }
        }
        else
        {
            var shapeCollections = GameObject.FindGameObjectsWithTag(Tags.ShapeCollection);
            foreach (var shapeCollection in shapeCollections)
            {
                foreach (Transform shape in shapeCollection.transform)
                {
                    cubeColliders.AddRange(shape.GetComponentsInChildren<Transform>(true));
                }
            }
        }

        float min = float.MaxValue, max = float.MinValue;
        foreach (Transform cubeCollider in cubeColliders)
        {
            min = Mathf.Min(min, cubeCollider.position.x);
            max = Mathf.Max(max, cubeCollider.position.x);
        }

        // The larger distance from world x = 0 on either side is rounded and doubled; shapes
        // spanning x from -3.2 to 4.6 give 5 * 2 = 10 and an orthographic size of 11.5.
        int halfSize = Mathf.RoundToInt(Mathf.Max(Mathf.Abs(min), max)) * 2;
        Camera.main.orthographicSize = halfSize + 1.5f;
    }

    void LoadLevelAdditionalObjects()
    {
        if (Level == null) { return; }

        foreach (var obj in Level.AdditionalObjectsToLoad)
        {
            // Null entries are skipped, so AdditionalLoadedObjects holds only objects that were
            // actually created.
            if (obj != null)
            {
                additionalLoadedObjects.Add(Instantiate(obj));
            }
        }
    }

    static public bool IsShapeAliveInScene()
    {
        return GameObject.FindGameObjectWithTag(Tags.ShapeCollection) != null;
    }
}
