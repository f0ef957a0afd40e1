/*
 * Finds the front renderer, front highlighter and outline highlighter among its children at Start,
 * and Reset forwards to all three, so Reset relies on Start having run.
 */
using UnityEngine;

public class Cube : MonoBehaviour
{
    private CubeFrontRenderer frontRenderer;
    private CubeFrontHighlighter frontHighlighter;
    private CubeOutlineHighlighter outlineHighlighter;

    public void Reset()
    {
        frontRenderer.Reset();
        frontHighlighter.Reset();
        outlineHighlighter.Reset();
    }

    private void Start()
    {
        frontRenderer = GetComponentInChildren<CubeFrontRenderer>();
        frontHighlighter = GetComponentInChildren<CubeFrontHighlighter>();
        outlineHighlighter = GetComponentInChildren<CubeOutlineHighlighter>();
    }
}
