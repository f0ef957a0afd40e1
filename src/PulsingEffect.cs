/*
 * Pulses a UI Graphic between its starting color and a set color: every changeFrequency seconds a
 * fade lasting changeDuration starts, and each finished fade swaps the two colors so the next runs
 * back.
 */
using UnityEngine;
using UnityEngine.UI;


public class PulsingEffect : MonoBehaviour 
{
    [SerializeField]float changeDuration;
    [SerializeField]float changeFrequency;
    bool changing;
    /// <summary>
    /// Starts at the minimum so the first Update begins a fade at once.
    /// </summary>
    float lastChangedAt = float.MinValue;

    Color beforeChangeColor;
    [SerializeField]Color afterChangeColor;
    [SerializeField]Graphic graphic;


	void Start()
	{
        beforeChangeColor = graphic.color;
	}


	void Update () 
	{
        if (changing)
        {
            // Real time keeps the pulse running while Time.timeScale is 0; 0.25 s into a 0.5 s
            // fade gives pc 0.5.
            float pc = (Time.realtimeSinceStartup - lastChangedAt) / changeDuration;
            graphic.color = Color.Lerp(beforeChangeColor, afterChangeColor, pc);
            if (pc >= 1)
            {
                Color temp = afterChangeColor;
                afterChangeColor = beforeChangeColor;
                beforeChangeColor = temp;
                changing = false;
            }
        }

        if (Time.realtimeSinceStartup >= lastChangedAt + changeFrequency)
        {
            changing = true;
            lastChangedAt = Time.realtimeSinceStartup;
        }
	}
}
