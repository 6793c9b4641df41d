/*
 * Stand-in of the Unity engine, written for this project (not Unity's code): the UI components,
 * UnityEvent and the event system's selection, with a pointer that the host moves and clicks.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Rendering
{
    // GameButton names this namespace; nothing in it is used.
    static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> m_listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => m_listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in m_listeners.ToArray())
                call();
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> m_listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => m_listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in m_listeners.ToArray())
                call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
    }

    public interface ISelectHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public class EventSystem
    {
        /// <summary>
        /// Here an EventSystem always exists, even after Reset. In Unity, current is null until an
        /// EventSystem component is active.
        /// </summary>
        public static EventSystem current = new EventSystem();
        GameObject m_pointed;

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (ReferenceEquals(selected, currentSelectedGameObject))
                return;
            GameObject old = currentSelectedGameObject;
            currentSelectedGameObject = selected;
            if (old)
            {
                foreach (IDeselectHandler handler in old.GetComponents<IDeselectHandler>())
                    handler.OnDeselect(new BaseEventData());
            }
            if (selected)
            {
                foreach (ISelectHandler handler in selected.GetComponents<ISelectHandler>())
                    handler.OnSelect(new BaseEventData());
            }
        }

        // For the host: the pointer leaves what it was on and enters target.
        public void Point(GameObject target)
        {
            if (ReferenceEquals(target, m_pointed))
                return;
            if (m_pointed)
            {
                foreach (IPointerExitHandler handler in m_pointed.GetComponents<IPointerExitHandler>())
                    handler.OnPointerExit(new PointerEventData());
            }
            m_pointed = target;
            foreach (IPointerEnterHandler handler in target.GetComponents<IPointerEnterHandler>())
                handler.OnPointerEnter(new PointerEventData());
        }

        // For the host: points at target and clicks it; a Button calls onClick, a Toggle flips.
        public void Click(GameObject target)
        {
            Point(target);
            UI.Selectable selectable = target.GetComponent<UI.Selectable>();
            if (selectable && selectable.enabled)
            {
                selectable.Select();
                selectable.Press();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class Selectable : Behaviour
    {
        public void Select()
        {
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        /// <summary>
        /// Selectable here implements none of the handler interfaces, so SetSelectedGameObject
        /// reaches OnSelect only on a subclass that declares ISelectHandler. Unity's Selectable
        /// implements it and changes its visual state on selection.
        /// </summary>
        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        internal virtual void Press()
        {
        }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();

        internal override void Press()
        {
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        [SerializeField]
        bool m_isOn = true;

        // A change raises onValueChanged.
        public bool isOn
        {
            get { return m_isOn; }
            set
            {
                if (m_isOn == value)
                    return;
                m_isOn = value;
                onValueChanged.Invoke(value);
            }
        }

        internal override void Press()
        {
            isOn = !isOn;
        }
    }
}
