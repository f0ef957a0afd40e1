/*
 * Spins the object along an animation curve and cycles its material through a list of colors.
 * Color progress is measured in accumulated curve values rather than seconds, so colors change
 * faster while the spinner spins faster.
 */
using UnityEngine;

public class LoadingSpinner : MonoBehaviour
{
    [Header("Spin")]
    [SerializeField]
    private float maxSpinSpeed = 100;

    [SerializeField]
    private AnimationCurve spinCurve;

    [Header("Color")]
    [SerializeField]
    private float colorSpeed = 1;

    [SerializeField]
    private Color[] colors;

    private Renderer renderer;
    private int colorIndex;

    private Color currentColor;
    private Color nextColor;

    private float lastTimeColorChange;
    private float currentColorTime;

    void OnEnable()
    {
        this.renderer = GetComponent<Renderer>();
    }

    void Start()
    {
        // Primes the cycle. After LoadNextColor the current color is colors[0] and the next is
        // colors[1], or colors[0] again if there is only one color.
        this.nextColor = colors[this.colorIndex];
        this.LoadNextColor();
    }

    void Update()
    {
        this.Spin();
        this.ChangeColor();
    }

    private void ChangeColor()
    {
        if (lastTimeColorChange + colorSpeed <= currentColorTime)
        {
            this.LoadNextColor();
        }

        // The blend factor goes from 0 to 1 over colorSpeed units of accumulated curve value.
        // Example: a curve value of 0.25 per frame with colorSpeed 1 gives four frames per color.
        renderer.material.color = Color.Lerp(
            this.currentColor,
            this.nextColor,
            (currentColorTime - lastTimeColorChange) / colorSpeed);
    }

    private void LoadNextColor()
    {
        this.lastTimeColorChange = this.currentColorTime;
        this.currentColor = this.nextColor;

        this.IncrementColorIndex();

        this.nextColor = colors[colorIndex];
    }

    private void IncrementColorIndex()
    {
        colorIndex++;

        if (colorIndex >= colors.Length)
        {
            colorIndex = 0;
        }
    }

    private void Spin()
    {
        var currentCurveValue = spinCurve.Evaluate(Time.time);
        var spinSpeed = currentCurveValue * maxSpinSpeed;

        // Added once per frame, so this clock runs in curve units, not seconds.
        currentColorTime += currentCurveValue;

        Vector3 euler = transform.localRotation.eulerAngles;

        euler.z += spinSpeed;
        transform.localRotation = Quaternion.Euler(euler);
    }
}
