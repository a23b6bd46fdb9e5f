/*
 * Shows a tip bubble as a Form. Awake makes sure a DOTweenAnimation exists and records its start
 * local position, then each ShowBox moves it back there, sets or hides the text and restarts the
 * tween. OnFinishAnim tells HintUILayer to dequeue, which ExeAnimation calls after a 0.3 second
 * wait.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

namespace ELSANO
{
    public class BubblingBox : Form
    {

        public Text tipsLabel;
        
        private Canvas m_basePanel;

      
        public DOTweenAnimation m_tween;
        public Vector3 oldpos;

        public Vector3 oldPosQuest;

        public override FormType GetFormType()
        {
            return FormType.FORM_TYPE_BUBBLINGBOX;
        }

        protected override void Awake()
        {
            base.Awake();
               if (m_tween == null)
            {
                m_tween = gameObject.AddComponent<DOTweenAnimation>();
            }
            // Captured once; ShowBox resets to this position so a restarted tween always begins
            // from the same spot.
            oldpos = m_tween.gameObject.transform.localPosition;
        }

        public void ShowBox(string tips, bool bQuest = false)
        {
            m_tween.gameObject.SetActive(true);
            m_tween.gameObject.transform.localPosition = oldpos;

            // The Canvas and its UI camera are looked up on the first show only and reused
            // afterwards.
            if (m_basePanel == null)
            {
                m_basePanel = this.gameObject.GetComponent<Canvas>();
                m_basePanel.worldCamera = AppGame.Instance._UiCamera.GetComponent<Camera>();
            }

           
            // Sorting order 10000 draws this canvas over canvases with a lower order.
            m_basePanel.sortingOrder = 10000;

            // Empty text hides the label; a later call with text shows it again.
            if (!string.IsNullOrEmpty(tips))
            {
                tipsLabel.text = tips;
                tipsLabel.gameObject.SetActive(true);
            }
            else
            {
                tipsLabel.gameObject.SetActive(false);
            }

            m_tween.DORestart();

        }

        IEnumerator ExeAnimation()
        {
            RectTransform rect = GetComponent<RectTransform>();

            rect.transform.TransformPoint(new Vector3(-450f, 0f));

            // Two waits of 0.1 and 0.2 seconds, so the queue advances 0.3 seconds after the
            // coroutine starts.
            yield return new WaitForSeconds(0.1f);

            rect.transform.TransformPoint(oldPosQuest);

            yield return new WaitForSeconds(0.2f);

            OnFinishAnim();
        }
        public void OnFinishAnim()
        {
            HintUILayer.Instance.DeQueue();
        }


        public void SetTips(string tips)
        {
            if (!string.IsNullOrEmpty(tips))
            {
                tipsLabel.text = tips;
                tipsLabel.gameObject.SetActive(true);
            }
            else
            {
                tipsLabel.gameObject.SetActive(false);
            }
        }


    }
}
