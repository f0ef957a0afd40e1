// Stand-in for the Unity engine's UI: graphics that keep a colour, text and sprite, buttons that raise
// onClick when the host clicks them, and sliders.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Graphic()
        {
            color = Color.white;
        }

        public Color color { get; set; }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; }
    }

    public class Button : Behaviour
    {
        public Button()
        {
            interactable = true;
            onClick = new ButtonClickedEvent();
        }

        public bool interactable { get; set; }

        public ButtonClickedEvent onClick { get; set; }

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class Slider : Behaviour
    {
        float current;

        public Slider()
        {
            maxValue = 1;
        }

        public float minValue { get; set; }

        public float maxValue { get; set; }

        public float value
        {
            get { return current; }
            set { current = Mathf.Max(minValue, Mathf.Min(maxValue, value)); }
        }
    }
}
