using System;
using System.Collections.Generic;
using System.IO;
using ELSANO;
using LitJson;

/// <summary>
/// One quest the player holds: its prototype, state and progress. QuestMgr keeps them in
/// m_lstQuest and saves them inside RoomManager's save; the quest views bind them to their grids.
/// </summary>
public class QuestLog : UIItemData
{
    /// <summary>
    /// The lists sort ascending by this value, so a reward to claim comes first and a claimed
    /// quest last. The value is saved as an int: append, don't reorder.
    /// </summary>
    public enum QuestState
    {
        Finish = 0,     // 完成，可领取
        UnAccept = 1,   // 未接取
        Accept = 2,     // 进行中
        UnFinish = 3,   // 超时未完成
        GetReward = 4,  // 已领取
    }

    public QuestPrototype m_pQuestPrototype;
    public QuestState m_questState;
    public bool m_isRiCheng;
    public DateTime m_acceptTime;

    int m_count;
    // Distinct ids counted by the "type" sub types (pig types, employee ids, food ids, levels).
    List<int> m_lstDate = new List<int>();

    /// <summary>
    /// popCount is the offer number of a timed quest; the log does not need it. Callers set the
    /// state afterwards.
    /// </summary>
    public void Init(QuestPrototype p, int popCount)
    {
        m_pQuestPrototype = p;
        m_questState = QuestState.Accept;
        m_count = 0;
        m_lstDate.Clear();
        m_acceptTime = AppGame.Instance.GetCurrentTime();
    }

    //新的一天重新开始
    public void ReInit()
    {
        m_questState = QuestState.Accept;
        m_count = 0;
        m_lstDate.Clear();
        m_acceptTime = AppGame.Instance.GetCurrentTime();
    }

