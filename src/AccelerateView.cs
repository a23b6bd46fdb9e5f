/*
 * Speeds up the growth of one pig set through Show, in three ways: a time cut after an ad, the
 * same cut with no ad, and a hold-to-repeat button that spends love points one at a time. Awake
 * ties the press and release of that button to a coroutine that calls OnClickLovUseNum every 0.4
 * seconds until release. Update redraws the remaining time, description and stage label from the
 * pig on every frame. Each path logs or saves its change, and the cut paths close the form through
 * OnClickClose.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ELSANO;
using LitJson;

public class AccelerateView : Form
{
	public static AccelerateView Instance;

	public Text m_name;

	public Image icon;

	public Pig m_pig;

	public Text m_des;

	public Text m_des1;

	public Text m_state;

	public Button btn;

	public Button m_btnuselovenum;

	private bool isUp;

	/// <summary>
	/// Stage labels picked by the pig's m_modelIndex in Update, so that index has to stay between 0
	/// and 3.
	/// </summary>
	public static string[] strState = new string[]
	{
		"小猪仔",
		"半大猪",
		"快成年了",
		"快卖了吧"
	};

	protected override void Awake()
	{
		base.Awake();
		AccelerateView.Instance = this;
		// The tween on the time text starts disabled, so it plays only when playAnim turns it on
		// and restarts it after a love point is spent.
		if (this.m_des.gameObject.transform.GetComponent<DOTweenAnimation>() != null)
		{
			this.m_des.gameObject.transform.GetComponent<DOTweenAnimation>().enabled = false;
		}
		EventTriggerListener.Get(this.m_btnuselovenum.gameObject).onDown += new EventTriggerListener.VoidDelegate(this.OnClickDown);
		EventTriggerListener.Get(this.m_btnuselovenum.gameObject).onUp += new EventTriggerListener.VoidDelegate(this.OnClickUp);
	}

	private void OnClickDown(GameObject go)
	{
		this.isUp = false;
		// Each press starts a new coroutine; clearing isUp first keeps a flag left by an earlier
		// release from stopping it at once.
		base.StartCoroutine(this.grow(go));
	}

	private IEnumerator grow(GameObject go)
	{
		// The first spend happens on the press itself, then one more every 0.4 seconds; the loop
		// ends on release or once the button leaves the active hierarchy.
		while (go.activeInHierarchy)
		{
			if (this.isUp)
			{
				break;
			}
			this.OnClickLovUseNum();
			yield return new WaitForSeconds(0.4f);
		}
	}

	private void OnClickUp(GameObject go)
	{
		this.isUp = true;
	}

	public override FormType GetFormType()
	{
		return FormType.FORM_TYPE_AccelerateView;
	}

	protected override void OnOpen()
	{
		base.OnOpen();
		// Listeners are cleared before adding, so reopening the form does not stack handlers that
		// would run the ad flow several times per click.
		this.btn.transform.GetComponent<Button>().onClick.RemoveAllListeners();
		this.btn.transform.GetComponent<Button>().onClick.AddListener(delegate
		{
			this.OnClickUpSpeedSeeAd();
		});
	}

	protected override void OnReset()
	{
	}

	protected override void OnClose()
	{
		base.OnClose();
	}

	public void OnClickUpSpeed()
	{
		AudioManager.Instance.PlaySound("button");
		// Pig type 2 loses its whole growupTime; other types lose 30 to 39 percent, since the
		// integer Random.Range excludes 10. With growupTime 600 and a roll of 5, the cut is 600 *
		// 35 / 100 = 210.
		if (this.m_pig.m_attr.id == 2)
		{
			this.m_pig.SetReduceGrouUpTime(this.m_pig.m_attr.growupTime);
		}
		else
		{
			int percent = 30 + UnityEngine.Random.Range(0, 10);
			this.m_pig.SetReduceGrouUpTime(this.m_pig.m_attr.growupTime * percent / 100);
		}
		MPEventManager.Instance.AddNewEvent(MPETypes.Save);
		this.OnClickClose();
	}

	public void OnClickUpSpeedSeeAd()
	{
		AudioManager.Instance.PlaySound("button");
		// The cut, the save and the close all run inside the callback given to SeeAdd, so nothing
		// changes unless that callback is invoked.
		AppGame.Instance.SeeAdd(delegate
		{
			if (this.m_pig.m_attr.id == 2)
			{
				this.m_pig.SetReduceGrouUpTime(this.m_pig.m_attr.growupTime);
			}
			else
			{
				int percent = 30 + UnityEngine.Random.Range(0, 10);
				this.m_pig.SetReduceGrouUpTime(this.m_pig.m_attr.growupTime * percent / 100);
			}
			MPEventManager.Instance.AddNewEvent(MPETypes.Save);
			this.OnClickClose();
		}, AD_TYPE.AD_DIRECT_SPEED, "");
	}

	public void Show(Pig p)
	{
		this.m_pig = p;
		this.m_name.text = p.m_attr.name;
		if (this.m_pig.m_bQuest)
		{
			this.m_name.text = this.m_name.text + "(任务)";
		}
		this.icon.sprite = ResourceManager.Instance.GetIcon(p.m_attr.icon, null);
	}

	protected override void Update()
	{
		base.Update();
		// Nothing is drawn until Show has set m_pig.
		if (this.m_pig != null)
		{
			this.m_des.text = string.Format("<color=#FFFFFF>{0}</color>\n", this.m_pig.GetShengyuTime());
			this.m_des1.text = this.m_pig.m_attr.des;
			this.m_state.text = AccelerateView.strState[this.m_pig.m_modelIndex];
		}
	}

	public void OnClickClose()
	{
		Form.SafeClose(FormType.FORM_TYPE_AccelerateView, false);
	}

	public void OnClickLovUseNum()
	{
		AudioManager.Instance.PlaySound("button");
		// A pig that can already be sold spends nothing; the form closes, which also ends the hold
		// loop, and the growth view is shown for that pig.
		if (this.m_pig.CanSell())
		{
			this.OnClickClose();
			((ShengZhangView)MainUILayer.Instance.PushForm("Shengzhangview")).Show(this.m_pig);
			return;
		}
		if (RoomManager.Instance.m_visitingGroup.LoveNum > 0)
		{
			RoomManager.Instance.m_visitingGroup.LoveNum = -1;
			JsonData jsonData = new JsonData();
			jsonData["coin_type"] = "爱心值";
			jsonData["coin_num"] = -1;
			jsonData["method"] = "猪生长加速";
			jsonData["coin_left"] = RoomManager.Instance.m_visitingGroup.LoveNum;
			AppGame.Instance.SendCount("gt_cost_coins", jsonData.ToJson());
			// Each love point takes a flat 30 off the remaining growth time; the log entry carries
			// the balance read after the change.
			this.m_pig.SetReduceGrouUpTime(30);
			this.playAnim();
		}
		else
		{
			HintUILayer.Instance.PopMsgBox("爱心值为0", false, false);
		}
	}

	public void playAnim()
	{
		if (this.m_des.gameObject.transform.GetComponent<DOTweenAnimation>() != null)
		{
			this.m_des.gameObject.transform.GetComponent<DOTweenAnimation>().enabled = true;
			this.m_des.gameObject.transform.GetComponent<DOTweenAnimation>().DORestart(false);
		}
	}

	/// <summary>
	/// Puts the time text back to unit scale, undoing any scale the tween left.
	/// </summary>
	public void ResetScale()
	{
		this.m_des.transform.localScale = Vector3.one;
	}
}
