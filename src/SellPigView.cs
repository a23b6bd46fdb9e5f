/*
 * Shows the pigs offered for sale in one of two modes. Show lists the player's sellable pigs and
 * totals their price from count times ePrice. SellToVisitor lists the visiting group's pigs and
 * uses the group's agreed price. m_bVisitorBuy, set by whichever of these ran last, decides what
 * the single and double sell buttons do. Both buttons close the form straight after acting; the
 * double button acts inside an ad callback. SellPigItemSlot draws one row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using ELSANO;

public class SellPigItemSlot : UIItemSlot
{

    public Image icon;
    public Text txtName;
    public Text txtNum;
    public Text price;

    public SellPigDate item;

    /// <summary>
    /// Fills a row from its SellPigDate: name, count and the price of a single pig, not the row
    /// total.
    /// </summary>
    protected override void OnReset()
    {
        base.OnReset();
        item = GetItemData<SellPigDate>();

        txtName.text = item.p.m_attr.name;
        txtNum.text = item.num.ToString();
        price.text = UnityHelper.MoneyShow(item.p.m_attr.ePrice);
        icon.sprite = ResourceManager.Instance.GetIcon(item.p.m_attr.icon);
    }
}

public class SellPigView : Form
{
    public static SellPigView Instance = null;


    public UIItemGrid grid;
    public Text txtPigRate;
    public Text txtMoney;
    public Text txtName;

    List<UIItemData> m_lstPig;

    int price = 0;

    public Text text1;
    public Text text2;
    /// <summary>
    /// Set by Show or SellToVisitor, whichever ran last; OnClickSell and OnClickDoubleSell branch
    /// on it.
    /// </summary>
    bool m_bVisitorBuy;
    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_SellPigView;
    }

    protected override void OnOpen()
    {
        base.OnOpen();

    }

    protected override void OnReset()
    {

    }

    public void Show()
    {
        m_bVisitorBuy = false;
        txtName.text = "出 售";
        grid.DataProvider = RoomManager.Instance.GetCanSellPig();

        int pigCount = 0;
        price = 0;
        // Total sale value, summed over the rows. Example: 3 pigs at 200 and 2 at 500 give 1600.
        for (int i = 0; i < grid.DataProvider.Count; ++i)
        {
            SellPigDate d = grid.DataProvider[i] as SellPigDate;
            pigCount += d.num;
            price += d.num * d.p.m_attr.ePrice;
        }

        // Sellable pigs over all pigs currently held in every room.
        txtPigRate.text = string.Format("{0}/{1}", pigCount, RoomManager.Instance.GetAllRoomCurrentPigNum());
        txtMoney.text = price.ToString();
    }

    public void SellToVisitor()
    {
        m_bVisitorBuy = true;
        txtName.text = "游客收养了猪猪";
        grid.DataProvider = RoomManager.Instance.m_visitingGroup.GetCanSellPig();

        int pigCount = 0;
        for (int i = 0; i < grid.DataProvider.Count; ++i)
        {
            SellPigDate d = grid.DataProvider[i] as SellPigDate;
            pigCount += d.num;
        }

        txtPigRate.text = string.Format("{0}/{1}", pigCount, RoomManager.Instance.GetAllRoomCurrentPigNum());

        txtMoney.text = RoomManager.Instance.m_visitingGroup.m_sellPigPrice.ToString();

        // The group's price replaces the per-pig sum, so price stays consistent with the label for
        // the double button.
        price = RoomManager.Instance.m_visitingGroup.m_sellPigPrice;
        text1.text = "收取";
        text2.text = "双倍收取";
    }

    protected override void OnClose()
    {
        base.OnClose();

    }

    void ChangeSelect(UIItemSlot selected)
    {
        if (selected != null)
        {

        }
    }

    public void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_SellPigView);
    }

    public void OnClickSell()
    {
        AudioManager.Instance.PlaySound("button");
        // In visitor mode the group completes the sale; otherwise only a message with the price is
        // shown.
        if (m_bVisitorBuy)
            RoomManager.Instance.m_visitingGroup.SellPig(false);
        else
            HintUILayer.Instance.PopMsgBox(string.Format("获取{0}金币", price));
        OnClickClose();
    }

    public void OnClickDoubleSell()
    {
        AudioManager.Instance.PlaySound("button");
        if (m_bVisitorBuy)
        {
            // The sale or message runs inside the ad callback, while the form closes right away
            // below.
            AppGame.Instance.SeeAdd(() =>
            {
                RoomManager.Instance.m_visitingGroup.SellPig(true);
            }, AD_TYPE.AD_BUY_NOT_SUCESS);
        }
        else
        {
            AppGame.Instance.SeeAdd(() =>
            {
                HintUILayer.Instance.PopMsgBox(string.Format("获取{0}金币", price * 2));
            }, AD_TYPE.AD_BUY_NOT_SUCESS);
        }
        OnClickClose();
    }
}
