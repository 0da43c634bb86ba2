// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, Canvas, CanvasGroup): plain state with working events, no drawing, written from what the game's scripts call.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
    }

    public class Button : Selectable
    {
    }

    // Setting value (or the bounds) clamps it and, when it changes, calls onValueChanged with it.
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        public SliderEvent onValueChanged = new SliderEvent();
        /// <summary>
        /// A plain field here: switching it on leaves a fractional value as it is until the next
        /// set, while Unity's property rounds the value at once.
        /// </summary>
        public bool wholeNumbers;
        float min;
        float max = 1f;
        float current;

        public float minValue
        {
            get { return min; }
            set
            {
                min = value;
                Set(current);
            }
        }

        public float maxValue
        {
            get { return max; }
            set
            {
                max = value;
                Set(current);
            }
        }

        public float value
        {
            get { return current; }
            set { Set(value); }
        }

        void Set(float v)
        {
            v = Mathf.Clamp(v, min, max);
            if (wholeNumbers)
            {
                v = Mathf.Round(v);
            }
            if (v == current)
            {
                return;
            }
            current = v;
            onValueChanged.Invoke(v);
        }
    }

    // Setting text calls onValueChanged when it changes.
    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        string current = "";

        public string text
        {
            get { return current; }
            set
            {
                value = value ?? "";
                if (value == current)
                {
                    return;
                }
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class CanvasScaler : MonoBehaviour
    {
        public float scaleFactor = 1f;
    }
}
