/*
 * Shows the relive dialog for the pig held in the static m_pig. That field must be set before the
 * form resets, and it is cleared on close. The dialog shows the relive cost, the name with a
 * suffix for quest pigs, the icon and the disease text. It then lets the player relive the pig or
 * delete it from its room.
 */
using UnityEngine;
using UnityEngine.UI;
using ELSANO;

public class ReliveView : Form
{
    public static ReliveView Instance;
    public static Pig m_pig;

    public Image icon;
    public Text m_needMoney;
    public Text m_info;
    public Text m_pigName;

    protected override void Awake ()
    {
        base.Awake ();
        Instance = this;
    }

    public override FormType GetFormType ()
    {
        return FormType.FORM_TYPE_Relive;
    }

    protected override void OnOpen ()
    {
        base.OnOpen ();
    }

    // Update is called once per frame
    protected override void Update ()
    {
        base.Update ();
    }

    protected override void OnReset ()
    {
        // Any exception while filling the dialog is logged rather than thrown, so the form still
        // opens with whatever was set before the failure.
        try {
            m_needMoney.text = m_pig.m_attr.reliveMoney.ToString ();
            m_pigName.text = m_pig.m_attr.name;
            if (m_pig.m_bQuest) {
                m_pigName.text = m_pigName.text + "(任务)";
            }
            icon.sprite = ResourceManager.Instance.GetIcon (m_pig.m_attr.icon);
            if (m_pig != null) {
                DiseaseTime diseaseTime1, diseaseTime2;
                m_pig.GetDiseaseTime (out diseaseTime1, out diseaseTime2);
                // Only the second disease time is used here; text is shown only when its disease
                // id is found in the template table, else it is left empty.
                m_info.text = "";
                if (diseaseTime2 != null) {
                    Disease_Attribute disease;
                    if (Disease_Attribute.mTemplateList.TryGetValue (diseaseTime2.diseaIdEx, out disease)) {
                        // Shown only when the second disease time's id is in the disease table;
                        // the text combines the remaining grow time from GetShengyuTime with the
                        // disease's death description.
                        string growText = string.Format ("<color=#B0FF00><size=30>我长大还有</size></color>\n<color=#FFFFFF><size=36>{0}</size></color>\n", m_pig.GetShengyuTime ());

                        m_info.text = growText + disease.deadDes;
                    }

                }
            }
        } catch (System.Exception ex) {
            Debug.LogError (ex);

        }

    }

    protected override void OnClose ()
    {
        // Cleared on close, so each opening needs m_pig assigned again.
        m_pig = null;
        base.OnClose ();
    }

    public void OnClickClose ()
    {
        Form.SafeClose (FormType.FORM_TYPE_Relive);
    }

    public void OnClickRelive ()
    {
        // The dialog stays open when Relive returns false.
        if (m_pig.Relive ()) {
            OnClickClose ();
        }
    }

    public void OnClickReliveByAd ()
    {
    }

    public void OnClickClean ()
    {
        // Removes the pig from its own room by id before closing.
        m_pig.m_room.DeletePig (m_pig.m_id);
        OnClickClose ();
    }
}
