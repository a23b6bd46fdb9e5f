/*
 * Renders one trade order row. The first m_bDoubleNum rows by grid index show doubled coin and
 * love rewards. Each unfinished need is checked against current stock to light the red dot. When
 * every need is done, the tick is shown, plus a pending-trade label if this order is the one in
 * m_bSendId. While the order is refreshing, Update replaces the label with a countdown and hides
 * the dot.
 */
using UnityEngine;
using ELSANO;
using UnityEngine.UI;

public class GameOrderItemSlot : UIItemSlot
{
    public Text txtJinbi;
    public Text txtAiXin;
    public GameObject gbRight;
    public Text m_time;
    public Gameorder order;
    public GameObject gb_red;

    public bool bFinish = true;
    protected override void OnReset()
    {
        base.OnReset();
        order = GetItemData<Gameorder>();
        // Starts true and is cleared by any unfinished need, so an order with no needs counts as
        // finished.
        bFinish = true;
        // Doubling depends on the row position, not the order. For example, with m_bDoubleNum 2,
        // rows 0 and 1 show a price of 300 as 600.
        if (nIndex < RoomManager.Instance.m_gameOrder.m_bDoubleNum)
        {
            txtJinbi.text = (order.GetPrice() * 2).ToString();
            txtAiXin.text = (order.love * 2).ToString();
        }
        else
        {
            txtJinbi.text = order.GetPrice().ToString();
            txtAiXin.text = order.love.ToString();
        }

        gb_red.SetActive(false);

        foreach (var m in order.GetNeedData())
        {
            Gameorder.GameOrderNeedData need = m as Gameorder.GameOrderNeedData;
            if (!need.bfinish)
            {
                bFinish = false;
                if (need._type == Gameorder.NeedType.pig)
                {
                    // The red dot lights when stock already covers the need; for example, 4
                    // sellable pigs of the type against a need of 3.
                    if (RoomManager.Instance.GetCanSellPigNum(need._pigtype, false) >= need._num)
                    {
                        gb_red.SetActive(true);
                    }
                }
                else
                {
                    // Any need that is not a pig need is checked against the fertilizer count.
                    if (RoomManager.Instance.GetHuaFeiNum() >= need._num)
                    {
                        gb_red.SetActive(true);
                    }
                }
            }
        }

        gbRight.SetActive(bFinish);
        m_time.transform.parent.gameObject.SetActive(false);
        if (bFinish && order.id == RoomManager.Instance.m_gameOrder.m_bSendId)
        {
            m_time.transform.parent.gameObject.SetActive(true);
            m_time.text = "交易未完成";
        }
    }

    protected override void Update()
    {
        base.Update();
        if (order != null)
        {
            // The countdown only runs while the refresh time is still ahead; after that Update
            // leaves the label as it was.
            if (order.m_bNeedRefresh && order.m_NextRefreshdateTime >= AppGame.Instance.GetCurrentTime())
            {
                m_time.transform.parent.gameObject.SetActive(true);
                System.TimeSpan sp = order.m_NextRefreshdateTime - AppGame.Instance.GetCurrentTime();
                m_time.text = sp.ToString(@"hh\:mm\:ss");
                gb_red.SetActive(false);
            }
        }
    }
}
