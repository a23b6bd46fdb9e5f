/*
 * Shows the outcome of a mini-game run along with the timing of the next visitor tour. On success,
 * ShowResult fills the reward grid from MapInstance's reward list. On failure, it clears the grid
 * and spawns a stunned pig with an effect. Again reopens ChoosePigView, and Exit leaves the map
 * instance. RewardItemslot draws each reward as either a pig fragment or a coin amount.
 */
using System;
using UnityEngine;
using ELSANO;
using UnityEngine.UI;
using LitJson;

public class ResultView : Form
{
    public static ResultView Instance;
    public Text lblresultTxt;
    public Text lblDesTxt;
    public GameObject gbSuc;
    public GameObject gbFail;
    public UIItemGrid grid;
    ShopItemslot item;
    public Text m_cgtdes;
    public GameObject m_gbPig;
    public GameObject m_gbsfxSuc;
    public GameObject m_gbsfxFail;
    public GameObject m_btngo;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_ResultView;
    }
    protected override void OnOpen()
    {
        base.OnOpen();
    }
    protected override void OnReset()
    {
    }

    public void ShowResult(bool bsuc)
    {
        lblresultTxt.text = (bsuc ? "成功" : "失败");

        if (bsuc)
        {
            gbSuc.SetActive(true);
            gbFail.SetActive(false);

            grid.DataProvider = MapInstance.Instance.m_lstReward;
            UnityHelper.AddModelByAssetBundle(m_gbsfxSuc, "sufunconfettiburstrl", ResourcePath.SfxDir);
        }
        else
        {
            gbSuc.SetActive(false);
            gbFail.SetActive(true);

            grid.DataProvider = null;
            UnityHelper.AddModelByAssetBundle(m_gbsfxFail, "texiao_xuanyun", ResourcePath.SfxDir);

            var pig = UnityHelper.AddModelByAssetBundle(m_gbPig, "pig_moxing_changbaizhu_1_xuanyun", ResourcePath.NpcDir);

            Animation anim = pig.GetComponent<Animation>();
            anim.Play(); 
            var skins = pig.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (var skin in skins)
            {
                if (skin == null)
                {
                    continue;
                }

                // Each skinned mesh switches to the Unlit/Texture shader. Reading .material gives
                // the renderer its own material copy, so the shared asset is left unchanged.
                skin.material.shader = Shader.Find("Unlit/Texture");
            }
        }
    }

    public void Again()
    {
        OnClickClose();
        MainUILayer.Instance.PushForm("ChoosePigView");
    }
    public void Exit()
    {
        OnClickClose();
        MapInstance.Instance.Exit();
    }
    protected override void OnClose()
    {
        base.OnClose();
    }

    public void OnClickClose()
    {
        SafeClose(FormType.FORM_TYPE_ResultView);
    }

    protected override void Update()
    {
        // Once the next visit time has passed, the text follows the group state and the go button
        // shows. Before that, it counts down; for example, 1 hour 5 minutes left reads 01:05:00.
        if (RoomManager.Instance.m_visitingGroup.m_nextVisitTime < AppGame.Instance.GetCurrentTime())
        {
            if (RoomManager.Instance.m_visitingGroup.m_groupState == VisitingGroup.GroupState.Visiting)
            {
                m_cgtdes.text = "参观团正在参观！";
            }
            else if (RoomManager.Instance.m_visitingGroup.m_groupState == VisitingGroup.GroupState.Wait)
            {
                m_cgtdes.text = "参观团已到达，快去迎接吧！";
            }
            else if (RoomManager.Instance.m_visitingGroup.m_groupState == VisitingGroup.GroupState.Leave)
            {
                m_cgtdes.text = "参观团已离开！";
            }

            m_btngo.SetActive(true);
        }
        else
        {
            TimeSpan t = RoomManager.Instance.m_visitingGroup.m_nextVisitTime - AppGame.Instance.GetCurrentTime();
            m_cgtdes.text =string.Format("距离下次参观团抵达：{0}", t.ToString("hh\\:mm\\:ss"));

            m_btngo.SetActive(false);
        }
    }
}


public class RewardItemslot : UIItemSlot
{

    public Image icon;
    public GameObject gbMoney;
    public GameObject gbsuipian;
    public Text txtNum;

    protected override void OnReset()
    {
        base.OnReset();
        // Both markers are hidden first, so only the marker for this reward's type ends up on.
        gbMoney.SetActive(false);
        gbsuipian.SetActive(false);
        RewardDate reward = GetItemData<RewardDate>();

        if (reward._type == CDaoJu.DaoJuType.pigImage)
        {
            PigAttribute p;
            // An unknown pig id leaves the icon unchanged but still shows the fragment marker.
            if (PigAttribute.mTemplateList.TryGetValue(reward.typeId, out p))
            {
                icon.sprite = ResourceManager.Instance.GetIcon(p.icon);
            }
            gbsuipian.SetActive(true);
        }
        else if (reward._type == CDaoJu.DaoJuType.jinBi)
        {
            icon.sprite = ResourceManager.Instance.GetIcon("UI_tubiao_zhujiemian_daliangjinbi");
            gbMoney.SetActive(true);
        }
        // The count is written for every reward type, including types that set no icon.
        txtNum.text = reward.num.ToString();
    }
}
