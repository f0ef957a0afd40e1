using UnityEngine;

/// <summary>
/// Moves a shape onto the grid of one-unit cells, one axis at a time.
/// </summary>
public class GridSnapper : MonoBehaviour
{
    const float NearGridTolerance = 0.01f;

    public enum SnapCoordinates
    {
        X,
        Y
    }

    [SerializeField]
    private float minAutoSnapVelocity = 0.5f;

    [SerializeField]
    private float snappingsSpeed = 0.1f;

    public float MinAutoSnapVelocity
    {
        get { return this.minAutoSnapVelocity; }
    }

    public float SnappingsSpeed
    {
        get { return this.snappingsSpeed; }
    }

    public bool IsNearGrid(float coordinate)
    {
        return Mathf.Abs(coordinate - Mathf.Round(coordinate)) <= NearGridTolerance;
    }

    /// <summary>
    /// Moves the local coordinate on the axis toward the nearest whole number by at most speed, so
    /// a speed of 1 snaps at once.
    /// </summary>
    public void SnapToGrid(SnapCoordinates axis, float speed)
    {
        Vector3 position = transform.localPosition;
        if (axis == SnapCoordinates.X)
        {
            position.x = Mathf.MoveTowards(position.x, Mathf.Round(position.x), speed);
        }
        else
        {
            position.y = Mathf.MoveTowards(position.y, Mathf.Round(position.y), speed);
        }
        transform.localPosition = position;
    }

    public static Vector3 SnapVectorToGrid(Vector3 vector)
    {
        return new Vector3(Mathf.Round(vector.x), Mathf.Round(vector.y), vector.z);
    }
}
