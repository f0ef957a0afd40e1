using UnityEngine;

/// <summary>
/// Shape monobehaviour data container
/// </summary>
public class ShapeData : MonoBehaviour
{
    public int ShapeID;
    /// <summary>
    /// Stores the spawn position. Nothing in this class updates it later.
    /// </summary>
    public Vector3 SpawnedPosition;
}
