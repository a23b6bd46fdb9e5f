using System;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/ToggleEx", 31)]
    [RequireComponent(typeof(RectTransform))]
    public class ToggleEx : Selectable, IPointerClickHandler, ISubmitHandler, ICanvasElement
    {
        public enum ToggleExTransition
        {
            None,
            Fade
        }

        [Serializable]
        public class ToggleExEvent : UnityEvent<bool>
        {
        }

        public Graphic graphic;

        [SerializeField]
        private ToggleExGroup m_Group;

        [Tooltip("Is the ToggleEx currently on or off?")]
        [FormerlySerializedAs("m_IsActive")]
        [SerializeField]
        private bool m_IsOn;

        public ToggleExGroup group
        {
            get { return m_Group; }
            set
            {
                m_Group = value;
                // Assigning a group leaves the old one, joins the new one if active, and refreshes
                // the graphic.
                SetToggleExGroup(m_Group, true);
                PlayEffect(true);
            }
        }

        public ToggleExTransition toggleTransition = ToggleExTransition.Fade;

        public ToggleExEvent onValueChanged = new ToggleExEvent();

        protected ToggleEx()
        {}

        public virtual void Rebuild(CanvasUpdate executing)
        {}

        public virtual void LayoutComplete()
        {}

        public virtual void GraphicUpdateComplete()
        {}

        protected override void OnEnable()
        {
            base.OnEnable();
            // Passing false keeps the serialized group, so re-enabling rejoins it.
            SetToggleExGroup(m_Group, false);
            PlayEffect(true);
        }

        protected override void OnDisable()
        {
            // Unregisters without clearing m_Group.
            SetToggleExGroup(null, false);
            base.OnDisable();
        }

        protected override void OnDidApplyAnimationProperties()
        {
            if (graphic != null)
            {
                // An animation drives the state through the graphic's alpha, and any non-zero
                // alpha counts as on.
                bool oldValue = !Mathf.Approximately(graphic.canvasRenderer.GetColor().a, 0);
                if (m_IsOn != oldValue)
                {
                    m_IsOn = oldValue;
                    Set(!oldValue);
                }
            }
            base.OnDidApplyAnimationProperties();
        }

        private void SetToggleExGroup(ToggleExGroup newGroup, bool setMemberValue)
        {
            // Sometimes IsActive returns false in OnDisable so don't check for it.
            // Rather remove the ToggleEx too often than too little.
            var oldGroup = m_Group;
            if (m_Group != null)
            {
                m_Group.UnregisterToggleEx(this);
            }

            // At runtime the group variable should be set but not when calling this method from OnEnable or OnDisable.
            // That's why we use the setMemberValue parameter.
            if (setMemberValue)
            {
                m_Group = newGroup;
            }

            // Only register to the new group if this ToggleEx is active.
            if (m_Group != null && IsActive())
            {
                m_Group.RegisterToggleEx(this);
            }

            // If we are in a new group, and this ToggleEx is on, notify group.
            // Note: Don't refer to m_Group here as it's not guaranteed to have been set.
            if (newGroup != null && newGroup != oldGroup && isOn && IsActive())
            {
                m_Group.NotifyToggleExOn(this);
            }
        }

        public bool isOn
        {
            get { return m_IsOn; }

            set
            {
                Set(value);
            }
        }

        private void Set(bool value)
        {
            Set(value, true);
        }

        private void Set(bool value, bool sendCallback)
        {
            // Unchanged values return early, so no callback fires.
            if (m_IsOn == value)
                return;
            m_IsOn = value;
            // Notify the group that this ToggleEx is now ON.
            if (m_Group != null && IsActive())
            {
                // In a group that forbids switching off, turning off the only lit toggle is
                // reverted and the callback reports true.
                if (m_IsOn || (!m_Group.AnyToggleExsOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    // The other members are switched off, and their callbacks fire before this
                    // one's.
                    m_Group.NotifyToggleExOn(this);
                }
            }
            // Start the visual Transition.
            PlayEffect(toggleTransition == ToggleExTransition.None);


            if (sendCallback)
            {
                onValueChanged.Invoke(m_IsOn);
            }
        }


        private void PlayEffect(bool instant)
        {
            if (graphic == null)
                return;
            graphic.gameObject.SetActive(m_IsOn);
        }

        protected override void Start()
        {
            // Syncs the graphic with the serialized state.
            PlayEffect(true);
        }

        private void InternalToggleEx()
        {
            // Clicks and submits are ignored while the toggle is inactive or not interactable.
            if (!IsActive() || !IsInteractable())
                return;
            isOn = !isOn;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Right and middle clicks are ignored.
            if (eventData.button != PointerEventData.InputButton.Left)
                return;
            InternalToggleEx();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            InternalToggleEx();
        }

        Transform ICanvasElement.transform
        {
            get { return transform; }
        }
    }
}
