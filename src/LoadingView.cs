/*
 * Loading screen that loads the main game scene in the background and fills a progress bar.
 * BeginLoadMain resets the percentage and starts AsyncLoading. That coroutine holds scene
 * activation until loading reaches about 90 percent, then activates the scene and waits until
 * RoomManager has its first room point. It then quickly fills the bar, unloads unused assets,
 * closes itself and shows the world.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using ELSANO;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class LoadingView : Form
{
    public static LoadingView Instance;
    public Slider loadingSlider;

    AsyncOperation operation;
    int displayProgress = 0;


    public Text txtPro;
    string url;
    string assetname;

    int m_percent;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        txtPro.text = m_percent.ToString();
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

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_LOADING;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
    }
    public void BeginLoadMain()
    {
        StartCoroutine(Download());
    }

    IEnumerator Download()
    {
        m_percent = 0;
        StartCoroutine(AsyncLoading());
        yield break;
    }

    /// <summary>
    /// 异步加载
    /// </summary>
    /// <returns></returns>
    IEnumerator AsyncLoading()
    {
        displayProgress = 1;
        operation = SceneManager.LoadSceneAsync("Pig01 _new");
        // With activation held back, Unity stops progress at 0.9 and isDone stays false, so the
        // 0.89 check is what ends the loop; each frame adds 1 percent meanwhile.
        operation.allowSceneActivation = false;
        while (!operation.isDone)
        {
            if (operation.progress >= 0.89f)
                break;
            yield return new WaitForEndOfFrame();
            SetLoadingPercentage(displayProgress);
        }

        operation.allowSceneActivation = true;
      

        // Calls InitPos each frame until the first room point exists in the activated scene.
        while(RoomManager.Instance.gb_roomPoint[0] == null)
        {
            RoomManager.Instance.InitPos();
            yield return new WaitForEndOfFrame();
        }

        int left = 100 - m_percent;

        // The increments grow by 2 each time. From 30 percent, adding 0, 2, 4 and so on up to 16
        // reaches 102, which is clamped to 100 while the loop keeps running until i reaches left.
        for (int i = 0; i < left; i+=2)
        {
            yield return new WaitForEndOfFrame();
            SetLoadingPercentage(i);
        }

        yield return new WaitForEndOfFrame();
        Resources.UnloadUnusedAssets();
        GC.Collect();
        OnClickClose();
        AppGame.Instance.ShowWorld();
    }

    void SetLoadingPercentage(int increment)
    {
        // Adds the increment and caps the total at 100 before updating the slider (0 to 1) and the
        // label.
        m_percent += increment;
        if (m_percent > 100)
        {
            m_percent = 100;
        }

        loadingSlider.value = m_percent / 100f;
        txtPro.text = m_percent.ToString();
        Debug.Log("loadingSlider.value " + loadingSlider.value.ToString());
    }

    /// <summary>
    /// 点击按钮
    /// </summary>
    public void OnClickClose()
    {
        ELSANO.Form.SafeClose(FormType.FORM_TYPE_LOADING);
    }
}
