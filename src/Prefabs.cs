/*
 * Loads prefabs from the Resources folder under Prefabs/ on first access and caches each one in a
 * static field, so later reads return the same object without loading again. Every property
 * follows this pattern with its own path, and the cache lasts as long as the static class.
 */
using UnityEngine;

internal static class Prefabs
{
    private static GameObject cubePlaceholder;
    private static GameObject shapePlaceholder;
    private static GameObject staticCubePlaceholder;
    private static GameObject cube;
    private static GameObject shape;
    private static GameObject staticCube;
    private static GameObject button_LevelSelect;
    private static GameObject playerTrail;
    private static GameObject gridImage;
    private static GameObject coinManagerUI;
    private static GameObject groupPanel;
    private static GameObject starLocked;
    private static GameObject starUnLocked;

    public static GameObject CubePlaceholder
    {
        get
        {
            // The ?? check retries the load on every read while the asset is missing, because a
            // failed load leaves the field null.
            return cubePlaceholder ?? (cubePlaceholder = LoadPrefab("CubePlaceholder"));
        }
    }

    public static GameObject ShapePlaceholder
    {
        get
        {
            return shapePlaceholder ?? (shapePlaceholder = LoadPrefab("ShapePlaceholder"));
        }
    }

    public static GameObject StaticCubePlaceholder
    {
        get
        {
            return staticCubePlaceholder ?? (staticCubePlaceholder = LoadPrefab("StaticCubePlaceholder"));
        }
    }

    public static GameObject Cube
    {
        get
        {
            return cube ?? (cube = LoadPrefab("Cube"));
        }
    }

    public static GameObject Shape
    {
        get
        {
            return shape ?? (shape = LoadPrefab("Shape"));
        }
    }

    public static GameObject StaticCube
    {
        get
        {
            return staticCube ?? (staticCube = LoadPrefab("StaticCube"));
        }
    }

    public static GameObject Button_LevelSelect
    {
        get
        {
            // Paths with a GUI/ prefix resolve to Resources/Prefabs/GUI/.
            return button_LevelSelect ?? (button_LevelSelect = LoadPrefab("GUI/Button_LevelSelect"));
        }
    }

    public static GameObject PlayerTrail
    {
        get
        {
            // The asset name contains a space, and the path passes it as written.
            return playerTrail ?? (playerTrail = LoadPrefab("Player Trail"));
        }
    }

    public static GameObject GridImage
    {
        get
        {
            return gridImage ?? (gridImage = LoadPrefab("GUI/GridImage"));
        }
    }

    public static GameObject CoinManagerUI
    {
        get
        {
            // CoinManager instantiates this prefab under itself when it has no children.
            return coinManagerUI ?? (coinManagerUI = LoadPrefab("GUI/CoinManager_UI"));
        }
    }

    public static GameObject GroupPanel
    {
        get
        {
            return groupPanel ?? (groupPanel = LoadPrefab("GUI/GroupPanel"));
        }
    }

    public static GameObject StarLocked
    {
        get
        {
            return starLocked ?? (starLocked = LoadPrefab("GUI/StarLocked"));
        }
    }

    public static GameObject StarUnLocked
    {
        get
        {
            return starUnLocked ?? (starUnLocked = LoadPrefab("GUI/StarUnLocked"));
        }
    }

    private static GameObject LoadPrefab(string name)
    {
        // Returns null for a missing path, and also for an asset that is not a GameObject, because
        // the as-cast turns a wrong type into null.
        return Resources.Load("Prefabs/" + name) as GameObject;
    }
}
