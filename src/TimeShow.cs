/*
 * A countdown label. Show sets the target time and activates the object, and Update writes the
 * remaining hh:mm:ss each frame, deactivating it once the target has passed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TimeShow : MonoBehaviour
{
    public Text m_showtxt;
    DateTime m_dateTime;
    TimeSpan timeLeft;

    protected void Update()
    {
        timeLeft = m_dateTime - AppGame.Instance.GetCurrentTime();
        if (timeLeft.TotalMinutes < 0)
        {
            gameObject.SetActive(false);
        }
        m_showtxt.text = timeLeft.ToString("hh\\:mm\\:ss");
    }

    public void Show(DateTime time)
    {
        // A new time is taken only when the label is inactive; a running countdown keeps its
        // target.
        if (!isActiveAndEnabled)
        {
            gameObject.SetActive(true);
            m_dateTime = time;
        }
    }
}