    /// <summary>
    /// Reads what Save writes: prototype id, state, count, the distinct ids, m_isRiCheng and the
    /// accept time as a file time. An id missing from the table throws, as the other loaders do.
    /// </summary>
    public void Load(BinaryReader reader)
    {
        m_pQuestPrototype = QuestPrototype.mTemplateList[reader.ReadInt32()];
        m_questState = (QuestState)reader.ReadInt32();
        m_count = reader.ReadInt32();
        m_lstDate.Clear();
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            m_lstDate.Add(reader.ReadInt32());
        }
        m_isRiCheng = reader.ReadBoolean();
        m_acceptTime = DateTime.FromFileTime(reader.ReadInt64());
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write(m_pQuestPrototype.id);
        writer.Write((int)m_questState);
        writer.Write(m_count);
        writer.Write(m_lstDate.Count);
        for (int i = 0; i < m_lstDate.Count; i++)
        {
            writer.Write(m_lstDate[i]);
        }
        writer.Write(m_isRiCheng);
        writer.Write(m_acceptTime.ToFileTime());
    }

    public QuestPrototype GetProto()
    {
        return m_pQuestPrototype;
    }

    /// <summary>
    /// A timed quest (YuYue, but not the special ones, which count) is met by the sent quest pigs
    /// that are ready to sell, since claiming it sells needNum[0] of them.
    /// </summary>
    bool IsDelivery()
    {
        return m_pQuestPrototype.type == (int)QuestMgr.QUEST_TYPE.YuYue && m_pQuestPrototype.subType != (int)QuestMgr.QUEST_SUB_TYPE.Special;
    }

    //当前进度
    public int GetNum()
    {
        if (IsDelivery())
        {
            return RoomManager.Instance.GetCanSellPigNum(m_pQuestPrototype.needNumType[0], true);
        }
        return m_count;
    }

    public void AddMobCount(int n)
    {
        SetMobCount(m_count + n);
    }

    /// <summary>
    /// An accepted quest becomes Finish once the count reaches needNum[0]. A quest not yet
    /// accepted keeps counting but waits for the player to accept it.
    /// </summary>
    public void SetMobCount(int n)
    {
        int old = m_count;
        QuestState oldState = m_questState;
        m_count = n < 0 ? 0 : n;
        if (m_questState == QuestState.Accept && m_count >= m_pQuestPrototype.needNum[0])
        {
            m_questState = QuestState.Finish;
        }
        if (m_count != old || m_questState != oldState)
        {
            MPEventManager.Instance.AddNewEvent(MPETypes.Form_Quest);
        }
    }

    /// <summary>
    /// v is the id of the kind counted (pig type, employee, food, level) and progress is how many
    /// different ones were seen. For PigRoom v is the pen's new level and progress is the number
    /// of upgrades past the first unlock (level - 1), so the quest finishes at level
    /// needNum[0] + 1, the level MainView and QuestMgr.CheckQuest test.
    /// </summary>
    public void AddDate(int v)
    {
        if (m_pQuestPrototype.subType == (int)QuestMgr.QUEST_SUB_TYPE.PigRoom)
        {
            if (v - 1 > m_count)
            {
                SetMobCount(v - 1);
            }
            return;
        }
        if (!m_lstDate.Contains(v))
        {
            m_lstDate.Add(v);
            SetMobCount(m_lstDate.Count);
        }
    }

    /// <summary>
    /// The stored state, except for an accepted timed quest, whose state follows the clock and the
    /// farm: UnFinish once its time is up, Finish while the target is met.
    /// </summary>
    public QuestState GetQuestState()
    {
        if (m_pQuestPrototype.type == (int)QuestMgr.QUEST_TYPE.YuYue && m_questState == QuestState.Accept)
        {
            if (!BValid())
                return QuestState.UnFinish;
            if (GetNum() >= m_pQuestPrototype.needNum[0])
                return QuestState.Finish;
        }
        return m_questState;
    }

    /// <summary>
    /// Still inside its time limit: before m_acceptTime plus limitTime seconds. A quest without a
    /// limit (limitTime 0 or less) is always valid.
    /// </summary>
    public bool BValid()
    {
        if (m_pQuestPrototype.limitTime <= 0)
            return true;
        return AppGame.Instance.GetCurrentTime() < m_acceptTime.AddSeconds(m_pQuestPrototype.limitTime);
    }

    /// <summary>
    /// True while the quest is neither finished nor claimed; QuestMgr leaves those out of the
    /// finished totals.
    /// </summary>
    public bool NeedCheck()
    {
        return m_questState != QuestState.Finish && m_questState != QuestState.GetReward;
    }

    //直接完成
    public void Finished()
    {
        if (m_questState == QuestState.Accept)
        {
            m_questState = QuestState.Finish;
            MPEventManager.Instance.AddNewEvent(MPETypes.Form_Quest);
        }
    }

    public int CanGetMoney()
    {
        return m_pQuestPrototype.rewardNum;
    }

    /// <summary>
    /// Pays the reward once: rewardType 8 (ChouJiangAttr.RewardType.love) in love, anything else
    /// in coins, twice over when bDouble. An achievement also gives one point of title
    /// experience (RoomManager.m_expNum, read by TitleAttri.GetTitle), and a quest with an
    /// unlockPigId unlocks that breed. bShow pops the hint.
    /// </summary>
    public void GetReward(bool bDouble, bool bShow)
    {
        if (m_questState == QuestState.GetReward)
            return;
        m_questState = QuestState.GetReward;

        int reward = CanGetMoney();
        if (bDouble)
            reward *= 2;

        JsonData jd = new JsonData();
        if (m_pQuestPrototype.rewardType == (int)ChouJiangAttr.RewardType.love)
        {
            // LoveNum's setter adds the value it is given.
            RoomManager.Instance.m_visitingGroup.LoveNum = reward;
            jd["coin_type"] = "爱心值";
            jd["coin_left"] = RoomManager.Instance.m_visitingGroup.LoveNum;
            if (bShow)
                HintUILayer.Instance.PopMsgBox(string.Format("获取{0}爱心值", reward));
        }
        else
        {
            RoomManager.Instance.ModifyMoney(reward, true, true);
            jd["coin_type"] = "金币";
            jd["coin_left"] = RoomManager.Instance.Money;
            if (bShow)
                HintUILayer.Instance.PopMsgBox(string.Format("获取{0}金币", reward));
        }
        jd["coin_num"] = reward;
        jd["method"] = m_pQuestPrototype.name;
        AppGame.Instance.SendCount("gt_get_coins", jd.ToJson());

        if (m_pQuestPrototype.type == (int)QuestMgr.QUEST_TYPE.ChengJiu)
        {
            RoomManager.Instance.m_expNum += 1;
            TitleAttri title = TitleAttri.GetTitle();
            if (title != null)
            {
                QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.TitleLv, 0, title.id);
            }
        }
        // questprototype.unlockPigId: the breed this quest unlocks (红皮猪, 荣昌猪, 藏猪 have no shard price).
        if (m_pQuestPrototype.unlockPigId > 0 && !RoomManager.Instance.m_lstunlockPig.Contains(m_pQuestPrototype.unlockPigId))
        {
            RoomManager.Instance.m_lstunlockPig.Add(m_pQuestPrototype.unlockPigId);
        }

        MPEventManager.Instance.AddNewEvent(MPETypes.Form_Quest);
        MPEventManager.Instance.AddNewEvent(MPETypes.Form_Main);
        MPEventManager.Instance.AddNewEvent(MPETypes.Save);
    }
}
