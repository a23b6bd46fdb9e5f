/*
 * A single-button message dialog with two layouts. Show fills the title and icon, then fills
 * either the need panel with two content lines or the info panel with one line, and stores one
 * callback for the button. Opening can spawn a confetti effect and play a sound, and closing hides
 * that effect.
 */
using UnityEngine;
using ELSANO;
using UnityEngine.UI;

public class MessageBox : Form
{
    public static MessageBox Instance;
    public Text m_name;
    public Text m_des;
    public Text m_des1;
    public Text txtBtn;
    public Image icon;

    public GameObject gbNeed ;
    public GameObject gbInfo ;
    public Text txtInfo;
    public Text txtItem;
    public GameObject m_gbsfxSuc;
    GameObject m_gbConfetti;
    public delegate void ExeFun();

    ExeFun m_f1;
    ExeFun m_f2;
    Room m_room;
    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_MessageBox;
    }


    protected override void OnOpen()
    {
        if (m_gbsfxSuc != null)
        {
            // Runs only when an effect anchor is assigned; the spawned object is kept so that
            // OnClose can hide it.
            m_gbConfetti = UnityHelper.AddModelByAssetBundle(m_gbsfxSuc, "sufunconfettiburstrl", ResourcePath.SfxDir);
            AudioManager.Instance.PlaySound("heicai");
        }
        base.OnOpen();
    }

    protected override void OnReset()
    {

    }

    public void Show(string name, string content, string content2, string sbtn1, ExeFun f1, string sIcon, bool bNeed = true, string txtinfo = "", string itemdes = "")
    {
        m_name.text = name;
        icon.sprite = ResourceManager.Instance.GetIcon(sIcon);
        // bNeed chooses the layout. The content and content2 arguments are ignored in the info
        // layout, and txtinfo is ignored in the need layout.
        if (bNeed)
        {
            m_des.text = content;
            m_des1.text = content2;
            m_f1 = f1;
            gbNeed.SetActive(true);
            gbInfo.SetActive(false);
        }
        else
        {

            gbNeed.SetActive(false);
            gbInfo.SetActive(true);
            txtInfo.text = txtinfo;
            m_f1 = f1;
        }
        txtItem.text = itemdes;
        txtBtn.text = sbtn1;
    }

    protected override void OnClose()
    {
        base.OnClose();
        if (m_gbConfetti != null)
        {
            m_gbConfetti.SetActive(false);
        }
    }

    public void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_MessageBox);
    }

    public void OnClickFun1()
    {
        // Closes first and then invokes the stored callback; a null callback just closes.
        AudioManager.Instance.PlaySound("button");
        OnClickClose();
        if (m_f1 != null)
            m_f1();
    }
}
