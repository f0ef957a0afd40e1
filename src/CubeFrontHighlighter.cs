using UnityEngine;

/// <summary>
/// Tints the front of a cube while the shape that holds the cube is selected.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class CubeFrontHighlighter : MonoBehaviour
{
    [SerializeField]
    private Color highlightColor = new Color(1f, 1f, 0.6f);

    private SpriteRenderer spriteRenderer;
    private Color originalColor;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        originalColor = spriteRenderer.color;
    }

    void Update()
    {
        ShapeController shape = GetComponentInParent<ShapeController>();
        spriteRenderer.color = shape != null && shape.IsSelected ? highlightColor : originalColor;
    }

    public void Reset()
    {
        spriteRenderer.color = originalColor;
    }
}
