/*
 * Displays the visiting group's love points: how many are held, a fixed explanation, and the
 * totals received and used, all written once per reset from RoomManager's m_visitingGroup.
 */
using ELSANO;
using UnityEngine;
using UnityEngine.UI;

public class LoveNumView : Form
{
    public Text[] m_txt;
    protected override void Awake()
    {
        base.Awake();
    }
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_LoveNumView;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
    }
    protected override void OnReset()
    {
        base.OnReset();
        m_txt[0].text = string.Format("<color=#FFFFFF><size=32>当前拥有数：</size></color>{0}",
            RoomManager.Instance.m_visitingGroup.LoveNum);
        // The explanation has no placeholders, so the format call returns the text as written.
        m_txt[1].text = string.Format("<color=#FFFFFF><size=32>爱心值说明：\n</size></color>参观团会带给猪场带来爱心值。人数越多，爱心值越多\n爱心值可以用来加速猪的生成或建筑建造、建筑升级<color=#FFFFFF></color>");
        m_txt[2].text = string.Format("<color=#FFFFFF><size=32>累计收到爱心值：</size></color>{0}",
                                     RoomManager.Instance.m_visitingGroup.m_loveAdd);
        // The used total is shown with its sign flipped, so a stored value of -30 displays as 30.
        m_txt[3].text = string.Format("<color=#FFFFFF><size=32>累计使用爱心值：</size></color>{0}",
                                     -RoomManager.Instance.m_visitingGroup.m_loveReduce);
    }
    protected override void OnClose()
    {
        base.OnClose();

    }
    public void OnClickClose()
    {
        SafeClose(FormType.FORM_TYPE_LoveNumView);
    }
}
