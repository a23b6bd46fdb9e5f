/*
 * Login screen whose button starts the game. OnClickLogin fetches server time first when AppGame
 * asks for it, passing Loading as the callback, or calls Loading directly. Loading closes this
 * form, opens LoadingView, starts the scene load and records the login time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using ELSANO;

public class LoginView : Form
{
    public static LoginView Instance;
    string[] _stringText;
    RawImage RawImage;
    public Image nameImage;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    void OnFinished()
    {
      
    }
    
    protected override void Update()
    {

    }
    void OnDestroy()
    {
  
    }

    void OnVideoFirstFrameReady()
    {
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_LOGIN;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
    }

    public void OnClickLogin()
    {
        if(AppGame.Instance.bUseServerTime)
        {
            AppGame.Instance.GetServerTime(Loading);
        }
        else
        {
            Loading();
        }
    }

    public void Loading()
    {
        ELSANO.Form.SafeClose(FormType.FORM_TYPE_LOGIN);
        (ELSANO.MainUILayer.Instance.PushForm("LoadingView") as LoadingView).BeginLoadMain();
        // The load runs as a coroutine, so this time is recorded before the scene has finished
        // loading.
        ELSANO.RoomManager.Instance.m_LoginTime = AppGame.Instance.GetCurrentTime();
    }
}
