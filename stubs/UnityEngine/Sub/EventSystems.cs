// Stand-in for UnityEngine.EventSystems (Unity UI): EventSystem selection, event data, input modules and the handler interfaces.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface ISelectHandler : IEventSystemHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public interface ISubmitHandler : IEventSystemHandler
    {
        void OnSubmit(BaseEventData eventData);
    }

    public class BaseEventData
    {
        readonly EventSystem eventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            this.eventSystem = eventSystem;
        }

        public GameObject selectedObject
        {
            get { return eventSystem.currentSelectedGameObject; }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    /// <summary>
    /// Holds the selected object. SetSelectedGameObject sends OnDeselect to the old object's
    /// IDeselectHandler components and OnSelect to the new object's ISelectHandler components.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        static EventSystem active;
        GameObject selected;
        bool selecting;

        public static EventSystem current
        {
            get
            {
                // When no system has registered through OnEnable, this stub falls back to
                // FindObjectOfType; Unity's EventSystem.current instead gives the first enabled
                // system it has registered, or null.
                if (active == null)
                    active = FindObjectOfType<EventSystem>();
                return active;
            }
        }

        public bool sendNavigationEvents { get; set; } = true;

        public GameObject currentSelectedGameObject
        {
            get { return selected; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (selecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            if (selected == this.selected)
                return;
            var data = new BaseEventData(this);
            selecting = true;
            try
            {
                foreach (var handler in Handlers<IDeselectHandler>(this.selected))
                    handler.OnDeselect(data);
                this.selected = selected;
                foreach (var handler in Handlers<ISelectHandler>(selected))
                    handler.OnSelect(data);
            }
            finally
            {
                selecting = false;
            }
        }

        /// <summary>The components of target that take event T: enabled behaviours and other components.</summary>
        static List<T> Handlers<T>(GameObject target) where T : class, IEventSystemHandler
        {
            var result = new List<T>();
            if (target == null || !target.activeInHierarchy)
                return result;
            foreach (var component in target.GetComponents<Component>())
            {
                var behaviour = component as Behaviour;
                if (component is T handler && (behaviour == null || behaviour.isActiveAndEnabled))
                    result.Add(handler);
            }
            return result;
        }

        void OnEnable()
        {
            if (active == null)
                active = this;
        }

        void OnDisable()
        {
            if (active == this)
                active = null;
        }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
    }

    /// <summary>
    /// Empty here, so nothing reads input or sends pointer, navigation or submit events; Unity's
    /// StandaloneInputModule reads input each update and sends those events itself.
    /// </summary>
    public class StandaloneInputModule : BaseInputModule
    {
    }
}
