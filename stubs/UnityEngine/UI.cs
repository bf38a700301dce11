// Stand-in for the engine's UI (UnityEngine.UI and UnityEngine.Events): texts, fields, buttons,
// toggles and a scroll list, with only the members the game's scripts call. Nothing is drawn.
// Not the engine's code.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : MonoBehaviour
    {
        public string text;
        public Color color = Color.black;
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class ToggleGroup : MonoBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();
    }

    /// <summary>Setting isOn fires onValueChanged; turning one on turns the others of its group off.</summary>
    public class Toggle : MonoBehaviour
    {
        bool on;
        ToggleGroup toggleGroup;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public ToggleGroup group
        {
            get { return toggleGroup; }
            set { toggleGroup = value; value.toggles.Add(this); }
        }

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                if (value && toggleGroup != null)
                    foreach (Toggle t in toggleGroup.toggles)
                        if (t != this) t.isOn = false;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public RectOffset padding = new RectOffset();
    }

    /// <summary>
    /// A horizontal list: the normalized position moves the content along its width past the
    /// view's own width; while velocity is not zero the content moves each frame and slows down.
    /// </summary>
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public Vector2 velocity;
        const float decelerationRate = 0.135f;
        public UnityEvent<Vector2> onValueChanged = new UnityEvent<Vector2>();

        float Range { get { return content.sizeDelta.x - ((RectTransform)transform).sizeDelta.x; } }

        public float horizontalNormalizedPosition
        {
            get { return Range <= 0 ? 0 : -content.localPosition.x / Range; }
            set
            {
                content.localPosition = new Vector3(-value * Range, content.localPosition.y, 0);
                onValueChanged.Invoke(new Vector2(horizontalNormalizedPosition, 0));
            }
        }

        void LateUpdate()
        {
            if (velocity.x == 0) return;
            float x = content.localPosition.x + velocity.x * Time.deltaTime;
            velocity = velocity * (float)Math.Pow(decelerationRate, Time.deltaTime);
            if (Math.Abs(velocity.x) < 1 || x > 0 || x < -Range)
                velocity = Vector2.zero;
            content.localPosition = new Vector3(Math.Clamp(x, -Math.Max(Range, 0), 0), content.localPosition.y, 0);
            onValueChanged.Invoke(new Vector2(horizontalNormalizedPosition, 0));
        }
    }
}
