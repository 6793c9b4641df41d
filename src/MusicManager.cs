/*
 * Holds the game music and the music and sound effect volumes. The volumes step by 0.1 within 0
 * to 1; the sound effect volume reaches the effects through sfxmanager.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public static MusicManager m_instance;
    public AudioSource m_music;

    float m_musicVolume = 1.0f;
    float m_sfxVolume = 1.0f;

    void Awake()
    {
        m_instance = this;
    }

    void Start()
    {
        m_music.volume = m_musicVolume;
        sfxmanager.m_instance.SetVolume(m_sfxVolume);
    }

    public void Play()
    {
        if (!m_music.isPlaying)
        {
            m_music.Play();
        }
    }

    public void Stop()
    {
        m_music.Stop();
    }

    public void ChangeVolumeTo(float vol)
    {
        m_musicVolume = vol;
        m_music.volume = m_musicVolume;
    }

    public void ChangeMusicVolume(int direction)
    {
        ChangeVolumeTo(Step(m_musicVolume, direction));
    }

    public void ChangeSFXVolume(int direction)
    {
        m_sfxVolume = Step(m_sfxVolume, direction);
        sfxmanager.m_instance.SetVolume(m_sfxVolume);
    }

    float Step(float vol, int direction)
    {
        return Mathf.Clamp01(vol + (direction > 0 ? 0.1f : -0.1f));
    }
}
