/*
 * Keeps the list of registered ToggleEx members and makes sure that turning one on turns all the
 * others off. Members add and remove themselves as they are enabled and disabled, and ToggleEx
 * reads allowSwitchOff to decide whether the group may be left with nothing on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine.EventSystems;




namespace UnityEngine.UI
{
    [AddComponentMenu("UI/ToggleEx Group", 32)]
    [DisallowMultipleComponent]
    public class ToggleExGroup : UIBehaviour
    {
        [SerializeField]
        private bool m_AllowSwitchOff = false;

        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }
        private List<ToggleEx> m_ToggleExs = new List<ToggleEx>();

        protected ToggleExGroup()
        { }

        private void ValidateToggleExIsInGroup(ToggleEx toggleEx)
        {
            // A null toggle or one that is not registered throws an ArgumentException.
            if (toggleEx == null || !m_ToggleExs.Contains(toggleEx))
                throw new ArgumentException(String.Format("ToggleEx {0} is not part of ToggleExGroup {1}", new object[] { toggleEx, this }));
        }

        public void NotifyToggleExOn(ToggleEx toggleEx)
        {
            ValidateToggleExIsInGroup(toggleEx);

            // disable all current ToggleExs in the group
            for (var i = 0; i < m_ToggleExs.Count; ++i)
            {
                if (m_ToggleExs[i] == toggleEx)
                    continue;

                // Each change goes through the member's isOn setter, so every member that was on
                // raises its own onValueChanged.
                m_ToggleExs[i].isOn = false;
            }
        }

        public void UnregisterToggleEx(ToggleEx toggleEx)
        {
            if (m_ToggleExs.Contains(toggleEx))
                m_ToggleExs.Remove(toggleEx);
        }

        public void RegisterToggleEx(ToggleEx toggleEx)
        {
            // The Contains check makes registering the same toggle twice harmless.
            if (!m_ToggleExs.Contains(toggleEx))
                m_ToggleExs.Add(toggleEx);
        }

        public bool AnyToggleExsOn()
        {
            // An empty group returns false.
            return m_ToggleExs.Find(x => x.isOn) != null;
        }

        public IEnumerable<ToggleEx> ActiveToggleExs()
        {
            // The query is deferred, so it reflects the members' state when it is enumerated, not
            // when it is called.
            return m_ToggleExs.Where(x => x.isOn);
        }

        public void SetAllToggleExsOff()
        {
            bool oldAllowSwitchOff = m_AllowSwitchOff;
            // Switch-off is allowed for the duration of the loop, so ToggleEx does not force the
            // last member back on; the old setting is restored afterwards.
            m_AllowSwitchOff = true;
            for (var i = 0; i < m_ToggleExs.Count; i++)
            {
                m_ToggleExs[i].isOn = false;
            }
            m_AllowSwitchOff = oldAllowSwitchOff;
        }
    }
}
