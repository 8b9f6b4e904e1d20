// Stand-in for UnityEngine.UI (uGUI): components hold their values, nothing is drawn or laid out;
// setting Slider.value calls its onValueChanged listeners.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public void SetAllDirty()
        {
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; }
    }

    public class Image : Graphic
    {
    }

    public class Slider : MonoBehaviour
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float _value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;

        // Clamped to the range; listeners are called only when the value changes.
        public float value
        {
            get
            {
                return _value;
            }
            set
            {
                float newValue = Mathf.Clamp(value, minValue, maxValue);
                if (newValue != _value)
                {
                    _value = newValue;
                    onValueChanged.Invoke(newValue);
                }
            }
        }
    }

    public class LayoutElement : MonoBehaviour
    {
        public float minWidth { get; set; }
        public float minHeight { get; set; }
    }

    public class HorizontalOrVerticalLayoutGroup : MonoBehaviour
    {
        public float spacing { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
