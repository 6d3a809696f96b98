// Stands in for Unity's UnityEngine.EventSystems: UIBehaviour, EventSystem, the event data, the
// handler interfaces and EventTrigger. Nothing raycasts: the host delivers pointer input by
// calling the handlers' On* methods.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> enabledSystems = new List<EventSystem>();

        /// <summary>The first enabled EventSystem, as in Unity; null when none is enabled.</summary>
        public static EventSystem current
        {
            get => enabledSystems.Count > 0 ? enabledSystems[0] : null;
            set
            {
                enabledSystems.Remove(value);
                if (value != null) enabledSystems.Insert(0, value);
            }
        }

        public int pixelDragThreshold { get; set; } = 10;

        void OnEnable() => enabledSystems.Add(this);
        void OnDisable() => enabledSystems.Remove(this);

        static EventSystem() { EngineLoop.Resetting += enabledSystems.Clear; }
    }

    public class BaseEventData
    {
        /// <summary>
        /// Ignores the event system passed in, unlike Unity, whose event data stores it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public enum EventTriggerType
    {
        /// <summary>
        /// Only these types exist here, numbered as in Unity, which has others such as PointerEnter
        /// and Drop.
        /// </summary>
        PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5,
        InitializePotentialDrag = 12, BeginDrag = 13, EndDrag = 14
    }

    /// <summary>Each On* method invokes, in list order, the callbacks of the entries of its type.</summary>
    public class EventTrigger : MonoBehaviour, IBeginDragHandler, IEndDragHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] List<Entry> m_Delegates;

        public List<Entry> triggers { get => m_Delegates ??= new List<Entry>(); set => m_Delegates = value; }

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in triggers.ToArray())
                if (entry != null && entry.eventID == id) entry.callback?.Invoke(eventData);
        }

        /// <summary>
        /// Unity's EventTrigger implements every handler interface for these; here only the
        /// begin-drag and end-drag ones are declared.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
        public virtual void OnDrag(PointerEventData eventData) => Execute(EventTriggerType.Drag, eventData);
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) => Execute(EventTriggerType.InitializePotentialDrag, eventData);
        public virtual void OnBeginDrag(PointerEventData eventData) => Execute(EventTriggerType.BeginDrag, eventData);
        public virtual void OnEndDrag(PointerEventData eventData) => Execute(EventTriggerType.EndDrag, eventData);
    }
}
