// Stand-in for Unity's uGUI event system (UnityEngine.EventSystems.EventSystem): the current system
// and the selected object. It raycasts nothing: a test sends pointer events to objects through
// ExecuteEvents, and says through PointerIsOverGameObject whether the pointer is over the UI.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> m_EventSystems = new List<EventSystem>();

        static EventSystem()
        {
            Player.Resetting += () => m_EventSystems.Clear();
        }

        [SerializeField] private int m_DragThreshold = 10;

        [System.NonSerialized] private GameObject m_CurrentSelected;
        [System.NonSerialized] private bool m_SelectionGuard;

        /// <summary>The first enabled event system. Setting an enabled one moves it to the front;
        /// one that is not enabled is refused with an error.</summary>
        public static EventSystem current
        {
            get { return m_EventSystems.Count > 0 ? m_EventSystems[0] : null; }
            set
            {
                int index = m_EventSystems.IndexOf(value);
                if (index < 0)
                {
                    Debug.LogError("Failed setting EventSystem.current to unknown EventSystem " + value);
                    return;
                }
                m_EventSystems.RemoveAt(index);
                m_EventSystems.Insert(0, value);
            }
        }

        /// <summary>Stand-in only: what IsPointerOverGameObject answers. A test sets it; false by default.</summary>
        public bool PointerIsOverGameObject { get; set; }

        public int pixelDragThreshold
        {
            get { return m_DragThreshold; }
            set { m_DragThreshold = value; }
        }

        public GameObject currentSelectedGameObject => m_CurrentSelected;

        public bool alreadySelecting => m_SelectionGuard;

        /// <summary>Deselects the old object and selects the new one, sending each its handler call.</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            if (selected == m_CurrentSelected)
            {
                return;
            }

            m_SelectionGuard = true;
            ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
            m_CurrentSelected = selected;
            ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            m_SelectionGuard = false;
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        public bool IsPointerOverGameObject()
        {
            return PointerIsOverGameObject;
        }

        /// <summary>The stand-in has no raycasters: the list is left as it is.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            m_EventSystems.Remove(this);
            base.OnDisable();
        }
    }

    /// <summary>Stand-in for a raycaster: it names the camera of its events and finds nothing.</summary>
    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract Camera eventCamera { get; }
    }
}
