/*
 * Plays sound effects from an AudioSource array indexed by the SFX enum, so the array must list
 * its sources in enum order, with at least 15 entries.
 */
using UnityEngine;

public class sfxmanager : MonoBehaviour
{
    public static sfxmanager m_instance;
    public AudioSource[] m_sfx;
    /// <summary>
    /// Starts at 0, so Play is silent until SetVolume is called. Each Play copies it onto the
    /// source.
    /// </summary>
    float m_vol;

    public enum SFX
    {
        playerlaser1,
        playerthrust,
        smartbomb,
        playerappear,
        pickupcollect,
        coincollect,
        enemyexplode1,
        playerlaser2,
        playerlaser1_b,
        playerlaser1_c,
        playerlaser2_b,
        playerlaser2_c,
        playerlaser3,
        playerlaser3_b,
        playerlaser3_c,
    };

    void Awake()
    {
        m_instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetVolume(float vol)
    {
        m_vol = vol;
    }

    public bool IsPlaying(SFX sfx)
    {
        return m_sfx[(int)sfx].isPlaying;
    }

    public void Play(SFX sfx)
    {
        m_sfx[(int)sfx].volume = m_vol;
        m_sfx[(int)sfx].Play();
    }
}
