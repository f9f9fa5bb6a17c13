// Stand-in for Unity's UI (UnityEngine.UI), its events (UnityEngine.Events) and UIBehaviour
// (UnityEngine.EventSystems): components that hold what the scripts set, and events that call
// their listeners. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => _listeners.Add(call);
        public void Invoke() { foreach (var l in _listeners.ToArray()) l(); }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);
        public void Invoke(T0 arg0) { foreach (var l in _listeners.ToArray()) l(arg0); }
    }

    public class UnityEvent<T0, T1>
    {
        private readonly List<UnityAction<T0, T1>> _listeners = new List<UnityAction<T0, T1>>();
        public void AddListener(UnityAction<T0, T1> call) => _listeners.Add(call);
        public void Invoke(T0 arg0, T1 arg1) { foreach (var l in _listeners.ToArray()) l(arg0, arg1); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public bool IsDestroyed() => this == null;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text;
        public string text { get => m_Text; set => m_Text = value; }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        public float minValue;
        public float maxValue = 1f;
        [SerializeField] private float m_Value;

        public SliderEvent onValueChanged { get; } = new SliderEvent();

        public float value
        {
            get => m_Value;
            set
            {
                var clamped = Mathf.Clamp(value, minValue, maxValue);
                if (clamped == m_Value) return;
                m_Value = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100, 100);
    }
}
