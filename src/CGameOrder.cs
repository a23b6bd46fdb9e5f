using System;
using System.Collections.Generic;
using System.IO;
using ELSANO;
using LitJson;
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// The order board and the delivery truck. m_lstdata holds MaxOrder copies of gameorder rows:
/// index 0 is the story step order (it cannot be deleted), the rest are drawn at random from
/// Gameorder.GetRefreshOrder. A shipped order rides the truck timeline; when the truck is back its
/// coin ("ordergold") waits to be tapped, and FinishOrder pays the order and puts a new one in its
/// place.
/// </summary>
public class CGameOrder
{
    // 一页订单数，看广告双倍时 40 / 6 正好是这一页
    public const int MaxOrder = 6;
    // 删除订单后新订单到来的分钟数
    public const int RefreshMinutes = 10;

    public List<UIItemData> m_lstdata = new List<UIItemData>();
    // The orders at indexes below this pay double; each doubled payment uses one up.
    public int m_bDoubleNum;
    // id of the order on the truck, -1 when the truck is free
    public int m_bSendId = -1;
    public PlayableDirector m_director;
    public List<int> m_lstfinishStepOrder = new List<int>();

    // The truck's coin, shown while a shipped order waits to be collected.
    GameObject m_gbGold;

    /// <summary>
    /// Fills an empty board (a new game, or all orders gone) and finds the truck timeline. Runs
    /// after GameSaving.Load, and again from GameOrderView when the board is empty.
    /// </summary>
    public void Init()
    {
        if (m_lstdata.Count == 0)
        {
            m_lstdata.Add(NewOrder(0));
            while (m_lstdata.Count < MaxOrder)
            {
                Gameorder order = NewOrder(m_lstdata.Count);
                if (order == null)
                    break;
                m_lstdata.Add(order);
            }
            MPEventManager.Instance.AddNewEvent(MPETypes.Form_GameOrder);
        }
        if (m_director == null)
        {
            FindDirector();
        }
    }

    /// <summary>
    /// The truck is the scene's "OrderCar_TimeLine" object: its PlayableDirector plays the trip and
    /// its child "ordergold" is the coin. Without the world scene GameObject.Find hands back a
    /// blank object, so the director is added to it and stopped until an order ships.
    /// </summary>
    void FindDirector()
    {
        GameObject gb = GameObject.Find("OrderCar_TimeLine");
        if (gb == null)
            return;
        m_director = gb.GetComponentInChildren<PlayableDirector>();
        if (m_director == null)
        {
            m_director = gb.AddComponent<PlayableDirector>();
            m_director.Stop();
        }
        m_gbGold = UnityHelper.Find(gb, "ordergold", true);
        if (m_gbGold != null)
        {
            m_gbGold.SetActive(false);
        }
    }

    /// <summary>
    /// Every frame: a deleted order's place gets its new order once the wait is over, and the coin
    /// shows once the truck has stopped with an order on it.
    /// </summary>
    public void UpdateEx()
    {
        DateTime now = AppGame.Instance.GetCurrentTime();
        for (int i = 0; i < m_lstdata.Count; i++)
        {
            Gameorder order = m_lstdata[i] as Gameorder;
            if (order.m_bNeedRefresh && order.m_NextRefreshdateTime <= now)
            {
                RefreshOrder(i);
            }
        }

        if (m_gbGold != null && m_director != null && m_bSendId != -1 && m_director.state != PlayState.Playing && !m_gbGold.activeSelf)
        {
            m_gbGold.SetActive(true);
        }
    }

