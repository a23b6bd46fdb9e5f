/*
 * Draws one food-trough slot and turns a click into a shop purchase sized to the room left in the
 * trough. Slots whose index reaches the trough's attr.num show the lock. Placeholders with foodId
 * 0, added by RoomView's padding, show as blank. A click stores the slot index in
 * RoomView.m_choose and opens ShopView with the free amount.
 */
using UnityEngine;
using UnityEngine.UI;

using ELSANO;

public class ShiCaoItemSlot : UIItemSlot
{
    public Text text1;
    public Text text2;
    public Text text3;
    public Image icon;
    public GameObject gblock;
    public FoodEx m_Item;
    int heldNum = 0;
    protected override void OnReset()
    {
        base.OnReset();
        m_Item = GetItemData<FoodEx>();
        Room room = RoomManager.Instance.GetCurrentRoom();
        gblock.SetActive(false);
        // Slots at or past the trough's unlocked count show only the lock, whatever data they
        // hold.
        if (nIndex < room.m_SiChao.attr.num)
        {
            if (m_Item.foodId == 0)
            {
                text1.text = "";
                text2.text = "";
                icon.gameObject.SetActive(false);
                heldNum = 0;

            }
            else
            {
                Food attr = Food.mTemplateList[m_Item.foodId];

                text1.text = attr.name;
                text2.text = m_Item.num.ToString();
                icon.gameObject.SetActive(true);
                icon.sprite = ResourceManager.Instance.GetIcon(attr.icon);
                // heldNum remembers the food held here, so a click can work out the free capacity.
                heldNum = m_Item.num;
            }
        }
        else
        {
            text1.text = "";
            text2.text = "";
            icon.gameObject.SetActive(false);
            gblock.SetActive(true);
        }
    }

    public override void OnClickItem()
    {
        AudioManager.Instance.PlaySound("button");
        base.OnClickItem();
        RoomView.Instance.m_choose = nIndex;
        Room room = RoomManager.Instance.GetCurrentRoom();

        // Clicks on locked slots do nothing beyond the sound and recording m_choose.
        if (nIndex < room.m_SiChao.attr.num)
        {
            // Free room in the trough is its maximum minus the food held in this slot. Example:
            // maximum 20 and 5 held gives 15; with 20 held the result is 0 and the full-trough
            // message appears instead.
            int maxNum = RoomManager.Instance.GetCurrentRoom().m_SiChao.GetMaxNum() - heldNum;
            if (maxNum > 0)
            {
                MainUILayer.Instance.PushForm("ShopView");
                ShopView.maxNum = maxNum;
            }
            else
            {
                HintUILayer.Instance.PopMsgBox("饲料太多了，食槽都放不下了，快升级猪舍吧！");
            }
        }
    }
}
