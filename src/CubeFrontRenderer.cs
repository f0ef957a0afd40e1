using UnityEngine;

/// <summary>
/// Draws the front of a cube. It changes nothing while the game runs, so Reset has nothing to put
/// back.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class CubeFrontRenderer : MonoBehaviour
{
    public void Reset()
    {
    }
}
