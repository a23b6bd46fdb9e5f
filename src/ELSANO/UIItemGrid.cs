/*
 * Binds a list of UIItemData to child slot objects and tracks which slot is selected or
 * long-pressed. Setting DataProvider runs RefreshSlots. It reuses the direct children in order,
 * clones the template for any shortfall, hides the extras and hands each shown slot this grid. It
 * then restores or clears the single selection, or empties the multi-selection. Slots call back
 * into SelectItemSlot, SelectItemSlot1 and LongPressItemSlot when clicked, and those methods set
 * the slot marks and fire the delegate fields. RefreshSlots can also resize the parent
 * ScrollRect's content from the layout group, and the OnShow methods step that ScrollRect one item
 * or line at a time.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace ELSANO
{
    public class UIItemGrid : MonoBehaviour
    {

        /// <summary>
        /// Prefab cloned for each slot needed beyond the existing children; when it is null,
        /// RefreshSlots skips the child loop, so no slot is created, reindexed or auto-selected.
        /// </summary>
        [SerializeField]
        public GameObject m_template;
        /// <summary>
        /// Scroll view moved by the OnShow stepping methods, which do nothing when it is null;
        /// RefreshSlots does not use it and looks up a ScrollRect on itself or its parents instead.
        /// </summary>
        public UnityEngine.UI.ScrollRect m_scrollView;
        /// <summary>
        /// Number of items or grid lines that fit in view; the OnShow methods scroll only when the
        /// total is larger than this.
        /// </summary>
        public int maxViewCount;
        private int curMaxShowedIndex;
        /// <summary>
        /// Called with the new and previous selection after a single-mode change through
        /// SelectItemSlot or SelectItemSlot1; either argument may be null.
        /// </summary>
        [HideInInspector]
        public OnSelectChange _OnSelectChange;
        /// <summary>
        /// Called by SelectItemSlot with the resulting selection in single mode when notifyMsg is
        /// true, and with the toggled slot in multi mode whatever notifyMsg is.
        /// </summary>
        [HideInInspector]
        public OnSelect _OnSelect;
        /// <summary>
        /// The long-press callbacks are fired only by LongPressItemSlot, and only when its
        /// notifyMsg is true.
        /// </summary>
        [HideInInspector]
        public OnLongPress _OnLongPress;
        [HideInInspector]
        public OnLongPressChange _OnLongPressChange;
        [HideInInspector]
        public OnSelect _OnChoose;
        public delegate void OnSelectChange(UIItemSlot selected, UIItemSlot oldSelected);
        public delegate void OnLongPressChange(UIItemSlot longPressed, UIItemSlot oldLongPressed);
        public delegate void OnSelect(UIItemSlot selected);
        public delegate void OnLongPress(UIItemSlot longPressed);

        [HideInInspector]
        private List<UIItemData> dataList;

        /// <summary>
        /// Slots chosen while canSelectMultiple is true, kept in the order they were added;
        /// RefreshSlots and ChooseAll empty it.
        /// </summary>
        [HideInInspector]
        public System.Collections.Generic.LinkedList<UIItemSlot> mMultipleSelect = new System.Collections.Generic.LinkedList<UIItemSlot>();
        /// <summary>
        /// Switches SelectItemSlot and SelectItemSlot1 from the single mSelect to toggling
        /// membership in mMultipleSelect.
        /// </summary>
        [HideInInspector]
        public bool canSelectMultiple = false;

        /// <summary>
        /// Index of the single selection, or -1. The selection methods set it, and RefreshSlots
        /// uses it to restore the selection when AutoSelect is on. Setting it directly selects no
        /// slot.
        /// </summary>
        public int SelectIndex
        {
            get { return mSelectIndex; }
            set { mSelectIndex = value; }
        }

        [HideInInspector]
        private UIItemSlot mSelect;
        /// <summary>
        /// Setting this bypasses SelectItemSlot: no slot is marked or unmarked, the index is not
        /// updated and no callback fires.
        /// </summary>
        public UIItemSlot SelectItem
        {
            get { return mSelect; }
            set { mSelect = value; }
        }

        /// <summary>
        /// Long-press state mirrors the single selection but is tracked apart from it, so one slot
        /// can be selected and long-pressed at the same time.
        /// </summary>
        private int mLongPressIndex = -1;
        private UIItemSlot mLongPress;

        public int LongPressIndex
        {
            get { return mLongPressIndex; }
            set { mLongPressIndex = value; }
        }

        public UIItemSlot LongPressItem
        {
            get { return mLongPress; }
            set { mLongPress = value; }
        }

        /// <summary>
        /// Turns off the BoxCollider on each direct child slot's own object, inactive children
        /// included, except on the given slot; that slot's collider is left as it is, not turned
        /// back on.
        /// </summary>
        public void DisableExcept(UIItemSlot selected)
        {
            foreach (UIItemSlot btn in GetComponentsInChildren())
            {
                if (btn != selected)
                {
                    BoxCollider box = btn.GetComponent<BoxCollider>();
                    if (box)
                    {
                        box.enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike DisableExcept, this looks for the collider on the slot or its descendants and
        /// takes only the first one found, and it applies to every direct child slot.
        /// </summary>
        public void Enable(bool enable)
        {
            foreach (UIItemSlot btn in GetComponentsInChildren())
            {
                BoxCollider box = btn.GetComponentInChildren<BoxCollider>();
                if (box)
                {
                    box.enabled = enable;
                }
            }
        }

        /// <summary>
        /// Assigning a list, even the same one again, rebuilds the slots at once, and null counts
        /// as zero items. Editing the list in place refreshes nothing: reassign it to change the
        /// slot count, or call Dirty() to rebind the existing slots.
        /// </summary>
        public List<UIItemData> DataProvider
        {
            set
            {
                dataList = value;
                if (dataList != null)
                    RefreshSlots(dataList.Count);
                else
                    RefreshSlots(0);
            }
            get { return dataList; }
        }

        private bool mAutoSelect = false;

        /// <summary>
        /// Setting this also drops the current single selection, unmarking the slot and resetting
        /// the index without firing callbacks, so when it is enabled the next RefreshSlots starts
        /// at index 0. AutoSelectReq sets the flag alone and keeps the selection.
        /// </summary>
        public bool AutoSelect
        {
            set
            {
                mAutoSelect = value;
                mSelectIndex = -1;
                if (mSelect != null)
                    mSelect.IsSelected = false;
                mSelect = null;

            }
            get
            {
                return mAutoSelect;
            }
        }

        public void AutoSelectReq(bool isEnable)
        {
            mAutoSelect = isEnable;
        }

        protected void Awake()
        {
        }

        private int mSelectIndex = -1;
        /// <summary>
        /// When true, RefreshSlots renames each child from its index: index 0 becomes "1001" and
        /// index 12 becomes "1013".
        /// </summary>
        public bool bChangeChildName = true;
        public bool bNeedDragBoxCollider = true;

        /// <summary>
        /// Returns only the direct children that carry a UIItemSlot, in sibling order, inactive
        /// ones included. The generic Unity GetComponentsInChildren&lt;UIItemSlot&gt; used
        /// elsewhere in this class searches all descendants instead, and skips inactive objects
        /// unless passed true.
        /// </summary>
        public List<UIItemSlot> GetComponentsInChildren()
        {
            List<UIItemSlot> result = new List<UIItemSlot>();
            for (int i = 0; i < transform.childCount; i++)
            {
                UIItemSlot itemSlot = transform.GetChild(i).GetComponent<UIItemSlot>();
                if (itemSlot != null)
                {
                    result.Add(itemSlot);
                }
            }
            return result;
        }

        /// <summary>
        /// Leaves exactly targetCount direct children active and bound to this grid, then
        /// recomputes the selection and, if enabled, the content size. Children are reused by
        /// position, so slot objects keep their identity across refreshes; surplus children are
        /// deactivated, never destroyed.
        /// </summary>
        public void RefreshSlots(int targetCount)
        {
            UIItemSlot curselect = null;
            int selectIndex = -1;
            List<UIItemSlot> childList = GetComponentsInChildren();
            // The loop walks every existing child even when fewer are needed, so the surplus ones
            // get hidden; for example 8 children and a targetCount of 5 give 8 passes, with
            // indices 5 to 7 hidden.
            int iTotal = System.Math.Max(targetCount, childList.Count);

            if (m_template != null)
            {
                // Chooses the index to reselect: none when the list is empty, the first slot when
                // nothing was selected, and otherwise the old index clamped to the new range, so
                // an old index of 7 with 5 items gives 4. Without AutoSelect, selectIndex stays -1
                // and the selection is cleared below.
                if (mAutoSelect)
                {
                    if (targetCount == 0)
                        selectIndex = -1;
                    else if (mSelectIndex == -1)
                        selectIndex = 0;
                    else
                    {
                        selectIndex = Mathf.Clamp(mSelectIndex, -1, targetCount - 1);
                    }
                }

                for (int i = 0; i < iTotal; i++)
                {
                    UIItemSlot child = null;
                    if (i < childList.Count)
                        child = childList[i];
                    else
                    {
                        // New slots are cloned only once the existing children run out, so the
                        // shown slots are always the first targetCount children.
                        child = UnityHelper.AddChild(gameObject, m_template).GetComponent<UIItemSlot>();
                    }

                    if (bChangeChildName)
                        child.gameObject.name = (1000 + i + 1).ToString();

                    child.nIndex = i;
                    // Hidden slots keep their new nIndex but are not rebound. Only active ones get
                    // SetItemGrid, which clears their selected and long-pressed marks, and
                    // Dirty(true).
                    child.gameObject.SetActive(i < targetCount);

                    if (child.gameObject.activeSelf)
                    {
                        child.SetItemGrid(this);
                        child.Dirty(true);
                    }

                    // curselect comes from the reused children, so it can be the very object that
                    // mSelect already holds.
                    if (selectIndex == i)
                        curselect = child;
                }

            }

            // In multi mode the list is only emptied; the shown slots have already lost their
            // marks through SetItemGrid.
            if (canSelectMultiple)
            {
                mMultipleSelect.Clear();
            }
            else
            {
                // This runs even when curselect is null and always notifies, so listeners get a
                // change callback on every refresh. If curselect is the previous mSelect,
                // SelectItemSlot takes its same-slot branch and re-marks it, restoring the mark
                // that SetItemGrid just removed.
                SelectItemSlot(curselect, true);
            }
            // After a refresh, the next ChooseAll call selects rather than clears.
            mChooseAll = false;
            DragFinished();

            // The rest sizes the ScrollRect content. It needs a ScrollRect on this object or a
            // parent, and stops here when there is none.
            if (m_needSetRectTransForm == false)
                return;

            UnityEngine.UI.ScrollRect scrollRect = gameObject.GetComponentInParent<ScrollRect>();
            RectTransform contentTrans = null;

            if (scrollRect != null)
            {
                contentTrans = scrollRect.content;
            }
            else
            {
                return;
            }

            // Sizes are taken from the template, not from the live children.
            RectTransform templateTrans = m_template.GetComponent<RectTransform>();

            if (contentTrans != null && templateTrans != null)
            {
                UnityEngine.UI.VerticalLayoutGroup verticalLayout = GetComponent<VerticalLayoutGroup>();
                UnityEngine.UI.HorizontalLayoutGroup horizontalLayout = GetComponent<HorizontalLayoutGroup>();
                UnityEngine.UI.GridLayoutGroup gridLayout = GetComponent<GridLayoutGroup>();
                // Only the first layout found is used, checked horizontal, then vertical, then
                // grid. The cross axis gets a sizeDelta of 0, so it follows its anchors.
                if (horizontalLayout != null)
                {
                    // diff is added once per item here. With padding 10 and 10, spacing 5,
                    // template width 100, diff 0 and 3 items, the width is 20 + 105 * 3 = 335.
                    contentTrans.sizeDelta = new Vector2(horizontalLayout.padding.left + horizontalLayout.padding.right + (horizontalLayout.spacing + templateTrans.rect.width + diff) * targetCount, 0f);
                }
                else if (verticalLayout != null)
                {
                    // diff is added once here, not per item. With padding 8 and 8, spacing 4,
                    // height 60, diff 0 and 4 items, the height is 16 + 64 * 4 = 272.
                    contentTrans.sizeDelta = new Vector2(0, verticalLayout.padding.top + verticalLayout.padding.bottom + diff + (verticalLayout.spacing + templateTrans.rect.height) * targetCount);
                }
                else if (gridLayout != null)
                {
                    // Rounds up to full lines, e.g. 7 cells with constraintCount 3 gives 3 lines.
                    // Only the shown cells count, not the deactivated ones.
                    iTotal = targetCount % gridLayout.constraintCount == 0 ? targetCount / gridLayout.constraintCount : targetCount / gridLayout.constraintCount + 1;
                    // FixedColumnCount makes the lines rows, so the height grows; FixedRowCount
                    // makes them columns, so the width grows. The Flexible constraint leaves the
                    // size unchanged.
                    if (gridLayout.constraint == GridLayoutGroup.Constraint.FixedColumnCount)
                    {
                        // For example 3 rows of cell height 100 with spacing 10 and no padding
                        // give 330.
                        contentTrans.sizeDelta = new Vector2(0, gridLayout.padding.top + gridLayout.padding.bottom + (gridLayout.spacing.y + gridLayout.cellSize.y) * iTotal);
                    }
                    else if (gridLayout.constraint == GridLayoutGroup.Constraint.FixedRowCount)
                    {
                        contentTrans.sizeDelta = new Vector2(gridLayout.padding.left + gridLayout.padding.right + (gridLayout.spacing.x + gridLayout.cellSize.x) * iTotal, 0f);
                    }
                }
            }

            
        }

        /// <summary>
        /// Adds each slot not already in mMultipleSelect and marks it. It checks neither
        /// canSelectMultiple nor CanSelect and fires no callbacks, and a slot repeated in the input
        /// is added once.
        /// </summary>
        public void SelectMultipleSlot(List<UIItemSlot> selects)
        {

            if(selects==null)
                return;

            for (int i = 0; i < selects.Count; i++)
            {
                if (!mMultipleSelect.Contains(selects[i]))
                {
                    mMultipleSelect.AddLast(selects[i]);
                    selects[i].IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Removes and unmarks the listed slots that are in the multi-selection and ignores the
        /// rest; no callbacks fire.
        /// </summary>
        public void RemoveMultipleSlot(List<UIItemSlot> selects)
        {

            if (selects == null)
                return;

            for (int i = 0; i < selects.Count; i++)
            {
                if (mMultipleSelect.Contains(selects[i]))
                {
                    mMultipleSelect.Remove(selects[i]);
                    selects[i].IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Main selection entry, used by slot clicks, RefreshSlots and the index- and data-based
        /// selectors.
        /// </summary>
        public void SelectItemSlot(UIItemSlot selectItem, bool notifyMsg = true)
        {
            if (canSelectMultiple)
            {
                // Multi mode toggles the slot's membership and mark, then calls _OnSelect even
                // when notifyMsg is false; _OnSelectChange is not called.
                if (mMultipleSelect.Contains(selectItem))
                {
                    mMultipleSelect.Remove(selectItem);
                    selectItem.IsSelected = false;
                }
                else
                {
                    mMultipleSelect.AddLast(selectItem);
                    selectItem.IsSelected = true;
                }

                if (_OnSelect != null)
                    _OnSelect(selectItem);

                return;
            }
            else
            {
                UIItemSlot old = mSelect;

                // For a different slot the old one is unmarked first, so a slot that refuses
                // CanSelect leaves nothing selected instead of keeping the old choice.
                if (mSelect != selectItem)
                {
                    mSelectIndex = -1;

                    if (mSelect != null)
                        mSelect.IsSelected = false;
                    mSelect = selectItem;

                    if (mSelect != null)
                        if (!mSelect.CanSelect())
                            mSelect = null;

                    if (mSelect != null)
                    {
                        mSelect.IsSelected = true;
                        mSelectIndex = mSelect.nIndex;
                    }

                }
                else
                {
                    // Same slot again, or null twice: the slot is re-marked, which calls its
                    // OnSelected again, and the index is refreshed.
                    if (mSelect != null)
                    {
                        mSelect.IsSelected = true;
                        mSelectIndex = mSelect.nIndex;
                    }
                    else
                    {
                        mSelectIndex = -1;
                    }

                }

                // Callbacks fire even when nothing changed, with old equal to the new selection.
                if (notifyMsg)
                {

                    if (_OnSelectChange != null)
                        _OnSelectChange(mSelect, old);

                    if (_OnSelect != null)
                        _OnSelect(mSelect);
                }

            }
        }

        /// <summary>
        /// Variant used by UIItemSlot.SelectItem. It fires no callback in multi mode. In single
        /// mode it always unmarks and then re-marks the target, fires only _OnSelectChange, and has
        /// no notifyMsg. When the slot refuses CanSelect, mSelect becomes null but mSelectIndex
        /// keeps its previous value.
        /// </summary>
        public void SelectItemSlot1(UIItemSlot selectItem)
        {
            if (canSelectMultiple)
            {
                if (mMultipleSelect.Contains(selectItem))
                {
                    mMultipleSelect.Remove(selectItem);
                    selectItem.IsSelected = false;
                }
                else
                {
                    mMultipleSelect.AddLast(selectItem);
                    selectItem.IsSelected = true;
                }

                return;
            }
            else
            {
                UIItemSlot old = mSelect;

                if (mSelect != null)
                    mSelect.IsSelected = false;
                mSelect = selectItem;

                if (mSelect != null)
                    if (!mSelect.CanSelect())
                        mSelect = null;

                if (mSelect != null)
                {
                    mSelect.IsSelected = true;
                    mSelectIndex = mSelect.nIndex;
                }

                if (_OnSelectChange != null)
                    _OnSelectChange(mSelect, old);

            }
        }

        /// <summary>
        /// Searches active slots at any depth for the first whose nIndex matches and that allows
        /// selection, then selects it with callbacks. Nothing happens when none matches, so the
        /// index of a hidden slot is ignored.
        /// </summary>
        public void SelectItemSlot(int index)
        {

            UIItemSlot[] itemSlots = transform.gameObject.GetComponentsInChildren<UIItemSlot>();
            if (itemSlots != null)
            {
                for (int i = 0; i < itemSlots.Length; i++)
                {
                    if (itemSlots[i].CanSelect() && itemSlots[i].nIndex == index)
                    {
                        SelectItemSlot(itemSlots[i], true);
                        return;
                    }
                }

            }
        }

        /// <summary>
        /// Clicks the first active, selectable slot in hierarchy order through the slot's own
        /// OnClickItem, so subclass overrides run; it returns false when there is none.
        /// </summary>
        public bool SelectAutoItemSlot()
        {

            UIItemSlot[] itemSlots = transform.gameObject.GetComponentsInChildren<UIItemSlot>();
            if (itemSlots != null)
            {
                for (int i = 0; i < itemSlots.Length; i++)
                {
                    if (itemSlots[i].CanSelect())
                    {
                        itemSlots[i].OnClickItem();
                        return true;
                    }
                }

            }

            return false;
        }

        /// <summary>
        /// 根据数据模型选择,仅用于区分在子节点中含有情况
        /// </summary>
        public void SelectItemSlotWithData(UIItemData itemData, bool notifyMsg = true)
        {
            // Inactive slots are fetched but skipped, so only shown slots can match. Matching is
            // by reference because UIItemData does not overload ==, so an equal-looking copy does
            // not match.
            UIItemSlot[] itemSlots = transform.gameObject.GetComponentsInChildren<UIItemSlot>(true);
            for(int i=0;i< itemSlots.Length; i++)
            {
                if(itemSlots[i].gameObject.activeSelf == true)
                {
                    if(itemSlots[i].GetItemData<UIItemData>() == itemData)
                    {
                        SelectItemSlot(itemSlots[i], notifyMsg);
                        return;
                    }
                }
            }
        }

        public void AutoScrollWithContraint(int indexItem)
        {

        }

        /// <summary>
        /// 刷新所有itemSlot
        /// </summary>
        public void Dirty()
        {
            // Inactive slots are included. Each one re-reads its item from DataProvider by nIndex
            // before redrawing, so in-place list edits show up as long as the count is unchanged.
            UIItemSlot[] itemSlots = GetComponentsInChildren<UIItemSlot>(true);
            for (int i = 0; i < itemSlots.Length; i++)
            {
                itemSlots[i].UpdataData();
                itemSlots[i].Dirty(true);
            }
        }

        /// <summary>
        /// Toggles between selecting and clearing every slot, driven by mChooseAll rather than by
        /// the current selection. It checks neither canSelectMultiple nor CanSelect and fires no
        /// callbacks.
        /// </summary>
        public void ChooseAll()
        {
            if(!mChooseAll)
            {
                mMultipleSelect.Clear();
                UIItemSlot[] itemSlots = GetComponentsInChildren<UIItemSlot>(true);
                // Takes at most the first 50 slots in hierarchy order, inactive ones included;
                // with 70 slots, slots 51 to 70 are left out.
                for (int i = 0; i < itemSlots.Length && i<50; i++)
                {
                    if (!mMultipleSelect.Contains(itemSlots[i]))
                    {
                        mMultipleSelect.AddLast(itemSlots[i]);
                        itemSlots[i].IsSelected = true;
                    }
                }
            }
            else
            {
                // Unmarks every slot, not only the ones in the list.
                mMultipleSelect.Clear();
                UIItemSlot[] itemSlots = GetComponentsInChildren<UIItemSlot>(true);
                foreach (var s in itemSlots)
                {
                    s.IsSelected = false;
                }
            }
            mChooseAll = !mChooseAll;
        }

        /// <summary>
        /// True after ChooseAll has selected; RefreshSlots sets it back to false.
        /// </summary>
        public bool mChooseAll = false;

        public void ShowChoose()
        {
        }

        private void DragFinished()
        {
        }

        public bool bHideBoxcolliderNotShow = false;

        public void InitPos(bool isImmi = false)
        {
            if (m_scrollView == null)
                return;
        }
        
        public void TargetSelectPos()
        {
            if (SelectItem == null)
                return;

            UnityEngine.BoxCollider[] boxlist = SelectItem.GetComponentsInChildren<UnityEngine.BoxCollider>(true);
            if (boxlist.Length == 0)
                return;

            UnityEngine.Vector3 leftBottomPonit = boxlist[0].transform.TransformPoint(boxlist[0].center - boxlist[0].size / 2);
            UnityEngine.Vector3 topRightPoint = boxlist[0].transform.TransformPoint(boxlist[0].center + boxlist[0].size / 2);

            UnityEngine.Vector3 xyWidthHei = topRightPoint - leftBottomPonit;
            UnityEngine.Vector3 ChildXYWidth = (leftBottomPonit + xyWidthHei.x * new UnityEngine.Vector3(1f, 0f, 0f));
            UnityEngine.Vector3 ChildXYHeight = (leftBottomPonit + xyWidthHei.y * new UnityEngine.Vector3(0f, 1f, 0f));

        }

        //选中首项
        public void ChooseFirst()
        {

            // Only active slots are listed, so this clicks the first shown slot. If that slot
            // refuses CanSelect, the selection ends up empty.
            UIItemSlot[] itemSlots = GetComponentsInChildren<UIItemSlot>();
            if (itemSlots.Length > 0)
            {
                itemSlots[0].OnClickItem();
            }
        }


        //点击指定节点
        public void Choose(int index)
        {
            // index counts active slots in hierarchy order, not nIndex, and must be below their
            // number or the array access throws.
            UIItemSlot[] itemSlots = GetComponentsInChildren<UIItemSlot>();
            if (itemSlots.Length > 0)
            {
                itemSlots[index].OnClickItem();
            }
        }

        /// <summary>
        /// Same flow as single-mode SelectItemSlot, applied to the long-press state through
        /// CanLongPress and IsLongPressed; canSelectMultiple has no effect here.
        /// </summary>
        public void LongPressItemSlot(UIItemSlot longPressItem, bool notifyMsg = true)
        {
            UIItemSlot old = mLongPress;

            if (mLongPress != longPressItem)
            {
                mLongPressIndex = -1;

                if (mLongPress != null)
                    mLongPress.IsLongPressed = false;
                mLongPress = longPressItem;

                if (mLongPress != null)
                    if (!mLongPress.CanLongPress())
                        mLongPress = null;

                if (mLongPress != null)
                {
                    mLongPress.IsLongPressed = true;
                    mLongPressIndex = mLongPress.nIndex;
                }
            }
            else
            {
                if (mLongPress != null)
                {
                    mLongPress.IsLongPressed = true;
                    mLongPressIndex = mLongPress.nIndex;
                }
                else
                {
                    mLongPressIndex = -1;
                }
            }

            // The callbacks fire even when the long-pressed slot is unchanged.
            if (notifyMsg)
            {
                if (_OnLongPressChange != null)
                    _OnLongPressChange(mLongPress, old);

                if (_OnLongPress != null)
                    _OnLongPress(mLongPress);
            }
        }
        /// <summary>
        /// When false, RefreshSlots leaves the scroll content size alone.
        /// </summary>
        public bool m_needSetRectTransForm = true;

        public void OnShowLeft()
        {
            OnShowLeftOrRight(true);
        }
        public void OnShowRight()
        {
            OnShowLeftOrRight(false);
        }
        /// <summary>
        /// Scrolls by one item or grid column: left lowers horizontalNormalizedPosition and right
        /// raises it. It works only with exactly one of HorizontalLayoutGroup or GridLayoutGroup on
        /// this object, and it reads DataProvider.Count.
        /// </summary>
        private void OnShowLeftOrRight(bool mbShowLeft)
        {

            if (m_scrollView == null)
            {
                return;
            }
            int nMaxShowCount = 0;
            UnityEngine.UI.HorizontalLayoutGroup horizontalLayout = GetComponent<HorizontalLayoutGroup>();
            UnityEngine.UI.GridLayoutGroup gridLayout = GetComponent<GridLayoutGroup>();
            if (horizontalLayout != null && gridLayout == null)
            {
                nMaxShowCount = DataProvider.Count;
            }
            else if (gridLayout != null && horizontalLayout == null)
            {
                // Grid columns are counted by rounding up, so 7 items with a constraintCount of 2
                // give 4.
                nMaxShowCount = DataProvider.Count % gridLayout.constraintCount == 0 ? DataProvider.Count / gridLayout.constraintCount : DataProvider.Count / gridLayout.constraintCount + 1;
            }
            if (nMaxShowCount == 0)
            {
                return;
            }
            // Everything already fits in view, so there is nothing to scroll.
            if (nMaxShowCount <= maxViewCount)
            {
                return;
            }

            float fPos = m_scrollView.horizontalNormalizedPosition;
            fPos = UnityEngine.Mathf.Min(UnityEngine.Mathf.Max(0, fPos), 1);

            // The clamped position always falls in exactly one segment, so the body runs once per
            // call, and the step size below does not depend on i.
            for (int i = 0; i < nMaxShowCount; i++)
            {
                // Finds the segment holding the position, e.g. 0.45 with 5 columns lands in
                // segment 2; the last segment also holds the end, 1.
                if (fPos >= (float)(i) / (float)(nMaxShowCount) && (fPos < (1f + i) / (float)(nMaxShowCount) || i == nMaxShowCount - 1))
                {
                    curMaxShowedIndex = i + maxViewCount;
                    float itemWidth = 0;

                    float totalItemWidth = 0;
                    if (horizontalLayout != null && gridLayout == null)
                    {
                        List<UIItemSlot> lstUIItemSlot = GetComponentsInChildren();
                        if (lstUIItemSlot.Count > 0)
                        {
                            // The item width comes from the first direct child, active or not.
                            itemWidth = lstUIItemSlot[0].GetComponent<RectTransform>().sizeDelta.x;
                        }
                        totalItemWidth = itemWidth + GetComponent<HorizontalLayoutGroup>().spacing;
                    }
                    else if (gridLayout != null && horizontalLayout == null)
                    {
                        itemWidth = gridLayout.cellSize.x;
                        totalItemWidth = itemWidth + gridLayout.spacing.x;
                    }

                    // Scrollable range is this object's width minus the view's width. A width of
                    // 1050 and a view of 525 give 525, so a step of 105 moves the position by 0.2.
                    float maxWidth = GetComponent<RectTransform>().sizeDelta.x - m_scrollView.GetComponent<RectTransform>().sizeDelta.x;
                    if (mbShowLeft)
                    {
                        fPos -= totalItemWidth / maxWidth;
                    }
                    else
                    {
                        fPos += totalItemWidth / maxWidth;
                    }
                    fPos = UnityEngine.Mathf.Min(UnityEngine.Mathf.Max(0, fPos), 1);
                    m_scrollView.horizontalNormalizedPosition = fPos;
                    break;
                }
            }
        }
        public void OnShowUp()
        {
            OnShowUpOrDown(false);
        }
        public void OnShowDown()
        {
            OnShowUpOrDown(true);
        }
        /// <summary>
        /// Up raises verticalNormalizedPosition, where 1 is the top, and down lowers it; the layout
        /// and DataProvider rules match the horizontal version.
        /// </summary>
        private void OnShowUpOrDown(bool mbShowDown)
        {
            if (m_scrollView == null)
            {
                return;
            }
            int nMaxShowCount = 0;
            UnityEngine.UI.VerticalLayoutGroup verticalLayout = GetComponent<VerticalLayoutGroup>();
            UnityEngine.UI.GridLayoutGroup gridLayout = GetComponent<GridLayoutGroup>();
            if (verticalLayout != null && gridLayout == null)
            {
                nMaxShowCount = DataProvider.Count;
            }
            else if (gridLayout != null && verticalLayout == null)
            {
                nMaxShowCount = DataProvider.Count % gridLayout.constraintCount == 0 ? DataProvider.Count / gridLayout.constraintCount : DataProvider.Count / gridLayout.constraintCount + 1;
            }
            if (nMaxShowCount == 0)
            {
                return;
            }
            if (nMaxShowCount <= maxViewCount)
            {
                return;
            }

            float fPos = m_scrollView.verticalNormalizedPosition;
            fPos = UnityEngine.Mathf.Min(UnityEngine.Mathf.Max(0, fPos), 1);

            for (int i = 0; i < nMaxShowCount; i++)
            {
                // Vertical position is 1 at the top, so it is flipped to count segments from the
                // top; the last segment also holds the bottom.
                if ((1f - fPos) >= (float)(i) / (float)(nMaxShowCount) && ((1f - fPos) < (1f + i) / (float)(nMaxShowCount) || i == nMaxShowCount - 1))
                {
                    curMaxShowedIndex = i + maxViewCount;
                    float itemHeight = 0;
                    float totalItemHeight = 0;
                    if (verticalLayout != null && gridLayout == null)
                    {
                        List<UIItemSlot> lstUIItemSlot = GetComponentsInChildren();
                        if (lstUIItemSlot.Count > 0)
                        {
                            // The item height comes from the first direct child, active or not.
                            itemHeight = lstUIItemSlot[0].GetComponent<RectTransform>().sizeDelta.y;
                        }
                        totalItemHeight = itemHeight + GetComponent<VerticalLayoutGroup>().spacing;
                    }
                    else if (gridLayout != null && verticalLayout == null)
                    {
                        itemHeight = gridLayout.cellSize.y;
                        totalItemHeight = itemHeight + gridLayout.spacing.y;
                    }

                    // A content height of 800 with a view of 400 and a row of 100 moves the
                    // position by 0.25 per step.
                    float maxHeight = GetComponent<RectTransform>().sizeDelta.y - m_scrollView.GetComponent<RectTransform>().sizeDelta.y;
                    if (mbShowDown)
                    {
                        fPos -= totalItemHeight / maxHeight;
                    }
                    else
                    {
                        fPos += totalItemHeight / maxHeight;
                    }
                    fPos = UnityEngine.Mathf.Min(UnityEngine.Mathf.Max(0, fPos), 1);
                    m_scrollView.verticalNormalizedPosition = fPos;
                    break;
                }
            }
        }
        /// <summary>
        /// Extra length used when RefreshSlots sizes the content: per item for horizontal layouts,
        /// once for vertical ones, and not at all for grids.
        /// </summary>
        public int diff=0;
    }

}
