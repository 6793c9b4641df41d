/*
 * A thruster sprite's alpha drops from 1 by m_fadeSpeed per second, and its object is destroyed
 * once alpha passes zero.
 */
using UnityEngine;

// fade out trails used for thrusters
public class Trail : MonoBehaviour
{
    private SpriteRenderer m_sr;
    public float m_fadeSpeed = 1.0f;
    private float m_fade = 1.0f;

    void Start()
    {
        m_sr = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        m_fade -= Time.deltaTime * m_fadeSpeed;
        m_sr.color = new Color(m_sr.color.r, m_sr.color.g, m_sr.color.b, m_fade);

        // This destroys the whole GameObject, not just this component.
        if (m_fade < 0.0f)
            Destroy(this.gameObject);
    }
}
