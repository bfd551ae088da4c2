// Stand-in for the Unity engine's UI: rect transforms, images, texts, buttons, sliders and scrollbars,
// UnityEvents that keep the Inspector's persistent listeners apart from runtime ones, and the pointer
// event interfaces. Nothing is laid out or drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class RectTransform : Component
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100, 100);

        public Vector3 position => transform.position;
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public static class RectTransformUtility
    {
        // The screen point less the rect's position.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // cam, rotation and scale are ignored and true is always returned; Unity projects the
            // screen point through the camera onto the rect's plane and can return false.
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        // What the Inspector wires: a target object, its method's name and a fixed argument (or none,
        // for the event's own argument).
        class PersistentCall
        {
            public Object target;
            public string method;
            public object argument;
        }

        List<PersistentCall> persistent = new List<PersistentCall>();

        public void AddPersistentListener(Object target, string methodName, object argument = null)
            => persistent.Add(new PersistentCall { target = target, method = methodName, argument = argument });


        protected void InvokePersistent(object eventArgument)
        {
            foreach (var p in persistent.ToList())
            {
                if (!p.target) continue;
                var type = p.target.GetType();
                var m = Engine.FindMethod(type, p.method, 0) ?? Engine.FindMethod(type, p.method, 1);
                if (m == null) Debug.LogError("Missing method " + p.method + " on " + p.target);
                else Engine.Invoke(p.target, m, m.GetParameters().Length == 0 ? new object[0] : new[] { p.argument ?? eventArgument });
            }
        }

        // Instantiate's copy: persistent listeners pointed through the copy's map, runtime ones dropped.
        internal UnityEventBase Copy(Func<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            copy.persistent = persistent.Select(p => new PersistentCall { target = map(p.target), method = p.method, argument = p.argument }).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        public void Invoke()
        {
            InvokePersistent(null);
            foreach (var l in listeners.ToList()) l();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (var l in listeners.ToList()) l(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Camera pressEventCamera;
    }

    /// <summary>
    /// Only press and release exist here; Unity's EventTriggerType also has kinds such as
    /// PointerEnter, PointerExit, PointerClick and Drag, and EventTrigger answers them.
    /// </summary>
    public enum EventTriggerType { PointerDown, PointerUp }

    // Calls what the Inspector wired for a pointer press or release.
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [System.Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        void Execute(EventTriggerType id, BaseEventData data)
        {
            foreach (var e in triggers.Where(t => t.eventID == id)) e.callback.Invoke(data);
        }

        public void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform => GetComponent<RectTransform>() ?? gameObject.AddComponent<RectTransform>();
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    // A tap invokes onClick only while the button is interactable, enabled and active.
    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && isActiveAndEnabled) onClick.Invoke();
        }
    }

    // A value from 0 to 1 that tells its listeners when it changes: the Slider's and the Scrollbar's.
    public class ValueSelectable : Selectable
    {
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        [SerializeField] float m_Value;

        public float value
        {
            get { return m_Value; }
            set
            {
                // The range is fixed at 0 to 1 for both the Slider and the Scrollbar; Unity's
                // Slider lets minValue and maxValue be set and rounds the value when wholeNumbers
                // is on.
                value = Mathf.Clamp01(value);
                if (m_Value == value) return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : ValueSelectable { }
    public class Scrollbar : ValueSelectable { }
}
