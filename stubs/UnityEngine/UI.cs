// Stand-in for Unity's UI (UnityEngine.UI), its events (UnityEngine.Events) and UIBehaviour
// (UnityEngine.EventSystems): components that hold what the scripts set, and events that call
// their listeners and keep the inspector's calls apart for Instantiate to copy. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>
    /// The listeners of an event. Those added while the host or a test builds a scene or prefab,
    /// outside the game's own messages, stand for the calls set in the inspector: Instantiate copies
    /// them; listeners added by scripts at run time are not copied.
    /// </summary>
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> Listeners = new List<Delegate>();
        internal readonly List<Delegate> InspectorCalls = new List<Delegate>();

        protected void Add(Delegate call)
        {
            Listeners.Add(call);
            if (EngineHost.BuildingOutsideMessages) InspectorCalls.Add(call);
        }

        /// <summary>Copies the inspector's calls, pointed at the clone's own objects where <paramref name="map"/> holds their targets.</summary>
        internal void CopyInspectorCalls(UnityEventBase target, Dictionary<Object, Object> map)
        {
            foreach (var call in InspectorCalls)
            {
                var copy = call.Target is Object o && map.TryGetValue(o, out var clone) ? Delegate.CreateDelegate(call.GetType(), clone, call.Method) : call;
                target.Listeners.Add(copy);
                target.InspectorCalls.Add(copy);
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void Invoke() { foreach (UnityAction l in Listeners.ToArray()) l(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> l in Listeners.ToArray()) l(arg0); }
    }

    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> l in Listeners.ToArray()) l(arg0, arg1); }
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
