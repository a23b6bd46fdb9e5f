using UnityEngine;
using ELSANO;
using UnityEngine.UI;

/// <summary>
/// Row of the order list showing rewards, whether every need is filled, and refresh countdown.
/// </summary>
public class GameOrderItemSlot : UIItemSlot
{
    public Text txtJinbi;
    public Text txtAiXin;
    public GameObject gbRight;
    public Text m_time;
    public Gameorder go;
    public GameObject gb_red;

    public bool bFinish = true;
    protected override void OnReset()
    {
        base.OnReset();
        go = GetItemData<Gameorder>();
        bFinish = true;
        // The first m_bDoubleNum rows by index show doubled coin and love rewards.
        if (nIndex < RoomManager.Instance.m_gameOrder.m_bDoubleNum)
        {
            txtJinbi.text = (go.GetPrice() * 2).ToString();
            txtAiXin.text = (go.love * 2).ToString();
        }
        else
        {
            txtJinbi.text = go.GetPrice().ToString();
            txtAiXin.text = go.love.ToString();
        }

        gb_red.SetActive(false);

        foreach (var m in go.GetNeedData())
        {
            Gameorder.GameOrderNeedData gData = m as Gameorder.GameOrderNeedData;
            if (!gData.bfinish)
            {
                bFinish = false;
                if (gData._type == Gameorder.NeedType.pig)
                {
                    // Red dot means this need can be filled from current stock now.
                    if (RoomManager.Instance.GetCanSellPigNum(gData._pigtype, false) >= gData._num)
                    {
                        gb_red.SetActive(true);
                    }
                }
                else
                {
                    if (RoomManager.Instance.GetHuaFeiNum() >= gData._num)
                    {
                        gb_red.SetActive(true);
                    }
                }
            }
        }

        gbRight.SetActive(bFinish);
        m_time.transform.parent.gameObject.SetActive(false);
        // All needs filled but the order id still marked as sent shows the unfinished trade
        // notice.
        if (bFinish && go.id == RoomManager.Instance.m_gameOrder.m_bSendId)
        {
            m_time.transform.parent.gameObject.SetActive(true);
            m_time.text = "交易未完成";
        }
    }

    protected override void Update()
    {
        base.Update();
        if (go != null)
        {
            // While a refresh is pending and not yet due, the countdown replaces the red dot.
            if (go.m_bNeedRefresh && go.m_NextRefreshdateTime >= AppGame.Instance.GetCurrentTime())
            {
                m_time.transform.parent.gameObject.SetActive(true);
                System.TimeSpan sp = go.m_NextRefreshdateTime - AppGame.Instance.GetCurrentTime();
                m_time.text = sp.ToString(@"hh\:mm\:ss");
                gb_red.SetActive(false);
            }
        }
    }
}
