/*
 * Plays looping background music on one dedicated AudioSource and one-shot sound effects through a
 * pool of extra AudioSources on the same GameObject. Both load clips by name through
 * ResourceManager, and other code reaches the manager through the static Instance set in Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ELSANO;
public class AudioManager : MonoBehaviour
{
    static public AudioManager Instance;
    public AudioSource MusicPlayer;
    AudioClip m_musicClip;

    /// <summary>
    /// Pool for sound effects; it only grows, since idle sources are reused and none are ever
    /// removed.
    /// </summary>
    List<AudioSource> m_lstAudio = new List<AudioSource>();
    // Use this for initialization
    void Awake()
    {
        Instance = this;

        MusicPlayer = this.gameObject.AddComponent<AudioSource>();
    }
    //背景音乐播放
    public void PlayMusic(string name )
    {
        // Stopping first means a name that fails to load leaves the music silent rather than the
        // old track still playing.
        MusicPlayer.Stop();
        AudioClip clip = ResourceManager.Instance.GetAsset(name, ResourcePath.NpcDir, true) as AudioClip;
        if (clip != null)
        {
            MusicPlayer.clip = clip;
            MusicPlayer.loop = true;
            MusicPlayer.Play();
        }
    }
    //音效
    public void PlaySound(string name)
    {
        try
        {
            AudioSource asource = null;
            for (int i = 0; i < m_lstAudio.Count;i++)
            {
                if (!m_lstAudio[i].isPlaying)
                {
                    asource = m_lstAudio[i];
                    break;
                }
            }

            if (asource == null)
            {
                asource = this.gameObject.AddComponent<AudioSource>();
                m_lstAudio.Add(asource);
            }


            AudioClip clip = ResourceManager.Instance.GetAsset(name, ResourcePath.NpcDir, true) as AudioClip;
            if (clip != null)
            {
                asource.clip = clip;
                asource.loop = false;
                asource.volume = 1f;
                asource.PlayOneShot(clip);
            }
        }
        catch(Exception e)
        {
            Debug.LogError(e);
        }
       
    }
   
}