    /// <summary>
    /// Per order: Gameorder.Save, then what it leaves out (every finish flag, the fertiliser flag,
    /// the refresh wait). Then the double count, the order on the truck and the finished step
    /// orders. needHuafei, type, id2 and roomId come back from the table row of the same id.
    /// </summary>
    public void Load(BinaryReader reader)
    {
        m_lstdata.Clear();
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            Gameorder order = new Gameorder();
            order.Load(reader);
            order.m_lstBfinish.Clear();
            int n = reader.ReadInt32();
            for (int j = 0; j < n; j++)
            {
                order.m_lstBfinish.Add(reader.ReadBoolean());
            }
            order.m_bHuafeiFinish = reader.ReadBoolean();
            order.m_bNeedRefresh = reader.ReadBoolean();
            order.m_NextRefreshdateTime = DateTime.FromFileTime(reader.ReadInt64());
            Gameorder row;
            if (Gameorder.mTemplateList.TryGetValue(order.id, out row))
            {
                order.needHuafei = row.needHuafei;
                order.type = row.type;
                order.id2 = row.id2;
                order.roomId = row.roomId;
            }
            m_lstdata.Add(order);
        }
        m_bDoubleNum = reader.ReadInt32();
        m_bSendId = reader.ReadInt32();
        m_lstfinishStepOrder.Clear();
        count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            m_lstfinishStepOrder.Add(reader.ReadInt32());
        }
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write(m_lstdata.Count);
        for (int i = 0; i < m_lstdata.Count; i++)
        {
            Gameorder order = m_lstdata[i] as Gameorder;
            order.Save(writer);
            writer.Write(order.m_lstBfinish.Count);
            for (int j = 0; j < order.m_lstBfinish.Count; j++)
            {
                writer.Write(order.m_lstBfinish[j]);
            }
            writer.Write(order.m_bHuafeiFinish);
            writer.Write(order.m_bNeedRefresh);
            writer.Write(order.m_NextRefreshdateTime.ToFileTime());
        }
        writer.Write(m_bDoubleNum);
        writer.Write(m_bSendId);
        writer.Write(m_lstfinishStepOrder.Count);
        for (int i = 0; i < m_lstfinishStepOrder.Count; i++)
        {
            writer.Write(m_lstfinishStepOrder[i]);
        }
    }

    /// <summary>
    /// Drops the order: the pigs and fertiliser already loaded are let go, and a new order comes
    /// after RefreshMinutes (UpdateEx swaps it in).
    /// </summary>
    public void DelOrder(int index)
    {
        Gameorder order = m_lstdata[index] as Gameorder;
        for (int i = 0; i < order.m_lstBfinish.Count; i++)
        {
            order.m_lstBfinish[i] = false;
        }
        order.m_bHuafeiFinish = false;
        order.m_bNeedRefresh = true;
        order.m_NextRefreshdateTime = AppGame.Instance.GetCurrentTime().AddMinutes(RefreshMinutes);
        MPEventManager.Instance.AddNewEvent(MPETypes.Form_GameOrder);
        MPEventManager.Instance.AddNewEvent(MPETypes.Save);
    }

    //立即换一个新订单
    public void RefreshOrder(int index)
    {
        Gameorder order = NewOrder(index);
        if (order == null)
        {
            // Every other row is on the board already: the same order starts over.
            order = Copy(m_lstdata[index] as Gameorder);
        }
        m_lstdata[index] = order;
        MPEventManager.Instance.AddNewEvent(MPETypes.Form_GameOrder);
        MPEventManager.Instance.AddNewEvent(MPETypes.Save);
    }

    /// <summary>
    /// The order stays on the board, marked as on the truck, until its coin is collected. A step
    /// order is recorded here, so the board's next step order follows it.
    /// </summary>
    public void SendOrder(int id)
    {
        m_bSendId = id;
        Gameorder order = GetOrder(id);
        if (order != null && order.type == 1 && !m_lstfinishStepOrder.Contains(id))
        {
            m_lstfinishStepOrder.Add(id);
        }
        if (m_gbGold != null)
        {
            m_gbGold.SetActive(false);
        }
        m_director.Play();
        MPEventManager.Instance.AddNewEvent(MPETypes.Form_GameOrder);
        MPEventManager.Instance.AddNewEvent(MPETypes.Save);
    }

    /// <summary>
    /// The truck's coin was tapped: pays the order on the truck (GetPrice coins and its love,
    /// doubled while its index is below m_bDoubleNum), counts the PigOrder quest, puts a new order
    /// in its place, hides the coin and rewinds the truck.
    /// </summary>
    public void FinishOrder(GameObject coin)
    {
        if (m_bSendId == -1 || m_director.state == PlayState.Playing)
            return;

        int index = m_lstdata.IndexOf(GetOrder(m_bSendId));
        if (index >= 0)
        {
            Gameorder order = m_lstdata[index] as Gameorder;
            int money = order.GetPrice();
            int love = order.love;
            if (index < m_bDoubleNum)
            {
                money *= 2;
                love *= 2;
                m_bDoubleNum--;
            }

            Vector3 pos = Tools.WorldToUICameraScreenPos(coin.transform.position);
            if (MainView.Instance != null && MainView.Instance.isActiveAndEnabled)
            {
                AppGame.Instance.StartCoroutine(AppGame.Instance.OnClickJinBi(pos, money));
                if (love > 0)
                    AppGame.Instance.StartCoroutine(AppGame.Instance.OnClickAixin(pos, love));
            }

            RoomManager.Instance.ModifyMoney(money, true, true);
            JsonData jd = new JsonData();
            jd["coin_type"] = "金币";
            jd["coin_num"] = money;
            jd["method"] = "订单";
            jd["coin_left"] = RoomManager.Instance.Money;
            AppGame.Instance.SendCount("gt_get_coins", jd.ToJson());

            if (love > 0)
            {
                // LoveNum's setter adds the value it is given.
                RoomManager.Instance.m_visitingGroup.LoveNum = love;
                JsonData jd1 = new JsonData();
                jd1["coin_type"] = "爱心值";
                jd1["coin_num"] = love;
                jd1["method"] = "订单";
                jd1["coin_left"] = RoomManager.Instance.m_visitingGroup.LoveNum;
                AppGame.Instance.SendCount("gt_get_coins", jd1.ToJson());
            }

            QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.PigOrder, (int)QuestMgr.QUEST_SUB_TYPE.PigOrder, 1);
            RefreshOrder(index);
        }
        m_bSendId = -1;
        coin.SetActive(false);
        m_director.Stop();
        MPEventManager.Instance.AddNewEvent(MPETypes.Form_GameOrder);
        MPEventManager.Instance.AddNewEvent(MPETypes.Save);
    }

    Gameorder GetOrder(int id)
    {
        for (int i = 0; i < m_lstdata.Count; i++)
        {
            Gameorder order = m_lstdata[i] as Gameorder;
            if (order.id == id)
                return order;
        }
        return null;
    }

    /// <summary>
    /// A fresh order for the given index: the next step order at 0, elsewhere a random row that is
    /// not on the board yet (so ids on the board stay unique), or null when none is left.
    /// </summary>
    Gameorder NewOrder(int index)
    {
        if (index == 0)
        {
            return Copy(Gameorder.GetStepOrder());
        }
        List<Gameorder> lst = new List<Gameorder>();
        foreach (Gameorder row in Gameorder.GetRefreshOrder().Values)
        {
            if (GetOrder(row.id) == null)
                lst.Add(row);
        }
        if (lst.Count == 0)
            return null;
        return Copy(lst[UnityEngine.Random.Range(0, lst.Count)]);
    }

    /// <summary>
    /// The board works on copies, since loading and refresh state are kept per order. One finish
    /// flag per count, as the table loader makes them, and at least one, which Gameorder.Save
    /// writes.
    /// </summary>
    static Gameorder Copy(Gameorder row)
    {
        Gameorder order = new Gameorder();
        order.id = row.id;
        order.lstType.AddRange(row.lstType);
        order.lstNum.AddRange(row.lstNum);
        order.needHuafei = row.needHuafei;
        order.money = row.money;
        order.love = row.love;
        order.des = row.des;
        order.type = row.type;
        order.id2 = row.id2;
        order.roomId = row.roomId;
        for (int i = 0; i < row.lstNum.Count || i == 0; i++)
        {
            order.m_lstBfinish.Add(false);
        }
        order.m_NextRefreshdateTime = AppGame.Instance.GetCurrentTime();
        return order;
    }
}
