/*
 * A two-choice quiz shown for a pig. SetPig picks a question from Quest_Answer and fills the
 * prompt and both answers, and OnOpen clears the previous result. The first click on either answer
 * is final. A right answer advances the answer quest, grants one random reward and closes the
 * view, while a wrong one shows the explanation and marks the right answer. After either outcome,
 * the pig's QuestAnswer child object is destroyed.
 */
using System;
using UnityEngine;
using ELSANO;
using UnityEngine.UI;
using LitJson;

public class QuestAnswerView : Form
{
    public static QuestAnswerView Instance;
    public Pig m_pig;
    public Text txtdes;
    public Text txta1;
    public Text txta2;
    public Text txtwhy;
    public GameObject[] gbRight = new GameObject[2];
    /// <summary>
    /// Set after the first answer, so later clicks on either button are ignored until the next
    /// open.
    /// </summary>
    bool m_haveFinish;
    Quest_Answer m_qa;
    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_QuestAnswerView;
    }


    protected override void OnOpen()
    {
        m_haveFinish = false;
        txtwhy.text = "";
        gbRight[0].SetActive(false);
        gbRight[1].SetActive(false);
        base.OnOpen();
    }

    protected override void OnReset()
    {

    }

    /// <summary>
    /// Must be called before an answer is clicked, since Right reads both m_pig and m_qa.
    /// </summary>
    public void SetPig(Pig p)
    {
        m_pig = p;
        m_qa = Quest_Answer.GetContent();
        txtdes.text = m_qa.des;
        txta1.text = m_qa.answer[0];
        txta2.text = m_qa.answer[1];
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    public void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_QuestAnswerView);
    }

    public void OnClick0()
    {
        if (m_haveFinish)
            return;
        AudioManager.Instance.PlaySound("button");
        // A right answer closes the view at once, while a wrong one leaves it open so the
        // explanation and the marked answer can be read.
        if (m_qa.rightId == 0)
        {
            Right(true, 0);
            OnClickClose();
        }
        else
        {
            Right(false, 0);
        }
        m_haveFinish = true;
    }

    public void OnClick1()
    {
        if (m_haveFinish)
            return;
        AudioManager.Instance.PlaySound("button");
        if (m_qa.rightId == 1)
        {
            Right(true, 1);
            OnClickClose();
        }
        else
        {
            Right(false, 1);
        }
        m_haveFinish = true;
    }

    void Right(bool isRight, int id)
    {
        if (isRight)
        {
            QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.AnswerQuest, 0, 1);
            HintUILayer.Instance.PopMsgBox("回答正确", false, false);
            // Draws 0 to 6, and a first draw of 3 is redrawn once. Case 3 therefore comes up with
            // chance 1/49, and each other case with 8/49.
            int sj = UnityEngine.Random.Range(0, 7);
            if (sj == 3)
                sj = UnityEngine.Random.Range(0, 7);
            if (sj == 0)
            {
                // Gold is 50 to 99, since the integer Random.Range excludes its maximum; the grant
                // is also reported as an analytics count.
                int gold = UnityEngine.Random.Range(50, 100);
                HintUILayer.Instance.PopMsgBox(string.Format("获取{0}金币", gold), false, false);
                RoomManager.Instance.ModifyMoney( gold ,true,true);
                LitJson.JsonData jsonData = new LitJson.JsonData();
                jsonData["coin_type"] = "金币";
                jsonData["coin_num"] = gold;
                jsonData["method"] = "答题";
                jsonData["coin_left"] = RoomManager.Instance.Money;
                AppGame.Instance.SendCount("gt_get_coins", jsonData.ToJson());
            }
            else if (sj == 1)
            {
                int love = UnityEngine.Random.Range(50, 100);
                HintUILayer.Instance.PopMsgBox(string.Format("获取{0}爱心值", love), false, false);
                // Love is added to the visiting group directly, so Form_Main and Save events are
                // queued to refresh and persist it.
                RoomManager.Instance.m_visitingGroup.m_loveNum += love;
                MPEventManager.Instance.AddNewEvent(MPETypes.Form_Main);
                MPEventManager.Instance.AddNewEvent(MPETypes.Save);
            }
            else if (sj == 2)
            {
                // Shortens growth by 30% of the pig's grow-up time, truncated; for example, 100
                // seconds gives 30.
                int time = (int)(m_pig.m_attr.growupTime * 0.3f);
                m_pig.AddGrowUpTime(time);
                HintUILayer.Instance.PopMsgBox(string.Format("猪成长缩短时间{0}秒", time), false, false);
            }
            else if (sj == 3)
            {
                int numpig = 1;
                int indexid = 0;
                PigAttribute pa;
                // Retries random ids 1 to 38 until one exists in the pig template list; it loops
                // forever if none of those ids exist.
                while (true)
                {
                    indexid = UnityEngine.Random.Range(1, 39);
                    if (!PigAttribute.mTemplateList.TryGetValue(indexid, out pa))
                    {
                        continue;
                    }
                    break;
                }
                HintUILayer.Instance.PopMsgBox(string.Format("获取{0}只{1}", numpig, pa.name), false, false);
                for (int si = 0; si < numpig; si++)
                {
                    m_pig.m_room.CreatePig(pa.id,false);
                }
                // The MessageBox9 form is cast to MessageBox and shown in its info layout, with
                // the pig's icon and description.
                MessageBox messageBox = MainUILayer.Instance.PushForm("MessageBox9") as MessageBox;
                messageBox.Show("恭喜获得" + pa.name ,  "", "" ,"知道了", null, pa.icon, false, "" ,pa.des);
            }
            else if (sj == 4)
            {
                // Range(1, 3) yields 1 or 2, so fragment id 36 or 38 is chosen with even odds. The
                // fragment's name is read from the pig template with the same id.
                int shapianid = UnityEngine.Random.Range(1, 3) == 1 ? 36 : 38;
                int num = UnityEngine.Random.Range(5, 11);
                RoomManager.Instance.AddBagItem(ELSANO.ShopItemType.ShuiPian, shapianid, num);
                LitJson.JsonData jsonData = new LitJson.JsonData();
                jsonData["item_type"] = "碎片";
                jsonData["item_name"] = PigAttribute.mTemplateList[shapianid].name;
                jsonData["item_num"] = num;
                jsonData["method"] = "回答问题";
                AppGame.Instance.SendCount("gt_get_item", jsonData.ToJson());
                HintUILayer.Instance.PopMsgBox(string.Format("获取{0}个{1}碎片", num, PigAttribute.mTemplateList[shapianid].name), false, false);
            }
            else if (sj == 5)
            {
                // Grants 3 to 5 bags. The room's current food, when one is set, replaces the
                // random food id of 1 to 10.
                int num = UnityEngine.Random.Range(3, 6);
                int foodid = UnityEngine.Random.Range(1, 11);
                if (m_pig.m_room.m_currentFood != null)
                    foodid = m_pig.m_room.m_currentFood.foodId;
                Food food = Food.mTemplateList[foodid];
                for (int i = 0; i < num; i++)
                {
                    m_pig.m_room.AddFood(foodid);
                }
                HintUILayer.Instance.PopMsgBox(string.Format("获取{0}袋{1}", num,food.name), false, false);
            }
            else if (sj == 6)
            {
                int num = 3;
                HintUILayer.Instance.PopMsgBox(string.Format("参观团3倍收益{0}次", num), false, false);
                // Adds three uses of the visiting-group bonus, then queues refresh and save
                // events.
                RoomManager.Instance.m_CJVisitingGroupNum += num;
                MPEventManager.Instance.AddNewEvent(MPETypes.Form_Main);
                MPEventManager.Instance.AddNewEvent(MPETypes.Save);
            }
        }
        else
        {
            HintUILayer.Instance.PopMsgBox("回答错误", false, false);
            txtwhy.text = m_qa.name;
            gbRight[m_qa.rightId].SetActive(true);
        }

        // Runs after either outcome. Detaching the QuestAnswer child first takes it out of the
        // pig's hierarchy at once, since Unity's Destroy only takes effect later in the frame.
        GameObject answer = UnityHelper.Find(m_pig.gameObject, "QuestAnswer", false);
        if (answer != null)
        {
            answer.SetActive(false);
            answer.transform.parent = null;
            Destroy(answer);
        }
    }
}
