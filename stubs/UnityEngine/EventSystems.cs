// Stand-in for UnityEngine.EventSystems (UIBehaviour, EventSystem, event data, handler interfaces, EventTrigger); the engine can't run here.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }

        protected virtual void Start() { }

        protected virtual void OnDisable() { }

        protected virtual void OnDidApplyAnimationProperties() { }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    // The scene's event system. Nothing is laid out here, so a UI ray hits only a graphic that
    // covers the whole screen (a full-screen mask), wherever the pointer is.
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        protected override void OnEnable()
        {
            current = this;
        }

        protected override void OnDisable()
        {
            if (current == this)
                current = null;
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (Component c in Runtime.components)
            {
                UI.Graphic graphic = c as UI.Graphic;
                RectTransform rect = graphic == null ? null : graphic.transform as RectTransform;
                if (rect != null && graphic.isActiveAndEnabled && rect.sizeDelta.x >= Screen.width && rect.sizeDelta.y >= Screen.height)
                    raycastResults.Add(new RaycastResult());
            }
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left,
            Right,
            Middle
        }

        public Vector2 position;
        public InputButton button;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public struct RaycastResult
    {
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface ISubmitHandler
    {
        void OnSubmit(BaseEventData eventData);
    }

    // Receives pointer events from the host; subclasses override the handlers.
    public class EventTrigger : MonoBehaviour
    {
        public virtual void OnPointerDown(PointerEventData eventData) { }

        public virtual void OnPointerUp(PointerEventData eventData) { }
    }
}
