/*
 * One row in the training shop. OnReset picks one of three states. Use applies when the item
 * matches TrainingBuyView's current training id. Replace applies when the item is owned in the
 * bag. Buy covers everything else. A click in Buy state opens BuyView with ExeFun. A click in
 * Replace state swaps bag items and equips at once. Both paths read
 * TrainingBuyView.Instance.m_train, so that view must be open with a training set. Each path ends
 * by raising Form_Buy so the list redraws.
 */
using UnityEngine;
using UnityEngine.UI;
using ELSANO;


public class TrainingBuyItemSlot : UIItemSlot
{
    public Text txtname;
    public Text des;
    public Text price;
    public GameObject gbbuy;
    public GameObject gbshiyong;
    public GameObject gbTihuan;
    public Image icon;

    public TrainingAttri m_item;
    /// <summary>
    /// Whether the bag holds this item, refreshed on every reset.
    /// </summary>
    public bool m_bHave;

   public enum TraniState { Useing, Buy, Replace }
    public TraniState m_state;
    protected override void OnReset()
    {
        base.OnReset();
        m_item = GetItemData<TrainingAttri>();
        txtname.text = m_item.name;
        des.text = m_item.des;
        price.text = m_item.needMoney.ToString();
        icon.sprite = ResourceManager.Instance.GetIcon(m_item.icon);
        m_bHave = RoomManager.Instance.BagHaveItem(ShopItemType.Training, m_item.id);
        // All three buttons are hidden first, then exactly one is shown to match the state.
        gbbuy.SetActive(false);
        gbshiyong.SetActive(false);
        gbTihuan.SetActive(false);
        if (TrainingBuyView.Instance.m_train != null && TrainingBuyView.Instance.m_train.m_trainingId == m_item.id)
        {
            gbshiyong.SetActive(true);
            m_state = TraniState.Useing;
        }
        else
        {
            if (m_bHave)
            {
                m_state = TraniState.Replace;
                gbTihuan.SetActive(true);
            }
            else
            {
                m_state = TraniState.Buy;
                gbbuy.SetActive(true);
            }
        }
    }

    public void OnClickBuy()
    {
        AudioManager.Instance.PlaySound("button");

        if (m_state == TraniState.Buy)
        {
            BuyView buyview = MainUILayer.Instance.PushForm("BuyView") as BuyView;
            // This id is passed through to BuyView for its ad option.
            int adId = 8;
            buyview.Invoke(ExeFun, m_item.needMoney, m_item.name, m_item.icon,
              false, adId, des.text, ShopView.maxNum, (num) =>
              {
                  int needMoney = m_item.needMoney * num;
                  if (RoomManager.Instance.Money < needMoney)
                  {
                      HintUILayer.Instance.PopMsgBox("金币不够");
                      return false;
                  }

                  return true;
              });
        }
        else if (m_state == TraniState.Replace)
        {
            // Swapping puts the current gear (an id of -1 means none) back into the bag and takes
            // this one out of it before equipping it.
            if (TrainingBuyView.Instance.m_train.m_trainingId != -1)
            {
                RoomManager.Instance.AddBagItem(ShopItemType.Training, TrainingBuyView.Instance.m_train.m_trainingId, 1);
            }
            RoomManager.Instance.RemoveBagItem(ShopItemType.Training, m_item.id, 1);
            TrainingBuyView.Instance.m_train.SetId(m_item.id);
            MPEventManager.Instance.AddNewEvent(MPETypes.Form_Buy);
        }
    }

    private void ExeFun(int num, bool bAd = false)
    {
        int needMoney = m_item.needMoney * num;

        if (bAd)
        {

            // The ad price is 80% of the total, truncated. For example, 3 × 125 = 375 becomes 300.
            needMoney = (int)(m_item.needMoney * num * 0.8);
        }

        if (RoomManager.Instance.Money < needMoney)
        {
            HintUILayer.Instance.PopMsgBox("金币不够");
            return;
        }
        // Coins are deducted before quest progress and equipping, and only once the balance check
        // has passed.
        RoomManager.Instance.ModifyMoney(-needMoney, true, true);
        HintUILayer.Instance.PopMsgBox("购买成功");
        // A Run type counts toward the Run quest; every other type counts as Swim.
        if (m_item.type == (int)TrainingType.Run)
        {
            QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.Run, m_item.id, 1);
        }
        else
        {
            QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.Swim, m_item.id, 1);
        }
        // A bought item is equipped directly rather than bagged; only the item it displaces goes
        // into the bag.
        if (TrainingBuyView.Instance.m_train.m_trainingId != -1)
        {
            RoomManager.Instance.AddBagItem(ShopItemType.Training, TrainingBuyView.Instance.m_train.m_trainingId, 1);
        }

        TrainingBuyView.Instance.m_train.SetId(m_item.id);
        // Form_Buy makes TrainingBuyView dirty, so each row recomputes its state.
        MPEventManager.Instance.AddNewEvent(MPETypes.Form_Buy);
    }
  
}
