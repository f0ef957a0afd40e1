using UnityEngine;

/// <summary>
/// The outline of a cube; it keeps where its shape was grabbed, relative to the cube.
/// </summary>
public class CubeOutlineHighlighter : MonoBehaviour
{
    public Vector3 GrabPosition;

    public void Reset()
    {
        GrabPosition = Vector3.zero;
    }
}
