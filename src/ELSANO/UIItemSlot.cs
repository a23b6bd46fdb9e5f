/*
 * Base class for one slot shown by UIItemGrid. The grid sets the slot's nIndex and grid reference
 * in RefreshSlots, and the slot pulls its UIItemData from the grid's DataProvider by that index
 * when it resets or when UpdataData runs. The grid sets the selected and long-pressed marks
 * through IsSelected and IsLongPressed, whose setters call virtual hooks that subclasses override
 * for visuals. Clicks travel the other way, from OnClickItem, SelectItem or OnLongPressItem to the
 * parent grid.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ELSANO
{
    public class UIItemSlot : DirtyNode
    {
        public bool instantTween = true;

        [HideInInspector]
        public int nIndex = -1;
        public Image mSelectSprite;

        private UIItemData nItemData;

        private UIItemGrid mItemGrid;
        /// <summary>
        /// Setting true always calls OnSelected, even when the slot is already selected, so a
        /// repeat selection redraws; setting false calls UnSelected only when the value changes
        /// from true.
        /// </summary>
        public bool IsSelected
        {
            get { return m_isSelected; }
            set
            {
                if (m_isSelected != value)
                {
                    if (value)
                    {
                        OnSelected();
                    }
                    else
                    {
                        UnSelected();
                    }
                }
                else
                {
                    if (value)
                        OnSelected();
                }

                m_isSelected = value;
            }
        }

        /// <summary>
        /// Same rules as IsSelected, applied to the long-press hooks.
        /// </summary>
        public bool IsLongPressed
        {
            get { return m_isLongPressed; }
            set
            {
                if (m_isLongPressed != value)
                {
                    if (value)
                    {
                        OnLongPressed();
                    }
                    else
                    {
                        UnLongPressed();
                    }
                }
                else
                {
                    if (value)
                        OnLongPressed();
                }

                m_isLongPressed = value;
            }
        }

        /// <summary>
        /// Returns null when no item is bound or when the item is not a T.
        /// </summary>
        public T GetItemData<T>() where T : UIItemData
        {
            return nItemData as T;
        }

        private bool m_isSelected = false;
        private bool m_isLongPressed = false;

        protected virtual void Awake()
        {
            if (mSelectSprite != null)
            {
                mSelectSprite.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Clears both marks before storing the grid, which runs UnSelected on a slot that was
        /// selected.
        /// </summary>
        public void SetItemGrid(UIItemGrid itemGrid)
        {
            IsSelected = false;
            IsLongPressed = false;
            mItemGrid = itemGrid;
        }

        /// <summary>
        /// Binds the item at nIndex, or clears it and hides the slot when the index falls outside
        /// DataProvider; nIndex 3 with 3 items hides the slot.
        /// </summary>
        protected override void OnReset()
        {
            if (nIndex <= -1 || mItemGrid == null || mItemGrid.DataProvider == null || nIndex >= mItemGrid.DataProvider.Count)
            {
                nItemData = null;
                gameObject.SetActive(false);
                return;
            }

            if (mItemGrid.DataProvider != null)
            {
                nItemData = mItemGrid.DataProvider[nIndex];
            }
        }

        /// <summary>
        /// Like OnReset, but it never hides the slot and keeps the old item when the index is out
        /// of range.
        /// </summary>
        public void UpdataData()
        {
            if (nIndex > -1 && mItemGrid != null && mItemGrid.DataProvider != null && nIndex < mItemGrid.DataProvider.Count)
            {
                nItemData = mItemGrid.DataProvider[nIndex];
            }
        }

        public void SetItemData(UIItemData itemData)
        {
            nItemData = itemData;
        }

        protected virtual void UnSelected()
        {
            if (mSelectSprite != null)
            {
                mSelectSprite.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Shows the highlight only when this object and its parent are themselves active.
        /// </summary>
        protected virtual void OnSelected()
        {
            if (mSelectSprite != null && gameObject.activeSelf
                && gameObject.transform.parent.gameObject.activeSelf)
            {
                mSelectSprite.gameObject.SetActive(true);
            }
        }

        protected virtual void UnLongPressed()
        {
        }

        protected virtual void OnLongPressed()
        {
        }

        /// <summary>
        /// Subclasses return false to refuse; the grid then ends with nothing selected instead of
        /// keeping the old slot.
        /// </summary>
        public virtual bool CanSelect()
        {
            return true;
        }

        public virtual bool CanLongPress()
        {
            return true;
        }

        public virtual void OnClickItem()
        {
            // Only the direct parent is checked for a grid.
            UIItemGrid itemGrid = gameObject.transform.parent.GetComponent<UIItemGrid>();
            if (itemGrid != null)
            {
                itemGrid.SelectItemSlot(this, true);
            }
        }

        public virtual void SelectItem()
        {
            UIItemGrid itemGrid = gameObject.transform.parent.GetComponent<UIItemGrid>();
            if (itemGrid != null)
            {
                itemGrid.SelectItemSlot1(this);
            }

        }

        public virtual void OnLongPressItem()
        {
            UIItemGrid itemGrid = gameObject.transform.parent.GetComponent<UIItemGrid>();
            if (itemGrid != null)
            {
                itemGrid.LongPressItemSlot(this, true);
            }
        }
    }
}
