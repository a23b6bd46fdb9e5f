using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on a Text: StartEffect takes the text it holds now and shows it again one character at
/// a time.
/// </summary>
public class TypeWriterEffect : MonoBehaviour
{
    public float charsPerSecond = 20f;

    private Text m_text;
    private string m_words = "";
    private float m_timer;
    private bool m_isActive;

    public void StartEffect()
    {
        m_text = GetComponent<Text>();
        if (m_text == null)
            return;
        m_words = m_text.text ?? "";
        m_text.text = "";
        m_timer = 0;
        m_isActive = true;
    }

    void Update()
    {
        if (!m_isActive)
            return;
        m_timer += Time.deltaTime;
        int count = (int)(m_timer * charsPerSecond);
        if (count >= m_words.Length)
        {
            m_text.text = m_words;
            m_isActive = false;
            return;
        }
        m_text.text = m_words.Substring(0, count);
    }
}
