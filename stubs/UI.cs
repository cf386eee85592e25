// Stand-in of UnityEngine.UI (Text, Image, Button, Slider), UnityEngine.Events (UnityEvent with
// runtime listeners and the persistent calls set in the inspector) and the pointer handlers of
// UnityEngine.EventSystems. Nothing is drawn: the host reads the texts and values.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandIn;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A call set in the inspector: a public method of a component on target, with an
    /// optional argument.</summary>
    internal sealed class PersistentCall
    {
        internal readonly GameObject target;
        internal readonly string method;
        internal readonly object arg;

        internal PersistentCall(GameObject target, string method, object arg)
        {
            this.target = target;
            this.method = method;
            this.arg = arg;
        }

        internal void Invoke(object[] dynamicArgs)
        {
            if (target == null) return;
            foreach (Component c in target.GetComponents<Component>())
            {
                MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1);
                if (m == null) continue;
                object[] args = m.GetParameters().Length == 0 ? new object[0]
                    : new[] { arg != null ? Convert.ChangeType(arg, m.GetParameters()[0].ParameterType) : dynamicArgs.FirstOrDefault() };
                m.Invoke(c, args);
                return;
            }
            throw new MissingMethodException(target.name, method);
        }
    }

    public abstract class UnityEventBase
    {
        internal List<PersistentCall> persistent = new List<PersistentCall>();

        internal UnityEventBase CopyPersistent(Func<GameObject, GameObject> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
            copy.persistent = persistent.Select(p => new PersistentCall(map(p.target), p.method, p.arg)).ToList();
            return copy;
        }

        protected void InvokePersistent(object[] args)
        {
            foreach (PersistentCall call in persistent.ToList())
            {
                Engine.Guard(() =>
                {
                    try { call.Invoke(args); }
                    catch (TargetInvocationException e) { throw e.InnerException; }
                });
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        /// <summary>Removes the listeners added in code; the calls set in the inspector stay.</summary>
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (UnityAction call in listeners.ToList()) Engine.Guard(() => call());
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> call in listeners.ToList()) Engine.Guard(() => call(arg0));
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        /// <summary>
        /// This stub drops the event system argument, while Unity's BaseEventData stores it.
        /// </summary>
        public BaseEventData(object eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(object eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public Color color { get => m_Color; set => m_Color = value; }
    }

    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";

        public string text { get => m_Text; set => m_Text = value; }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp(value, 0, 1); }
    }

    public class Selectable : Behaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        /// <summary>
        /// This stub returns the Image component on the same object. Unity's Selectable.image
        /// returns the target graphic as an Image, which may sit on another object or be null.
        /// </summary>
        public Image image => GetComponent<Image>();
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => m_OnClick;
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1;
        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        /// <summary>
        /// These setters only store the bound. Unity also re-clamps the current value when minValue
        /// or maxValue changes, which can raise onValueChanged.
        /// </summary>
        public float minValue { get => m_MinValue; set => m_MinValue = value; }
        public float maxValue { get => m_MaxValue; set => m_MaxValue = value; }
        public SliderEvent onValueChanged => m_OnValueChanged;

        public float value
        {
            get => m_Value;
            set
            {
                float clamped = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (clamped == m_Value) return;
                m_Value = clamped;
                m_OnValueChanged.Invoke(clamped);
            }
        }
    }
}
