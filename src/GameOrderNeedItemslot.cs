/*
 * Renders one requirement of the order selected in GameOrderView: fertilizer or a number of one
 * pig type. An unfinished row shows current stock against the needed count and shows the load
 * button once stock covers it. A finished row shows the full count and an inactive-looking label.
 * OnClickItem shows an info box, and OnClickFinish fulfils the need against the selected order: it
 * takes the stock, adds its value to the order's sale money, marks progress, saves, and redraws
 * both grids.
 */
using UnityEngine;
using UnityEngine.UI;
using ELSANO;

public class GameOrderNeedItemslot : UIItemSlot
{
    public Image icon;
    public Text num;
    public Button btnfinish;
    Gameorder.GameOrderNeedData need;
    protected override void OnReset()
    {
        base.OnReset();
        need = GetItemData<Gameorder.GameOrderNeedData>();
        if (need == null)
            return;
        // The button is hidden by default and shown only by the branches below.
        btnfinish.gameObject.SetActive(false);

        if (need.bfinish)
        {
            num.text = string.Format("{0}/{1}", need._num, need._num);
            btnfinish.gameObject.SetActive(true);
            btnfinish.GetComponentInChildren<Text>().text = "已装车";
            // GetComponentInChildren also checks the button object itself, so this hides the first
            // Image found there, leaving only the text.
            btnfinish.GetComponentInChildren<Image>().enabled = false;
            if (need._type == Gameorder.NeedType.huafei)
            {
                icon.sprite = ResourceManager.Instance.GetIcon("UI_tubiao_zhujiemian_huafei");
            }
            else
            {
                if (PigAttribute.mTemplateList.TryGetValue(need._pigtype, out var attri))
                {
                    icon.sprite = ResourceManager.Instance.GetIcon(attri.icon);
                }
                else
                {
                    Debug.LogError(need._pigtype);
                }

            }
        }
        else
        {
            int curNum = 0;
            if (need._type == Gameorder.NeedType.huafei)
            {
                curNum = RoomManager.Instance.GetHuaFeiNum();
                icon.sprite = ResourceManager.Instance.GetIcon("UI_tubiao_zhujiemian_huafei");
            }
            else
            {
                // The false argument matches the call GameOrderItemSlot uses for its red dot, so
                // both show the same count.
                curNum = RoomManager.Instance.GetCanSellPigNum(need._pigtype, false);
                icon.sprite = ResourceManager.Instance.GetIcon(PigAttribute.mTemplateList[need._pigtype].icon);
            }
            num.text = string.Format("{0}/{1}", curNum, need._num);

            if (curNum >= need._num)
            {
                btnfinish.gameObject.SetActive(true);
                btnfinish.GetComponentInChildren<Text>().text = "装车";
                btnfinish.GetComponentInChildren<Image>().enabled = true;
            }
        }
    }

    public override void OnClickItem()
    {
        base.OnClickItem();
        MessageBox mb = MainUILayer.Instance.PushForm("MessageBox3") as MessageBox;
        if (need._type == Gameorder.NeedType.huafei)
        {
            mb.Show("化肥", "", "", "知道了", null, "UI_tubiao_zhujiemian_huafei", false, "", "化肥");
        }
        else
        {
            mb.Show(PigAttribute.mTemplateList[need._pigtype].name, "", "", "知道了", null, PigAttribute.mTemplateList[need._pigtype].icon, false, "", PigAttribute.mTemplateList[need._pigtype].des);
        }
    }

    public void OnClickFinish()
    {
        // The order comes from the selection in the order grid, not from this row, so an order
        // must be selected.
        Gameorder gamgorder = GameOrderView.mInstance.m_gridOrder.SelectItem.GetItemData<Gameorder>();
        if (gamgorder.m_bNeedRefresh)
        {
            HintUILayer.Instance.PopMsgBox("刷新中");
            return;
        }
        if (!need.bfinish)
        {
            if (need._type == Gameorder.NeedType.huafei)
            {
                gamgorder.m_bHuafeiFinish = true;
                // Fertilizer is valued at a fixed ChemicalMachine.HuaFeiPrice each; for example, 5
                // units add 5 × HuaFeiPrice.
                gamgorder.m_sellMoney += need._num * ChemicalMachine.HuaFeiPrice;
                RoomManager.Instance.DelHuaFeiNum(need._num);
            }
            else
            {
                // Sell returns the value added to the order's running sale money.
                gamgorder.m_sellMoney += RoomManager.Instance.Sell(need._num, need._pigtype, false, false, false);
                for (int i = 0; i < gamgorder.lstType.Count; i++)
                {
                    if (gamgorder.lstType[i] == need._pigtype)
                    {
                        // Pads m_lstBfinish up to the length of lstType before indexing. For
                        // example, with 3 types, 1 flag and a match at 2, two false flags are
                        // added and then [2] is set.
                        if (i >= gamgorder.m_lstBfinish.Count)
                        {
                            for (int h = gamgorder.m_lstBfinish.Count; h < gamgorder.lstType.Count; h++)
                            {
                                gamgorder.m_lstBfinish.Add(false);
                            }
                        }
                        gamgorder.m_lstBfinish[i] = true;

                        // Only the first matching pig type is marked.
                        break;
                    }
                }
            }
            need.bfinish = true;
            MPEventManager.Instance.AddNewEvent(MPETypes.Save);
            // Both grids are redrawn so the order row's tick and red dot reflect this need.
            GameOrderView.mInstance.m_gridOrder.Dirty();
            Dirty();
        }
    }
}
