/*
 * Drives two camera effects: a short positional shake and a bloom flash. Wobble starts a sine
 * shake of amplitude 1 with random signs per axis; Update offsets x and y from the position
 * recorded in Start and snaps back when the amplitude reaches 0. Flare raises bloom intensity and
 * lowers its threshold; Update fades both back to the baseline and writes them into the
 * PostProcessing profile each frame while either is off baseline.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.PostProcessing;
 
 
public class GameCamera : MonoBehaviour
{
    public static GameCamera m_instance;
    float m_amp;

    /// <summary>
    /// Rest position captured once in Start; the shake always writes relative to it, overriding any
    /// other move to x and y while it runs.
    /// </summary>
    Vector3 m_defaultPos;
    float m_timer;
    float m_speed = 10f;
    /// <summary>
    /// Amplitude drops by 10 per second, so a Wobble from 1 lasts about 0.1 s.
    /// </summary>
    float m_decaySpeed = 10f;
    float m_flipX;
    float m_flipY;
    float m_bloom = 0.3f;
    float m_bloomThreshold = 0.9f;
    float m_bloomFadeSpeed = 1f;
    float m_bloomThresholdFadeSpeed = 0.2f;
    float m_origBloomIntensity = 0.3f;
    float m_origBloomThreshold = 0.9f;

    // Use this for initialization
    void Awake()
    {
        m_instance = this;
    }
    
    
    // Use this for initialization
    void Start()
    {
        m_defaultPos = transform.position;
        
        PostProcessingProfile profile = GetComponent<PostProcessingBehaviour>().profile;
        // Settings are copied out, edited and assigned back, as the profile only takes changes
        // through that assignment.
        var bloomSettings = profile.bloom.settings;
        bloomSettings.bloom.intensity = m_origBloomIntensity;
        bloomSettings.bloom.threshold = m_origBloomThreshold;
        profile.bloom.settings = bloomSettings;
}

    
    
    
    // Update is called once per frame
    void Update()
    {
        if (m_amp > 0)
        {
            m_amp -= Time.deltaTime * m_decaySpeed;
            m_timer += Time.deltaTime * m_speed;
            
            float xOffset = Mathf.Sin(m_timer) * m_amp * m_flipX;
            // The y axis runs 1.5 times faster than x, so the two offsets do not move in step.
            float yOffset = Mathf.Sin(m_timer * 1.5f) * m_amp * m_flipY;
            
            transform.position = new Vector3(m_defaultPos.x + xOffset, m_defaultPos.y + yOffset, transform.position.z);

            if (m_amp <= 0)
            {
                // Clears the last small offset left by the frame on which the amplitude crossed 0.
                transform.position = m_defaultPos;
            }
        }

        // After Flare, intensity falls from 2 to 0.3 at 1 per second (about 1.7 s), and the
        // threshold rises from 0.1 to 0.9 at 0.2 per second (about 4 s).
        if (m_bloom > m_origBloomIntensity || m_bloomThreshold < m_origBloomThreshold)
        {
            PostProcessingProfile profile = GetComponent<PostProcessingBehaviour>().profile;
            var bloomSettings = profile.bloom.settings;
            bloomSettings.bloom.intensity = m_bloom;
            bloomSettings.bloom.threshold = m_bloomThreshold;
            
            profile.bloom.settings = bloomSettings;

            if(m_bloom > m_origBloomIntensity)
                m_bloom -= Time.deltaTime * m_bloomFadeSpeed;

            if (m_bloomThreshold < m_origBloomThreshold)
                m_bloomThreshold += Time.deltaTime * m_bloomThresholdFadeSpeed;
        }
    }

    
    public void Flare()
    {
        m_bloom = 2f;
        m_bloomThreshold = 0.1f;
    }
    
    //Flicks the camera around a bit by using sin  
    public void Wobble()
    {
        m_timer = 0f;
        m_amp = 1f;

        // Random.Range with ints excludes the upper bound, so each axis gets 1 or -1 with even
        // odds.
        if (Random.Range(0, 2) == 0)
            m_flipX = 1f;
        else
            m_flipX = -1f;

        if (Random.Range(0, 2) == 0)
            m_flipY = 1f;
        else
            m_flipY = -1f;
    }
}
